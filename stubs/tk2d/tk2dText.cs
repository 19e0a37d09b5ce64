// Stand-in for 2D Toolkit's text (tk2dTextMesh, tk2dFontData): the text and its look are kept as data,
// nothing is drawn.
using UnityEngine;

// Font asset component.
public class tk2dFontData : MonoBehaviour {
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour {
	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public tk2dFontData font;
	public int maxChars = 16;

	// Rebuilds the mesh after changes; nothing to build here.
	public void Commit() {
	}

	// Bounds of the string in local units: one unit per character and line, times scale.
	public Bounds GetEstimatedMeshBoundsForString(string str) {
		string[] lines = (str ?? "").Split('\n');
		int width = 0;
		foreach (string line in lines) width = Mathf.Max(width, line.Length);
		Vector3 size = new Vector3(width * scale.x, lines.Length * scale.y, 0f);
		return new Bounds(new Vector3(size.x * 0.5f, -size.y * 0.5f, 0f), size);
	}
}
