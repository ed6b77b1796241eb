/*
 * Renders the check box list through the base control into a string, then splices extra attributes
 * into each item's input and label tags and adds nowrap to every table cell. An item's own
 * rendered attributes are used, or, when they render empty, the string stored under its value in
 * the DisplayAttributes hashtable kept in view state. The scan moves forward one item at a time,
 * so each item's input and label are expected to appear in the same order as Items.
 */
#region 
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Collections;
using System.Text;
#endregion 
namespace Belveren.Web.UI.WebControls
{
	[ToolboxData( "<{0}:WTOCheckBoxList runat=server></{0}:WTOCheckBoxList>" )]
	[DefaultProperty("Text")]
	public class WTOCheckBoxList : CheckBoxList
	{
		#region public properties

		public Hashtable DisplayAttributes
		{
			set
			{
				ViewState["DisplayAttributes"] = value;
			}
		}

		#endregion

		#region private Methods

		private StringBuilder ReturnAttributeString(string itemValue)
		{
			StringBuilder returnString = new StringBuilder();
			Hashtable displayAttributes = (Hashtable)ViewState["DisplayAttributes"];
			if(displayAttributes != null && displayAttributes[itemValue] != null)
			{
				returnString.Append(displayAttributes[itemValue].ToString());
			}
			return returnString;
		}

		#endregion

	
		#region public Methods
		protected override void Render(HtmlTextWriter writer)
		{
    		StringBuilder rendered = new StringBuilder();
            TextWriter tw = new StringWriter(rendered);
			HtmlTextWriter htw = new HtmlTextWriter(tw);
			base.Render(htw);

			string src = rendered.ToString();
			int pStringBound =0;
			int intStart = 0;
			int intOtherStart = 0;

			int intLength=src.Length;

			for (int i = 0; i < Items.Count; i++) 
			{

				intLength=src.Length;
			
				intStart = src.IndexOf("<input", pStringBound, intLength - pStringBound);
				intOtherStart = src.IndexOf("<label",intStart,intLength - intStart);
			  		
				StringBuilder strAttributes = new StringBuilder();
				Items[i].Attributes.Render(new HtmlTextWriter(new StringWriter(strAttributes)));

                if(strAttributes.Length == 0)
				    strAttributes = ReturnAttributeString(Items[i].Value);

				// The label is patched before the input because it lies after it, so inserting
				// there first leaves intStart valid; offset 7 lands just past "<label " or "<input
				// ".
				src = src.Insert(intOtherStart + 7, strAttributes.ToString() + " ");
				src = src.Insert(intStart + 7, strAttributes.ToString() + " ");
			    
				// Moves the search bound to this input's closing "/>", so the next item's input
				// search starts after this one.
				pStringBound = src.IndexOf("/>", intStart, src.Length - intStart);
			}
		  
			src = src.Replace("<td>","<td nowrap>");

			writer.Write(src);
		}

		#endregion
	}
}
