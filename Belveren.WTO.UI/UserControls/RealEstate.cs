using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;

namespace Belveren.WTO.UI.UserControls
{
	/// <summary>
	/// RealEstate -- a flexible web element positioning control
	/// </summary>
	[
		ToolboxData("<{0}:RealEstate runat=server></{0}:RealEstate>"),
		Designer("Belveren.Resourcing.UI.UserControls.RealEstateDesigner"),
		ParseChildren(false),
		PersistChildren(true)
	] 
	[DefaultProperty("RelativeElementId")]
	public class RealEstate : WebControl, IPostBackDataHandler {
		/// <summary>
		/// How to correct a static window position to stay on screen
		/// </summary>
		public enum CorrectionMode {
			/// Default - use OnScreen
			Default,
			/// No corrections permitted
			NoCorrection,
			/// On screen - the frame will slide to stay on screen
			OnScreen
		}

		/// <summary>
		/// How to compute the window's position: absolute or relative to some element
		/// </summary>
		public enum LocationMode {
			/// Absolute - use OffsetX and OffsetY to determine base position
			Absolute,
			/// Relative to a specific element
			ElementRelative,
			/// Relative to the parent window
			WindowRelative,
			/// Relative to the cursor position
			CursorRelative
		}

		/// <summary>
		/// Behavior of a window when the parent window is scrolled
		/// </summary>
		public enum ScrollMode {
			/// Normal - scrolls completely out of view when the browser scrolls
			Normal,
			/// Absolute - does not scroll at all with the parent window
			Absolute,
			/// StayOnScreen - Scrolls, but always remains visible
			StayOnScreen
		}

		/// <summary>
		/// How to compute the window's dimensions
		/// </summary>
		public enum SizeMode {
			/// Automatic - whatever the contents dictate
			Automatic,
			/// Absolute - use OffsetSizeX and OffsetSizeY to spedify size
			Absolute,
			/// Relative - the size is relative to the parent window
			Relative
		}

		/// <summary>
		/// Effects to perform when revealing or hiding a real estate window
		/// </summary>
		public enum TransitionEffect {
			/// No effect
			None,
			/// Fade - From nothing to full strength
			Fade,
			/// WipeUp - mimic blinds opening upwards
			WipeUp,
			/// WipeDown - mimic blinds opening downwards
			WipeDown,
			/// WipeLeft - mimic blinds opening left
			WipeLeft,
			/// WipeRight - mimic blinds opening right
			WipeRight,
            /// <summary>
            /// Box - mimic blinds opening both up and down
            /// </summary>
            Box,
            /// <summary>
            /// Circle - unfurl the circular window on the screen
            /// </summary>
            Circle,
            /// <summary>
            /// SplitVertical - Distend the circular window vertically
            /// </summary>
            SplitVertical,
            /// <summary>
            /// SplitHorizontal - Distend the circular window horizontally
            /// </summary>
            SplitHorizontal,
        }

		/// <summary>
		/// Horizontal sizing mode
		/// </summary>
		/// <returns>How to size the horizontal component of the window</returns>
		[Category("Layout"), Description("How to determine the width of the window"), DefaultValue(SizeMode.Automatic)]
		public SizeMode SizeModeX
		{
			get
			{
				// Every setting below is kept in view state so it survives postbacks; an unset key
				// returns the same default as the DefaultValue attribute, so the designer does not
				// persist it.
				object state = ViewState["sizeModeX"];
				if(null == state) return SizeMode.Automatic;
				return (SizeMode)state;
			}
			set { ViewState["sizeModeX"] = value; }
		}

		/// <summary>
		/// Vertical sizing mode
		/// </summary>
		/// <param name="mode">How to size the vertical component of the window</param>
		[Category("Layout"), Description("How to determine the height of the window"), DefaultValue(SizeMode.Automatic)]
		public SizeMode SizeModeY
		{
			get
			{
				object state = ViewState["sizeModeY"];
				if(null == state) return SizeMode.Automatic;
				return (SizeMode)state;
			}
			set { ViewState["sizeModeY"] = value; }
		}

