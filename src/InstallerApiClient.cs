using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace galvaRio
{
    /// <summary>
    /// One component row, as returned by the component API.
    /// </summary>
    public class InstallerComponent
    {
        [JsonProperty("id")] public int Id { get; set; }
        [JsonProperty("name")] public string Name { get; set; }
        [JsonProperty("types")] public string Types { get; set; }
        [JsonProperty("version")] public string Version { get; set; }
        [JsonProperty("fileName")] public string FileName { get; set; }
    }

    /// <summary>
    /// A download link returned by the component API.
    /// </summary>
    public class InstallerDownload
    {
        [JsonProperty("name")] public string Name { get; set; }
        [JsonProperty("version")] public string Version { get; set; }
        [JsonProperty("fileName")] public string FileName { get; set; }
        [JsonProperty("downloadUrl")] public string DownloadUrl { get; set; }
        [JsonProperty("expiresAtUtc")] public DateTime ExpiresAtUtc { get; set; }
    }

    /// <summary>
    /// Talks to the component API: list components, look one up by name,
    /// then ask for a download URL.
    /// </summary>
    public static class InstallerApiClient
    {
        // The base URL can be overridden in App.config with
        //   <add key="InstallerApiBaseUrl" value="https://api.example"/>
        public static string BaseUrl = ConfigurationManager.AppSettings["InstallerApiBaseUrl"]
                                       ?? "https://api.example";

        /// <summary>
        /// One client is shared by every API call. It is built on first use of the class, so the
        /// TLS setting in CreateClient applies before any request goes out.
        /// </summary>
        private static readonly HttpClient Http = CreateClient();
        private const string Route = "/api/InstallerApps";
        private const string Channel = "Apps";

        private static HttpClient CreateClient()
        {
            // Make sure TLS 1.2 is used (needed on older .NET / Windows).
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            return new HttpClient { Timeout = TimeSpan.FromMinutes(5) };
        }

        private static async Task<T> GetAsync<T>(string relativeUrl)
        {
            // TrimEnd lets a configured base URL end with or without '/' without producing
            // "//api".
            using (HttpResponseMessage response = await Http.GetAsync(BaseUrl.TrimEnd('/') + relativeUrl).ConfigureAwait(false))
            {
                // The body is read before the status check so that a failed call's error message
                // includes the server's text.
                string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    throw new HttpRequestException("API " + relativeUrl + " returned " + (int)response.StatusCode + ": " + body);
                // A body of "null" deserializes to null, so callers must handle a null result.
                return JsonConvert.DeserializeObject<T>(body);
            }
        }

        /// <summary>True when the component API can be reached on the network.</summary>
        public static async Task<bool> IsApiReachableAsync()
        {
            try
            {
                // The 60-second token makes the reachability probe give up well before the
                // client's 5-minute timeout.
                using (CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(60)))
                using (HttpResponseMessage response = await Http.GetAsync(BaseUrl.TrimEnd('/') + Route + "/components?types=" + Channel, cts.Token).ConfigureAwait(false))
                {
                    // Any exception, including timeout or DNS failure, ends in the catch below and
                    // means "not reachable".
                    return response.IsSuccessStatusCode;
                }
            }
            catch { return false; }
        }

        /// <summary>All components available to this installer (types = Apps).</summary>
        public static Task<List<InstallerComponent>> GetLatestComponentsAsync()
        {
            return GetAsync<List<InstallerComponent>>(Route + "/components?types=" + Channel);
        }

        /// <summary>One component's metadata (version, file name) by its name.</summary>
        public static Task<InstallerComponent> GetComponentAsync(string name)
        {
            // The name is escaped for the URL path, e.g. "zenvoNia VDC installer" becomes
            // "zenvoNia%20VDC%20installer".
            return GetAsync<InstallerComponent>(Route + "/components/" + Uri.EscapeDataString(name) + "?types=" + Channel);
        }

        /// <summary>A download URL for one component.</summary>
        public static Task<InstallerDownload> GetDownloadUrlAsync(string name)
        {
            return GetAsync<InstallerDownload>(Route + "/components/" + Uri.EscapeDataString(name) + "/download-url?types=" + Channel);
        }

        /// <summary>
        /// Builds a DataTable in the shape the installer grid expects.
        /// </summary>
        public static DataTable ToDataTable(IEnumerable<InstallerComponent> items)
        {
            // The column names and order match what the grid binds to, so renaming one here breaks
            // that binding.
            DataTable dt = new DataTable();
            dt.Columns.Add("ID", typeof(int));
            dt.Columns.Add("name", typeof(string));
            dt.Columns.Add("Types", typeof(string));
            dt.Columns.Add("version", typeof(string));
            dt.Columns.Add("filename", typeof(string));
            // A null sequence yields an empty table that still has all five columns.
            if (items != null)
            {
                foreach (InstallerComponent item in items)
                    dt.Rows.Add(item.Id, item.Name, item.Types, item.Version, item.FileName);
            }
            return dt;
        }
    }
}
