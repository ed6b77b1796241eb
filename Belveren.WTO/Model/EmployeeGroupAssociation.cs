/*
 * Maps one row of employee_group, linking an employee to a group and a group set. The employee is
 * loaded lazily from its repository on first access.
 */
using System.Text;
using Gentle.Framework;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Persistence;

namespace Belveren.WTO.Model
{
	[ TableName( "employee_group" ) ]
	public class EmployeeGroupAssociation : DomainObject
	{
		private string employeeId;
		private string groupId;
		/// <summary>
		/// Mapped without a foreign key attribute. EmployeeDetails.UserGroupSet does not read it
		/// and reaches the set through the group instead.
		/// </summary>
		private string groupSetId;
		private Employee employee;
		
		[TableColumn("employee_id")]
		[ ForeignKey( "employee", "id" ) ]
		public string EmployeeId
		{
			get
			{
				return employeeId;
			}
			set
			{
				employeeId = value;
			}
		}

		[TableColumn("group_set_id")]
		public string GroupSetId
		{
			get
			{
				return groupSetId;
			}
			set
			{
				groupSetId = value;
			}
		}
		[TableColumn("group_id")]
		[ ForeignKey( "groups", "id" ) ]
		public string GroupId
		{
			get
			{
				return groupId ;
			}
			set
			{
				groupId = value;
			}
		}

		public EmployeeGroupAssociation()
			: base()
		{
		}

		
		public Employee Employee
		{
			get
			{
				// Caches the first non-null result. If no employee is found, each read queries
				// again. Changing EmployeeId does not clear the cache.
				if( employee == null )
					employee = EmployeeRepository.FindById(EmployeeId);
				return employee;
			}
		}

		public override ValidationResult Validate()
		{			
			ValidationResult result = new ValidationResult();
			return result;
		}

		/// <summary>
		/// The text omits GroupSetId.
		/// </summary>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( "empId=" );
			builder.Append( EmployeeId );
			builder.Append( "\n" );
			builder.Append( "Group Id=" );
			builder.Append( GroupId );
			builder.Append( "\n" );
			return builder.ToString();		
		}
	}
}
