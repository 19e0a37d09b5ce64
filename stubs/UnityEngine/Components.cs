// Stand-in for the Unity engine's built-in components: physics (colliders, rigidbody, joints, raycasts), rendering
// (renderers, materials, meshes, textures, fonts, cameras, lights, fog), audio, animation and terrain. There is no
// physics engine, renderer or sound device: these hold their values, raycasts hit the colliders' bounds and sounds are silent.
// Camera projections are computed, since the map converts between screen and world with them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class GeometryUtility
	{
		// The six planes (left, right, bottom, top, near, far) of a camera's view, facing inwards.
		public static Plane[] CalculateFrustumPlanes(Camera cam)
		{
			Vector3[] c = new Vector3[8];
			for (int i = 0; i < 8; i++)
				c[i] = cam.ViewportToWorldPoint(new Vector3(i & 1, (i >> 1) & 1, (i & 4) == 0 ? cam.nearClipPlane : cam.farClipPlane));
			return new[] { new Plane(c[0], c[2], c[4]), new Plane(c[1], c[5], c[3]), new Plane(c[0], c[4], c[1]),
				new Plane(c[2], c[3], c[6]), new Plane(c[0], c[1], c[2]), new Plane(c[4], c[6], c[5]) };
		}
		public static bool TestPlanesAABB(Plane[] planes, Bounds b)
		{
			foreach (Plane p in planes)
			{
				Vector3 far = new Vector3(p.normal.x >= 0 ? b.max.x : b.min.x, p.normal.y >= 0 ? b.max.y : b.min.y, p.normal.z >= 0 ? b.max.z : b.min.z);
				if (p.GetDistanceToPoint(far) < 0) return false;
			}
			return true;
		}
	}

	public struct LayerMask
	{
		static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		// Layers are named in the project's settings; here each new name gets the next free user layer.
		public static int NameToLayer(string name)
		{
			int i = layers.IndexOf(name);
			if (i >= 0) return i;
			// Unity returns -1 for a name the project does not define; here, after the eight
			// built-in slots, the first new name gets 8 and the next 9, and -1 comes only once 32
			// names are taken.
			if (layers.Count >= 32) return -1;
			layers.Add(name);
			return layers.Count - 1;
		}
	}

	public static class Physics
	{
		static readonly HashSet<int> ignored = new HashSet<int>();
		public static bool Raycast(Vector3 origin, Vector3 dir) { RaycastHit h; return Raycast(new Ray(origin, dir), out h); }
		public static bool Raycast(Vector3 origin, Vector3 dir, float dist) { RaycastHit h; return Raycast(new Ray(origin, dir), out h, dist); }
		public static bool Raycast(Vector3 origin, Vector3 dir, float dist, int mask) { RaycastHit h; return Raycast(new Ray(origin, dir), out h, dist, mask); }
		public static bool Raycast(Vector3 origin, Vector3 dir, out RaycastHit hit) { return Raycast(new Ray(origin, dir), out hit); }
		public static bool Raycast(Vector3 origin, Vector3 dir, out RaycastHit hit, float dist) { return Raycast(new Ray(origin, dir), out hit, dist); }
		public static bool Raycast(Vector3 origin, Vector3 dir, out RaycastHit hit, float dist, int mask) { return Raycast(new Ray(origin, dir), out hit, dist, mask); }
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float dist) { return Raycast(ray, out hit, dist, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float dist, int mask)
		{
			hit = default(RaycastHit);
			foreach (RaycastHit h in RaycastAll(ray, dist, mask)) if (hit.collider == null || h.distance < hit.distance) hit = h;
			return hit.collider != null;
		}
		// A ray hits the enabled colliders of active objects on the masked layers, each taken as its axis-aligned bounds.
		public static RaycastHit[] RaycastAll(Ray ray, float dist = Mathf.Infinity, int mask = -1)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				// With the default mask of -1, colliders on the Ignore Raycast layer are hit too,
				// where Unity's default mask leaves that layer out.
				if (!c.enabled || (mask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				// Starting near at 0 reports a collider whose box holds the ray's origin as a hit
				// at distance 0, where Unity does not detect colliders the ray starts inside.
				float near = 0f, far = dist;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					float o = ray.origin[i], d = ray.direction[i];
					if (d == 0f) { if (o < b.min[i] || o > b.max[i]) far = -1f; continue; }
					float t1 = (b.min[i] - o) / d, t2 = (b.max[i] - o) / d;
					near = Mathf.Max(near, Mathf.Min(t1, t2));
					far = Mathf.Min(far, Mathf.Max(t1, t2));
				}
				// The hit's normal is never set and stays zero, where Unity gives the normal of
				// the surface that was hit.
				if (near <= far) hits.Add(new RaycastHit { point = ray.GetPoint(near), distance = near, collider = c });
			}
			return hits.ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 dir, float dist = Mathf.Infinity, int mask = -1) { return RaycastAll(new Ray(origin, dir), dist, mask); }
		/// <summary>
		/// Always empty, where Unity returns the colliders touching the sphere.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 pos, float radius, int mask = -1) { return new Collider[0]; }
		public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
		{
			int key = Math.Min(a, b) * 32 + Math.Max(a, b);
			if (ignore) ignored.Add(key); else ignored.Remove(key);
		}
		public static bool GetIgnoreLayerCollision(int a, int b) { return ignored.Contains(Math.Min(a, b) * 32 + Math.Max(a, b)); }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		/// <summary>
		/// SphereCollider and MeshCollider keep this empty box at the object's position, so a ray
		/// hits them only through that one point, where Unity's bounds enclose the whole sphere or
		/// mesh.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
	}
	public class MeshCollider : Collider { public Mesh sharedMesh { get; set; } }

	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
	}
	public enum ForceMode { Force, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			// Force and Acceleration leave the velocity unchanged, where Unity applies them over
			// the next physics step.
			if (mode == ForceMode.VelocityChange) velocity += force;
			else if (mode == ForceMode.Impulse) velocity += force / mass;
		}
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void Sleep() { velocity = angularVelocity = Vector3.zero; }
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
		public float breakForce { get; set; } = Mathf.Infinity;
		public float breakTorque { get; set; } = Mathf.Infinity;
	}
	public struct SoftJointLimit { public float limit; }
	public class CharacterJoint : Joint
	{
		public bool autoConfigureConnectedAnchor { get; set; } = true;
		public Vector3 anchor { get; set; }
		public Vector3 connectedAnchor { get; set; }
		public SoftJointLimit lowTwistLimit { get; set; }
		public SoftJointLimit highTwistLimit { get; set; }
		public SoftJointLimit swing1Limit { get; set; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider otherCollider { get; set; }
	}

	public class Collision
	{
		public Collider collider { get; set; }
		public Vector3 relativeVelocity { get; set; }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader, where Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int w, int h) { width = w; height = h; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; foreach (var p in source.props) props[p.Key] = p.Value; }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public void SetTexture(string prop, Texture t) { if (prop == "_MainTex") mainTexture = t; else props[prop] = t; }
		public void SetTexture(int id, Texture t) { if (id == 0) mainTexture = t; else props["#" + id] = t; }
		public void SetFloat(string prop, float f) { props[prop] = f; }
		public float GetFloat(string prop) { object v; return props.TryGetValue(prop, out v) ? (float)v : 0f; }
	}

	public class Renderer : Component
	{
		Material[] mats = { new Material() };
		public bool enabled { get; set; } = true;
		/// <summary>
		/// True whenever enabled and active, where Unity reports whether some camera actually
		/// renders it.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public bool castShadows { get; set; }
		/// <summary>
		/// The same instance as sharedMaterial, where Unity's getter gives the renderer its own
		/// copy, so a change here reaches every renderer sharing the material.
		/// </summary>
		public Material material { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return mats; } set { mats = value; } }
		/// <summary>
		/// A box the size of the object's scale, where Unity bounds the rendered mesh.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class LineRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		/// <summary>
		/// Not recomputed when vertices or triangles change, unlike Unity.
		/// </summary>
		public Bounds bounds { get; set; }
		/// <summary>
		/// Colors are kept, where Unity clears them too.
		/// </summary>
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; normals = new Vector3[0]; uv = new Vector2[0]; }
	}
	public class MeshFilter : Component
	{
		/// <summary>
		/// The same mesh as sharedMesh, where Unity's mesh getter makes a copy for this filter.
		/// </summary>
		public Mesh mesh { get; set; } = new Mesh();
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public class Font : Object { public Material material { get; set; } }

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; }
		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		/// <summary>
		/// Setting the aspect is ignored, where Unity uses the given value until it is reset.
		/// </summary>
		public float aspect { get { return pixelWidth / pixelHeight; } set { } }
		public float pixelWidth { get { return Screen.width * rect.width; } }
		public float pixelHeight { get { return Screen.height * rect.height; } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }

		// The enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		// Viewport (0..1, depth in world units in front of the camera) to world, and back.
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float hy = orthographic ? orthographicSize : v.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float hx = hy * aspect;
			Vector3 local = new Vector3((v.x * 2 - 1) * hx, (v.y * 2 - 1) * hy, v.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float hy = orthographic ? orthographicSize : local.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			if (hy == 0) hy = 1e-6f;
			float hx = hy * aspect;
			return new Vector3((local.x / hx + 1) * 0.5f, (local.y / hy + 1) * 0.5f, local.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
	}

	public enum LightType { Spot, Directional, Point }
	public class Light : Behaviour
	{
		public LightType type { get; set; }
		public Color color { get; set; } = Color.white;
		public float range { get; set; } = 10f;
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	// Keeps what would play; the clip never ends by itself, as nothing is heard.
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float maxDistance { get; set; } = 500f;
		public float time { get; set; }
		public int priority { get; set; } = 128;
		public AudioRolloffMode rolloffMode { get; set; }
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Nothing starts from playOnAwake, where Unity plays the clip when the source wakes.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		/// <summary>
		/// isPlaying stays as it was, where in Unity the source plays until the shot ends.
		/// </summary>
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public class AnimationState
	{
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;
		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool isPlaying { get { return playing != null; } }
		/// <summary>
		/// Any name gives a state, where Unity returns null for a clip the component lacks.
		/// </summary>
		public AnimationState this[string name] { get { AnimationState s; if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState(); return s; } }
		/// <summary>
		/// Returns true and leaves isPlaying true even with no clip, where Unity returns false
		/// then; playing never ends by itself.
		/// </summary>
		public bool Play() { playing = clip != null ? clip.name : ""; return true; }
		public bool Play(string name) { playing = name; return true; }
		public void Stop() { playing = null; }
		public void Stop(string name) { if (playing == name) playing = null; }
	}
	public class AnimationClip : Object { public float length { get; set; } }

	public class TerrainData : Object
	{
		public Vector3 size { get; set; } = new Vector3(1000, 600, 1000);
		/// <summary>
		/// Always straight up, where Unity interpolates the heightmap's normals.
		/// </summary>
		public Vector3 GetInterpolatedNormal(float x, float y) { return Vector3.up; }
		public int alphamapWidth { get; set; } = 16;
		public int alphamapHeight { get; set; } = 16;
		public int alphamapLayers { get; set; } = 2;
		float[,,] alphamaps;
		public float[,,] GetAlphamaps(int x, int y, int w, int h)
		{
			if (alphamaps == null) alphamaps = new float[alphamapHeight, alphamapWidth, alphamapLayers];
			float[,,] r = new float[h, w, alphamapLayers];
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) for (int c = 0; c < alphamapLayers; c++) r[j, i, c] = alphamaps[y + j, x + i, c];
			return r;
		}
		public void SetAlphamaps(int x, int y, float[,,] map)
		{
			if (alphamaps == null) alphamaps = new float[alphamapHeight, alphamapWidth, alphamapLayers];
			for (int j = 0; j < map.GetLength(0); j++) for (int i = 0; i < map.GetLength(1); i++) for (int c = 0; c < map.GetLength(2); c++) alphamaps[y + j, x + i, c] = map[j, i, c];
		}
	}
	public class Terrain : Behaviour
	{
		public TerrainData terrainData { get; set; } = new TerrainData();
		public float basemapDistance { get; set; }
		public float heightmapPixelError { get; set; }
		public int heightmapMaximumLOD { get; set; }
		public bool castShadows { get; set; }
		public Terrain leftNeighbor { get; private set; }
		public Terrain topNeighbor { get; private set; }
		public Terrain rightNeighbor { get; private set; }
		public Terrain bottomNeighbor { get; private set; }
		/// <summary>
		/// Always 0, where Unity samples the terrain's heightmap.
		/// </summary>
		public float SampleHeight(Vector3 worldPos) { return 0f; }
		public void SetNeighbors(Terrain left, Terrain top, Terrain right, Terrain bottom)
		{
			leftNeighbor = left; topNeighbor = top; rightNeighbor = right; bottomNeighbor = bottom;
		}
	}
}
