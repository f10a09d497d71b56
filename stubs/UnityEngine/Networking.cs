// Stand-in for the Unity engine's web requests, written from its callers: files from disk, http(s) through HttpClient.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine.Networking;

public class UnityWebRequest
{
    public enum Result
    {
        Success,
        ConnectionError
    }

    private readonly string m_Url;

    private UnityWebRequest(string url) => m_Url = url;

    public Result result { get; private set; }
    public string error { get; private set; }
    public DownloadHandler downloadHandler { get; } = new DownloadHandler();

    public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

    /// <summary>
    /// Unity sends the request in the background, but this finishes it before returning. An HTTP
    /// error status gives ConnectionError here, where Unity gives ProtocolError.
    /// </summary>
    public AsyncOperation SendWebRequest()
    {
        try
        {
            Uri uri = new Uri(m_Url);
            if (uri.IsFile)
            {
                downloadHandler.text = File.ReadAllText(uri.LocalPath);
            }
            else
            {
                HttpResponseMessage response = new HttpClient().Send(new HttpRequestMessage(HttpMethod.Get, uri));
                downloadHandler.text = response.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
            }
            result = Result.Success;
        }
        catch (Exception e)
        {
            result = Result.ConnectionError;
            error = e.Message;
        }
        return new AsyncOperation();
    }
}

public class DownloadHandler
{
    public string text { get; internal set; }
}
