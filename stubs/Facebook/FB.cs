// Stand-in for the Facebook SDK (Facebook.Unity): FB.AppRequest prints the request and, as no
// social service exists here, answers on the next frame that it was sent to nobody.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public interface IResult
	{
		string RawResult { get; }
		string Error { get; }
		bool Cancelled { get; }
	}

	public interface IAppRequestResult : IResult
	{
		string RequestID { get; }
		IEnumerable<string> To { get; }
	}

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	class AppRequestResult : IAppRequestResult
	{
		public string RawResult { get { return "{\"cancelled\":true}"; } }
		public string Error { get { return null; } }
		public bool Cancelled { get { return true; } }
		public string RequestID { get { return null; } }
		public IEnumerable<string> To { get { return new string[0]; } }
	}

	public static class FB
	{
		/// <summary>
		/// Prints the request and answers cancelled on the next frame, where the SDK shows a
		/// dialog; to, excludeIds and maxRecipients are ignored.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
			IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
			FacebookDelegate<IAppRequestResult> callback = null)
		{
			Engine.Print("[facebook] app request: message=" + message + ", filters=" + (filters == null ? "" : string.Join(",", filters))
				+ ", data=" + data + ", title=" + title);
			Console.Out.Flush();
			if (callback == null) return;
			Action answer = null;
			answer = () =>
			{
				Engine.BeforeFrame -= answer;
				callback(new AppRequestResult());
			};
			Engine.BeforeFrame += answer;
		}
	}
}
