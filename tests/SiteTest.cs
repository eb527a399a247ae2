/*
 * Talks over HTTP to the running example site. It fetches Default.aspx, posts it back with its
 * view state and follows its WebResource.axd links. It checks each control's markup, URL paging,
 * postback paging, tab state, response compression, and the scripts and stylesheets served. Every
 * test needs the site already listening on the chosen port.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Brarerio.Tests
{
    /// <summary>
    /// The example site as serve.sh serves it, on the port BRARERIO_PORT (8080 when unset).
    /// </summary>
    public class SiteTest
    {
        private static readonly string Site = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("BRARERIO_PORT") ?? "8080");

        /// <summary>
        /// Accept-Encoding is set only when given, and the stream comes back as sent, still
        /// compressed if the site compressed it; GetResponse throws WebException for an error
        /// status.
        /// </summary>
        private static HttpWebResponse Get(string path, string acceptEncoding)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Site + path);
            if (acceptEncoding != null)
            {
                request.Headers["Accept-Encoding"] = acceptEncoding;
            }
            return (HttpWebResponse)request.GetResponse();
        }

        private static string Read(Stream stream)
        {
            // Disposing the reader also closes the stream passed in, whether response or
            // decompression stream.
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private static string Get(string path)
        {
            using (HttpWebResponse response = Get(path, null))
            {
                return Read(response.GetResponseStream());
            }
        }

        /// <summary>
        /// Posts the page back with its view state and the given fields.
        /// </summary>
        private static string PostBack(params string[] fields)
        {
            NameValueCollection form = new NameValueCollection();
            // Only the view state of a fresh GET is carried over, whereas AspNetHost.PostBack
            // copies every double-underscore field.
            form["__VIEWSTATE"] = Regex.Match(Get("/Default.aspx"), "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
            for (int i = 0; i < fields.Length; i += 2)
            {
                form[fields[i]] = fields[i + 1];
            }
            // UploadValues posts the collection as a url-encoded form and returns the raw response
            // body.
            return Encoding.UTF8.GetString(new WebClient().UploadValues(Site + "/Default.aspx", form));
        }

        private static List<string> WebResources(string page)
        {
            List<string> urls = new List<string>();
            // Matches each WebResource.axd URL up to its closing quote; HtmlDecode turns the
            // page's &amp; back into & so the URL can be requested.
            foreach (Match match in Regex.Matches(page, "/WebResource.axd[^'\"]*"))
            {
                urls.Add(WebUtility.HtmlDecode(match.Value));
            }
            return urls;
        }

        [Fact]
        public void HandlerFactoryServesThePageWithEachControl()
        {
            string page = Get("/Default.aspx");

            Assert.Contains("<div class=\"tabheader\" id=\"tabheader\">", page);
            Assert.Contains("id=\"pagerdiv\"", page);
            Assert.Contains("id=\"listdiv\"", page);
            Assert.Contains("<span class=\"repeated\">item5</span>", page);
            Assert.Contains("var marquee=new Marquee(\"marquee\",2,2);", page);
            Assert.Contains("multipleaddFile()", page);
            Assert.Contains("class=\"fu_list\" id=\"upload\"", page);
            Assert.Contains("var popup= new LightBox(\"popup\");", page);
        }

        [Fact]
        public void ListedExtensionIsCompressedIgnoredUrlIsNot()
        {
            string page;
            using (HttpWebResponse response = Get("/Default.aspx", "gzip, deflate"))
            {
                // The site uses deflate, and the header offers it, so the body arrives
                // deflate-compressed and has to be read through DeflateStream.
                Assert.Equal("deflate", response.Headers["Content-Encoding"]);
                page = Read(new DeflateStream(response.GetResponseStream(), CompressionMode.Decompress));
            }
            Assert.Contains("<form", page);
            // Offering only gzip leaves no match for deflate, so the page comes back plain.
            using (HttpWebResponse response = Get("/Default.aspx", "gzip"))
            {
                Assert.Null(response.Headers["Content-Encoding"]);
            }
            // A WebResource.axd URL has extension .axd, which isn't listed, so it stays
            // uncompressed even when deflate is offered.
            using (HttpWebResponse response = Get(WebResources(page)[0], "deflate"))
            {
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Null(response.Headers["Content-Encoding"]);
            }
        }

        [Fact]
        public void UrlPagingTakesThePageAndKeepsTheOtherQueryItems()
        {
            string page = Get("/Default.aspx?page=3&x=1");

            Assert.Contains("第3/20页", page);
            // The next-page link swaps only the page item and keeps x=1; the script gets the URL
            // split around the page number so it can build any page's address.
            Assert.Contains("<a href=\"/Default.aspx?page=4&amp;x=1\">", page);
            Assert.Contains("var startUrlString='/Default.aspx?page=';var endUrlString='&x=1';", page);
            // A page past the last is brought back to the last.
            Assert.Contains("第20/20页", Get("/Default.aspx?page=99"));
        }

        [Fact]
        public void PostBackBindsTheRequestedDataListPage()
        {
            // Event target list with argument 3 binds page 3 of 3, since 25 rows at 10 a page make
            // three pages. item21 is shown and item11 is not; the trailing < ties the match to the
            // end of an item's text.
            string page = PostBack("__EVENTTARGET", "list", "__EVENTARGUMENT", "3");
            Assert.Contains("第3/3页，每页10条，共25条", page);
            Assert.Contains("item21", page);
            Assert.DoesNotContain("item11<", page);

            // The drop-down posts no argument; its value is read from the form.
            page = PostBack("__EVENTTARGET", "list", "__EVENTARGUMENT", "", "list_input", "2");
            Assert.Contains("第2/3页，每页10条，共25条", page);
            Assert.Contains("item11<", page);

            // An argument that is no number leaves the page as it was.
            page = PostBack("__EVENTTARGET", "list", "__EVENTARGUMENT", "x");
            Assert.Contains("第1/3页，每页10条，共25条", page);
        }

        [Fact]
        public void PostedTabIndexIsRenderedAsCurrent()
        {
            // Posting tabhidden as 2 makes the third tab current: its link carries index 2,
            // content 0 is hidden and content 2 is shown with no display style.
            string page = PostBack("tabhidden", "2");

            Assert.Contains("<li class=\"current\"><a href=\"javascript:void(0)\" onclick=\"htabs(&#39;tab&#39;,2)\"", page);
            Assert.Contains("<div id=\"tabContent0\" style=\"display:none;\">", page);
            Assert.Contains("<div id=\"tabContent2\">", page);
        }

        [Fact]
        public void EachScriptAndStylesheetIsServedWithItsContentType()
        {
            Dictionary<string, string> served = new Dictionary<string, string>();
            // Maps each served body to its content type; identical bodies collapse into one entry.
            foreach (string url in WebResources(Get("/Default.aspx")))
            {
                using (HttpWebResponse response = Get(url, null))
                {
                    served[Read(response.GetResponseStream())] = response.ContentType;
                }
            }
            // Pairs of a snippet some body must contain and the content type it must start with;
            // StartsWith lets a charset follow the type.
            string[] expected = { "function htabs(", "text/javascript", ".tabheader li.current", "text/css",
                "function pr_checkInput(", "text/javascript", ".pagedefault span.current", "text/css",
                "function Marquee(", "text/javascript",
                "function FileUpload(", "text/javascript", ".fu_list a.files", "text/css",
                "function LightBox(", "text/javascript", ".popuplb_bottom", "text/css" };
            for (int i = 0; i < expected.Length; i += 2)
            {
                Assert.Contains(served, resource => resource.Key.Contains(expected[i]) && resource.Value.StartsWith(expected[i + 1]));
            }
        }
    }
}
