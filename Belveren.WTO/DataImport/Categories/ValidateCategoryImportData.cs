/*
 * Validates and imports category rows from a CSV-backed DataTable, turning each row into a group
 * set with numbered groups, employee memberships, cross-group viewing links and permission
 * associations. ProcessCategoryData drives the run. Rows whose Category value appears more than
 * once go straight to the invalid CSV. Other rows pass through ProcessCategoryRecord, which
 * validates the row and then calls InsertCategory or UpdateCategory depending on whether a group
 * set of that name already exists. The importLog and invalidCSVCreator state is shared by all
 * these steps, so messages written during an insert or update are later scanned to choose the
 * success wording and the summary counts. The static ValidateColumnName and ValidateGroupDetails
 * check the header row on their own, walking the fixed columns and then the repeated per-group
 * blocks.
 */
using System;
using System.Data;
using System.Collections;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.Platform.Util;
using Belveren.WTO.Util;
using Belveren.WTO.Security;
using Action = Belveren.WTO.Security.Action;

namespace Belveren.WTO.DataImport.Categories
{
    /// <summary>
    /// Builds on ImportBase; importLog, invalidCSVCreator, UserID, WriteLog and AddSummary are used
    /// here but not declared in this class.
    /// </summary>
    public class ValidateCategoryImportData : ImportBase
    {
        /// <summary>
        /// Marker substrings searched for in importLog messages. A match counts only when IndexOf
        /// returns a position greater than 0, so a message that begins with a marker is not treated
        /// as a match.
        /// </summary>
        string IMPORT_SUCCESS = "Successfully Imported";
        string UPDATE_SUCCESS = "Successfully Updated";
        string FAILED = "Failed:";

        #region Constructor
        public ValidateCategoryImportData()
		{
        }
        #endregion

        /// <summary>
        /// Duplicates are checked against the whole table before a row is processed, so every copy
        /// of a repeated name is rejected, not just the later ones. The returned DataLog is the
        /// same importLog instance that the record methods append to.
        /// </summary>
        public DataLog ProcessCategoryData(DataTable categoryTable)
        {
            string categoryName = string.Empty;
            foreach (DataRow dataRow in categoryTable.Rows)
            {
                categoryName = GetNameForCategory(dataRow);
                if (IsDuplicate(categoryName, categoryTable))
                {
                    this.invalidCSVCreator.AddRow(dataRow);
                }
                else
                {
                    ProcessCategoryRecord(dataRow);
                }
            }

            // Logic to add summary for Category.
            foreach (string message in this.importLog)
            {
                // AddSummary is called once per log message. Every branch reports table rows minus
                // invalid-CSV rows as the succeeded count, except a failure message on a one-row
                // table, which reports 0 of 1. Example: 10 rows with 2 in the invalid CSV gives 8
                // of 10.
                if (message.IndexOf(IMPORT_SUCCESS) > 0 || message.IndexOf(UPDATE_SUCCESS) > 0)
                {
                    this.AddSummary((categoryTable.Rows.Count) - (this.invalidCSVCreator.GetRecordCount),
                        categoryTable.Rows.Count, "Categories");
                }
                else
                {
                    if (message.IndexOf(FAILED) > 0)
                    {
                        if (categoryTable.Rows.Count.Equals(1))
                        {
                            this.AddSummary(0, categoryTable.Rows.Count, "Categories");
                            continue;
                        }
                        else
                        {
                            this.AddSummary((categoryTable.Rows.Count) - (this.invalidCSVCreator.GetRecordCount),
                                categoryTable.Rows.Count, "Categories");
                        }
                    }
                    else
                    {
                        this.AddSummary((categoryTable.Rows.Count) - (this.invalidCSVCreator.GetRecordCount),
                            categoryTable.Rows.Count, "Categories");
                    }
                }
            }

            // Create invalid CSV file.
            this.invalidCSVCreator.CreateCSV();
            return importLog;
        }

        /// <summary>
        /// Reads the raw Category cell without trimming, so the duplicate check compares untrimmed
        /// names.
        /// </summary>
        private string GetNameForCategory(DataRow itemToProcess)
        {
            return itemToProcess["Category"].ToString();
        }

