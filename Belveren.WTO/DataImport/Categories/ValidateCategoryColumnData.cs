/*
 * Checks one category import row before it is saved, merging the results of four checks into one
 * ValidationResult: category name, category description, category enabled flag, and the numbered
 * group columns. Each check returns at its first problem, so a row with several faults in one area
 * reports only the first of them. The group check walks Group1, Group2 and so on until a numbered
 * Group column is missing, validating each filled group's description, flags, employee list and
 * cross-category sharing targets, and looks up users and category/group pairs through
 * repositories. Message text comes from localized validation strings formatted with the offending
 * column and category name.
 */
using System;
using System.Data;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Globalization;
using System.Collections;

using Belveren.Platform.Util;

namespace Belveren.WTO.DataImport.Categories
{
    public class ValidateCategoryColumnData
    {
        private const string ERROR_STRING = "ERROR";
        #region Constructors
        public ValidateCategoryColumnData()
        {
        }

        #endregion

        /// <summary>
        /// Creates a new helper on every read, so each failure message looks up its localized text
        /// through a separate instance.
        /// </summary>
        static GlobalizationHelper GlobalizationObject
        {
            get { return new GlobalizationHelper(); }
        }
        
        #region "Public Methods"

        /// <summary>
        /// This funciton validates the category import data.
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public static ValidationResult ValidateData(DataRow row)
        {            
            // All four checks run even when an earlier one fails, so a row can report, for
            // example, both a too-long name and a bad CategoryEnabled value.
            ValidationResult result = new ValidationResult();

            // Cells are read with ToString, so a DBNull cell becomes an empty string and is judged
            // as blank; a column absent from the table makes the DataRow indexer throw.
            result.AddMessages(ValidateCategoryName(row[ImportCategoryDataColumn.CategoryName].ToString()));
            // The category name is passed along only to be placed in the message text.
            result.AddMessages(ValidateCategoryDescription(row[ImportCategoryDataColumn.CategoryDescription].ToString(), row[ImportCategoryDataColumn.CategoryName].ToString()));
            result.AddMessages(ValidateCategoryEnabled(row[ImportCategoryDataColumn.CategoryEnabled].ToString(), row[ImportCategoryDataColumn.CategoryName].ToString()));
            // Group columns are checked as one block and contribute at most the first group
            // failure found.
            result.AddMessages(ValidateGroupDetails(row));
            
            return result;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// This function validates the category name
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        private static ValidationResult ValidateCategoryName(string Name)
        {
            //check whether the category name exceeds 50 characters
            if (Name.Length > 50)
            {
                // Length is measured before trimming, so surrounding spaces count toward the limit
                // and a 51-character name fails here before the other checks run.
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("CategoryNameExccedLimit"), Name), ValidationResult.ErrorCode.FAILED);
            }



