/*
 * Renders a numbered pager as a one-row table holding a left arrow, one cell per page and a right
 * arrow, and rebuilds that table whenever the active page changes. The item count, items per page
 * and active page are kept in ViewState so the pager carries its position across postbacks.
 * Clicking an arrow or a page link assigns ActivePage, which clamps the value and rebuilds the
 * child controls, and then raises Click with the resulting page number so the host can rebind its
 * list. DataSource must be assigned before PageCount reflects the data, and with one page or fewer
 * nothing is rendered.
 */
namespace Belveren.Resourcing.UI.UserControls {
public class ListPageIndex : System.Web.UI.UserControl {
	private const int DefaultCellWidth = 25;
	private const int DefaultCellHeight = 25;
	#region Events
	public delegate void ClickEventHandler(object sender, ListPageIndexEventArgs e);
	private ClickEventHandler eventClick;
	public event ClickEventHandler Click {
		add { eventClick = (ClickEventHandler) System.Delegate.Combine(eventClick, value); }
		remove { eventClick = (ClickEventHandler) System.Delegate.Remove(eventClick, value); }
	}
	protected virtual void OnClick(ListPageIndexEventArgs e) {
		if (eventClick != null)
			eventClick(this, e);
	}
	public class ListPageIndexEventArgs : System.EventArgs {
		public int Page;
	}
	#endregion
	/// <summary>
	/// Keys combine the page ID and this control's ID, so two pagers on one page keep separate
	/// settings.
	/// </summary>
	private string ItemsPerPageKey {
		get { return this.Page.ID + "." + this.ID + ".itemsPerPage"; }
	}
	private string ActivePageKey {
		get { return this.Page.ID + "." + this.ID + ".activePage"; }
	}
	private string ItemListKey {
		get { return this.Page.ID + "." + this.ID + ".list"; }
	}
	public object DataSource  {
		get {return null; }
		// Only the item count is kept; a value that is not an ICollection throws
		// InvalidCastException, and null throws NullReferenceException.
		set { DataSourceCount = ((System.Collections.ICollection)value).Count; }
	}
	private int DataSourceCount {
		get {
			// Zero until a DataSource has been assigned, which makes PageCount report a single
			// page.
			if (ViewState["dataSourceCount"] == null)
				return 0;
			else
				return (int) ViewState["dataSourceCount"];
		}
		set { ViewState["dataSourceCount"] = value; }
	}
	public int ActivePage {
		get {
			// With nothing stored yet the first page is active.
			object stored = ViewState[ActivePageKey];
			if (stored == null)
				return 1;
			else
				return (int) stored;
		}
		set {
			// Clamps into 1..PageCount, e.g. with 3 pages a value of 5 becomes 3 and 0 becomes 1,
			// then rebuilds so the arrows and the highlighted number match.
			ViewState[ActivePageKey] = System.Math.Max(System.Math.Min(PageCount,value),1);
			CreateChildControls();
		}
	}

	public int ItemsPerPage {
		get {
			object stored = ViewState[ItemsPerPageKey];
			if (stored == null) {
				// Without a stored value the ListingRows system preference is parsed on every
				// read; a non-numeric value throws FormatException.
				Belveren.Resourcing.Model.SystemPreference listingRows = Belveren.Resourcing.Model.SystemPreference.ListingRows;
				return int.Parse(listingRows.Value);
			}
			else
				return (int) stored;
		}
		set {
			// A minimum of 1 keeps PageCount's division defined; reassigning ActivePage re-clamps
			// it to the new page count, e.g. 35 items on page 4 at 10 per page becomes page 2 at
			// 20 per page.
			ViewState[ItemsPerPageKey] = System.Math.Max(value,1);
			ActivePage = ActivePage;
		}
	}
	public int PageCount {
		get {
			if (DataSourceCount == 0)
				return 1;
			else {
				// Rounds up: 25 items at 10 per page gives 2 with remainder 5, so 3 pages, while
				// 20 items gives exactly 2.
				int count = DataSourceCount/ItemsPerPage;
				if (DataSourceCount%ItemsPerPage != 0 || count == 0)
					++count;
				return count;
			}
		}

	}

	protected void rightArrowButton_Click(object sender, System.Web.UI.ImageClickEventArgs e) {
		// The event reports the page after clamping, not the raw increment.
		ActivePage = ActivePage + 1;
		ListPageIndexEventArgs args = new ListPageIndexEventArgs();
		args.Page = ActivePage;
		OnClick(args);
	}

