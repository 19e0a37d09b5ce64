using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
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
		EngineLoop.ThrowExceptions = false; // what fails while the last scene is torn down is only logged, as by the engine
		EngineLoop.Reset();
		EngineLoop.ThrowExceptions = true;
		DataManager.Destroy();
		DataManager.SetCurrentProfile(1);
		AppInitializer.Destroy();
		CustomTime.Destroy();
		GameManager.Destroy();
		LoadingManager.Destroy();
		OSServicesManager.Destroy();
		AIManager.Destroy();
		GC.Collect(); // as AppReloader does: what the last run left is finalized now, not during the next test
		GC.WaitForPendingFinalizers();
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

	// Saves the current game in slot 1 and moves the save's time back by the given seconds, as if the game had been
	// closed that long; the first driver's next accident, if any, is due after the given road distance.
	public static void SaveClosedFor(int seconds, float accidentAt = 0)
	{
		DataManager.Instance.SaveCurrentGame();
		string file = Path.Combine(DataPath, "savegame_1.save");
		var save = (MiniJSON.JSONDict<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(file));
		save["timespamp"] = save.GetInt("timespamp") - seconds;
		((MiniJSON.JSONDict<string, object>)save.GetList("drivers")[0])["accidentDist"] = accidentAt;
		File.WriteAllText(file, MiniJSON.Json.Serialize(save));
	}

	public static void Click(tk2dUIItem item) { item.SimulateClick(); EngineLoop.RunFrames(1); }
}

