// Stand-in for UnityEngine.Networking's UnityWebRequest: there is no network, so a request completes on the frame after it is sent, with a connection error.
using System;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress = 0,
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3,
            DataProcessingError = 4
        }

        public string url { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; set; }

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            int sentFrame = Time.frameCount;
            StandIn.Engine.AddLoopAction(() =>
            {
                if (Time.frameCount <= sentFrame)
                    return true;
                result = Result.ConnectionError;
                error = "Cannot connect to destination host";
                operation.Complete();
                return false;
            });
            return operation;
        }

        /// <summary>
        /// Nothing happens on dispose in this stub, while Unity's Dispose frees the request and, by
        /// default, its download handler.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }
    }

    public class DownloadHandler : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        internal AudioClip audioClip;

        /// <summary>
        /// The uri and audio type are ignored and no clip is ever loaded, so GetContent returns
        /// null here, unlike Unity, which decodes the downloaded audio.
        /// </summary>
        public DownloadHandlerAudioClip(string uri, AudioType audioType)
        {
        }

        public static AudioClip GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAudioClip)?.audioClip;
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerAudioClip(uri, audioType) };
        }
    }
}
