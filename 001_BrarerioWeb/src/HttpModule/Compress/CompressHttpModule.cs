/*
 * Compresses responses at the start of each request. It reads the compression section and checks
 * three things: the request's extension is listed, its path isn't ignored, and the browser's
 * Accept-Encoding names the configured encoding. When all hold, it wraps the response filter in a
 * gzip or deflate stream and sends the matching Content-Encoding. With no section, every request
 * passes through untouched.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Web;

namespace Brarerio.Web.HttpModule.Compress
{
    /// <summary>
    /// Compresses the responses that compressHttpModuleSection lists, with its compressType, when
    /// the browser accepts that encoding. Without the section it does nothing.
    /// </summary>
    public class CompressHttpModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
            context.BeginRequest += new EventHandler(context_BeginRequest);
        }

        public void Dispose()
        {
        }

        private void context_BeginRequest(object sender, EventArgs e)
        {
            CompressSection section = CompressSection.GetSection();
            if (section == null)
            {
                return;
            }
            HttpContext context = ((HttpApplication)sender).Context;
            string extension = Path.GetExtension(context.Request.FilePath);
            bool listed = false;
            // Path.GetExtension keeps the leading dot, so "/Default.aspx" gives ".aspx", which
            // matches a listed ".aspx" in any letter case.
            foreach (ExtensionElement element in section.Extension)
            {
                listed = listed || string.Equals(element.Value, extension, StringComparison.OrdinalIgnoreCase);
            }
            // An ignore entry must equal the whole request path, ignoring case; a match for
            // "/upload.aspx" clears listed, and no later entry can set it again.
            foreach (IgnoreElement element in section.Ignore)
            {
                listed = listed && !string.Equals(element.Url, context.Request.Path, StringComparison.OrdinalIgnoreCase);
            }
            string encoding = section.CompressType == CompressType.GZip ? "gzip" : "deflate";
            string accept = context.Request.Headers["Accept-Encoding"];
            // The encoding name is looked for as a substring of the lower-cased header: with
            // deflate configured, "gzip, deflate" passes, while "gzip" alone returns uncompressed.
            if (!listed || accept == null || accept.ToLower().IndexOf(encoding) < 0)
            {
                return;
            }
            HttpResponse response = context.Response;
            if (section.CompressType == CompressType.GZip)
            {
                // The new stream wraps the current filter, so whatever the page writes is
                // compressed on its way out; the header below tells the browser to undo it.
                response.Filter = new GZipStream(response.Filter, CompressionMode.Compress);
            }
            else
            {
                response.Filter = new DeflateStream(response.Filter, CompressionMode.Compress);
            }
            response.AppendHeader("Content-Encoding", encoding);
        }
    }
}
