namespace Belveren.WTO.UI.UserControls
{
	/// <summary>The product's fine print (its name and its maker's) at the foot of a page.</summary>
	public class FinePrint : System.Web.UI.UserControl
	{
	}
}
