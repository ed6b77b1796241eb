using System.Web.UI;

namespace Belveren.Platform.Web.Controls
{
    /// <summary>
    /// The text box of the pages (the web roots' web.config maps every TextBox of the markup to it). Mono breaks the
    /// line after a multi-line text box's start tag and indents its text; a browser drops that line break but keeps
    /// the indent as the start of the text, so each save would add one. This text box writes its text unindented.
    /// </summary>
    public class UnindentedTextBox : System.Web.UI.WebControls.TextBox
    {
        protected override void Render(HtmlTextWriter writer)
        {
            // Kept so controls written after this one keep their indentation.
            int indent = writer.Indent;
            // With indent 0 no spaces come before the text, so a postback returns it unchanged.
            writer.Indent = 0;
            base.Render(writer);
            writer.Indent = indent;
        }
    }
}
