using System;
using System.Collections;

namespace Belveren.WTO.Globalization
{
	/// <summary>
	/// Utility class for the Globalization Subsystem, which wraps up the
	/// two layers of Resource Files, global defaults and setting
	/// localized or overridden values
	/// </summary>
	public class GlobalizationHelper
	{
		private System.Globalization.CultureInfo ci;
		private System.Resources.ResourceManager uiResourceManager;
		private System.Resources.ResourceManager validationResourceManager;

		/// <summary>
		/// Initializes a Culture Aware instance
		/// </summary>
		/// <param name="userLanguages">
		/// User preferred languages in the format RFC 3066
		/// string</param>
		/// <important>
		/// An empty string is used to load the default language
		/// </important>
		public GlobalizationHelper(string[] userLanguages)
		{
			Globals glob = new Globals();
			string className = string.Empty;
			// The base name is the namespace prefix plus the stored class name. For example, UI
			// gives "Belveren.WTO.Globalization.Belveren.WTO.UI", which must match the embedded
			// resource name in this assembly.
			className = glob.GetClassNameForResource(Globals.ResourceType.UI);

			//Setup UI ResourceManager
			uiResourceManager = new System.Resources.ResourceManager
				("Belveren.WTO.Globalization." + className, System.Reflection.Assembly.GetExecutingAssembly());

			className = glob.GetClassNameForResource(Globals.ResourceType.ValidationMessage);

			//Setup Validation ResourceManager
			validationResourceManager = new System.Resources.ResourceManager
				("Belveren.WTO.Globalization." + className, System.Reflection.Assembly.GetExecutingAssembly());

			string langSelected;
			if (userLanguages != null && userLanguages.Length > 0)
				langSelected = userLanguages[0];
			else
				langSelected = "en-us"; // default

			langSelected = "en-us";
			ci = System.Globalization.CultureInfo.CreateSpecificCulture(langSelected);
		}

		public GlobalizationHelper()
		{
			Globals glob = new Globals();
			string className = string.Empty;
			className = glob.GetClassNameForResource(Globals.ResourceType.UI);

			//Setup UI ResourceManager
			uiResourceManager = new System.Resources.ResourceManager("Belveren.WTO.Globalization." + className, System.Reflection.Assembly.GetExecutingAssembly());


			className = glob.GetClassNameForResource(Globals.ResourceType.ValidationMessage);

			//Setup Validation ResourceManager
			validationResourceManager = new System.Resources.ResourceManager("Belveren.WTO.Globalization." + className, System.Reflection.Assembly.GetExecutingAssembly());


			string langSelected = "en-us"; // default

			ci = System.Globalization.CultureInfo.CreateSpecificCulture(langSelected);
		}
		/// <summary>
		/// Returns a UI string of the requested ID
		/// </summary>
		/// <param name="id">ID of the resource to be fetched</param>
		/// <returns>String value of the Resource</returns>
		public string GetUIString(string id)
		{
			// Lookup uses the stored culture and falls back through its parent cultures to the
			// neutral resources. A missing id returns null.
			return uiResourceManager.GetString(id,ci);
		}

		/// <summary>
		/// Returns a Validation string of the requested ID
		/// </summary>
		/// <param name="id">ID of the validation string to be fetched</param>
		/// <returns>String value of the Resource</returns>
		public string GetValidationString(string id)
		{
			return validationResourceManager.GetString(id,ci);
		}

		/// <summary>
		/// A Deep-Copy of the Culture that this instance represents
		/// </summary>
		/// <value>a System.Globalization.CultureInfo object</value>
		public System.Globalization.CultureInfo Culture
		{
			get
			{
				// A copy is returned so that changes made by callers never alter the culture used
				// for resource lookups.
				return (System.Globalization.CultureInfo) ci.Clone();
			}
		}
	}

	/// <summary>
	/// Type holder class for Globalization R&D
	/// </summary>
	public class Globals
	{
		/// <summary>
		/// Defines the resource types
		/// </summary>
		public enum ResourceType
		{
			/// <summary>
			/// Resource Class that holds all the values for the UI
			/// </summary>
			UI = 0,
			/// <summary>
			/// Resource Class that holds all the values for the Validation Messages used in the UI.
			/// </summary>
			ValidationMessage = 1
		}

		//list of resource classes
		private static ArrayList resourceClasses = new ArrayList();

		//Constructor
		public Globals()
		{
			// The list is static and shared by every instance. The lock and the Count check make
			// sure only the first constructor fills it, so concurrent construction cannot add the
			// two names twice.
			lock (resourceClasses)
			{
				if (resourceClasses.Count == 0)
				{
					resourceClasses.Add("Belveren.WTO.UI");
					resourceClasses.Add("Belveren.WTO.ValidationMessage");
				}
			}
		}

		/// <summary>
		/// Returns the Class name for the requested resource type
		/// </summary>
		/// <param name="resourceType">
		/// Resource Name for which its corresponding class name is required</param>
		/// <returns>Class name of that resource</returns>
		internal string GetClassNameForResource(ResourceType resourceType)
		{
			int returnType = 0;
			returnType = (int)resourceType;
			// The enum value is used directly as the list index, so the order of resourceClasses
			// must match ResourceType: UI = 0 and ValidationMessage = 1.
			return(resourceClasses[returnType]).ToString();
		}
	}
}