        private DataLog ProcessCategoryRecord(DataRow categoryData)
        {
            string logMsg = string.Empty;
            // The trimmed name is used for the existence lookup, for the log keys and for matching
            // failure messages below.
            string categoryName = categoryData["Category"].ToString().Trim();

            ValidationResult result = new ValidationResult();
            // The freshly constructed result is replaced by the column validator's result; only a
            // valid row reaches the database.
            result = ValidateCategoryColumnData.ValidateData(categoryData);
            if (result.IsValid)
            {
                // Existence is decided by group-set name, so a row whose name matches an existing
                // category replaces that category's groups rather than adding a new category.
                if (this.IsNewEntry(categoryName))
                {
                    this.InsertCategory(categoryData);
                    // An empty log means the insert produced no messages, so it counts as a
                    // success. Otherwise every message in the log, including those from earlier
                    // rows, is scanned. Any message without a Failed: marker after position 0 sets
                    // the success text. Any failure message that mentions this category name sends
                    // the row to the invalid CSV, once per such message. If every message is a
                    // failure, logMsg stays empty.
                    if (this.importLog.LogCount.Equals(0))
                    {
                        logMsg = "Import Success:  '" + categoryName + "' Successfully Imported.";
                    }
                    else
                    {
                        foreach (string message in this.importLog)
                        {
                            if (message.IndexOf(FAILED) <= 0)
                            {
                                logMsg = "Import Success:  '" + categoryName + "' Successfully Imported.";
                            }
                            else if (message.IndexOf(categoryName) > 0)
                            {
                                this.invalidCSVCreator.AddRow(categoryData);
                            }
                        }
                    } 
                }
                else
                {
                    // Same message handling as the insert branch, with Updated wording.
                    this.UpdateCategory(categoryData);
                    if (this.importLog.LogCount.Equals(0))
                    {
                        logMsg = "Import Success:  '" + categoryName + "' Successfully Updated.";
                    }
                    else
                    {
                        foreach (string message in this.importLog)
                        {
                            if (message.IndexOf(FAILED) <= 0)
                            {
                                logMsg = "Import Success:  '" + categoryName + "' Successfully Updated.";
                            }
                            else if (message.IndexOf(categoryName) > 0)
                            {
                                this.invalidCSVCreator.AddRow(categoryData);
                            }
                        }
                    }
                }
                // One entry is logged per valid row, keyed by the trimmed name, even when logMsg
                // is still empty.
                this.importLog.AddLog(categoryName, logMsg);
            }
            else
            {
                // Invalid rows never reach the database; all validation messages are joined with
                // newlines into a single log entry.
                this.invalidCSVCreator.AddRow(categoryData);
                this.importLog.AddLog(categoryName, result.AllMessagesAsString(Environment.NewLine));
            }
            return importLog;
        }

