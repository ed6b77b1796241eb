using System;
using System.Data;
using System.Collections;
using System.Text;
using System.Web;
using Gentle.Framework;
using StatementType = Gentle.Framework.StatementType;
using Belveren.WTO.Globalization;
using Belveren.WTO.Model;
using Belveren.WTO.Util;

namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// Static queries behind the filter panel: which employees, group sets and groups a user may
	/// see. Selected groups arrive as one string of ';'-separated segments, each written as
	/// ('id1','id2').
	/// </summary>
	public class FilterPanelRepository : BaseRepository
	{
		/// <summary>
		/// no argument constructor
		/// </summary>
		public FilterPanelRepository() : base()
		{ }
		/// <summary>
		/// check whether the given employee has direct reporting employees
		/// </summary>
		/// <returns></returns>
        public static bool HasDirectReportingEmployees(string employeeId)
        {
            IDbCommand idbCmd = Broker.Provider.GetCommand();
            IDbDataParameter dataParam = idbCmd.CreateParameter();
            ArrayList reportingEmplist;	
            // True when at least one employee has reporting_to equal to employeeId. The row whose
            // id is employeeId is never counted, so an employee listed as reporting to itself does
            // not make this true.
            string sql ="SELECT distinct * FROM employee\r\n\t\t\t\t\t\t\t\t   where  reporting_to = (@employeeId)\r\n\t\t\t\t\t\t\t       and id <> (@employeeId)";

            SqlStatement stmt = new SqlStatement(StatementType.Select, idbCmd, sql.ToString());
            dataParam = idbCmd.CreateParameter();
            dataParam.ParameterName = "@employeeId";
            dataParam.Value = employeeId;
            idbCmd.Parameters.Add(dataParam);

            //execute the query
            IList duplicateEmp =
                ObjectFactory.GetCollection(typeof(Employee), stmt.Execute());

            reportingEmplist = new ArrayList(duplicateEmp);
            if (reportingEmplist.Count > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// check whether the permisson for the user 
        /// for viewing the group set or group
        /// </summary>
        /// <returns></returns>
        public static bool CheckPermissionTypeGroupAccess(string userId)
        {
            //Variable to store the view permission
            bool viewPermission = false;
            //Get the Permission types for this user
            UserPermissionTypeAssociation[] userPermissionTypeAssociation =
                UserPermissionTypeAssociationRepository.FindByUserId(userId);
            //If Permission types is not empty
            if (userPermissionTypeAssociation.Length > 0)
            {
                // True as soon as one permission type of the user has an association with
                // ViewPermission set and a non-empty GroupId. A user with no permission types gets
                // false. FindByUserId's result is read with .Length, so it must be an array, not
                // null.
                PermissionTypeGroupAssociation[] permissionTypeGroupAssociation = null;
                foreach (UserPermissionTypeAssociation userPermission in userPermissionTypeAssociation)
                {
                    //if user has the user permission
                    permissionTypeGroupAssociation = PermissionTypeGroupAssociationRepository
                        .FindByPermissionId(userPermission.PermissionTypeId.ToString());
                    //If any group sets have this permission type
                    if (permissionTypeGroupAssociation != null
                        && permissionTypeGroupAssociation.Length > 0)
                    {
                        //Check for the view permission is true or not
                        foreach(PermissionTypeGroupAssociation permissionGroup in permissionTypeGroupAssociation)
                            if (permissionGroup.ViewPermission 
                                && permissionGroup.GroupId.Length > 0)
                            {
                                viewPermission = true;
                                break;
                            }
                        // The inner break leaves only the association loop; this check also stops
                        // the loop over permission types once a match is found.
                        if( viewPermission)
                            break;
                    }
                }
            }
            return viewPermission;
        }

        /// <summary>
        /// Check whether the user has the permission for the given user
        /// and return a boolean
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="groupSetId"></param>
        /// <returns></returns>
        public static bool IsAccessAvailableForGroupSet(string userId, string groupSetId)
        {
            // Like CheckPermissionTypeGroupAccess, but limited to one group set and without the
            // GroupId test: any association of the user's permission types with groupSetId that
            // has ViewPermission grants access. Both finder results are read with .Length, so each
            // must return an array, not null.
            bool access = false;
            //Fetch the permissiontypes available for this user
            UserPermissionTypeAssociation[] userPermissionTypeAssociation =
                UserPermissionTypeAssociationRepository.FindByUserId(userId);
            //if the user has permissiontypes
            if (userPermissionTypeAssociation.Length > 0)
            {
                PermissionTypeGroupAssociation[] permissionTypeGroupAssociation = null;

                //For each permissionType
                foreach (UserPermissionTypeAssociation permissionType in userPermissionTypeAssociation)
                {
                    // Fetch the group sets for the permissionTypes
                    permissionTypeGroupAssociation = PermissionTypeGroupAssociationRepository
                        .FindByGroupSetId(permissionType.PermissionTypeId, groupSetId);
                    if( permissionTypeGroupAssociation.Length > 0)
                    {
                        //Check for the view permission
                        foreach(PermissionTypeGroupAssociation permissionGroup in permissionTypeGroupAssociation)
                            if( permissionGroup.ViewPermission )
                            {
                                access = true;
                                break;
                            }
                        // Stops the outer loop once the inner loop has found a view permission.
                        if( access )
                           break;
                    }
                }
            }
            return access;
        }

        /// <summary>
        /// Get all the groupsets for the given user
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static EmployeeGroupAssociation[] GetGroupSetsForUser(string userId)
        {
            // Returns every permission_type_group row for any permission type of userId, mapped
            // onto EmployeeGroupAssociation. A set reachable through several permission types
            // yields several rows. The result is an empty array when the user has none.
            StringBuilder query = new StringBuilder();
            IDbCommand idbCmd = Broker.Provider.GetCommand();
            IDbDataParameter dataParam = idbCmd.CreateParameter();
            query.Append(" select * from permission_type_group ");
            query.Append(" where permission_type_id in (select ");
            query.Append(" permission_type_id FROM security_user_permission_type ");
            query.Append(" where user_id =@userId) ");


            dataParam = idbCmd.CreateParameter();
            dataParam.ParameterName = "@userId";
            dataParam.Value = userId;
            idbCmd.Parameters.Add(dataParam);

            SqlStatement stmt = new SqlStatement(StatementType.Select,
                idbCmd, query.ToString());
            //execute the query
            IList availableGroupSets =
                ObjectFactory.GetCollection(typeof(EmployeeGroupAssociation),stmt.Execute()); 

            //put the results into array list
            ArrayList groupSetsAvailable = new ArrayList(availableGroupSets);
            //get the employee array
            return (EmployeeGroupAssociation[])groupSetsAvailable.ToArray(typeof(EmployeeGroupAssociation));
        }

        /// <summary>
        /// Append the ids of the given group list to the query as parameters
        /// </summary>
        /// <param name="sqlBuilder"></param>
        /// <param name="idbCmd"></param>
        /// <param name="groupList">group ids in the form ('id1','id2')</param>
        /// <param name="parameterIndex"></param>
        private static void AppendGroupParameters(StringBuilder sqlBuilder, IDbCommand idbCmd,
            string groupList, ref int parameterIndex)
        {
            // Example: "('g1','g2')" with parameterIndex 3 appends "(@groupId3,@groupId4)", adds
            // two parameters valued "g1" and "g2", and leaves parameterIndex at 5. The index is
            // passed by ref and shared across calls, so parameter names stay unique within one
            // command.
            StringBuilder ids = new StringBuilder(groupList);
            // Quotes and brackets are stripped, not parsed, and the rest is split on commas. An id
            // therefore must not contain a comma, quote or bracket.
            ids.Replace("'", "");
            ids.Replace("(", "");
            ids.Replace(")", "");
            // An empty segment still yields one parameter with an empty value, so the list written
            // is never "()".
            string[] idArr = ids.ToString().Split(',');
            sqlBuilder.Append("(");
            for (int index = 0; index < idArr.Length; index++)
            {
                IDbDataParameter dataParam = idbCmd.CreateParameter();
                dataParam.ParameterName = "@groupId" + parameterIndex;
                dataParam.Value = idArr[index].Trim();
                idbCmd.Parameters.Add(dataParam);
                if (index > 0)
                    sqlBuilder.Append(",");
                sqlBuilder.Append(dataParam.ParameterName);
                parameterIndex++;
            }
            sqlBuilder.Append(")");
        }

        /// <summary>
        /// IF THIS IS MODIFIED PLEASE UPDATE THE EMPLOYEE REPOSITORY AS WELL
        /// Get the employees based on the selected grouop 
        /// </summary>
        /// <param name="selectedGroups">
        /// group which are checked in teh FilterPanel
        /// </param>
        /// <param name="isNoUsers">
        /// no user checkbox is checked or not
        /// </param>
        /// <returns>
        /// return employee[]
        /// </returns>
        public static Employee[] ReturnAllEmployees(string selectedGroups,
            bool isNoUsers, string employeeId)
        {
            //for getting the group
            StringBuilder strBld = new StringBuilder();
            //groups selected
            StringBuilder selctdUsr = new StringBuilder();
            //no users checkbox
            StringBuilder notUsr = new StringBuilder();
            // Builds one SQL filter. Each ';' segment becomes an "id in (employees of these
            // groups)" clause, and the clauses are ANDed, so an employee must belong to at least
            // one group of every segment. With isNoUsers, employees with no employee_group row are
            // ORed in.
            int emp = 0;
            // Kept across all segments so that @groupId names never repeat in the command.
            int groupParameterIndex = 0;

            IDbCommand idbCmd = Broker.Provider.GetCommand();
            IDbDataParameter dataParam = idbCmd.CreateParameter();
            ArrayList returnList = null;
            ArrayList empletlist;
            StringBuilder query = new StringBuilder();
            string Seperator = ";";
            char[] Sep = Seperator.ToCharArray();
            Employee[] empl;
            // Split always yields at least one element, so an empty selection is recognised by
            // selectedGroups.Length, not by this array.
            string[] stringArr = selectedGroups.Split(Sep);

            //Querying the database
            strBld.Append("SELECT distinct * FROM employee");
            // The employee employeeId and the employee linked to the security user named 'root'
            // are always excluded.
            strBld.Append(" where id <> (@employeeId) and ");
            strBld.Append(" security_user_id <> (SELECT     id  FROM  ");
            strBld.Append(" security_user WHERE (user_name = 'root'))  ");


            //Querying for selected groups
            if (selectedGroups.Length > 0)
            {
                foreach (string groupSel in stringArr)
                {
                    selctdUsr.Append(" (id in (select distinct (employee_id) from  ");
                    selctdUsr.Append(" employee_group where group_id in ");
                    AppendGroupParameters(selctdUsr, idbCmd, groupSel, ref groupParameterIndex);
                    selctdUsr.Append(")) and ");
                }
            }

            if (isNoUsers)
            {

                notUsr.Append(" id not in (SELECT  ");
                notUsr.Append("distinct employee_id   FROM  employee_group)");

            }


            dataParam = idbCmd.CreateParameter();
            dataParam.ParameterName = "@employeeId";
            dataParam.Value = employeeId;
            idbCmd.Parameters.Add(dataParam);
            query.Append(strBld.ToString());
            // At most one branch runs. With neither filter, the base statement is used as it is.
            if (selctdUsr.Length > 0 && notUsr.Length > 0)
            {
                query.Append(" and ((");
                // Each clause ends with ")) and ", whose last five characters are " and ".
                // Dropping them turns "(A)) and (B)) and " into "(A)) and (B))".
                selctdUsr.Remove(selctdUsr.Length - 5, 5);//remove the ' and ' from the end
                query.Append(selctdUsr);
                query.Append(")");
                query.Append(" OR (");
                query.Append(notUsr.ToString());
                query.Append("))");
            }
            else if (selctdUsr.Length > 0 && notUsr.Length == 0)
            {
                query.Append(" and ( ");
                selctdUsr.Remove(selctdUsr.Length - 5, 5);//remove the ' and ' from the end
                query.Append(selctdUsr);
                query.Append(")");
            }
            else if (selctdUsr.Length == 0 && notUsr.Length > 0)
            {
                query.Append(" and( ");
                query.Append(notUsr.ToString());
                query.Append(")");
            }

            //get the length of the query
            emp = query.Length;

            SqlStatement stmt;
            // At 4000 characters or more, the filtered statement is dropped and only the base
            // statement runs. The group and no-user filters are then applied in memory below, with
            // one EmployeeGroupAssociation lookup per employee. Each id adds about eleven
            // characters, e.g. "@groupId12,", plus roughly ninety per segment.
            if (emp < 4000)
                stmt = new SqlStatement(StatementType.Select,
                    idbCmd, query.ToString());
            else
                stmt = new SqlStatement(StatementType.Select,
                    idbCmd, strBld.ToString());

            //execute the query
            IList lstEmp =
                ObjectFactory.GetCollection(typeof(Employee), stmt.Execute());
            //put the results into array list
            empletlist = new ArrayList(lstEmp);

            // In-memory fallback. For each segment, the employee passes if any of its GroupIds
            // occurs as text within the segment once quotes and brackets are removed; every
            // segment must pass. Employees with no groups pass only through isNoUsers. With no
            // selection and isNoUsers false, everyone passes.
            if (emp < 4000)
                returnList = empletlist;
            else
            {
                //Get all the employess	
                empl = (Employee[])empletlist.ToArray(typeof(Employee));
                //if there are any employees
                if (empl.Length > 0)
                {
                    //return list
                    ArrayList returnlst = new ArrayList();

                    //boolean to check the group
                    bool groupFound = true;

                    //for each employee
                    foreach (Employee emplId in empl)
                    {
                        EmployeeGroupAssociation[] empGrp = null;
                        //get all the groups for the given employee
                        empGrp = EmployeeGroupAssociationRepository.
                            FindByEmployeeId(emplId.Identity.ToString());

                        //if some groups are selected check for it ( the emp should be in any 1 
                        //group not all the groups )
                        if (selectedGroups.Length > 0 && empGrp.Length > 0)
                        {
                            foreach (string group in stringArr)
                            {
                                //remove the quotes and brackets from the string and store it in
                                //new string builder and finally into a string
                                StringBuilder strbld =
                                    new StringBuilder(group);
                                string str = string.Empty;
                                strbld.Replace("'", "");
                                strbld.Replace("(", "");
                                strbld.Replace(")", "");
                                str = strbld.ToString();
                                foreach (EmployeeGroupAssociation empgrp in empGrp)
                                {
                                    //check for the group the employee is part
                                    if (str.IndexOf(empgrp.GroupId) >= 0)
                                    {
                                        groupFound = true;
                                        break;
                                    }
                                    // Set after each non-matching group, so this ends false only
                                    // when no group of the employee matched the segment.
                                    groupFound = false;
                                }
                                if (!groupFound)//if group is not found
                                    break;
                            }
                            if (groupFound)
                                ////if all hte groups are found for this particuar user
                                //then add the user
                                returnlst.Add(emplId);
                            groupFound = false;
                        }

                        //if the user has selected no user
                        if (isNoUsers && empGrp.Length == 0)
                        {
                            // The three adding branches exclude one another, so an employee is
                            // added at most once.
                            returnlst.Add(emplId);
                        }
                        //if no groups are selected and no user 
                        if (selectedGroups.Length == 0 && !isNoUsers)
                        {
                            returnlst.Add(emplId);
                        }
                        groupFound = false;
                    }
                    returnList = returnlst;
                }
            }

            // The result is null, not an empty array, when the fallback path finds no employees.
            // The short-statement path always yields an array.
            if (returnList != null)
                return (Employee[])returnList.ToArray(typeof(Employee));
            else return null;

        }

        /// <summary>
        /// return the direct reporting employee for the given employee id
        /// </summary>
        /// <param name="selectedGroups"></param>
        /// <param name="isNoUsers"></param>
        /// <returns></returns>
        public static Employee[] ReturnDirectReportingEmployees(string selectedGroups,
            bool isNoUsers, string employeeId)
        {
            //for getting the group
            StringBuilder strBld = new StringBuilder();
            //groups selected
            StringBuilder selctdUsr = new StringBuilder();
            //no users checkbox
            StringBuilder notUsr = new StringBuilder();
            // Same filtering as ReturnAllEmployees, but the base statement keeps only direct
            // reports of employeeId and has no 'root' condition. The result is an empty array,
            // never null.
            int emp = 0;
            int groupParameterIndex = 0;

            IDbCommand idbCmd = Broker.Provider.GetCommand();
            IDbDataParameter dataParam = idbCmd.CreateParameter();
            ArrayList returnList = null;
            ArrayList empletlist;
            StringBuilder query = new StringBuilder();
            string Seperator = ";";
            char[] Sep = Seperator.ToCharArray();
            Employee[] empl;
            string[] stringArr = selectedGroups.Split(Sep);

            //Querying the database
            strBld.Append("SELECT distinct * FROM employee");
            strBld.Append(" where  reporting_to = (@employeeId) and id <> (@employeeId)");



            //Querying for selected groups
            if (selectedGroups.Length > 0)
            {
                foreach (string groupSel in stringArr)
                {
                    selctdUsr.Append("(id in (select distinct (employee_id) from ");
                    selctdUsr.Append("  employee_group where group_id in ");
                    AppendGroupParameters(selctdUsr, idbCmd, groupSel, ref groupParameterIndex);
                    selctdUsr.Append(")) and ");
                }
            }

            if (isNoUsers)
                notUsr.Append("id not in (SELECT    distinct employee_id   FROM  employee_group)");

            // One named parameter serves both uses of @employeeId in the statement.
            dataParam = idbCmd.CreateParameter();
            dataParam.ParameterName = "@employeeId";
            dataParam.Value = employeeId;
            idbCmd.Parameters.Add(dataParam);

            query.Append(strBld.ToString());
            if (selctdUsr.Length > 0 && notUsr.Length > 0)
            {
                query.Append(" and ((");
                selctdUsr.Remove(selctdUsr.Length - 5, 5);//remove the ' and ' from the end
                query.Append(selctdUsr);
                query.Append(")");
                query.Append(" OR (");
                query.Append(notUsr.ToString());
                query.Append("))");
            }
            else if (selctdUsr.Length > 0 && notUsr.Length == 0)
            {
                query.Append(" and ( ");
                selctdUsr.Remove(selctdUsr.Length - 5, 5);//remove the ' and ' from the end
                query.Append(selctdUsr);
                query.Append(")");
            }
            else if (selctdUsr.Length == 0 && notUsr.Length > 0)
            {
                query.Append(" and( ");
                query.Append(notUsr.ToString());
                query.Append(")");
            }

            //get the length of the query
            emp = query.Length;
            SqlStatement stmt;
            if (emp < 4000)
                stmt = new SqlStatement(StatementType.Select,
                    idbCmd, query.ToString());
            else
                stmt = new SqlStatement(StatementType.Select,
                    idbCmd, strBld.ToString());
            //execute the query
            IList lstEmp =
                ObjectFactory.GetCollection(typeof(Employee), stmt.Execute());
            //put the results into array list
            empletlist = new ArrayList(lstEmp);
            // Same fallback as ReturnAllEmployees. A fallback that finds no employees leaves
            // returnList null, which becomes an empty array below.
            if (emp < 4000)
                returnList = empletlist;
            else
            {
                //Get all the employess	
                empl = (Employee[])empletlist.ToArray(typeof(Employee));
                //if there are any employees
                if (empl.Length > 0)
                {
                    //return list
                    ArrayList returnlst = new ArrayList();

                    //boolean to check the group
                    bool groupFound = true;

                    //for each employee
                    foreach (Employee emplId in empl)
                    {
                        EmployeeGroupAssociation[] empGrp = null;
                        //get all the groups for the given employee
                        empGrp = EmployeeGroupAssociationRepository.
                            FindByEmployeeId(emplId.Identity.ToString());

                        //if some groups are selected check for it ( the emp should be in any 1 
                        //group not all the groups )
                        if (selectedGroups.Length > 0 && empGrp.Length > 0)
                        {
                            foreach (string group in stringArr)
                            {
                                //remove the quotes and brackets from the string and store it in
                                //new string builder and finally into a string
                                StringBuilder strbld =
                                    new StringBuilder(group);
                                string str = string.Empty;
                                strbld.Replace("'", "");
                                strbld.Replace("(", "");
                                strbld.Replace(")", "");
                                str = strbld.ToString();
                                foreach (EmployeeGroupAssociation empgrp in empGrp)
                                {
                                    //check for the group the employee is part
                                    if (str.IndexOf(empgrp.GroupId) >= 0)
                                    {
                                        groupFound = true;
                                        break;
                                    }
                                    groupFound = false;
                                }
                                if (!groupFound)//if group is not found
                                    break;
                            }
                            if (groupFound)
                                ////if all hte groups are found for this particuar user
                                //then add the user
                                returnlst.Add(emplId);
                            groupFound = false;
                        }

                        //if the user has selected no user
                        if (isNoUsers && empGrp.Length == 0)
                        {
                            returnlst.Add(emplId);
                        }
                        //if no groups are selected and no user 
                        if (selectedGroups.Length == 0 && !isNoUsers)
                        {
                            returnlst.Add(emplId);
                        }
                        groupFound = false;
                    }
                    returnList = returnlst;
                }
            }

            if (returnList == null)
                return new Employee[0];
            return (Employee[])returnList.ToArray(typeof(Employee));

        }

        /// <summary>
        /// Return the in direct reporting employee for the given employee id
        /// </summary>
        /// <param name="selectedGroups"></param>
        /// <param name="isNoUsers"></param>
        /// <param name="employeeId"></param>
        /// <returns></returns>
        public static Employee[] ReturnInDirectReportingEmployees(string selectedGroups,
            bool isNoUsers, string employeeId)
        {
            // The direct reports themselves are not added. ReturnEmployeeList is called for each
            // of them and adds only their descendants, so the result holds second-level reports
            // and below, each filtered in memory.
            Employee[] emp;
            ArrayList returnList = new ArrayList();

            ArrayList empIdList = new ArrayList();
            //get employee in the tree
            emp = GetEmployeeInTree(employeeId);
            // Seeding the list with employeeId keeps the starting employee out of the walk if a
            // descendant lists it as a report.
            empIdList.Add(employeeId);
            //for each employee
            foreach (Employee emp2 in emp)
                //get the employee under the node
                ReturnEmployeeList(emp2.Identity.ToString(), ref returnList,
                    selectedGroups, ref empIdList, isNoUsers);//get more employees under the node
            return (Employee[])returnList.ToArray(typeof(Employee));

        }

        /// <summary>
        /// Get teh employees in the tree
        /// </summary>
        /// <param name="employeeId"></param>
        /// <returns></returns>
        private static Employee[] GetEmployeeInTree(string employeeId)
        {
            // Direct reports of employeeId, excluding a row whose id is employeeId. The result is
            // an empty array when there are none.
            Employee[] empl;

            StringBuilder strBld = new StringBuilder();
            IDbCommand idbCmd = Broker.Provider.GetCommand();
            IDbDataParameter dataParam = idbCmd.CreateParameter();

            strBld.Append("SELECT distinct * FROM employee");
            strBld.Append(" where  reporting_to = (@employeeId) and id <> (@employeeId)");

            dataParam = idbCmd.CreateParameter();
            dataParam.ParameterName = "@employeeId";
            dataParam.Value = employeeId;
            idbCmd.Parameters.Add(dataParam);

            SqlStatement stmt = new SqlStatement(StatementType.Select,
                idbCmd, strBld.ToString());
            //execute the query
            IList lstEmp =
                ObjectFactory.GetCollection(typeof(Employee), stmt.Execute());
            //put the results into array list
            ArrayList empleelist = new ArrayList(lstEmp);
            //get the employee array
            empl = (Employee[])empleelist.ToArray(typeof(Employee));
            return empl;

        }

        /// <summary>
        /// Return the direct and indirect reporting employees for the given employee id
        /// </summary>
        /// <param name="selectedGroups"></param>
        /// <param name="isNoUsers"></param>
        /// <param name="employeeId"></param>
        /// <returns></returns>
        public static Employee[] ReturnDirectAndIndirectReportingEmployees(string selectedGroups,
            bool isNoUsers, string employeeId)
        {
            //get the direct reporting employees
            Employee[] emp = ReturnDirectReportingEmployees(selectedGroups,
                isNoUsers, employeeId);

            // The merge relies on ArrayList.Contains, i.e. Employee.Equals, to skip employees
            // already in the direct list.
            ArrayList added_emp = new ArrayList(emp);

            //get the indirect reporting employees
            Employee[] empchk = ReturnInDirectReportingEmployees(selectedGroups,
                isNoUsers, employeeId);
            //add the employees to the list
            if (empchk.Length > 0)
            {
                foreach (Employee emplchk in empchk)
                    if (!added_emp.Contains(emplchk))
                        added_emp.Add(emplchk);
            }

            //return the employees
            return (Employee[])added_emp.ToArray(typeof(Employee));
        }

        /// <summary>
        /// Returns employees for the given groups
        /// </summary>
        /// <param name="selectedGroups"></param>
        /// <param name="isNoUsers"></param>
        /// <param name="employeeId"></param>
        /// <returns></returns>
        public static Employee[] ReturnEmployeesInGroup(string selectedGroups,
            bool isNoUsers, string employeeId)
        {
            // The private method takes employeeId first; the argument order differs from this
            // method's.
            Employee[] employeeArray = ReturnAllEmployeesInGroup(employeeId,
                selectedGroups, isNoUsers);

            return employeeArray;
        }

        /// <summary>
        /// Same filtering and 4000-character fallback as ReturnDirectReportingEmployees. The base
        /// statement here only excludes employeeId, with no reporting or 'root' condition. The
        /// result is an empty array instead of null.
        /// </summary>
        private static Employee[] ReturnAllEmployeesInGroup(string employeeId,
            string selectedGroups,
            bool isNoUsers)
        {
            //for getting the group
            StringBuilder strBld = new StringBuilder();
            //groups selected
            StringBuilder selctdUsr = new StringBuilder();
            //no users checkbox
            StringBuilder notUsr = new StringBuilder();
            int emp = 0;
            int groupParameterIndex = 0;

            IDbCommand idbCmd = Broker.Provider.GetCommand();
            IDbDataParameter dataParam = idbCmd.CreateParameter();
            ArrayList returnList = null;
            ArrayList empletlist;
            StringBuilder query = new StringBuilder();
            string Seperator = ";";
            char[] Sep = Seperator.ToCharArray();
            Employee[] empl;
            string[] stringArr = selectedGroups.Split(Sep);

            //Querying the database
            strBld.Append("SELECT distinct * FROM employee");
            strBld.Append(" where  id <> (@employeeId)");


            //Querying for selected groups
            if (selectedGroups.Length > 0)
            {
                foreach (string groupSel in stringArr)
                {
                    selctdUsr.Append("(id in (select distinct (employee_id) from ");
                    selctdUsr.Append("  employee_group where group_id in ");
                    AppendGroupParameters(selctdUsr, idbCmd, groupSel, ref groupParameterIndex);
                    selctdUsr.Append(")) and ");
                }
            }

            if (isNoUsers)
                notUsr.Append("id not in (SELECT    distinct employee_id   FROM  employee_group)");

            dataParam = idbCmd.CreateParameter();
            dataParam.ParameterName = "@employeeId";
            dataParam.Value = employeeId;
            idbCmd.Parameters.Add(dataParam);

            query.Append(strBld.ToString());
            if (selctdUsr.Length > 0 && notUsr.Length > 0)
            {
                query.Append(" and ((");
                selctdUsr.Remove(selctdUsr.Length - 5, 5);//remove the ' and ' from the end
                query.Append(selctdUsr);
                query.Append(")");
                query.Append(" OR (");
                query.Append(notUsr.ToString());
                query.Append("))");
            }
            else if (selctdUsr.Length > 0 && notUsr.Length == 0)
            {
                query.Append(" and ( ");
                selctdUsr.Remove(selctdUsr.Length - 5, 5);//remove the ' and ' from the end
                query.Append(selctdUsr);
                query.Append(")");
            }
            else if (selctdUsr.Length == 0 && notUsr.Length > 0)
            {
                query.Append(" and( ");
                query.Append(notUsr.ToString());
                query.Append(")");
            }

            //get the length of the query
            emp = query.Length;
            SqlStatement stmt;
            if (emp < 4000)
                stmt = new SqlStatement(StatementType.Select,
                    idbCmd, query.ToString());
            else
                stmt = new SqlStatement(StatementType.Select,
                    idbCmd, strBld.ToString());
            //execute the query
            IList lstEmp =
                ObjectFactory.GetCollection(typeof(Employee), stmt.Execute());
            //put the results into array list
            empletlist = new ArrayList(lstEmp);
            // A fallback that finds no employees leaves returnList null, which becomes an empty
            // array below.
            if (emp < 4000)
                returnList = empletlist;
            else
            {
                //Get all the employess	
                empl = (Employee[])empletlist.ToArray(typeof(Employee));
                //if there are any employees
                if (empl.Length > 0)
                {
                    //return list
                    ArrayList returnlst = new ArrayList();

                    //boolean to check the group
                    bool groupFound = true;

                    //for each employee
                    foreach (Employee emplId in empl)
                    {
                        EmployeeGroupAssociation[] empGrp = null;
                        //get all the groups for the given employee
                        empGrp = EmployeeGroupAssociationRepository.
                            FindByEmployeeId(emplId.Identity.ToString());

                        //if some groups are selected check for it ( the emp should be in any 1 
                        //group not all the groups )
                        if (selectedGroups.Length > 0 && empGrp.Length > 0)
                        {
                            foreach (string group in stringArr)
                            {
                                //remove the quotes and brackets from the string and store it in
                                //new string builder and finally into a string
                                StringBuilder strbld =
                                    new StringBuilder(group);
                                string str = string.Empty;
                                strbld.Replace("'", "");
                                strbld.Replace("(", "");
                                strbld.Replace(")", "");
                                str = strbld.ToString();
                                foreach (EmployeeGroupAssociation empgrp in empGrp)
                                {
                                    //check for the group the employee is part
                                    if (str.IndexOf(empgrp.GroupId) >= 0)
                                    {
                                        groupFound = true;
                                        break;
                                    }
                                    groupFound = false;
                                }
                                if (!groupFound)//if group is not found
                                    break;
                            }
                            if (groupFound)
                                ////if all hte groups are found for this particuar user
                                //then add the user
                                returnlst.Add(emplId);
                            groupFound = false;
                        }

                        //if the user has selected no user
                        if (isNoUsers && empGrp.Length == 0)
                        {
                            returnlst.Add(emplId);
                        }
                        //if no groups are selected and no user 
                        if (selectedGroups.Length == 0 && !isNoUsers)
                        {
                            returnlst.Add(emplId);
                        }
                        groupFound = false;
                    }
                    returnList = returnlst;
                }
            }
            if (returnList == null)
                return new Employee[0];
            return (Employee[])returnList.ToArray(typeof(Employee));

        }

        /// <summary>
        /// Return the employeelist for the given employeeid
        /// </summary>
        /// <param name="employeeId"></param>
        /// <param name="employeeList"></param>
        /// <param name="selectedGroups"></param>
        /// <param name="employeeIdList"></param>
        /// <param name="isNoUsers"></param>
        public static void ReturnEmployeeList(string employeeId, ref ArrayList employeeList,
            string selectedGroups, ref ArrayList employeeIdList,
            bool isNoUsers)
        {
            // Depth-first walk under employeeId. Each child not yet in employeeIdList is tested
            // against the filter. Whether or not it passes, its own reports are walked next.
            // Filtering is always in memory here: an employee with groups passes only if, for
            // every ';' segment, one of its GroupIds occurs in the segment text.
            Employee[] emp;

            string Seperator = ";";
            char[] Sep = Seperator.ToCharArray();
            //for each selected group
            string[] stringArr = selectedGroups.Split(Sep);

            //Get employees in the tree
            emp = GetEmployeeInTree(employeeId);

            if (emp != null)
            {
                if (emp.Length > 0)
                {
                    foreach (Employee emplChld in emp)
                    {
                        //if the employee is not in idlist then add the employee
                        if (!employeeIdList.Contains(emplChld.Identity.ToString()))
                        {
                            EmployeeGroupAssociation[] empGrp = null;
                            //get all the groups for the given employee
                            empGrp = EmployeeGroupAssociationRepository.
                                FindByEmployeeId(emplChld.Identity.ToString());

                            // An employee with no groups is added only through isNoUsers, whatever
                            // the selection.
                            if (selectedGroups.Length > 0)
                            {
                                bool groupFound = true;
                                //if the employee is part of the group then add the employee
                                if (empGrp.Length > 0)
                                {
                                    foreach (string group in stringArr)
                                    {
                                        //remove the quotes and brackets from the string and store it in
                                        //new string builder and finally into a string
                                        StringBuilder strbld =
                                            new StringBuilder(group);
                                        string str = string.Empty;
                                        strbld.Replace("'", "");
                                        strbld.Replace("(", "");
                                        strbld.Replace(")", "");
                                        str = strbld.ToString();
                                        foreach (EmployeeGroupAssociation empgrp in empGrp)
                                        {
                                            //check for the group the employee is part
                                            if (str.IndexOf(empgrp.GroupId) >= 0)
                                            {
                                                groupFound = true;
                                                break;
                                            }
                                            groupFound = false;
                                        }
                                        if (!groupFound)//if group is not found
                                            break;
                                    }
                                    if (groupFound)
                                        ////if all hte groups are found for this particuar user
                                        //then add the user
                                        employeeList.Add(emplChld);
                                    groupFound = false;
                                }
                            }

                            //if no user is found
                            if (isNoUsers && empGrp.Length == 0)
                                employeeList.Add(emplChld);
                            //if no groups are selected and added the employee
                            if (selectedGroups.Length == 0 && !isNoUsers)
                                employeeList.Add(emplChld);
                            //populate the direct child employees
                            ReturnEmployeeList(emplChld.Identity.ToString(),
                                ref employeeList, selectedGroups,
                                ref employeeIdList, isNoUsers);

                            //populate for u an i
                            employeeIdList.Add(emplChld.Identity.ToString());
                        }
                    }
                }
                else
                    return;
            }
            else
            {
                return;
            }

        }

        /// <summary>
        /// Gets the data table containing groupset and their corresponding groups with
        /// corresponding fields compatible with the PanelGroupSetGroup ojbect
        /// </summary>
        /// <param name="userId"></param>
        /// <returns>
        /// groupsets and their corresponding groups with corresponding fields compatible with PanelGroupSetGroup
        /// </returns>
        public static DataTable GetGroupSetsGroupAssociationForUser(string userId, bool showDisabled)
        {
            // One row per permission_type_group link of the user's permission types with
            // view_permission true, joined with the names and enabled flags of its group set and
            // group. {0} receives the enabled filter only when showDisabled is false.
            IDbCommand idbCmd = Broker.Provider.GetCommand();
            IDbDataParameter dataParam = idbCmd.CreateParameter();
            DataTable dt;
            string querySql;
            string sql = @"SELECT    PTG.* , GPS.name as group_set_name ,
				 GPS.enabled as group_set_enabled, GP.name as group_name,
				 GP.enabled as group_enabled FROM  permission_type_group PTG,
				 group_set GPS , groups GP WHERE  PTG.group_set_id = GPS.ID and
				 PTG.group_id = GP.ID and  (permission_type_id IN 
				(SELECT   permission_type_id  FROM security_user_permission_type
				 WHERE      user_id = @userId)) AND (view_permission = @enabled)
				 {0}";

            if (!showDisabled)
                querySql = string.Format(sql, @" and GPS.enabled = @groupSetEnabled and
					 GP.enabled =  @groupEnabled");
            else
                querySql = string.Format(sql, "");

            dataParam = idbCmd.CreateParameter();
            dataParam.ParameterName = "@userId";
            dataParam.Value = userId;
            idbCmd.Parameters.Add(dataParam);

            dataParam = idbCmd.CreateParameter();
            dataParam.ParameterName = "@enabled";
            // Convert.ToBoolean(1) is true, so only associations granting view are returned.
            dataParam.Value = Convert.ToBoolean(1);
            idbCmd.Parameters.Add(dataParam);

            // Must follow the same condition as the placeholder text above, so that every @-name
            // in the statement has a parameter.
            if (!showDisabled)
            {
                dataParam = idbCmd.CreateParameter();
                dataParam.ParameterName = "@groupSetEnabled";
                dataParam.Value = Convert.ToBoolean(1);
                idbCmd.Parameters.Add(dataParam);

                dataParam = idbCmd.CreateParameter();
                dataParam.ParameterName = "@groupEnabled";
                dataParam.Value = Convert.ToBoolean(1);
                idbCmd.Parameters.Add(dataParam);
            }

            SqlStatement stmt = new SqlStatement(StatementType.Select,
                idbCmd, querySql);
            //execute the query
            IList lstEmp =
                ObjectFactory.GetCollection(typeof(PanelGroupSetGroupAssociation),
                stmt.Execute());
            //put the results into array list
            ArrayList empleelist = new ArrayList(lstEmp);
            //get the employee array
            dt = Belveren.WTO.Util.DataTableFromModel.CreateDataTableForModel(
                (PanelGroupSetGroupAssociation[])empleelist.ToArray(typeof(PanelGroupSetGroupAssociation)));

            return dt;
        }


        /// <summary>
        /// Get the globalization helper
        /// </summary>
        /// <returns>GlobalizationHelper instance</returns>
        private static GlobalizationHelper GetGlobalizationHelper()
        {
            // Outside a web request there is no HttpContext, so the default constructor is used.
            // Otherwise the request's preferred languages choose the UI strings.
            if (HttpContext.Current == null)
            {
                return new GlobalizationHelper();
            }
            return new GlobalizationHelper(
                HttpContext.Current.Request.UserLanguages);
        }

        /// <summary>
        /// Get the Groups corresponding to the groupSets
        /// </summary>
        /// <param name="groupSetId"></param>
        /// <param name="groupSetTable"></param>
        /// <returns>
        /// Array of the groups corresponding to the groupSetId
        /// </returns>
        private static PanelGroup[] GetGroupsCorrespondingToGroupSets(string groupSetId,
            DataTable groupSetTable)
        {
            // Rows of the table for one group set, turned into PanelGroup items. A disabled group
            // keeps its name, followed by a space and the localized "DisabledText".
            ArrayList groups = new ArrayList();
            GlobalizationHelper globalHelper = GetGlobalizationHelper();

            string filterExpression = "GroupSetId = '{0}'";
            // Every selected row shares the same GroupSetId, so this sort does not order the
            // groups; the caller sorts the result.
            string soringExpression = "GroupSetId ASC";
            string filterFinalExpression =
                String.Format(filterExpression,
                groupSetId);

            //Sort the rows with filter
            DataRow[] rows = groupSetTable.Select(filterFinalExpression,
                soringExpression);
            //For each row,create the group Obejct
            foreach (DataRow row in rows)
            {
                StringBuilder displayText = new StringBuilder();
                // Read with Convert.ToBoolean, so a DBNull in GroupEnabled throws.
                bool isEnabled = Convert.ToBoolean(row["GroupEnabled"]);

                displayText.Append(Convert.ToString(row["GroupName"]));
                if (!isEnabled)
                {
                    displayText.Append(" ");
                    displayText.Append(globalHelper.GetUIString("DisabledText"));
                }

                groups.Add(new PanelGroup(Convert.ToString(row["GroupId"]),
                    displayText.ToString(), isEnabled));
            }
            return (PanelGroup[])groups.ToArray(typeof(PanelGroup));
        }

        /// <summary>
        /// Get all the Available Groupsets and Group for the given user
        /// </summary>
        /// <param name="userId"></param>
        /// <returns>
        /// Array containing all the groupsets and groups
        /// </returns>
        public static PanelGroupSetGroup[] GetAvailableGroupSetsAndGroups(string userId,
            bool showDisabled)
        {
            //List to store the groupsets which has been added
            ArrayList groupSetIdAdded = new ArrayList();

            //List to store the final groupsets and groups
            ArrayList groupSetsAndGroups = new ArrayList();
            // The table has one row per group set and group pair. The first row seen for a set
            // creates its entry and collects all its groups; later rows for that set are skipped.
            // Example: rows (S1,G1), (S1,G2), (S2,G3) give two entries, S1 with G1 and G2, and S2
            // with G3.
            PanelGroupSetGroup[] availableGroups;
            //Get the data of all the groupsets and groups for this user
            DataTable groupSetTable =
                GetGroupSetsGroupAssociationForUser(userId, showDisabled);                        
            GlobalizationHelper globalHelper = GetGlobalizationHelper();
            if (groupSetTable != null)
            {
                //Get the groupset and group for the user
                foreach (DataRow row in groupSetTable.Rows)
                {
                    //Each Row indicates a groupset and a corresponding group

                    //Get the groupset id
                    string groupSetId = Convert.ToString(row["GroupSetId"]);

                    //Get the display text for the groupset with ...disabled... string appended
                    StringBuilder groupSetDisplayText = new StringBuilder();
                    // Name and enabled flag are read on every row but used only from the first row
                    // of each set.
                    groupSetDisplayText.Append(Convert.ToString(row["GroupSetName"]));
                    bool isGroupSetEnabled = Convert.ToBoolean(row["GroupSetEnabled"]);
                    if (!isGroupSetEnabled)
                    {
                        groupSetDisplayText.Append(" ");
                        groupSetDisplayText.Append(globalHelper.GetUIString("DisabledText"));
                    }

                    //If the groupset has not been added already
                    if (!groupSetIdAdded.Contains(groupSetId))
                    {
                        //Create the group for the given groupset
                        PanelGroupSetGroup ps = new PanelGroupSetGroup();

                        //Put the corresponding details
                        ps.GroupSetName = groupSetDisplayText.ToString();
                        ps.GroupSetId = groupSetId;
                        ps.GroupSetEnabled = isGroupSetEnabled;
                        //Get groups corresponding to the group sets
                        PanelGroup[] groups = GetGroupsCorrespondingToGroupSets(groupSetId,
                            groupSetTable);
                        ps.AvailableGroups = groups;
                        // Sorting after the assignment still reaches ps.AvailableGroups, since
                        // both refer to the same array.
                        Array.Sort(groups, new PanelGroupComparer());
                        //Add the groupset to the final array list
                        groupSetsAndGroups.Add(ps);
                        //Add the group set to the inner list
                        groupSetIdAdded.Add(groupSetId);
                    }
                }
                // Disposed only after every row has been read, because the groups of each set are
                // selected from this table.
                groupSetTable.Dispose();
            }

            availableGroups = (PanelGroupSetGroup[])groupSetsAndGroups.ToArray(
                typeof(PanelGroupSetGroup));

            // The final order comes from PanelGroupSetGroupComparer, not from the row order of the
            // query.
            Array.Sort(availableGroups, new PanelGroupSetGroupComparer());

            return availableGroups;
        }
    }
}