// Builds the objects a scene would hold, wired as the inspector would wire them: every inspector field of an engine or
// library type that is empty gets a child object carrying what it asks for; a field of one of the game's own types gets
// the scene's one object of that type (made the same way when there is none yet); lists, arrays, strings and
// serializable classes start empty, as the engine's serializer leaves them. An object also carries the components the
// game's code asks of it (GetComponent<T> on itself, or on a field's object, read from the compiled code). Menus start
// hidden, the others wake when the root is activated.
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

	// Adds T to an object of the scene, wired, with what the code asks of it beside it.
	public T Add<T>(GameObject go) where T : Component { return (T)Add(go, typeof(T), false); }

	// Uses an existing object for every field of its type.
	public void Use(Component c) { shared[c.GetType()] = c; }

	// Activates the scene: Awake and OnEnable run, Start follows in the next frame.
	public Scene Activate() { root.SetActive(true); return this; }

	public GameObject Root { get { return root; } }

	// A prefab as Resources gives it (outside the scene), carrying T with its fields wired; fields of the game's own
	// types stay empty, as a prefab cannot point into a scene.
	public static T Prefab<T>(string path) where T : Component
	{
		return (T)new Scene().Add(Resources.Load<GameObject>(path), typeof(T), true);
	}

	Component Get(Type type)
	{
		foreach (KeyValuePair<Type, Component> p in shared)
			if (type.IsAssignableFrom(p.Key)) return p.Value;
		GameObject go = new GameObject(type.Name);
		go.transform.SetParent(root.transform, false);
		if (typeof(MenuBase).IsAssignableFrom(type)) go.SetActive(false);
		return Add(go, Concrete(type), false, true);
	}

	// Adds a component to an object with its fields wired (a library object's too, as a text input's label; the engine's
	// own objects stay as made) and the components the code asks of it beside it.
	Component Add(GameObject go, Type type, bool prefab, bool isShared = false)
	{
		Component c = go.GetComponent(type);
		if (c != null) return c;
		c = go.AddComponent(type);
		if (isShared) shared[type] = c;
		if (!type.Namespace?.StartsWith("UnityEngine") ?? true) Wire(c, prefab);
		foreach (Type t in Asked(type)) Add(go, t, prefab);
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
				else if (ft == typeof(GameObject)) f.SetValue(c, Child(c, f, prefab).gameObject);
				else if (ft == typeof(Transform)) f.SetValue(c, Child(c, f, prefab));
				else if (typeof(Component).IsAssignableFrom(ft))
				{
					if (Part(ft)) f.SetValue(c, Add(Child(c, f, prefab).gameObject, ft, prefab));
					else if (ft.Assembly == gameAssembly) { if (!prefab) f.SetValue(c, Get(ft)); }
					else if (!Concrete(ft).IsAbstract) f.SetValue(c, Add(Child(c, f, prefab).gameObject, Concrete(ft), prefab));
				}
				else if (ft.IsClass && !ft.IsAbstract && ft.IsSerializable && ft.GetConstructor(Type.EmptyTypes) != null && ft.Assembly != typeof(object).Assembly)
					f.SetValue(c, Activator.CreateInstance(ft));
			}
	}

	// The game's widgets (buttons, bars, list entries) belong to the object that holds them: each such field gets its own.
	static bool Part(Type t) { return t == typeof(GUIButton) || t == typeof(ProgressBar) || t == typeof(JobListItem) || t == typeof(JobSummaryItem); }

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

	// A field's object, carrying what the code asks of it.
	Transform Child(Component owner, FieldInfo f, bool prefab)
	{
		Transform t = Child(owner, f.Name);
		foreach (Type a in Asked(f)) Add(t.gameObject, a, prefab);
		return t;
	}

	// The component types the game's code asks of an object: key a game type (asked of its own object) or a field (asked
	// of the object it points at); found where the compiled code loads `this` or a field, maybe takes its gameObject or
	// transform, and calls GetComponent<T> or GetComponentInChildren<T> on it. A field set straight from another field
	// (driveButton = actionBar.driveButton) passes what is asked of it on to that one.
	static Dictionary<MemberInfo, List<Type>> asked;

	static IEnumerable<Type> Asked(MemberInfo key)
	{
		if (asked == null) asked = ScanAsked();
		List<Type> own = new List<Type>();
		for (Type t = key as Type; t != null && t.Assembly == gameAssembly; t = t.BaseType)
			if (asked.TryGetValue(t, out List<Type> l)) own.AddRange(l);
		if (!(key is Type) && asked.TryGetValue(key, out List<Type> lf)) own.AddRange(lf);
		return own.FindAll(a => !Concrete(a).IsAbstract && !a.IsInterface).ConvertAll(Concrete);
	}

	static Dictionary<MemberInfo, List<Type>> ScanAsked()
	{
		Dictionary<short, OpCode> ops = new Dictionary<short, OpCode>();
		foreach (FieldInfo f in typeof(OpCodes).GetFields()) { var o = (OpCode)f.GetValue(null); ops[o.Value] = o; }
		var found = new Dictionary<MemberInfo, List<Type>>();
		var copies = new List<KeyValuePair<MemberInfo, MemberInfo>>();
		const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		foreach (Type type in gameAssembly.GetTypes())
			foreach (MethodInfo m in type.GetMethods(all))
			{
				byte[] il = m.GetMethodBody()?.GetILAsByteArray();
				if (il == null) continue;
				Type[] ta = type.IsGenericType ? type.GetGenericArguments() : null, ma = m.IsGenericMethod ? m.GetGenericArguments() : null;
				MemberInfo src = null;
				for (int i = 0; i < il.Length;)
				{
					var op = il[i] == 0xFE ? ops[(short)(0xFE00 | il[i + 1])] : ops[il[i]];
					i += op.Size;
					int token = i + 4 <= il.Length ? BitConverter.ToInt32(il, i) : 0;
					MemberInfo next = null;
					if (op == OpCodes.Ldarg_0 && !m.IsStatic) next = type;
					else if (op == OpCodes.Ldfld)
					{
						FieldInfo f = m.Module.ResolveField(token, ta, ma);
						next = f.Name == "<>4__this" ? f.FieldType : f;
					}
					else if (op == OpCodes.Stfld && src is FieldInfo from) copies.Add(new KeyValuePair<MemberInfo, MemberInfo>(m.Module.ResolveField(token, ta, ma), from));
					else if (op.OperandType == OperandType.InlineMethod)
					{
						MethodBase called = m.Module.ResolveMethod(token, ta, ma);
						if (src != null && (called.Name == "get_gameObject" || called.Name == "get_transform")) next = src;
						else if (src != null && called.IsGenericMethod && (called.Name == "GetComponent" || called.Name == "GetComponentInChildren"))
						{
							if (!found.TryGetValue(src, out List<Type> l)) found[src] = l = new List<Type>();
							l.Add(called.GetGenericArguments()[0]);
						}
					}
					i += op.OperandType switch
					{
						OperandType.InlineNone => 0,
						OperandType.ShortInlineBrTarget or OperandType.ShortInlineI or OperandType.ShortInlineVar => 1,
						OperandType.InlineVar => 2,
						OperandType.InlineI8 or OperandType.InlineR => 8,
						OperandType.InlineSwitch => 4 + 4 * token,
						_ => 4,
					};
					src = next;
				}
			}
		foreach (var c in copies)
			if (found.TryGetValue(c.Key, out List<Type> l))
			{
				if (!found.ContainsKey(c.Value)) found[c.Value] = new List<Type>();
				found[c.Value].AddRange(l);
			}
		return found;
	}
}
