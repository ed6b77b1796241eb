using System.Drawing;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Belveren.Resourcing.Util;
using System.Globalization;
using System.Resources;
using Belveren.Resourcing.UI.UserControls;
using Image = System.Web.UI.WebControls.Image;

namespace Belveren.Resourcing.UI.GUIHelper.Calendar 
{
	public class ViewHelper
	{
		/// <summary>
		/// Returns s unchanged only when it is shorter than length, so a string of exactly length
		/// characters still gains "...". Example: ("Hello", 5) gives "Hello...".
		/// </summary>
		public static string TruncateString( string s, int length )
		{
			if(s.Length < length)
			{
				return s;
			}

			return s.Substring(0, length) + "...";
		}

		public static void AddLabelToCell( TableCell cell, string text, Color textColor, string font, 
			int fontSize, bool italic, bool bold)
		{
			Label l = new Label();
			l.ForeColor = textColor;
			// An int converts to a FontUnit measured in points.
			l.Font.Size = ( FontUnit ) fontSize;
			l.Font.Bold = bold;
			l.Font.Name = font;
			l.Font.Italic = italic;
			l.Text = text;
			cell.Controls.Add(l);
		}

		public static void AddScrollTimeButton(TableCell scrollCell, string imageUrl, string controlId, DateRange.ScrollAmount scrollAmount,ImageClickEventHandler handler)
		{
			// Create the button
			DataImageButton scrollButton = new DataImageButton();
			scrollButton.ImageUrl = imageUrl;
			scrollButton.CssClass="calendarscrollbutton";
			scrollButton.EnableViewState=true;

			// The scroll amount is stored on the button itself, so one handler can serve several
			// scroll buttons.
			scrollButton.DataObject = scrollAmount;
			// ASP.NET routes the postback click by this ID, so it must be unique among the cell's
			// controls.
			scrollButton.ID = controlId;
			scrollButton.Click +=new System.Web.UI.ImageClickEventHandler(handler.Invoke);

			scrollCell.Controls.Add(scrollButton);
		}		

		/// <summary>
		/// Returns a new cell holding a one-row table: left image, the given middleCell, right
		/// image. middleCell becomes a child of that table, so the caller must not add it anywhere
		/// else.
		/// </summary>
		public static TableCell CreateGraphicsColumn(TableCell middleCell, int imageWidth,string leftImagePath, string middleImagePath, string rightImagePath)
		{
			// Create a new cell to hold the composite table which contains the image cells
			TableCell masterCell = new TableCell();
		
			// Create the composite table, its three cells and its cells' images
			Table compositeTable = new Table();
			// Zero padding and spacing let the end images sit directly against the middle cell.
			compositeTable.CellPadding = 0;
			compositeTable.CellSpacing = 0;
			compositeTable.Width = new Unit("100%");
			
			masterCell.Controls.Add(compositeTable);
			TableRow imageRow = new TableRow();
			compositeTable.Rows.Add(imageRow);

			TableCell leftImageCell = new TableCell();
			TableCell rightImageCell = new TableCell();

			// Create the left image and add it to the left cell
			Image leftImage = new Image();
			leftImage.ImageUrl = leftImagePath;
			leftImageCell.Controls.Add(leftImage);
			leftImageCell.Width = imageWidth;
	
			// set up the middle cell and apply a background image if applicable
			middleCell.HorizontalAlign = HorizontalAlign.Center;
			middleCell.Attributes.Add("background",middleImagePath);
	
			// Create the right image and add it to the right cell
			Image rightImage = new Image();
			rightImage.ImageUrl = rightImagePath;
			rightImageCell.Controls.Add(rightImage);
			rightImageCell.Width = imageWidth;

			// Add the cells to the heading row
			imageRow.Cells.Add(leftImageCell);
			imageRow.Cells.Add(middleCell);
			imageRow.Cells.Add(rightImageCell);

			return masterCell;
		}




	}
}