		/// <summary>
		/// Horizontal location mode
		/// </summary>
		/// <param name="mode">How to position the horizontal component of the window</param>
		[Category("Layout"), Description("How to determine the horizontal placement of the window"), DefaultValue(LocationMode.Absolute)]
		public LocationMode LocationModeX
		{
			get
			{
				object state = ViewState["locationModeX"];
				if(null == state) return LocationMode.Absolute;
				return (LocationMode)state;
			}
			set { ViewState["locationModeX"] = value; }
		}

		/// <summary>
		/// Vertical location mode
		/// </summary>
		/// <param name="mode">How to position the vertical component of the window</param>
		[Category("Layout"), Description("How to determine the vertical placement of the window"), DefaultValue(LocationMode.Absolute)]
		public LocationMode LocationModeY
		{
			get
			{
				object state = ViewState["locationModeY"];
				if(null == state) return LocationMode.Absolute;
				return (LocationMode)state;
			}
			set { ViewState["locationModeY"] = value; }
		}

		/// <summary>
		/// Location correction - what to do if the x/y coordinate will show the control off-screen
		/// </summary>
		/// <param name="correctionLocationX">What to do about the x position</param>
		[Category("Behavior"), Description("If the specified window coordinates make the window appear out of the visible area of the browser, what corrective action should be taken"), DefaultValue(CorrectionMode.Default)]
		public CorrectionMode LocationCorrection
		{
			get
			{
				object state = ViewState["locationCorrection"];
				if(null == state) return CorrectionMode.Default;
				return (CorrectionMode)state;
			}
			set { ViewState["locationCorrection"] = value; }
		}

		/// <summary>
		/// Relative horizontal mode
		/// </summary>
		[Category("Layout"), Description("When LocationModeX is a relative mode, which horizontal point on the window relates to the relative object"), DefaultValue(HorizontalAlign.Left)]
		public HorizontalAlign RelativeModeX
		{
			get
			{
				object state = ViewState["relativeModeX"];
				if(null == state) return HorizontalAlign.Left;
				return (HorizontalAlign)state;
			}
			set { ViewState["relativeModeX"] = value; }
		}

		/// <summary>
		/// Relative vertical mode
		/// </summary>
		[Category("Layout"), Description("When LocationModeY is a relative mode, which vertical point on the window relates to the relative object"), DefaultValue(VerticalAlign.Top)]
		public VerticalAlign RelativeModeY
		{
			get
			{
				object state = ViewState["relativeModeY"];
				if(null == state) return VerticalAlign.Top;
				return (VerticalAlign)state;
			}
			set { ViewState["relativeModeY"] = value; }
		}

		/// <summary>
		/// Relative horizontal mode (to window)
		/// </summary>
		/// <value>The alignment mode relative to the window</value>
		[Category("Layout"), Description("When LocationModeX is a relative mode, which horizontal point on the relative object relates to the window's RelativeModeX"), DefaultValue(HorizontalAlign.Left)]
		public HorizontalAlign RelativeToModeX
		{
			get
			{
				object state = ViewState["relativeToModeX"];
				if(null == state) return HorizontalAlign.Left;
				return (HorizontalAlign)state;
			}
			set { ViewState["relativeToModeX"] = value; }
		}

		/// <summary>
		/// Relative vertical mode (to window)
		/// </summary>
		/// <value>The alignment mode relative to the window</value>
		[Category("Layout"), Description("When LocationModeY is a relative mode, which vertical point on the relative object relates to the window's RelativeModeY"), DefaultValue(VerticalAlign.Top)]
		public VerticalAlign RelativeToModeY
		{
			get
			{
				object state = ViewState["relativeToModeY"];
				if(null == state) return VerticalAlign.Top;
				return (VerticalAlign)state;
			}
			set { ViewState["relativeToModeY"] = value; }
		}

