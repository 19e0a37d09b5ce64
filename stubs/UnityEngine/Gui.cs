// Stand-in for the Unity engine's drawing helpers (Gizmos, the immediate-mode GUI), the uGUI Text component
// (UnityEngine.UI) and UnityEvent (UnityEngine.Events). Nothing is drawn: there is no renderer, and the engine stand-in
// never calls OnGUI or OnDrawGizmos. Text keeps its text; UnityEvent really calls its listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawRay(Vector3 from, Vector3 dir) { }
		public static void DrawSphere(Vector3 c, float r) { }
		public static void DrawWireSphere(Vector3 c, float r) { }
		public static void DrawCube(Vector3 c, Vector3 s) { }
		public static void DrawWireCube(Vector3 c, Vector3 s) { }
		public static void DrawIcon(Vector3 c, string name) { }
		public static void DrawIcon(Vector3 c, string name, bool allowScaling) { }
	}

	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}
	public class GUIStyle
	{
		/// <summary>
		/// Size is estimated as 8 units per character by 16 high, whatever the font or style,
		/// whereas Unity measures the real rendered text.
		/// </summary>
		public Vector2 CalcSize(GUIContent c) { return new Vector2(c.text.Length * 8, 16); }
	}
	public class GUISkin
	{
		public GUIStyle label { get; } = new GUIStyle();
		public GUIStyle GetStyle(string name) { return new GUIStyle(); }
	}
	public class GUILayoutOption { }

	public static class GUI
	{
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static GUISkin skin { get; } = new GUISkin();
	}

	public static class GUILayout
	{
		/// <summary>
		/// This stub never reports a click, unlike Unity, which returns true when the button is
		/// pressed; Toggle below likewise just returns its input.
		/// </summary>
		public static bool Button(string text, params GUILayoutOption[] o) { return false; }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] o) { return value; }
		public static void Label(string text, params GUILayoutOption[] o) { }
		public static void Box(string text, params GUILayoutOption[] o) { }
		public static void Space(float pixels) { }
		public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
		public static void BeginHorizontal(params GUILayoutOption[] o) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] o) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 pos, GUIStyle style, params GUILayoutOption[] o) { return pos; }
		public static void EndScrollView() { }
		public static void BeginArea(Rect r) { }
		public static void EndArea() { }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public Color color { get; set; } = Color.white;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction a) { listeners.Add(a); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}
