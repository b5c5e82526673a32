// Replacement for the Parse client library (namespace Parse), written for this project: a row of a class, saved to the
// in-process stand-in of the game's server (ParseServer.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseObject
	{
		internal readonly Dictionary<string, object> data = new Dictionary<string, object>();
		internal readonly HashSet<string> dirty = new HashSet<string>(); // keys set since the last save

		public ParseObject(string className)
		{
			ClassName = className;
		}

		public string ClassName { get; private set; }
		public string ObjectId { get; internal set; }
		internal DateTime? CreatedAt { get; set; }
		internal DateTime? UpdatedAt { get; set; }

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		public object this[string key]
		{
			get
			{
				object value;
				if (!data.TryGetValue(key, out value))
					throw new KeyNotFoundException("Key " + key + " not found in " + ClassName);
				return value;
			}
			set
			{
				if (key == "objectId" || key == "createdAt" || key == "updatedAt")
					throw new ArgumentException("Reserved key: " + key);
				data[key] = Normalize(value);
				dirty.Add(key);
			}
		}

		public bool ContainsKey(string key)
		{
			return data.ContainsKey(key);
		}

		// Numbers convert to the number type asked for (a long stored value reads as int), as the real client does.
		public T Get<T>(string key)
		{
			object value = this[key];
			if (value is T t)
				return t;
			if (value == null && default(T) == null)
				return default(T);
			if (value != null && IsNumber(value.GetType()) && IsNumber(typeof(T)))
				return (T) Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
			throw new InvalidCastException("Key " + key + " holds " + value + ", not a " + typeof(T).Name);
		}

		public Task SaveAsync()
		{
			return ParseServer.Run(() => { ParseServer.Save(this); return true; });
		}

		internal static bool IsNumber(Type type)
		{
			TypeCode code = Type.GetTypeCode(type);
			return code >= TypeCode.SByte && code <= TypeCode.Decimal;
		}

		// Dates are kept in UTC (an unspecified kind is taken as UTC); only types parse.json can hold are accepted.
		static object Normalize(object value)
		{
			if (value is DateTime d)
				return d.Kind == DateTimeKind.Local ? d.ToUniversalTime() : DateTime.SpecifyKind(d, DateTimeKind.Utc);
			if (value == null || value is string || value is bool || value is ParseFile || IsNumber(value.GetType()))
				return value;
			throw new ArgumentException("Invalid type for value: " + value.GetType());
		}

		internal object Value(string key)
		{
			object value;
			return data.TryGetValue(key, out value) ? value : null;
		}

		internal ParseObject Copy()
		{
			var copy = new ParseObject(ClassName) { ObjectId = ObjectId, CreatedAt = CreatedAt, UpdatedAt = UpdatedAt };
			foreach (var pair in data)
				copy.data[pair.Key] = pair.Value;
			return copy;
		}
	}
}
