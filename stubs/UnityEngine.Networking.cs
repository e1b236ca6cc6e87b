/*
 * Stand-in for Unity's web requests (namespace UnityEngine.Networking). No request reaches a
 * network: each one ends at once with a connection error and no data.
 */
using System;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public string error { get; private set; }

		public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest();
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			error = "Cannot connect to destination host";
			return new UnityWebRequestAsyncOperation();
		}

		public void Dispose()
		{
			downloadHandler = null;
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
	}

	public class DownloadHandler
	{
		public byte[] data
		{
			get { return null; }
		}
	}
}
