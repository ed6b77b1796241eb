using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web;

namespace Belveren.Web.UI.WebControls
{
   /// <summary>
   /// This class generates a EventBar that can be used to visualize events or graph entities.
   /// This class denerates a styled span control, which can draw a bar with appropiate left,width,height and top.
   /// </summary>
   [
   DefaultProperty("Mode"),
   ToolboxData("<{0}:EventBar runat=server></{0}:EventBar>")
   ]
   public class EventBar : HtmlGenericControl, INamingContainer
   {
      #region IMPLEMENTATION OF CONSTRUCTOR
      /// <summary>
      /// Constructor of the EventBar, that sets the TagName of the  HtmlGenericControl to span
      /// </summary>
      public EventBar() {
          // Renders as a span element; Render later sets display:block on it so width and height
          // take effect.
          base.TagName = "span";
      }
      #endregion

      #region IMPLEMENTATION OF POPERTIES
      /// <summary>
      /// Overriden function for creation of new control collection in the object, whichgoes under the EventBar
      /// as a child controls.
      /// </summary>
      /// <returns></returns>
      protected override ControlCollection CreateControlCollection()
      {
         // A full ControlCollection is needed so that Render can add the text literal as a child
         // of the span.
         return new ControlCollection(this);
      }

      private string eventTextStyle = null;

      /// <summary>
      /// Default box is 50px wide and 25px high at 0,0, with a 1px solid black border on white.
      /// </summary>
      private int top = 0;

      private int left = 0;

      private int width = 50;

      private int height = 25;

      private int borderWidth = 1;

      private BorderStyle borderStyle = BorderStyle.Solid;

      private string eventText = string.Empty;

      private string onClickJavascript = string.Empty;

      private string borderColor = "black";

      private string backColor = "white";

      private HorizontalAlign textAlign = HorizontalAlign.Left;

      private string eventToolTip = string.Empty;

      /// <summary>
      /// A click handler is attached only when this is true and OnClickJavascript is also
      /// non-empty.
      /// </summary>
      private bool clickable = false;

      /// <summary>
      /// Property that sets the top of the control
      /// </summary>
      [
       Category("Appearance"),
       Bindable(true),
       Description("The Top position of the Event Bar")
      ]
      public int Top
      {
         get
         {
            // On first read the field default is copied into ViewState, so it is kept from then on
            // even if the setter is never called.
            if (this.ViewState["Top"] == null)
            {
               this.ViewState["Top"] = this.top;
            }
            else
            {
               // Once ViewState holds a value it wins over the field; the cast expects the stored
               // object to be an int.
               this.top = (int)ViewState["Top"];
            }

            return this.top;
         }
         set
         {
            if (value < 0)
            {
               this.top = 0;
            }
            else
            {
               this.top = value;
            }
            this.ViewState["Top"] = value;
         }
      }

      /// <summary>
      /// Property that sets the left of the control
      /// </summary>
      public int Left
      {
         get
         {
            if (this.ViewState["Left"] == null)
            {
               this.ViewState["Left"] = this.left;
            }
            else
            {
               this.left = (int)ViewState["Left"];
            }

            return this.left;
         }
         set
         {
            if (value < 0)
            {
               this.left = 0;
            }
            else
            {
               this.left = value;
            }
            this.ViewState["Left"] = value;
         }
      }

      /// <summary>
      /// Property that sets the width of the control
      /// </summary>
      public int Width
      {
         get
         {
            if (this.ViewState["Width"] == null)
            {
               this.ViewState["Width"] = this.width;
            }
            else
            {
               this.width = (int)ViewState["Width"];
            }

            return this.width;
         }
         set
         {
            if (value < 0)
            {
               this.width = 0;
            }
            else
            {
               this.width = value;
            }
            this.ViewState["Width"] = value;
         }
      }

      /// <summary>
      /// Property that sets the height of the control
      /// </summary>
      public int Height
      {
         get
         {
            if (this.ViewState["Height"] == null)
            {
               this.ViewState["Height"] = this.height;
            }
            else
            {
               this.height = (int)ViewState["Height"];
            }

            return this.height;
         }
         set
         {
            if (value < 0)
            {
               this.height = 0;
            }
            else
            {
               this.height = value;
            }
            this.ViewState["Height"] = value;
         }
      }

