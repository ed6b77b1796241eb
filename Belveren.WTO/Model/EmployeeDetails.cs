/*
 * Wraps an Employee with read-only display strings: names, login and email from the linked User,
 * the manager's name, the employee type, the login status, and the employee's groups with HTML
 * markup. Most getters query a repository on every read. Several getters also set fields that
 * other getters return. UserGroupSet fills availableGroups and categoryGroupDisabled, UserGroups
 * reads UserGroupSet first, and EmployeeType sets employeeTypeEnabled. So
 * IsAnyGroupSetGroupDisabled and EmployeeTypeEnabled only reflect data after those getters have
 * run.
 */
using System;
using Belveren.Platform.Model;
using System.Text;
using Gentle.Framework;
using Belveren.WTO.Persistence;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// Summary description for EmployeeDetails.
	/// </summary>
	public class EmployeeDetails : Employee
	{
		/// <summary>
		/// Group list built by UserGroupSet and returned by UserGroups.
		/// </summary>
		private string availableGroups=string.Empty;
		/// <summary>
		/// Manager cache. ReportingToUserName fills and reuses it, while ReportingToUser fetches
		/// afresh and then clears it.
		/// </summary>
		private Employee reportingUser= null;
		private bool employeeTypeEnabled = false;
		/// <summary>
		/// Set to true by UserGroupSet when any group set or group is disabled. Nothing resets it
		/// to false.
		/// </summary>
		private bool categoryGroupDisabled = false;
		
		public EmployeeDetails() : base() 
		{
		}		

		public string FullName
		{
			get{ return this.User.EmployeeNameFormatted; }
		}

		public string LoginName
		{
			get { return this.User.UserName; }
		}

		public string JoinDate
		{
			// Uses the current culture's short date pattern.
			get{ return JoiningDate.ToShortDateString(); }
		}

		public string ReportingToUser
		{
			get
			{
				string reportUser = string.Empty;
				
				// Always queries the repository, ignoring any cached manager.
				reportingUser = GetUser(ReportingTo);
					
				if( reportingUser == null )
					reportUser = "";
				else 
					reportUser = reportingUser.User.EmployeeNameFormatted;

				reportingUser = null;
				return  reportUser;
			}
		}
		
		private Employee GetUser( string employeeId )
		{
			return EmployeeRepository.FindById( employeeId );
		}

		public string ReportingToUserName
		{
			get
			{
				string reportUser = string.Empty;

				// Once fetched, the manager stays cached on this object. A later change to
				// ReportingTo is not seen here until ReportingToUser clears the cache.
				if( reportingUser != null )
					reportUser =  reportingUser.User.UserName;
				else {

					reportingUser = GetUser( ReportingTo );
						
					if( reportingUser == null )
						reportUser = "";
					else 
						reportUser = reportingUser.User.UserName ;					
				}
				return  reportUser;
			}
		}

		public bool IsAnyGroupSetGroupDisabled
		{
			get
			{
				return categoryGroupDisabled;
			}
		}
		/// <summary>
		/// Builds two strings from the employee's group associations. One is a group list such as
		/// "\S\A, \S\B" that is stored for UserGroups. The other holds the distinct set names such
		/// as "S" and is returned. Disabled sets and groups are wrapped in a DisabledText font tag
		/// and marked with "*".
		/// </summary>
		public string UserGroupSet
		{			
			get
			{				
				StringBuilder strbuild = new StringBuilder();
				StringBuilder strbuildCategoryGroup = new StringBuilder();
				string groupSet= string.Empty;   
				EmployeeGroupAssociation[] empGrpAssociation = null; 
				string categoryGroup = null;				

				// The employee id used here is taken from Identity.
				empGrpAssociation = EmployeeGroupAssociationRepository.FindByEmployeeId( Identity.ToString().Trim() );				
				// If the repository returns null, the method returns null (categoryGroup is never
				// assigned) and availableGroups keeps its old value.
				if( empGrpAssociation==null )
				{
					groupSet ="";
				}
				else
				{
					foreach ( EmployeeGroupAssociation empGrp in empGrpAssociation )
					{
						Group group =  GroupRepository.FindById( empGrp.GroupId );					
						GroupSet grpSet= GroupSetRepository.FindById(group.GroupSetId);
						if(grpSet!=null)
						{							
							string strCategoryGroup = strbuildCategoryGroup .ToString();
							// The check is a substring test on the text built so far. For example,
							// a set named "Sales" is skipped if "Sales East" was added earlier.
							if ( strCategoryGroup.IndexOf( grpSet.Name ) < 0 )
							{
								if (grpSet.Enabled == false)
								{
									categoryGroupDisabled = true;
									strbuildCategoryGroup .Append("<font class='DisabledText'>");
								}
								strbuildCategoryGroup .Append(grpSet.Name);
								if (grpSet.Enabled == false)
								{
									strbuildCategoryGroup .Append("*");
									strbuildCategoryGroup .Append("</font>");
								}
								strbuildCategoryGroup .Append(",");
								strbuildCategoryGroup .Append(" ");
							}							
							// Every group entry is prefixed with its set name in backslashes, even
							// when that set already appeared.
							strbuild.Append( "\\" );
							if (grpSet.Enabled == false)
								strbuild.Append("<font class='DisabledText'>");
							strbuild.Append(grpSet.Name);
							if (grpSet.Enabled == false)
							{
								strbuild.Append("*");
								strbuild.Append("</font>");
							}
							strbuild.Append( "\\" );									
						}
						// A null group clears the whole list built so far, including earlier
						// groups.
						if(group!=null)
						{
							if (group.Enabled == false)
							{
								categoryGroupDisabled = true;
								strbuild.Append("<font class='DisabledText'>");
							}
							strbuild.Append(group.Name);		
							if (group.Enabled == false)
							{
								strbuild.Append("*");
								strbuild.Append("</font>");
							}
							strbuild.Append(",");
							strbuild.Append(" ");
						}
						else
						{
							strbuild .Length = 0;
						}					
					}
						if ( strbuild .Length > 0 )
						{							
							// Drops the trailing ", " left after the last entry.
							strbuild.Remove(strbuild.Length-2,2);
							groupSet= strbuild.ToString();							
						}
						else
							groupSet = "";
						
						// Stored through the UserGroups setter, so UserGroups returns it
						// afterwards.
						UserGroups = groupSet;

						if ( strbuildCategoryGroup .Length > 0 )
						{							
							// Drops the trailing ", " after the last set name.
							strbuildCategoryGroup.Remove(strbuildCategoryGroup.Length-2,2);
							categoryGroup= strbuildCategoryGroup .ToString();							
						}
						else
							categoryGroup = "";
				}
				return categoryGroup;
			}
		}

		public string UserGroups
		{
			get
			{
				// Evaluates UserGroupSet only to refresh availableGroups and discards its result,
				// so each read repeats every lookup.
				string groupSet = UserGroupSet;
				return availableGroups ;
			}
			set { availableGroups = value; }
		}

		public string UserLoginEnabled
		{
			get
			{
				string userLoginStatus;
                if ( Enabled )
					userLoginStatus = "Yes";
				else
					userLoginStatus = "No";
				return userLoginStatus;
			}
		}

		public string EmailID
		{
			get{ return this.User.Email; }
		}
		
		public string EmployeeType
		{
			get
			{			
				// As a side effect, records the type's Enabled flag for EmployeeTypeEnabled. If
				// the type is not found, the flag keeps its previous value.
				EmployeeType emp = EmployeeTypeRepository.FindById(EmployeeTypeId);
				if( emp != null )
				{
					employeeTypeEnabled = emp.Enabled;
					return emp.Name;
				}
				else
					return "";
			}
		}
		
		/// <summary>
		/// Stays false until EmployeeType has been read.
		/// </summary>
		public bool EmployeeTypeEnabled
		{
			get
			{
				return employeeTypeEnabled;			
			}			
		}

		public string FirstName
		{
			get{return this.User.FirstName;}
		}
		
		public string LastName
		{
			get{return this.User.LastName;}
		}

		
	}
}
