/*
 * Holds a named holiday calendar, mapped to holiday_calendar, with its holidays. The holiday list
 * is read from HolidayCalendarRepository on first use, or starts empty for a calendar with IsNew
 * set, and is then cached. AddHoliday links each holiday to this calendar before adding it, and
 * Validate requires a non-blank name that no other calendar has.
 */
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Persistence;
using Gentle.Framework;

namespace Belveren.WTO.Model
{
	/// <summary>A calendar of holidays that employees are given.</summary>
	[TableName("holiday_calendar")]
	public class HolidayCalendar : DomainObject, IDomainCollectionsAccess
	{
		private string name = string.Empty;
		private bool enabled = true;
		private DomainCollection holidayList;

		[TableColumn("name", true)]
		public string Name { get { return name; } set { name = value; } }

		[TableColumn("enabled", true)]
		public bool Enabled { get { return enabled; } set { enabled = value; } }

		public bool IsCalendarNew { get; set; }

		public string SelectedHoliday { get; set; }

		public DomainCollection HolidayList
		{
			get
			{
				// The list is cached after the first read, so holidays added or removed here show
				// in Holidays and DomainCollections without a reload.
				if (holidayList == null)
					holidayList = IsNew ? new DomainCollection() : HolidayCalendarRepository.GetHolidays(this);
				return holidayList;
			}
		}

		public HolidayCalendarDetails[] Holidays
		{
			get { return (HolidayCalendarDetails[])HolidayList.ToArray(typeof(HolidayCalendarDetails)); }
		}

		public void AddHoliday(HolidayCalendarDetails holiday)
		{
			holiday.HolidayCalendar = this;
			HolidayList.Add(holiday);
		}

		public void RemoveHoliday(HolidayCalendarDetails holiday)
		{
			HolidayList.Remove(holiday.Identity);
		}

		public override DomainCollection[] DomainCollections
		{
			get { return new DomainCollection[] { HolidayList }; }
		}

		public override ValidationResult Validate()
		{
			return NameValidation.Validate(Name, this, HolidayCalendarRepository.FindByName(Name));
		}
	}
}
