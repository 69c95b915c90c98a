// Stand-in for Unity's object model (UnityEngine): objects that read as null once destroyed,
// GameObjects with components and a transform hierarchy, and MonoBehaviour with coroutines,
// Invoke and SendMessage. The frames that drive them are in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		public virtual string name { get => objectName; set => objectName = value; }
		internal bool destroyed;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

		public static void Destroy(Object obj, float t = 0) => Host.Destroy(obj, t);
		public static void DestroyObject(Object obj, float t = 0) => Host.Destroy(obj, t);
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			go.transform.root.gameObject.kept = true;
		}
		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object =>
			Host.objects.Where(g => g.activeInHierarchy)
				.SelectMany(g => g is T t ? new[] { t } : g.components.OfType<T>()).ToArray();
		/// <summary>
		/// The rotation argument is ignored in this stub, unlike Unity, which gives the clone that
		/// rotation.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject clone = Host.Clone(original as GameObject);
			clone.transform.position = position;
			return clone as T;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true, kept, asset;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name = "New Game Object", params Type[] types)
		{
			this.name = name;
			transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Host.objects.Add(this);
			foreach (Type t in types)
				if (!typeof(Transform).IsAssignableFrom(t))
					AddComponent(t);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy)
				Host.AwakeTree(this);
			else if (was && !activeInHierarchy)
				Host.StopInactiveCoroutines();
		}
		public bool CompareTag(string t) => tag == t;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type t) => components.FirstOrDefault(t.IsInstanceOfType);
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T c)
					return c;
			return default;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			Host.FillSerializedFields(c, 0);
			c.gameObject = this;
			components.Add(c);
			if (Host.loading == 0 && activeInHierarchy && !asset && c is MonoBehaviour mb)
				Host.Awake(mb);
			return c;
		}
		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
				Host.Call(mb, methodName, value == null ? new object[0] : new[] { value });
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public bool CompareTag(string t) => gameObject.CompareTag(t);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type t) => gameObject.GetComponent(t);
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
	}

	/// <summary>Position, scale and a rotation about z (the only one a 2D game turns by).</summary>
	public class Transform : Component
	{
		Vector3 local, scale = Vector3.one, euler;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Transform parent { get => parentTransform; set => SetParent(value); }
		public Transform root => parent == null ? this : parent.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Only direct children are matched, by exact name, in this stub; Unity's Find also takes a
		/// path such as "Arm/Hand" and follows it down the hierarchy.
		/// </summary>
		public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position, lossy = lossyScale;
			float angle = eulerAngles.z;
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				scale = new Vector3(Div(lossy.x, ps.x), Div(lossy.y, ps.y), Div(lossy.z, ps.z));
				euler.z = angle - (p == null ? 0 : p.eulerAngles.z);
			}
		}
		static float Div(float a, float b) => b == 0 ? a : a / b;

		public Vector3 localPosition { get => local; set => local = value; }
		public Vector3 localScale { get => scale; set => scale = value; }
		public Vector3 localEulerAngles { get => euler; set => euler = value; }
		public Vector3 lossyScale => parent == null ? scale : Vector3.Scale(parent.lossyScale, scale);
		public Vector3 eulerAngles
		{
			get => parent == null ? euler : new Vector3(euler.x, euler.y, parent.eulerAngles.z + euler.z);
			set => euler = parent == null ? value : new Vector3(value.x, value.y, value.z - parent.eulerAngles.z);
		}
		public Vector3 position
		{
			get => parent == null ? local : parent.TransformPoint(local);
			set => local = parent == null ? value : parent.InverseTransformPoint(value);
		}
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = Vector3.Scale(lossyScale, p);
			return position + Rotate(s, eulerAngles.z);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = Rotate(p - position, -eulerAngles.z), l = lossyScale;
			return new Vector3(l.x == 0 ? 0 : s.x / l.x, l.y == 0 ? 0 : s.y / l.y, l.z == 0 ? s.z : s.z / l.z);
		}
		static Vector3 Rotate(Vector3 v, float degrees)
		{
			double a = degrees * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a);
			return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
		}
		/// <summary>Turns about an axis along z through point: +z counter-clockwise, -z clockwise.</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			float a = axis.z < 0 ? -angle : angle;
			position = point + Rotate(position - point, a);
			eulerAngles = eulerAngles + new Vector3(0, 0, a);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		/// <summary>
		/// Setting enabled only stores the flag in this stub, unlike Unity, which also calls
		/// OnEnable or OnDisable on a MonoBehaviour of an active object when the value changes.
		/// </summary>
		public bool enabled { get => isEnabled; set => isEnabled = value; }
		public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
		public void StopCoroutine(IEnumerator routine) => Host.coroutines.ForEach(c => { if (c.routine == routine) c.done = true; });
		public void StopAllCoroutines() => Host.coroutines.ForEach(c => { if (c.owner == this) c.done = true; });
		public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.Pending { owner = this, method = methodName, due = Time.timeAsDouble + time });
		public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
	}

	public class YieldInstruction { }
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal double resumeAt;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal float seconds;
		public WaitForSecondsRealtime(float time) { seconds = time; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
}
