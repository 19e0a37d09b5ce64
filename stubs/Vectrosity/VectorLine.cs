// Stands in for Vectrosity's VectorLine: a line's points, colours and width kept as data on a GameObject;
// nothing is rendered. The line camera is a plain Camera object.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity {
	/// <summary>
	/// Each line holds its data and a new named GameObject; GetCamera makes the shared camera once,
	/// and Destroy frees each listed line's object, then empties the list.
	/// </summary>
	public enum LineType { Continuous, Discrete }
	public enum Joins { Fill, Weld, None }

	public class VectorLine {
		static Camera vectorCam;

		public GameObject vectorObject;
		public Vector3[] points3;
		public Vector2[] points2;
		public Color color;
		public Color[] colors;
		public Material material;
		public float lineWidth;
		public LineType lineType;
		public Joins joins;

		public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType)
			: this(name, color, material, width, lineType) { points3 = points; }

		public VectorLine(string name, Vector2[] points, Color color, Material material, float width, LineType lineType)
			: this(name, color, material, width, lineType) { points2 = points; }

		VectorLine(string name, Color color, Material material, float width, LineType lineType) {
			vectorObject = new GameObject(name);
			this.color = color;
			this.material = material;
			lineWidth = width;
			this.lineType = lineType;
		}

		public void SetColors(Color[] colors) { this.colors = colors; }

		public void Draw() { }

		public static void SetCamera() {
			if (vectorCam == null) vectorCam = new GameObject("VectorCam").AddComponent<Camera>();
		}

		public static Camera GetCamera() {
			SetCamera();
			return vectorCam;
		}

		public static void SetVectorCamDepth(int depth) { GetCamera().depth = depth; }

		public static void Destroy(List<VectorLine> lines) {
			foreach (VectorLine line in lines) Object.Destroy(line.vectorObject);
			lines.Clear();
		}
	}
}
