/*
 * Drives sorting and paging for a Repeater list page, keeping the sort column ID, sort direction
 * and page number in the page's view state. ToggleSortOrder records a new sort column and flips
 * its direction. BindListingTable then reads that state, sorts the whole array by the column's
 * property, hands one page to the repeater and the pager to the index control, and data-binds the
 * page. The defaults are the given default column, "ASC" and page 1. All column lookups go through
 * control IDs, so an ID with no matching header throws.
 */
using System;
using System.Web.UI;
using Belveren.Resourcing.UI.UserControls;
using Belveren.Platform.Util;
using Belveren.Platform.Util.Comparers;

namespace Belveren.Resourcing.UI.Helper
{
	public class ListViewHelper
	{
		private System.Web.UI.Page page;
	
		private ListPageIndex indexControl;
		private SortableColumnHeader[] columnHeaderControls;
		private SortableColumnHeader defaultSortColumn;

		private System.Web.UI.WebControls.Repeater repeater;
	
		private StateBag viewState;
		
		public ListViewHelper(System.Web.UI.Page page, ListPageIndex indexControl, SortableColumnHeader[] columnHeaderControls, SortableColumnHeader defaultSortColumn, System.Web.UI.WebControls.Repeater repeater, StateBag viewState)
		{
			this.page = page;
		
			this.indexControl = indexControl;
			this.columnHeaderControls = columnHeaderControls;
			this.defaultSortColumn = defaultSortColumn;

			this.repeater = repeater;
		
			this.viewState = viewState;
		}

		public void BindListingTable(Object[] dtoList)
		{
			PagingArrayList dtoPager = new PagingArrayList(dtoList);
			
			dtoPager.PageSize = indexControl.ItemsPerPage;

			// Any stored value other than exactly "ASC" sorts descending.
			PropertyComparerDirection compareDirection = 
				(CurrentSortDirection.Equals("ASC")) ? 
				PropertyComparerDirection.Ascending : 
				PropertyComparerDirection.Descending;

			// Every item is sorted before paging, so the pages follow one global order.
			dtoPager.Sort(new ReflectingPropertyComparer(currentSortColumn.PropertyToSort, compareDirection));

			repeater.DataSource = dtoPager.GetPage(CurrentPage);

			indexControl.DataSource = dtoPager;

			updateColumnHeaders();		

			// This binds the whole page, not just the repeater.
			page.DataBind();
		}

		public void ToggleSortOrder(string controlId)
		{
			CurrentSortColumnId = controlId;

			SortableColumnHeader sortColumn = currentSortColumn;

			foreach(SortableColumnHeader h in columnHeaderControls)
			{
				h.ShowSortIndicator = false;
			}

			string showDirection = sortColumn.SortDirection;

			// The new direction comes from the header control, not from view state. A header with
			// no direction yet, or with "ASC", becomes "DESC".
			if(showDirection == null || showDirection.Equals("ASC"))
			{
				showDirection = "DESC";
			}
			else
			{
				showDirection = "ASC";
			}

			sortColumn.SortDirection = showDirection;
			sortColumn.ShowSortIndicator = true;

			CurrentSortDirection = sortColumn.SortDirection;
		}

		private void updateColumnHeaders()
		{
			foreach(SortableColumnHeader h in columnHeaderControls)
			{
				if(h == currentSortColumn)
				{
					h.ShowSortIndicator = true;
				}
				else
				{
					h.ShowSortIndicator = false;
				}
			}
		}
		
		/// <summary>
		/// Matches the header whose control ID equals CurrentSortColumnId. If none matches, it
		/// throws ApplicationException.
		/// </summary>
		public SortableColumnHeader currentSortColumn
		{
			get
			{
				foreach(SortableColumnHeader h in columnHeaderControls)
				{
					if(h.ID == CurrentSortColumnId)
					{
						return h;
					}
				}
				throw new ApplicationException("Could not find SortableColumnHeader with Id: " + CurrentSortColumnId);
			}
		}

		public string CurrentSortColumnId
		{
			get
			{
				if(viewState["currentSortColumn"] == null)
				{
					return defaultSortColumn.ID;
				}
				return (string) viewState["currentSortColumn"];
			}
			set
			{
				viewState["currentSortColumn"] = value;
			}
		}
		
		public string CurrentSortDirection
		{
			get
			{
				if(viewState["currentSortDirection"] == null)
				{
					return "ASC";
				}
				return (string) viewState["currentSortDirection"];
			}
			set
			{
				viewState["currentSortDirection"] = value;
			}
		}

		public int CurrentPage
		{
			get
			{
			
				if(viewState["currentPage"] == null)
				{
					return 1;
				}
				return (int) viewState["currentPage"];
			}
			set
			{
				viewState["currentPage"] = value;
			}
		}
	}
}
