// Replacement for the Parse client library (namespace Parse), written for this project: calls a cloud function of the
// in-process stand-in of the game's server (ParseServer.Call) and answers an already-completed task.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseCloud
	{
		public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
		{
			return ParseServer.Run(() =>
			{
				object result = ParseServer.Call(name, parameters ?? new Dictionary<string, object>());
				return result is T t ? t : (T) Convert.ChangeType(result, typeof(T), CultureInfo.InvariantCulture);
			});
		}
	}
}