		/// <summary>
		/// Relative x offset - modifies the horizontal position/size of the window
		/// </summary>
		/// <value>The offset in pixels</value>
		[Category("Layout"), Description("When LocationModeX is a relative mode, this specifies an additional horizontal offset, when in absolute mode this is the x coordinate"), DefaultValue(0)]
		public int OffsetX
		{
			get
			{
				object state = ViewState["offsetX"];
				if(null == state) return 0;
				return (int)state;
			}
			set { ViewState["offsetX"] = value; }
		}

		/// <summary>
		/// Relative y offset - modifies the vertical position/size of the window
		/// </summary>
		/// <value>The offset in pixels</value>
		[Category("Layout"), Description("When LocationModeY is a relative mode, this specifies an additional vertical offset, when in absolute mode this is the y coordinate"), DefaultValue(0)]
		public int OffsetY
		{
			get
			{
				object state = ViewState["offsetY"];
				if(null == state) return 0;
				return (int)state;
			}
			set { ViewState["offsetY"] = value; }
		}

		/// <summary>
		/// Relative x size offset - modifies the size of the window
		/// </summary>
		/// <value>The offset in pixels</value>
		[Category("Layout"), Description("When SizeModeX is a relative mode, this specifies an additional width offset, when in absolute mode this is the width of the window"), DefaultValue(0)]
		public int OffsetSizeX
		{
			get
			{
				object state = ViewState["offsetSizeX"];
				if(null == state) return 0;
				return (int)state;
			}
			set { ViewState["offsetSizeX"] = value; }
		}

		/// <summary>
		/// Relative y size offset - modifies the size of the window
		/// </summary>
		/// <value>The offset in pixels</value>
		[Category("Layout"), Description("When SizeModeY is a relative mode, this specifies an additional height offset, when in absolute mode this is the height of the window"), DefaultValue(0)]
		public int OffsetSizeY
		{
			get
			{
				object state = ViewState["offsetSizeY"];
				if(null == state) return 0;
				return (int)state;
			}
			set { ViewState["offsetSizeY"] = value; }
		}

		/// <summary>
		///	Horizontal scroll mode
		/// </summary>
		[Category("Behavior"), Description("When the parent window is scrolled horizontally, what behavior should the window have"), DefaultValue(ScrollMode.Normal)]
		public ScrollMode ScrollModeX
		{
			get
			{
				object state = ViewState["scrollModeX"];
				if(null == state) return ScrollMode.Normal;
				return (ScrollMode)state;
			}
			set { ViewState["scrollModeX"] = value; }
		}

		/// <summary>
		///	Vertical scroll mode
		/// </summary>
		[Category("Behavior"), Description("When the parent window is scrolled vertically, what behavior should the window have"), DefaultValue(ScrollMode.Normal)]
		public ScrollMode ScrollModeY
		{
			get
			{
				object state = ViewState["scrollModeY"];
				if(null == state) return ScrollMode.Normal;
				return (ScrollMode)state;
			}
			set { ViewState["scrollModeY"] = value; }
		}

		/// <summary>
		/// The element on the host page that all relative transforms use as their reference
		/// </summary>
		/// <value>The element id to use for relative transforms</value>
		[Category("Behavior"), Description("The element on the page that all relative operations are performed against"), DefaultValue("")]
		public string RelativeElementId
		{
			get
			{
				object state = ViewState["relativeElementId"];
				if(null == state) return "";
				return (string)state;
			}
			set { ViewState["relativeElementId"] = value; }
		}

		/// <summary>
		/// The visual effect to use when displaying the element
		/// </summary>
		/// <value>The transition mode for showing the window</value>
		[Category("Behavior"), Description("Which effect to use to display the window"), DefaultValue(TransitionEffect.None)]
		public TransitionEffect TransitionShow
		{
			get
			{
				object state = ViewState["transitionShow"];
				if(null == state) return TransitionEffect.None;
				return (TransitionEffect)state;
			}
			set { ViewState["transitionShow"] = value; }
		}

