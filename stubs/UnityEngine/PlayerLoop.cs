// Stands in for part of Unity's UnityEngine: the player loop (Engine: objects' lives, messages, coroutines, invokes, destroys, scene loading, frames, the player's end) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_Name;
		internal bool m_Done;
		internal int m_Kind;            // what it waits for: see Engine.Wait*
		internal int m_Frame;           // frame of its last yield
		internal float m_Until;         // WaitForSeconds: Time.time to resume at
		internal object m_On;           // WWW / Coroutine waited on
		internal List<Coroutine> m_Waiters;
	}

	public static class Engine
	{
		/// <summary>
		/// Each Frame advances game time by this fixed step, unlike Unity, where the step follows
		/// how long the real frame took; Run turns seconds into a frame count from it, so 1 second
		/// at 1/30 gives 30 frames.
		/// </summary>
		public static float frameStep = 1f / 30f;

		internal static GameObject s_Constructing;
		internal static List<GameObject> s_Objects = new List<GameObject>();
		internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		// in the order of s_Behaviours: those not started yet, and by message those whose class has it
		static List<MonoBehaviour> s_Unstarted = new List<MonoBehaviour>();
		static Dictionary<string, List<MonoBehaviour>> s_Receivers = new Dictionary<string, List<MonoBehaviour>>();
		static List<Component> s_PendingWake = new List<Component>();
		static int s_Suspend;
		static int s_Order;
		static List<Coroutine> s_Coroutines = new List<Coroutine>();
		static List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static List<Object> s_PendingDestroy = new List<Object>();
		static List<KeyValuePair<Object, float>> s_TimedDestroy = new List<KeyValuePair<Object, float>>();
		internal static string s_PendingLevel;
		static float s_FixedAccum;
		static bool s_Purge;

		const int WaitFrame = 0, WaitTime = 1, WaitEndOfFrame = 2, WaitFixed = 3, WaitChild = 4, WaitDone = 5;

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string name;
			public float time;
			public float repeat;
		}

		// ---- the contract ----

		public static void Reset()
		{
			s_PendingLevel = null;
			foreach (GameObject go in RootObjects(true)) DestroyNow(go);
			s_Objects.Clear();
			Changed();
			s_Behaviours.Clear();
			s_Unstarted.Clear();
			s_Receivers.Clear();
			s_PendingWake.Clear();
			s_Suspend = 0;
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_PendingDestroy.Clear();
			s_TimedDestroy.Clear();
			s_PendingLevel = null;
			s_FixedAccum = 0f;
			s_Purge = false;
			s_MouseDownOn = null;
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			Application.s_LoadedLevelName = "";
			Application.quitRequested = false;
			TouchScreenKeyboard.s_Open = null;
		}

		/// <summary>
		/// Scenes here are built by calling the public static parameterless Setup on a type named
		/// Scene_ plus the scene name, and an unknown name throws ArgumentException, unlike Unity,
		/// which loads the scene from the scenes added to the build.
		/// </summary>
		public static void LoadScene(string name)
		{
			Type setupType = FindType("Scene_" + name);
			MethodInfo setup = setupType != null ? setupType.GetMethod("Setup", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null) : null;
			if (setup == null) throw new ArgumentException("No scene named " + name + " (no type Scene_" + name + " with a static Setup())");
			foreach (GameObject go in RootObjects(false)) if (!go.m_DontDestroy) DestroyNow(go);
			Application.SetLoadedLevel(name);
			Time.s_LevelLoadTime = Time.time;
			s_Suspend++;
			try {
				setup.Invoke(null, null);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			} finally {
				s_Suspend--;
			}
			FlushPending();
		}

		// the player's end (Application.Quit, the window closed): OnApplicationQuit to the scene's behaviours, then every object disabled and destroyed, then PlayerPrefs saved
		public static void Quit()
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray()) if (!b.m_Destroyed && b.m_On) Call(b, "OnApplicationQuit");
			foreach (GameObject go in RootObjects(false)) DestroyNow(go);
			PlayerPrefs.Save();
		}

		public static GameObject NewAsset(string name)
		{
			GameObject go = new GameObject(name, false);
			go.m_IsAssetRoot = true;
			go.m_Transform = (Transform)AddComponent(go, typeof(Transform));
			return go;
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / frameStep - 1E-4);
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Frame()
		{
			Time.BeginFrame(frameStep);
			Input.BeginFrame();
			MouseMessages();

			// fixed steps
			s_FixedAccum += Time.deltaTime;
			// Each fixed step here only runs pending Starts, calls FixedUpdate and resumes
			// WaitForFixedUpdate coroutines, unlike Unity, which also steps the physics world and
			// sends collision and trigger messages in every fixed step.
			while (s_FixedAccum >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f) {
				s_FixedAccum -= Time.fixedDeltaTime;
				Time.s_InFixed = true;
				RunStarts();
				CallAll("FixedUpdate");
				ResumeCoroutines(WaitFixed);
				Time.s_InFixed = false;
			}

			RunStarts();
			CallAll("Update");
			ResumeCoroutines(WaitFrame);
			RunInvokes();
			// After LateUpdate this loop only resumes WaitForEndOfFrame coroutines and handles
			// destroys and a pending level, unlike Unity, which also renders the frame and sends
			// OnGUI and the rendering messages.
			CallAll("LateUpdate");
			ResumeCoroutines(WaitEndOfFrame);
			ProcessDestroys();
			if (s_PendingLevel != null) {
				string level = s_PendingLevel;
				s_PendingLevel = null;
				LoadScene(level);
			}
		}

		// ---- registration and lives ----

		internal static void Register(GameObject go)
		{
			go.m_Order = ++s_Order;
			s_Objects.Add(go);
			Changed();
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null) { Debug.LogError("AddComponent asking for invalid type"); return null; }
			if (go == null || go.m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			if (type == typeof(Transform) && go.m_Transform != null) return go.m_Transform;
			if (type.IsAbstract || type == typeof(MonoBehaviour) || !typeof(Component).IsAssignableFrom(type)) {
				Debug.LogError("AddComponent: can't add " + type.Name + " because it is abstract, MonoBehaviour itself or not a component");
				return null;
			}
			GameObject outer = s_Constructing;
			s_Constructing = go;
			Component c;
			try {
				c = (Component)Activator.CreateInstance(type, true);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			} finally {
				s_Constructing = outer;
			}
			c.m_GameObject = go;
			c.m_Order = ++s_Order;
			go.m_Components.Add(c);
			Changed();
			c.OnAdded();
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) {
				s_Behaviours.Add(b);
				s_Unstarted.Add(b);
				foreach (KeyValuePair<string, List<MonoBehaviour>> r in s_Receivers) if (FindMethod(b.GetType(), r.Key, 0) != null) r.Value.Add(b);
				b.m_Pending = true;
				s_PendingWake.Add(b);
				if (s_Suspend == 0) FlushPending();
			}
			return c;
		}

		internal static void Suspend() { s_Suspend++; }
		internal static void Resume() { s_Suspend--; if (s_Suspend == 0) FlushPending(); }

		static void FlushPending()
		{
			while (s_PendingWake.Count > 0) {
				Component[] list = s_PendingWake.ToArray();
				s_PendingWake.Clear();
				foreach (Component c in list) c.m_Pending = false;
				foreach (Component c in list) UpdateState(c);
			}
		}

		// brings every component of go and its children to the state its activity asks for
		internal static void Refresh(GameObject go)
		{
			Changed();
			if (go == null || go.m_Destroyed || go.m_Transform == null) return;
			foreach (Transform t in go.m_Transform.HierarchyList())
				foreach (Component c in t.m_GameObject.m_Components.ToArray()) UpdateState(c);
		}

		internal static void UpdateState(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.m_Destroyed || b.m_Pending || b.m_GameObject == null) return;
			bool live = b.m_GameObject.IsLive;
			if (live && !b.m_Awoken) {
				b.m_Awoken = true;
				Call(b, "Awake");
				if (b.m_Destroyed) return;
				live = b.m_GameObject.IsLive;
			}
			bool on = live && b.m_Enabled;
			if (on && !b.m_On) {
				b.m_On = true;
				Call(b, "OnEnable");
			} else if (!on && b.m_On) {
				b.m_On = false;
				Call(b, "OnDisable");
			}
			if (!b.m_Destroyed && !b.m_GameObject.IsLive) StopCoroutines(b, null, null);
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).m_GameObject;
			if (go != null) go.m_Transform.root.m_GameObject.m_DontDestroy = true;
		}

		// ---- destroying ----

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			if (t > 0f) s_TimedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			else if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
		}

		static void ProcessDestroys()
		{
			for (int i = 0; i < s_TimedDestroy.Count; i++) {
				if (s_TimedDestroy[i].Value <= Time.time) {
					Destroy(s_TimedDestroy[i].Key, 0f);
					s_TimedDestroy.RemoveAt(i--);
				}
			}
			while (s_PendingDestroy.Count > 0) {
				Object o = s_PendingDestroy[0];
				s_PendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
			if (s_Purge) {
				s_Purge = false;
				s_Objects.RemoveAll(delegate(GameObject g) { return g.m_Destroyed; });
				s_Behaviours.RemoveAll(delegate(MonoBehaviour b) { return b.m_Destroyed; });
				s_Unstarted.RemoveAll(delegate(MonoBehaviour b) { return b.m_Destroyed; });
				foreach (List<MonoBehaviour> r in s_Receivers.Values) r.RemoveAll(delegate(MonoBehaviour b) { return b.m_Destroyed; });
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null) {
				List<Transform> all = go.m_Transform.HierarchyList();
				foreach (Transform t in all)
					foreach (Component c in t.m_GameObject.m_Components.ToArray()) {
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null && b.m_On && !b.m_Destroyed) { b.m_On = false; Call(b, "OnDisable"); }
					}
				foreach (Transform t in all)
					foreach (Component c in t.m_GameObject.m_Components.ToArray()) {
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null && b.m_Awoken && !b.m_Destroyed) Call(b, "OnDestroy");
					}
				if (go.m_Destroyed) return;
				if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
				foreach (Transform t in all) {
					GameObject g = t.m_GameObject;
					foreach (Component c in g.m_Components) Forget(c);
					g.m_Destroyed = true;
				}
				Changed();
				s_Purge = true;
			} else if (comp != null) {
				if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead."); return; }
				MonoBehaviour b = comp as MonoBehaviour;
				if (b != null && b.m_On) { b.m_On = false; Call(b, "OnDisable"); }
				if (b != null && b.m_Awoken && !b.m_Destroyed) Call(b, "OnDestroy");
				if (comp.m_Destroyed) return;
				if (comp.m_GameObject != null) comp.m_GameObject.m_Components.Remove(comp);
				Forget(comp);
				Changed();
			} else {
				obj.m_Destroyed = true;
			}
		}

		static void Forget(Component c)
		{
			c.m_Destroyed = true;
			c.OnRemoved();
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			s_Purge = true;
			StopCoroutines(b, null, null);
			s_Invokes.RemoveAll(delegate(InvokeEntry e) { return e.owner == b; });
		}

		// ---- finding ----

		// what FindObjectsOfType finds, by the type asked for, kept until the scene changes
		static Dictionary<Type, List<Object>> s_Found = new Dictionary<Type, List<Object>>();

		// an object or a component added or destroyed, or objects activated, deactivated or moved in the hierarchy
		internal static void Changed() { s_Found.Clear(); }

		// the GameObjects and components of that type on active scene objects, in creation order (callers don't change the list)
		internal static List<Object> Live(Type type)
		{
			List<Object> r;
			if (s_Found.TryGetValue(type, out r)) return r;
			r = new List<Object>();
			foreach (GameObject go in s_Objects) {
				if (go.m_Destroyed || go.IsAsset || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) r.Add(go);
				foreach (Component c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) r.Add(c);
			}
			s_Found[type] = r;
			return r;
		}

		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> r = new List<GameObject>();
			foreach (GameObject go in s_Objects) if (!go.m_Destroyed && !go.IsAsset) r.Add(go);
			return r;
		}

		static List<GameObject> RootObjects(bool withAssets)
		{
			List<GameObject> r = new List<GameObject>();
			foreach (GameObject go in s_Objects)
				if (!go.m_Destroyed && go.m_Transform != null && go.m_Transform.m_Parent == null && (withAssets || !go.m_IsAssetRoot)) r.Add(go);
			return r;
		}

		internal static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') >= 0) {
				bool fromRoot = name.StartsWith("/");
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in SceneObjects()) {
					if (go.name != first || (fromRoot && go.m_Transform.m_Parent != null)) continue;
					Transform t = slash < 0 ? go.m_Transform : go.m_Transform.Find(path.Substring(slash + 1));
					if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
				}
				return null;
			}
			foreach (GameObject go in SceneObjects()) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		internal static Object[] FindObjectsOfType(Type type)
		{
			List<Object> r = Live(type);
			// as Unity, an array of the type asked for (callers write FindObjectsOfType(typeof(T)) as T[])
			if (!typeof(Object).IsAssignableFrom(type)) return r.ToArray();
			Object[] typed = (Object[])Array.CreateInstance(type, r.Count);
			r.CopyTo(typed);
			return typed;
		}

		internal static T[] Cast<T>(Component[] all)
		{
			T[] r = new T[all.Length];
			for (int i = 0; i < all.Length; i++) r[i] = (T)(object)all[i];
			return r;
		}

		static Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			Type t;
			if (s_Types.TryGetValue(name, out t) && t != null) return t;
			t = null;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				t = a.GetType(name, false);
				if (t == null) t = a.GetType("UnityEngine." + name, false);
				if (t != null) break;
			}
			s_Types[name] = t;
			return t;
		}

		// ---- messages ----

		static Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		// the methods of that name on the type and its bases (most derived first), private ones included
		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_Methods.TryGetValue(type, out byName)) { byName = new Dictionary<string, MethodInfo[]>(); s_Methods[type] = byName; }
			MethodInfo[] r;
			if (byName.TryGetValue(name, out r)) return r;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
			r = list.ToArray();
			byName[name] = r;
			return r;
		}

		static Dictionary<Type, Dictionary<string, MethodInfo>> s_NoArgs = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			if (paramCount == 0) {
				Dictionary<string, MethodInfo> byName;
				if (!s_NoArgs.TryGetValue(type, out byName)) { byName = new Dictionary<string, MethodInfo>(); s_NoArgs[type] = byName; }
				MethodInfo found;
				if (byName.TryGetValue(name, out found)) return found;
				found = null;
				foreach (MethodInfo m in Methods(type, name)) if (m.GetParameters().Length == 0) { found = m; break; }
				byName[name] = found;
				return found;
			}
			foreach (MethodInfo m in Methods(type, name)) if (m.GetParameters().Length == paramCount) return m;
			return null;
		}

		// calls a message method with no arguments if the behaviour has one
		static void Call(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name, 0);
			if (m != null) Invoke(b, m, null);
		}

		static object Invoke(MonoBehaviour b, MethodInfo m, object[] args)
		{
			object r = null;
			try {
				r = m.Invoke(b, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			} catch (ArgumentException e) {
				Debug.LogException(e);
				return null;
			}
			IEnumerator routine = r as IEnumerator;
			if (routine != null && !b.m_Destroyed) StartCoroutine(b, routine, m.Name);
			return r;
		}

		// sends to one behaviour: true if it had a receiver
		static bool Send(MonoBehaviour b, string name, object value, bool hasValue)
		{
			MethodInfo[] ms = Methods(b.GetType(), name);
			MethodInfo pick = null;
			foreach (MethodInfo m in ms) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && hasValue && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) { pick = m; break; }
				if (ps.Length == 1 && !hasValue && !ps[0].ParameterType.IsValueType) { pick = m; break; }
			}
			if (pick == null) foreach (MethodInfo m in ms) if (m.GetParameters().Length == 0) { pick = m; break; }
			if (pick == null) {
				if (ms.Length > 0) Debug.LogError("Failed to call function " + name + " of class " + b.GetType().Name + ": the parameter does not match");
				return false;
			}
			Invoke(b, pick, pick.GetParameters().Length == 1 ? new object[] { value } : null);
			return true;
		}

		static bool SendTo(GameObject go, string name, object value, bool hasValue)
		{
			if (go == null || !go.IsLive) return false;
			bool any = false;
			foreach (Component c in go.m_Components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.m_Destroyed && Send(b, name, value, hasValue)) any = true;
			}
			return any;
		}

		internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			if (!SendTo(go, name, value, hasValue) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void BroadcastMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool any = false;
			foreach (Transform t in go.m_Transform.HierarchyList()) if (SendTo(t.m_GameObject, name, value, hasValue)) any = true;
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + name + " has no receiver!");
		}

		internal static void SendMessageUpwards(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = go.m_Transform; t != null; t = t.m_Parent) if (SendTo(t.m_GameObject, name, value, hasValue)) any = true;
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + name + " has no receiver!");
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour b in s_Unstarted.ToArray()) {
				if (b.m_Destroyed || !b.m_On || b.m_Started) continue;
				b.m_Started = true;
				Call(b, "Start");
			}
			s_Unstarted.RemoveAll(delegate(MonoBehaviour b) { return b.m_Started; });
		}

		// the behaviours whose class has that message, in the order of s_Behaviours
		static List<MonoBehaviour> Receivers(string name)
		{
			List<MonoBehaviour> r;
			if (s_Receivers.TryGetValue(name, out r)) return r;
			r = new List<MonoBehaviour>();
			foreach (MonoBehaviour b in s_Behaviours) if (FindMethod(b.GetType(), name, 0) != null) r.Add(b);
			s_Receivers[name] = r;
			return r;
		}

		static void CallAll(string name)
		{
			foreach (MonoBehaviour b in Receivers(name).ToArray()) {
				if (b.m_Destroyed || !b.m_On || !b.m_Started) continue;
				Call(b, name);
			}
		}

		// OnMouseDown/OnMouseUp on the collider under the pointer, through the main camera
		static GameObject s_MouseDownOn;
		/// <summary>
		/// Only the left button is watched, and only OnMouseDown, OnMouseUp and OnMouseUpAsButton
		/// are sent, unlike Unity, which also sends OnMouseEnter, OnMouseOver, OnMouseExit and
		/// OnMouseDrag.
		/// </summary>
		static void MouseMessages()
		{
			if (!Input.GetMouseButtonDown(0) && !Input.GetMouseButtonUp(0)) return;
			Camera cam = Camera.main;
			GameObject hitGo = null;
			RaycastHit hit;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, cam.farClipPlane, cam.cullingMask)) hitGo = hit.collider.gameObject;
			if (Input.GetMouseButtonDown(0) && hitGo != null) {
				s_MouseDownOn = hitGo;
				SendTo(hitGo, "OnMouseDown", null, false);
			}
			if (Input.GetMouseButtonUp(0) && s_MouseDownOn != null) {
				GameObject down = s_MouseDownOn;
				s_MouseDownOn = null;
				SendTo(down, "OnMouseUp", null, false);
				if (down == hitGo) SendTo(down, "OnMouseUpAsButton", null, false);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.IsLive) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.m_Owner = owner;
			c.m_Routine = routine;
			c.m_Name = name;
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			if (c.m_Done) return;
			bool more;
			try {
				more = c.m_Routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (c.m_Done) return;
			if (!more) { Finish(c); return; }
			object y = c.m_Routine.Current;
			c.m_Frame = Time.frameCount;
			c.m_On = null;
			if (y is WaitForSeconds) { c.m_Kind = WaitTime; c.m_Until = Time.time + ((WaitForSeconds)y).m_Seconds; }
			else if (y is WaitForEndOfFrame) c.m_Kind = WaitEndOfFrame;
			else if (y is WaitForFixedUpdate) c.m_Kind = WaitFixed;
			else if (y is IEnumerator || y is Coroutine) {
				Coroutine child = y as Coroutine;
				if (child == null) child = StartCoroutine(c.m_Owner, (IEnumerator)y, null);
				if (child == null || child.m_Done) c.m_Kind = WaitFrame;
				else {
					c.m_Kind = WaitChild;
					if (child.m_Waiters == null) child.m_Waiters = new List<Coroutine>();
					child.m_Waiters.Add(c);
				}
			}
			else if (y is WWW) { c.m_Kind = WaitDone; c.m_On = y; }
			else c.m_Kind = WaitFrame;
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			s_Coroutines.Remove(c);
			if (c.m_Waiters == null) return;
			foreach (Coroutine w in c.m_Waiters.ToArray()) if (!w.m_Done) Step(w);
		}

		static void ResumeCoroutines(int phase)
		{
			foreach (Coroutine c in s_Coroutines.ToArray()) {
				if (c.m_Done) continue;
				if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.IsLive) { StopCoroutine(c); continue; }
				bool go = false;
				if (phase == WaitFrame) {
					if (c.m_Frame >= Time.frameCount) continue;
					if (c.m_Kind == WaitFrame) go = true;
					else if (c.m_Kind == WaitTime) go = Time.time >= c.m_Until;
					else if (c.m_Kind == WaitDone) go = ((WWW)c.m_On).isDone;
				} else if (c.m_Kind == phase) go = true;
				if (go) Step(c);
			}
		}

		internal static void StopCoroutine(Coroutine c)
		{
			c.m_Done = true;
			s_Coroutines.Remove(c);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name, IEnumerator routine)
		{
			foreach (Coroutine c in s_Coroutines.ToArray()) {
				if (c.m_Owner != owner) continue;
				if (name != null && c.m_Name != name) continue;
				if (routine != null && c.m_Routine != routine) continue;
				StopCoroutine(c);
			}
		}

		// ---- invokes ----

		internal static void AddInvoke(MonoBehaviour owner, string name, float delay, float repeat)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = owner; e.name = name; e.time = Time.time + delay; e.repeat = repeat;
			s_Invokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			s_Invokes.RemoveAll(delegate(InvokeEntry e) { return e.owner == owner && (name == null || e.name == name); });
		}

		internal static bool IsInvoking(MonoBehaviour owner, string name)
		{
			foreach (InvokeEntry e in s_Invokes) if (e.owner == owner && (name == null || e.name == name)) return true;
			return false;
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray()) {
				if (!s_Invokes.Contains(e) || e.time > Time.time) continue;
				if (e.repeat > 0f) e.time += e.repeat;
				else s_Invokes.Remove(e);
				if (e.owner.m_Destroyed) { s_Invokes.Remove(e); continue; }
				MethodInfo m = FindMethod(e.owner.GetType(), e.name, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
				else Invoke(e.owner, m, null);
			}
		}
	}
}
