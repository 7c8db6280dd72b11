// Stand-in for Unity (UnityEngine): WWW — reads from a local folder standing in for the web:
// <persistentDataPath>/www/<host>/<path> (query ignored; file:// URLs read that file). The request is
// done from the frame after it was made on; `error` names a missing file or a bad URL.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly int madeAt = Time.framesEnded;
        byte[] data;
        string err;

        public WWW(string url)
        {
            this.url = url;
            try
            {
                var uri = new Uri(url, UriKind.Absolute);
                string file = uri.IsFile ? uri.LocalPath
                    : Path.Combine(Application.persistentDataPath, "www", uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
                if (File.Exists(file)) data = File.ReadAllBytes(file);
                else err = "404 Not Found: " + url;
            }
            catch (UriFormatException) { err = "Invalid URL: " + url; }
        }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) => new WWW(url);
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        public string url { get; }
        public bool isDone => Time.framesEnded > madeAt;
        public float progress => isDone ? 1f : 0f;
        public override bool keepWaiting => !isDone;
        public string error => isDone ? err : null;
        public byte[] bytes => isDone && err == null ? data : new byte[0];
        public string text => isDone && err == null ? new System.Text.UTF8Encoding(false).GetString(data).TrimStart('\uFEFF') : "";
        public AssetBundle assetBundle => isDone && err == null ? new AssetBundle { name = Path.GetFileName(url) } : null;
        public Texture2D texture { get { var t = new Texture2D(1, 1); LoadImageIntoTexture(t); return t; } }
        public void LoadImageIntoTexture(Texture2D tex)
        {
            var size = isDone && err == null ? Resources.ImageSize(data) : null;
            if (size != null) { tex.w = size.Item1; tex.h = size.Item2; }
            else { tex.w = 8; tex.h = 8; }
        }
        public void Dispose() { }
    }
}
