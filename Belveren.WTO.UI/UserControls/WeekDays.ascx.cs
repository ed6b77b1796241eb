/*
 * Wraps a check box list of days from Constants.GetAllDays and converts its checked state to and
 * from a string of zero-based item indexes, each followed by a pipe. SetSelectedDays rebinds the
 * list before applying a string, while GetSelectedDays reads whatever items the list currently
 * holds.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Collections ;
using Belveren.WTO.Util;

namespace Belveren.WTO.UI.UserControls
{
	public class WeekDays : System.Web.UI.UserControl
	{
		protected	System.Web.UI.WebControls.CheckBoxList CbxWeekDays;

		public int RepeaterCoulmnsWidth
		{
			get
			{
				return CbxWeekDays.RepeatColumns;
			}

			set
			{
				CbxWeekDays.RepeatColumns = value;
			}

		}


		public RepeatDirection RepeaterDirection
		{
			get
			{
				return  CbxWeekDays.RepeatDirection;
			}

			set
			{
				CbxWeekDays.RepeatDirection = value;
			}
		}


		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		private void BindDays()
		{
			CbxWeekDays.DataSource =  Constants.GetAllDays();
			CbxWeekDays.DataBind();
		}

		/// <summary>
		/// Indexes follow item order: checking the first and third days yields 0|2|, and checking
		/// nothing yields an empty string.
		/// </summary>
		public string GetSelectedDays()
		{
			StringBuilder sbSelectedIds = new StringBuilder(); 
			int iIndex = 0;
			foreach(ListItem li in CbxWeekDays.Items)
			{
				if(li.Selected)
				{
					sbSelectedIds.Append(iIndex.ToString());
					sbSelectedIds.Append("|");
				}
				iIndex++;
			}
			return sbSelectedIds.ToString();
		}


		public void SetSelectedDays(string selectedDays)
		{
			
			// Rebinding first rebuilds the items, so no earlier selection survives unless the
			// string names it.
			BindDays();

			// The trailing pipe leaves an empty last piece, which the loop skips; a null argument
			// throws at Split.
			ArrayList alIndex = new ArrayList(selectedDays.Split(Convert.ToChar("|")));
			
			foreach(string iIndex in alIndex)
			{
				if(iIndex!=string.Empty)
				{
					// Non-numeric or out-of-range indexes are silently ignored.
					try
					{	
						CbxWeekDays.Items[Convert.ToInt32(iIndex)].Selected = true;
					}
					catch{}
				}

			}

		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
