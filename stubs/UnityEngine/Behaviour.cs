// Stand-in for the Unity engine's script life cycle: Behaviour, MonoBehaviour, coroutines and yield instructions,
// and EngineLoop, the engine's frame loop that a host (stubs/Player) or a test drives frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledRaw = true;
		bool awoken, live;
		internal bool started;

		public bool enabled
		{
			get { return enabledRaw; }
			set
			{
				if (enabledRaw == value) return;
				enabledRaw = value;
				if (value) Wake();
				else if (live) Disabled();
			}
		}
		internal bool IsLive { get { return live && !destroyed && gameObject.activeInHierarchy; } }

		// Awake once when the object first is active in the scene, then OnEnable while enabled; Start comes before the
		// first Update.
		internal void Wake()
		{
			if (destroyed || gameObject == null || !gameObject.inScene || !gameObject.activeInHierarchy) return;
			if (!awoken)
			{
				awoken = true;
				EngineLoop.Call(this, "Awake", null, false);
			}
			if (enabledRaw && !live && !destroyed && gameObject.activeInHierarchy)
			{
				live = true;
				EngineLoop.Call(this, "OnEnable", null, false);
				if (!started) EngineLoop.QueueStart(this);
			}
		}

		internal void Disabled()
		{
			live = false;
			EngineLoop.Call(this, "OnDisable", null, false);
			if (this is MonoBehaviour && (gameObject == null || !gameObject.activeInHierarchy)) ((MonoBehaviour)this).StopAllCoroutines();
		}

		internal override void DestroyComponent()
		{
			base.DestroyComponent();
			if (awoken) EngineLoop.Call(this, "OnDestroy", null, false);
			if (this is MonoBehaviour) ((MonoBehaviour)this).StopAllCoroutines();
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> routines = new List<Coroutine>();
		internal readonly List<EngineLoop.Invocation> invokes = new List<EngineLoop.Invocation>();

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, value);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return StartCoroutine(e, methodName);
		}
		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (gameObject == null || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			routines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(string methodName) { foreach (Coroutine c in routines.ToArray()) if (c.methodName == methodName) c.Stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in routines.ToArray()) if (c.Runs(routine)) c.Stop(); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in routines.ToArray()) c.Stop(); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.Add(new EngineLoop.Invocation { method = methodName, due = Time.time + time, rate = repeatRate });
			EngineLoop.Track(this);
		}
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }
		public bool IsInvoking(string methodName) { return invokes.Exists(i => i.method == methodName); }
		public bool IsInvoking() { return invokes.Count > 0; }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
		/// <summary>
		/// The progress is fixed at 0.9 until the load is done and then 1, where Unity reports the
		/// actual progress of the load as it goes.
		/// </summary>
		public float progress { get { return done ? 1f : 0.9f; } }
		public int priority { get; set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly string methodName;
		internal bool finished;
		object waitFor;
		float wakeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool Runs(IEnumerator e) { return stack.Contains(e); }
		internal void Stop() { finished = true; stack.Clear(); owner.routines.Remove(this); }

		// Phase: 0 after Update, 1 at the end of the frame, 2 after FixedUpdate.
		internal bool Ready(int phase)
		{
			if (finished) return false;
			if (waitFor is WaitForEndOfFrame) return phase == 1;
			if (waitFor is WaitForFixedUpdate) return phase == 2;
			if (phase != 0) return false;
			if (waitFor is WaitForSeconds) return Time.time >= wakeTime;
			if (waitFor is Coroutine) return ((Coroutine)waitFor).finished;
			if (waitFor is AsyncOperation) return ((AsyncOperation)waitFor).isDone;
			return true;
		}

		internal void Step()
		{
			while (!finished && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (finished) return;
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				if (y is Coroutine && ((Coroutine)y).finished) continue;
				waitFor = y;
				if (y is WaitForSeconds) wakeTime = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
			if (!finished) Stop();
		}
	}

	public static class EngineLoop
	{
		internal class Invocation { public string method; public float due, rate; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Behaviour> startQueue = new List<Behaviour>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly HashSet<MonoBehaviour> invokers = new HashSet<MonoBehaviour>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		// Levels asked for this frame, loaded in turn at its end (a level and then an additive one both arrive).
		static readonly Queue<(string level, bool additive, AsyncOperation op)> pendingLevels = new Queue<(string, bool, AsyncOperation)>();
		static float fixedAccumulator;

		public static bool QuitRequested { get; internal set; }
		// The scenes are not in the repository: a host may build the objects a level holds when it loads (until Reset).
		public static Action<string> LevelContents;
		public static float FrameStep = 0.02f;

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static void Unregister(GameObject go) { objects.Remove(go); }
		internal static GameObject[] SceneObjects() { return objects.ToArray(); }
		internal static void QueueStart(Behaviour b) { startQueue.Add(b); }
		internal static void Track(MonoBehaviour b) { invokers.Add(b); }
		internal static void ScheduleDestroy(Object o, float when) { destroyQueue.Add(new KeyValuePair<Object, float>(o, when)); }

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++) Frame();
		}

		// One frame in the engine's order: Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end of frame,
		// destruction and level loading.
		public static void Frame()
		{
			// Each frame advances the clock by FrameStep whatever time really passed, where Unity
			// advances it by the real length of the frame; a run of N frames therefore always
			// covers N times FrameStep of game time.
			Time.Advance(FrameStep);
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				StepCoroutines(2);
			}
			Broadcast("Update");
			RunInvokes();
			StepCoroutines(0);
			Broadcast("LateUpdate");
			StepCoroutines(1);
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
				if (d.Value <= Time.time) { destroyQueue.Remove(d); Object.DestroyImmediate(d.Key); }
			while (pendingLevels.Count > 0)
			{
				var (level, additive, op) = pendingLevels.Dequeue();
				FinishLevelLoad(level, additive, op);
			}
		}

		static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				Behaviour[] batch = startQueue.ToArray();
				startQueue.Clear();
				foreach (Behaviour b in batch)
				{
					if (b.started || !b.IsLive) { if (!b.started && !b.destroyed) startQueue.Add(b); continue; }
					b.started = true;
					Call(b, "Start", null, false);
				}
				if (startQueue.TrueForAll(b => !b.IsLive)) break;
			}
		}

		static void Broadcast(string message)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b == null || !b.IsLive || !b.started) continue;
					Call(b, message, null, false);
				}
			}
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour b in new List<MonoBehaviour>(invokers))
			{
				if (b.destroyed) { invokers.Remove(b); continue; }
				foreach (Invocation i in b.invokes.ToArray())
				{
					if (i.due > Time.time || i.rate < 0 && !b.gameObject.activeInHierarchy) continue;
					if (i.rate >= 0) i.due += Math.Max(i.rate, 0.0001f); else b.invokes.Remove(i);
					Call(b, i.method, null, false);
				}
			}
		}

		static void StepCoroutines(int phase)
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour m = c as MonoBehaviour;
					if (m == null || m.routines.Count == 0) continue;
					foreach (Coroutine r in m.routines.ToArray()) if (r.Ready(phase)) r.Step();
				}
		}

		internal static AsyncOperation LoadLevel(string name, bool additive)
		{
			AsyncOperation op = new AsyncOperation();
			pendingLevels.Enqueue((name, additive, op));
			return op;
		}

		static void FinishLevelLoad(string level, bool additive, AsyncOperation op)
		{
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray())
					if (go.transform.parent == null && !go.keepOnLoad) Object.DestroyImmediate(go);
				Application.loadedLevelName = level;
				Time.levelLoadTime = Time.time;
			}
			Debug.Log("Level loaded: " + level + (additive ? " (additive)" : ""));
			if (LevelContents != null) LevelContents(level);
			op.done = true;
			// OnLevelWasLoaded gets 0 here for every level, where Unity passes the index of the
			// level that was loaded.
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy) go.SendMessage("OnLevelWasLoaded", 0, SendMessageOptions.DontRequireReceiver);
		}

		// Sends OnApplicationPause(paused) to every live script, as the device does when the app goes to the background.
		public static void Pause(bool paused) { Send("OnApplicationPause", paused); }

		// Ends the run: every live script gets OnApplicationQuit.
		public static void Quit()
		{
			Send("OnApplicationQuit", null);
			QuitRequested = true;
		}

		static void Send(string message, object value)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed) Call(c, message, value, true);
		}

		// Destroys every object and forgets all pending work: a fresh engine for the next run or test.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) Object.DestroyImmediate(go);
			objects.Clear();
			startQueue.Clear();
			destroyQueue.Clear();
			invokers.Clear();
			pendingLevels.Clear();
			LevelContents = null;
			QuitRequested = false;
			fixedAccumulator = 0;
			Time.Reset();
			Input.Touches.Clear();
			Application.loadedLevelName = "";
			Resources.Clear();
		}

		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			string key = type.FullName + ":" + name + ":" + (value == null ? "" : value.GetType().FullName);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				MethodInfo zeroArg = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] p = m.GetParameters();
					if (p.Length == 1 && (value == null ? !p[0].ParameterType.IsValueType || p[0].ParameterType == typeof(bool) || p[0].ParameterType == typeof(int) : p[0].ParameterType.IsInstanceOfType(value))) { found = m; break; }
					if (p.Length == 0) zeroArg = m;
				}
				if (found == null) found = zeroArg;
			}
			methodCache[key] = found;
			return found;
		}

		// Calls a script's message method by name (private too, with or without its argument); a method returning
		// IEnumerator runs as a coroutine. Returns whether a receiver was found.
		internal static bool Call(Component target, string name, object value, bool withValue)
		{
			MethodInfo m = FindMethod(target.GetType(), name, value);
			if (m == null) return false;
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				Type pt = m.GetParameters()[0].ParameterType;
				args = new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try
			{
				object result = m.Invoke(target, args);
				if (result is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				if (ThrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}

		// Tests set this to see a script's exception as a failure; the engine itself only logs it.
		public static bool ThrowExceptions { get; set; }

		// Copies a component's inspector-visible fields to its copy, pointing references into the copied hierarchy; a
		// built-in component (no script) keeps all its properties, as in the engine.
		internal static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			bool builtIn = !(src is MonoBehaviour);
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!builtIn && !f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null) continue;
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object copy; return map.TryGetValue(o, out copy) ? copy : o; }
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) l.Add(Remap(e, map));
				return l;
			}
			// Any other value is copied by reference, so a field holding a plain class or a
			// dictionary ends up shared by the original and the copy, where Unity gives the copy
			// its own value: a serializable class copied field by field, a type it cannot
			// serialize left as the field's initializer made it.
			return v;
		}
	}
}
