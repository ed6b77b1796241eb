/*
 * Collects new-user login details in an in-memory table and later emails each user a notification
 * built from a stored template. The constructor fixes the table's five columns and loads the
 * template and login URL once. AddDetails then buffers rows, and SendMails walks the buffer,
 * filling the template tags for each row.
 */
using System.Data;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;
using System.Collections;

namespace Belveren.Helper.WTODataGenerator
{
    public class EmailSendHelper
    {
        /// <summary>
        /// Buffer of pending notifications; rows are never removed, so calling SendMails twice
        /// mails every buffered user again.
        /// </summary>
        private DataTable employeeDetails;
        private EmailTemplate currentEmailTemplate = null;
        private string url;

        public EmailSendHelper()
        {
            employeeDetails = new DataTable();
            employeeDetails.Columns.Add(ImportDataColumnName.UserName, typeof(string));
            employeeDetails.Columns.Add(ImportDataColumnName.Password, typeof(string));
            employeeDetails.Columns.Add(ImportDataColumnName.Email, typeof(string));
            employeeDetails.Columns.Add(ImportDataColumnName.FirstName, typeof(string));
            employeeDetails.Columns.Add(ImportDataColumnName.LastName, typeof(string));
            currentEmailTemplate = EmailTemplateRepository.FindByName(Constants.NotificationType.NEW_USER_ADDED_NOTIFICATION);
            url = WTOUtility.GetLoginUrl();
        }

        /// <summary>
        /// Copies only the five notification columns from the source row, whose table must have
        /// columns with these exact names or the row indexer throws.
        /// </summary>
        public void AddDetails(DataRow row)
        {
            DataRow newRow = employeeDetails.NewRow();
            newRow[ImportDataColumnName.UserName] = row[ImportDataColumnName.UserName];
            newRow[ImportDataColumnName.Password] = row[ImportDataColumnName.Password];
            newRow[ImportDataColumnName.Email] = row[ImportDataColumnName.Email];
            newRow[ImportDataColumnName.FirstName] = row[ImportDataColumnName.FirstName];
            newRow[ImportDataColumnName.LastName] = row[ImportDataColumnName.LastName];
            employeeDetails.Rows.Add(newRow);
        }
        public void SendMails()
        {
            Hashtable tagValues;

            foreach (DataRow row in employeeDetails.Rows)
            {
                // A fresh table per row keeps each recipient's values separate; these tag keys
                // must match the placeholders used in the template.
                tagValues = new Hashtable();
                tagValues.Add("$FIRSTNAME", row["FirstName"].ToString());
                tagValues.Add("$LASTNAME", row["LastName"].ToString());
                tagValues.Add("$URL", url);
                tagValues.Add("$LOGINNAME", row["UserName"].ToString());
                tagValues.Add("$PASSWORD", row["Password"].ToString());
                // These literal column names equal the ImportDataColumnName constants used when
                // the table was built.
                EmailHandler.ComposeEmailContentAndSend(currentEmailTemplate, tagValues, row["E-mail"].ToString());
            }
        }
    }
}
