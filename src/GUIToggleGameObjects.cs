/*
 * Draws an on-screen debug panel, in play mode and in the editor, with a frame counter, quality
 * and anti-aliasing controls, and a collapsible tree of scene objects whose active state can be
 * toggled. Update feeds the frame count that OnGUI shows. Start builds the object tree once, and
 * it stays a snapshot until the Refresh button rebuilds it. Each GameObjectItem builds its
 * children recursively when constructed, and draws itself and, when expanded, its children one
 * indent deeper.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class GUIToggleGameObjects : MonoBehaviour
{
	public  bool showHierarchy  = false;
	
	private void InitFPSLogic()
	{
		lastTimerFPS = 0;
		fpsFrameCounter = 0;
	}
	/// <summary>
	/// Counts frames and adds up elapsed time; each full second moves the count into currentFPS and
	/// keeps the leftover time. Example: 60 frames of about 0.017 s reach 1 s, so currentFPS
	/// becomes 60. A single 2.5 s frame runs the loop twice, and the second pass sets currentFPS to
	/// 0.
	/// </summary>
	private void UpdateFPSLogic()
	{
		++fpsFrameCounter;
		lastTimerFPS += Time.deltaTime;
		while( lastTimerFPS >= 1 )
		{
			currentFPS = fpsFrameCounter;
			fpsFrameCounter = 0;
			--lastTimerFPS;
		}
	}
	
	/// <summary>
	/// Collects only root objects, sorted by name; their children come from each item's recursive
	/// constructor.
	/// </summary>
	private void FillHierarchy()
	{
		rootHierarchy = new List<GameObjectItem>();
		
		foreach(GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
			if (go.transform.parent == null)
				rootHierarchy.Add(new GameObjectItem(go));
		
		rootHierarchy.Sort();
	}
	
	protected class GameObjectItem : System.IComparable<GameObjectItem>
	{
		public  bool  showChilds = false;
		/// <summary>
		/// Cached name, so the row still has a label after the object is destroyed.
		/// </summary>
		public  string  lastName = null;
		
		public GameObject gameObject;
		public List<GameObjectItem> childs;
		
		public GameObjectItem(GameObject go)
		{
			gameObject = go;
			showChilds = false;
			UpdateLastName();
			
			childs = new List<GameObjectItem>();
			foreach(Transform t in go.transform)
				childs.Add(new GameObjectItem(t.gameObject));
			
			childs.Sort();
		}
		
		public bool Enabled
		{
			get{ return gameObject.activeSelf; }
			set{ gameObject.SetActive(value); }
		}
		
		public int CompareTo(GameObjectItem other)
		{
			return gameObject.name.CompareTo(other.gameObject.name);
		}
		
		private void UpdateLastName()
		{
			lastName = gameObject.name;
		}
		
		public void Draw(int indent)
		{
			// A destroyed object compares equal to null under Unity's equality, so the cached name
			// is kept and the row loses its expand and ON/OFF controls.
			if ((gameObject != null))UpdateLastName();
			GUILayout.BeginHorizontal();
			
			GUILayout.Space(10 * indent);
			
			if ((gameObject != null) && (childs.Count > 0))
			{
				if (GUILayout.Button((showChilds) ? "v" : ">",GUILayout.Width(40)))
					showChilds = !showChilds;
			}
			else
				GUILayout.Space(44);
			
			
			GUILayout.Label(lastName);
			
			if ((gameObject != null))
			{
				if (GUILayout.Button((Enabled) ? "ON " : "OFF",GUILayout.Width(60)))
					Enabled = !Enabled;
			}
			else
				if (GUILayout.Button("DEL",GUILayout.Width(60)))
			{
			}
			
			GUILayout.EndHorizontal();
			
			if ((gameObject != null) && (childs != null) && (showChilds))
			{
				foreach(GameObjectItem item in childs)
					item.Draw(indent+1);
			}
		}
		
	}
	

	public  bool showQuality = false;

	private Vector2 hierarchyScrollPos = Vector2.zero;
	private Vector2 qualityScrollPos = Vector2.zero;
	
	private List<GameObjectItem> rootHierarchy;
	
	private int currentFPS = 0;
	private int fpsFrameCounter = 0;
	private float lastTimerFPS = 0;
	
	
	// Use this for initialization
	void Start ()
	{
		InitFPSLogic();
		FillHierarchy();
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateFPSLogic();
	}
	
	void OnGUI ()
	{
		Matrix4x4 OriginalGUIMatrix = GUI.matrix;
		
		// Screen.dpi is 0 when unknown, and then nothing is scaled; otherwise 320 dpi, for
		// example, gives a scale of 2. The saved matrix is put back at the end so the scaling does
		// not carry over to other GUI code.
		if((Screen.dpi != 0))
		{
			float scale = Screen.dpi / 160;
			GUI.matrix *= Matrix4x4.Scale(new Vector3(scale, scale, scale));
		}
		
		GUILayout.BeginVertical(GUI.skin.GetStyle("Box"));
		GUILayout.Box(" FPS: " + currentFPS + " ");
		GUILayout.Box(" . ");
		GUILayout.Box(" . ");
		GUILayout.Box(" . ");
		
		// Quality
		showQuality = GUILayout.Toggle(showQuality, "Show/Hide Quality");
		if ((showQuality))
		{
			this.qualityScrollPos = GUILayout.BeginScrollView(this.qualityScrollPos, GUI.skin.GetStyle("Box"));
			
			GUILayout.BeginHorizontal();
			string qualityName = ""+(QualitySettings.GetQualityLevel()+1)+" - "+QualitySettings.names[QualitySettings.GetQualityLevel()];
			// Pads the quality name with dots up to the width of a 20-character reference label,
			// so the arrow buttons stay in one column.
			float qualityBiggerRowSize = GUI.skin.label.CalcSize(new GUIContent("12345678901234567890")).x;
			while(GUI.skin.label.CalcSize(new GUIContent(qualityName)).x < qualityBiggerRowSize) qualityName += ".";
			
			GUILayout.Label(qualityName);
			if (GUILayout.Button("<",GUILayout.Width(50))) QualitySettings.DecreaseLevel();
			if (GUILayout.Button(">",GUILayout.Width(50))) QualitySettings.IncreaseLevel();
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			int[] antiAliasingLevels = {0, 2, 4, 8};
			int antiAliasingIndex = Array.IndexOf(antiAliasingLevels, QualitySettings.antiAliasing);
			GUILayout.Label("" + antiAliasingLevels[antiAliasingIndex] + " - Anti Alias");
			
			if (GUILayout.Button("<",GUILayout.Width(50))) { if ((antiAliasingIndex - 1) >=0) antiAliasingIndex--; QualitySettings.antiAliasing = antiAliasingLevels[antiAliasingIndex]; }
			if (GUILayout.Button(">",GUILayout.Width(50))) { if ((antiAliasingIndex + 1) < antiAliasingLevels.Length) antiAliasingIndex++; QualitySettings.antiAliasing = antiAliasingLevels[antiAliasingIndex]; }
			GUILayout.EndHorizontal();
			
			GUILayout.EndScrollView();
		}
		
		// Hierarchy
		showHierarchy = GUILayout.Toggle(showHierarchy, "Show/Hide Hierarchy");
		if ((showHierarchy))
		{
			if (GUILayout.Button("Refresh hierarchy"))
			{
				FillHierarchy();
			}
			
			if (rootHierarchy != null)
			{
				this.hierarchyScrollPos = GUILayout.BeginScrollView(this.hierarchyScrollPos, GUI.skin.GetStyle("Box"));
				
				foreach(GameObjectItem root in rootHierarchy)
				{
					root.Draw(0);
				}
				
				GUILayout.EndScrollView();
			}
		}
		
		GUILayout.EndVertical();
		GUI.matrix = OriginalGUIMatrix;
	}
}
