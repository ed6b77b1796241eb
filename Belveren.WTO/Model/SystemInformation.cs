/*
 * Maps the system_information table through Gentle attributes, exposing a build number, an
 * instance identity and an integer logged_in value. Gentle's column attributes sit on private
 * properties that share backing fields with the public ones, so the stored build number is
 * read-only to callers.
 */
namespace Belveren.WTO.Model
{
	using System;
	using Gentle.Common;
    using Gentle.Framework;
    using Belveren.Platform;
    using Belveren.Platform.Model;

	[TableName("system_information")]
	public class SystemInformation : DomainObject
	{
		/// <summary>
		/// Private, so other code cannot create instances with new.
		/// </summary>
		private SystemInformation()
		{
		}

		/// <summary>
		/// Version information describes the version of the solution we are running.
		/// </summary>
		private string buildNumber;
		/// <summary>
		/// This private property carries the column mapping and a setter, while the public
		/// BuildNumber has only a getter.
		/// </summary>
		[ TableColumn("build_number")]
		private string _BuildNumber 
		{
			get { return this.buildNumber; }
			set { this.buildNumber = value; }
		}
	    public string BuildNumber {
	        get { return this.buildNumber; }
	    }

	    private Belveren.Platform.Model.DomainIdentity _instanceIdentity;
		[ TableColumn("instance_id")]
		private string _InstanceIdentityString 
		{
			// An absent identity is written as an empty string.
			get 
			{ 
				if (this._instanceIdentity == null)
					return "";

				return this._instanceIdentity.ToString();
			}
			set 
			{ 
				// Null or empty column text reads back as a null identity, so null and ""
				// round-trip to each other.
				this._instanceIdentity = null;

				if(value != null && value.Length > 0)
					this._instanceIdentity = new Belveren.Platform.Model.DomainIdentity(value); 
			}
		}
		public Belveren.Platform.Model.DomainIdentity InstanceIdentity
		{
			get { return this._instanceIdentity; }
			set { this._instanceIdentity = value; }
		}

		private int _LoggedIn;
		[TableColumn("logged_in")]
		public int LoggedIn
		{
			get { return this._LoggedIn; }
			set { this._LoggedIn = value; }
		}


        /// <summary>
        /// Checks nothing; returns a new ValidationResult constructed with no message.
        /// </summary>
        public override Belveren.Platform.Util.ValidationResult Validate()
        {
            return new Belveren.Platform.Util.ValidationResult();
        }

	}
}
