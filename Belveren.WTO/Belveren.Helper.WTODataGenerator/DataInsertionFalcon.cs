/*
 * Sets up default data after a migration. One static entry point first adds an email template and
 * its tags, read from embedded XML, when that template is missing. It then gives each permission
 * type holding all-items cost actions the matching cost-summary actions. The XML becomes a DataSet
 * whose first table holds templates and whose second holds tags, linked by EmailTemplate_Id.
 * Permission types are loaded, changed and saved one at a time.
 */
using System;
using System.IO;
using System.Collections;
using System.Data;

using Belveren.WTO.Security;
using Belveren.WTO.Persistence;
using Belveren.WTO.Model;
using Belveren.WTO.Util;

using Action = Belveren.WTO.Security.Action;

namespace Belveren.Helper.WTODataGenerator
{
    public class DataInsertionFalcon
    {
        #region Constructors
        /// <summary>
        /// The private constructor stops instances from being made, since every member is static.
        /// </summary>
        private DataInsertionFalcon()
        {

        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Runs the template insert first; because that method swallows its own exceptions, the
        /// permission update still runs if it fails.
        /// </summary>
        public static void ConfigDefaultDataAfterMigration()
        {
            DataInsertionFalcon.InsertEmailTemplate();

            DataInsertionFalcon.UpdatePermissionTypeForCostData();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// For each permission type, adds a ViewCostSummary action for ViewCost and for EditCost
        /// when the type already holds that action for AllItems, and saves only the types that
        /// changed.
        /// </summary>
        private static void UpdatePermissionTypeForCostData()
        {
            PermissionType[] permissionTypes = PermissionTypeRepository.FindAll();
            Action viewCostAction = Action.GetAction(Constants.ActionId.ViewCost, Constants.ActionItemId.AllItems);
            Action editCostAction = Action.GetAction(Constants.ActionId.EditCost, Constants.ActionItemId.AllItems);
            ArrayList currentPermissionCollection = new ArrayList();
            ArrayList permissionCollection = new ArrayList();
            bool isSaveRequired = false;
            

            foreach(PermissionType permissionType in permissionTypes)
            {
                currentPermissionCollection = new ArrayList();
                permissionCollection = new ArrayList();
                isSaveRequired = false;
                // The snapshot is taken before any AddAction call, so both checks below look only
                // at the actions the type had when loaded.
                currentPermissionCollection.AddRange(permissionType.Actions);
                permissionCollection.AddRange(permissionType.Actions);

                if(currentPermissionCollection.Contains(viewCostAction))
                {
                    Action item_01 = Action.GetAction(Constants.ActionId.ViewCost, Constants.ActionItemId.ViewCostSummary);
                    permissionType.AddAction(item_01);
                    isSaveRequired = true;
                }
                if(currentPermissionCollection.Contains(editCostAction))
                {
                    Action item_01 = Action.GetAction(Constants.ActionId.EditCost, Constants.ActionItemId.ViewCostSummary);
                    permissionType.AddAction(item_01);
                    isSaveRequired = true;
                }
                // Types with neither all-items cost action are left unsaved.
                if(isSaveRequired)
                {
                    BaseRepository.Save(permissionType);
                }
            }
        }

        private static void InsertEmailTemplate()
        {
            System.Data.DataSet emailDataSet = new System.Data.DataSet();
            emailDataSet.ReadXml(new System.IO.StringReader(DataGeneratorConstants.EmailTemplateXML));
            String filterTemplateTags = @"EmailTemplate_Id = {0}";
            try
            {
                // The insert runs only when no template exists for FutureHolidayTimeOff, so
                // running the migration again does not add duplicates.
                EmailTemplate emailTemplate = WTO.Persistence.EmailTemplateRepository.FindByName(Constants.NotificationType.FutureHolidayTimeOff);
                if (emailTemplate == null)
                {
                    // The filter compares the enum's integer value; if no row matches,
                    // foundRows[0] throws and the catch below ends the method with nothing
                    // inserted.
                    DataRow[] foundRows = emailDataSet.Tables[0].Select("NotificationType = " + (int)Constants.NotificationType.FutureHolidayTimeOff);
                    DataRow dataRowEmailTemplate = foundRows[0];

                    int emailTemplateId = Convert.ToInt32(dataRowEmailTemplate["EmailTemplate_Id"].ToString());
                    Constants.NotificationType notificationType = (Constants.NotificationType)Convert.ToInt32(dataRowEmailTemplate["NotificationType"].ToString());
                    string description = dataRowEmailTemplate["Description"].ToString();
                    bool enabled = Convert.ToBoolean(dataRowEmailTemplate["Enabled"].ToString());
                    string subject = dataRowEmailTemplate["Subject"].ToString();
                    string replyTo = dataRowEmailTemplate["ReplyTo"].ToString();
                    // Strips tabs and removes spaces in pairs: four spaces between words vanish
                    // entirely, while three leave one.
                    string body = dataRowEmailTemplate["Body"].ToString().Replace("  ", string.Empty).Replace("\t", string.Empty);

                    // Builds a filter such as "EmailTemplate_Id = 5" to pick the tag rows that
                    // belong to this template.
                    DataRow[] foundRowTemplateTag = emailDataSet.Tables[1].Select(String.Format(filterTemplateTags, emailTemplateId));
                    string name; string definition; int order;
                    foreach (DataRow tagRow in foundRowTemplateTag)
                    {
                        name = tagRow["Name"].ToString();
                        definition = tagRow["Definition"].ToString();
                        order = Convert.ToInt32(tagRow["Order"].ToString());

                        // Tags are created before the template itself, one call per tag row.
                        DataInsertion.CreateTemplateTags(notificationType, name, definition, order);
                    }

                    DataInsertion.CreateEmailTemplate(notificationType, body, subject, replyTo, description, enabled);
                }   
            }    
            catch(Exception ex)
            {
                // Keeps only the message in a local, so any failure in the insert is silently
                // dropped.
                string value = ex.Message;
            }

        }

        #endregion
    }
}
