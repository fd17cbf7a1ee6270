// Stands in for part of Unity's UnityEngine: Object.Instantiate (a deep copy of a GameObject hierarchy by Unity's serialization rules).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly s_Engine = typeof(Object).Assembly;

		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if (srcGo == null && original is Component) srcGo = ((Component)original).m_GameObject;
			if (srcGo == null) {
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			Engine.Suspend();
			try {
				List<Transform> src = srcGo.m_Transform.HierarchyList();
				foreach (Transform t in src) {
					GameObject g = t.m_GameObject;
					GameObject c = new GameObject(g.m_Name);
					c.tag = g.tag;
					c.layer = g.layer;
					c.isStatic = g.isStatic;
					c.m_ActiveSelf = g.m_ActiveSelf;
					map[g] = c;
					map[t] = c.m_Transform;
					c.m_Transform.m_LocalPosition = t.m_LocalPosition;
					c.m_Transform.m_LocalRotation = t.m_LocalRotation;
					c.m_Transform.m_LocalScale = t.m_LocalScale;
					if (t != srcGo.m_Transform) {
						Transform p = (Transform)map[t.m_Parent];
						c.m_Transform.m_Parent = p;
						p.m_Children.Add(c.m_Transform);
					}
					Engine.Changed();
					foreach (Component comp in g.m_Components.ToArray()) {
						if (comp is Transform || comp.m_Destroyed) continue;
						Component cc = Engine.AddComponent(c, comp.GetType());
						if (cc == null) continue;
						map[comp] = cc;
						pairs.Add(new KeyValuePair<Component, Component>(comp, cc));
					}
				}
				GameObject root = (GameObject)map[srcGo];
				root.m_Name = srcGo.m_Name + "(Clone)";
				root.m_Transform.m_LocalPosition = place ? position : srcGo.m_Transform.position;
				root.m_Transform.m_LocalRotation = place ? rotation : srcGo.m_Transform.rotation;
				foreach (KeyValuePair<Component, Component> p in pairs) {
					CopyFields(p.Key, p.Value, map, 0);
					Behaviour b = p.Key as Behaviour;
					if (b != null) ((Behaviour)p.Value).m_Enabled = b.m_Enabled;
				}
			} finally {
				Engine.Resume();
			}
			return (Object)map[original];
		}

		static bool Stop(Type t)
		{
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
		}

		// copies the serialized fields of src onto dst (engine types: all their state but [NonSerialized])
		internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); !Stop(t); t = t.BaseType) {
				bool engine = t.Assembly == s_Engine;
				foreach (FieldInfo f in t.GetFields(Fields)) {
					if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (engine) {
						f.SetValue(dst, CloneValue(f.GetValue(src), map, depth, true));
						continue;
					}
					if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (!Serializable(f.FieldType, true)) continue;
					f.SetValue(dst, CloneValue(f.GetValue(src), map, depth, false));
				}
			}
		}

		// Unity's rules for what a field may hold to be serialized
		static bool Serializable(Type t, bool allowCollection)
		{
			// decimal passes here, so a decimal field is copied to the clone, although Unity's
			// serializer does not save decimal fields and its clone would hold the value the field
			// starts with.
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.Assembly == s_Engine && (t.IsValueType || t == typeof(AnimationCurve))) return true;
			if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && Serializable(t.GetGenericArguments()[0], false);
			if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
		}

		static object CloneValue(object v, Dictionary<object, object> map, int depth, bool engine)
		{
			// A null field stays null in the clone here; Unity's serializer has no null for a
			// serializable class, array or List field in a script, so its clone gets a new
			// instance or an empty collection there.
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { object c; return map.TryGetValue(o, out c) ? c : o; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
			if (v is AnimationCurve) return new AnimationCurve(((AnimationCurve)v).keys);
			if (t.IsValueType && t.Assembly == s_Engine) return v;
			if (depth > 7) return null;
			Array a = v as Array;
			if (a != null) {
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CloneValue(a.GetValue(i), map, depth + 1, engine), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) r.Add(CloneValue(e, map, depth + 1, engine));
				return r;
			}
			if (engine) {
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return Activator.CreateInstance(t, v);
				return v;
			}
			if (!Serializable(t, false)) return null;
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
