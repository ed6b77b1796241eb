using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Belveren.WTO.UI.UserControls
{
	/// <summary>
	/// This class represents a Tab object
	/// Each tab has an Id for server side event handling, Text on the tab itself
	/// </summary>
	public class Tab
	{
		private string id = string.Empty;
		private string text = string.Empty;
		private string title = string.Empty;
        private string tooltip = string.Empty;

		public Tab() : this(string.Empty, string.Empty, string.Empty, string.Empty)
		{
		
		}

        public Tab(string id, string text, string title, string tooltip)
        {
            this.Id = id;
            this.Text = text;
            this.Title = title;
            this.Tooltip = tooltip;
        }

		public string Id 
		{
			get { return id; }
			set { id = value; }
		}

		public string Text 
		{
			get { return text; }
			set { text = value; }
		}

		public string Title 
		{
			get { return title; }
			set { title = value; }
		}

        public string Tooltip
        {
            get { return tooltip; }
            set { tooltip = value; }
        }
	}

	/// <summary>
	/// Custom event argument structure to be sent over when the selected index
	/// of the tabs has been changed
	/// </summary>
	public class TabSelectionChangedEventArgs : EventArgs
	{
		public string LastSelectedTabId;
		public string SelectedTabId;
	}

	/// <summary>
	/// Tab container webcontrol with two row cap, the top row contains the tabs
	/// The only event handling will allow is for selection index change. 
	/// We should not need to handle postback event for collection change
	/// since they should be added all at once on page initialization
	/// </summary>
	[
		DefaultProperty("SelectedTabId"),
		ToolboxData("<{0}:TabTopCap runat=server></{0}:TabTopCap>"),
		ParseChildren(true, "Tabs")
	]
	public class TabTopCap : System.Web.UI.WebControls.WebControl
	{
		#region constants definition
		/// <summary>
		/// Image path from webcontrol render
		/// </summary>
		const string imagePath = "~/images/tab/";

		const string imgRSide = "rightside_title.gif";
		const string imgLSide = "leftside_title.gif";
		const string imgRSel = "rightside_sel.gif";
		const string imgLSel = "leftside_sel.gif";
		const string imgRUnsel = "rightside_unsel.gif";
		const string imgLUnsel = "leftside_unsel.gif";

		const string imgSelUnsel = "overlap_selunsel.gif";
		const string imgUnselSel = "overlap_unselsel.gif";
		const string imgUnselUnsel = "overlap_unselunsel.gif";

		const string imgSpaceBackground = "background_space.gif";
		const string imgSelBackground = "background_sel.gif";
		const string imgUnselBackground = "background_unsel.gif";
		const string imgTitleBackground = "background_title.gif";

		const string selectedClass = "ActiveTab";
		const string unselectedClass = "NormalTab";
		const string titleClass = "subheaderbold";
		
		const int tabRowHeight = 26;
		const int titleRowHeight = 18;
		#endregion


		private string clientSideTabClick;
		private ArrayList tabs;
		private System.Web.UI.WebControls.TableRow tabRow;
		private System.Web.UI.WebControls.TableCell titleCell;
		private System.Web.UI.WebControls.Label titleLabel;
		private System.Web.UI.HtmlControls.HtmlInputHidden testerInfo;
		private string selectedTabId;


		/// <summary>
		/// This event will be fired when the selected index is changed. The event
		/// argument structure will contain both old index and the new index
		/// </summary>
		public event TabSelectionChangedHandler TabSelectionChanged;

		public TabTopCap()
		{
			Width = Unit.Percentage(100);
		}

		public string SelectedTabId
		{
			get 
			{ 
				Tab tab = FindTabById(selectedTabId);
				if(tab != null) 
				{
					return tab.Id;
				}
				else
				{
					if(Tabs.Count > 0) 
					{
						return ((Tab)Tabs[0]).Id;
					}
					else
					{
						return null;
					}
				}
			}
			set 
			{ 
				selectedTabId = value; 
			}
		}

		public Tab SelectedTab
		{
			get
			{
				return FindTabById(SelectedTabId);
			}
			set
			{
				SelectedTabId = value.Id;
			}
		}

		public ArrayList Tabs
		{
			get 
			{ 
				if(tabs == null)
				{
					tabs = new ArrayList();
				}
				return tabs;
			}
		}

		protected int ColumnCount
		{
			get { return Tabs.Count * 2 + 5; }
		}

		public string ClientSideTabClick 
		{
			get { return clientSideTabClick;  }
			set { clientSideTabClick = value; }
		}
		#region Helper functions

		/// <summary>
		/// This function locates a tab given the tab id
		/// </summary>
		/// <param name="id">Tab id to be located</param>
		/// <returns>The tab object</returns>
		public Tab FindTabById(string id)
		{
			foreach(Tab tab in Tabs)
			{
				if(tab.Id == id)
				{
					return tab;
				}
			}
			return null;
		}

		#endregion

		#region Event handling and other overrides

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
		}

		/// <summary>
		/// Load the view state to reload the event handling info
		/// </summary>
		/// <param name="savedState">the state object to be reloaded</param>
		protected override void LoadViewState(object savedState) 
		{
			if(savedState == null) 
			{
				return;
			}
			object[] state = (object[])savedState;
			int stateIndex = 0;

			// Now load each state...
			base.LoadViewState(state[stateIndex++]);
			ClientSideTabClick = (string)state[stateIndex++];

			selectedTabId = (string)state[stateIndex++];
			int tabCount = (int)state[stateIndex++];
			Tabs.Clear();
			for(int i=0; i<tabCount; i++)
			{
				Tab tab = new Tab();
				tab.Id = (string)state[stateIndex++];
				tab.Text = (string)state[stateIndex++];
				tab.Title = (string)state[stateIndex++];
				tab.Tooltip = (string)state[stateIndex++];
				Tabs.Add(tab);
			}
			EnsureChildControls();
		}

		/// <summary>
		/// Save the object information through the view state, using object
		/// serialization. Each base object passes its info
		/// </summary>
		/// <returns>The view state object</returns>
		protected override object SaveViewState() 
		{
			object[] state = new object[Tabs.Count * 4 + 9];
			int stateIndex = 0;

			state[stateIndex++] = base.SaveViewState();
			state[stateIndex++] = ClientSideTabClick;

			state[stateIndex++] = SelectedTabId;
			state[stateIndex++] = Tabs.Count;
			foreach(Tab tab in Tabs) 
			{
				state[stateIndex++] = tab.Id;
				state[stateIndex++] = tab.Text;
				state[stateIndex++] = tab.Title;
				state[stateIndex++] = tab.Tooltip;
			}
                                                   
			return state;
		} 

		#endregion

		/// <summary>
		/// The function adds an image cell in the row. This is for creating spaces between tabs
		/// </summary>
		/// <param name="row">The row to be added to</param>
		/// <param name="image">The image to be shown in the cell</param>
		/// <returns>The cell just added</returns>
		private TableCell AddImageCell(TableRow row, string image) 
		{
			TableCell cell = new TableCell();
			row.Cells.Add(cell);
			Image img = new Image();
			cell.Controls.Add(img);
			img.BorderWidth = 0;
			img.ImageUrl = this.ResolveUrl(imagePath + image);
			return cell;
		}

		/// <summary>
		/// Re-create the tabbed row including selection states, split across two rows
		/// 
		/// There can be a varying number of images, depending on selection state
		///
		///	if not selected, the tab will show the appropriate left end or the right end.
		/// a right end cap plus a left end cap must be shown for non-selected items.
		///
		///   <| <T0> ... <T1> ... |> | <T2> ... <T3> .. |> | <T4> ...  <T5> ... <| |> |
		///
		///	 SHOW HOW A SELECTED TAB WOULD APPEAR
		///	
		///	   <| <T0> ... ( Tsel ) ... |> | <T2> ... <T3> ... |> | <T4> ...  <T5> ... |> |
		///
		/// </summary>
		private void CreateTabRow()
		{
			tabRow.Cells.Clear();
			TableCell cell = AddImageCell(tabRow, imgLSide);
			cell.RowSpan = 2;

			for(int i=0; i<Tabs.Count; i++) 
			{
				Tab tab = (Tab)Tabs[i];
				bool isFirst = (i==0);
				bool isLast = (i==Tabs.Count-1);
				bool isSelected = SelectedTab.Equals(tab);
				bool isNextSelected = !isLast && SelectedTab.Equals(Tabs[i+1]);
				if(isFirst) 
				{
					AddImageCell(tabRow, isSelected ? imgLSel : imgLUnsel);
				}

				//add the tab itself
				cell = new TableCell();
				tabRow.Cells.Add(cell);
				cell.Height = tabRowHeight;
				cell.Wrap = false;
				cell.CssClass = isSelected ? selectedClass : unselectedClass;
				cell.Style["background-image"] = "url(" + this.ResolveUrl(imagePath +
					(isSelected ? imgSelBackground : imgUnselBackground)) + ")";

				if(!isSelected) 
				{
					LinkButton link = new LinkButton();
					link.ID = this.ClientID + "_" + tab.Id + "_Link"; //separator char not allowed for ID
					link.CausesValidation = false;
					cell.Controls.Add(link);
					link.CommandName = tab.Id;
					link.Command += new CommandEventHandler(link_Command);
					link.Text = tab.Text;
					link.ToolTip = tab.Tooltip;
					if (null != ClientSideTabClick && String.Empty != ClientSideTabClick)
					{
						link.Attributes["onclick"] = ClientSideTabClick;
					}
				}
				else
				{
					Label label = new Label();
					cell.Controls.Add(label);
					label.Text = tab.Text;
					label.ToolTip = tab.Tooltip;
				}

				//add space after the tab
				if(!isLast) 
				{
					if(isSelected) 
					{
						AddImageCell(tabRow, imgSelUnsel);
					}
					else 
					{
						AddImageCell(tabRow, isNextSelected ? imgUnselSel : imgUnselUnsel);
					}
				}
				else 
				{
					AddImageCell(tabRow, isSelected ? imgRSel : imgRUnsel);
				}
			}

			cell = new TableCell();
			tabRow.Cells.Add(cell);
			cell.Height = tabRowHeight;
			cell.Style["background-image"] = "url(" + this.ResolveUrl(imagePath + imgSpaceBackground) + ")";
			cell.Width = Unit.Percentage(99);

			cell = new TableCell();
			tabRow.Cells.Add(cell);
			cell.Height = tabRowHeight;
			cell.Style["background-image"] = "url(" + this.ResolveUrl(imagePath + imgSpaceBackground) + ")";
			cell.Width = Unit.Percentage(1);

			cell = AddImageCell(tabRow, imgRSide);
			cell.RowSpan = 2;
		}

		#region Control rendering

		protected override void CreateChildControls() 
		{
			base.CreateChildControls ();
			
			testerInfo = new HtmlInputHidden();
			testerInfo.ID = this.ID + "_TestInfo";
			testerInfo.Name = this.ID + "_TestInfo"; //workaround for limitation
			testerInfo.EnableViewState = false;
			this.Controls.Add(testerInfo);
			
			Table mainTable = new Table();
			mainTable.EnableViewState = false;
			this.Controls.Add(mainTable);
			if(!Width.IsEmpty)
			{
				mainTable.Width = Width;
			}
			if(!Height.IsEmpty)
			{
				mainTable.Height = Height;
			}
			mainTable.CellPadding = 0;
			mainTable.CellSpacing = 0;
			mainTable.BorderWidth = 0;
			
			tabRow = new TableRow();
			mainTable.Rows.Add(tabRow);
			CreateTabRow();

			TableRow titleRow = new TableRow();
			mainTable.Rows.Add(titleRow);

			titleCell = new TableCell();
			titleRow.Cells.Add(titleCell);
			titleCell.Height = titleRowHeight;
			titleCell.VerticalAlign = VerticalAlign.Middle;
			titleCell.CssClass = titleClass;
			titleCell.Style["background-image"] = "url(" + this.ResolveUrl(imagePath + imgTitleBackground) + ")";
			titleCell.Wrap = false;
			titleLabel = new Label();
			titleCell.Controls.Add(titleLabel);
            
			TableCell emptyCell = new TableCell();
			titleRow.Cells.Add(emptyCell);
			emptyCell.Height = titleRowHeight;
			emptyCell.VerticalAlign = VerticalAlign.Middle;
			emptyCell.CssClass = titleClass;
			emptyCell.Style["background-image"] = "url(" + this.ResolveUrl(imagePath + imgTitleBackground) + ")";
			emptyCell.Wrap = false;
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);

			//check for id uniqueness
			Hashtable htIds = new Hashtable();
			foreach(Tab tab in Tabs) 
			{
				if(htIds.Contains(tab.Id.ToLower()) || tab.Id.Length == 0) 
				{
					throw new Exception("Each tab must have a valid unique id!");
				}
				htIds.Add(tab.Id.ToLower(), 0);
			}

			CreateTabRow(); 
			titleCell.ColumnSpan = ColumnCount - 3; 

			if(SelectedTab != null) 
			{
				titleLabel.Text = SelectedTab.Title;
			}
			else 
			{
				titleLabel.Text = string.Empty;
			}
			StringBuilder sb = new StringBuilder();
			if(SelectedTab != null)
			{
				sb.Append(SelectedTab.Id);
			}
			foreach(Tab tab in Tabs) 
			{
				sb.Append(",");
				sb.Append(tab.Id);
			}
			testerInfo.Value = sb.ToString();
		}
		#endregion

		private void link_Command(object sender, CommandEventArgs e)
		{
			Tab tab = FindTabById(e.CommandName);
			if(tab != null && tab != SelectedTab)
			{
				TabSelectionChangedEventArgs a = new TabSelectionChangedEventArgs();
				a.LastSelectedTabId = SelectedTabId;
				SelectedTab = tab;
				a.SelectedTabId = SelectedTabId;
				if(TabSelectionChanged != null)
				{
					TabSelectionChanged(this, a);
				}
			}
		}
	}
}
