// Stand-in for 2D Toolkit's UI system (tk2dUIItem, tk2dUITouch, tk2dUIBaseItemControl, tk2dUIManager,
// tk2dUICamera, tk2dUITextInput): the members the game calls. There is no touch input, so a host or test
// presses items with SimulateDown/SimulateUp/SimulateClick, which raise the events and send the messages.
using System;
using UnityEngine;

// A touch as the UI manager hands it to an item.
public struct tk2dUITouch {
	public int fingerId;
	public Vector2 position;
}

// A clickable UI item.
public class tk2dUIItem : MonoBehaviour {
	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;
	public event Action OnRelease;
	public event Action<tk2dUIItem> OnClickUIItem;

	// Object that is sent the method names below (with this item as argument) when set.
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "";
	public string SendMessageOnClickMethodName = "";

	bool isPressed;
	tk2dUITouch touch;

	public bool IsPressed { get { return isPressed; } }

	// The touch that pressed the item.
	public tk2dUITouch Touch { get { return touch; } }

	// Presses the item (as a finger going down on it).
	public void SimulateDown() {
		if (!gameObject.activeInHierarchy || !enabled) return;
		isPressed = true;
		if (OnDown != null) OnDown();
		Send(SendMessageOnDownMethodName);
	}

	// Lets go of the item; a release while pressed counts as a click.
	public void SimulateUp() {
		if (!isPressed) return;
		isPressed = false;
		if (OnUp != null) OnUp();
		if (OnRelease != null) OnRelease();
		if (!gameObject.activeInHierarchy || !enabled) return;
		if (OnClick != null) OnClick();
		if (OnClickUIItem != null) OnClickUIItem(this);
		Send(SendMessageOnClickMethodName);
	}

	public void SimulateClick() {
		if (!gameObject.activeInHierarchy || !enabled) return;
		SimulateDown();
		SimulateUp();
	}

	public void RemoveOnClickListeners() {
		OnClick = null;
		OnClickUIItem = null;
	}

	void Send(string methodName) {
		if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
			sendMessageTarget.SendMessage(methodName, this, SendMessageOptions.DontRequireReceiver);
	}
}

// Base of the behaviours that work on a UI item.
public class tk2dUIBaseItemControl : MonoBehaviour {
	public tk2dUIItem uiItem;
}

// Camera component the UI is seen through.
public class tk2dUICamera : MonoBehaviour {
}

// Holds the UI input; OnInputUpdate is raised once per frame.
public class tk2dUIManager : MonoBehaviour {
	static tk2dUIManager instance;

	public event Action OnInputUpdate;

	public static tk2dUIManager Instance__NoCreate {
		get {
			if (instance == null) instance = (tk2dUIManager)FindObjectOfType(typeof(tk2dUIManager));
			return instance;
		}
	}

	// The manager, made on first use when the scene has none.
	public static tk2dUIManager Instance {
		get {
			if (Instance__NoCreate == null) instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
			return instance;
		}
	}

	void Update() {
		if (OnInputUpdate != null) OnInputUpdate();
	}

	// The camera the control is seen through: the UI camera, else the main camera.
	public Camera GetUICameraForControl(GameObject go) {
		tk2dUICamera uiCamera = (tk2dUICamera)FindObjectOfType(typeof(tk2dUICamera));
		return uiCamera != null && uiCamera.camera != null ? uiCamera.camera : Camera.main;
	}
}

// Text input field; the typed text is shown on inputLabel.
public class tk2dUITextInput : MonoBehaviour {
	public tk2dTextMesh inputLabel;

	string text = "";

	public string Text {
		get { return text; }
		set {
			text = value;
			if (inputLabel != null) {
				inputLabel.text = value;
				inputLabel.Commit();
			}
		}
	}
}
