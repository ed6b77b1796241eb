/*
 * A column header control that keeps its caption, sort direction and indicator flag in view state
 * so they persist across postbacks, and picks an up arrow, down arrow or blank image from them. A
 * click on its link button is re-raised as this control's own Click event, so a containing page
 * can re-sort. OnInit must wire the button's handler before any click is delivered.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Belveren.WTO.UI.UserControls
{

    public class SortableColumnHeader : UserControl
    {
        /// <summary>
        /// Filled in by ASP.NET from the markup control with the same ID; InitializeComponent needs
        /// it to be set already.
        /// </summary>
        protected LinkButton columnButton;
        protected Image sortImage;
        
        public delegate void ClickEventHandler(object sender, System.EventArgs e);
        public event ClickEventHandler Click;
        private string uniqueId;

        public SortableColumnHeader()
        {
            this.uniqueId = System.Guid.NewGuid().ToString();
        }

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        public string SortDirection
        {
            set
            { 
                ViewState["sortDirection"] = value;
                this.SaveViewState();
            }
            get
            {
                return (string)ViewState["sortDirection"];
            }
        }

        public string Text
        {
            set
            { 
                ViewState["text"] = value;
            }
            get
            { 
                return (string)ViewState["text"];
            }
        }

        protected string ImageUrl
        {
            get
            {                
                string imageUrl;
                if ( this.ShowSortIndicator ) 
                {                
                    // Only the exact, case-sensitive "ASC" gives the up arrow; "DESC", "asc" or
                    // any other value gives the down arrow. SortDirection must be set whenever the
                    // indicator is shown.
                    if ( SortDirection.Equals( "ASC" ) ) 
                    {
                        imageUrl = "../images/sort_arrow_up.gif";
                    }
                    else 
                    {
                        imageUrl = "../images/sort_arrow_down.gif";
                    }
                }
                else 
                {
                    imageUrl = "../images/clearspacer.gif";
                }
                return imageUrl;
            }
        }

        /// <summary>
        /// Whether to show the sort indicator icon
        /// </summary>
        public bool ShowSortIndicator
        {
            get 
            { 
                // An unset key reads as false, because unboxing the null entry to bool would
                // throw.
                if ( ViewState["showSortIndicator"] == null ) return false;
                return (bool)ViewState[ "showSortIndicator" ];
            }
            set 
            { 
                ViewState[ "showSortIndicator" ] = value;
                this.SaveViewState();
            }
        }


        protected override void OnInit(EventArgs e)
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
            this.columnButton.Click += new System.EventHandler(this.columnButton_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        protected virtual void OnClick(System.EventArgs e)
        {
            // With no subscribers, a click does nothing.
            if (Click != null)
                Click(this, e);
        }

        /// <summary>
        /// Passes on the button's EventArgs, but OnClick makes this control the sender instead of
        /// the inner button.
        /// </summary>
        private void columnButton_Click(object sender, System.EventArgs e)
        {
            //raise bubble event to parent
            OnClick(e);
        }
    }
}
