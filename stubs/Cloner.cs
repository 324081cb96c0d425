// Stand-in for the engine's serializer as Instantiate and AddComponent use it: which fields are
// serialized, the empty values it gives them, and copies of objects and whole hierarchies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		// Fields the serializer keeps: public or [SerializeField] on the game's types; every field
		// but the bookkeeping ones on the stand-in's own components.
		internal static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> list;
			if (cache.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject)) continue;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (IsEngineType(t) || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Kept(f.FieldType)) list.Add(f);
				}
			}
			cache[type] = list;
			return list;
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t)
				&& !t.IsGenericType && t != typeof(string);
		}
		// A class without a parameterless constructor is made without running one.
		static object New(Type t)
		{
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : FormatterServices.GetUninitializedObject(t);
		}
		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		// Types the serializer keeps: values, strings, engine objects, [Serializable] classes, and
		// arrays and lists of those; not dictionaries, other generic types or plain classes.
		static bool Kept(Type t)
		{
			if (t.IsArray) return Kept(t.GetElementType());
			if (IsList(t)) return Kept(t.GetGenericArguments()[0]);
			return !t.IsGenericType && (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t));
		}

		// Null strings, lists, arrays and [Serializable] classes get empty values, as a freshly
		// created component or asset has them.
		internal static void FillSerializedDefaults(object obj, int depth = 0)
		{
			// Objects nested deeper than seven levels are left unfilled here; Unity's serializer
			// stops at ten.
			if (depth > 7) return;
			foreach (FieldInfo f in SerializedFields(obj.GetType()))
			{
				if (IsEngineType(f.DeclaringType) && obj is Object) continue;
				object v = f.GetValue(obj);
				Type ft = f.FieldType;
				if (v == null)
				{
					if (ft == typeof(string)) v = "";
					else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (IsList(ft)) v = Activator.CreateInstance(ft);
					else if (IsSerializableClass(ft)) v = New(ft);
					if (v != null) f.SetValue(obj, v);
				}
				if (v != null && IsSerializableClass(v.GetType())) FillSerializedDefaults(v, depth + 1);
			}
		}

		internal static Object Clone(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = go ?? comp.gameObject;
			var map = new Dictionary<object, object>();
			var created = new List<GameObject>();
			StandIn.deferAwake++;
			GameObject result;
			try
			{
				result = CopyHierarchy(source, null, map, created);
				result.name = source.name + "(Clone)";
				foreach (var pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			}
			finally { StandIn.deferAwake--; }
			StandIn.AwakenAll(created);
			return go != null ? (Object)result : (Object)map[comp];
		}

		static GameObject CopyHierarchy(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> created)
		{
			GameObject dst = new GameObject(src.name, false);
			created.Add(dst);
			dst.layer = src.layer; dst.isStatic = src.isStatic;
			dst.activeSelfFlag = src.activeSelfFlag;
			if (src.transform is RectTransform) dst.UseRectTransform();
			map[src] = dst; map[src.transform] = dst.transform;
			if (parent != null) dst.transform.SetParent(parent, false);
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = dst;
				Behaviour b = c as Behaviour;
				if (b != null) ((Behaviour)copy).enabledRaw = b.enabled;
				dst.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children) CopyHierarchy(child.gameObject, dst.transform, map, created);
			return dst;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			ISerializationCallbackReceiver rec = src as ISerializationCallbackReceiver;
			if (rec != null) rec.OnBeforeSerialize();
			foreach (FieldInfo f in SerializedFields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map));
			rec = dst as ISerializationCallbackReceiver;
			if (rec != null) rec.OnAfterDeserialize();
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (o != null) { object mapped; return map.TryGetValue(o, out mapped) ? mapped : (o.destroyed ? null : o); }
			Events.UnityEvent ev = v as Events.UnityEvent;
			if (ev != null) return ev.Retarget(x => { object m; return map.TryGetValue(x, out m) ? m : x; });
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return v;
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array c = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map), i);
				return c;
			}
			if (IsList(t))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) l.Add(CopyValue(e, map));
				return l;
			}
			if (t.IsSerializable && !t.IsGenericType)
			{
				object c = New(t);
				CopyFields(v, c, map);
				return c;
			}
			return v;
		}
	}
}
