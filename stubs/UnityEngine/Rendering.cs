// Stand-in for Unity's camera, renderers, animator and audio (UnityEngine): no drawing and no
// sound. Sprites, textures, clips and materials are blank placeholders with a name and a size;
// the Animator is a parameter store that runs a clip's events; an AudioSource reports each clip
// it starts on the log, so a host shows what a player would hear.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Sprite : Object
	{
		/// <summary>Size in world units at scale 1.</summary>
		public Vector2 size = Vector2.one;
	}

	public class Texture2D : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class AudioClip : Object { }

	/// <summary>An orthographic camera that sees orthographicSize up and down and aspect times that across.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5, aspect = 16 / 9f, nearClipPlane = 0.3f, farClipPlane = 1000;
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;
		public Plane(Vector3 inNormal, float d) { normal = inNormal; distance = d; }
		public float GetDistanceToPoint(Vector3 p) => normal.x * p.x + normal.y * p.y + normal.z * p.z + distance;
	}

	public static class GeometryUtility
	{
		/// <summary>Left, right, bottom, top, near and far, each facing into the view.</summary>
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Vector3 p = camera.transform.position;
			float h = camera.orthographicSize, w = h * camera.aspect;
			return new[]
			{
				new Plane(Vector3.right, -(p.x - w)), new Plane(Vector3.left, p.x + w),
				new Plane(Vector3.up, -(p.y - h)), new Plane(Vector3.down, p.y + h),
				new Plane(Vector3.forward, -(p.z + camera.nearClipPlane)), new Plane(-Vector3.forward, p.z + camera.farClipPlane),
			};
		}

		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal, e = bounds.extents;
				Vector3 far = bounds.center + new Vector3(Math.Sign(n.x) * e.x, Math.Sign(n.y) * e.y, Math.Sign(n.z) * e.z);
				if (plane.GetDistanceToPoint(far) < 0)
					return false;
			}
			return true;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		Material instance;
		public Material material { get => instance ?? (instance = new Material()); set => instance = value; }
		internal virtual Vector2 LocalSize => Vector2.one;
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(LocalSize.x * s.x), Math.Abs(LocalSize.y * s.y), 0));
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		internal override Vector2 LocalSize => sprite ? sprite.size : Vector2.one;
	}

	public class MeshRenderer : Renderer { }

	public class CanvasRenderer : Component
	{
		Color color = Color.white;
		public void SetAlpha(float alpha) => color.a = alpha;
		public float GetAlpha() => color.a;
		public void SetColor(Color c) => color = c;
		public Color GetColor() => color;
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public AnimationEvent[] events = new AnimationEvent[0];
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	/// <summary>A parameter store. Play(state) starts the clip of that name, whose events are sent
	/// to this object at their times on scaled time while the animator is enabled.</summary>
	public class Animator : MonoBehaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		List<AnimationEvent> events = new List<AnimationEvent>();
		float clipTime;

		public void SetInteger(string name, int value) => parameters[name] = value;
		public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
		public void SetTrigger(string name) => parameters[name] = true;
		public void Rebind()
		{
			parameters.Clear();
			events.Clear();
		}
		public void Play(string stateName)
		{
			AnimationClip clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == stateName);
			events = clip == null ? new List<AnimationEvent>() : clip.events.OrderBy(e => e.time).ToList();
			clipTime = 0;
		}
		void Update()
		{
			clipTime += Time.deltaTime;
			while (events.Count > 0 && events[0].time <= clipTime + 1e-4f)
			{
				AnimationEvent e = events[0];
				events.RemoveAt(0);
				SendMessage(e.functionName);
			}
		}
	}

	public class AudioSource : MonoBehaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying, playOnAwake = true;
		void Awake()
		{
			if (playOnAwake && clip)
				Play();
		}
		public void Play()
		{
			isPlaying = true;
			Report(clip, volume);
		}
		public void PlayOneShot(AudioClip c, float volumeScale = 1) => Report(c, volume * volumeScale);
		public void Stop() => isPlaying = false;
		static void Report(AudioClip c, float v) => Debug.Log("Audio: " + (c ? c.name : "(no clip)") + " at volume " + v);
	}
}
