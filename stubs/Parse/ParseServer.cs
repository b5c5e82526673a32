// Stand-in for the game's Parse server, written for this project (run in-process by the Parse replacement): keeps the
// objects in memory and in parse.json in its folder, and computes the game's cloud functions from the clock and the objects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
	internal static class ParseServer
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		static readonly DateTime WeekZero = new DateTime(1970, 1, 5, 0, 0, 0, DateTimeKind.Utc); // a Monday
		const long WeekTicks = 7 * TimeSpan.TicksPerDay;

		static string folder; // null until ParseClient.Initialize
		static readonly Dictionary<string, List<ParseObject>> classes = new Dictionary<string, List<ParseObject>>();

		static string FilePath { get { return Path.Combine(folder, "parse.json"); } }

		internal static void Start(string server)
		{
			string path = Path.GetFullPath(server);
			if (path == folder)
				return;
			folder = path;
			classes.Clear();
			if (File.Exists(FilePath))
				Load();
		}

		// Every answer is an already-completed task; every failure a ParseException.
		internal static Task<T> Run<T>(Func<T> work)
		{
			try
			{
				if (folder == null)
					throw new ParseException(ParseException.ErrorCode.OtherCause, "ParseClient.Initialize was not called");
				// The work runs at once on the caller's thread and the task comes back already
				// complete, unlike the Parse SDK, whose calls go over the network and finish
				// later.
				return Task.FromResult(work());
			}
			catch (ParseException e)
			{
				return Task.FromException<T>(e);
			}
			catch (Exception e)
			{
				return Task.FromException<T>(new ParseException(ParseException.ErrorCode.OtherCause, e.Message, e));
			}
		}

		internal static List<ParseObject> Rows(string className)
		{
			List<ParseObject> rows;
			if (!classes.TryGetValue(className, out rows))
				classes[className] = rows = new List<ParseObject>();
			return rows;
		}

		// Saves the keys set since the last save into the server's row (a new row on first save), as Parse does.
		internal static void Save(ParseObject obj)
		{
			List<ParseObject> rows = Rows(obj.ClassName);
			DateTime now = DateTime.UtcNow;
			ParseObject row = obj.ObjectId == null ? null : rows.Find(o => o.ObjectId == obj.ObjectId);
			if (row == null && obj.ObjectId != null)
				throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found.");
			if (row == null)
			{
				rows.Add(row = new ParseObject(obj.ClassName) { ObjectId = NewId(rows), CreatedAt = now });
				obj.ObjectId = row.ObjectId;
				obj.CreatedAt = now;
			}
			foreach (string key in obj.dirty)
				row.data[key] = obj.data[key];
			obj.dirty.Clear();
			row.UpdatedAt = obj.UpdatedAt = now;
			Persist();
		}

		static string NewId(List<ParseObject> rows)
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			string id;
			do
				id = new string(Enumerable.Range(0, 10).Select(_ => chars[Random.Shared.Next(chars.Length)]).ToArray());
			while (rows.Exists(o => o.ObjectId == id));
			return id;
		}

		internal static bool Same(object a, object b)
		{
			if (a != null && b != null && ParseObject.IsNumber(a.GetType()) && ParseObject.IsNumber(b.GetType()))
				return Convert.ToDecimal(a, Inv) == Convert.ToDecimal(b, Inv);
			return Equals(a, b);
		}

		// Order of values for a sort: a missing value is the smallest, numbers by value, then each type's own order.
		internal static int Compare(object a, object b)
		{
			if (a == null || b == null)
				return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			if (ParseObject.IsNumber(a.GetType()) && ParseObject.IsNumber(b.GetType()))
				return Convert.ToDecimal(a, Inv).CompareTo(Convert.ToDecimal(b, Inv));
			if (a is string sa && b is string sb)
				return string.CompareOrdinal(sa, sb);
			return a.GetType() == b.GetType() && a is IComparable ca ? ca.CompareTo(b) : 0;
		}

		// The game server's cloud functions; weeks ("sessions") start on Monday 00:00 UTC.
		internal static string Call(string name, IDictionary<string, object> parameters)
		{
			DateTime now = DateTime.UtcNow;
			long week = (now - WeekZero).Ticks / WeekTicks;
			switch (name)
			{
				case "getTimeStamp":
					return new DateTimeOffset(now).ToUnixTimeSeconds().ToString(Inv);
				case "getSession":
					return week.ToString(Inv);
				case "getTimeOutNextSession":
					long left = WeekZero.Ticks + (week + 1) * WeekTicks - now.Ticks;
					return ((left + TimeSpan.TicksPerMillisecond - 1) / TimeSpan.TicksPerMillisecond).ToString(Inv);
				case "getTime":
					return now.ToString("ddd MMM dd yyyy HH:mm:ss", Inv);
				case "saveCount":
					return SaveCount(Param(parameters, "id"), now);
				case "checkResetAllTimeScore":
					return CheckResetAllTimeScore(Param(parameters, "uid"), Param(parameters, "network"), now);
				default:
					throw new ParseException(ParseException.ErrorCode.ScriptFailed, "Invalid function: \"" + name + "\"");
			}
		}

		static string Param(IDictionary<string, object> parameters, string key)
		{
			object value;
			if (!parameters.TryGetValue(key, out value) || value == null)
				throw new ParseException(ParseException.ErrorCode.ScriptFailed, "Missing parameter: " + key);
			return Convert.ToString(value, Inv);
		}

		// A click on an offer: one more on the count of the Requite row whose quiteId is id; "0" for an unknown id.
		static string SaveCount(string id, DateTime now)
		{
			ParseObject row = Rows("Requite").Find(o => Same(o.Value("quiteId"), id));
			if (row == null)
				return "0";
			long count = (row.ContainsKey("count") ? row.Get<long>("count") : 0) + 1;
			row.data["count"] = count;
			row.UpdatedAt = now;
			Persist();
			return count.ToString(Inv);
		}

		// The user's all-time score becomes the best of their weekly scores (0 when none is left); answers it.
		static string CheckResetAllTimeScore(string uid, string network, DateTime now)
		{
			Func<ParseObject, bool> user = o => Same(o.Value("uid"), uid) && Same(o.Value("network"), network);
			long best = Rows("Score").Where(o => user(o) && o.ContainsKey("score"))
				.Select(o => o.Get<long>("score")).DefaultIfEmpty(0).Max();
			List<ParseObject> rows = Rows("AllTimeScore").Where(user).ToList();
			foreach (ParseObject row in rows)
			{
				row.data["score"] = best;
				row.UpdatedAt = now;
			}
			if (rows.Count > 0)
				Persist();
			return best.ToString(Inv);
		}

		// parse.json: { "ClassName": [ { "objectId": …, "createdAt": …, "updatedAt": …, key: value, … } ], … }, values as
		// Parse's REST JSON has them (dates {"__type":"Date","iso":…}, files {"__type":"File","name":…,"url":…}).
		static void Persist()
		{
			Directory.CreateDirectory(folder);
			string temp = FilePath + ".tmp";
			var options = new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			using (FileStream stream = File.Create(temp))
			using (var w = new Utf8JsonWriter(stream, options))
			{
				w.WriteStartObject();
				foreach (var pair in classes.Where(c => c.Value.Count > 0))
				{
					w.WriteStartArray(pair.Key);
					foreach (ParseObject row in pair.Value)
					{
						w.WriteStartObject();
						w.WriteString("objectId", row.ObjectId);
						w.WriteString("createdAt", Iso(row.CreatedAt.Value));
						w.WriteString("updatedAt", Iso(row.UpdatedAt.Value));
						foreach (var field in row.data)
						{
							w.WritePropertyName(field.Key);
							WriteValue(w, field.Value);
						}
						w.WriteEndObject();
					}
					w.WriteEndArray();
				}
				w.WriteEndObject();
			}
			File.Move(temp, FilePath, true);
		}

		static void WriteValue(Utf8JsonWriter w, object value)
		{
			switch (value)
			{
				case null: w.WriteNullValue(); break;
				case string s: w.WriteStringValue(s); break;
				case bool b: w.WriteBooleanValue(b); break;
				case DateTime d:
					w.WriteStartObject();
					w.WriteString("__type", "Date");
					w.WriteString("iso", Iso(d));
					w.WriteEndObject();
					break;
				case ParseFile f:
					w.WriteStartObject();
					w.WriteString("__type", "File");
					w.WriteString("name", f.Name);
					w.WriteString("url", f.Url.AbsoluteUri);
					w.WriteEndObject();
					break;
				default: w.WriteNumberValue(Convert.ToDecimal(value, Inv)); break;
			}
		}

		static string Iso(DateTime utc)
		{
			return utc.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", Inv);
		}

		static DateTime FromIso(string iso)
		{
			return DateTime.Parse(iso, Inv, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
		}

		static void Load()
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
			{
				foreach (JsonProperty cls in doc.RootElement.EnumerateObject())
				{
					List<ParseObject> rows = Rows(cls.Name);
					foreach (JsonElement element in cls.Value.EnumerateArray())
					{
						var row = new ParseObject(cls.Name);
						foreach (JsonProperty p in element.EnumerateObject())
						{
							if (p.Name == "objectId") row.ObjectId = p.Value.GetString();
							else if (p.Name == "createdAt") row.CreatedAt = FromIso(p.Value.GetString());
							else if (p.Name == "updatedAt") row.UpdatedAt = FromIso(p.Value.GetString());
							else row.data[p.Name] = ReadValue(p.Value);
						}
						row.ObjectId = row.ObjectId ?? NewId(rows); // rows written by hand may leave these out
						row.CreatedAt = row.CreatedAt ?? DateTime.UtcNow;
						row.UpdatedAt = row.UpdatedAt ?? row.CreatedAt;
						rows.Add(row);
					}
				}
			}
		}

		static object ReadValue(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Null: return null;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object) e.GetDouble();
			}
			string type = e.ValueKind == JsonValueKind.Object && e.TryGetProperty("__type", out JsonElement t) ? t.GetString() : null;
			if (type == "Date")
				return FromIso(e.GetProperty("iso").GetString());
			if (type == "File") // a url written by hand may be a path relative to the server's folder
			{
				string url = e.GetProperty("url").GetString();
				Uri uri;
				if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
					uri = new Uri(Path.Combine(folder, url));
				return new ParseFile(e.GetProperty("name").GetString(), uri);
			}
			throw new JsonException("parse.json: unsupported value " + e.GetRawText());
		}
	}
}
