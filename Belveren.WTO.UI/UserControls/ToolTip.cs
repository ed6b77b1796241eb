/*
 * Renders a popup box whose frame is a table of corner and edge images. Inside the frame it shows
 * either its own child controls or a label built from Text. The constructor sets cursor-relative
 * placement through the RealEstate settings. During pre-render it registers one shared script
 * include per page, plus a startup call for each instance that passes the client ID, ElementID,
 * naming-container prefix and delay to ToolTip_RegisterInstance. RenderBeginTag and RenderEndTag
 * must be used as a pair: both pick the IE or non-IE layout from the same browser test, and the
 * begin half leaves table cells open that only the matching end half closes.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Web.UI;

namespace Belveren.WTO.UI.UserControls
{
    [
        DefaultProperty("Text"),
        ToolboxData("<{0}:ToolTip runat=server></{0}:ToolTip>")
    ]
    public class ToolTip : RealEstate
    {
        #region constants

        /// <summary>
        /// Corner and edge image file names, resolved under ~/images/ by WriteCornerCell and
        /// WriteMiddleCell.
        /// </summary>
        private const string upperLeftImage = "tooltip_upperleft.gif";
        private const string upperRightImage = "tooltip_upperright.gif";
        private const string lowerLeftImage = "tooltip_lowerleft.gif";
        private const string lowerRightImage = "tooltip_lowerright.gif";
        private const string midLeftImage = "tooltip_leftback.gif";
        private const string midRightImage = "tooltip_rightback.gif";
        /// <summary>
        /// borderColor draws the content cell's top and bottom lines; shadowColor feeds the
        /// drop-shadow filter on the outer table.
        /// </summary>
        private const string borderColor = "#6d7e8f";
        private const string shadowColor = "#999999";
        /// <summary>
        /// Both corner dimensions are 8 pixels, used for the corner cell height and for the img
        /// width and height.
        /// </summary>
        private const int cornerWidth = 8;
        private const int cornerHeight = 8;
        /// <summary>
        /// CSS class placed on the content cell.
        /// </summary>
        private const string toolTipClass = "tooltip";

        #endregion

        [
            Bindable(true),
            Category("Appearance"),
            DefaultValue("")
        ]
        public string Text
        {
            get
            {
                // When nothing is stored in view state, the getter returns an empty string rather
                // than null.
                object o = ViewState["Text"];
                if (o != null)
                    return (string)o;

                return string.Empty;
            }

            set
            {
                ViewState["Text"] = value;
            }
        }

        [
            DefaultValue(""),
            Bindable(true),
            Category("Behavior")
        ]
        public string ElementID
        {
            get
            {
                object o = ViewState["ElementID"];
                if (o != null)
                    return (string)o;

                return string.Empty;
            }

            set
            {
                ViewState["ElementID"] = value;
            }
        }

        [
            Bindable(true),
            Category("Behavior"),
            DefaultValue("1000")
        ]
        public int TipDelay
        {
            get
            {
                // Stored under the view state key Delay, not TipDelay; when absent, the getter
                // falls back to 1000, matching the constructor.
                object o = ViewState["Delay"];
                if (o != null)
                    return (int)o;

                return 1000;
            }

            set
            {
                ViewState["Delay"] = value;
            }
        }
		/// <summary>
		/// These defaults are set at construction, before any markup attributes or restored view
		/// state are applied, so values declared on the tag replace them.
		/// </summary>
		public ToolTip()
		{
			ScriptLocation			= "~/scripts";

			LocationModeX			= RealEstate.LocationMode.CursorRelative;
			LocationModeY			= RealEstate.LocationMode.CursorRelative;

			// Spacing tooltip from the mouse position
			OffsetY					= 20;

			TransitionHide          = RealEstate.TransitionEffect.Fade;
            TransitionShow          = RealEstate.TransitionEffect.Fade;
            TipDelay				= 1000;
		}

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Visible is forced to false on every load, after the base handler has run.
            Visible = false;
        }

        /// <summary>
        /// Overrides the base value with the fixed string visible.
        /// </summary>
        protected override string DivOverflow
        {
            get
            {
                return "visible";
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // The include is registered under one fixed key, so several tooltips on a page share a
            // single script tag.
            StringBuilder sb = new StringBuilder("<SCRIPT LANGUAGE='javascript' SRC='");
            sb.Append(ResolveUrl("~/scripts/ToolTip.js"));
            sb.Append("'></SCRIPT>");

            if (!Page.IsClientScriptBlockRegistered("MainToolTipScript"))
            {
                Page.RegisterClientScriptBlock("MainToolTipScript", sb.ToString());
            }

            // Prefix passed to the script: the naming container's client ID plus an underscore,
            // for example Grid1_ for a container whose ClientID is Grid1; it stays empty only when
            // the container's UniqueID is null.
            string position = string.Empty;
            if (NamingContainer.UniqueID != null)
            {
                position = NamingContainer.ClientID + "_";
            }

            // Builds
            // ToolTip_RegisterInstance(document.getElementById('clientId'),'ElementID','prefix',delay);
            // with the delay written as a bare number such as 1000.
            sb = new StringBuilder("<SCRIPT LANGUAGE='javascript'>\r\n");

            sb.Append("ToolTip_RegisterInstance(document.getElementById('");
            sb.Append(ClientID);
            sb.Append("'),'");
            sb.Append(ElementID);
            sb.Append("','");
            sb.Append(position);
            sb.Append("',");
            sb.Append(TipDelay);
            sb.Append(");\r\n");

            sb.Append("</SCRIPT>\r\n");
            
            // Keyed by UniqueID so that each instance registers its own startup call.
            Page.RegisterStartupScript(UniqueID + "ToolTipScript", sb.ToString());
            
            // Any non-literal child, or any literal with non-whitespace text, counts as content
            // and stops the scan; an empty Controls collection leaves the flag false.
            bool bHaveControlsExceptLiterals = false;
            foreach (Control c in Controls)
            {
                if (c is LiteralControl)
                {
                    if ((c as LiteralControl).Text.Trim().Length != 0)
                    {
                        bHaveControlsExceptLiterals = true;
                        break;
                    }
                }
                else
                {
                    bHaveControlsExceptLiterals = true;
                    break;
                }
            }

            // With no real content, the whitespace literals are discarded and a label showing Text
            // becomes the only child; its ID is the control's ID plus ToolTipLabel, e.g.
            // tip1ToolTipLabel, or just ToolTipLabel when ID is null.
            if (!bHaveControlsExceptLiterals)
            {
                this.Controls.Clear();

                System.Web.UI.WebControls.Label myLabel = new System.Web.UI.WebControls.Label();
                Controls.Add(myLabel);
                myLabel.ID = (this.ID + "ToolTipLabel");
                myLabel.Text = Text;
            }

        }

        /// <summary>
        /// Writes a zero-spacing, borderless table start tag. The outer table also gets an IE
        /// drop-shadow filter offset 3 by 3, and an onclick that runs the base's JavascriptHide, so
        /// clicking the box hides it. The nested side tables instead ask for 100% height.
        /// </summary>
        private void WriteOpenTableTag(HtmlTextWriter output, bool mainTable, bool heightOneHundredPercent)
        {
            output.WriteBeginTag("table");
            output.WriteAttribute("cellspacing", "0");
            output.WriteAttribute("cellpadding", "0");
            output.WriteAttribute("border", "0");
            if (heightOneHundredPercent)
                output.WriteAttribute("height", "100%");

            if (mainTable)
            {
                output.Write(" STYLE=\"");
                output.WriteStyleAttribute("filter", "progid:DXImageTransform.Microsoft.dropshadow(OffX=3, OffY=3, Color='" + shadowColor + "', Positive='true')");
                output.Write("\"");
                output.Write(" ONCLICK=\"");
                output.Write(JavascriptHide);
                output.Write("\"");
            }
            
            output.Write('>');
        }

        /// <summary>
        /// Emits a complete cell holding one 8 by 8 corner image.
        /// </summary>
        private void WriteCornerCell(HtmlTextWriter output, string image)
        {
            output.WriteBeginTag("td");
            output.WriteAttribute("height", cornerHeight.ToString());
            output.Write('>');
            
            output.WriteBeginTag("img");
            output.WriteAttribute("src", ResolveUrl("~/images/"+image));
            output.WriteAttribute("width", cornerWidth.ToString());
            output.WriteAttribute("height", cornerHeight.ToString());
            output.WriteAttribute("border", "0");
            output.Write('>');

            output.WriteEndTag("td");
        }

        /// <summary>
        /// Leaves the td start tag unterminated so that callers can append attributes such as
        /// rowspan before writing the closing &gt;. Only the top and bottom borders are drawn here;
        /// the left and right edges come from the image cells beside it.
        /// </summary>
        private void WriteContentCellBeginTag(HtmlTextWriter output)
        {
            output.WriteBeginTag("td");
            output.WriteAttribute("class", toolTipClass);
            output.Write(" STYLE=\"");
            output.WriteStyleAttribute("BORDER-TOP", borderColor + " 1px solid");
            output.WriteStyleAttribute("BORDER-BOTTOM", borderColor + " 1px solid");
            output.WriteStyleAttribute("PADDING-TOP", "2px");
            output.WriteStyleAttribute("PADDING-BOTTOM", "2px");
            output.Write("\"");
            output.WriteAttribute("nowrap", "true");
        }

        /// <summary>
        /// Empty cell whose background image fills the side between the two corners.
        /// </summary>
        private void WriteMiddleCell(HtmlTextWriter output, bool left)
        {
            output.WriteBeginTag("td");
            output.WriteAttribute("BACKGROUND", ResolveUrl("~/images/"+(left?midLeftImage:midRightImage)));
            output.Write('>');

            output.WriteEndTag("td");
        }

        /// <summary>
        /// Non-IE layout: a three-row, three-column table in which the content cell spans all three
        /// rows, so the left and right columns stack corner, edge and corner around it. The content
        /// cell is left open for the child controls.
        /// </summary>
        private void RenderBeginTag_NN(HtmlTextWriter output)
        {
            WriteOpenTableTag(output, true, false);

            output.WriteFullBeginTag("tr");
            WriteCornerCell(output, upperLeftImage);
            WriteContentCellBeginTag(output);
            output.WriteAttribute("rowspan", "3");
            output.Write('>');
        }

        /// <summary>
        /// Closes the content cell, finishes row one with the upper-right corner, then writes rows
        /// two and three. Those rows hold only side cells, because the content cell's rowspan
        /// covers the middle column.
        /// </summary>
        private void RenderEndTag_NN(HtmlTextWriter output)
        {
            output.WriteEndTag("td");
            WriteCornerCell(output, upperRightImage);
            output.WriteEndTag("tr");

            output.WriteFullBeginTag("tr");
            WriteMiddleCell(output, true);
            WriteMiddleCell(output, false);
            output.WriteEndTag("tr");

            output.WriteFullBeginTag("tr");
            WriteCornerCell(output, lowerLeftImage);
            WriteCornerCell(output, lowerRightImage);
            output.WriteEndTag("tr");

            output.WriteEndTag("table");
        }

        /// <summary>
        /// IE layout: one outer row of three cells. The left cell holds a full-height nested table
        /// of upper-left corner, left edge and lower-left corner; the content cell follows and is
        /// left open for the children.
        /// </summary>
        private void RenderBeginTag_IE(HtmlTextWriter output)
        {
            WriteOpenTableTag(output, true, false);
            {
                output.WriteFullBeginTag("tr");
                {
                    output.WriteBeginTag("td");
                    output.WriteAttribute("height", "100%");
                    output.Write('>');

                    WriteOpenTableTag(output, false, true);
                    {
                        output.WriteFullBeginTag("tr");
                        WriteCornerCell(output, upperLeftImage);
                        output.WriteEndTag("tr");

                        output.WriteFullBeginTag("tr");
                        WriteMiddleCell(output, true);
                        output.WriteEndTag("tr");

                        output.WriteFullBeginTag("tr");
                        WriteCornerCell(output, lowerLeftImage);
                        output.WriteEndTag("tr");
                    }
                    output.WriteEndTag("table");

                    output.WriteEndTag("td");
                    
                    WriteContentCellBeginTag(output);
                    output.Write('>');
                }
            }
        }

        /// <summary>
        /// Closes the content cell, adds the mirrored right-side nested table, then closes the
        /// outer row and table opened by RenderBeginTag_IE.
        /// </summary>
        private void RenderEndTag_IE(HtmlTextWriter output)
        {
            {
                {
                    output.WriteEndTag("td");
                }

                output.WriteBeginTag("td");
                {
                    output.WriteAttribute("height", "100%");
                    output.Write('>');

                    WriteOpenTableTag(output, false, true);
                    {
                        output.WriteFullBeginTag("tr");
                        WriteCornerCell(output, upperRightImage);
                        output.WriteEndTag("tr");

                        output.WriteFullBeginTag("tr");
                        WriteMiddleCell(output, false);
                        output.WriteEndTag("tr");

                        output.WriteFullBeginTag("tr");
                        WriteCornerCell(output, lowerRightImage);
                        output.WriteEndTag("tr");
                    }
                    output.WriteEndTag("table");
                }
                output.WriteEndTag("td");
            }
            output.WriteEndTag("tr");
            output.WriteEndTag("table");
        }

        /// <summary>
        /// The base tag is written first and the frame inside it, so RenderEndTag closes them in
        /// reverse order.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter output)
        {
            base.RenderBeginTag(output);
            // Only a browser name exactly equal to IE selects the nested-table layout; every other
            // browser gets the rowspan layout.
            if(this.Page.Request.Browser.Browser.Equals("IE"))
            {		
                RenderBeginTag_IE(output);
            }
            else
            {
                RenderBeginTag_NN(output);
            }

            
        }

        public override void RenderEndTag(HtmlTextWriter output)
        {
            // Uses the same test as RenderBeginTag, so the closing markup matches the layout that
            // was opened.
            if (this.Page.Request.Browser.Browser.Equals("IE"))
            {
                RenderEndTag_IE(output);
            }
            else
            {
                RenderEndTag_NN(output);
            }
            
            base.RenderEndTag(output);
        }

    }
}