      /// <summary>
      /// Property that sets the borderwidth of the control
      /// </summary>
      public int BorderWidth
      {
         get
         {
            if (this.ViewState["BorderWidth"] == null)
            {
               this.ViewState["BorderWidth"] = this.borderWidth;
            }
            else
            {
               this.borderWidth = (int)ViewState["BorderWidth"];
            }

            return this.borderWidth;
         }
         set
         {
            if (value < 0)
            {
               this.borderWidth = 0;
            }
            else
            {
               this.borderWidth = value;
            }
            this.ViewState["BorderWidth"] = value;
         }
      }

      /// <summary>
      /// Property that sets the borderStyle of the control
      /// </summary>  
      public BorderStyle BorderStyle
      {
         get
         {
            if (this.ViewState["BorderStyle"] == null)
            {
               this.ViewState["BorderStyle"] = this.borderStyle;
            }
            else
            {
               // Stored as the enum value, so a ViewState entry of another type would fail this
               // cast.
               this.borderStyle = (BorderStyle)ViewState["BorderStyle"];
            }

            return this.borderStyle;
         }
         set
         {
            this.borderStyle = value;
            this.ViewState["BorderStyle"] = value;
         }
      }

      /// <summary>
      /// Property that sets the BorderColor of the control
      /// </summary>
      public string BorderColor
      {
         get
         {
            if (this.ViewState["BorderColor"] == null)
            {
               this.ViewState["BorderColor"] = this.borderColor;
            }
            else
            {
               this.borderColor = (string)ViewState["BorderColor"];
            }

            return this.borderColor;
         }
         set
         {
            this.borderColor = value;
            this.ViewState["BorderColor"] = value;
         }
      }

      /// <summary>
      /// Property that sets the BackColor of the control
      /// </summary>
      public string BackColor
      {
         get
         {
            if (this.ViewState["BackColor"] == null)
            {
               this.ViewState["BackColor"] = this.backColor;
            }
            else
            {
               this.backColor = (string)ViewState["BackColor"];
            }

            return this.backColor;
         }
         set
         {
            this.backColor = value;
            this.ViewState["BackColor"] = value;
         }
      }

      /// <summary>
      /// Property that sets the event tooltip on hover of the Event Bar
      /// </summary>
      public string EventToolTip
      {
         get
         {
            if (this.ViewState["EventToolTip"] == null)
            {
               this.ViewState["EventToolTip"] = this.eventToolTip;
            }
            else
            {
               this.eventToolTip = (string)ViewState["EventToolTip"];
            }

            return this.eventToolTip;
         }
         set
         {
            this.eventToolTip = value;
            this.ViewState["EventToolTip"] = value;
         }
      }

      /// <summary>
      /// Property that sets the EventTextStyle class of the control
      /// </summary>
      public string EventTextStyle
      {
         get
         {
            // The default here is null rather than empty, so Render tests it with IsNullOrEmpty.
            if (this.ViewState["EventTextStyle"] == null)
            {
               this.ViewState["EventTextStyle"] = this.eventTextStyle;
            }
            else
            {
               this.eventTextStyle = (string)ViewState["EventTextStyle"];
            }

            return this.eventTextStyle;
         }
         set
         {
            this.eventTextStyle = value;
            this.ViewState["EventTextStyle"] = value;
         }
      }

      /// <summary>
      /// Property that sets the EventText of the control
      /// </summary>
      public string EventText
      {
         get
         {
            if (this.ViewState["EventText"] == null)
            {
               this.ViewState["EventText"] = this.eventText;
            }
            else
            {
               this.eventText = (string)ViewState["EventText"];
            }

            return this.eventText;
         }
         set
         {
            this.eventText = value;
            this.ViewState["EventText"] = value;
         }
      }

      /// <summary>
      /// Property that sets the Clickable of the control
      /// </summary>
      public bool Clickable
      {
         get
         {
            if (this.ViewState["Clickable"] == null)
            {
               this.ViewState["Clickable"] = this.clickable;
            }
            else
            {
               this.clickable = (bool)ViewState["Clickable"];
            }

            return this.clickable;
         }
         set
         {
            this.clickable = value;
            this.ViewState["Clickable"] = value;
         }
      }

