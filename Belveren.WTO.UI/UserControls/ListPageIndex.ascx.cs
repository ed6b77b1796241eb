/*
 * Shows a list's page numbers as a one-row table, with arrows on either side, and raises Click
 * with the chosen page. Only the record count of DataSource and the active page live in ViewState.
 * The page count comes from the hosting BasePage's RecordsPerPage. Set DataSource before
 * ActivePage, since ActivePage is clamped to the page count.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Belveren.WTO.UI.UserControls
{
	/// <summary>
	/// The page numbers of a list, with arrows to the previous and next page; raises Click with the page chosen.
	/// It pages by the user's records per page.
	/// </summary>
	public class ListPageIndex : UserControl
	{
		public delegate void ClickEventHandler(object sender, ListPageIndexEventArgs e);

		public class ListPageIndexEventArgs : EventArgs
		{
			public int Page;
		}

		public event ClickEventHandler Click;

		public object DataSource
		{
			set { ViewState["count"] = ((ICollection)value).Count; }
		}

		public int ActivePage
		{
			get { return ViewState["activePage"] == null ? 1 : (int)ViewState["activePage"]; }
			set
			{
				// Clamps the value into 1..PageCount: with 25 records at 10 per page, 7 becomes 3
				// and 0 becomes 1.
				ViewState["activePage"] = Math.Max(Math.Min(PageCount, value), 1);
				// Makes ASP.NET run CreateChildControls again, so the current-page label moves to
				// the new page.
				ChildControlsCreated = false;
			}
		}

		private int PageCount
		{
			get
			{
				int count = ViewState["count"] == null ? 0 : (int)ViewState["count"];
				int perPage = Math.Max(1, ((BasePage)Page).RecordsPerPage);
				// Rounds up, and an empty list still counts as one page: (25 + 9) / 10 = 3.
				return Math.Max(1, (count + perPage - 1) / perPage);
			}
		}

		private void Choose(int page)
		{
			ActivePage = page;
			ListPageIndexEventArgs args = new ListPageIndexEventArgs();
			args.Page = ActivePage;
			if (Click != null)
				Click(this, args);
		}

		protected override void CreateChildControls()
		{
			Controls.Clear();
			// A single page needs no index, so nothing is shown.
			if (PageCount < 2)
				return;
			Table table = new Table();
			TableRow row = new TableRow();
			table.Rows.Add(row);
			row.Cells.Add(Arrow("leftArrowButton", "images/arrow_left_over.gif", ActivePage > 1, ActivePage - 1));
			for (int i = 1; i <= PageCount; i++)
			{
				TableCell cell = new TableCell();
				if (i == ActivePage)
				{
					Label label = new Label();
					label.Text = i.ToString();
					label.CssClass = "currentpage";
					cell.Controls.Add(label);
				}
				else
				{
					LinkButton link = new LinkButton();
					link.ID = "directToPage" + i;
					link.Text = i.ToString();
					link.CssClass = "pagelink";
					// Each pass keeps its own copy because the for variable is shared; without the
					// copy, every link would choose PageCount + 1.
					int page = i;
					link.Click += delegate { Choose(page); };
					cell.Controls.Add(link);
				}
				row.Cells.Add(cell);
			}
			row.Cells.Add(Arrow("rightArrowButton", "images/arrow_right_over.gif", ActivePage < PageCount, ActivePage + 1));
			Controls.Add(table);
		}

		private TableCell Arrow(string id, string imageUrl, bool shown, int page)
		{
			TableCell cell = new TableCell();
			if (shown)
			{
				ImageButton button = new ImageButton();
				button.ID = id;
				button.ImageUrl = imageUrl;
				button.Click += delegate { Choose(page); };
				cell.Controls.Add(button);
			}
			return cell;
		}
	}
}