        /// <summary>
        /// Get the input(Y/N) and return the value(true/false).
        /// </summary>
        /// <param name="enabled"></param>
        /// <returns></returns>
        private bool GetBoolValue(string enabled)
        {
            // Case-insensitive: Y, y, YES and Yes give true, while N, blank or any other text give
            // false. A DBNull cell arrives here as an empty string through ToString, so it becomes
            // false.
            if (enabled.ToLower().Equals("y") || enabled.ToLower().Equals("yes"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Check weatherthe item already exist in the database
        /// </summary>
        /// <param name="categoryName"></param>
        /// <returns></returns>
        private bool IsNewEntry(string categoryName)
        {
            // The name is trimmed again here, so callers passing untrimmed text still match; a
            // null result means no group set has this name.
            GroupSet groupSet = GroupSetRepository.FindByName(categoryName.Trim());
            if (groupSet != null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Check wether the Category is already exist in csv file.
        /// </summary>
        /// <param name="categoryName"></param>
        /// <param name="categoryTable"></param>
        /// <returns></returns>
        private bool IsDuplicate(string categoryName, DataTable categoryTable)
        {
            // Single quotes are doubled because DataTable.Select parses the filter as an
            // expression with quoted string literals; for example O'Neil becomes O''Neil. The row
            // being checked matches itself, so more than one match means the name repeats. The
            // escaped form is also the text written to the log.
            categoryName = categoryName.Replace("'", "''");
            DataRow[] filteredData = categoryTable.Select("Category = '" + categoryName + "'");
            if (filteredData.Length > 1)
            {
                this.WriteLog(categoryName, "Duplicate Category Name \"" + categoryName + "\" found in the CSV file. ");
                return true;
            }
            else
            {
                return false;
            }
        }

        private Employee GetEmployeeFromUserName(string userName)
        {
            // Returns whatever the repository finds, or null when no employee has this user name.
            Employee employee = EmployeeRepository.FindByUserName(userName);
            if (employee != null)
                return employee;
            else
                return null;
        }

        private bool IsValidUser(string userName, User[] userList)
        {
            bool isValidUser = false;
            // Compares user names case-insensitively against the list loaded once per insert or
            // update; an empty list yields false.
            foreach (User user in userList)
            {
                if (user.UserName.ToLower().Equals(userName.ToLower().ToString()))
                {
                    isValidUser = true;
                    break;
                }
                else
                {
                    isValidUser = false;
                }
            }
            return isValidUser;
        }
        public static bool ValidCategoryAndGroup(string categoryNametoGroups, string groupNametoGroups)
        {
            // The category name is passed to the lookup as is, with no trimming or case folding.
            // The group name is then matched case-insensitively among that set's groups, and a
            // missing set gives false.
            GroupSet groupSet = GroupSetRepository.FindByName(categoryNametoGroups);
            bool isValidCategoryAndGroup = false;
            if (groupSet != null)
            {
                foreach (Group group in groupSet.Groups)
                {
                    if (group.Name.ToLower().Equals(groupNametoGroups.ToLower()))
                    {
                        isValidCategoryAndGroup = true;
                        break;
                    }
                }
            }
            else
            {
                isValidCategoryAndGroup = false;
            }
            return isValidCategoryAndGroup;
        }

        /// <summary>
        /// Checks if permission type have add category right.
        /// </summary>
        /// <param name="permissionType"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        private bool HasAddCategoryAction(PermissionType permissionType, Action action)
        {
            // A permission type counts as holding the action only when both ActionId and ItemId
            // match.
            bool HasAction = false;
            foreach (Action permissionAction in permissionType.Actions)
            {
                if (permissionAction.ActionId.Equals(action.ActionId) && permissionAction.ItemId.Equals(action.ItemId))
                {
                    HasAction = true;
                    break;
                }
            }
            return HasAction;
        }

        private void GivePermission(string categoryId, PermissionType permissionType)
        {
            // Reloads the group set by id and grants view, edit and delete on each of its groups
            // to the permission type, saving one association per group. A set with no groups saves
            // nothing.
            GroupSet groupSet = GroupSetRepository.FindById(categoryId);
            foreach (Group group in groupSet.Groups)
            {
                PermissionTypeGroupAssociation permissionTypeGroupAssociation = new PermissionTypeGroupAssociation();
                permissionTypeGroupAssociation.PermissionTypeId = permissionType.Identity.ToString();
                permissionTypeGroupAssociation.GroupSetId = groupSet.Identity.ToString();
                permissionTypeGroupAssociation.GroupId = group.Identity.ToString();
                permissionTypeGroupAssociation.ViewPermission = true;
                permissionTypeGroupAssociation.EditPermission = true;
                permissionTypeGroupAssociation.DeletePermission = true;
                BaseRepository.Save(permissionTypeGroupAssociation);
            }
        }
        /// <summary>
        /// Insert a Category and related data into the database.
        /// </summary>
        /// <param name="categoryData"></param>
        private DataLog InsertCategory(DataRow categoryData)
        {
            // The name is taken untrimmed here, while ProcessCategoryRecord decided the category
            // was new using the trimmed form.
            string categoryName = categoryData["Category"].ToString();
            string categoryDescription = categoryData["Description"].ToString();
            bool CategoryEnabled = GetBoolValue(categoryData["CategoryEnabled"].ToString());
            int categoryIndex = 0;
            ArrayList groups = new ArrayList();
            string groupName = string.Empty;
            string groupDescription = string.Empty;
            bool groupEnabled = false;
            string employees = string.Empty;
            bool shareTORInfoInGroups = false;
            bool shareTORInfoInAcrossGroups = false;
            string viewTORinAcrossGroups = string.Empty;
            // All users are loaded once and reused for every employee name in every group of this
            // row.
            User[] userList = UserRepository.FindAll();
            GroupSet newGroupSet = new GroupSet();

            // Groups are read as numbered column blocks starting at 1. The loop stops at the first
            // N where column GroupN is absent or its cell is empty, so any block after a blank
            // group is ignored. Example: Group1 = Sales, Group2 empty and Group3 = Ops creates
            // only Sales.
            while (true)
            {
                categoryIndex = categoryIndex + 1;
                groupName = "Group" + categoryIndex.ToString();
                if (!categoryData.Table.Columns.Contains(groupName))
                {
                    break;
                }
                string groupDescriptionName = "GroupDescription" + categoryIndex.ToString();
                string groupEnabledName = "GroupEnabled" + categoryIndex.ToString();
                string employeesName = "Employees" + categoryIndex.ToString();
                string shareTORInfoInGroupsName = "ShareTimeOffInfoIn" + categoryIndex.ToString();
                string shareTORInfoInAcrossGroupsName = "ShareTimeOffInfoAcross" + categoryIndex.ToString();
                string viewTORinAcrossGroupsName = "ShareTimeOffToGroups" + categoryIndex.ToString();
                // The variable switches here from holding the column name to holding that column's
                // value.
                groupName = categoryData[groupName].ToString();
                if (groupName.Equals(string.Empty))
                {
                    break;
                }
                groupDescription = categoryData[groupDescriptionName].ToString();
                groupEnabled = GetBoolValue(categoryData[groupEnabledName].ToString());
                employees = categoryData[employeesName].ToString();
                shareTORInfoInGroups = GetBoolValue(categoryData[shareTORInfoInGroupsName].ToString());
                shareTORInfoInAcrossGroups = GetBoolValue(categoryData[shareTORInfoInAcrossGroupsName].ToString());

                viewTORinAcrossGroups = categoryData[viewTORinAcrossGroupsName].ToString();

                //new group
                Group newGroup = new Group();
                newGroup.Name = groupName;
                newGroup.Description = groupDescription;
                newGroup.Code = string.Empty;
                // Each group is tied to the new group set through its Identity before the set is
                // saved.
                newGroup.GroupSetId = newGroupSet.Identity.ToString();
                newGroup.Enabled = groupEnabled;

                // Employees are slash-separated user names, e.g. jdoe/asmith. Names not found
                // among the users are skipped without a log entry.
                if (!employees.Equals(string.Empty))
                {
                    string[] empList = employees.Split('/');
                    foreach (string emp in empList)
                    {
                        if (IsValidUser(emp, userList))
                        {
                            Employee employee = GetEmployeeFromUserName(emp);
                            newGroup.AddEmployee(employee.Identity.ToString(), newGroupSet.Identity.ToString());
                        }
                    }
                }
                newGroup.EnableSharingTORInformation = shareTORInfoInGroups;
                newGroup.EnableSharingTORInformationAcrossGroups = shareTORInfoInAcrossGroups;
                // Viewing groups are read only when cross-group sharing is on for this group. Each
                // slash-separated entry has the form Category>Group, e.g. Sales>East/Ops>Night. A
                // valid pair adds the group that GroupRepository.FindByName returns for the group
                // part. An invalid pair logs a not-found message keyed by the group part.
                if (shareTORInfoInAcrossGroups)
                {
                    if (!viewTORinAcrossGroups.Equals(string.Empty))
                    {
                        string[] torgroups = viewTORinAcrossGroups.Split('/');
                        foreach (string torgroup in torgroups)
                        {
                            string[] splittorgroup = torgroup.Split('>');

                            //Checking whether it is a valid category and group.
                            if (ValidCategoryAndGroup(splittorgroup[0].ToString(), splittorgroup[1].ToString()))
                            {
                                newGroup.AddViewingGroup(GroupRepository.FindByName(splittorgroup[1].ToString()).Identity.ToString());
                            }
                            else
                            {
                                importLog.AddLog(splittorgroup[1].ToString(), "'" + splittorgroup[0].ToString() + "' category or '" + splittorgroup[1].ToString() + "' groupnot found in the application");
                            }
                        }
                    }
                }
                groups.Add(newGroup);
            }

            // The group set's own fields are set after the loop; then all collected groups are
            // attached and the whole set is saved in one call.
            newGroupSet.Name = categoryName;
            newGroupSet.Description = categoryDescription;
            newGroupSet.Enabled = CategoryEnabled;
            foreach (Group group in groups)
            {
                newGroupSet.GroupsList.Add(group);
            }

            BaseRepository.Save(newGroupSet);
            // This runs after the save, and GivePermission reloads the set by id. With no UserID,
            // every permission type holding the add-category action is granted rights. Otherwise
            // only the permission types associated with that user are checked.
            if (UserID == null)
            {
                PermissionType[] permissionTypes = PermissionTypeRepository.FindAll();
                foreach (PermissionType permissionType in permissionTypes)
                {
                    Action action = Action.GetAction(Constants.ActionId.Add, Constants.ActionItemId.Categories);
                    if (HasAddCategoryAction(permissionType, action))
                    {
                        GivePermission(newGroupSet.Identity.ToString(), permissionType);
                    }
                }
            }
            else
            {
                UserPermissionTypeAssociation[] userPermissionTypeAssociation = UserPermissionTypeAssociationRepository.FindByUserId(UserID);
                foreach (UserPermissionTypeAssociation permissionTypeAssociation in userPermissionTypeAssociation)
                {
                    Action action = Action.GetAction(Constants.ActionId.Add, Constants.ActionItemId.Categories);
                    if (HasAddCategoryAction(permissionTypeAssociation.PermissionType, action))
                    {
                        GivePermission(newGroupSet.Identity.ToString(), permissionTypeAssociation.PermissionType);
                    }
                }
            }

            return importLog;
        }

        /// <summary>
        /// Update a category and its related data into the database.
        /// </summary>
        /// <param name="categoryData"></param>
        private DataLog UpdateCategory(DataRow categoryData)
        {
            // The name is trimmed before the lookup, so updatedGroupSet is the set that
            // ProcessCategoryRecord found to exist.
            string categoryName = categoryData["Category"].ToString().Trim();
            string categoryDescription = categoryData["Description"].ToString();
            bool CategoryEnabled = GetBoolValue(categoryData["CategoryEnabled"].ToString());
            int categoryIndex = 0;
            ArrayList groups = new ArrayList();
            string groupName = string.Empty;
            string groupDescription = string.Empty;
            bool groupEnabled = false;
            string employees = string.Empty;
            bool shareTORInfoInGroups = false;
            bool shareTORInfoInAcrossGroups = false;
            string viewTORinAcrossGroups = string.Empty;
            User[] userList = UserRepository.FindAll();
            GroupSet updatedGroupSet = GroupSetRepository.FindByName(categoryName);
            PermissionType[] permissionTypes = PermissionTypeRepository.FindAll();

            //Delete
            foreach (Group grp in updatedGroupSet.Groups)
            {
                // Every existing group is removed, together with its employee links and share-info
                // associations, before the row is read. The update therefore replaces the whole
                // group structure, and groups absent from the row are gone afterwards.
                EmployeeGroupAssociation[] enAssoc = EmployeeGroupAssociationRepository.FindByGroupId(grp.Identity.ToString());
                foreach (EmployeeGroupAssociation empAssoc in enAssoc)
                {
                    if (empAssoc != null)
                    {
                        BaseRepository.Delete(empAssoc);
                    }
                }
                GroupShareInfoWithGroupRepository.DeleteAssociations(grp.Identity.ToString());
                BaseRepository.Delete(grp);
            }
            if (updatedGroupSet != null)
            {
                // Group blocks are parsed as in InsertCategory, but the new groups point at the
                // existing group set's Identity.
                while (true)
                {
                    categoryIndex = categoryIndex + 1;
                    groupName = "Group" + categoryIndex.ToString();
                    if (!categoryData.Table.Columns.Contains(groupName))
                    {
                        break;
                    }
                    string groupDescriptionName = "GroupDescription" + categoryIndex.ToString();
                    string groupEnabledName = "GroupEnabled" + categoryIndex.ToString();
                    string employeesName = "Employees" + categoryIndex.ToString();
                    string shareTORInfoInGroupsName = "ShareTimeOffInfoIn" + categoryIndex.ToString();
                    string shareTORInfoInAcrossGroupsName = "ShareTimeOffInfoAcross" + categoryIndex.ToString();
                    string viewTORinAcrossGroupsName = "ShareTimeOffToGroups" + categoryIndex.ToString();
                    groupName = categoryData[groupName].ToString();
                    if (groupName.Equals(string.Empty))
                    {
                        break;
                    }
                    groupDescription = categoryData[groupDescriptionName].ToString();
                    groupEnabled = GetBoolValue(categoryData[groupEnabledName].ToString());
                    employees = categoryData[employeesName].ToString();
                    shareTORInfoInGroups = GetBoolValue(categoryData[shareTORInfoInGroupsName].ToString());
                    shareTORInfoInAcrossGroups = GetBoolValue(categoryData[shareTORInfoInAcrossGroupsName].ToString());
                    viewTORinAcrossGroups = categoryData[viewTORinAcrossGroupsName].ToString();

                    //new group
                    Group newGroup = new Group();
                    newGroup.Name = groupName;
                    newGroup.Description = groupDescription;
                    newGroup.Code = string.Empty;
                    newGroup.GroupSetId = updatedGroupSet.Identity.ToString();
                    newGroup.Enabled = groupEnabled;
                    if (!employees.Equals(string.Empty))
                    {
                        string[] empList = employees.Split('/');
                        foreach (string emp in empList)
                        {
                            if (IsValidUser(emp, userList))
                            {
                                Employee employee = GetEmployeeFromUserName(emp);
                                newGroup.AddEmployee(employee.Identity.ToString(), updatedGroupSet.Identity.ToString());
                            }
                        }
                    }

                    newGroup.EnableSharingTORInformation = shareTORInfoInGroups;
                    newGroup.EnableSharingTORInformationAcrossGroups = shareTORInfoInAcrossGroups;
                    // An entry without a '>' is logged as invalid group details, keyed by its
                    // whole text, and no lookup is made for it.
                    string[] torgroups = null;
                    if (!viewTORinAcrossGroups.Equals(string.Empty))
                    {
                        torgroups = viewTORinAcrossGroups.Split('/');
                    }
                    if (shareTORInfoInAcrossGroups && torgroups != null)
                    {
                        foreach (string torgroup in torgroups)
                        {
                            string[] splittorgroup = torgroup.Split('>');
                            if (splittorgroup.Length > 1)
                            {
                                //Checking whether it is a valid category and group.
                                if (ValidCategoryAndGroup(splittorgroup[0].ToString(), splittorgroup[1].ToString()))
                                {
                                    newGroup.AddViewingGroup(GroupRepository.FindByName(splittorgroup[1].ToString()).Identity.ToString());
                                }
                                else
                                {
                                    importLog.AddLog(splittorgroup[1].ToString(), "'" + splittorgroup[0].ToString() + "' category or '" + splittorgroup[1].ToString() + "' groupnot found in the application");
                                }
                            }
                            else
                            {
                                importLog.AddLog(splittorgroup[0].ToString(), "Invalid Group details found for '" + groupName + "' group in the csv file.");
                            }
                        }
                    }
                    groups.Add(newGroup);
                }
            }

            updatedGroupSet.Name = categoryName;
            updatedGroupSet.Description = categoryDescription;
            updatedGroupSet.Enabled = CategoryEnabled;
            // The group list is cleared before the rebuilt groups are added, so the saved set
            // holds only the groups read from this row.
            updatedGroupSet.GroupsList.RemoveAll();
            foreach (Group group in groups)
            {
                updatedGroupSet.GroupsList.Add(group);
            }
            BaseRepository.Save(updatedGroupSet);

            // After the update, every permission type with the add-category action gets full
            // rights on each rebuilt group, whatever UserID is.
            foreach (PermissionType permissionType in permissionTypes)
            {
                Action action = Action.GetAction(Constants.ActionId.Add, Constants.ActionItemId.Categories);
                if (HasAddCategoryAction(permissionType, action))
                {
                    GivePermission(updatedGroupSet.Identity.ToString(), permissionType);
                }
            }

            return importLog;
        }

        /// <summary>
        /// Checks a header row: the fixed columns by position first, then zero or more numbered
        /// group blocks. An empty last name means the header ended with a comma; that is reported
        /// and no other checks run.
        /// </summary>
        public static ValidationResult ValidateColumnName(string[] columnNames)
        {
            ValidationResult result = new ValidationResult();
            int groupNumber = 0;
            if (columnNames[columnNames.Length - 1].ToString().Equals(string.Empty))
            {
                result.AddMessage("Please remove the last comma from the Column Names and attempt to import the file again.",
                    ValidationResult.ErrorCode.MissingData);
            }
            else
            {
                int columnIndex = 0;
                while (columnIndex < columnNames.Length)
                {
                    // Positions inside the fixed range are compared case-insensitively with the
                    // expected name at the same position. A mismatch is reported, and the walk
                    // continues.
                    if (columnIndex < ImportCategoryDataColumn.CategoryFixedColumnNames.Count)
                    {
                        if (!columnNames[columnIndex].ToString().ToLower().Equals(
                            ImportCategoryDataColumn.CategoryFixedColumnNames[columnIndex].ToString().ToLower()))
                        {
                            string columnName = columnNames[columnIndex];
                            // A header containing Column is named as a blank column in the message
                            // instead of by its text.
                            if (columnNames[columnIndex].ToString().IndexOf("Column") >= 0)
                            {
                                columnName = "blank column";
                            }
                            result.AddMessage("Expected \"" + ImportCategoryDataColumn.CategoryFixedColumnNames[columnIndex] +
                            "\" instead of \"" + columnName + "\". ", ValidationResult.ErrorCode.InvalidValue);
                        }
                        columnIndex++;
                    }
                    else if (columnNames[columnIndex].ToString().ToLower().IndexOf(
                            ImportCategoryDataColumn.CategoryVaryingColumnNames[0].ToString().ToLower()) >= 0)
                    {
                        // Past the fixed columns, any header containing the first varying name
                        // starts the next group block. ValidateGroupDetails moves columnIndex over
                        // the whole block through the ref parameter.
                        groupNumber = groupNumber + 1;
                        ValidationResult validationResult = ValidateGroupDetails(columnNames, ref columnIndex, groupNumber);
                        result.AddMessages(validationResult);
                    }
                    else if (columnNames[columnIndex].ToString().Length > 0)
                    {
                        // Any other non-empty header ends the check with an error naming the next
                        // expected group column; empty headers are skipped.
                        result.AddMessage("Expected \"" + ImportCategoryDataColumn.CategoryVaryingColumnNames[0] +
                        (groupNumber+1) + "\"\" instead of \"" + columnNames[columnIndex].ToString() + "\". ", ValidationResult.ErrorCode.InvalidValue);
                        break;
                    }
                    else
                        columnIndex++;
                }
            }

            return result;
        }

        /// <summary>
        /// Expects the varying names in order, each suffixed with groupNumber, e.g. names ending in
        /// 2 for the second block. Every step advances columnIndex whether or not it matched, so
        /// one wrong header does not shift the later comparisons. Running past the end reports the
        /// first missing column and stops.
        /// </summary>
        public static ValidationResult ValidateGroupDetails(string[] columnNames, ref int columnIndex, int groupNumber)
        {
            ValidationResult result = new ValidationResult();
            foreach (string columnName in ImportCategoryDataColumn.GetCategoryVaryingColumnNames())
            {
                if (columnIndex >= columnNames.Length)
                {
                    result.AddMessage("Expected \"" + columnName + groupNumber + "\" column is missing. ", ValidationResult.ErrorCode.MissingData);
                    break;
                }
                if (columnNames[columnIndex].ToLower().ToString() != columnName.ToLower() + groupNumber.ToString())
                {
                    string column = columnNames[columnIndex].ToString();
                    if (columnNames[columnIndex].ToString().IndexOf("Column") >= 0)
                    {
                        column = "blank column";
                    }
                    // Converts the absolute column position back into an offset within the block,
                    // to name the expected column.
                    int index = GetGroupIndexValue(columnIndex, groupNumber);
                    result.AddMessage("Expected \"" + ImportCategoryDataColumn.CategoryVaryingColumnNames[index]
                    + groupNumber + "\" instead of \"" + column + "\". ", ValidationResult.ErrorCode.InvalidValue);
                }
                columnIndex = columnIndex + 1;
            }
            return result;
        }

        private static int GetGroupIndexValue(int columnIndex, int groupNumber)
        {
            // Subtracts the fixed columns and the earlier full blocks. With, say, 3 fixed and 6
            // varying names, column 11 in group 2 gives 11 - (1*6 + 3) = 2, the third varying
            // name. This takes each block to start at the fixed count plus (groupNumber - 1) times
            // the varying count.
            return columnIndex - ((groupNumber - 1) * ImportCategoryDataColumn.CategoryVaryingColumnNames.Count +
                ImportCategoryDataColumn.CategoryFixedColumnNames.Count);
        }


    }
}
