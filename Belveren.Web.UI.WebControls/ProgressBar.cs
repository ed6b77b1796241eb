using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Belveren.Web.UI.WebControls
{
   /// <summary>
   /// Summary description for ProgressBarControl.
   /// </summary>
   [DefaultProperty("Text"),
   ToolboxData("<{0}:ProgressBar runat=server></{0}:ProgressBar>")]
   public class ProgressBar : WebControl
   {
      /// <summary>
      /// hideObject looks up the element with id 'loadingScreen', which must match the id of the
      /// div written by ShowProgressBar.
      /// </summary>
      private string loadHTML1 = @"<SCRIPT LANGUAGE='javascript'>function hideObject(){load = document.getElementById('loadingScreen');load.style.display = 'none';load.style.width='0px';}</SCRIPT>";
      /// <summary>
      /// Calls hideObject, so it only works in a response where loadHTML1 has already been written.
      /// </summary>
      private string loadHTML3 = @"<script language='javascript'>hideObject();</script>";
      /// <summary>
      /// A relative path, resolved by the browser against the URL of the page that hosts the
      /// control.
      /// </summary>
      private string sourceImage = @"images/loading.gif" ;           // The source image shown while loading
      private string controlText = string.Empty;
      private string controlTitle = string.Empty;

      /// <summary>
      /// Default constructor.
      /// </summary>
      public ProgressBar() { }

      /// <summary>
      /// source image for the control.
      /// </summary>
      public string SrcImage
      {
         get
         {
            return this.sourceImage;
         }
         set
         {
            this.sourceImage = value;
         }
      }

      /// <summary>
      /// Text to be displayed in the control
      /// </summary>
      public string Text
      {
         get
         {
            return this.controlText;
         }
         set
         {
            this.controlText = value;
         }
      }
      /// <summary>
      /// Title for the control
      /// </summary>
      public string Title
      {
         get
         {
            return this.controlTitle;
         }
         set
         {
            this.controlTitle = value;
         }
      }

      /// <summary>
      /// Method that is used to show the progress bar.
      /// Call this method in the Load Event of the 
      /// page that contains this page calling it.
      /// Use Response.Flush at the end of the method so that
      /// the progress bar gets displayed.
      /// </summary>
      /// <param name="callingPage">page in which the control is used</param>
      public void ShowProgressBar(Page callingPage)
      {
         StringBuilder sb = new StringBuilder();
         // Everything is wrapped in this div so that hideObject can hide the whole loading screen
         // in one step.
         sb.Append("<Div id='loadingScreen'>");
         sb.Append("<HTML>");
         sb.Append("<HEAD>");
         sb.Append("<TITLE>");
         sb.Append(Title);
         sb.Append("</TITLE>");
         // These relative links resolve against the calling page's URL, just like SrcImage.
         sb.Append("<link rel='icon' href='images/favicon.ico' type='image/ico'>");
         sb.Append("<link rel='SHORTCUT ICON' href='images/favicon.ico'>");
         sb.Append("<LINK media='screen' href='style.css' type='text/css' rel='StyleSheet'>");
         sb.Append(loadHTML1);
         sb.Append("</HEAD>");
         sb.Append("<BODY leftMargin='0' topMargin='0' rightMargin='0' MARGINHEIGHT='0' MARGINWIDTH='0'>");
         sb.Append("<table cellpadding='0' cellspacing='0'  width='100%' border=0>");
         sb.Append("<tbody>");
         sb.Append("<tr>");
         sb.Append("<td background='images/nav_gradientback.gif' height=1%>");
         sb.Append("<img src='images/nav_logo.gif' width='171' height='43' alt='' border='0'>");
         sb.Append("</td>");
         sb.Append("</tr>");
         sb.Append("<tr>");
         sb.Append("<td width='100%'  valign='middle' align='center'>");
         sb.Append("<table cellpadding='0' cellspacing='0'  width='50%' align='Center' align='center'>");
         sb.Append("<tr>");
         sb.Append("<td>");
         sb.Append("<br><br><br><br><br>");
         sb.Append("</td>");
         sb.Append("</tr>");
         sb.Append("<tr>");
         sb.Append("<td height=1% valign=top align=center class='ProgressText' nowrap>");
         sb.Append(Text);
         sb.Append("</td>");
         sb.Append("</tr>");
         sb.Append("<tr>");
         sb.Append("<td>");
         sb.Append("<br>");
         sb.Append("</td>");
         sb.Append("</tr>");
         sb.Append("<tr>");
         sb.Append("<td valign=top align=center>");
         sb.Append("<img src=' " + this.SrcImage + "' border='0'>");
         sb.Append("</td>");
         sb.Append("</tr>");
         sb.Append("<tr>");
         sb.Append("<td>");
         sb.Append("<br><br><br><br><br>");
         sb.Append("</td>");
         sb.Append("</tr>");
         sb.Append("</tbody>");
         sb.Append("</table>");
         sb.Append("</td>");
         sb.Append("</tr>");
         sb.Append("</tbody>");
         sb.Append("</table>");
         sb.Append("</Body>");
         sb.Append("</HTML>");
         sb.Append("</Div>");
         // The markup goes straight into the response ahead of the page's normal render output.
         callingPage.Response.Write(sb.ToString());
         // Flushing sends the loading screen to the browser now, before the rest of the page is
         // produced.
         callingPage.Response.Flush();

      }

      /// <summary>
      /// Method that is used to hide the progress bar
      /// it need to be used in all the pages in which the 
      /// progress bar is used so as to hide the progress bar 
      /// once the page has been loaded.
      /// </summary>
      /// <param name="callingPage"></param>
      public void HideProgressBar(Page callingPage)
      {
         // Must be written after ShowProgressBar's output in the same response, because hideObject
         // is defined there.
         callingPage.Response.Write(loadHTML3);
      }
   }
}
