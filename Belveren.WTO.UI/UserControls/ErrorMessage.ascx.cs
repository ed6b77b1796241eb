/*
 * Renders a non-empty Text as a full-width, one-row bordered table with a warning image cell and a
 * styled text cell, framed by line breaks. It renders nothing at all when Text is null or empty.
 * ErrorMessageDesigner gives the design surface a plain bordered placeholder showing either the
 * Text or, when Text is empty, the control's ID.
 */
namespace Belveren.WTO.UI.UserControls
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.Design;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    #region ErrorMessage
    [
    System.ComponentModel.DefaultProperty("Text"),
    ToolboxData("<{0}:ErrorMessage runat=server></{0}:ErrorMessage>"),
    Designer(typeof(ErrorMessageDesigner))
    ]
    public class ErrorMessage : WebControl
    {

        #region Constants
        /// <summary>
        /// Relative URL written out unchanged, so the browser resolves it against the address of
        /// the page that hosts the control.
        /// </summary>
        private const string bangImageUrl = "images\\bang.gif";
        private const string errorTextCssClass = "errorText";
        #endregion

        /// <summary>
        /// A plain field, not view state, so Text set in code lasts only for the current request
        /// unless it is set again.
        /// </summary>
        private string text;

        #region Text
        [
        Bindable(true),
        Category("Appearance"),
        System.ComponentModel.DefaultValue("")
        ]
        public string Text
        {
            get
            {
                return this.text;
            }

            set
            {
                this.text = value;
            }
        }
        #endregion		// Text

        protected override void Render(HtmlTextWriter output)
        {
            // The leading and trailing line breaks are inside this check as well, so an empty
            // message leaves no gap in the page.
            if (Text != null && Text.Length > 0)
            {
                output.Write("<br>");

                // The table is built fresh on each render and written directly, without joining
                // the control tree, so it keeps no state between requests.
                Table table = new Table();
                table.BorderWidth = 2;
                table.BorderColor = Color.FromArgb(204, 204, 204);
                table.BackColor = Color.FromArgb(238, 238, 238);
                table.CellPadding = 5;
                table.Width = Unit.Percentage(100);
                TableRow tableRow = new TableRow();

                TableCell bangTableCell = new TableCell();
                bangTableCell.Width = 10;
                System.Web.UI.WebControls.Image bangImage = new System.Web.UI.WebControls.Image();
                bangImage.ImageUrl = bangImageUrl;
                bangTableCell.Controls.Add(bangImage);
                tableRow.Cells.Add(bangTableCell);

                TableCell textTableCell = new TableCell();
                textTableCell.CssClass = errorTextCssClass;
                // TableCell.Text is written without HTML encoding, so any markup in the message
                // renders as markup.
                textTableCell.Text = Text;
                tableRow.Cells.Add(textTableCell);

                table.Rows.Add(tableRow);

                table.RenderControl(output);

                output.Write("<br>");
            }
        }
    }
    #endregion

    #region ErrorMessageDesigner
    /// <summary>
    /// New class to display the error message to the control
    /// </summary>
    public class ErrorMessageDesigner : ControlDesigner
    {
        #region method GetDesignTimeHtml
        /// <summary>
        /// Used only in the designer. Falling back to the designer's ID keeps an empty control
        /// visible and identifiable on the design surface.
        /// </summary>
        public override string GetDesignTimeHtml()
        {
            ErrorMessage errorMessage = (ErrorMessage)Component;
            if (errorMessage.Text == null || errorMessage.Text.Length == 0)
            {
                return ("<br>"
                    + "<table border=\"1\">"
                    + "<tr>"
                    + "<td class=\"" + "errorText" + "\">" + ID + "</td>"
                    + "</tr>"
                    + "</table>"
                    + "<br>");
            }
            else
            {
                return ("<br>"
                    + "<table border=\"1\">"
                    + "<tr>"
                    + "<td class=\"" + "errorText" + "\">" + errorMessage.Text + "</td>"
                    + "</tr>"
                    + "</table>"
                    + "<br>");
            }
        }
        #endregion
    }
    #endregion
}