      /// <summary>
      /// Property that sets the text alignment of the control
      /// </summary>
      public HorizontalAlign TextAlign
      {
         get
         {
            if (this.ViewState["TextAlign"] == null)
            {
               this.ViewState["TextAlign"] = this.textAlign;
            }
            else
            {
               this.textAlign = (HorizontalAlign)ViewState["TextAlign"];
            }

            return this.textAlign;
         }
         set
         {
            this.textAlign = value;
            this.ViewState["TextAlign"] = value;
         }
      }

      /// <summary>
      /// Property that sets the OnClickJavascript of the control
      /// </summary>
      public string OnClickJavascript
      {
         get
         {
            if (this.ViewState["OnClickJavascript"] == null)
            {
               this.ViewState["OnClickJavascript"] = this.onClickJavascript;
            }
            else
            {
               this.onClickJavascript = (string)ViewState["OnClickJavascript"];
            }

            return this.onClickJavascript;
         }
         set
         {
            this.onClickJavascript = value;
            this.ViewState["OnClickJavascript"] = value;
         }
      }

      #endregion

      #region IMPLEMENTATION OF RENDERER
      /// <summary>
      /// Implementation of the rendering function of the control
      /// </summary>
      /// <param name="writer"></param>
      protected override void Render(System.Web.UI.HtmlTextWriter writer)
      {
         // build the css styles so that they can be applied to tags and descendants

          base.Style["top"] = Top.ToString() + "px";
          // Every numeric property becomes a pixel length, for example Left = 120 gives "left:
          // 120px".
          base.Style["left"] = Left.ToString() + "px";
          base.Style["width"] = Width.ToString() + "px";
          base.Style["height"] = Height.ToString() + "px";
          base.Style["border-width"] = BorderWidth.ToString() + "px";
          base.Style["border-color"] = BorderColor;
          base.Style["background-color"] = BackColor;
          // The enum name is lower-cased to form the CSS keyword, for example BorderStyle.Dashed
          // gives "dashed".
          base.Style["border-style"] = BorderStyle.ToString().ToLower();
          // Top and Left only place the bar because of absolute positioning, relative to the
          // nearest positioned ancestor.
          base.Style["position"] = "absolute";
          base.Style["z-index"] = "101";
          base.Style["display"] = "block";
          base.Style["vertical-align"] = "middle";
          // HorizontalAlign.Center becomes "center"; the enum name is used as the CSS value.
          base.Style["text-align"] = TextAlign.ToString().ToLower();
          // Together with nowrap below, this clips long text at the bar's Width instead of letting
          // it wrap or grow the bar.
          base.Style["overflow"] = "hidden";
          base.Style["cursor"] = "default";
          base.Style["white-space"] = "nowrap";
          // add the tooltip attribute
          base.Attributes["title"] = EventToolTip;

         // add the text
         if (!EventText.Equals(String.Empty))
         {
            // add a hyperlink if one is specified
            if (!OnClickJavascript.Equals(String.Empty) && Clickable)
            {
               // The pointer cursor replaces the default cursor set above, but only for bars that
               // actually respond to clicks.
               base.Attributes.Add("onClick", OnClickJavascript);
               base.Style["cursor"] = "pointer";
            }

            // span(with css-class attribut only if defined) + text + spanend 
            string strValue = "<span";

            // The class attribute is written only when a style name is set, and the name is
            // attribute-encoded.
            if (!String.IsNullOrEmpty(EventTextStyle))
            {
               strValue += " class=\"" + HttpUtility.HtmlAttributeEncode(EventTextStyle) + "\"";
            }

            // EventText is HTML-encoded, so markup in it is shown as literal text inside the inner
            // span.
            strValue += ">" + HttpUtility.HtmlEncode(EventText) + "</span>";
            LiteralControl eventStats = new LiteralControl(strValue);

            // The literal has to be added before base.Render so that it is written between the
            // span's opening and closing tags.
            this.Controls.Add(eventStats);
         }

         // Writes the span with the Style and Attributes set above, followed by its child
         // controls.
         base.Render(writer);
      }
      #endregion
   }
}
