/*
 * Adds a text value and an object value to a LinkButton, both stored in ViewState, so that a
 * postback handler can recover which data item the clicked link stood for.
 */
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Belveren.Resourcing.UI.UserControls {
	public class DataLinkButton : LinkButton	{
		public DataLinkButton()	{
		}

		public string DataItem {
			get {
				// Returns null when no value was stored, because the cast to string passes a null
				// through.
				return (string) ViewState["dataItem"];
			} 
			set {
				ViewState["dataItem"] = value;
			}
		}
		public object DataObject {
			get{
				// The value is persisted with the page's view state, so it has to be a type that
				// view state can serialize.
				return ViewState["dataItemObject"];
			}
			set{
				ViewState["dataItemObject"] = value;
			}
		}
	}
}