		/// <summary>
		/// The visual effect to use when hiding the element
		/// </summary>
		/// <value>The transition mode for hiding the window</value>
		[Category("Behavior"), Description("Which effect to use to hide the window"), DefaultValue(TransitionEffect.None)]
		public TransitionEffect TransitionHide
		{
			get
			{
				object state = ViewState["transitionHide"];
				if(null == state) return TransitionEffect.None;
				return (TransitionEffect)state;
			}
			set { ViewState["transitionHide"] = value; }
		}

		/// <summary>
		/// The total duration of the Show transition in seconds
		/// </summary>
		/// <value>A floating point number of seconds for the transition to execute</value>
		[Category("Behavior"), Description("How long the transition takes to complete"), DefaultValue(0.2f)]
		public float TransitionShowDuration
		{
			get
			{
				object state = ViewState["transitionShowDuration"];
				if(null == state) return 0.2f;
				return (float)state;
			}
			set { ViewState["transitionShowDuration"] = value; }
		}

		/// <summary>
		/// The total duration of the Hide transition in seconds
		/// </summary>
		/// <value>A floating point number of seconds for the transition to execute</value>
		[Category("Behavior"), Description("How long the transition takes to complete"), DefaultValue(0.2f)]
		public float TransitionHideDuration
		{
			get
			{
				object state = ViewState["transitionHideDuration"];
				if(null == state) return 0.2f;
				return (float)state;
			}
			set { ViewState["transitionHideDuration"] = value; }
		}

		/// <summary>
		///	Where the javascript is located
		/// This should be an absolute URL, or relative to the user's document...
		/// </summary>
		[Category("Behavior"), Description("Location of the .js files"), DefaultValue("")]
		public string ScriptLocation
		{
			get
			{
				object state = ViewState["scriptLocation"];
				if(null == state) return "";
				return (string)state;
			}
			set { ViewState["scriptLocation"] = value; }
		}

		/// <summary>
		/// Whether this is visible or not
		/// </summary>
		/// <value>Whether the RealEstate element is currently shown</value>
		public override bool Visible
		{
			get
			{
				object state = ViewState["visible"];
				// Defaults to true when never set. Kept in view state instead of the base
				// property; the hidden input and startup script show or hide the div on the
				// client, and LoadPostData reads it back.
				return (null == state || true == (bool)state);
			}
			set { ViewState["visible"] = value; }
		}

		/// <summary>
		/// Whether the IFrame should hide all the comboboxes on the page
		/// </summary>
		/// <value>Boolean indicating whether to hide the selects, defaults to false</value>
		[Category("Behavior"), Description("Hide all the combo boxes on the page when realestate is visible in IE"), DefaultValue(false)]
		public bool HideCombos
		{
			get
			{
				object state = ViewState["hideCombos"];
				// Defaults to false when never set.
				return (null != state && (bool)state);
			}
			set { ViewState["hideCombos"] = value; }
		}

		/// <summary>
		/// Javascript for showing - use this with DHTML element events
		/// </summary>
		/// <value>The javascript to show the element</value>
		public string JavascriptShow
		{
			// Targets the hidden input (id ClientID), the element the startup script passes to
			// RealEstate_InitializeMembers, not the div.
			get { return "document.getElementById('" + ClientID + "').Show();"; }
		}

		/// <summary>
		/// Javascript for hiding - use this with DHTML element events
		/// </summary>
		/// <value>The javascript to hide the element</value>
		public string JavascriptHide
		{
			get { return "document.getElementById('" + ClientID + "').Hide();"; }
		}

