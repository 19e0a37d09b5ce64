// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dSpriteDefinition)
// and the legacy tk2dButton: the shown sprite name and the look are kept as data, nothing is drawn.
using UnityEngine;

// One sprite of a collection; without art it is one unit square.
public class tk2dSpriteDefinition {
	public string name;
	public Bounds untrimmedBounds = new Bounds(Vector3.zero, Vector3.one);

	public Bounds GetUntrimmedBounds() {
		return untrimmedBounds;
	}
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour {
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public bool FlipX;

	tk2dSpriteDefinition current = new tk2dSpriteDefinition();

	int id = -1;

	public tk2dSpriteDefinition CurrentSprite { get { return current; } }

	// Index of the sprite in its collection when it was set by index, else -1.
	public int spriteId { get { return id; } }

	// Shows the sprite of that name.
	public void SetSprite(string spriteName) {
		current = new tk2dSpriteDefinition();
		current.name = spriteName;
		id = -1;
	}

	// Shows the sprite at that index of the collection; no collection is loaded, so the name stays unknown.
	public void SetSprite(int newSpriteId) {
		current = new tk2dSpriteDefinition();
		id = newSpriteId;
	}
}

public class tk2dSprite : tk2dBaseSprite {
}

// Sprite stretched to a size given in pixels.
public class tk2dSlicedSprite : tk2dBaseSprite {
	public Vector2 dimensions = new Vector2(50f, 50f);
}

// Legacy button: raises ButtonDownEvent and ButtonUpEvent when pressed; SimulateClick presses it.
public class tk2dButton : MonoBehaviour {
	public delegate void ButtonHandler(tk2dButton source);

	public event ButtonHandler ButtonDownEvent;
	public event ButtonHandler ButtonUpEvent;

	public Camera viewCamera;

	public void SimulateClick() {
		if (!gameObject.activeInHierarchy || !enabled) return;
		if (ButtonDownEvent != null) ButtonDownEvent(this);
		if (ButtonUpEvent != null) ButtonUpEvent(this);
	}
}
