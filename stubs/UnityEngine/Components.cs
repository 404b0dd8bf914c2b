// Stand-in for Unity's built-in components (UnityEngine.Camera, Renderer, SkinnedMeshRenderer, MeshRenderer, MeshFilter, Collider, BoxCollider, SphereCollider, Rigidbody, AudioSource, Animation, ParticleSystem, Terrain) and Physics: no rendering, physics or audio — they keep their state; Camera does the projection maths; Raycast hits nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
		public bool orthographic;
		public Rect rect = new Rect(0, 0, 1, 1);
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor;
		public Texture targetTexture;
		public bool useOcclusionCulling = true;

		public static Camera main { get { foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c; return null; } }
		/// <summary>
		/// Unity's Camera.current is the camera that is rendering right now, or null outside
		/// rendering; this stub returns main.
		/// </summary>
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return Array.ConvertAll(FindObjectsOfType(typeof(Camera)), o => (Camera)o); } }
		public static int allCamerasCount { get { return allCameras.Length; } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect { get { return pixelHeight > 0 ? pixelWidth / pixelHeight : 1f; } }
		float HalfHeightAt(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeightAt(l.z);
			if (h == 0) h = 1e-6f;
			return new Vector3((l.x / (h * aspect) + 1) * 0.5f, (l.y / h + 1) * 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeightAt(v.z);
			return transform.position + transform.rotation * new Vector3((v.x * 2 - 1) * h * aspect, (v.y * 2 - 1) * h, v.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
			return new Ray(transform.position, ViewportToWorldPoint(new Vector3(v.x, v.y, 1)) - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
		public void Render() { }
	}

	public class Renderer : Component
	{
		public bool enabled = true, castShadows, receiveShadows;
		/// <summary>
		/// material and sharedMaterial are separate fields here; in Unity, reading material gives
		/// an instance copied from sharedMaterial.
		/// </summary>
		public Material material, sharedMaterial;
		public Material[] materials = new Material[0], sharedMaterials = new Material[0];
		public int sortingOrder;
		public Bounds bounds;
		/// <summary>
		/// Always false here; Unity reports true when any camera sees the renderer.
		/// </summary>
		public bool isVisible { get { return false; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones = new Transform[0];
		public Mesh sharedMesh;
		public Transform rootBone;
	}
	public class MeshFilter : Component { public Mesh mesh, sharedMesh; }

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		/// <summary>
		/// Gives a zero-size box at the transform's position, unlike Unity, which gives the world
		/// bounds of the collider's shape.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		/// <summary>
		/// Looks only on this object, while Unity also finds a Rigidbody on a parent.
		/// </summary>
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
	}
	public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
	public class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }

	public class Rigidbody : Component
	{
		public bool isKinematic, useGravity = true, detectCollisions = true;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public Vector3 velocity, angularVelocity;
		/// <summary>
		/// Does nothing, so velocity never changes; Unity applies the force in physics steps.
		/// </summary>
		public void AddForce(Vector3 force) { }
		public void MovePosition(Vector3 p) { transform.position = p; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = -5;
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = default(RaycastHit); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = default(RaycastHit); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
		public static bool Raycast(Ray ray, float distance, int layerMask) { return false; }
		public static bool Raycast(Ray ray, float distance) { return false; }
		public static bool Raycast(Ray ray) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = default(RaycastHit); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { hitInfo = default(RaycastHit); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute, playOnAwake = true;
		public float volume = 1f, pitch = 1f, minDistance = 1f, maxDistance = 500f, time;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop or Pause, as no clip ever ends here; the delay overload
		/// ignores its delay.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Play(ulong delay) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationState
	{
		public string name;
		public float speed = 1f, time, normalizedTime, length, weight;
		public bool enabled;
		public WrapMode wrapMode;
		public AnimationClip clip;
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
		string m_playing;
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		/// <summary>
		/// A name that is not known creates and stores a new state, so GetClipCount grows; Unity
		/// returns null for an unknown name.
		/// </summary>
		public AnimationState this[string name] { get { if (!m_states.TryGetValue(name, out AnimationState s)) m_states[name] = s = new AnimationState { name = name }; return s; } }
		public bool isPlaying { get { return m_playing != null; } }
		public bool IsPlaying(string name) { return m_playing == name; }
		public bool Play() { return Play(clip != null ? clip.name : null); }
		/// <summary>
		/// Any non-null name returns true, unlike Unity, which returns false when no such animation
		/// exists; nothing advances, so isPlaying stays true until Stop.
		/// </summary>
		public bool Play(string animation) { m_playing = animation; return animation != null; }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		/// <summary>
		/// The fade overloads ignore fadeLength and mode and switch at once.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
		public void Stop() { m_playing = null; }
		public void Stop(string name) { if (m_playing == name) m_playing = null; }
		public void Sample() { }
		public void AddClip(AnimationClip c, string newName) { this[newName].clip = c; }
		public AnimationClip GetClip(string name) { return m_states.TryGetValue(name, out AnimationState s) ? s.clip : null; }
		public int GetClipCount() { return m_states.Count; }
		public IEnumerator GetEnumerator() { return m_states.Values.GetEnumerator(); }
	}
	public class AnimationClip : Object { public float length, frameRate = 30f; public WrapMode wrapMode; }

	public class ParticleSystem : Component
	{
		public float startSize = 1f, startSpeed = 5f, startLifetime = 5f, startDelay, playbackSpeed = 1f, duration = 5f, emissionRate = 10f, time;
		public Color startColor = Color.white;
		public bool loop = true, playOnAwake = true, enableEmission = true;
		public bool isPlaying { get; private set; }
		public bool isStopped { get { return !isPlaying; } }
		/// <summary>
		/// Always 0; Emit and Simulate do nothing.
		/// </summary>
		public int particleCount { get { return 0; } }
		public void Play() { isPlaying = true; }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Stop(bool withChildren) { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		public void Emit(int count) { }
	}

	public class Terrain : Component
	{
		public static Terrain activeTerrain { get { return (Terrain)FindObjectOfType(typeof(Terrain)); } }
		public float basemapDistance = 1000f, heightmapPixelError = 5f, detailObjectDistance = 80f, treeDistance = 5000f;
	}
}