		/// <summary>
		/// Javascript for toggling - use this with DHTML element events
		/// </summary>
		/// <value>The javascript to toggle visibility on the element</value>
		public string JavascriptToggle
		{
			get { return "document.getElementById('" + ClientID + "').ToggleDisplay();"; }
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			// With no ScriptLocation, RealEstate.js is looked up relative to the page's own URL.
			string realEstateScript = "RealEstate.js";
			if(null != ScriptLocation && 0 != ScriptLocation.Length)
			{
				// Example: ScriptLocation "~/scripts" in an application at "/app" resolves to
				// "/app/scripts"; Path.Combine may join with a backslash, which the next replace
				// turns into "/app/scripts/RealEstate.js".
				realEstateScript = Path.Combine(ResolveUrl(ScriptLocation), realEstateScript);
				realEstateScript = realEstateScript.Replace('\\','/');
			}

			StringBuilder sb = new StringBuilder();
			sb.Append("<SCRIPT LANGUAGE='javascript' SRC='");
			sb.Append(realEstateScript);
			sb.Append("'></SCRIPT>");
			sb.Append("<SCRIPT LANGUAGE='javascript'>\r\n");
			// If the include did not load, this alerts once per page instead of failing silently
			// in each control's init.
			sb.Append("if(typeof(RealEstate_InitializeMembers) == 'undefined'){alert('Error: Cannot find RealEstate.js, make sure you\\'ve set the \\'ScriptLocation\\' property correctly');}\r\n");
			sb.Append("</SCRIPT>");
			// One shared include per page, however many RealEstate controls it holds.
			if(!Page.IsClientScriptBlockRegistered("MainRealEstateScript"))
				Page.RegisterClientScriptBlock("MainRealEstateScript", sb.ToString());

			// The init function is named after ClientID, e.g. "Popup1_Init", so several controls
			// on one page do not clash.
			sb = new StringBuilder("<SCRIPT LANGUAGE='javascript'>\r\n");
			sb.Append("function ");
			sb.Append(ClientID);
			sb.Append("_Init() {\r\n");
			// Returns quietly when the library is missing, since the shared block has already
			// alerted.
			sb.Append("if(typeof(RealEstate_InitializeMembers) == 'undefined'){return;}\r\n");
			sb.Append("var realEstate = document.getElementById('");
			sb.Append(ClientID);
			sb.Append("');\r\n");
			// The hidden input is initialised first; from here on realEstate refers to the div
			// (ClientID + "Div") and every setting below goes on the div.
			sb.Append("RealEstate_InitializeMembers(realEstate);\r\n");
			sb.Append("realEstate = document.getElementById('");
			sb.Append(ClientID);
			sb.Append("Div');\r\n");
			sb.Append("realEstate.locationModeX=");
			// Each constant emitted by the GetJS converters must exist in RealEstate.js.
			sb.Append(GetJSLocation(LocationModeX));
			sb.Append(";\r\n");
			sb.Append("realEstate.locationModeY=");
			sb.Append(GetJSLocation(LocationModeY));
			sb.Append(";\r\n");
			sb.Append("realEstate.sizeModeX=");
			sb.Append(GetJSSize(SizeModeX));
			sb.Append(";\r\n");
			sb.Append("realEstate.sizeModeY=");
			sb.Append(GetJSSize(SizeModeY));
			sb.Append(";\r\n");
			sb.Append("realEstate.relativeModeX=");
			sb.Append(GetJSRelativeX(RelativeModeX));
			sb.Append(";\r\n");
			sb.Append("realEstate.relativeModeY=");
			sb.Append(GetJSRelativeY(RelativeModeY));
			sb.Append(";\r\n");
			sb.Append("realEstate.relativeToModeX=");
			sb.Append(GetJSRelativeX(RelativeToModeX));
			sb.Append(";\r\n");
			sb.Append("realEstate.relativeToModeY=");
			sb.Append(GetJSRelativeY(RelativeToModeY));
			sb.Append(";\r\n");
			sb.Append("realEstate.locationCorrection=");
			sb.Append(GetJSCorrection(LocationCorrection));
			sb.Append(";\r\n");
			sb.Append("realEstate.offsetX=");
			sb.Append(OffsetX.ToString());
			sb.Append(";\r\n");
			sb.Append("realEstate.offsetY=");
			sb.Append(OffsetY.ToString());
			sb.Append(";\r\n");
			sb.Append("realEstate.offsetSizeX=");
			sb.Append(OffsetSizeX.ToString());
			sb.Append(";\r\n");
			sb.Append("realEstate.offsetSizeY=");
			sb.Append(OffsetSizeY.ToString());
			sb.Append(";\r\n");
			sb.Append("realEstate.scrollModeX=");
			sb.Append(GetJSScroll(ScrollModeX));
			sb.Append(";\r\n");
			sb.Append("realEstate.scrollModeY=");
			sb.Append(GetJSScroll(ScrollModeY));
			sb.Append(";\r\n");
			sb.Append("realEstate.transitionShow=");
			sb.Append(GetJSTransition(TransitionShow));
			sb.Append(";\r\n");
			sb.Append("realEstate.transitionShowDuration=");
			// Invariant culture keeps the decimal point a ".", so 0.2 is never written "0,2",
			// which JavaScript would misread.
			sb.Append(TransitionShowDuration.ToString(CultureInfo.InvariantCulture));
			sb.Append(";\r\n");
			sb.Append("realEstate.transitionHide=");
			sb.Append(GetJSTransition(TransitionHide));
			sb.Append(";\r\n");
			sb.Append("realEstate.transitionHideDuration=");
			sb.Append(TransitionHideDuration.ToString(CultureInfo.InvariantCulture));
			sb.Append(";\r\n");
			// Emitted only when true; otherwise the script keeps its own default.
			if(true == HideCombos)
			{
				sb.Append("realEstate.hideCombos=true;\r\n");
			}
			if(null == RelativeElementId || 0 == RelativeElementId.Length)
			{
				// An empty id still calls SetRelativeElementId, so relative modes get an explicit
				// blank reference.
				sb.Append("realEstate.SetRelativeElementId('');\r\n");
			}
			else
			{
               
                if (null!=NamingContainer.UniqueID)
                {
                    // Tries the id with the naming container's client id prefix first, e.g.
                    // container "ctl00" and id "Anchor" give "ctl00_Anchor", because controls
                    // inside a container render with that prefix.
                    sb.Append( "if(null != document.getElementById('");
                    sb.Append(NamingContainer.ClientID+"_" + RelativeElementId);
                    sb.Append( "'))\r\n");
                    sb.Append( "realEstate.SetRelativeElementId('");
                    sb.Append(NamingContainer.ClientID + "_" + RelativeElementId);
                    sb.Append("');\r\n");
                    // This emitted else makes the unprefixed call below the fallback; when the
                    // prefixed branch is skipped, the unprefixed call runs on its own.
                    sb.Append("else\r\n");
                }
                sb.Append("realEstate.SetRelativeElementId('");
				sb.Append(RelativeElementId);
				sb.Append("');\r\n");
			}
			if(Visible)
			{
				// The div is rendered hidden, so a control visible on the server is shown at load
				// with no effect and zero duration.
				sb.Append("RealEstate_ShowWithTransition(realEstate, ");
				sb.Append(GetJSTransition(TransitionEffect.None));
				sb.Append(", 0);\r\n");
			}
			sb.Append("}\r\n");
			sb.Append(ClientID);
			sb.Append("_Init();\r\n");
			sb.Append("</SCRIPT>\r\n");
			// Keyed by ClientID so each control registers its own init; startup scripts run after
			// the form's markup exists.
			Page.RegisterStartupScript(ClientID + "InitScript", sb.ToString());
 		}

