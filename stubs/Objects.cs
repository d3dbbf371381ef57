// Stand-in of Unity 4's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform)
// for running the game's scripts here. Written from the scripts' calls; see shared/STANDIN.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		string objName = "";
		internal bool destroyed;
		public virtual string name { get { return objName; } set { objName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original) { return Clone(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, t => { t.position = position; t.rotation = rotation; });
		}

		// Clones the GameObject (or a component's GameObject) with its children and components, and points every
		// reference to an object inside the original's hierarchy at its clone, as Unity's prefab instancing does.
		static Object Clone(Object original, Action<Transform> place)
		{
			GameObject src = original is Component ? ((Component)original).gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			var made = new List<Component>();
			GameObject root = CloneTree(src, null, map, made);
			root.name = src.name + "(Clone)";
			if (place != null) place(root.transform);
			foreach (Component c in made) c.Remap(map);
			foreach (Component c in made)
				if (c is MonoBehaviour && c.gameObject.active) Runner.Awake((MonoBehaviour)c);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> made)
		{
			var g = new GameObject(src.name);
			g.tag = src.tag;
			g.layer = src.layer;
			g.activeSelf = src.activeSelf;
			map[src] = g;
			map[src.transform] = g.transform;
			Transform t = g.transform, st = src.transform;
			t.SetParent(parent);
			t.localPosition = st.localPosition;
			t.localEuler = st.localEuler;
			t.localScale = st.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = c.CloneComponent();
				n.go = g;
				n.destroyed = false;
				g.components.Add(n);
				map[c] = n;
				made.Add(n);
			}
			foreach (Transform child in st.children.ToArray()) CloneTree(child.gameObject, t, map, made);
			return g;
		}

		public static void Destroy(Object o)
		{
			if (o) Runner.destroyQueue.Add(o);
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = o is Component ? ((Component)o).gameObject : o as GameObject;
			if (g) g.keep = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject g in Runner.Live())
			{
				if (!g.active) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool activeSelf = true, keep, asset;
		internal List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.go = this;
			components.Add(transform);
			Runner.objects.Add(this);
		}

		// Stand-in only: makes this object (and its children) a prefab asset: not in the scene, no callbacks.
		public GameObject MarkAsPrefab()
		{
			asset = true;
			Runner.objects.Remove(this);
			foreach (Transform c in transform.children) c.gameObject.MarkAsPrefab();
			return this;
		}

		public bool active
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.active); }
			set
			{
				bool was = active;
				activeSelf = value;
				if (!was && active) Runner.Activated(this);
				if (was && !active) Runner.Deactivated(this);
			}
		}

		public static GameObject Find(string name)
		{
			// A name containing '/' is compared as a whole name here, while Unity's Find reads it
			// as a path down the hierarchy.
			return Runner.Live().FirstOrDefault(g => g.active && g.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Runner.Live().Where(g => g.active && g.tag == tag).ToArray();
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour && !asset && !Runner.building && active) Runner.Awake((MonoBehaviour)c);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
		internal T Get<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			if (!Deliver(methodName, value)) Runner.Log("SendMessage " + methodName + " has no receiver!");
		}

		// Calls the method on every script that has it (one that returns IEnumerator as a coroutine); false when none has.
		internal bool Deliver(string methodName, object value)
		{
			bool received = false;
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray())
			{
				MethodInfo mi = Runner.FindMethod(m.GetType(), methodName, value);
				if (mi == null) continue;
				received = true;
				object[] args = mi.GetParameters().Length == 0 ? new object[0] : new object[] { value };
				object r = Runner.Invoke(m, mi, args);
				if (r is IEnumerator) m.StartCoroutine((IEnumerator)r);
			}
			return received;
		}

		public AudioSource audio { get { return Get<AudioSource>(); } }
		public GUIText guiText { get { return Get<GUIText>(); } }
		public GUITexture guiTexture { get { return Get<GUITexture>(); } }
		public Renderer renderer { get { return Get<Renderer>(); } }
		public Rigidbody rigidbody { get { return Get<Rigidbody>(); } }
		public Animation animation { get { return Get<Animation>(); } }
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public bool active { get { return go.active; } set { go.active = value; } }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public AudioSource audio { get { return go.audio; } }
		public GUIText guiText { get { return go.guiText; } }
		public GUITexture guiTexture { get { return go.guiTexture; } }
		public Renderer renderer { get { return go.renderer; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Animation animation { get { return go.animation; } }

		internal virtual Component CloneComponent() { return (Component)MemberwiseClone(); }
		internal virtual void Remap(Dictionary<Object, Object> map) { }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float until;
		internal int steppedFrame = -1;
		internal bool done;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine();
			c.stack.Push(routine);
			if (Runner.Step(this, c)) coroutines.Add(c);
			return c;
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Runner.invokes.Add(new Runner.Invocation { script = this, method = methodName, next = Time.time + time, rate = repeatRate });
		}

		public static void print(object message) { Runner.Log(message == null ? "Null" : message.ToString()); }

		internal override Component CloneComponent()
		{
			var n = (MonoBehaviour)Activator.CreateInstance(GetType());
			// Field values are copied shallowly, so a reference field that is not an Object, such
			// as a List, is shared by the original and the clone; Unity copies serialized values
			// deeply. Arrays alone get their own copy later, in Remap.
			foreach (FieldInfo f in Serialized(GetType())) f.SetValue(n, f.GetValue(this));
			return n;
		}

		static IEnumerable<FieldInfo> Serialized(Type t)
		{
			for (; t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false)) yield return f;
		}

		internal override void Remap(Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Serialized(GetType()))
			{
				object v = f.GetValue(this);
				if (v is Array)
				{
					var a = (Array)((Array)v).Clone();
					for (int i = 0; i < a.Length; i++)
						if (a.GetValue(i) is Object && map.ContainsKey((Object)a.GetValue(i))) a.SetValue(map[(Object)a.GetValue(i)], i);
					f.SetValue(this, a);
				}
				else if (v is Object && map.ContainsKey((Object)v)) f.SetValue(this, map[(Object)v]);
			}
		}
	}

	public class Transform : Component
	{
		internal Vector3 localPos, localEuler, scale = Vector3.one;
		Transform parentTf;
		internal List<Transform> children = new List<Transform>();

		internal static Vector3 Wrap(Vector3 e)
		{
			return new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));
		}
		static float Wrap(float a)
		{
			a %= 360;
			if (a < 0) a += 360;
			return a >= 360 ? 0 : a;
		}

		internal void SetParent(Transform p)
		{
			if (parentTf != null) parentTf.children.Remove(this);
			parentTf = p;
			if (p != null) p.children.Add(this);
		}

		public Transform parent
		{
			get { return parentTf; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				SetParent(value);
				position = p;
				rotation = r;
			}
		}

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localEulerAngles { get { return localEuler; } set { localEuler = Wrap(value); } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		internal Vector3 lossyScale { get { return parentTf == null ? scale : Vector3.Scale(parentTf.lossyScale, scale); } }

		public Vector3 position
		{
			get { return parentTf == null ? localPos : parentTf.position + parentTf.rotation * Vector3.Scale(parentTf.lossyScale, localPos); }
			set
			{
				if (parentTf == null) { localPos = value; return; }
				Vector3 l = Quaternion.Inverse(parentTf.rotation) * (value - parentTf.position), s = parentTf.lossyScale;
				localPos = new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
			}
		}

		public Quaternion rotation
		{
			get { return parentTf == null ? Quaternion.Euler(localEuler) : parentTf.rotation * Quaternion.Euler(localEuler); }
			set { localEuler = parentTf == null ? value.eulerAngles : (Quaternion.Inverse(parentTf.rotation) * value).eulerAngles; }
		}

		public Vector3 eulerAngles
		{
			get { return parentTf == null ? localEuler : rotation.eulerAngles; }
			set { if (parentTf == null) localEuler = Wrap(value); else rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
	}
}
