using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace Backend.Tests
{
    /// <summary>
    /// Starts the site with the README's start command on a free loopback port, and stops it, with
    /// all that it started, by its process group.
    /// </summary>
    public sealed class SiteFixture : IDisposable
    {
        private readonly Process site;
        public readonly string Url;

        public SiteFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "http://127.0.0.1:" + port + "/";

            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Backend.slnx")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            site = Process.Start(new ProcessStartInfo("setsid", "bash TorvaFen.Repository/start.sh " + port)
            {
                WorkingDirectory = root,
                UseShellExecute = false
            });

            for (int i = 0; new Browser(Url).Get("Login.aspx") == null; i++)
            {
                if (i == 180) throw new TimeoutException("The site did not start on " + Url);
                Thread.Sleep(1000);
            }
        }

        public void Dispose()
        {
            Process.Start("kill", "-TERM -- -" + site.Id).WaitForExit();
        }
    }

    /// <summary>
    /// A signed-in or anonymous visitor of the site's pages, keeping its cookies.
    /// </summary>
    public sealed class Browser
    {
        private readonly CookieContainer cookies = new CookieContainer();
        private readonly string site;
        public string Address;

        public Browser(string site)
        {
            this.site = site;
        }

        /// <summary>
        /// Returns the page after redirects, with Address set to where it ended, or null on an error.
        /// </summary>
        public string Get(string path)
        {
            return Send(path, null);
        }

        /// <summary>
        /// Posts the form of the page at path back with its hidden fields and the given name/value pairs.
        /// </summary>
        public string Post(string path, params string[] fields)
        {
            var form = Regex.Matches(Get(path), @"<input type=""hidden"" name=""(__\w+)"" id=""\w+"" value=""([^""]*)""")
                            .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            for (int i = 0; i < fields.Length; i += 2)
                form[fields[i]] = fields[i + 1];
            return Send(path, string.Join("&", form.Select(f => f.Key + "=" + Uri.EscapeDataString(f.Value))));
        }

        private string Send(string path, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(site + path);
            request.CookieContainer = cookies;
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                request.GetRequestStream().Write(bytes, 0, bytes.Length);
            }
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    Address = response.ResponseUri.PathAndQuery;
                    return reader.ReadToEnd();
                }
            }
            catch (WebException)
            {
                return null;
            }
        }

        /// <summary>
        /// The names that the page's list shows, in order, with their links.
        /// </summary>
        public static KeyValuePair<string, string>[] Listed(string page)
        {
            return Regex.Matches(page, @"<a id=""[^""]*aLink[^""]*"" href=""([^""]*)"">([^<]*)</a>").Cast<Match>()
                        .Select(m => new KeyValuePair<string, string>(m.Groups[2].Value, WebUtility.HtmlDecode(m.Groups[1].Value)))
                        .ToArray();
        }
    }

    /// <summary>
    /// Calls the site's ASMX services over SOAP 1.1.
    /// </summary>
    public static class Soap
    {
        public static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        private static readonly XNamespace Envelope = "http://schemas.xmlsoap.org/soap/envelope/";

        public static XNamespace Namespace(string service)
        {
            return service == "NavigationService" ? "http://services.vendor.example" : "http://services.torvafen.example";
        }

        /// <summary>
        /// Sends method with the parameters given as name/value pairs and returns its Result element,
        /// or null when the answer has none.
        /// </summary>
        public static XElement Call(string site, string service, string method, params object[] parameters)
        {
            XNamespace ns = Namespace(service);
            var call = new XElement(ns + method);
            for (int i = 0; i < parameters.Length; i += 2)
                call.Add(new XElement(ns + (string)parameters[i], parameters[i + 1]));
            var envelope = new XElement(Envelope + "Envelope", new XAttribute(XNamespace.Xmlns + "xsi", Xsi),
                                        new XElement(Envelope + "Body", call));

            var request = (HttpWebRequest)WebRequest.Create(site + "Services/" + service + ".asmx");
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers["SOAPAction"] = "\"" + ns.NamespaceName + "/" + method + "\"";
            byte[] bytes = Encoding.UTF8.GetBytes(envelope.ToString());
            request.GetRequestStream().Write(bytes, 0, bytes.Length);
            using (var response = request.GetResponse())
            {
                return XDocument.Load(response.GetResponseStream()).Descendants(ns + (method + "Result")).SingleOrDefault();
            }
        }

        /// <summary>
        /// A FileInfo entry for PublishPath.
        /// </summary>
        public static XElement File(string path, string entryType)
        {
            XNamespace ns = Namespace("PublishingService");
            return new XElement(ns + "FileSystemInfo", new XAttribute(Xsi + "type", "FileInfo"),
                                new XElement(ns + "CreationTime", "2010-01-01T00:00:00"),
                                new XElement(ns + "LastAccessTime", "2010-01-01T00:00:00"),
                                new XElement(ns + "LastWriteTime", "2010-01-01T00:00:00"),
                                new XElement(ns + "Path", path),
                                new XElement(ns + "EntryType", entryType),
                                new XElement(ns + "Length", 10));
        }
    }
}