		/// <summary>
		/// Our div overflow
		/// Probably shouldn't be overridable but it's easier this way...
		/// </summary>
		protected virtual string DivOverflow { get { return "auto"; } }

		/// <summary>
		/// html override - we mimic IFRAMEs a little
		/// The style is what's important - everything is always overridden by javascript
		/// except size and position - and the div overflow mode...
		/// </summary>
		/// <param name="writer"></param>
		public override void RenderBeginTag(HtmlTextWriter writer)
		{
			// The hidden input carries visibility to the client and back; its NAME is UniqueID,
			// the key under which the framework hands its posted value to LoadPostData.
			writer.AddAttribute("ID", ClientID);
			writer.AddAttribute("NAME", UniqueID);
			writer.AddAttribute("TYPE", "HIDDEN");
			writer.AddAttribute("VALUE", (Visible ? "1" : "0"));
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();

			// Base rendering is not called, so WebControl style and attributes are not written;
			// the div starts absolute and hidden, and script positions and reveals it.
			writer.WriteBeginTag("DIV");
			writer.WriteAttribute("ID", ClientID + "Div");
			writer.Write(" STYLE=\"");
			writer.WriteStyleAttribute("position", "absolute");
			writer.WriteStyleAttribute("visibility", "hidden");
			writer.WriteStyleAttribute("overflow", DivOverflow);
			writer.Write("\"");
			writer.Write('>');
		}

