#region using directives

using System.Collections;

#endregion

namespace Belveren.WTO.Security
{
	/// <summary>
	/// A set of actions, e.g. all the actions of a user or all the actions of a page.
	/// Null entries (names that MapActionString does not know) and duplicates are left out; an action brings the
	/// actions it includes.
	/// </summary>
	public class Actions : IEnumerable
	{
		/// <summary>
		/// The ArrayList keeps insertion order. Contains is a linear search that uses
		/// Action.Equals.
		/// </summary>
		private readonly ArrayList actions = new ArrayList();

		#region Constructors

		public Actions()
		{
		}

		public Actions(Action[] actions)
		{
			if (actions != null)
			{
				foreach (Action action in actions)
				{
					Add(action);
				}
			}
		}

		#endregion

		#region Methods

		public void Add(Action action)
		{
			// The check comes before the recursion, so each action is added once. Inclusion cycles
			// end, and included actions of included actions are added too.
			if (action != null && !actions.Contains(action))
			{
				actions.Add(action);
				foreach (Action included in action.IncludedActions)
				{
					Add(included);
				}
			}
		}

		public bool Contains(Action action)
		{
			// Null is never contained.
			return action != null && actions.Contains(action);
		}

		/// <summary>
		/// True if the given action is one of these actions.
		/// </summary>
		public bool IsInRole(Action action)
		{
			return Contains(action);
		}

		/// <summary>
		/// True if at least one of these actions is also in the given actions.
		/// </summary>
		public bool IsInAnyOfTheseRoles(Actions roles)
		{
			// Null or empty sets on either side give false.
			if (roles != null)
			{
				foreach (Action action in actions)
				{
					if (roles.Contains(action))
					{
						return true;
					}
				}
			}
			return false;
		}

		public IEnumerator GetEnumerator()
		{
			return actions.GetEnumerator();
		}

		#endregion
	}
}
