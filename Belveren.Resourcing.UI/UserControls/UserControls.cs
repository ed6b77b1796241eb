using System;
using System.Collections;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;

namespace Belveren.Resourcing.UI.UserControls
{
	/// <summary>The title bar of a page (WTO's, which Resourcing shares).</summary>
	public class TopCap : Belveren.WTO.UI.UserControls.TopCap
	{
	}

	/// <summary>A password text box that keeps what was typed across postbacks (WTO's, which Resourcing shares).</summary>
	public class PasswordBox : Belveren.WTO.UI.UserControls.PasswordBox
	{
	}

	/// <summary>
	/// A list column header that sorts the list when clicked (WTO's, which Resourcing shares), naming the
	/// property of the listed items that it sorts by.
	/// </summary>
	public class SortableColumnHeader : Belveren.WTO.UI.UserControls.SortableColumnHeader
	{
		public string PropertyToSort
		{
			// The sort property is kept in view state so it survives postbacks. It is null until a
			// page sets it.
			get { return (string)ViewState["PropertyToSort"]; }
			set { ViewState["PropertyToSort"] = value; }
		}
	}

	/// <summary>A link that acts as one of a group of radio buttons: the page marks which one is checked.</summary>
	public class RadioLink : UserControl
	{
		private readonly LinkButton link = new LinkButton();

		public event EventHandler Click;

		public bool Checked
		{
			// Checked is false until it is set. It is kept in view state so the mark survives
			// postbacks.
			get { return ViewState["Checked"] != null && (bool)ViewState["Checked"]; }
			set { ViewState["Checked"] = value; }
		}

		public string LinkText
		{
			get { return (string)ViewState["LinkText"]; }
			set { ViewState["LinkText"] = value; }
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			link.ID = "link";
			// The click checks this link before raising Click, so a handler already sees Checked
			// as true. This control never unchecks the other links of its group.
			link.Click += delegate
			{
				Checked = true;
				if (Click != null)
					Click(this, EventArgs.Empty);
			};
			Controls.Add(link);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// The text is built at render time so it shows Checked as it stands after the postback
			// events. Only LinkText is encoded; the bullet entity is left as markup.
			link.Text = (Checked ? "(&bull;) " : "( ) ") + HttpUtility.HtmlEncode(LinkText);
			link.Font.Bold = Checked;
			base.Render(writer);
		}
	}

	/// <summary>Links to show more or fewer sections; SelectedIndex is the number shown.</summary>
	public class MoreOrLess : UserControl
	{
		public delegate void SelectedIndexChangedDelegate();

		public event SelectedIndexChangedDelegate SelectedIndexChanged;

		private readonly LinkButton more = new LinkButton();
		private readonly LinkButton less = new LinkButton();

		public int SelectedIndex
		{
			// SelectedIndex defaults to 1, and the setter never stores less than 1. For example,
			// at 1, Change(-1) stores Math.Max(1, 0) = 1. There is no upper bound.
			get { return ViewState["SelectedIndex"] == null ? 1 : (int)ViewState["SelectedIndex"]; }
			set { ViewState["SelectedIndex"] = Math.Max(1, value); }
		}

		public string ShowMoreText { get; set; }
		public string ShowLessText { get; set; }

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			more.ID = "more";
			less.ID = "less";
			more.Click += delegate { Change(1); };
			less.Click += delegate { Change(-1); };
			Controls.Add(less);
			Controls.Add(new LiteralControl(" "));
			Controls.Add(more);
		}

		private void Change(int by)
		{
			SelectedIndex = SelectedIndex + by;
			// SelectedIndexChanged is raised even when the clamp left the value unchanged.
			if (SelectedIndexChanged != null)
				SelectedIndexChanged();
		}

		protected override void Render(HtmlTextWriter writer)
		{
			more.Text = HttpUtility.HtmlEncode(ShowMoreText);
			less.Text = HttpUtility.HtmlEncode(ShowLessText);
			// Less is hidden at 1, since the count cannot go lower.
			less.Visible = SelectedIndex > 1;
			base.Render(writer);
		}
	}

	/// <summary>A list of the bookable resources to tick; its button raises Click with the ids of those ticked.</summary>
	public class ResourceFinder : UserControl
	{
		public delegate void ClickEventHandler(object sender, ResourceFinderClickEventArgs e);

		public class ResourceFinderClickEventArgs : EventArgs
		{
			public ResourceFinderClickEventArgs(string[] resourceIdArray)
			{
				ResourceIdArray = resourceIdArray;
			}

			public string[] ResourceIdArray { get; private set; }
		}

		public event ClickEventHandler Click;

		private readonly CheckBoxList resources = new CheckBoxList();
		private readonly Button assign = new Button();

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			resources.ID = "resources";
			assign.ID = "assign";
			assign.Text = "Assign";
			assign.Click += delegate
			{
				// Ids are collected in list order. When nothing is ticked, Click is still raised,
				// with an empty array.
				ArrayList ids = new ArrayList();
				foreach (ListItem item in resources.Items)
					if (item.Selected)
						ids.Add(item.Value);
				// The ticks are cleared before raising Click, so they do not carry into the next
				// render.
				resources.ClearSelection();
				if (Click != null)
					Click(this, new ResourceFinderClickEventArgs((string[])ids.ToArray(typeof(string))));
			};
			Controls.Add(resources);
			Controls.Add(assign);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Items are added only on the first request. On postbacks the CheckBoxList restores
			// them from its view state, together with the ticks that the Assign handler reads.
			if (!IsPostBack)
				foreach (Resource resource in ResourceRepository.FindAllBookable())
					resources.Items.Add(new ListItem(resource.FullName, resource.IdString));
		}
	}

	/// <summary>The projects that a resource is assigned to now or later.</summary>
	public class UserProjectList : UserControl
	{
		public Resource Resource { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
			writer.RenderBeginTag(HtmlTextWriterTag.Ul);
			// A null Resource renders an empty list.
			if (Resource != null)
				foreach (ResourceAssignment assignment in Resource.GetAssignments())
					if (assignment.EndTime.Date >= DateTime.Today && assignment.Project != null)
					{
						writer.RenderBeginTag(HtmlTextWriterTag.Li);
						// The whole line is encoded once, so the project name is encoded too.
						writer.Write(HttpUtility.HtmlEncode(assignment.Project.Name + " (" + assignment.StartTime.ToShortDateString()
							+ " - " + assignment.EndTime.ToShortDateString() + ", " + assignment.PercentAllocated + "%)"));
						writer.RenderEndTag();
					}
			writer.RenderEndTag();
		}
	}

	/// <summary>A link that is shown as plain text where the user may not follow it.</summary>
	public class SecurityHyperLink : HyperLink
	{
		public SecurityHyperLink(bool isLink, string id, string navigateUrl, Color foreColor, int fontSize, bool bold, string fontName, string text)
		{
			ID = id;
			// Without isLink no NavigateUrl is set, and the HyperLink renders as text with no
			// href.
			if (isLink)
				NavigateUrl = navigateUrl;
			ForeColor = foreColor;
			Font.Size = FontUnit.Point(fontSize);
			Font.Bold = bold;
			Font.Name = fontName;
			Text = text;
		}
	}
}
