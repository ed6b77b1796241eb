/*
 * Maps one row of employee_email_notifications: an employee id with a foreign key to employee.id,
 * and a NotificationType value.
 */
using System.Text;
using Gentle.Framework;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Util;

namespace Belveren.WTO.Model
{
	[ TableName( "employee_email_notifications" ) ]
	public class EmployeeEmailNotification : DomainObject
	{
		private string employeeId;
		private Constants.NotificationType emailNotifications;

		public EmployeeEmailNotification()
		{
		}

		[ ForeignKey( "employee", "id" ) ]
		[TableColumn("employee_id")]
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

		[TableColumn("notification_type")]
		public Constants.NotificationType EmailNotifications
		{
			get
			{
				return emailNotifications;
			}
			set
			{
				emailNotifications = value;
			}
		}

		/// <summary>
		/// Adds no messages, so this object never fails validation.
		/// </summary>
		public override ValidationResult Validate()
		{			
			ValidationResult result = new ValidationResult();
			return result;
		}

		/// <summary>
		/// Produces two lines, for example "empId=E1" followed by "EmailNotifications=" and the
		/// enum value's name.
		/// </summary>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( "empId=" );
			builder.Append( EmployeeId );
			builder.Append( "\n" );
			builder.Append( "EmailNotifications=" );
			builder.Append( EmailNotifications.ToString() );
			builder.Append( "\n" );
			return builder.ToString();		
		}
	}
}
