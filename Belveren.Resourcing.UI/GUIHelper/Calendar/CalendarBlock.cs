/*
 * Lays out one page of resources or projects as calendar rows. Each entity's allocations in the
 * block set's date range are sorted, then placed first-fit into rows so that items in one row
 * never share a cell, unless the entity is collapsed, in which case all go into one row. In
 * resource view, the tentative project's assignments replace the resource's real assignments for
 * that project. Rows then get a RowState from their position in the entity's group and are
 * appended in order to calendarRows, which Length and the indexer expose.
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
	
	/// <summary>
	/// The block is filled entirely in its constructor; nothing changes its rows afterward.
	/// </summary>
	public class CalendarBlock
	{
// member fields

		private CalendarBlockSet blockSet;
		/// <summary>
		/// Rows for every entity on the page, in entity order, with each entity's rows kept
		/// consecutive.
		/// </summary>
		private ArrayList calendarRows = new ArrayList();

// constructor

		public CalendarBlock(CalendarBlockSet blockSet, IList objectList, ExpandStateList expandStates)
		{
			this.blockSet = blockSet;
			// i is the entity's position within this page and becomes the resourceIndex of every
			// row built for it.
			for (int i = 0; i < objectList.Count; ++i)
			{
				// within each ResourceBlock, organize the scheduled items
				// into CalendarRows that do not overlap
				if (blockSet.CalendarViewType == CalendarBlockSet.ViewType.Resource)
				{
					Resource resource = (Resource)objectList[i];
					
					IAllocation[] allocations = MergeTentativeWithReal( resource );

					// The sort order matters because placement is first-fit, so earlier items
					// claim the lower rows.
					Array.Sort(allocations, new TimeOffAndAssignments());

					this.AssignToRows(
						blockSet.CalendarViewType, resource.FullName, i,
						resource, allocations,
						expandStates, blockSet.DateRange
						);
				}
				else // blockSet.CalendarViewType == CalendarBlockSet.ViewType.Project
				{
					Project project= (Project)objectList[i];
					
					// Project view takes the project's own allocations with no tentative merging.
					IAllocation[] allocations = project.GetEnabledAllocationsInRange(blockSet.DateRange.StartDate, blockSet.DateRange.EndDate);

					// Sorting by ResourceDescription through reflection orders the project's items
					// by that property before placement.
					Array.Sort(allocations, new ReflectingPropertyComparer("ResourceDescription", PropertyComparerDirection.Ascending));
					
					this.AssignToRows(
						blockSet.CalendarViewType, project.Name, i,
						project, allocations,
						expandStates, blockSet.DateRange
						);
				}

			} // for each ScheduledItemsList
		}
		
		/// <summary>
		/// Returns the resource's allocations in range, with its assignments on the tentative
		/// project swapped for the tentative project's assignments to this resource, e.g.
		/// assignments on A and T (tentative) become A plus T's tentative ones.
		/// </summary>
		private IAllocation[] MergeTentativeWithReal( Resource resource )
		{
			IAllocation[] allocations
				= resource.GetEnabledAllocationsInRange(
					blockSet.DateRange.StartDate, blockSet.DateRange.EndDate );

			// With no tentative project, the real allocations are returned unchanged.
			if ( blockSet.TentativeProject == null ) { return allocations; }

			IAllocation[] tentativeAllocations
				= blockSet.TentativeProject.GetEnabledAllocationsInRange(
					blockSet.DateRange.StartDate, blockSet.DateRange.EndDate );

				// Works on a copy so that removals do not disturb the array being enumerated.
				ArrayList mergedList = new ArrayList( allocations );

			foreach ( IAllocation allocation in allocations )
			{
				if (allocation is ResourceAssignment)
				{
					ResourceAssignment resourceAssignment = (ResourceAssignment)allocation;
					// Projects are matched by the string form of their identity.
					if( resourceAssignment.Project.Identity.ToString() == blockSet.TentativeProject.Identity.ToString() )
					{
						mergedList.Remove( resourceAssignment );
					}
				}
			}

			// Keeps only tentative entries for this resource, and expects each tentative
			// allocation to be a ResourceAssignment.
			foreach(IAllocation allocation in tentativeAllocations)
			{
				ResourceAssignment resourceAssignment = (ResourceAssignment)allocation;

				if ( resourceAssignment.Resource.Identity.ToString() == resource.Identity.ToString() )
				{
					mergedList.Add( resourceAssignment );
				}
			}

			return (IAllocation[])mergedList.ToArray(typeof(IAllocation));
		}
		
		public int Length
		{
			get
			{
				return this.calendarRows.Count;
			}
		}
		
		public CalendarRow this[int index]
		{
			get
			{
				return (CalendarRow) this.calendarRows[index];
			}
		}

		public DateRange DateRange
		{
			get { return this.blockSet.DateRange; }
		}
		
		/// <summary>
		/// Builds all rows for one entity, places its allocations into them, sets each row's
		/// RowState and appends them to calendarRows.
		/// </summary>
		private void AssignToRows(
			CalendarBlockSet.ViewType viewType, string rowHeader, int resourceIndex,
			DomainObject resourceOrProject, IAllocation[] allocations,
			ExpandStateList expandStates, DateRange dateRange)
		{
			string persistenceKey = resourceOrProject.Identity.ToString();

			// Collapsing applies only with more than one allocation, so a collapsed entity with a
			// single allocation is shown with RowState None.
			bool collapseItemsToSingleRow
				= expandStates.IsCollapsed(persistenceKey) && allocations.Length > 1;
			
			// create a new CalendarRow to hold the items
			// this is where we will add items which don't
			// overlap anything which has already been placed
			ArrayList rows = new ArrayList();
			// The first row is made up front, so an entity with no allocations still gets exactly
			// one empty row.
			CalendarRow row = new CalendarRow(dateRange, persistenceKey, resourceIndex, rowHeader);
			
			rows.Add(row);

			if (viewType == CalendarBlockSet.ViewType.Project)
			{
				PaintProjectIntoRow(resourceOrProject as Project, row);
			}

			for (int i = 0; i < allocations.Length; ++i)
			{
				IAllocation item = allocations[i];
				bool failedToAssign = true;
				int rowIndex = 0;				
				// Walks rows from the top until one accepts the item; a true result means the
				// current row rejected it.
				while(failedToAssign)
				{
					// try to add the appointment to the first Row that will accept it					
					if (rowIndex >= rows.Count)
					{
						// When every existing row has rejected the item, a fresh row is appended
						// and tried next.
						rows.Add( new CalendarRow(dateRange, persistenceKey, resourceIndex, rowHeader) );
					}
					
					row = (CalendarRow) rows[rowIndex];

					failedToAssign = TryToAssignAllocationToRow(item, collapseItemsToSingleRow, row, viewType);

					// Every row an item is tried in is painted, so new rows also show the
					// project's span; repainting only sets flags to true again.
					if (viewType == CalendarBlockSet.ViewType.Project)
					{
						PaintProjectIntoRow(resourceOrProject as Project, row);
					}

					++rowIndex;
				}
			}

			// Tags rows by position: with three rows they become Expanded, MiddleItem, LastItem; a
			// lone row becomes Collapsed or None.
			for (int j = 0; j < rows.Count; ++j)
			{
				row = (CalendarRow) rows[j];

				if (j == 0)
				{ // first row
					if (rows.Count == 1)
					{
						// only one row
						if (collapseItemsToSingleRow)
							row.RowState = RowState.Collapsed;
						else
							row.RowState = RowState.None;
					}
					else
						row.RowState = RowState.Expanded;
				}
				else if (j == rows.Count - 1)
				{
					row.RowState = RowState.LastItem;
				}
				else
				{
					row.RowState = RowState.MiddleItem;
				}
				
				// add each generated CalendarRow to the ArrayList
				this.calendarRows.Add(row);
			}
		}

		/// <summary>
		/// Marks the cells between the project's start and end indexes as inside the project's time
		/// span, but only when that span overlaps the date range.
		/// </summary>
		private void PaintProjectIntoRow(Project project, CalendarRow row)
		{
			if (this.blockSet.DateRange.RangeHasOverlap(project.StartTime, project.EndTime))
			{
				int startIndex = this.blockSet.DateRange.DateToIndex(project.StartTime);
				int endIndex = this.blockSet.DateRange.DateToIndex(project.EndTime);

				for (int i = startIndex; i <= endIndex; ++i)
				{
					row[i].InProjectTimeSpan = true;
				}
			}
		}

		/// <summary>
		/// Returns true when the caller should try the next row, and false when the item is placed
		/// or deliberately dropped.
		/// </summary>
		private bool TryToAssignAllocationToRow(IAllocation allocation, bool collapseToSingleRow, CalendarRow row, CalendarBlockSet.ViewType viewType)
		{
			const bool retryRowOrCreateAnotherRow = true;
			const bool doneAssigningToRows = false;

			bool result = retryRowOrCreateAnotherRow;

			// Items outside the viewable range are dropped and reported as done, so no extra rows
			// are created for them.
			if (! this.blockSet.DateRange.RangeIsViewable(allocation.StartTime, allocation.EndTime))
			{
				// since the item is out of range, we didn't fail to assign it.  we just don't want it anywhere
				return doneAssigningToRows;
			}
			else
			{
				// get array indexes
				int indexStart = this.blockSet.DateRange.DateToIndex(allocation.StartTime);
				int indexEnd = this.blockSet.DateRange.DateToIndex(allocation.EndTime);

				// When collapsed, the fit check is skipped and every item stacks into the first
				// row tried.
				if (collapseToSingleRow || canFitInRow(row, indexStart, indexEnd))
				{
					// assign the ScheduledItem to any applicable timeslots
					for (int i = indexStart; i <= indexEnd; ++i)
					{
						if (viewType == CalendarBlockSet.ViewType.Resource)
						{
							if (allocation is ResourceAssignment)
							{
								ResourceAssignment resourceAssignment = (ResourceAssignment)allocation;
								// For example, 50 percent on project "Alpha" gives "50% - Alpha".
								string itemText = resourceAssignment.PercentAllocated + "% - " + resourceAssignment.Project.Name;
								string persistenceKey = resourceAssignment.Project.Identity.ToString();
								DateTime itemDate = resourceAssignment.StartTime;

								bool isTentative = false;
								// Flags items from the tentative project so they can be shown
								// apart from real bookings.
								if ( blockSet.TentativeProject != null && ( resourceAssignment.Project.Identity.ToString() == blockSet.TentativeProject.Identity.ToString() ) )
								{
									isTentative = true;
								}

								row[i].AddItem( new CalendarCellItem(itemText, itemDate, persistenceKey, isTentative) );
							}
							else if (allocation is TimeOffBooking)
							{
								string itemText = ((TimeOffBooking)allocation).TimeOff.Name;
								DateTime itemDate = ((TimeOffBooking)allocation).StartTime;
								row[i].AddItem( new CalendarCellItem(itemText, itemDate) );
								// Time off also marks each covered cell as unavailable.
								row[i].IsUnavailable = true;
							}
						}
						else // ViewType.Project
						{
							if (allocation is ResourceAssignment)
							{
								ResourceAssignment resourceAssignment = (ResourceAssignment)allocation;
								string itemText = resourceAssignment.Resource.FullName;
								string persistenceKey = resourceAssignment.Resource.Identity.ToString();
								DateTime itemDate = resourceAssignment.StartTime;
								row[i].AddItem( new CalendarCellItem(itemText, itemDate, persistenceKey, false) );
							}
							else if (allocation is ResourcePlaceholder)
							{
								ResourcePlaceholder resourcePlaceholder = (ResourcePlaceholder)allocation;
								string itemText = resourcePlaceholder.ResourceDescription;
								DateTime itemDate = resourcePlaceholder.StartTime;
								row[i].AddItem( new CalendarCellItem(itemText, itemDate) );
								// Placeholder cells are flagged so they can be told apart from
								// named resources.
								row[i].IsPlaceholder = true;
							}
						}
						
						// At least one cell was processed, so the item counts as placed even if
						// its type added nothing.
						result = doneAssigningToRows;
					}
				}
				else // didn't fit the row
				{
					return retryRowOrCreateAnotherRow;
				}
				return result;
			}
		}

		/// <summary>
		/// A row accepts a span only if every cell from startIndex to endIndex, inclusive, is
		/// empty.
		/// </summary>
		private bool canFitInRow(CalendarRow row, int startIndex, int endIndex)
		{
			for (int i = startIndex; i <= endIndex; ++i)
			{
				if (row[i].HasItems)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Sorts the caller's array in place by start time, then checks only neighbouring pairs,
		/// which is enough once the array is sorted.
		/// </summary>
		private bool HasOverlaps(IAllocation[] allocations)
		{
			Array.Sort(allocations, new AllocationByStartDateComparer());
			for (int i = 0; i < allocations.Length - 1; ++i)
			{
				if (this.SortedAllocationsHaveOverlap(allocations[i], allocations[i + 1]))
				{
					return true;
				}
			}
			return false;
		}

		private bool SortedAllocationsHaveOverlap(IAllocation allocation1, IAllocation allocation2)
		{
			// The check is inclusive, so an item starting exactly when the previous one ends
			// counts as overlapping.
			if (allocation2.StartTime <= allocation1.EndTime)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Orders allocations by ascending StartTime.
		/// </summary>
		class AllocationByStartDateComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				DateTime begin = ((IAllocation)x).StartTime;
				DateTime end = ((IAllocation)y).StartTime;
				return begin.CompareTo(end);
			}
		}
	}
}
