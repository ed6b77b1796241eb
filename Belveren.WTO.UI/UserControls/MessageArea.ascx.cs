using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI.Design;

namespace Belveren.WTO.UI.UserControls
{
	/// <summary>
	///		Summary description for MessageArea.
	/// </summary>
	[
	DefaultProperty("Text"), 
	ToolboxData("<{0}:MessagArea runat=server></{0}:MessagArea>"),
	Designer(typeof(MessageAreaDesigner))
	]
	public class MessageArea : WebControl
	{		
		private const string bangImageUrl	=	"images/bang.gif";
		private const string infoImageUrL	=	"images/i.gif";
		private const string errorTextCssClass	=	"errorText";
		private const string infoTextCssClass	=	"infoText";

		#region Properties
		[
		DefaultValue(""), 
		Category("Appearance"),
		Bindable(true)
		]
		public string Text
		{
			get
			{
				return text;
			}

			set
			{
				text = value;
			}
		}
		

		[
		Bindable(true),
		DefaultValue(""), 
		Category("Appearance")
		]
		public MessageType Content
		{
			get
			{
				return this.messageType;
			}
			set
			{
				messageType = value;
			}
		}

		/// <summary>
		/// A enum to indicate whether the message is an error message or
		/// an information.
		/// </summary>
		public enum MessageType
		{
			Error = 1, Information = 2
		};
		#endregion

		#region Private variables
		private MessageType messageType = MessageType.Error;
		private string text;
		#endregion
		#region Overriden methods
		/// <summary>
		/// Overriden method where the control is rendered.
		/// </summary>
		/// <param name="output"></param>
		protected override void Render(HtmlTextWriter output)
		{
			if(Text != null && Text.Length > 0)
			{
				output.Write("<br>");

				Table messageTable;
				TableRow messageRow;
				TableCell iconCell, messageCell;

				System.Web.UI.WebControls.Image icon;

				messageTable	= new Table();
				messageRow		= new TableRow();				
				messageCell		= new TableCell();
				iconCell		= new TableCell();

				messageTable.BorderWidth	= 2;
				messageTable.CssClass		= "TabelBorder";

				messageTable.BorderColor	= Color.FromArgb(0xcc,0xcc,0xcc);
				messageTable.BackColor		= Color.FromArgb(0xee,0xee,0xee);
				messageTable.CellPadding	= 5;
				messageTable.Width			= Unit.Percentage(100);
				
				iconCell.Width				= 10;
				
				icon						= new System.Web.UI.WebControls.Image();
				if(this.Content == MessageType.Error)
					icon.ImageUrl				= bangImageUrl;
				else
					icon.ImageUrl				= infoImageUrL;				

				iconCell.Controls.Add(icon);

				messageRow.Cells.Add(iconCell);
				
				if(this.Content == MessageType.Error)					
					messageCell.CssClass = errorTextCssClass;
				else
					messageCell.CssClass = infoTextCssClass;

				messageCell.Text = Text;
				
				messageRow.Cells.Add(messageCell);

				messageTable.Rows.Add(messageRow);

				messageTable.RenderControl(output);

				output.Write("<br>");
			}
		}
		#endregion		
	}

	/// <summary>
	/// Allows the messageArea control to appear properly when it is showin in the Designer.
	/// </summary>
	public class MessageAreaDesigner : ControlDesigner
	{
		/// <summary>
		/// Gets the HTML to be rendered at Design time.
		/// </summary>
		/// <returns>The HTML to be rendered.</returns>
		public override string GetDesignTimeHtml()
		{
			MessageArea messageArea = (MessageArea)Component;					
			if(messageArea.Text == null || messageArea.Text.Length == 0)
				return "<br>" +
					"<table class=\"TabelBorder\"><tr><td class=\"errorText\">" + 
					this.ID + "</td></tr></table>" +
					"<br>";
			else
				return "<br>" +
					"<table class=\"TabelBorder\"><tr><td class=\"errorText\">" + 
					messageArea.Text + "</td></tr></table>" +
					"<br>";
		}
	}
}
