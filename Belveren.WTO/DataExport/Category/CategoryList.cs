/*
 * Exports categories and their groups into a two-table CSV through the DataCollection base. The
 * constructor builds a category table keyed by PKId and a group table whose FKId points back to
 * it. AddCategory fills one category row and zero or more group rows per category, dropping groups
 * the web user lacks permission for when WebAccess and UserId are set. Export then adds both
 * tables to the shared dataset, category first, and calls WriteCSVFile, which turns each category
 * and its groups into one CSV record and returns the log.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using Belveren.Platform.Model;
using Belveren.WTO.Util;
using Belveren.WTO.Model;
using Belveren.WTO.DataExport;
using Belveren.WTO.Globalization;
using Belveren.WTO.Persistence;
using Belveren.WTO.DataAccess;


namespace Belveren.WTO.DataExport.Category
{
	public class CategoryList : DataCollection
	{
		
		#region Constants
		/// <summary>
		/// Joins a shared group's category name to its group name, and DATA_DELIMITER separates the
		/// pairs, e.g. "Sales&gt;East/Ops&gt;North".
		/// </summary>
		const string SHARED_GROUP_DELIMITER = ">";
		#endregion

		#region Private fields
		private DataTable categoryTable;
		private DataTable groupTable;
		#endregion

		#region Constructor
		public CategoryList()
		{
			categoryTable = null; groupTable = null;
			exportType = ExportType.CATEGORIES;
			keyDataColumnName = ExportKeys.CATEGORY;
			categoryTable = new DataTable(ExportTable.Category.ToString());
			groupTable = new DataTable(ExportTable.Group.ToString());
			CreateTableStructure();
		}
		#endregion

		#region Table Creation
		private void CreateTableStructure()
		{
			// Only the category table gets a primary key on PKId, because group rows repeat the
			// same FKId for every group of one category.
			CreateTableStructure(ExportColumns.CategoryColumnNames, categoryTable, true);
			CreateTableStructure(ExportColumns.GroupColumnNames, groupTable);
		}
		#endregion


		#region Category Creation
		private void AddCategory(GroupSet category)
		{
			// Incremented before either row is built, so the category's PKId and each of its group
			// rows' FKId carry the same value; the third category yields "3" in both.
			sequenceNumber++;
			// 1. Categoy information
			DataRow categoryrow = categoryTable.NewRow();
			categoryrow["PKId"] = sequenceNumber.ToString();
			categoryrow["EntryNo"] = sequenceNumber.ToString();
			categoryrow["Category"] = category.Name;
			categoryrow["CategoryEnabled"] = String.Format("{0}", category.Enabled ? ENABLED : DISABLED);
			categoryrow["Description"] = category.Description;
			categoryTable.Rows.Add(categoryrow);

			// 2. Group/category information

			DataRow grouprow = null;

			DataTable permissionedGroupsTable = null;
			// The permission query runs once per category. When it is skipped or returns no
			// DataSet, the table stays null and every group is exported.
			if (WebAccess && UserId.Length>0)
			{
				DatabaseInfo dbInfo = new DatabaseInfo();
				DatabaseHelper dbHelper = new DatabaseHelper();
				dbHelper.ConnectionString = dbInfo.DBConnectionString;
				dbHelper.Provider = dbInfo.DataProvider;

				string sqlText = QueryFactory.ReturnPermissionTypeGroupQuery(dbInfo, UserId);
				DataSet permissionedGroupSet = dbHelper.ExecuteAndReturnDataSet(sqlText, CommandType.Text, null);
				permissionedGroupsTable = (permissionedGroupSet==null?null:permissionedGroupSet.Tables[0]);
					
			}
			
			foreach (Belveren.WTO.Model.Group group in category.Groups)
			{
				// Check Permissions
				bool exportGroup = true;
				if (permissionedGroupsTable != null)
				{
					// A group is exported only if the permission table holds a row whose GROUPID
					// equals the group's identity.
					string expression = string.Format("{0} = '{1}'", "GROUPID", group.Identity.ToString());
					string sortOrder = "GROUPID ASC";
					DataRow[] rows = permissionedGroupsTable.Select(expression, sortOrder);
					if (rows.Length==0)
					{
						exportGroup = false;
					}
				}

				if (exportGroup)
				{
					grouprow = groupTable.NewRow();
					grouprow["FKId"] = sequenceNumber.ToString();
					grouprow["Group"] = group.Name;
					grouprow["GroupDescription"] = group.Description;
					grouprow["GroupEnabled"] = String.Format("{0}", group.Enabled ? ENABLED : DISABLED);
					grouprow["ShareTimeOffInfoIn"] = String.Format("{0}", group.EnableSharingTORInformation? ENABLED : DISABLED);
					grouprow["ShareTimeOffInfoAcross"] = String.Format("{0}", group.EnableSharingTORInformationAcrossGroups? ENABLED : DISABLED);
					grouprow["ShareTimeOffToGroups"] = GetShareGroups(group.ViewingGroupsList);
					grouprow["Employees"] = GetEmployees(group.EmployeesList);
					groupTable.Rows.Add(grouprow);
				}
			

			
			}
		}

		/// <summary>
		/// Looks up each viewing group by id and writes it as category&gt;group; an empty array
		/// yields an empty string.
		/// </summary>
		private string GetShareGroups(GroupShareInfoWithGroup[] sharedGroups)
		{
			StringBuilder sb = new StringBuilder();
			foreach (GroupShareInfoWithGroup sharedGroup in sharedGroups)
			{
				Belveren.WTO.Model.Group group = GroupRepository.FindById(sharedGroup.ViewingGroupId);
				if (sb.Length > 0)
				{
					sb.Append(DATA_DELIMITER);
				}
				sb.Append(group.GroupSet.Name);
				sb.Append(SHARED_GROUP_DELIMITER);
				sb.Append(group.Name);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Joins employee user names with DATA_DELIMITER, e.g. "u1/u2", and yields an empty string
		/// for an empty array.
		/// </summary>
		private string GetEmployees(EmployeeGroupAssociation[] employees)
		{
			StringBuilder sb = new StringBuilder();
			foreach (EmployeeGroupAssociation employee in employees)
			{
				if (sb.Length > 0)
				{
					sb.Append(DATA_DELIMITER);
				}
				sb.Append(employee.Employee.UserName);
			}
			return sb.ToString();
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Resolves each key through GroupSetRepository and passes the results on as a GroupSet
		/// array.
		/// </summary>
		public override DataLog Export(ArrayList list)
		{
			ArrayList categories = new ArrayList();
			foreach (string keyId in list)
			{
				categories.Add(GroupSetRepository.FindById(keyId));
			}

			return Export((GroupSet[]) categories.ToArray(typeof(GroupSet)));
		}

		public override DataLog Export()
		{
			GroupSet[] categories = GroupSetRepository.FindAll();
			return Export(categories);
		}

		public DataLog Export(GroupSet[] categories)
		{
			foreach (Belveren.WTO.Model.GroupSet category in categories)
			{
				try
				{
					AddCategory(category);
				} 
				catch (Exception ex)
				{
					// A failing category is logged with three entries and skipped. Its category
					// row, added before the group loop, stays in the table, as do any group rows
					// already added.
					exportLog.AppendLog(category.Name, LOG_FAILURE);
					exportLog.AppendLog(category.Name, String.Format(LOG_FAILURE_MSG, category.Name));
					exportLog.AppendLog(category.Name, ex.Message);
				}
			}

			// Add the sort text
			sortTexts.Add(groupTable.TableName, "Group");

			// Add to dataset
			exportDataSet.Tables.Add(categoryTable);
			// Adding the category table first makes it Tables[0], the parent that the base class
			// walks. The "Group" sort text orders the group rows when the headers are built.
			exportDataSet.Tables.Add(groupTable);

			// Generate and write to CSV
			WriteCSVFile();

			// log
			return exportLog;
		}
		#endregion
	}
}
