// Stand-in for Unity's serializer (Unity engine core): which fields Unity keeps (public or [SerializeField],
// not [NonSerialized]), JsonUtility over them via Newtonsoft, and the field copy behind Object.Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	internal static class UnitySerialization
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		/// <summary>Engine-side types (the stand-ins of built-in components) keep all their state, like native objects.</summary>
		static bool IsEngineType(Type t)
		{
			return t.Assembly == engineAssembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
		}

		static bool IsBaseEngineType(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(ValueType);
		}

		internal static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || f.IsNotSerialized)
				return false;
			if (IsEngineType(f.DeclaringType))
				return true;
			if (f.IsInitOnly)
				return false;
			if (f.IsPublic)
				return true;
			return f.IsDefined(typeof(SerializeField), true);
		}

		/// <summary>The fields Unity's serializer keeps for this type, base classes included (engine base classes excluded).</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			lock (fieldCache)
			{
				FieldInfo[] result;
				if (fieldCache.TryGetValue(type, out result))
					return result;
				List<FieldInfo> list = new List<FieldInfo>();
				List<Type> chain = new List<Type>();
				for (Type t = type; t != null && !IsBaseEngineType(t); t = t.BaseType)
					chain.Add(t);
				chain.Reverse();
				foreach (Type t in chain)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (IsSerializedField(f))
							list.Add(f);
				result = list.ToArray();
				fieldCache[type] = result;
				return result;
			}
		}

		internal static bool IsUnityObjectType(Type t)
		{
			if (typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return IsUnityObjectType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsUnityObjectType(t.GetGenericArguments()[0]);
			return false;
		}

		static JsonSerializerSettings settings;

		internal static JsonSerializerSettings Settings
		{
			get
			{
				if (settings == null)
					settings = new JsonSerializerSettings
					{
						ContractResolver = new UnityContractResolver(),
						ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
						ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
						ObjectCreationHandling = ObjectCreationHandling.Replace
					};
				return settings;
			}
		}

		static JsonSerializer serializer;

		internal static JsonSerializer Serializer
		{
			get
			{
				if (serializer == null)
					serializer = JsonSerializer.Create(Settings);
				return serializer;
			}
		}

		/// <summary>Newtonsoft contract that sees what Unity's serializer sees: fields, not properties; no object references.</summary>
		sealed class UnityContractResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				// The filter covers only which fields appear, not their types. A public
				// Dictionary, a nested list such as List<List<int>>, or a field whose class lacks
				// [Serializable] still reaches Newtonsoft, which writes and reads it, while
				// Unity's serializer skips all of these. Fields holding UnityEngine.Object
				// references are left out of the JSON entirely, whereas Unity's JsonUtility writes
				// them as instance IDs.
				return SerializedFields(objectType).Where(f => !IsUnityObjectType(f.FieldType)).Cast<MemberInfo>().ToList();
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = true;
				p.Writable = true;
				return p;
			}

			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract c = base.CreateObjectContract(objectType);
				if (c.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
				{
					ConstructorInfo ctor = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
					if (ctor != null)
						c.DefaultCreator = () => ctor.Invoke(null);
					else if (c.CreatorParameters.Count == 0 || objectType.IsValueType)
						c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
					c.DefaultCreatorNonPublic = false;
				}
				return c;
			}
		}

		/// <summary>Sets the serialized fields named in <paramref name="data"/> (a JSON object) on the target; a name in an
		/// art field gives a blank placeholder (AssetJson.TryNamedArt); fields the data lacks get Unity's empty defaults.</summary>
		/// <summary>Fields that hold object references, left for the prefab builder to resolve (<paramref name="refs"/> may be null: then skipped).</summary>
		internal static void Fill(object target, Newtonsoft.Json.Linq.JToken data, List<KeyValuePair<KeyValuePair<object, FieldInfo>, Newtonsoft.Json.Linq.JToken>> refs = null)
		{
			Newtonsoft.Json.Linq.JObject o = data as Newtonsoft.Json.Linq.JObject;
			if (target == null)
				return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				Newtonsoft.Json.Linq.JToken token;
				if (o == null || !o.TryGetValue(f.Name, out token))
					continue;
				if (IsUnityObjectType(f.FieldType))
				{
					object art;
					if (AssetJson.TryNamedArt(token, f.FieldType, out art))
						f.SetValue(target, art);
					else if (refs != null)
						refs.Add(new KeyValuePair<KeyValuePair<object, FieldInfo>, Newtonsoft.Json.Linq.JToken>(new KeyValuePair<object, FieldInfo>(target, f), token));
					continue;
				}
				try
				{
					f.SetValue(target, token.ToObject(f.FieldType, Serializer));
				}
				catch (Exception e)
				{
					Debug.LogError("Cannot read field " + f.DeclaringType.Name + "." + f.Name + ": " + e.Message);
				}
			}
			FillDefaults(target, 0);
		}

		/// <summary>Like Unity's serializer, leaves no serialized string, array, list or plain [Serializable] class null
		/// (engine fields and object references aside): "", an empty one, or a new instance filled the same way,
		/// down to Unity's depth limit; the same inside the plain objects and lists read from data.</summary>
		static void FillDefaults(object target, int depth)
		{
			if (depth > 7)
				return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (IsEngineType(f.DeclaringType) || IsUnityObjectType(f.FieldType))
					continue;
				object v = f.GetValue(target);
				if (v == null)
				{
					Type t = f.FieldType;
					if (t == typeof(string))
						v = string.Empty;
					else if (t.IsArray && t.GetArrayRank() == 1)
						v = Array.CreateInstance(t.GetElementType(), 0);
					else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
						v = Activator.CreateInstance(t);
					else if (IsPlainSerializable(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
						v = Activator.CreateInstance(t, true);
					if (v == null)
						continue;
					f.SetValue(target, v);
				}
				if (IsPlainSerializable(v.GetType()))
					FillDefaults(v, depth + 1);
				else if (v is Array ? IsPlainSerializable(v.GetType().GetElementType())
					: f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && IsPlainSerializable(f.FieldType.GetGenericArguments()[0]))
					foreach (object item in (IList)v)
						if (item != null)
							FillDefaults(item, depth + 1);
			}
		}

		static bool IsPlainSerializable(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System", StringComparison.Ordinal));
		}

		// ---------------- copying (Instantiate) ----------------

		static readonly object Skip = new object();

		/// <summary>Copies the serialized fields from one object to another of the same type, remapping references through the map.</summary>
		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
			{
				object value = CopyValue(f.GetValue(source), f.FieldType, map, 0, IsEngineType(f.DeclaringType));
				if (value != Skip)
					f.SetValue(target, value);
			}
		}

		static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth, bool engineField)
		{
			if (v == null)
				return null;
			Object uo = v as Object;
			if ((object)uo != null)
			{
				Object mapped;
				return map.TryGetValue(uo, out mapped) ? mapped : uo;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || t.IsValueType)
				return v;
			if (depth > 10)
				return Skip;
			if (v is Delegate)
				return Skip;
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				Array src = (Array)v;
				Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++)
				{
					object e = CopyValue(src.GetValue(i), t.GetElementType(), map, depth + 1, engineField);
					dst.SetValue(e == Skip ? null : e, i);
				}
				return dst;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v;
				IList dst = (IList)Activator.CreateInstance(t);
				foreach (object item in src)
				{
					object e = CopyValue(item, t.GetGenericArguments()[0], map, depth + 1, engineField);
					dst.Add(e == Skip ? null : e);
				}
				return dst;
			}
			if (engineField)
				return v;
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is IDictionary) && !t.IsAbstract)
			{
				object copy;
				ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				copy = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
				foreach (FieldInfo f in SerializedFields(t))
				{
					object fv = CopyValue(f.GetValue(v), f.FieldType, map, depth + 1, false);
					if (fv != Skip)
						f.SetValue(copy, fv);
				}
				return copy;
			}
			return Skip;
		}
	}

	/// <summary>Object.Instantiate: copies a GameObject tree (or a ScriptableObject / other asset).</summary>
	internal static class ObjectCloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if (srcGo == null && original is Component)
				srcGo = ((Component)original).gameObjectRef;
			if (srcGo != null)
				return CloneGameObject(original, srcGo, parent, worldPositionStays, position, rotation);

			ScriptableObject so = original as ScriptableObject;
			if (so != null)
			{
				ScriptableObject copy = ScriptableObject.CreateUninitialized(so.GetType());
				Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
				map[so] = copy;
				UnitySerialization.CopyFields(so, copy, map);
				copy.objectName = so.name + "(Clone)";
				copy.SendLoadMessages();
				return copy;
			}
			Object clone = original.ShallowCopy();
			clone.objectName = original.name + "(Clone)";
			return clone;
		}

		static Object CloneGameObject(Object original, GameObject srcGo, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(srcGo, null, map, pairs);
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				if (p.Key is Transform)
					continue;
				UnitySerialization.CopyFields(p.Key, p.Value, map);
				Behaviour b = p.Key as Behaviour;
				if (b != null)
					((Behaviour)p.Value).enabledFlag = b.enabledFlag;
			}
			clone.objectName = srcGo.name + "(Clone)";

			Transform t = clone.transformRef;
			Transform src = srcGo.transformRef;
			if (parent != null && !parent.destroyed)
			{
				t.parentRef = parent;
				parent.children.Add(t);
			}
			else
				clone.sceneHandle = SceneRegistry.SceneForNewObjects;
			if (position.HasValue)
			{
				t.position = position.Value;
				t.rotation = rotation ?? Quaternion.identity;
			}
			else if (parent == null || worldPositionStays)
			{
				t.position = src.position;
				t.rotation = src.rotation;
			}
			Lifecycle.RefreshTree(clone);

			Object result;
			return map.TryGetValue(original, out result) ? result : clone;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name, (SceneRegistry.SceneData)null);
			go.activeSelfFlag = src.activeSelfFlag;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			Transform st = src.transformRef;
			if (st is RectTransform)
			{
				Lifecycle.ReplaceTransform(go);
				((RectTransform)go.transformRef).rectValue = ((RectTransform)st).rectValue;
			}
			Transform t = go.transformRef;
			map[st] = t;
			t.localPositionValue = st.localPositionValue;
			t.localRotationValue = st.localRotationValue;
			t.localScaleValue = st.localScaleValue;
			if (parent != null)
			{
				t.parentRef = parent;
				parent.children.Add(t);
			}
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component copy = Lifecycle.CreateComponent(go, c.GetType());
				if (copy == null)
					continue;
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in st.children)
				CloneTree(child.gameObjectRef, t, map, pairs);
			return go;
		}
	}

	public static class JsonUtility
	{
		public static string ToJson(object obj)
		{
			if (obj == null)
				return "";
			// Newtonsoft writes a top-level array or list here as a JSON array, while Unity's
			// JsonUtility writes objects only at the top level and returns "{}" for an array or
			// list.
			return JsonConvert.SerializeObject(obj, UnitySerialization.Settings);
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json))
				return default(T);
			// Unity throws an ArgumentException here when T derives from UnityEngine.Object. This
			// stub makes no such check and passes any T to Newtonsoft.
			return JsonConvert.DeserializeObject<T>(json, UnitySerialization.Settings);
		}
	}
}
