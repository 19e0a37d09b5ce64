using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game the way the engine would, one fresh process state per test.
public static class TestGame
{
	public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

	static TestGame()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
		EngineLoop.ThrowExceptions = true;
	}

	public static string SettingsFile { get { return Path.Combine(Application.persistentDataPath, "settings.cfg"); } }

	// Forgets every object and singleton; with wipeFiles the data folder starts empty.
	public static void Reset(bool wipeFiles = true)
	{
		EngineLoop.Reset();
		DataManager.Destroy();
		AppInitializer.Destroy();
		CustomTime.Destroy();
		GameManager.Destroy();
		LoadingManager.Destroy();
		OSServicesManager.Destroy();
		AIManager.Destroy();
		if (wipeFiles && Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
		Directory.CreateDirectory(DataPath);
	}

	// The first scene: one object carrying AppInitializer, then a few frames.
	public static void Start()
	{
		new GameObject("AppInitializer").AddComponent<AppInitializer>();
		EngineLoop.RunFrames(3);
	}

	public static void Frames(int n = 1) { EngineLoop.RunFrames(n); }

	public static void Click(tk2dUIItem item) { item.SimulateClick(); EngineLoop.RunFrames(1); }
}

// Builds the objects a scene would hold, wired as the inspector would wire them: every inspector field of an engine or
// library type that is empty gets a child object carrying what it asks for; a field of one of the game's own types gets
// the scene's one object of that type (made the same way when there is none yet); lists, arrays, strings and
// serializable classes start empty, as the engine's serializer leaves them. Menus start hidden, the others wake when the
// root is activated.
public class Scene
{
	readonly Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
	readonly GameObject root;
	static readonly Assembly gameAssembly = typeof(MenuBase).Assembly;

	public Scene(string name = "Scene")
	{
		root = new GameObject(name);
		root.SetActive(false);
	}

	// Makes (or returns) the scene's object of type T, with its fields wired.
	public T Get<T>() where T : Component { return (T)Get(typeof(T)); }

	// Uses an existing object for every field of its type.
	public void Use(Component c) { shared[c.GetType()] = c; }

	// Activates the scene: Awake and OnEnable run, Start follows in the next frame.
	public Scene Activate() { root.SetActive(true); return this; }

	public GameObject Root { get { return root; } }

	// A prefab as Resources gives it (outside the scene), carrying T with its fields wired; fields of the game's own
	// types stay empty, as a prefab cannot point into a scene.
	public static T Prefab<T>(string path) where T : Component
	{
		T c = Resources.Load<GameObject>(path).AddComponent<T>();
		new Scene().Wire(c, true);
		return c;
	}

	Component Get(Type type)
	{
		foreach (KeyValuePair<Type, Component> p in shared)
			if (type.IsAssignableFrom(p.Key)) return p.Value;
		GameObject go = new GameObject(type.Name);
		go.transform.SetParent(root.transform, false);
		if (typeof(MenuBase).IsAssignableFrom(type)) go.SetActive(false);
		Component c = go.AddComponent(Concrete(type));
		shared[c.GetType()] = c;
		Wire(c, false);
		return c;
	}

	static Type Concrete(Type t)
	{
		if (t == typeof(Renderer)) return typeof(MeshRenderer);
		if (t == typeof(Collider)) return typeof(BoxCollider);
		if (t == typeof(tk2dBaseSprite)) return typeof(tk2dSprite);
		return t;
	}

	void Wire(Component c, bool prefab)
	{
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				if (f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
				object v = f.GetValue(c);
				if (v != null && !(v is UnityEngine.Object && (UnityEngine.Object)v == null)) continue;
				Type ft = f.FieldType;
				bool hidden = f.GetCustomAttribute<HideInInspector>() != null;
				if (ft == typeof(string)) f.SetValue(c, "");
				else if (ft.IsArray) f.SetValue(c, Elements(c, f.Name, ft.GetElementType(), hidden));
				else if (typeof(IList).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.IsInterface) f.SetValue(c, Activator.CreateInstance(ft));
				else if (hidden) continue;
				else if (ft == typeof(GameObject)) f.SetValue(c, Child(c, f.Name).gameObject);
				else if (ft == typeof(Transform)) f.SetValue(c, Child(c, f.Name));
				else if (typeof(Component).IsAssignableFrom(ft))
				{
					if (ft.Assembly == gameAssembly) { if (!prefab) f.SetValue(c, Get(ft)); }
					else if (!Concrete(ft).IsAbstract) f.SetValue(c, Child(c, f.Name).gameObject.AddComponent(Concrete(ft)));
				}
				else if (ft.IsClass && ft.IsSerializable && ft.GetConstructor(Type.EmptyTypes) != null && ft.Assembly != typeof(object).Assembly)
					f.SetValue(c, Activator.CreateInstance(ft));
			}
	}

	// An array of engine or library objects holds ArraySize of them, as the scene's arrays of icons, labels and spawn
	// points do; other arrays start empty.
	public const int ArraySize = 4;
	static Array Elements(Component owner, string name, Type type, bool hidden)
	{
		bool engine = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) && type.Assembly != gameAssembly && !Concrete(type).IsAbstract;
		Array a = Array.CreateInstance(type, engine && !hidden ? ArraySize : 0);
		for (int i = 0; i < a.Length; i++)
		{
			Transform t = Child(owner, name + i);
			a.SetValue(type == typeof(GameObject) ? (object)t.gameObject : type == typeof(Transform) ? t : t.gameObject.AddComponent(Concrete(type)), i);
		}
		return a;
	}

	static Transform Child(Component owner, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(owner.transform, false);
		return go.transform;
	}
}