            //Check whether the Category name is Empty
            if (Name.Trim().Length == 0)
            {
                // A name made only of spaces passes the length test but trims to zero length and
                // fails here; the message gets the literal column label, not the value.
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("CategoryNameEmpty"), "Category"), ValidationResult.ErrorCode.FAILED);
            }

            //Check whether the category name contains Html tags
            if (Name.IndexOf(">") >= 0 || Name.IndexOf("<") >= 0)
            {
                // Either angle bracket alone rejects the name, so "R&D > Ops" fails.
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("HtmlTagsNotAllowed"), "Category"), ValidationResult.ErrorCode.FAILED);
            }
            return new ValidationResult();
        }

        /// <summary>
        /// This function validates the category description
        /// </summary>
        /// <param name="description"></param>
        /// <param name="categoryName"></param>
        /// <returns></returns>
        private static ValidationResult ValidateCategoryDescription(string description, string categoryName)
        {
            //Check whether the category description exceeds 250 characters
            if (description.Length > 250)
            {
                // Unlike the name, an empty description is accepted; only length over 250 and
                // angle brackets are rejected.
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("CategoryDescriptionExccedLimit"), "Description", categoryName), ValidationResult.ErrorCode.FAILED);
            }

            //Check whether the category description contains Html tags
            if (description.IndexOf(">") >= 0 || description.IndexOf("<") >= 0)
            {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("HtmlTagsNotAllowed"), "Description"), ValidationResult.ErrorCode.FAILED);
            }

            return new ValidationResult();

        }

        /// <summary>
        /// This function validates the category enabled.
        /// </summary>
        /// <param name="categoryEnabled"></param>
        /// <param name="categoryName"></param>
        /// <returns></returns>
        private static ValidationResult ValidateCategoryEnabled(string categoryEnabled, string categoryName)
        {
            // Lowercasing makes the flag case-insensitive, so "Yes", "YES" and "y" all pass, but
            // nothing is trimmed, so " yes" with a leading space is rejected.
            string strCategoryEnabled = categoryEnabled.ToString().ToLower();

            //Check whether category enabled is empty
            if (strCategoryEnabled.Equals(string.Empty))
            {
                // A blank cell, including a DBNull that ToString turned into an empty string,
                // fails before the allowed-value test and is reported with the holidayDetailsEmpty
                // message key.
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("holidayDetailsEmpty"), categoryName , "CategoryEnabled"), ValidationResult.ErrorCode.FAILED);
            }

            //Check whether category enabled is valid
            if (!(strCategoryEnabled.Equals("y") || strCategoryEnabled.Equals("yes")
            || strCategoryEnabled.Equals("n") || strCategoryEnabled.Equals("no")))
            {
                // Only y, yes, n and no are accepted; values such as true or 1 fail.
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("categoryDetailsInvalid"), categoryName, "CategoryEnabled"), ValidationResult.ErrorCode.FAILED);
            }

            return new ValidationResult();
        }

        /// <summary>
        /// This function validates the group details.
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private static ValidationResult ValidateGroupDetails(DataRow row)
        {
            // Group number for the current pass; it is incremented at the top of the loop, so the
            // first pass checks Group1.
            int count=0;
            string categoryName = "Category";
            string groupName = "Group";
            string groupField = "";
            string groupDescriptionField = "";
            string groupEnabledField = "";
            string employeeField = "";
            string shareTimeOffInfoInField = "";
            string shareTimeOffInfoAcrossField = "";
            string shareTimeOffToGroupsField = "";
            
            // Group names already accepted in this row; ArrayList.Contains compares strings
            // case-sensitively, so "Sales" and "sales" are both allowed.
            ArrayList groupNames = new ArrayList();

            // The loop has no exit condition of its own and ends only by returning, either at the
            // first failing check or when the next numbered Group column does not exist. Numbering
            // must therefore be consecutive: with Group1 and Group3 columns but no Group2, Group3
            // is never examined.
            while (true)
            {
                count++;
                categoryName = row[ImportCategoryDataColumn.CategoryName].ToString();
                if (row.Table.Columns.Contains(ImportCategoryDataColumn.CategoryName))
                {
                    // On the third pass this builds "Group3".
                    groupName = ImportCategoryDataColumn.GroupName + count.ToString();
                    if (row.Table.Columns.Contains(groupName))
                    {
                        groupField = row[groupName].ToString();
                        
                        // The enabled column name is built before the empty test because the else
                        // branch also reads that column.
                        groupEnabledField = ImportCategoryDataColumn.GroupEnabled + count.ToString();

                        
                        // Only a filled group name triggers the full set of checks; an empty one
                        // falls to the else branch and the loop moves on, so later numbered groups
                        // are still checked.
                        if (!(groupField.Equals(string.Empty)))
                        {   
                            
                            groupDescriptionField = ImportCategoryDataColumn.GroupDescription + count.ToString();
                            // Once GroupN is present and filled, all six sibling columns with the
                            // same number must exist, or these indexer reads throw.
                            string groupDescription = row[groupDescriptionField].ToString();
                            string groupEnabled = (row[groupEnabledField].ToString());
                            
                            employeeField = ImportCategoryDataColumn.GroupEmployees + count.ToString();
                            string employees = row[employeeField].ToString();
                            
                            shareTimeOffInfoInField = ImportCategoryDataColumn.GroupShareTimeOffInfoIn + count.ToString();
                            string shareTimeOffInfoIn = row[shareTimeOffInfoInField].ToString();


                            shareTimeOffInfoAcrossField = ImportCategoryDataColumn.GroupShareTimeOffInfoAcross + count.ToString();
                            string shareTimeOffInfoAcross = row[shareTimeOffInfoAcrossField].ToString();

                            shareTimeOffToGroupsField = ImportCategoryDataColumn.GroupShareTimeOffToGroups + count.ToString();
                            string shareTimeOffToGroups = row[shareTimeOffToGroupsField].ToString();

                            
                            //Group name validations
                            //Check whether the group name exceeds 50 characters
                            if (groupField.Length > 50)
                            {
                                // The message names the column, such as Group2, and the category,
                                // not the group value itself.
                                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("GroupNameExccedLimit"), groupName, categoryName), ValidationResult.ErrorCode.FAILED);
                            }

                            //check whether the group name contains html tags
                            if (groupField.IndexOf(">") >= 0 || groupField.IndexOf("<") >= 0)
                            {
                                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("HtmlTagsNotAllowed"), groupName), ValidationResult.ErrorCode.FAILED);
                            }

                            //Description validations
                            //check whether the descripton length is o exceed 250 characters
                            if (groupDescription.Length > 250)
                            {
                                // Reuses the category description message key, formatted with the
                                // numbered column name such as GroupDescription2.
                                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("CategoryDescriptionExccedLimit"), groupDescriptionField, categoryName), ValidationResult.ErrorCode.FAILED);
                            }
                            //check whether the description contains html tags.
                            if (groupDescription.IndexOf(">") >= 0 || groupDescription.IndexOf("<") >= 0)
                            {
                                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("HtmlTagsNotAllowed"), groupDescriptionField), ValidationResult.ErrorCode.FAILED);
                            }
                            //Check whether the group already exists.
                            if (groupNames.Contains(groupField))
                            {
                                // Runs after the length and bracket checks, and the name is added
                                // only once it is found to be new, so the list holds each accepted
                                // name once.
                                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("groupAlreadyExists"), groupField, categoryName), ValidationResult.ErrorCode.FAILED);
                            }
                            groupNames.Add(groupField);

                            //GroupEnabled Validations
                            //Check whether the groupEnabled is empty
                            if (groupEnabled.ToString().ToLower().Equals(string.Empty))
                            {
                                // Empty and invalid values both use the InvalidEnabled key, so the
                                // user sees the same text in either case.
                                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("InvalidEnabled"), groupEnabledField, categoryName), ValidationResult.ErrorCode.FAILED);
                            }

                            //Check whether the groupEnabled is valid
                            if (!(groupEnabled.ToString().ToLower().Equals("y") || groupEnabled.ToString().ToLower().Equals("yes")
                || groupEnabled.ToString().ToLower().Equals("n") || groupEnabled.ToString().ToLower().Equals("no")))
                            {
                                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("InvalidEnabled"), groupEnabledField, categoryName), ValidationResult.ErrorCode.FAILED);
                            }




                            //Employees validations
                            //check whether the employees is valid.
                            if (!employees.Trim().Equals(string.Empty))
                            {

                                // All users are fetched once for each group that lists employees,
                                // not once per row.
                                User[] user =  Belveren.WTO.Persistence.UserRepository.FindAll();

                                // Names are split on '/' without trimming, so "user1/ user2" looks
                                // up " user2" with a leading space, and an empty segment from
                                // "a//b" must match an empty user name.
                                string[] empList = employees.Split(new char[] { '/' });
                                foreach (string emp in empList)
                                {
                                    // The first name with no matching user ends the whole group
                                    // check with EmployeeNotFound; the message names the column,
                                    // not the missing user.
                                    if (!IsValidUser(emp, user))
                                    {
                                        return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("EmployeeNotFound"), employeeField, categoryName), ValidationResult.ErrorCode.FAILED);
                                    }
                                }

                            }

                            //GroupShareTimeOffInfoIn Validations


                            //Check whether the groupShareTimeOffInfoIn is empty
                            if (shareTimeOffInfoIn.ToLower().Equals(string.Empty))
                            {
                                // ShareTimeOffInfoIn is required for every filled group and, like
                                // the across flag below, must be y, yes, n or no in any case.
                                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("InvalidEnabled"), shareTimeOffInfoInField, categoryName), ValidationResult.ErrorCode.FAILED);
                            }

                            //Check whether the groupShareTimeOffInfoIn is valid
                            if (!(shareTimeOffInfoIn.ToLower().Equals("y") || shareTimeOffInfoIn.ToLower().Equals("yes")
                || shareTimeOffInfoIn.ToLower().Equals("n") || shareTimeOffInfoIn.ToLower().Equals("no")))
                            {
                                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("InvalidEnabled"), shareTimeOffInfoInField, categoryName), ValidationResult.ErrorCode.FAILED);
                            }

                            //GroupShareTimeOffInfoAcross validations

                            //Check whether the groupShareTimeOffInfoAcross is empty
                            if (shareTimeOffInfoAcross.ToLower().Equals(string.Empty))
                            {
                                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("InvalidEnabled"), shareTimeOffInfoAcrossField, categoryName), ValidationResult.ErrorCode.FAILED);
                            }

                            //Check whether the groupShareTimeOffInfoAcross is valid
                            if (!(shareTimeOffInfoAcross.ToLower().Equals("y") || shareTimeOffInfoAcross.ToLower().Equals("yes")
                || shareTimeOffInfoAcross.ToLower().Equals("n") || shareTimeOffInfoAcross.ToLower().Equals("no")))
                            {
                                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("InvalidEnabled"), shareTimeOffInfoAcrossField, categoryName), ValidationResult.ErrorCode.FAILED);
                            }

                            //GroupShareTimeOffToGroups validations
                            if (shareTimeOffToGroups.Equals(string.Empty))
                            {
                                // An empty target list is an error only when sharing across is on;
                                // with n or no it passes.
                                if (shareTimeOffInfoAcross.ToLower().ToString().Equals("y") || shareTimeOffInfoAcross.ToLower().ToString().Equals("yes"))
                                {
                                    return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("NoCategoriesMentioned"), shareTimeOffInfoAcross, shareTimeOffInfoAcrossField, shareTimeOffToGroupsField, categoryName), ValidationResult.ErrorCode.FAILED);
                                }
                            }

                            // The reverse rule: when sharing across is off, any target text is
                            // rejected, so Across = n with ShareTimeOffToGroups2 = "HR>Payroll"
                            // fails.
                            if (shareTimeOffInfoAcross.ToLower().Equals("n") || shareTimeOffInfoAcross.ToLower().Equals("no"))
                            {
                                if (shareTimeOffToGroups.Length > 0)
                                {
                                    return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("InvalidShareTimeOffInfoAcross"), shareTimeOffInfoAcrossField, shareTimeOffToGroupsField), ValidationResult.ErrorCode.FAILED);
                                }
                            }
                            if (shareTimeOffInfoAcross.ToLower().Equals("y") || shareTimeOffInfoAcross.ToLower().Equals("yes"))
                            {
                                if (!shareTimeOffToGroups.Equals(string.Empty))
                                {
                                    // Targets are written as Category>Group pairs joined by '/',
                                    // so "HR>Payroll/Sales>East" gives two units, each checked
                                    // against stored data by
                                    // ValidateCategoryImportData.ValidCategoryAndGroup.
                                    string[] organization = shareTimeOffToGroups.Split(new char[] { '/' });
                                    foreach (string organizationUnit in organization)
                                    {
                                        string[] groupDetails = organizationUnit.Split(new char[] { '>' });
                                        // A unit with no '>' splits into one part and is rejected;
                                        // a unit with two or more '>' passes this test and only
                                        // its first two parts are checked, so "A>B>C" is judged as
                                        // category A, group B.
                                        if (groupDetails.Length > 1)
                                        {
                                            if (!ValidateCategoryImportData.ValidCategoryAndGroup(groupDetails[0].ToString(), groupDetails[1].ToString()))
                                            {
                                                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("InvalidShareTimeOffInfoAcrossGroupDetails"), categoryName, shareTimeOffToGroupsField), ValidationResult.ErrorCode.FAILED);
                                            }


                                            else
                                            {
                                                // A valid pair moves on to the next unit; after the
                                                // last one the outer loop goes on to the next group
                                                // number.
                                                continue;

                                            }
                                        }
                                        else
                                        {
                                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("NoValidGroupsDetails"), groupField, categoryName), ValidationResult.ErrorCode.FAILED);
                                        }
                                    }

                                }
                            }

                        }

                        else
                        {

                            // With an empty group name, the row is rejected only if GroupEnabledN
                            // holds something other than DBNull or an empty string, so an enabled
                            // flag under a blank group is caught; that column must exist for this
                            // read.
                            if (groupField.Equals(string.Empty)&& (!row[groupEnabledField].Equals(DBNull.Value) && !row[groupEnabledField].Equals(string.Empty)))
                            {
                                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("CategoryDetailsEmpty"), categoryName, groupName), ValidationResult.ErrorCode.FAILED);
                            }

                        }
                
                    }
                    else
                    {
                        // Normal end of the scan: the first missing GroupN column means every
                        // group before it passed.
                        return new ValidationResult();
                    }

                }
                else
                {
                    return new ValidationResult();
                }

            }
        }

        /// <summary>
        /// This function gets the employee details from the username.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        private static Employee GetEmployeeFromUserName(string userName)
        {
            // Returns the repository lookup unchanged, so a user name with no employee gives null.
            Employee emp=EmployeeRepository.FindByUserName(userName);
            if (emp != null)
                return emp;
            else
                return null;
        }

        /// <summary>
        /// This function validates whether the user exists.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="userList"></param>
        /// <returns></returns>
        private static  bool IsValidUser(string userName, User[] userList)
        {
            // Linear scan comparing lowercased names; an empty list or no match gives false, and
            // the first match stops the scan.
            Boolean isValidUser=false;
            foreach (User user in userList)
            {
                if(user.UserName.ToLower().Equals(userName.ToLower()))
                {
                    isValidUser = true;
                    break;
                }
                else
                    isValidUser = false;
            }

            return isValidUser;
        }

        /// <summary>
        /// This function validates the group enabled.
        /// </summary>
        /// <param name="groupEnabled"></param>
        /// <param name="groupFieldEnabled"></param>
        /// <param name="categoryName"></param>
        /// <returns></returns>
        private static ValidationResult ValidateGroupEnabled(string groupEnabled, string groupFieldEnabled, string categoryName)
        {

            //Check whether the groupEnabled is not empty
            if (groupEnabled.ToString().Equals(string.Empty))
            {
                // An empty value gets the NoEnabled message here, and after that only y, yes, n
                // and no in any case pass.
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("NoEnabled"), groupFieldEnabled, categoryName), ValidationResult.ErrorCode.FAILED);
            }

            //Check whether the groupEnabled is valid
            if (!(groupEnabled.ToString().ToLower().Equals("y") || groupEnabled.ToString().ToLower().Equals("yes")
                || groupEnabled.ToString().ToLower().Equals("n") || groupEnabled.ToString().ToLower().Equals("no") || groupEnabled.ToString().ToLower().Equals(string.Empty)))
            {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("InvalidEnabled"), groupFieldEnabled, categoryName), ValidationResult.ErrorCode.FAILED);
            }
            return new ValidationResult();
        }

        #endregion
    }
}
