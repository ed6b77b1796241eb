/*
 * Tests the holiday-calendar pages. The administrator builds calendars with holidays and pages
 * through and deletes calendars, while an ordinary user views holidays by year. Each test signs in
 * afresh, and calendar names carry a random suffix. Forms are posted through BrowserForm, and
 * results are checked in the HTML, through the repository or by an SQL count.
 */
using System;
using Belveren.Tests.PageHost;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Xunit;

namespace Belveren.Tests
{
    // HolidayCalendarList.aspx, HolidayCalendar.aspx, AddHoliday.aspx, Holidays.aspx: the administrator keeps the holiday calendars, everyone views them.
    [Collection("WTO database")]
    public class AdminHolidayPageTests
    {
        private readonly WtoDatabase database;
        private readonly string name = "h" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public AdminHolidayPageTests(WtoDatabase database)
        {
            this.database = database;
        }

        [Fact]
        public void ACalendarWithAHolidayIsSaved_ButAHolidayNeedsTheCalendarsNameAndADescription()
        {
            PageHost.PageHost admin = database.SignedIn("admin", WtoDatabase.AdminPassword);
            PageResponse calendar = admin.Run("HolidayCalendar.aspx", null);
            // BtnAdd without a name is refused. With a name it moves on to AddHoliday.aspx, and
            // the calendar is first written by the later BtnSave on HolidayCalendar.aspx.
            Assert.Contains(AdminUserPageTests.Message("NameBeforAddingHoliday"), BrowserForm.Click(admin, "HolidayCalendar.aspx", calendar, "BtnAdd", "TbxName", "").Html);
            Assert.Equal("/AddHoliday.aspx", BrowserForm.Click(admin, "HolidayCalendar.aspx", calendar, "BtnAdd", "TbxName", name).Location);

            PageResponse holiday = admin.Run("AddHoliday.aspx", null);
            // A description of a single space counts as empty, and the message is formatted with
            // "Description".
            PageResponse refused = BrowserForm.Click(admin, "AddHoliday.aspx", holiday, "BtnSave", "TbxDescription", " ");
            Assert.Contains(string.Format(AdminUserPageTests.Message("holidayNameEmpty"), "Description"), refused.Html);
            // The date is posted both in the text box and in the popup calendar field.
            BrowserForm.Click(admin, "AddHoliday.aspx", holiday, "BtnSave", "HolidayDate$TbxDate", "07/05/2027", "HolidayDate$CalendarPopup1", "07/05/2027", "TbxDescription", "Founders Day");

            Assert.Equal("/HolidayCalendarList.aspx", BrowserForm.Click(admin, "HolidayCalendar.aspx", admin.Run("HolidayCalendar.aspx", null), "BtnSave").Location);
            // The stored date is '2027-07-05', so "07/05/2027" was read month first.
            Assert.Equal(1, database.Count("SELECT count(*) FROM holiday_calendar_details d JOIN holiday_calendar c ON c.id = d.holiday_calendar_id"
                + " WHERE c.name = '" + name + "' AND d.description = 'Founders Day' AND d.holiday_date = '2027-07-05'"));
        }

        [Fact]
        public void AddHolidayWithoutACalendar_ShowsTheList_AndItsCancelBackToTheCalendar_WhoseAddWithoutItGoesToTheList()
        {
            PageHost.PageHost admin = database.SignedIn("admin", WtoDatabase.AdminPassword);
            // With no calendar in progress, AddHoliday.aspx shows the calendar list instead of the
            // holiday form.
            Assert.Contains("RptHolidayCalendar", admin.Run("AddHoliday.aspx", null).Html);
            string canada = "HolidayCalendar.aspx?id=" + HolidayCalendarRepository.FindByName("Holidays for Canada").Identity;
            PageResponse calendar = admin.Run(canada, null);
            // Cancel on AddHoliday.aspx returns to the calendar opened just before, shown by its
            // name in the form.
            PageResponse back = BrowserForm.Click(admin, "AddHoliday.aspx", admin.Run("AddHoliday.aspx", null), "BtnCancel");
            Assert.Contains("value=\"Holidays for Canada\"", back.Html);

            admin.Run("HolidayCalendarList.aspx", null);
            // After the list page has been opened, BtnAdd posted from the earlier calendar page
            // redirects to the list rather than to AddHoliday.aspx.
            Assert.Equal("/HolidayCalendarList.aspx", BrowserForm.Click(admin, canada, calendar, "BtnAdd").Location);
        }

        [Fact]
        public void TheCalendarList_Pages_AndDeletesOnlyACalendarNotInUse()
        {
            // Ten extra enabled calendars named "0" plus the name plus a digit sort ahead of the
            // sample calendars, which pushes one sample calendar onto page two.
            for (int i = 0; i < 10; i++)
                HolidayCalendarRepository.SaveHolidayCalendar(new HolidayCalendar { Name = "0" + name + i, Enabled = true });
            PageHost.PageHost admin = database.SignedIn("admin", WtoDatabase.AdminPassword);
            PageResponse list = admin.Run("HolidayCalendarList.aspx", null);
            Assert.DoesNotContain(">Holidays for Australia<", list.Html);
            PageResponse second = BrowserForm.Post(admin, "HolidayCalendarList.aspx", list, "__EVENTTARGET", "listIndex$directToPage2", "__EVENTARGUMENT", "");
            Assert.Contains(">Holidays for Australia<", second.Html);

            // A calendar in use is refused with the UsedHolidayCalendar message, which is
            // formatted with its name. An unused test calendar is deleted from page one.
            PageResponse refused = BrowserForm.Click(admin, "HolidayCalendarList.aspx", second, BrowserForm.RowButton(second.Html, ">Holidays for United States<", "deleteButton"));
            Assert.Contains(string.Format(AdminUserPageTests.Message("UsedHolidayCalendar"), "Holidays for United States"), refused.Html);
            BrowserForm.Click(admin, "HolidayCalendarList.aspx", list, BrowserForm.RowButton(list.Html, ">0" + name + "9<", "deleteButton"));
            Assert.Null(HolidayCalendarRepository.FindByName("0" + name + "9"));
        }

        [Fact]
        public void TheHolidaysOfACalendarAndYear_AreShown_AndSortedByDescription()
        {
            PageHost.PageHost sam = database.SignedIn("sam", "password");
            PageResponse page = sam.Run("Holidays.aspx", null);
            // Choosing 2005 is posted as a postback from DdlYear. Before sorting, Christmas Day
            // comes after Independence Day, and sorting by description reverses the pair.
            page = BrowserForm.Post(sam, "Holidays.aspx", page, "__EVENTTARGET", "DdlYear", "__EVENTARGUMENT", "", "DdlYear", "2005");
            Assert.Contains("07/04/2005", page.Html);
            Assert.True(page.Html.IndexOf("Christmas Day") > page.Html.IndexOf("Independence Day"));
            page = BrowserForm.Post(sam, "Holidays.aspx", page, "__EVENTTARGET", "DescriptionSort$columnButton", "__EVENTARGUMENT", "");
            Assert.True(page.Html.IndexOf("Christmas Day") < page.Html.IndexOf("Independence Day"));
        }
    }
}
