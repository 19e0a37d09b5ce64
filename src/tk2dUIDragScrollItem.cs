/*
 * Moves the item vertically with a held touch and lets it glide after release. Pressing subscribes
 * to the manager's input update and stores a grab offset, and each update places the item at the
 * touch height plus that offset. Release turns the last step into a velocity that a coroutine
 * applies and decays each frame.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("2D Toolkit/UI/tk2dUIDragScrollItem")]
public class tk2dUIDragScrollItem : tk2dUIBaseItemControl
{
	
	//----------for object drag------------
	
		public tk2dUIManager uiManager;
	
	public bool isBtnActive = false;
	
	public Vector3 startPos = Vector3.zero;
	public bool posChanged = false;
	const float ACTIVE_OFFSET = 0.1f;
	
	
	private Vector3 offset = Vector3.zero, oldPos = Vector3.zero ,velocity = Vector3.zero;
	public float spinningLoss = 1f;
	
	public float velocityThreshold = 0.1f;
	
	void Update() {
		if (isBtnActive) {
			// True while y stays within ACTIVE_OFFSET of startPos, e.g. 1.9 to 2.1 for a start of
			// 2.
			posChanged = (transform.position.y > startPos.y + ACTIVE_OFFSET || transform.position.y < startPos.y - ACTIVE_OFFSET) ? false : true;
		}
	}
	
	void OnEnable() {
		if (uiItem) {
			uiItem.OnDown += ButtonDown;
			uiItem.OnRelease += ButtonRelease;
		}
	}
	
	void OnDisable() {
		if (uiItem) {
			uiItem.OnDown -= ButtonDown;
			uiItem.OnRelease -= ButtonRelease;
		}
		if (isBtnActive) {
			if (tk2dUIManager.Instance__NoCreate != null) {
				tk2dUIManager.Instance.OnInputUpdate -= UpdateBtnPosition;
			}
			isBtnActive = false;
		}
		
	}
	
	void UpdateBtnPosition() {
		
		oldPos = transform.position;
		transform.position = CalculateNewPos();
	}
	
	Vector3 CalculateNewPos() {

		Vector2 touchCoords = uiItem.Touch.position;
		
		// Get the ui camera that's being used to let go of the button
		// It will be used to calculate the position in button's coordinates
		Camera cam = tk2dUIManager.Instance.GetUICameraForControl(gameObject);
		
		// Screen x is fixed at 0, so only the touch's y moves the item.
		var position = cam.ScreenToWorldPoint(new Vector3(0, touchCoords.y, transform.position.z - cam.transform.position.z));
		position.z = transform.position.z;	
		position += offset;
		
		
		return position;
	}



	public void ButtonDown() {
		if (!isBtnActive) {
			tk2dUIManager.Instance.OnInputUpdate += UpdateBtnPosition;
			startPos = transform.position;
		}
		isBtnActive = true;
		offset = Vector3.zero;
		Vector3 newPosition = CalculateNewPos();
		// Keeps the grab point: an item at y 2 with the touch at y 1.5 gives offset 0.5, so the
		// item doesn't jump to the finger.
		offset = transform.position - newPosition;
		// Halts any glide still running.
		StopAllCoroutines();
	}
	
	public void ButtonRelease() {
		if (isBtnActive) {
			tk2dUIManager.Instance.OnInputUpdate -= UpdateBtnPosition;
		}
		isBtnActive = false;
		velocity = transform.position - oldPos;
		StartCoroutine(SwipeSpin());
		startPos = Vector3.zero;	
	}
	
	IEnumerator SwipeSpin() {
		while (velocity.magnitude >= velocityThreshold) {
			transform.position += velocity;
			// With spinningLoss 1 and 0.02 s frames, speed drops 2% per frame until it falls below
			// velocityThreshold.
			velocity = Vector3.Lerp(velocity, Vector3.zero, spinningLoss * CustomTime.Instance.deltaTime);
			yield return 0;
		}

	}
	
	
}
