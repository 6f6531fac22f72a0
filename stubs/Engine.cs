// Stand-in for the game engine's object model and frame loop; no part of the game. Engine is the
// part the player start (and the tests) drive: it runs frames, feeds input and reports errors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float DeltaTime = 0.02f;
		public static int FrameCount { get; private set; }
		public static bool QuitRequested { get; internal set; }
		public static readonly List<string> Errors = new List<string>();

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> PendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		static readonly List<InvokeCall> Invokes = new List<InvokeCall>();
		static readonly List<(Object obj, double due)> Destroys = new List<(Object, double)>();
		static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
		internal static double Now;

		class InvokeCall { public MonoBehaviour Owner; public MethodInfo Method; public double Next; public float Rate; public bool Cancelled; }

		public static IEnumerable<GameObject> Scene => Objects.Where(o => o.activeInHierarchy);

		public static IEnumerable<AudioSource> Playing => Scene.SelectMany(o => o.Components).OfType<AudioSource>().Where(a => a.isPlaying);

		/// <summary>Forgets every object, coroutine, invoke and input, so that a new game can start.</summary>
		public static void Reset()
		{
			foreach (var obj in Objects.ToArray()) obj.MarkDestroyed();
			Objects.Clear(); Behaviours.Clear(); PendingStart.Clear(); Coroutines.Clear(); Invokes.Clear(); Destroys.Clear(); Errors.Clear();
			Now = 0; FrameCount = 0; QuitRequested = false;
			Input.Clear();
			Screen.Reset();
		}

		/// <summary>One frame: Start, Update, invokes, coroutines, audio, then the destructions due.</summary>
		public static void Frame()
		{
			var starting = PendingStart.ToArray();
			PendingStart.Clear();
			foreach (var mb in starting)
			{
				// Start runs for every pending behaviour that is still alive, even one that is
				// disabled or whose object is inactive; Unity calls Start only once the script is
				// enabled and its object is active.
				if (!mb) continue;
				mb.Started = true;
				var start = Find(mb.GetType(), "Start");
				if (start == null) continue;
				var result = Call(mb, start);
				if (result is IEnumerator routine) mb.StartCoroutine(routine);
			}
			foreach (var mb in Behaviours.ToArray())
			{
				if (!mb || !mb.Started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
				var update = Find(mb.GetType(), "Update");
				if (update != null) Call(mb, update);
			}
			foreach (var call in Invokes.ToArray())
			{
				while (!call.Cancelled && call.Owner && Now >= call.Next - 1e-6)
				{
					Call(call.Owner, call.Method);
					if (call.Rate > 0) call.Next += call.Rate; else call.Cancelled = true;
				}
			}
			Invokes.RemoveAll(c => c.Cancelled || !c.Owner);
			foreach (var co in Coroutines.ToArray())
			{
				if (co.Done) continue;
				// A coroutine keeps running while its owner is disabled or its object is inactive,
				// and ends only when the owner is destroyed; Unity also stops an object's
				// coroutines when the object is deactivated.
				if (!co.Owner) { co.Done = true; continue; }
				if (co.Frame < FrameCount && co.Ready()) co.Step();
			}
			Coroutines.RemoveAll(c => c.Done);
			foreach (var source in Playing.ToArray()) source.Advance(DeltaTime);
			var due = Destroys.Where(d => d.due <= Now + 1e-6).ToArray();
			Destroys.RemoveAll(d => d.due <= Now + 1e-6);
			foreach (var d in due) d.obj.MarkDestroyed();
			Objects.RemoveAll(o => o.Destroyed);
			Behaviours.RemoveAll(b => b.Destroyed);
			Input.EndFrame();
			FrameCount++;
			Now = FrameCount * (double)DeltaTime;
		}

		/// <summary>Sends OnApplicationFocus to every behaviour that has it.</summary>
		public static void Focus(bool focused)
		{
			foreach (var mb in Behaviours.ToArray())
			{
				var method = Find(mb.GetType(), "OnApplicationFocus", typeof(bool));
				if (mb && method != null) Call(mb, method, focused);
			}
		}

		internal static void Register(GameObject obj) => Objects.Add(obj);

		internal static void Added(MonoBehaviour mb)
		{
			Behaviours.Add(mb);
			PendingStart.Add(mb);
			var awake = Find(mb.GetType(), "Awake");
			if (awake != null) Call(mb, awake);
		}

		internal static void ScheduleDestroy(Object obj, float delay) => Destroys.Add((obj, Now + delay));

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine(owner, routine);
			Coroutines.Add(co);
			co.Step();
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var co in Coroutines) if (co.Owner == (object)owner) co.Done = true;
		}

		internal static void InvokeRepeating(MonoBehaviour owner, string name, float delay, float rate)
		{
			Invokes.Add(new InvokeCall { Owner = owner, Method = Find(owner.GetType(), name), Next = Now + delay, Rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour owner)
		{
			foreach (var call in Invokes) if (call.Owner == (object)owner) call.Cancelled = true;
		}

		internal static MethodInfo Find(Type type, string name, params Type[] args)
		{
			if (!Methods.TryGetValue((type, name), out var method))
				Methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
			return method;
		}

		// An exception in a script is printed and the frame goes on, as in the engine.
		internal static object Call(object target, MethodInfo method, params object[] args)
		{
			try { return method.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		internal static void Report(Exception e)
		{
			string text = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
			Errors.Add(text);
			Console.Error.WriteLine(text);
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour Owner;
		readonly IEnumerator routine;
		internal bool Done;
		internal int Frame;
		double yieldTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { Owner = owner; this.routine = routine; }

		// Null waits a frame, WaitForSeconds its time, a Coroutine until it has ended.
		internal bool Ready()
		{
			switch (routine.Current)
			{
				case WaitForSeconds wait: return Engine.Now >= yieldTime + wait.Seconds - 1e-6;
				case Coroutine other: return other.Done;
				default: return true;
			}
		}

		internal void Step()
		{
			Frame = Engine.FrameCount;
			yieldTime = Engine.Now;
			try { Done = !routine.MoveNext(); }
			catch (Exception e) { Done = true; Engine.Report(e); }
		}
	}

	public class Object
	{
		string objectName;
		internal bool Destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		internal virtual void MarkDestroyed() => Destroyed = true;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.Destroyed;

		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object obj) => Destroy(obj, 0);

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t);
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

		// A GameObject is copied with its children and components, a component with its object.
		public static Object Instantiate(Object original)
		{
			switch (original)
			{
				// The copy and each of its children keep their names; Unity appends "(Clone)" to
				// the name of the copied root object.
				case GameObject obj: return obj.Clone(null);
				case Component component:
					var copy = component.gameObject.Clone(null);
					return copy.Components[component.gameObject.Components.IndexOf(component)];
				case Material material: return new Material(material);
				// Any other Object, such as a texture or sprite, throws here with the null
				// message, while Unity copies any Object that is not null.
				default: throw new ArgumentException("The Object you want to instantiate is null.");
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> Components = new List<Component>();
		bool active = true;
		internal readonly bool IsAsset;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			IsAsset = asset;
			Components.Add(new Transform { gameObject = this });
			if (!asset) Engine.Register(this);
		}

		public Transform transform => (Transform)Components[0];
		public int layer;
		public string tag = "Untagged";

		internal bool activeInHierarchy => active && !Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// This only sets the flag: no OnEnable or OnDisable is sent, which Unity does when an
		/// object turns active or inactive.
		/// </summary>
		public void SetActive(bool value) => active = value;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			Components.Add(component);
			component.OnAdded();
			if (component is MonoBehaviour mb && !IsAsset) Engine.Added(mb);
			return component;
		}

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		public Component GetComponent(Type type) => Components.FirstOrDefault(c => !c.Destroyed && type.IsInstanceOfType(c));

		/// <summary>
		/// A tag that no object carries gives an empty array here; Unity throws when the tag is not
		/// defined in its tag list.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Scene.Where(o => o.tag == tag).ToArray();

		internal override void MarkDestroyed()
		{
			if (Destroyed) return;
			base.MarkDestroyed();
			foreach (var child in transform.Children.ToArray()) child.gameObject.MarkDestroyed();
			foreach (var component in Components) component.MarkDestroyed();
			transform.parent?.Children.Remove(transform);
		}

		internal GameObject Clone(Transform parent)
		{
			var copy = new GameObject(name) { layer = layer, tag = tag, active = active };
			copy.transform.CopyFrom(transform, parent);
			foreach (var component in Components.Skip(1))
			{
				var clone = component.Clone();
				clone.gameObject = copy;
				copy.Components.Add(clone);
				clone.OnAdded();
				if (clone is MonoBehaviour mb) { mb.Started = false; Engine.Added(mb); }
			}
			foreach (var child in transform.Children) child.gameObject.Clone(copy.transform);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);

		internal virtual void OnAdded() { }
		/// <summary>
		/// A shallow copy of every field, so a reference to another part of the original still
		/// points at the original; Unity copies only serialized fields and points references within
		/// the copied hierarchy at the copies.
		/// </summary>
		internal virtual Component Clone() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool Started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Find(GetType(), methodName).Invoke(this, null));

		public void StopAllCoroutines() => Engine.StopCoroutines(this);

		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.InvokeRepeating(this, methodName, time, repeatRate);

		public void CancelInvoke() => Engine.CancelInvoke(this);
	}

	public sealed class Transform : Component
	{
		Vector3 localPos;
		Vector3 localScl = Vector3.one;
		float localAngle;
		Transform parentTransform;
		internal readonly List<Transform> Children = new List<Transform>();

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Vector3 localScale { get => localScl; set => localScl = value; }

		public Vector3 lossyScale => parentTransform == null ? localScl : Scale(parentTransform.lossyScale, localScl);

		float angle => parentTransform == null ? localAngle : parentTransform.angle + localAngle;

		public Vector3 position
		{
			get => parentTransform == null ? localPos : parentTransform.position + Rotate(Scale(parentTransform.lossyScale, localPos), parentTransform.angle);
			set => localPos = parentTransform == null ? value : Unscale(Rotate(value - parentTransform.position, -parentTransform.angle), parentTransform.lossyScale);
		}

		// Setting the parent keeps the world position, scale and turn.
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 worldPos = position, worldScale = lossyScale;
				float worldAngle = angle;
				parentTransform?.Children.Remove(this);
				parentTransform = value;
				parentTransform?.Children.Add(this);
				position = worldPos;
				localScl = value == null ? worldScale : Unscale(worldScale, value.lossyScale);
				localAngle = value == null ? worldAngle : worldAngle - value.angle;
			}
		}

		public Vector3 forward => new Vector3(0, 0, 1);

		public Vector3 right
		{
			get => new Vector3(MathF.Cos(angle), MathF.Sin(angle), 0);
			set => localAngle += MathF.Atan2(value.y, value.x) - angle;
		}

		internal void CopyFrom(Transform other, Transform newParent)
		{
			localPos = other.localPos; localScl = other.localScl; localAngle = other.localAngle;
			parentTransform = newParent;
			newParent?.Children.Add(this);
		}

		static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		static Vector3 Unscale(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		static Vector3 Rotate(Vector3 v, float a) => a == 0 ? v : new Vector3(v.x * MathF.Cos(a) - v.y * MathF.Sin(a), v.x * MathF.Sin(a) + v.y * MathF.Cos(a), v.z);
	}
}