	protected void leftArrowButton_Click(object sender, System.Web.UI.ImageClickEventArgs e) {
		ActivePage = ActivePage - 1;
		ListPageIndexEventArgs args = new ListPageIndexEventArgs();
		args.Page = ActivePage;
		OnClick(args);
	}

	protected void directToPage_Click(object sender, System.EventArgs e) {
		// get the selected list item from the submit button's commandArgument
		System.Web.UI.WebControls.LinkButton button = sender as System.Web.UI.WebControls.LinkButton;
		// CommandArgument holds the page number written when the link was built.
		ActivePage = int.Parse(button.CommandArgument);
		ListPageIndexEventArgs args = new ListPageIndexEventArgs();
		args.Page = ActivePage;
		OnClick(args);
	}

	/// <summary>
	/// Gives every pager cell the same fixed size, with centred content.
	/// </summary>
	private System.Web.UI.WebControls.TableCell NewCell() {
		System.Web.UI.WebControls.TableCell cell;
		cell = new System.Web.UI.WebControls.TableCell();
		cell.Width = DefaultCellWidth;
		cell.Height = DefaultCellHeight;
		cell.VerticalAlign = System.Web.UI.WebControls.VerticalAlign.Middle;
		cell.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
		return cell;
	}

	/// <summary>
	/// Clears first because the ActivePage setter can call this more than once in a request, and
	/// the previous table would otherwise remain.
	/// </summary>
	protected override void CreateChildControls() {
		this.Controls.Clear();

		// if there's only one page, don't show the control
		if(PageCount < 2)
			return;

		System.Web.UI.WebControls.Table table;
		System.Web.UI.WebControls.TableRow row;
		System.Web.UI.WebControls.TableCell cell;

		table = new System.Web.UI.WebControls.Table();
		row = new System.Web.UI.WebControls.TableRow();

		// left arrow... if we're on the first page, don't show the left arrow
		cell = NewCell();
		// The cell is added even without an arrow, so the page numbers keep their position on the
		// first page.
		if(ActivePage != 1) {
			System.Web.UI.WebControls.ImageButton button;
			button = new System.Web.UI.WebControls.ImageButton();
			button.ID = this.ID + ".leftArrowButton";
			button.ImageUrl = "images/arrow_left_over.gif";
			button.Click += new System.Web.UI.ImageClickEventHandler(leftArrowButton_Click);
			cell.Controls.Add(button);
		}
		row.Cells.Add(cell);

		// the pages
		for (int i=1; i <= PageCount; i++) {
			cell = NewCell();
			// if this is the current page, shade it and don't make it a link
			if(i == ActivePage) {
				System.Web.UI.WebControls.Label label;
				label = new System.Web.UI.WebControls.Label();
				label.Text = i.ToString();
				label.CssClass = "currentpage";
				cell.Controls.Add(label);
				row.Cells.Add(cell);
			} else {
				System.Web.UI.WebControls.LinkButton link;
				link = new System.Web.UI.WebControls.LinkButton();
				// Including the page number keeps each link ID unique among the recreated
				// controls, so a postback reaches the link that was clicked.
				link.ID = this.ID + ".directToPage" + i.ToString();
				link.CommandArgument = i.ToString();
				link.Click += new System.EventHandler(directToPage_Click);
				link.Text = i.ToString();
				link.CssClass = "pagelink";
				cell.Controls.Add(link);
				row.Cells.Add(cell);
			}
		}

		// right arrow... if we're on the last page, don't show the right arrow
		cell = NewCell();
		// The right arrow appears only while a later page exists.
		if(ActivePage < PageCount) {
			System.Web.UI.WebControls.ImageButton button;
			button = new System.Web.UI.WebControls.ImageButton();
			button.ID = this.ID + ".rightArrowButton";
			button.ImageUrl = "images/arrow_right_over.gif";
			button.Click += new System.Web.UI.ImageClickEventHandler(rightArrowButton_Click);
			cell.Controls.Add(button);
		}
		row.Cells.Add(cell);

		// build the control tree
		table.Rows.Clear();
		table.CellPadding = 2;
		table.CellSpacing = 0;
		table.Rows.Add(row);
		this.Controls.Add(table);
	}
}
}