		public override void RenderEndTag(HtmlTextWriter writer)
		{
			// Only the div is closed here, since the hidden input was already closed in
			// RenderBeginTag.
			writer.WriteEndTag("DIV");
		}

		/// <summary>
		/// Converts LocationMode -> javascript enumeration
		/// </summary>
		/// <param name="location">the LocationMode to convert</param>
		/// <returns>The corresponding javascript enumeration</returns>
		private string GetJSLocation(LocationMode location)
		{
			// Unmatched values fall to the default branch and map like Absolute.
			switch(location)
			{
			case LocationMode.WindowRelative:
				return "REALESTATE_LOCATION_RELATIVETOWINDOW";
			case LocationMode.ElementRelative:
				return "REALESTATE_LOCATION_RELATIVETOELEMENT";
			case LocationMode.CursorRelative:
				return "REALESTATE_LOCATION_RELATIVETOCURSOR";
			case LocationMode.Absolute:
			default:
				return "REALESTATE_LOCATION_ABSOLUTE";
			}
		}

		/// <summary>
		/// Converts SizeMode -> javascript enumeration
		/// </summary>
		/// <param name="sizeMode">the SizeMode to convert</param>
		/// <returns>The corresponding javascript enumeration</returns>
		private string GetJSSize(SizeMode size)
		{
			// Unmatched values map like Automatic.
			switch(size)
			{
			case SizeMode.Absolute:
				return "REALESTATE_SIZE_ABSOLUTE";
			case SizeMode.Relative:
				return "REALESTATE_SIZE_RELATIVE";
			case SizeMode.Automatic:
			default:
				return "REALESTATE_SIZE_AUTOMATIC";
			}
		}

		/// <summary>
		/// Converts a VerticalAlign -> javascript enumeration
		/// </summary>
		/// <param name="align">the VerticalAlign to convert</param>
		/// <returns>The corresponding javascript enumeration</returns>
		private string GetJSRelativeY(VerticalAlign align)
		{
			// Unmatched values, including NotSet, map like Top.
			switch(align)
			{
			case VerticalAlign.Bottom:
				return "REALESTATE_RELATIVEY_BOTTOM";
			case VerticalAlign.Middle:
				return "REALESTATE_RELATIVEY_MIDDLE";
			case VerticalAlign.Top:
			default:
				return "REALESTATE_RELATIVEY_TOP";
			}
		}

		/// <summary>
		/// Converts a HorizontalAlign -> javascript enumeration
		/// </summary>
		/// <param name="align">the HorizontalAlign to convert</param>
		/// <returns>The corresponding javascript enumeration</returns>
		private string GetJSRelativeX(HorizontalAlign align)
		{
			// Unmatched values, including NotSet and Justify, map like Left.
			switch(align)
			{
			case HorizontalAlign.Right:
				return "REALESTATE_RELATIVEX_RIGHT";
			case HorizontalAlign.Center:
				return "REALESTATE_RELATIVEX_CENTER";
			case HorizontalAlign.Left:
			default:
				return "REALESTATE_RELATIVEX_LEFT";
			}
		}

