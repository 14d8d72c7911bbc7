// Stand-in for Unity's UnityWebRequest, UnityWebRequestTexture and DownloadHandlerTexture: a working replacement for local files only; a file:// URI is read into a Texture2D when the request is sent (no network).
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }
        public void Dispose() { }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; internal set; }

        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerTexture() };
    }

    public class UnityWebRequest : IDisposable
    {
        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => false;
        public bool isDone { get; private set; }

        public UnityWebRequest(string url) { this.url = url; }

        /// <summary>
        /// Finishes before returning: isDone is already true, whereas Unity's request runs in the
        /// background and completes on a later frame.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation { webRequest = this };
            // Any URI that is not a local file, http included, fails here as a network error.
            string path = Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && uri.IsFile ? uri.LocalPath : null;
            if (path == null || !File.Exists(path))
            {
                isNetworkError = true;
                error = "Cannot connect to destination host";
            }
            else if (downloadHandler != null)
            {
                downloadHandler.data = File.ReadAllBytes(path);
                if (downloadHandler is DownloadHandlerTexture textureHandler)
                {
                    var texture = new Texture2D(2, 2);
                    if (texture.LoadImage(textureHandler.data)) textureHandler.texture = texture;
                    else
                    {
                        isNetworkError = true;
                        error = "Failed to decode the image";
                    }
                }
            }
            isDone = true;
            operation.Complete();
            return operation;
        }

        public void Dispose() => downloadHandler?.Dispose();
    }
}
