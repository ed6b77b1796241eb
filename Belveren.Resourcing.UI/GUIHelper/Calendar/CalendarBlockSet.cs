/*
 * Builds the calendar's pages. Initialize loads either the bookable resources or the enabled
 * projects, or only the one named by SingleItemId, and sorts them by name. It then splits them
 * into pages of ItemsPerPage and builds a CalendarBlock for each page. ItemsPerPage, SingleItemId
 * and TentativeProject must be set before Initialize, because Create and the CalendarBlock
 * constructor read them. Each block keeps a reference back to this set for the date range, view
 * type and tentative project.
 */
namespace Belveren.Resourcing.UI.GUIHelper.Calendar
{
	using System;
	using System.Collections;
	using Belveren.Platform.Model;
	using Belveren.Platform.Util;
	using Belveren.Platform.Util.Comparers;
	using Belveren.Resourcing.Model;
	using Belveren.Resourcing.Persistence;
	using Belveren.Resourcing.Util.Comparers;
	
	public class CalendarBlockSet
	{
// subtypes
		
		public enum ViewType {Resource, Project};
		
// member fields
		
		private DateRange dateRange;
		private ExpandStateList expandStates;
		private Project tentativeProject;
		private ViewType viewType;
		private int itemsPerPage;
		private string singleItemId;
 		/// <summary>
 		/// Initialize appends to this list without clearing it, so calling it twice adds a second
 		/// set of blocks.
 		/// </summary>
 		private ArrayList calendarBlocks = new ArrayList();

// constructor
		
		public CalendarBlockSet(ViewType viewType, DateRange dateRange, ExpandStateList expandStates)
		{
			this.viewType = viewType;
			this.dateRange = dateRange;
			this.expandStates = expandStates;
		}
		
// methods and properties

		public void Initialize()
		{
			if ( viewType == ViewType.Resource )
			{
				Resource[] resources;
				if (singleItemId != null)
				{
					// A single id yields a one-element array, so the view shows one entity in one
					// block.
					resources = new Resource[1] { ResourceRepository.FindById(singleItemId) };
				}
				else
				{
					resources = ResourceRepository.FindAllBookable();
				}
				Array.Sort(resources, new ResourceByName());
				this.Create(viewType, resources, itemsPerPage);
			}
			else
			{
				Project[] projects;
				if (singleItemId != null)
				{
					projects = new Project[1] { ProjectRepository.FindById(singleItemId) };
				}
				else
				{
					projects = ProjectRepository.FindAllEnabled();
				}
				Array.Sort(projects, new ReflectingPropertyComparer("Name", PropertyComparerDirection.Ascending));
				this.Create(this.viewType, projects, itemsPerPage);
			}
		}

		public int Length
		{
			get { return this.calendarBlocks.Count; }
		}
		
		public CalendarBlock this[int index]
		{
			get {return (CalendarBlock)this.calendarBlocks[index];}
		}

		public CalendarBlock[] CalendarBlocks
		{
			// Each call returns a new array copied from the list.
			get {return (CalendarBlock[])this.calendarBlocks.ToArray(typeof(CalendarBlock));}
		}

		public ExpandStateList ExpandStates
		{
			get {return this.expandStates;}
		}

		public DateRange DateRange
		{
			get {return this.dateRange;}
		}

		public ViewType CalendarViewType
		{
			get {return this.viewType;}
		}

		public Project TentativeProject
		{
			get {return this.tentativeProject;}
			set {this.tentativeProject = value;}
		}

		public int ItemsPerPage
		{
			get { return itemsPerPage; }
			set { itemsPerPage = value; }
		}

		public string SingleItemId
		{
			get { return singleItemId; }
			set { singleItemId = value; }
		}

		private void Create(ViewType viewType, DomainObject[] collection, int itemsPerPage)
		{
			// If no expand states were passed in, they are built from the full loaded collection.
			if (this.expandStates == null)
			{
				this.expandStates = new ExpandStateList(viewType, collection);
			}			
			
			PagingArrayList paginator = new PagingArrayList(collection);
			// An ItemsPerPage of zero means no paging: the whole collection fits in one page.
			paginator.PageSize = itemsPerPage == 0 ? Int32.MaxValue : itemsPerPage;
				for (int i = 0; i < paginator.PageCount; i++)
				{
				// GetPage is called with i+1, so pages are numbered from one.
				this.calendarBlocks.Add(
					new CalendarBlock(this, paginator.GetPage(i+1), expandStates) );
			}
		}
	}
}
