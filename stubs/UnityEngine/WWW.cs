// Stand-in for Unity's WWW: plain paths, file:// URLs and http(s) through HttpClient. For a loopback
// host it accepts the game server stand-in's self-signed certificate.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Security;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = (request, cert, chain, errors) =>
                errors == SslPolicyErrors.None || request.RequestUri.IsLoopback
        }) { Timeout = TimeSpan.FromSeconds(10) };

        readonly Task<byte[]> download;
        string failure;
        AssetBundle bundle;
        Texture2D image;

        public WWW(string url)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                download = Fetch(url);
            }
            else
            {
                download = Task.FromResult(ReadFile(url));
            }
        }

        async Task<byte[]> Fetch(string address)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(address))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                        return new byte[0];
                    }
                    return await response.Content.ReadAsByteArrayAsync();
                }
            }
            catch (Exception e)
            {
                failure = e.GetBaseException().Message;
                return new byte[0];
            }
        }

        byte[] ReadFile(string address)
        {
            string path = address;
            if (path.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                path = "/" + path.Substring(5).TrimStart('/');
            }
            try
            {
                return File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                failure = "Couldn't open file " + path;
                return new byte[0];
            }
        }

        public bool isDone { get { return download.IsCompleted; } }
        public string error { get { return isDone ? failure : null; } }
        public byte[] bytes { get { return isDone ? download.Result : new byte[0]; } }

        public string text
        {
            get
            {
                byte[] data = bytes;
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        public Texture2D texture
        {
            get
            {
                if (image == null)
                {
                    image = Texture2D.FromPng(bytes);
                }
                return image;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && string.IsNullOrEmpty(error))
                {
                    bundle = AssetBundle.FromBytes(bytes);
                }
                return bundle;
            }
        }

        public void Dispose()
        {
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }
    }
}
