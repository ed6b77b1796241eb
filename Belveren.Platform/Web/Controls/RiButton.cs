/*
 * Extends ImageButton with images for the disabled, hover and pressed states, a confirmation text
 * and a DataItem value, each kept in ViewState so that it survives postbacks. At render time it
 * picks the disabled image and writes the client script for the image swaps and the confirmation.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Belveren.Platform.Web.Controls
{
    /// <summary>
    /// An image button with images for its disabled, hover and pressed states, an optional confirmation
    /// before it posts back, and a per-row value (DataItem) kept across postbacks.
    /// </summary>
    public class RiButton : ImageButton
    {
        public string DataItem
        {
            get { return (string)ViewState["DataItem"]; }
            set { ViewState["DataItem"] = value; }
        }

        public string ConfirmMessage
        {
            get { return (string)ViewState["ConfirmMessage"]; }
            set { ViewState["ConfirmMessage"] = value; }
        }

        public string ImageUrlDisabled
        {
            get { return (string)ViewState["ImageUrlDisabled"]; }
            set { ViewState["ImageUrlDisabled"] = value; }
        }

        public string ImageUrlOver
        {
            get { return (string)ViewState["ImageUrlOver"]; }
            set { ViewState["ImageUrlOver"] = value; }
        }

        public string ImageUrlPressed
        {
            get { return (string)ViewState["ImageUrlPressed"]; }
            set { ViewState["ImageUrlPressed"] = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // For a disabled button this method only swaps in the disabled image; it sets no
            // script attributes or confirmation.
            if (!Enabled && !string.IsNullOrEmpty(ImageUrlDisabled))
                ImageUrl = ImageUrlDisabled;
            if (Enabled)
            {
                // The normal image is resolved before any swap, so onmouseout can restore it.
                string normal = ResolveClientUrl(ImageUrl);
                if (!string.IsNullOrEmpty(ImageUrlOver))
                {
                    writer.AddAttribute("onmouseover", "this.src='" + ResolveClientUrl(ImageUrlOver) + "'");
                    writer.AddAttribute("onmouseout", "this.src='" + normal + "'");
                }
                if (!string.IsNullOrEmpty(ImageUrlPressed))
                    writer.AddAttribute("onmousedown", "this.src='" + ResolveClientUrl(ImageUrlPressed) + "'");
                if (!string.IsNullOrEmpty(ConfirmMessage))
                    OnClientClick = "if (!confirm('" + ConfirmMessage.Replace("\\", "\\\\").Replace("'", "\\'") + "')) return false;";
            }
            base.AddAttributesToRender(writer);
        }
    }
}
