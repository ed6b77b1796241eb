/*
 * Defines the CSV column names a category import expects, split into fixed columns that appear
 * once per row and group columns that repeat. The group names are base names: the row validator
 * appends a running number to each, such as Group1 or GroupEnabled2, to find every repeated set.
 * The properties build each list on first read and return that same instance afterwards, while the
 * Get methods build a new list on every call and also replace the cached one.
 */
using System.Collections;

namespace Belveren.WTO.DataImport.Categories
{
    public class ImportCategoryDataColumn
    {
        public const string EntryNo="EntryNo";
        public const string CategoryName = "Category";
        public const string CategoryDescription = "Description";
        public const string CategoryEnabled = "CategoryEnabled";
        public const string GroupName = "Group";
        public const string GroupDescription = "GroupDescription";
        public const string GroupEnabled = "GroupEnabled";
        public const string GroupEmployees = "Employees";
        public const string GroupShareTimeOffInfoIn = "ShareTimeOffInfoIn";
        public const string GroupShareTimeOffInfoAcross = "ShareTimeOffInfoAcross";
        public const string GroupShareTimeOffToGroups = "ShareTimeOffToGroups";

        /// <summary>
        /// Both caches stay null until first read and are replaced whenever the matching Get method
        /// runs.
        /// </summary>
        private static ArrayList categoryFixedColumns;
        private static ArrayList categoryVaryingColumns;

        /// <summary>
        /// Returns the shared cached list, so a caller that adds to or removes from it changes what
        /// every later caller sees.
        /// </summary>
        public static ArrayList CategoryFixedColumnNames
        {
            get
            {
                if (categoryFixedColumns == null)
                {
                    categoryFixedColumns = GetCategoryFixedColumnNames();
                }
                return categoryFixedColumns;
            }
        }


        public static ArrayList CategoryVaryingColumnNames
        {
            get
            {
                if (categoryVaryingColumns == null)
                {
                    categoryVaryingColumns = GetCategoryVaryingColumnNames();
                }
                return categoryVaryingColumns;
            }
        }


        /// <summary>
        /// Builds the four once-per-row names in order and stores the new list in the cache as well
        /// as returning it, so each call swaps out the instance earlier callers were given.
        /// </summary>
        public static ArrayList GetCategoryFixedColumnNames()
        {
            categoryFixedColumns = new ArrayList();
            
            categoryFixedColumns.Add(ImportCategoryDataColumn.EntryNo);
            categoryFixedColumns.Add(ImportCategoryDataColumn.CategoryName);
            categoryFixedColumns.Add(ImportCategoryDataColumn.CategoryDescription);
            categoryFixedColumns.Add(ImportCategoryDataColumn.CategoryEnabled);

            return categoryFixedColumns;
        }

        /// <summary>
        /// Base names only; ValidateGroupDetails appends 1, 2, 3 and so on, so the second group's
        /// flag column is GroupEnabled2.
        /// </summary>
        public static ArrayList GetCategoryVaryingColumnNames()
        {
            categoryVaryingColumns = new ArrayList();

            categoryVaryingColumns.Add(ImportCategoryDataColumn.GroupName);
            categoryVaryingColumns.Add(ImportCategoryDataColumn.GroupDescription);
            categoryVaryingColumns.Add(ImportCategoryDataColumn.GroupEnabled);
            categoryVaryingColumns.Add(ImportCategoryDataColumn.GroupEmployees);
            categoryVaryingColumns.Add(ImportCategoryDataColumn.GroupShareTimeOffInfoIn);
            categoryVaryingColumns.Add(ImportCategoryDataColumn.GroupShareTimeOffInfoAcross);
            categoryVaryingColumns.Add(ImportCategoryDataColumn.GroupShareTimeOffToGroups);

            return categoryVaryingColumns;
        }
    }
}
