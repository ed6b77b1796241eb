// Stand-in for ComponentArt.Web.UI (ComponentArt's menu control), which can't be had here.
// Written from this project's calls (LogoMenu.ascx.cs, Menu.ascx.cs): a menu rendered as plain nested lists.
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ComponentArt.Web.UI
{
    /// <summary>
    /// A menu rendered as nested &lt;ul&gt;/&lt;li&gt; lists. An item with a NavigateUrl is a link to it; an item
    /// without one but with an ID posts back and raises <see cref="ItemSelected"/>.
    /// </summary>
    public class Menu : WebControl, IPostBackEventHandler
    {
        public delegate void ItemSelectedEventHandler(object sender, MenuItemEventArgs e);

        public event ItemSelectedEventHandler ItemSelected;

        private readonly MenuItemCollection items = new MenuItemCollection();

        public MenuItemCollection Items { get { return items; } }

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            RenderItems(writer, items);
        }

        private void RenderItems(HtmlTextWriter writer, MenuItemCollection list)
        {
            if (list.Count == 0)
                return;
            writer.RenderBeginTag(HtmlTextWriterTag.Ul);
            foreach (MenuItem item in list)
            {
                if (!string.IsNullOrEmpty(item.LookId))
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, item.LookId);
                if (!item.Width.IsEmpty)
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Width, item.Width.ToString());
                foreach (string key in item.Style.Keys)
                    writer.AddStyleAttribute(key, item.Style[key]);
                writer.RenderBeginTag(HtmlTextWriterTag.Li);
                RenderItem(writer, item);
                RenderItems(writer, item.Items);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }

        private void RenderItem(HtmlTextWriter writer, MenuItem item)
        {
            string href = null;
            if (item.NavigateUrl.Length > 0)
                href = item.NavigateUrl.StartsWith("~") ? ResolveUrl(item.NavigateUrl) : item.NavigateUrl;
            else if (item.ID.Length > 0 && Page != null)
                href = Page.ClientScript.GetPostBackClientHyperlink(this, item.ID);

            if (href != null)
                writer.AddAttribute(HtmlTextWriterAttribute.Href, href);
            if (!string.IsNullOrEmpty(item.ClientSideCommand))
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, item.ClientSideCommand);
            if (!string.IsNullOrEmpty(item.ToolTip))
                writer.AddAttribute(HtmlTextWriterAttribute.Title, item.ToolTip);
            writer.RenderBeginTag(href != null ? HtmlTextWriterTag.A : HtmlTextWriterTag.Span);
            RenderImage(writer, item.Look.ImageUrl);
            RenderImage(writer, item.Look.LeftIconUrl);
            if (!string.IsNullOrEmpty(item.Text))
                writer.Write(HttpUtility.HtmlEncode(item.Text));
            writer.RenderEndTag();
        }

        private static void RenderImage(HtmlTextWriter writer, string url)
        {
            if (string.IsNullOrEmpty(url))
                return;
            writer.AddAttribute(HtmlTextWriterAttribute.Src, url);
            writer.AddAttribute(HtmlTextWriterAttribute.Alt, string.Empty);
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
        }

        /// <summary>The postback argument is the ID of the chosen item.</summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            MenuItem item = FindItem(items, eventArgument);
            if (item == null)
                return;
            item.IsSelected = true;
            OnItemSelected(new MenuItemEventArgs(item));
        }

        protected virtual void OnItemSelected(MenuItemEventArgs e)
        {
            if (ItemSelected != null)
                ItemSelected(this, e);
        }

        private static MenuItem FindItem(MenuItemCollection list, string id)
        {
            if (string.IsNullOrEmpty(id))
                return null;
            foreach (MenuItem item in list)
            {
                if (item.ID == id)
                    return item;
                MenuItem found = FindItem(item.Items, id);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
