// Stand-in for ComponentArt.Web.UI (ComponentArt's menu control), which can't be had here.
// Written from this project's calls (LogoMenu.ascx.cs, Menu.ascx.cs): a menu item, its look and its child items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ComponentArt.Web.UI
{
    /// <summary>One entry of a <see cref="Menu"/>; may hold child items.</summary>
    public class MenuItem
    {
        private string id = string.Empty;
        private string navigateUrl = string.Empty;
        private readonly ItemLook look = new ItemLook();
        private readonly MenuItemCollection items = new MenuItemCollection();
        private readonly CssStyleCollection style = new AttributeCollection(new StateBag()).CssStyle;

        /// <summary>Never null: empty when unset (callers compare it with Equals).</summary>
        public string ID
        {
            get { return id; }
            set { id = value ?? string.Empty; }
        }

        /// <summary>Never null: empty when unset (callers call Trim on it).</summary>
        public string NavigateUrl
        {
            get { return navigateUrl; }
            set { navigateUrl = value ?? string.Empty; }
        }

        public string Text { get; set; }
        public string ToolTip { get; set; }
        public string LookId { get; set; }
        public string ClientSideCommand { get; set; }
        public Unit Width { get; set; }

        /// <summary>True once the item has been chosen by a postback of its menu.</summary>
        public bool IsSelected { get; internal set; }

        public ItemLook Look { get { return look; } }
        public MenuItemCollection Items { get { return items; } }
        public CssStyleCollection Style { get { return style; } }
    }

    /// <summary>The images of a menu item.</summary>
    public class ItemLook
    {
        public string ImageUrl { get; set; }
        public string HoverImageUrl { get; set; }
        public string ActiveImageUrl { get; set; }
        public string LeftIconUrl { get; set; }
        public string RightIconUrl { get; set; }
    }

    /// <summary>The items of a menu or of a menu item.</summary>
    public class MenuItemCollection : IEnumerable
    {
        private readonly List<MenuItem> list = new List<MenuItem>();

        public int Count { get { return list.Count; } }
        public MenuItem this[int index] { get { return list[index]; } }

        public void Add(MenuItem item)
        {
            if (item == null) throw new ArgumentNullException("item");
            list.Add(item);
        }

        public void RemoveAt(int index) { list.RemoveAt(index); }

        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    /// <summary>Event data for <see cref="Menu.ItemSelected"/>.</summary>
    public class MenuItemEventArgs : EventArgs
    {
        public MenuItemEventArgs(MenuItem item) { Item = item; }
        public MenuItem Item { get; private set; }
    }
}
