using System.Web.UI;

// The scripts and stylesheets the controls register with GetWebResourceUrl, embedded from js/ and
// css/ under the same names.
[assembly: WebResource("Brarerio.Web.UI.js.tab.js", "text/javascript")]
[assembly: WebResource("Brarerio.Web.UI.css.tab.css", "text/css")]
[assembly: WebResource("Brarerio.Web.UI.js.pager.js", "text/javascript")]
[assembly: WebResource("Brarerio.Web.UI.css.pager.css", "text/css")]
[assembly: WebResource("Brarerio.Web.UI.js.marquee.js", "text/javascript")]
[assembly: WebResource("Brarerio.Web.UI.js.fileupload.js", "text/javascript")]
[assembly: WebResource("Brarerio.Web.UI.css.fileupload.css", "text/css")]
[assembly: WebResource("Brarerio.Web.UI.js.popup.js", "text/javascript")]
[assembly: WebResource("Brarerio.Web.UI.css.popup.css", "text/css")]
