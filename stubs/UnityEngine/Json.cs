// Stand-in for UnityEngine.JsonUtility, by reflection over the fields Unity serialises: public instance fields
// and [SerializeField] private ones (not static, readonly or [NonSerialized]) of primitive, enum, string,
// one-dimensional array, List<T>, struct and [Serializable] class types. Null strings are written as "" and null
// arrays as []; fields the JSON lacks keep the values the constructor gave them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj) => ToJson(obj, false);

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
			{
				return "";
			}
			var stream = new MemoryStream();
			// Pretty output here indents by two spaces a level, where Unity indents by four.
			using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				WriteObject(w, obj);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

		public static object FromJson(string json, Type type)
		{
			object obj = New(type);
			// A null or empty string makes the parser throw here, where Unity returns null. A root
			// that is not a JSON object leaves the new instance as its constructor made it, where
			// Unity throws an ArgumentException.
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				ReadObject(doc.RootElement, obj);
			}
			return obj;
		}

		private static object New(Type type) => type == typeof(string) ? "" : Activator.CreateInstance(type, true);

		private static IEnumerable<FieldInfo> Fields(Type type)
		{
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized && Supported(f.FieldType)));
			}
			return list;
		}

		private static Type Element(Type t) => t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null)
			: t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

		private static bool Supported(Type t)
		{
			Type e = Element(t);
			if (e != null)
			{
				return Element(e) == null && Supported(e);
			}
			// A field that refers to a UnityEngine.Object fails this test and is skipped here,
			// where Unity writes it as an instance ID.
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || (!t.IsArray && !t.IsGenericType && (t.IsValueType || t.IsSerializable) && !typeof(Object).IsAssignableFrom(t) && !t.IsAbstract);
		}

		private static void WriteObject(Utf8JsonWriter w, object obj)
		{
			w.WriteStartObject();
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				w.WritePropertyName(f.Name);
				WriteValue(w, f.GetValue(obj), f.FieldType);
			}
			w.WriteEndObject();
		}

		private static void WriteValue(Utf8JsonWriter w, object v, Type t)
		{
			Type e = Element(t);
			if (e != null)
			{
				w.WriteStartArray();
				foreach (object item in (IEnumerable)v ?? new object[0])
				{
					WriteValue(w, item, e);
				}
				w.WriteEndArray();
			}
			else if (t == typeof(string))
			{
				w.WriteStringValue((string)v ?? "");
			}
			else if (t == typeof(bool))
			{
				w.WriteBooleanValue((bool)v);
			}
			else if (t == typeof(float) || t == typeof(double))
			{
				w.WriteNumberValue(Convert.ToDouble(v, CultureInfo.InvariantCulture));
			}
			else if (t.IsEnum || t.IsPrimitive)
			{
				w.WriteRawValue(Convert.ToDecimal(t.IsEnum ? Convert.ChangeType(v, Enum.GetUnderlyingType(t)) : t == typeof(char) ? (int)(char)v : v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				// Nothing limits nesting here, where Unity stops at depth 10. So a null field of a
				// class that holds a field of its own type recurses without end.
				WriteObject(w, v ?? New(t));
			}
		}

		private static void ReadObject(JsonElement el, object obj)
		{
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				if (el.ValueKind == JsonValueKind.Object && el.TryGetProperty(f.Name, out JsonElement v))
				{
					f.SetValue(obj, ReadValue(v, f.FieldType, f.GetValue(obj)));
				}
			}
		}

		private static object ReadValue(JsonElement v, Type t, object current)
		{
			Type e = Element(t);
			if (e != null)
			{
				object[] items = v.ValueKind == JsonValueKind.Array ? v.EnumerateArray().Select(x => ReadValue(x, e, null)).ToArray() : new object[0];
				IList list = t.IsArray ? Array.CreateInstance(e, items.Length) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < items.Length; i++)
				{
					if (t.IsArray)
					{
						list[i] = items[i];
					}
					else
					{
						list.Add(items[i]);
					}
				}
				return list;
			}
			if (t == typeof(string))
			{
				return v.ValueKind == JsonValueKind.String ? v.GetString() : "";
			}
			if (t == typeof(bool))
			{
				return v.ValueKind == JsonValueKind.True;
			}
			if (t.IsEnum)
			{
				return Enum.ToObject(t, v.GetInt64());
			}
			if (t == typeof(char))
			{
				return (char)v.GetInt32();
			}
			if (t.IsPrimitive)
			{
				return Convert.ChangeType(t == typeof(float) || t == typeof(double) ? v.GetDouble() : v.GetDecimal(), t, CultureInfo.InvariantCulture);
			}
			object obj = current ?? New(t);
			ReadObject(v, obj);
			return obj;
		}
	}
}
