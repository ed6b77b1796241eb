/*
 * Renders a text message as a full-width grey bordered table, framed by line breaks, with an icon
 * cell and a text cell, or renders nothing when Text is empty. Content picks between the error and
 * the information icon and CSS class, with error as the default. MessageAreaDesigner supplies a
 * design-time preview that shows the text, or the control's ID when the text is empty.
 */
#region using
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing.Design;
#endregion

namespace Belveren.Resourcing.UI.UserControls {
	[DefaultProperty("Text"), ToolboxData("<{0}:MessageArea runat=server></{0}:MessageArea>"), Designer(typeof(MessageAreaDesigner))]
	public class MessageArea : System.Web.UI.WebControls.WebControl {
		const string bangImageUrl = @"images\bang.gif";
		const string infoImageUrL = @"images\i.gif";
		const string errorTextCssClass = "errorText";
		const string infoTextCssClass = "infoText";

		private string text;
		[Bindable(true), Category("Appearance"), DefaultValue("")]
		public string Text {
			get { return text; }
			set { text = value; }
		}

		public enum MessageType { Error = 1, Information };
		/// <summary>
		/// An unset Content renders as an error.
		/// </summary>
		private MessageType messageType = MessageType.Error;
		[Bindable(true), Category("Appearance"), DefaultValue("")]
		public Belveren.Resourcing.UI.UserControls.MessageArea.MessageType Content {
			get { return messageType; }
			set { messageType = value; }
		}

		protected override void Render(HtmlTextWriter output) {
			// Null or empty text produces no output at all, not even the surrounding breaks.
			if (Text != null && Text.Length > 0) {
				output.Write("<br>");
				System.Web.UI.WebControls.Table table = new System.Web.UI.WebControls.Table();
				table.BorderWidth = 2;
				table.BorderColor = System.Drawing.Color.FromArgb(0xCC, 0xCC, 0xCC);
				table.BackColor = System.Drawing.Color.FromArgb(0xEE, 0xEE, 0xEE);
				table.CellPadding = 5;
				table.Width = Unit.Percentage(100);
				TableRow row = new TableRow();

				// add the image
				TableCell cell = new System.Web.UI.WebControls.TableCell();
				cell.Width  = 10;
				System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
				// Any value other than Error, including Information, gets the info icon.
				if(Content == MessageType.Error)
					image.ImageUrl = bangImageUrl;
				else
					image.ImageUrl = infoImageUrL;
				cell.Controls.Add(image);
				row.Cells.Add(cell);

				// add the message
				cell = new TableCell();
				// The CSS class follows the same Error test as the icon.
				if(Content == MessageType.Error)
					cell.CssClass = errorTextCssClass;
				else
					cell.CssClass = infoTextCssClass;

				cell.Text = Text;
				row.Cells.Add(cell);

				// build the control
				table.Rows.Add(row);
                // The table is built here and rendered straight into the output, never added to
                // Controls.
                table.RenderControl(output);
				output.Write("<br>");
			}
		}
	}

	public class MessageAreaDesigner : System.Web.UI.Design.ControlDesigner {
		/// <summary>
		/// Falls back to the ID so an empty control is still visible at design time; the preview
		/// always uses errorText, whatever Content is.
		/// </summary>
		public override string GetDesignTimeHtml() {
			MessageArea c = (MessageArea)Component;
			if (c.Text == null || c.Text.Length == 0) 
				return @"<br><table border=""1""><tr><td class=""errorText"">" + this.ID + "</td></tr></table><br>";
			else
				return @"<br><table border=""1""><tr><td class=""errorText"">" + c.Text + "</td></tr></table><br>";
		}
	}
}
