// Stand-in for the Unity engine: objects, components, the hierarchy and the messages the engine sends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject.name : objectName; }
			set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
		}

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override string ToString() => name;

		public static void Destroy(Object o)
		{
			if (IsNull(o)) return;
			if (o is GameObject go) Engine.DestroyObject(go);
			else if (o is Component c) Engine.DestroyComponent(c);
			else o.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o is Component c ? c.gameObject : o as GameObject;
			while (go.transform.parent != null) go = go.transform.parent.gameObject;
			go.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);

		public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object =>
			(T)FindObjectOfType(typeof(T), includeInactive);

		public static Object FindObjectOfType(Type type, bool includeInactive = false)
		{
			foreach (GameObject go in Engine.objects.ToArray())
				if (!go.destroyed && (includeInactive || go.activeInHierarchy))
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep;
		bool active = true;

		public GameObject(string name = "New Game Object", params Type[] types)
		{
			this.name = name;
			Transform t = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			t.gameObject = this;
			components.Add(t);
			Engine.objects.Add(this);
			foreach (Type type in types)
				if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
		}

		public GameObject gameObject => this;
		public Transform transform => (Transform)components[0];
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (activeInHierarchy && !was && !Engine.loading) Engine.Activate(this);
			else if (was && !activeInHierarchy) Engine.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb)
			{
				Engine.behaviours.Add(mb);
				if (!Engine.loading && activeInHierarchy) Engine.Wake(mb);
			}
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
				received |= Engine.Call(mb, methodName, value);
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		/// <summary>
		/// This stub also returns components on inactive GameObjects. Unity's parameterless
		/// GetComponentInParent skips them.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				isEnabled = value;
				if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.awoken) Engine.SetEnabledState(mb, value);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enabledState;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public bool useGUILayout { get; set; } = true;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopAllCoroutines() => coroutines.Clear();
	}

	public sealed class Coroutine
	{
		readonly IEnumerator routine;
		internal bool done;

		internal Coroutine(IEnumerator routine) { this.routine = routine; }

		internal void Step()
		{
			if (routine.Current is WWW www) www.Wait();
			done = !routine.MoveNext();
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		/// <summary>
		/// With worldPositionStays, only world position and rotation are restored and localScale is
		/// left unchanged. Unity also adjusts localScale to keep the world scale.
		/// </summary>
		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
			if (gameObject.activeInHierarchy && !was && !Engine.loading) Engine.Activate(gameObject);
			else if (was && !gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
		}

		/// <summary>
		/// This is private in this stub, while Unity exposes Transform.lossyScale publicly.
		/// </summary>
		Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition); }
			set
			{
				if (parentTransform == null) { localPosition = value; return; }
				Vector3 local = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
				Vector3 s = parentTransform.lossyScale;
				localPosition = new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
			}
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 forward => rotation * Vector3.forward;
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		// The pivot is the centre.
		public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
	}

	public class Texture2D : Object { }
	public class Sprite : Object { }
	public class Material : Object { }

	public class Renderer : Component
	{
		/// <summary>
		/// This is a plain stored property in this stub. Unity's Renderer.material getter returns a
		/// copy of the shared material made for that renderer.
		/// </summary>
		public Material material { get; set; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
	}

	public class AnimationCurve
	{
		readonly Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }

		// Linear between its keys, held flat past the first and the last.
		public float Evaluate(float time)
		{
			// Unity blends between keys along Hermite curves shaped by each key's tangents. Values
			// between keys here therefore differ from Unity's unless those tangents make the
			// segment a straight line.
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
