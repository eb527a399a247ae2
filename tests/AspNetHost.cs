/*
 * Builds a throwaway site folder holding the given files plus the test and library assemblies,
 * then starts an ASP.NET application over it and returns a proxy into that application. Get and
 * PostBack push hand-made worker requests through HttpRuntime. The nested Request feeds headers
 * and an optional posted form in, and collects the response's headers and bytes out, so tests read
 * the rendered page without a web server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;

namespace Brarerio.Tests
{
    /// <summary>
    /// Runs pages of a site made in a temporary folder through ASP.NET's own hosting, with the
    /// project's assemblies in its bin.
    /// </summary>
    public class AspNetHost : MarshalByRefObject
    {
        /// <summary>
        /// A request, posted when it has a form, that keeps the response's headers and bytes.
        /// </summary>
        private class Request : SimpleWorkerRequest
        {
            /// <summary>
            /// Value returned for the Accept-Encoding request header; null sends none.
            /// </summary>
            private string acceptEncoding;
            /// <summary>
            /// Url-encoded form body; null makes the request a GET with no body.
            /// </summary>
            private byte[] form;
            /// <summary>
            /// Response headers by name; a header sent twice keeps its last value.
            /// </summary>
            public Dictionary<string, string> Headers = new Dictionary<string, string>();
            /// <summary>
            /// Every chunk the runtime sends is appended here; the base writer is TextWriter.Null,
            /// so this is the only copy of the output.
            /// </summary>
            public MemoryStream Body = new MemoryStream();

            public Request(string page, string query, string acceptEncoding, byte[] form = null)
                : base(page, query, TextWriter.Null)
            {
                this.acceptEncoding = acceptEncoding;
                this.form = form;
            }

            public override string GetHttpVerbName()
            {
                return form == null ? "GET" : "POST";
            }

            /// <summary>
            /// Content-Type and Content-Length are supplied only when posting, so the runtime
            /// parses the body as form fields; every other known header but Accept-Encoding comes
            /// from the base request.
            /// </summary>
            public override string GetKnownRequestHeader(int index)
            {
                if (form != null && index == HeaderContentType)
                {
                    return "application/x-www-form-urlencoded";
                }
                if (form != null && index == HeaderContentLength)
                {
                    return form.Length.ToString();
                }
                return index == HeaderAcceptEncoding ? acceptEncoding : base.GetKnownRequestHeader(index);
            }

            /// <summary>
            /// Handing over the whole body up front, and reporting it as complete below, lets the
            /// runtime take the form without reading more from the request.
            /// </summary>
            public override byte[] GetPreloadedEntityBody()
            {
                return form;
            }

            public override bool IsEntireEntityBodyIsPreloaded()
            {
                return form != null;
            }

            public override void SendKnownResponseHeader(int index, string value)
            {
                Headers[GetKnownResponseHeaderName(index)] = value;
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                Headers[name] = value;
            }

            public override void SendResponseFromMemory(byte[] data, int length)
            {
                Body.Write(data, 0, length);
            }
        }

        /// <summary>
        /// contentEncoding is null when the response carried no Content-Encoding header, which is
        /// how a test sees that nothing was compressed.
        /// </summary>
        public byte[] Get(string page, string query, string acceptEncoding, out string contentEncoding)
        {
            Request request = new Request(page, query, acceptEncoding);
            HttpRuntime.ProcessRequest(request);
            request.Headers.TryGetValue("Content-Encoding", out contentEncoding);
            return request.Body.ToArray();
        }

        /// <summary>
        /// A GET without Accept-Encoding, with the body decoded as UTF-8.
        /// </summary>
        public string Get(string page, string query)
        {
            string contentEncoding;
            return Encoding.UTF8.GetString(Get(page, query, null, out contentEncoding));
        }

        /// <summary>
        /// Posts the page back with the hidden fields of a first request (view state, event
        /// validation) and the given fields, each name followed by its value.
        /// </summary>
        public string PostBack(string page, params string[] fields)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            // Hidden fields whose id starts with two underscores are taken from a first GET, using
            // the id as the field name and the value as found in the markup.
            foreach (Match hidden in Regex.Matches(Get(page, ""), "id=\"(__\\w+)\" value=\"([^\"]*)\""))
            {
                values[hidden.Groups[1].Value] = hidden.Groups[2].Value;
            }
            // fields come in name, value pairs; a pair replaces a hidden field of the same name.
            // For "tabhidden", "2" the loop adds tabhidden=2.
            for (int i = 0; i < fields.Length; i += 2)
            {
                values[fields[i]] = fields[i + 1];
            }
            // Only values are URL-encoded; names are posted as given, and a trailing & is left
            // after the last pair.
            string form = "";
            foreach (KeyValuePair<string, string> value in values)
            {
                form += value.Key + "=" + HttpUtility.UrlEncode(value.Value) + "&";
            }
            Request request = new Request(page, "", null, Encoding.UTF8.GetBytes(form));
            HttpRuntime.ProcessRequest(request);
            return Encoding.UTF8.GetString(request.Body.ToArray());
        }

        /// <summary>
        /// files holds each file's name and text, in turn.
        /// </summary>
        public static AspNetHost Create(params string[] files)
        {
            // A fresh GUID-named folder per host keeps the sites of different tests apart.
            string site = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(site, "bin"));
            // The host type's assembly must sit in bin because CreateApplicationHost loads it
            // inside the new application; the other two supply the controls and the compression
            // section and module.
            foreach (Type type in new Type[] { typeof(AspNetHost), typeof(Brarerio.Web.UI.AspNetPager), typeof(Brarerio.Web.HttpModule.Compress.CompressSection) })
            {
                File.Copy(type.Assembly.Location, Path.Combine(site, "bin", Path.GetFileName(type.Assembly.Location)));
            }
            // files come in name, text pairs, each written relative to the site root, web.config
            // included.
            for (int i = 0; i < files.Length; i += 2)
            {
                File.WriteAllText(Path.Combine(site, files[i]), files[i + 1]);
            }
            // The object is created inside the new application's domain; being a
            // MarshalByRefObject, it comes back as a proxy, so Get and PostBack run there.
            return (AspNetHost)ApplicationHost.CreateApplicationHost(typeof(AspNetHost), "/", site);
        }
    }
}
