/*
 * Names the columns expected in imported employee data and groups them into three lists: fixed
 * per-employee columns, time-off-type detail columns and category columns. Each list is exposed
 * through a property that builds it on first read and caches it in a public static field. The
 * matching Get method rebuilds the list and overwrites that field on every call.
 */
using System.Collections;

namespace Belveren.Helper.WTODataGenerator
{
    public class ImportDataColumnName
    {
        public const string EntryNo = "EntryNo";
        public const string FirstName = "FirstName";
        public const string LastName = "LastName";
        public const string UserName = "UserName";
        public const string Password = "Password";
        /// <summary>
        /// The value contains a hyphen and so differs from the constant's own name; code that uses
        /// the literal, as EmailSendHelper does, must spell it "E-mail".
        /// </summary>
        public const string Email = "E-mail";
        public const string Supervisor = "Supervisor";
        public const string EmployeeType = "EmployeeType";
        public const string DateHired = "DateHired";
        public const string PermissionType = "PermissionType";
        public const string HoursPerDay = "HoursPerDay";
        public const string EmployeeId = "EmployeeId";
        public const string Enabled = "Enabled";
        public const string HolidayCalendar = "HolidayCalendar";
        public const string DaysOff = "DaysOff";
        public const string CostPerHour = "CostPerHour";
        public const string TimeOffType = "TimeOffType";
        public const string AsOfDate = "AsOfDate";
        public const string InitialBalance = "InitialBalance";
        public const string InitialBalanceType = "InitialBalanceType";
        public const string DefaultAccrue = "DefaultAccrue";
        public const string AccrueOn = "AccrueOn";
        public const string AccrueValue = "AccrueValue";
        public const string DefaultReset = "DefaultReset";
        public const string ResetOn = "ResetOn";
        public const string ResetValueType = "ResetValueType";
        public const string ResetValue = "ResetValue";
        public const string Category = "Category";
        public const string Groups = "Groups";
        /// <summary>
        /// Public cache fields: callers can read, replace or change these lists, and any change is
        /// seen by every later read of the matching property.
        /// </summary>
        public static ArrayList fixedColumns;
        public static ArrayList timeoffTypeColumns;
        public static ArrayList categoriesColumns;

      /// <summary>
      /// Returns the cached list if present; otherwise it builds the 16 fixed names in order, from
      /// EntryNo to CostPerHour.
      /// </summary>
      public static ArrayList FixedColumnNames
        {
            get
            {
                if (fixedColumns == null)
                {
                    fixedColumns = GetFixedColumnNames();
                }
                return fixedColumns;
            }
        }

      /// <summary>
      /// Same lazy pattern as FixedColumnNames, backed by timeoffTypeColumns.
      /// </summary>
      public static ArrayList TimeOffTypeDetailsColumnNames
      {
          get
          {
              if (timeoffTypeColumns == null)
              {
                  timeoffTypeColumns = GetTimeOffTypeDetailsColumnNames();
              }
              return timeoffTypeColumns;
          }
      }

      public static ArrayList CategoriesColumnNames
      {
          get
          {
              if (categoriesColumns == null)
              {
                  categoriesColumns = GetCategoriesColumnNames();
              }
              return categoriesColumns;
          }
      }

      /// <summary>
      /// Public and unconditional: calling it directly replaces categoriesColumns with a new
      /// two-entry list, so lists handed out earlier are no longer the cached one.
      /// </summary>
      public static ArrayList GetCategoriesColumnNames()
      {
          categoriesColumns = new ArrayList();
          categoriesColumns.Add(Category);
          categoriesColumns.Add(Groups);

          return categoriesColumns;
      }

      /// <summary>
      /// Builds the eleven time-off columns, from TimeOffType to ResetValue, and also stores them
      /// in the cache field, just as GetCategoriesColumnNames does.
      /// </summary>
      public static ArrayList GetTimeOffTypeDetailsColumnNames()
      {
          timeoffTypeColumns = new ArrayList();
          timeoffTypeColumns.Add(TimeOffType);
          timeoffTypeColumns.Add(AsOfDate);
          timeoffTypeColumns.Add(InitialBalance);
          timeoffTypeColumns.Add(InitialBalanceType);
          timeoffTypeColumns.Add(DefaultAccrue);
          timeoffTypeColumns.Add(AccrueOn);
          timeoffTypeColumns.Add(AccrueValue);
          timeoffTypeColumns.Add(DefaultReset);
          timeoffTypeColumns.Add(ResetOn);
          timeoffTypeColumns.Add(ResetValueType);
          timeoffTypeColumns.Add(ResetValue);
          return timeoffTypeColumns;
      }

      /// <summary>
      /// Private, so only FixedColumnNames reaches it; the list order follows the order of the
      /// constants above.
      /// </summary>
      private static ArrayList GetFixedColumnNames()
      {
          fixedColumns = new ArrayList();
          fixedColumns.Add(EntryNo);
          fixedColumns.Add(FirstName);
          fixedColumns.Add(LastName);
          fixedColumns.Add(UserName);
          fixedColumns.Add(Password);
          fixedColumns.Add(Email);
          fixedColumns.Add(Supervisor);
          fixedColumns.Add(EmployeeType);
          fixedColumns.Add(DateHired);
          fixedColumns.Add(PermissionType);
          fixedColumns.Add(HoursPerDay);
          fixedColumns.Add(EmployeeId);
          fixedColumns.Add(Enabled);
          fixedColumns.Add(HolidayCalendar);
          fixedColumns.Add(DaysOff);
          fixedColumns.Add(CostPerHour);

          return fixedColumns;
      }
    }
}
