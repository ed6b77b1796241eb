/*
 * Reads named application settings kept as name/value rows in the application_information table.
 * Each static property asks the repository for its row by preference name. If there is no row, it
 * builds an unsaved instance with only that name set. It then attaches a display name and, when
 * the value is empty, fills in a default. Defaults and display names exist only on the returned
 * object, because the getters never write back. Each property access queries the repository again.
 */
using System;
using Belveren.Platform.Model;
using Belveren.WTO.Persistence;
using Belveren.Platform.Util;
using Gentle.Framework;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// This class will be used to persist and retrieve any information about
	/// the application. This is usually populated by the install program
	/// </summary>
	[TableName("application_information")]
	public class ApplicationInformation : DomainObject
	{
		#region Instance Variables
		/// <summary>
		/// These start as empty strings so the static getters can call Value.Equals on an instance
		/// built without a stored row.
		/// </summary>
		private string prefName="";
		private string prefValue="";
		/// <summary>
		/// Not mapped to a column, so every static getter sets it again after the lookup.
		/// </summary>
		private string prefDisplayName="";
		private static string ActivationKeyString="ActivationKey";
		private static string ActivationKeyDisplayName="Activation Key";
		#endregion

		#region Constructors

		public ApplicationInformation()
		{
		}

		/// <summary>
		/// Used only by the static getters when the repository finds no row; the value stays empty,
		/// which triggers the default.
		/// </summary>
		private ApplicationInformation( string prefName )
		{
			this.prefName = prefName;
		}
		#endregion

		#region Properties

		public static ApplicationInformation ActivationKey 
		{
			get { 
				// The lookup returns null when no row has this preference name. That case falls
				// through to a new instance carrying the same name.
				ApplicationInformation _applicationInfo = ApplicationInformationRepository.FindByPreferenceName(ActivationKeyString);
				if(null == _applicationInfo)
					_applicationInfo = new ApplicationInformation(ActivationKeyString);
				_applicationInfo.prefDisplayName=ActivationKeyDisplayName;
				// A stored empty value gets the same default as a missing row, here "false".
				if(_applicationInfo.Value.Equals(String.Empty))
					_applicationInfo.Value="false";
				return _applicationInfo; }
		}

		public static ApplicationInformation ActivationEmail 
		{
			get { 
				ApplicationInformation _applicationInfo = ApplicationInformationRepository.FindByPreferenceName("ActivationEmail");
				if(null == _applicationInfo)
					_applicationInfo = new ApplicationInformation("ActivationEmail");
				_applicationInfo.prefDisplayName="Activation Email";
				if(_applicationInfo.Value.Equals(""))
					_applicationInfo.Value="false";
				return _applicationInfo; }
		}

		public static ApplicationInformation AuthenticationMethod
		{
			get { 
				ApplicationInformation _applicationInfo = ApplicationInformationRepository.FindByPreferenceName("AuthenticationMethod");
				if(null == _applicationInfo)
					_applicationInfo = new ApplicationInformation("AuthenticationMethod");
				_applicationInfo.prefDisplayName="Authentication Method";
				// The default is the built-in method; it is returned but not persisted.
				if(_applicationInfo.Value.Equals(""))
					_applicationInfo.Value="BuiltIn";
				return _applicationInfo; }
		}

		public static ApplicationInformation InstalledDate
		{
			get { 
				ApplicationInformation _applicationInfo = ApplicationInformationRepository.FindByPreferenceName("InstalledDate");
				if(null == _applicationInfo)
					_applicationInfo = new ApplicationInformation("InstalledDate");
				_applicationInfo.prefDisplayName="Installed Date";
				if(_applicationInfo.Value.Equals(""))
					_applicationInfo.Value=DateTime.Now.ToString();
				return _applicationInfo; }
		}
		
		public static ApplicationInformation InstallationRegistered 
		{
			get { 
				ApplicationInformation _applicationInfo = ApplicationInformationRepository.FindByPreferenceName("InstallationRegistered");
				if(null == _applicationInfo)
					_applicationInfo = new ApplicationInformation("InstallationRegistered");
				_applicationInfo.prefDisplayName="Installation Registered";
				if(_applicationInfo.Value.Equals(""))
					_applicationInfo.Value="false";
				return _applicationInfo; }
		}
		
		public static ApplicationInformation IISWebSite 
		{
			get { 
				ApplicationInformation _applicationInfo = ApplicationInformationRepository.FindByPreferenceName("IISWebSite");
				if(null == _applicationInfo)
					_applicationInfo = new ApplicationInformation("IISWebSite");
				_applicationInfo.prefDisplayName="Web Site where WTO hosted";
				if(_applicationInfo.Value.Equals(""))
					_applicationInfo.Value="Default Web Site";
				return _applicationInfo; }
		}
		
		public static ApplicationInformation IISVirtualDir 
		{
			get { 
				ApplicationInformation _applicationInfo = ApplicationInformationRepository.FindByPreferenceName("IISVirtualDir");
				if(null == _applicationInfo)
					_applicationInfo = new ApplicationInformation("IISVirtualDir");
				_applicationInfo.prefDisplayName="Virtual Directory where WTO hosted";
				if(_applicationInfo.Value.Equals(""))
					_applicationInfo.Value="WTO";
				return _applicationInfo; }
		}
		
		/// <summary>
		/// The only persisted fields are this value and the preference name below, which serves as
		/// the lookup key.
		/// </summary>
		[TableColumnAttribute("preference_value")]
		public string Value
		{
			get {
				return prefValue; }
			set {
                prefValue = value; }
		}

		[TableColumnAttribute("preference_name")]
		public string PreferenceName
		{
			get {
				return prefName; }
			set {
				prefName = value; }
		}
		#endregion

		#region DomainObject Members

		public override ValidationResult Validate()
		{
			// No checks are made, so any name/value pair validates.
			ValidationResult validationResult = new ValidationResult();
			return validationResult;
		}
		#endregion
	}
}
