/*
 * Picks a culture for a page request and reads localized strings from the assembly's embedded
 * resources in that culture. The constructor uses the first browser language, or "en-us" when none
 * is sent or the language is not recognized. GetString, SetRiButtonImages and Culture all use that
 * one culture.
 */
using System.Globalization;
using System.Resources;
using System.Reflection;
using Belveren.Platform.Web.Controls;
using Belveren.Resourcing.UI.UserControls;
using System.Web.UI;

namespace Belveren.Resourcing.UI.Helper
{
	public class GlobalizationHelper
	{
		private CultureInfo ci;
		private ResourceManager resourceMgr;
		public GlobalizationHelper(Page globalizedPage)
		{
			resourceMgr = new ResourceManager("Belveren.Resourcing.UI.Resources.Belveren.Resourcing.UI", Assembly.GetExecutingAssembly());

			string userLanguage;
			if(globalizedPage.Request.UserLanguages != null && globalizedPage.Request.UserLanguages.Length > 0)
			{
				// The quality suffix is dropped, so "fr-CA;q=0.8" becomes "fr-CA". A neutral tag
				// such as "fr" is turned into a specific culture.
				userLanguage = globalizedPage.Request.UserLanguages[0].Split(';')[0].Trim();
			}
			else
			{
				userLanguage = "en-us";
			}
			try
			{
				ci = CultureInfo.CreateSpecificCulture(userLanguage);
			}
			catch(System.ArgumentException)
			{
				ci = CultureInfo.CreateSpecificCulture("en-us");
			}
		}

		public string GetString(string id)
		{
			return resourceMgr.GetString(id, ci);
		}

		public void SetRiButtonImages(RiButton button, string buttonType)
		{
			// Keys follow "Image" + type + state, so "Save" looks up "ImageSaveButtonOff" and the
			// three other states.
			button.ImageUrl = GetString("Image" + buttonType + "ButtonOff");
			button.ImageUrlDisabled = GetString("Image" + buttonType + "ButtonDisabled");
			button.ImageUrlOver = GetString("Image" + buttonType + "ButtonOver");
			button.ImageUrlPressed = GetString("Image" + buttonType + "ButtonOn");
		}

		public CultureInfo Culture
		{
			get
			{
				// A clone is returned so callers cannot change the helper's culture.
				return (CultureInfo) ci.Clone();
			}
		}
	}
}
