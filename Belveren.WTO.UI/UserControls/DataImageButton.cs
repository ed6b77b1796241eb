using System.Web.UI.WebControls;

namespace Belveren.WTO.UI.UserControls
{
	/// <summary>
	/// Extends Image Button to allow for storing a data item.
	/// </summary>
	public class DataImageButton : System.Web.UI.WebControls.ImageButton
	{
		/// <summary>
		/// A string data item that can be embedded in the object.
		/// </summary>
		public string DataItem
		{
			// Kept in view state so it survives postbacks; null when never set.
			get { return (string)ViewState["dataItem"]; }
			set
			{
				ViewState["dataItem"] = value;
			}
		}

		/// <summary>
		/// An object data item that can be embedded in the object's view state.
		/// </summary>
		public object DataObject
		{
			// The value must be a type the view state can serialize.
			get { return ViewState["dataItemObject"]; }
			set
			{
				ViewState["dataItemObject"] = value;
			}
		}
	}
}
