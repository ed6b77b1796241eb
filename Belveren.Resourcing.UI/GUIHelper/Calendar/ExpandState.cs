/*
 * Tracks which items in the calendar's left column are expanded or collapsed, keyed by identity
 * string, with one ExpandState per item. ExpandStateList builds one entry for each DomainObject
 * given, and then answers, flips or bulk-sets their states by id. The [Serializable] attribute on
 * both types lets the list be persisted between requests.
 */
using System;
using System.Collections;
using Belveren.Platform.Model;
using Belveren.Resourcing.UI.GUIHelper;

namespace Belveren.Resourcing.UI.GUIHelper.Calendar
{
	/// <summary>
	/// Maintains the state of a row in the left column of the calendar expanded or  collapsed
	/// </summary>
	[Serializable]
	public class ExpandState
	{
		private string id;				// corresponds to the Identity string of a DomainObject
		private bool   expanded;
		 
		public ExpandState(string id, bool expanded)
		{
			this.id = id;
			this.expanded = expanded;
		}

		public String Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public bool Expanded
		{
			get
			{
				return expanded;
			}
			set
			{
				expanded = value;
			}
		}

		public override string ToString()
		{
			return id;
		}

		public void Toggle()
		{
			expanded = !expanded;
		}
	}


	[Serializable]
	public class ExpandStateList
	{
		private ArrayList list = new ArrayList();
		/// <summary>
		/// Every entry starts expanded.
		/// </summary>
		private bool defaultExpandState = true;

		public ExpandStateList( CalendarBlockSet.ViewType viewType, DomainObject[] objectList )
		{
			foreach( DomainObject obj in objectList )
			{
				string id     = obj.Identity.ToString();
				ExpandState expandState = new ExpandState(id, defaultExpandState);
				list.Add(expandState);
			}
		}

		/// <summary>
		/// The search is linear and the first entry with a matching id wins. An unknown id throws
		/// ApplicationException, and so does Toggle.
		/// </summary>
		public bool IsExpanded( string id )
		{
			foreach( ExpandState expandState in list )
			{
				if(expandState.Id == id)
				{
					return expandState.Expanded;
				}
			}
			throw new ApplicationException("Expand state does not exist for item with id: " + id);
		}

		public bool IsCollapsed( string id )
		{
			return ! IsExpanded(id);
		}

		public void Toggle( string id )
		{
			foreach( ExpandState expandState in list )
			{
				if(expandState.Id == id)
				{
					expandState.Toggle();
					return;
				}
			}
			throw new ApplicationException("Expand state does not exist for item with id: " + id);
		}

		/// <summary>
		/// Passing false collapses every entry.
		/// </summary>
		public void ExpandAll( bool expand )
		{
			foreach( ExpandState expandState in list )
			{
				expandState.Expanded = expand;
			}
		}
	}
}
