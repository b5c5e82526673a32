// Replacement for the Parse client library (namespace Parse), written for this project: an immutable query (each call answers
// a new one) run against the in-process stand-in of the game's server (ParseServer.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		readonly List<Func<ParseObject, bool>> filters;
		readonly string orderKey; // descending; null: the order rows were created in
		readonly int limit;       // -1: no limit

		internal ParseQuery(string className) : this(className, new List<Func<ParseObject, bool>>(), null, -1)
		{
		}

		ParseQuery(string className, List<Func<ParseObject, bool>> filters, string orderKey, int limit)
		{
			this.className = className;
			this.filters = filters;
			this.orderKey = orderKey;
			this.limit = limit;
		}

		ParseQuery<T> Where(Func<ParseObject, bool> filter)
		{
			return new ParseQuery<T>(className, filters.Append(filter).ToList(), orderKey, limit);
		}

		// Numbers compare by value whatever their stored type; null matches a missing key.
		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			return Where(o => ParseServer.Same(o.Value(key), value));
		}

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			List<object> list = values.Cast<object>().ToList();
			return Where(o => o.ContainsKey(key) && list.Any(v => ParseServer.Same(o.Value(key), v)));
		}

		public ParseQuery<T> OrderByDescending(string key)
		{
			return new ParseQuery<T>(className, filters, key, limit);
		}

		public ParseQuery<T> Limit(int count)
		{
			return new ParseQuery<T>(className, filters, orderKey, count);
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			return ParseServer.Run(() => Find(limit));
		}

		public Task<T> FirstAsync()
		{
			return ParseServer.Run(() => Find(1).FirstOrDefault()
				?? throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No results matched the query."));
		}

		IEnumerable<T> Find(int count)
		{
			IEnumerable<ParseObject> rows = ParseServer.Rows(className).Where(o => filters.All(f => f(o)));
			if (orderKey != null)
				rows = rows.OrderByDescending(o => o.Value(orderKey), Comparer<object>.Create(ParseServer.Compare));
			if (count >= 0)
				rows = rows.Take(count);
			return rows.Select(o => (T) o.Copy()).ToList();
		}
	}
}
