/*
 * Checks the header row of an import file against an expected layout and collects every mismatch
 * into one ValidationResult. ValidateColumnName walks the names left to right. The leading
 * positions must equal the fixed names, ignoring case. After them, any column containing the first
 * time-off detail name or the first category name starts a numbered group. Each group goes to its
 * helper with the shared index passed by ref, so the helper consumes the whole group and the scan
 * resumes after it. Group numbers count up from 1 in order of appearance, and each name in a group
 * must carry that number as a suffix.
 */
using System;
using System.Collections;
using System.Web;

using Belveren.Platform.Util;
using Belveren.WTO.Globalization;

namespace Belveren.Helper.WTODataGenerator
{
    /// <summary>
    /// All members are static and share no state between calls.
    /// </summary>
    public class ValidateImportData
    {
        //Validates the columns for fixed fields, categories and time off type details
        public static ValidationResult ValidateColumnName(String[] columnNames)
        {
            ValidationResult validationResult = new ValidationResult();
            int timeOffTypeNumber = 0;
            int categoryNumber = 0;
            String columnName;

            //Check the last comma
            if (columnNames[columnNames.Length - 1].ToString().Equals(string.Empty))
            {
                validationResult.AddMessage("Please remove the last comma from the Column Names and attempt to import the file again.", ValidationResult.ErrorCode.FIELD_EMPTY);
                return validationResult;
            }
            // Validates all the columns
            for (int columnIndex = 0; columnIndex < columnNames.Length;)
            {

                //Validate Fixed Columns 
                if (columnIndex < ImportDataColumnName.FixedColumnNames.Count)
                {
                    // compare fixed column name and imported name, if not equal display error
                    if (!columnNames[columnIndex].ToString().ToLower().Equals(ImportDataColumnName.FixedColumnNames[columnIndex].ToString().ToLower()))
                    {
                        columnName = columnNames[columnIndex];
                        // Any name containing "Column" (case-sensitive match) is reported as
                        // "blank column" instead of its own text.
                        if (columnNames[columnIndex].ToString().IndexOf("Column") >= 0)
                        {
                            columnName = "blank column";
                        }
                        validationResult.AddMessage("Expected \"" + ImportDataColumnName.FixedColumnNames[columnIndex] + "\" instead of \"" + columnName + "\". ", ValidationResult.ErrorCode.FIELD_POSITION_INVALID);
                    }
                    columnIndex++;
                }// Validates time off type columns
                else if (columnNames[columnIndex].ToString().ToLower().IndexOf(ImportDataColumnName.TimeOffTypeDetailsColumnNames[0].ToString().ToLower()) >= 0)
                {
                    // Incremented before the call so the first group is numbered 1.
                    timeOffTypeNumber = timeOffTypeNumber + 1;
                    ValidationResult timeOffTypeValidation = ValidateTimeOffTypeDetails(columnNames, ref columnIndex, timeOffTypeNumber);
                    validationResult.AddMessages(timeOffTypeValidation);
                }// Validates category columns
                else if (columnNames[columnIndex].ToString().ToLower().IndexOf(ImportDataColumnName.CategoriesColumnNames[0].ToString().ToLower()) >= 0)
                {
                    categoryNumber = categoryNumber + 1;
                    // The time-off count is passed along because the helper uses it to work out a
                    // column's offset within its category group.
                    ValidationResult categoryValidation = ValidateCategoriesDetails(columnNames, ref columnIndex, categoryNumber, timeOffTypeNumber);
                    validationResult.AddMessages(categoryValidation);
                }
                else if (columnNames[columnIndex].ToString().Length > 0)
                {
                    validationResult.AddMessage("Expected \"" + ImportDataColumnName.TimeOffTypeDetailsColumnNames[0] + (timeOffTypeNumber + 1) + "\" or \"" + ImportDataColumnName.CategoriesColumnNames[0] + (categoryNumber + 1) + "\" instead of \"" + columnNames[columnIndex].ToString() + "\". ", ValidationResult.ErrorCode.FIELD_POSITION_INVALID);
                    break;
                }
                else
                    columnIndex++;
            }
            return validationResult;
        }

