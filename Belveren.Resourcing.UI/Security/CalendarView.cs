/*
 * Decides whether a calendar page may be shown, choosing the required action by which of the three
 * calendar modes the caller asks for.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.UI.Security {

	public class CalendarView {

		public enum Mode {
			MyCalendarView,
			OtherResourceCalendarView,
			AllResourceCalendarView
		}

		/// <summary>
		/// Both the all-resource and the other-resource modes need AllResourceCalendar; only the
		/// user's own calendar mode checks MyCalendar, and any other case returns false.
		/// </summary>
		public static bool CanVisitPage(Mode m, Actions actions) {
			if ((m == Mode.AllResourceCalendarView) && actions.IsInRole(Action.AllResourceCalendar)) {
				return true;
			}

			if ((m == Mode.OtherResourceCalendarView) && actions.IsInRole(Action.AllResourceCalendar)) {
				return true;
			}

			if ((m == Mode.MyCalendarView) && actions.IsInRole(Action.MyCalendar)) {
				return true;
			}

			return false;
		}
	}
}
