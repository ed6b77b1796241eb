/*
 * Page_Load fills the labels and period lists on the first request and shows the type's latest
 * session record, in hours when the tracking type is 1. Changing a period list rebinds that
 * period's month and day lists with the first day chosen. BtnSave_Click builds a record from the
 * controls and validates it. It then replaces any session record of the same type and date, writes
 * the array back, and emits the script that submits the opener and closes the window.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Belveren.Platform.Util;
using Belveren.Platform.Web.Controls;
using Belveren.WTO.Globalization;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.UI.UserControls;
using Belveren.WTO.Util;

namespace Belveren.WTO.UI
{
	/// <summary>
	/// The window in which the user page sets an employee's time-off type: its effective date, allowed days (the
	/// initial balance, or blank), accrual and reset, in the employee's hours per day. It edits the type's records that
	/// the user page keeps in Session["EmployeeTOTs"], adding or changing the one of the effective date; on save it
	/// closes and posts the user page back, whose BindLatestAccruals shows the new values in the type's row.
	/// </summary>
	public class AssignEmployeeTimeOffType : BasePage
	{
		protected MessageArea MsgError;
		protected Label LblTimeOffName;
		protected Label LblEmployeeName;
		protected Label LblEffectiveDate;
		protected Label LblInitialBalance;
		protected Label LblInitialBalanceType;
		protected Label LblAccrual;
		protected Label LblAccrueOn;
		protected Label LblAccrueType;
		protected Label LblReset;
		protected Label LblResetOn;
		protected Label LblResetType;
		protected DatePicker AsOfDate;
		protected TextBox TbxAllowedDays;
		protected DropDownList DdlAccrue;
		protected DropDownList DdlAccrueFrequency;
		protected DropDownList DdlAccrueDay;
		protected TextBox TbxAccrueDuration;
		protected DropDownList DdlReset;
		protected DropDownList DdlResetFrequency;
		protected DropDownList DdlResetDay;
		protected DropDownList DdlResetType;
		protected TextBox TbxResetDuration;
		protected HtmlGenericControl spnAccrue;
		protected HtmlGenericControl spnReset;
		protected RiButton BtnSave;

		public static string URL()
		{
			return "AssignEmployeeTimeOffType.aspx";
		}

		public static string URL(string employeeId, string timeOffTypeId, string timeOffName, string employeeName,
			string effectiveDateId, string initialBalanceId, string accrualId, string resetId, string startDateId)
		{
			// Only the free-text values are URL-encoded; the control ids are appended as they are.
			return URL() + "?employeeId=" + HttpUtility.UrlEncode(employeeId) + "&timeOffTypeId=" + HttpUtility.UrlEncode(timeOffTypeId)
				+ "&timeOffName=" + HttpUtility.UrlEncode(timeOffName) + "&employeeName=" + HttpUtility.UrlEncode(employeeName)
				+ "&effectiveDateId=" + effectiveDateId + "&initialBalanceId=" + initialBalanceId + "&accrualId=" + accrualId
				+ "&resetId=" + resetId + "&startDateId=" + startDateId;
		}

		private string TimeOffTypeId
		{
			// Read from the query string on each use; every match against the session records goes
			// through it.
			get { return Request.QueryString["timeOffTypeId"]; }
		}

		/// <summary>The employee's hours per day as the user page holds them (openTOTWindow adds them), else the system's.</summary>
		private double HoursPerDay
		{
			get
			{
				double hours;
				// A missing, unparsable, zero or negative value such as "0" falls back to the
				// system's hours per day.
				if (double.TryParse(Request.QueryString["hoursPerDay"], out hours) && hours > 0)
					return hours;
				return SystemPreferencesRepository.GetCurrentPreferences().HoursPerDay;
			}
		}

		/// <summary>The employee's records of all types, as the user page keeps them.</summary>
		private EmployeeTimeOffType[] Records
		{
			// A missing session entry, or one of another type, gives an empty array, so the page
			// still opens with a blank record.
			get { return Session["EmployeeTOTs"] as EmployeeTimeOffType[] ?? new EmployeeTimeOffType[0]; }
		}

		protected override void OnInit(EventArgs e)
		{
			Load += new EventHandler(Page_Load);
			// Both lists of a period share one handler, so changing the period or the month
			// rebinds the same month and day lists.
			DdlAccrue.SelectedIndexChanged += new EventHandler(Accrual_Changed);
			DdlAccrueFrequency.SelectedIndexChanged += new EventHandler(Accrual_Changed);
			DdlReset.SelectedIndexChanged += new EventHandler(Reset_Changed);
			DdlResetFrequency.SelectedIndexChanged += new EventHandler(Reset_Changed);
			BtnSave.Click += new ImageClickEventHandler(BtnSave_Click);
			base.OnInit(e);
		}

		private void Page_Load(object sender, EventArgs e)
		{
			// Checked on every request, postbacks included, before any control is filled.
			if (GetForbiddenActions(Constants.ActionId.Employee).Contains(Constants.ActionItemId.NONE))
				Response.Redirect(Forbidden.URL());
			// On postback the controls keep their posted values; filling them again would add the
			// list items a second time and overwrite the user's edits.
			if (IsPostBack)
				return;
			GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
			LblTimeOffName.Text = HttpUtility.HtmlEncode(Request.QueryString["timeOffName"]);
			LblEmployeeName.Text = HttpUtility.HtmlEncode(Request.QueryString["employeeName"]);
			LblEffectiveDate.Text = globalizationHelper.GetUIString("LblEffectiveDate");
			LblInitialBalance.Text = globalizationHelper.GetUIString("LblInitialBalance");
			LblAccrual.Text = globalizationHelper.GetUIString("AccrualLabel");
			LblReset.Text = globalizationHelper.GetUIString("ResetLabel");
			LblAccrueOn.Text = LblResetOn.Text = globalizationHelper.GetUIString("LblAccrueOn");
			// One column label from the tracking type serves the balance, accrual and reset fields
			// alike.
			LblInitialBalanceType.Text = LblAccrueType.Text = LblResetType.Text =
				MyTimeOffStatusRepository.GetColumnNamesAsPerTrackingTypeForUserPage(globalizationHelper.GetUIString("LblAccrualDays"), TimeOffTrackingType);
			// Value "0" is the no-period choice that BindPeriod and ReadPeriod treat as none.
			DdlAccrue.Items.Add(new ListItem(globalizationHelper.GetUIString("NoAccrual"), "0"));
			DdlReset.Items.Add(new ListItem(globalizationHelper.GetUIString("NoReset"), "0"));
			foreach (AccuralAndResetPeriodType.PeriodType period in new AccuralAndResetPeriodType().AllPeriodType)
			{
				// Each period is listed by its enum name with its integer value, which BindPeriod
				// and ReadPeriod convert back.
				DdlAccrue.Items.Add(new ListItem(period.ToString(), ((int)period).ToString()));
				DdlReset.Items.Add(new ListItem(period.ToString(), ((int)period).ToString()));
			}

			// The record that the row shows: the one of the latest effective date (a blank one when the type has none).
			EmployeeTimeOffType shown = null;
			foreach (EmployeeTimeOffType record in Records)
				if (record.ExceptionTypeId == TimeOffTypeId && (shown == null || record.AllowedAsOf > shown.AllowedAsOf))
					shown = record;
			// A type with no record starts blank and dated at the application's minimum date.
			if (shown == null)
			{
				shown = new EmployeeTimeOffType();
				shown.IsAllowedDaysBlank = (int)Constants.TimeOffTypeValuesInIsAllowedBlank.NoDays;
				shown.AllowedAsOf = Constants.APP_MIN_DATE;
			}
			AsOfDate.DateFormat = UserDateFormat;
			// A record at the minimum date has no real effective date, so today is proposed
			// instead.
			AsOfDate.SelectedDate = shown.AllowedAsOf.Date > Constants.APP_MIN_DATE.Date ? shown.AllowedAsOf : DateTime.Today;
			// Allowed days are shown only for a record marked SetDays; otherwise the box stays
			// blank whatever AllowedDays holds.
			if (shown.IsAllowedDaysBlank == (int)Constants.TimeOffTypeValuesInIsAllowedBlank.SetDays)
				TbxAllowedDays.Text = Display(shown.AllowedDays);
			// The period list must be selected before BindPeriod, which reads its selected value.
			DdlAccrue.SelectedValue = shown.DefaultAccrueType.ToString();
			BindPeriod(DdlAccrue, DdlAccrueFrequency, DdlAccrueDay, spnAccrue, shown.AccrueYearlyMonth, shown.AccrueEffectiveDay);
			TbxAccrueDuration.Text = Display(shown.AccrueNumDays);
			DdlReset.SelectedValue = shown.DefaultResetType.ToString();
			BindPeriod(DdlReset, DdlResetFrequency, DdlResetDay, spnReset, shown.ResetYearlyMonth, shown.ResetEffectiveDay);
			TbxResetDuration.Text = Display(shown.ResetNumDays);
			// An unknown reset value type keeps the list's default selection, since setting a
			// missing value would throw.
			if (DdlResetType.Items.FindByValue(shown.ResetValueType.ToString()) != null)
				DdlResetType.SelectedValue = shown.ResetValueType.ToString();
		}

		private void Accrual_Changed(object sender, EventArgs e)
		{
			// Keeps the chosen month (position 2 gives month 3, rebound at position 2) and resets
			// the day to 1, which for a weekly period is position 1.
			BindPeriod(DdlAccrue, DdlAccrueFrequency, DdlAccrueDay, spnAccrue, DdlAccrueFrequency.SelectedIndex + 1, 1);
		}

		private void Reset_Changed(object sender, EventArgs e)
		{
			BindPeriod(DdlReset, DdlResetFrequency, DdlResetDay, spnReset, DdlResetFrequency.SelectedIndex + 1, 1);
		}

		private void BtnSave_Click(object sender, ImageClickEventArgs e)
		{
			EmployeeTimeOffType edited = new EmployeeTimeOffType();
			edited.ExceptionTypeId = TimeOffTypeId;
			// A default only: if the type already has records, the loop below copies their
			// IsAllowed.
			edited.IsAllowed = (int)Constants.TimeOffTypeValuesInIsAllowed.AllowedWithDays;
			edited.AllowedDaysType = (int)Constants.AllowedDaysType.SetTo;
			edited.AllowedAsOf = AsOfDate.SelectedDate.Date;
			edited.LastChangedOn = DateTime.Now;
			// A blank box records NoDays, and Days then returns 0 for AllowedDays.
			edited.IsAllowedDaysBlank = (int)(TbxAllowedDays.Text.Trim().Length == 0
				? Constants.TimeOffTypeValuesInIsAllowedBlank.NoDays : Constants.TimeOffTypeValuesInIsAllowedBlank.SetDays);
			edited.AllowedDays = Days(TbxAllowedDays);
			int type, month, day;
			ReadPeriod(DdlAccrue, DdlAccrueFrequency, DdlAccrueDay, out type, out month, out day);
			edited.DefaultAccrueType = type;
			edited.AccrueYearlyMonth = month;
			edited.AccrueEffectiveDay = day;
			// With no accrual period the duration box is ignored and 0 is stored; the reset fields
			// below follow the same rule.
			edited.AccrueNumDays = type == 0 ? 0 : Days(TbxAccrueDuration);
			ReadPeriod(DdlReset, DdlResetFrequency, DdlResetDay, out type, out month, out day);
			edited.DefaultResetType = type;
			edited.ResetYearlyMonth = month;
			edited.ResetEffectiveDay = day;
			edited.ResetNumDays = type == 0 ? 0 : Days(TbxResetDuration);
			// With no reset period the value type is fixed to Balance, whatever the list shows.
			edited.ResetValueType = type == 0 ? (int)Constants.ResetValueType.Balance : Convert.ToInt32(DdlResetType.SelectedValue);

			ValidationResult result = edited.Validate();
			// On failure all messages are shown, joined by <br>, and the session is left
			// unchanged.
			if (!result.IsValid)
			{
				MsgError.Text = result.AllMessagesAsString("<br>");
				return;
			}
			ArrayList records = new ArrayList();
			foreach (EmployeeTimeOffType record in Records)
			{
				if (record.ExceptionTypeId == TimeOffTypeId)
				{
					// The employee id and IsAllowed come from the type's existing records; with
					// none, the id stays unset and IsAllowed keeps the default above.
					edited.EmployeeId = record.EmployeeId;
					edited.IsAllowed = record.IsAllowed;
				}
				// Drops only this type's record at the same effective date, so saving that date
				// again replaces it while records of other dates stay.
				if (record.ExceptionTypeId != TimeOffTypeId || record.AllowedAsOf.Date != edited.AllowedAsOf)
					records.Add(record);
			}
			records.Add(edited);
			// The array is replaced as a whole, because Records may hand back a new empty array
			// that is not in the session.
			Session["EmployeeTOTs"] = (EmployeeTimeOffType[])records.ToArray(typeof(EmployeeTimeOffType));
			// Submitting the opener's first form posts it back so it reads the updated session;
			// the window then closes itself.
			ClientScript.RegisterStartupScript(GetType(), "CloseAndPostBackUserPage",
				"window.opener.document.forms[0].submit(); window.close();", true);
		}

		/// <summary>A number of days as the page shows it: in hours when time off is tracked in hours.</summary>
		private string Display(double days)
		{
			// The number goes as text with the tracking type and hours per day;
			// MyTimeOffStatusRepository does the conversion.
			return MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(Convert.ToString(days), TimeOffTrackingType, HoursPerDay, false);
		}

		/// <summary>The days that a text box holds (in hours when time off is tracked in hours); one that is no number is out of range, which the record's validation refuses.</summary>
		private double Days(TextBox box)
		{
			double value;
			if (box.Text.Trim().Length == 0)
				return 0;
			if (!double.TryParse(box.Text, out value))
				return double.MaxValue;
			// Example: with tracking type 1 and 8 hours per day, "12" gives 1.5 days; otherwise
			// "12" stays 12.
			return TimeOffTrackingType == 1 ? value / HoursPerDay : value;
		}

		/// <summary>Shows the month and day lists of the period chosen in the period list, with the month and day selected.</summary>
		private static void BindPeriod(DropDownList period, DropDownList month, DropDownList day, HtmlGenericControl span, int monthNumber, int dayNumber)
		{
			int type = Convert.ToInt32(period.SelectedValue);
			// Type 0 hides the whole span and leaves the month and day lists as they were.
			span.Visible = type > 0;
			if (type == 0)
				return;
			AccuralAndResetPeriodType periods = new AccuralAndResetPeriodType();
			// Only a yearly period shows the month list; the other periods pick a day from their
			// own collection entry.
			month.Visible = type == (int)AccuralAndResetPeriodType.PeriodType.Yearly;
			month.DataSource = periods.GetYearlyDaysCollection[3];
			month.DataBind();
			// Clamped to the list: a month number of 0 or less selects position 0, and one above
			// 12, such as 15, selects position 11.
			month.SelectedIndex = Math.Max(0, Math.Min(12, monthNumber) - 1);
			// A yearly period lists the days of the selected month; other periods use collection
			// entry type - 1, so the day list follows the period's integer value.
			day.DataSource = month.Visible ? periods.MonthDays(month.SelectedIndex + 1) : (ArrayList)periods.GetYearlyDaysCollection[type - 1];
			day.DataBind();
			// Week days are counted from 0 (Sunday), the days of the other periods from 1.
			int index = type == (int)AccuralAndResetPeriodType.PeriodType.Weekly ? dayNumber : dayNumber - 1;
			// A day beyond the list, such as 31 in a 30-item list (index 30), falls back to the
			// first item.
			day.SelectedIndex = index >= 0 && index < day.Items.Count ? index : 0;
		}

		private static void ReadPeriod(DropDownList period, DropDownList month, DropDownList day, out int type, out int monthNumber, out int dayNumber)
		{
			type = Convert.ToInt32(period.SelectedValue);
			// Reverses BindPeriod: the month is position + 1 for yearly periods and 0 otherwise.
			// Weekly days keep their 0-based position, other days add 1, and type 0 gives 0 for
			// both.
			monthNumber = type == (int)AccuralAndResetPeriodType.PeriodType.Yearly ? month.SelectedIndex + 1 : 0;
			dayNumber = type == 0 ? 0 : type == (int)AccuralAndResetPeriodType.PeriodType.Weekly ? day.SelectedIndex : day.SelectedIndex + 1;
		}
	}
}
