#region Using

using System;
using System.Web;
using Belveren.WTO.Util;

#endregion

namespace Belveren.WTO.UI.Helper
{
	/// <summary>
	/// Catches repeated aspx requests with a token kept in session: each request stores a fresh
	/// token, and a request carrying a different token is transferred to its own path.
	/// </summary>
	public class RefreshHttpModule : IHttpModule
	{
		public RefreshHttpModule() {}
		public void Dispose(){}

		public void Init(HttpApplication application) 
		{  
			// Hook event handler here...
			application.PreRequestHandlerExecute += new EventHandler(OnPreRequestHandlerExecute);
		}

		private void OnPreRequestHandlerExecute(Object source, EventArgs e) 
		{
			HttpApplication currentApplication = (HttpApplication) source;
			HttpContext context = currentApplication.Context;

			string urlPath = context.Request.Url.AbsolutePath;
			// Takes everything after the first dot: "/a.b/page.aspx" gives "b/page.aspx" and is
			// skipped; a path with no dot yields the whole path.
			string urlExtension = urlPath.Substring(urlPath.IndexOf(".")+1);

			if(urlExtension.ToLower().Equals("aspx"))
			{
				string querystringParam = Constants.SYNC_CONTROL_KEYWORD;
				
				// Read before it is overwritten, so the comparison below uses the token from the
				// previous request.
				string mem = (string)context.Session[querystringParam];
				
				/* Added a url parameter for click events from left nav. As per our current architecture 
				 * the refresh check is architectured to work at aspx URL. Since left nav comprises 
				 * images that are non-aspx link based refresh check does not catch. So I appended this 
				 * BYPASS url to make sure that, with this kind of click event we dont have to check refresh*/
				if (context.Request.Params[querystringParam] != Constants.BYPASS_SYNC_KEYWORD)
					context.Session[querystringParam] = context.Session.SessionID + System.DateTime.Now.Ticks.ToString();

				// Requests without the parameter are never transferred.
				if(context.Request.Params[querystringParam] != null && 
					!context.Request.Params[querystringParam].Equals(mem))
				{
					context.Server.Transfer(urlPath);
				}
			}		
		}
	}
}