		/// <summary>
		/// Converts a ScrollMode -> javascript enumeration
		/// </summary>
		/// <param name="align">the ScrollMode to convert</param>
		/// <returns>The corresponding javascript enumeration</returns>
		private string GetJSScroll(ScrollMode scroll)
		{
			// Unmatched values map like Normal.
			switch(scroll)
			{
			case ScrollMode.Absolute:
				return "REALESTATE_SCROLL_ABSOLUTE";
			case ScrollMode.StayOnScreen:
				return "REALESTATE_SCROLL_STAY";
			case ScrollMode.Normal:
			default:
				return "REALESTATE_SCROLL_NORMAL";
			}
		}

		/// <summary>
		/// Converts a CorrectionMode -> javascript enumeration
		/// </summary>
		/// <param name="align">the CorrectionMode to convert</param>
		/// <returns>The corresponding javascript enumeration</returns>
		private string GetJSCorrection(CorrectionMode correction)
		{
			// Unmatched values map like Default.
			switch(correction)
			{
			case CorrectionMode.NoCorrection:
				return "REALESTATE_CORRECTION_NOCORRECTION";
			case CorrectionMode.OnScreen:
				return "REALESTATE_CORRECTION_ONSCREEN";
			case CorrectionMode.Default:
			default:
				return "REALESTATE_CORRECTION_DEFAULT";
			}
		}

		/// <summary>
		/// Converts a TransitionEffect -> javascript enumeration value
		/// </summary>
		/// <param name="align">The TransitionEffect to convert</param>
		/// <returns>The corresponding javascript enumeration</returns>
		private string GetJSTransition(TransitionEffect transition)
		{
			// Unmatched values map like None.
			switch(transition)
			{
			case TransitionEffect.Fade:
				return "REALESTATE_TRANSITION_FADE";
			case TransitionEffect.WipeUp:
				return "REALESTATE_TRANSITION_WIPEUP";
			case TransitionEffect.WipeDown:
				return "REALESTATE_TRANSITION_WIPEDOWN";
			case TransitionEffect.WipeLeft:
				return "REALESTATE_TRANSITION_WIPELEFT";
			case TransitionEffect.WipeRight:
				return "REALESTATE_TRANSITION_WIPERIGHT";
			case TransitionEffect.Box:
				return "REALESTATE_TRANSITION_BOX";
			case TransitionEffect.Circle:
				return "REALESTATE_TRANSITION_CIRCLE";
			case TransitionEffect.SplitVertical:
				return "REALESTATE_TRANSITION_SPLITVERTICAL";
			case TransitionEffect.SplitHorizontal:
				return "REALESTATE_TRANSITION_SPLITHORIZONTAL";
			case TransitionEffect.None:
			default:
				return "REALESTATE_TRANSITION_NONE";
			}
		}

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			bool oldVisible = Visible;

			// Only "1" and "0" change visibility; a missing or other value leaves it as it was.
			switch(postCollection[postDataKey])
			{
			case ("1"):
				Visible = true;
				break;
			case ("0"):
				Visible = false;
				break;
			default:
				break;
			}
			// Returning true makes the framework call RaisePostDataChangedEvent.
			return (oldVisible != Visible);
		}

		/// <summary>
		/// Raises nothing, so a visibility change made on the client is seen only through Visible.
		/// </summary>
		public void RaisePostDataChangedEvent()
		{
            
		}
	}


	/// <summary>
	/// RealEstateDesigner - an implementation of ReadWriteControlDesigner to provide
	/// designer support for the RealEstate class
	/// </summary>
    internal class RealEstateDesigner : ReadWriteControlDesigner
	{

	}

}