        //Validates the time off type columns
        public static ValidationResult ValidateTimeOffTypeDetails(String[] columnNames, ref int columnIndex, int timeOffTypeNumber)
        {
            ValidationResult timeOffTypeValidation = new ValidationResult();
            ArrayList columnList = new ArrayList();
            string columnName;
            int validIndex;
            int startIndex = columnIndex;
            // One column is consumed per expected detail name, in order; for group 2, each column
            // must equal that name with "2" appended, compared in lower case.
            foreach (string column in ImportDataColumnName.GetTimeOffTypeDetailsColumnNames())
            {
                // Past the end of the array no check is made, but the index still advances, which
                // ends the caller's loop.
                if ((columnIndex <= columnNames.Length - 1) && (columnNames[columnIndex].ToLower().ToString() != (column.ToLower() + timeOffTypeNumber.ToString())))
                {
                    columnName = columnNames[columnIndex].ToString();
                    // Same "blank column" substitution as in ValidateColumnName.
                    if (columnNames[columnIndex].ToString().IndexOf("Column") >= 0)
                    {
                        columnName = "blank column";
                    }
                    // The offset from the group's start selects the expected name, since the index
                    // moves one step per name.
                    validIndex = columnIndex - startIndex;
                    timeOffTypeValidation.AddMessage("Expected \"" + ImportDataColumnName.TimeOffTypeDetailsColumnNames[validIndex] + timeOffTypeNumber + "\" instead of \"" + columnName + "\". ", ValidationResult.ErrorCode.FIELD_POSITION_INVALID);
                }
                columnIndex = columnIndex + 1;
            }
            return timeOffTypeValidation;
        }

        //Validates the category columns data
        public static ValidationResult ValidateCategoriesDetails(String[] columnNames, ref int columnIndex, int categoryNumber, int timeOffTypeNumber)
        {
            ValidationResult categoryValidation = new ValidationResult();
            ArrayList columnList = new ArrayList();
            string columnName;
            int validIndex;
            foreach (string column in ImportDataColumnName.GetCategoriesColumnNames())
            {
                if ((columnIndex <= columnNames.Length - 1) && (columnNames[columnIndex].ToLower().ToString() != (column.ToLower() + categoryNumber.ToString())))
                {
                    // An empty header stays empty in the message instead of being shown as text.
                    columnName = string.Empty;
                    if (columnNames[columnIndex].ToString() != string.Empty)
                    {
                        columnName = columnNames[columnIndex].ToString();
                    }
                    if (columnNames[columnIndex].ToString().IndexOf("Column") >= 0)
                    {
                        columnName = "blank column";
                    }
                    // Unlike the time-off helper, the offset is rebuilt from group counts rather
                    // than from the group's start index.
                    validIndex = GetCategoriesIndexValue(columnIndex, timeOffTypeNumber, categoryNumber);
                    // Any offset of 2 or more is reported with the second category name.
                    if (validIndex >= 2)
                    {
                        validIndex = 1;
                    }
                    categoryValidation.AddMessage("Expected \"" + ImportDataColumnName.CategoriesColumnNames[validIndex] + categoryNumber + "\" instead of \"" + columnName + "\". ", ValidationResult.ErrorCode.FIELD_POSITION_INVALID);
                }
                columnIndex = columnIndex+1;
            }
            return categoryValidation;
        }

        //Get category indexvalue
        static int GetCategoriesIndexValue(int columnIndex, int timeOffTypeNumber, int categoryNumber)
        {
            int validIndex = 0;
            // With no time-off groups, earlier category groups are subtracted along with the fixed
            // columns: with 5 fixed and 2 category names, column 8 in category 2 gives 8 - (2 + 5)
            // = 1.
            if (timeOffTypeNumber == 0)
            {
                validIndex = (columnIndex - (((categoryNumber - 1) * ImportDataColumnName.CategoriesColumnNames.Count) + (ImportDataColumnName.FixedColumnNames.Count)));
            }
            else
            {
                // Here only time-off groups and fixed columns are subtracted, so later category
                // groups give larger offsets: with 5 fixed, 3 detail and 2 category names, one
                // time-off group and column 11 in category 2 give 11 - (3 + 5) = 3, which the
                // caller clamps to 1.
                validIndex = (columnIndex - ((timeOffTypeNumber * ImportDataColumnName.TimeOffTypeDetailsColumnNames.Count) + (ImportDataColumnName.FixedColumnNames.Count)));
            }
            return validIndex;
        }
    }
}
