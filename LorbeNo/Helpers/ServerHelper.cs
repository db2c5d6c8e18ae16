using System;
using System.Net.Http;

namespace LorbeNo.Helpers
{
    /// <summary>The app's server: the LORBENO_SERVER setting when set, else https:// + Constants.ServerName.</summary>
    public static class ServerHelper
    {
        public static readonly HttpClient Client = new HttpClient();

        public static string Url(string path) =>
            (Environment.GetEnvironmentVariable("LORBENO_SERVER") ?? "https://" + Constants.ServerName).TrimEnd('/') + "/" + path;
    }
}
