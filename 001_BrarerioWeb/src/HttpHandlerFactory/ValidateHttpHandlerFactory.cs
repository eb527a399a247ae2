/*
 * Builds each request's handler with the standard ASP.NET PageHandlerFactory, then subscribes
 * page_Init to the Init event of any handler that is a Page before returning it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.Security;

namespace Brarerio.Web.HttpHandlerFactory
{
    /// <summary>
    /// IRequiresSessionState is a marker interface that gives requests served through this factory
    /// read/write session state.
    /// </summary>
    public class ValidateHttpHandlerFactory : IHttpHandlerFactory,IRequiresSessionState
    {
        public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            // PageHandlerFactory has no public constructor, so it is created by reflection with
            // nonPublic set to true.
            PageHandlerFactory pageCreator = (PageHandlerFactory)Activator.CreateInstance(typeof(PageHandlerFactory), true);
            IHttpHandler h = pageCreator.GetHandler(context, requestType, url, pathTranslated);            

            // Handlers that are not pages are returned without the Init hook.
            Page p = h as Page;
            if (p != null)
            {
                p.Init += new EventHandler(page_Init);
            }
            return h;
        }  

        public void ReleaseHandler(IHttpHandler handler)
        {
           
        }

        private void page_Init(object sender, EventArgs e)
        {
        }
    }
}
