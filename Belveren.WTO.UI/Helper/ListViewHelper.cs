/*
 * Sorts and pages an array of DTOs for a repeater-based list and keeps the sort column, sort
 * direction and page in the supplied view state, so they persist across postbacks.
 * BindListingTable sorts the whole array by the current column through ReflectingPropertyComparer,
 * binds the repeater to the current page and the index control to the full list, then data-binds
 * the page. ToggleSortOrder changes only the direction and the header indicators, so the caller
 * sets CurrentSortColumn and then calls BindListingTable.
 */
using System;
using Belveren.Platform.Util;
using Belveren.Platform.Util.Comparers;
using Belveren.WTO.UI.UserControls;
using Belveren.WTO.Util;

namespace Belveren.WTO.UI.Helper
{
	using System.Web.UI;
	using System.Web.UI.WebControls;

	public class ListViewHelper
	{
		private System.Web.UI.Page page;
		private ListPageIndex indexControl;
		private SortableColumnHeader[] columnHeaderControls;	
		private Repeater repeater;
		private StateBag viewState;
		
		public ListViewHelper(Page page, ListPageIndex indexControl, SortableColumnHeader[] columnHeaderControls, Repeater repeater, StateBag viewState)
		{
			this.page = page;
			this.indexControl = indexControl;
			this.columnHeaderControls = columnHeaderControls;
			this.repeater = repeater;
			this.viewState = viewState;
		}

		public void BindListingTable(object[] dtoList)
		{
			PagingArrayList basicDtoList = new PagingArrayList(dtoList);
				
			// Any stored direction other than exactly "ASC" sorts descending.
			PropertyComparerDirection sortDirection = 
				(CurrentSortDirection.Equals("ASC")) ? PropertyComparerDirection.Ascending : PropertyComparerDirection.Descending;
				
			basicDtoList.Sort( new ReflectingPropertyComparer( CurrentSortColumn, sortDirection ) );

			repeater.DataSource = basicDtoList.GetPage(CurrentPage);
			indexControl.DataSource = basicDtoList;
			page.DataBind();
		}
		
		public void ToggleSortOrder(SortableColumnHeader control)
		{
			foreach (SortableColumnHeader h in columnHeaderControls)
			{
				h.ShowSortIndicator = false;
			}

			string newSortDirection = control.SortDirection;
			// A header with no direction yet, or one at "ASC", switches to "DESC"; anything else
			// goes to "ASC".
			if (newSortDirection == null || newSortDirection.Equals("ASC"))
			{
				newSortDirection = "DESC";
			}
			else
			{
				newSortDirection = "ASC";
			}

			control.SortDirection = newSortDirection;
			control.ShowSortIndicator = true;

			CurrentSortDirection = control.SortDirection;
		}

		public string DefaultSortColumn 
		{
			get
			{
				return defaultSortColumn;
			}
			set
			{
				defaultSortColumn = value;
			}
		}
		
		public string CurrentSortColumn
		{
			get
			{
				// Until a column is stored, DefaultSortColumn is used, so changing the default
				// affects only lists with no stored column.
				if (viewState["currentSortColumn"] == null)
				{
					return defaultSortColumn;
				}
				return (string)viewState["currentSortColumn"];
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
				if (viewState["currentSortDirection"] == null)
				{
					return "ASC";
				}
				return (string)viewState["currentSortDirection"];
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
				if (viewState["currentPage"] == null)
				{
					return 1;
				}
				return (int)viewState["currentPage"];
			}
			set 
			{
				viewState["currentPage"] = value;
			}
		}

		/// <summary>
		/// Used as the sort property name until a column is stored in view state.
		/// </summary>
		private string defaultSortColumn = "Name";
	}
}
