/*
 * Lists all permission types in a repeater that can be sorted by name and paged, and offers add,
 * edit and delete for each row according to the current user's actions. Page_Load checks access,
 * keeps the principal in a field and builds a ListViewHelper on every request. The list is bound
 * on the first load and rebound by the sort and paging handlers. ItemDataBound stamps each row's
 * buttons with the permission type's identity, and ItemCommand reads it back to edit or remove
 * that entry.
 */
#region Header

using System;
using System.Web.SessionState;
using Belveren.Resourcing.UI.UserControls;
using Belveren.Resourcing.Util;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Service;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.UI.Helper;
using Help = Belveren.Resourcing.UI.Help;
using PermissionTypeListSecurity = Belveren.Resourcing.UI.Security.PermissionTypeList;
using Belveren.Platform.Model;
#endregion

namespace Belveren.Resourcing.UI

{
    /// <summary>
    /// Implements IPage; PermissionTypePage uses URL() to return here after saving or cancelling.
    /// </summary>
    public class PermissionTypeListPage : System.Web.UI.Page, IPage
    {
        #region Controls

        #region Buttons

        protected Belveren.Platform.Web.Controls.RiButton addButton;

        #endregion

        protected Belveren.Resourcing.UI.UserControls.SortableColumnHeader NameSort;
        protected Belveren.Resourcing.UI.UserControls.SortableColumnHeader DescriptionSort;
        
        protected System.Web.UI.WebControls.Repeater permissionTypeList;

        protected Belveren.Resourcing.UI.UserControls.ListPageIndex listIndex;

        protected Belveren.Resourcing.UI.UserControls.MessageArea Message1;
        
        protected System.Web.UI.WebControls.Literal lblPageTitle;
        protected System.Web.UI.WebControls.Label lblLoggedInUser;
        
        protected Belveren.Resourcing.UI.UserControls.TopCap TopCap1;
        protected System.Web.UI.WebControls.Literal lblMenu;

        protected System.Web.UI.WebControls.Literal lblCopyrightAppName;
        protected System.Web.UI.WebControls.Literal lblCopyright;

        #endregion

        #region Data Members
        /// <summary>
        /// Created anew in every Page_Load from the sort headers, the page index and the repeater,
        /// and it is also handed the page's ViewState.
        /// </summary>
        Resourcing.UI.Helper.ListViewHelper listViewHelper;
        #endregion

        protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;
        /// <summary>
        /// Set in Page_Load and read in PermissionTypeList_ItemDataBound, so binding must happen
        /// after Load has run; the sort and paging handlers meet this because postback events
        /// follow Load.
        /// </summary>
        private CustomPrincipal customPrincipal;

        #region Page Interface
        public Help.HelpContext.Id HelpContext()
        {
            return Help.HelpContext.Id.PermissionTypeList;
        }

        public static string URL()
        {
            return "PermissionTypeList.aspx";
        }
        #endregion

        #region Events
        private void Page_Load(object sender, EventArgs e)
        {
            SetPageText();
            customPrincipal = (CustomPrincipal)System.Threading.Thread.CurrentPrincipal;
            if (!PermissionTypeListSecurity.CanVisitPage(customPrincipal.Actions))
            {
                Response.Redirect(Forbidden.URL());
            }
            // Without the add right, the add button stays visible but is disabled.
            if (!PermissionTypeListSecurity.CanAddPermissionType(customPrincipal.Actions))
            {
                addButton.Enabled = false;
            }
            // Also built on postbacks, because NameSort_SortHeaderClick and listIndex_Click use it
            // to rebind the list.
            listViewHelper = new Helper.ListViewHelper(this, listIndex, new UserControls.SortableColumnHeader[] { NameSort, DescriptionSort }, NameSort, permissionTypeList, this.ViewState);
            
            // On postbacks the repeater is restored from view state unless a handler rebinds it.
            if (!IsPostBack)
            {
                BindListingTable();
            }
            
        }

        private void SetPageText()
        {
            GlobalizationHelper globalizationHelper = new GlobalizationHelper(this);
            lblPageTitle.Text = globalizationHelper.GetString("ListPermissionTypes");
            lblLoggedInUser.Text = globalizationHelper.GetString("LoggedInAs") + " " + System.Threading.Thread.CurrentPrincipal.Identity.Name;
            TopCap1.Title = "Permission Types List";
            lblMenu.Text = globalizationHelper.GetString("Menu");
            NameSort.Text = globalizationHelper.GetString("Name");
            FinePrint.ApplicationName = globalizationHelper.GetString("ResourceManagement");
            FinePrint.CompanyName = globalizationHelper.GetString("Copyright");
            //Culture is getting reset after first page change, need to set it in every page
            System.Threading.Thread.CurrentThread.CurrentCulture = globalizationHelper.Culture;
        }
        #endregion
        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // Attaches the user-control events after InitializeComponent and before base.OnInit.
            WireupEvents();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.permissionTypeList.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.PermissionTypeList_ItemDataBound);
            this.permissionTypeList.ItemCommand += new System.Web.UI.WebControls.RepeaterCommandEventHandler(this.permissionTypeList_ItemCommand);
            this.addButton.Click += new System.Web.UI.ImageClickEventHandler(this.addButton_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        /// <summary>
        /// Wireup event handlers
        /// </summary>
        private void WireupEvents()
        {
            NameSort.Click += new SortableColumnHeader.ClickEventHandler(NameSort_SortHeaderClick);
            listIndex.Click += new ListPageIndex.ClickEventHandler(listIndex_Click);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Flips the sort order of the name column, then rebinds so the new order appears.
        /// </summary>
        private void NameSort_SortHeaderClick(object sender, System.EventArgs e)
        {
            listViewHelper.ToggleSortOrder(NameSort.ID);
            BindListingTable();
        }

        private void addButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Response.Redirect(PermissionTypePage.URL());
        }
        private void permissionTypeList_ItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
        {
            // One ItemCommand handler serves both row buttons, so the source control's ID decides
            // which action runs.
            System.Web.UI.Control control = (System.Web.UI.Control)e.CommandSource;
            if (control.ID.Equals("deleteButton"))
            {
                Belveren.Platform.Web.Controls.RiButton RiDeleteButton = (Belveren.Platform.Web.Controls.RiButton)e.CommandSource;
                // DataItem holds the identity string that PermissionTypeList_ItemDataBound set on
                // the button.
                string id = RiDeleteButton.DataItem;
                RemovePermissionType(id);
            }
            if (control.ID.Equals("editButton"))
            {
                Belveren.Platform.Web.Controls.RiButton RiEditButton = (Belveren.Platform.Web.Controls.RiButton)e.CommandSource;
                string id = RiEditButton.DataItem;
                EditPermissionType(id);
            }
            Belveren.Platform.Util.BelverenLogger.Debug(this, e);
        }
        #endregion

        #region Utility Methods
        private void BindListingTable()
        {
            PermissionType[] permissionTypes;
            permissionTypes = PermissionTypeRepository.FindAll();
            listViewHelper.BindListingTable(permissionTypes);
        }

        private void PermissionTypeList_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows carry no data item, so only item and alternating
            // rows are set up.
            if (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item || e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem)
            {
                PermissionType permissionType = (PermissionType)e.Item.DataItem;
                Belveren.Platform.Web.Controls.RiButton deleteButton = (Belveren.Platform.Web.Controls.RiButton)e.Item.FindControl("deleteButton");
                Belveren.Platform.Web.Controls.RiButton editButton = (Belveren.Platform.Web.Controls.RiButton)e.Item.FindControl("editButton");
                System.Web.UI.WebControls.HyperLink nameLink = (System.Web.UI.WebControls.HyperLink)e.Item.FindControl("nameLink");
                if (!PermissionTypeListSecurity.CanDeletePermissionType(customPrincipal.Actions))
                {
                    deleteButton.Enabled = false;
                }
                // Without edit rights the name stays plain text because NavigateUrl is never set;
                // with them it links to PermissionTypePage in edit mode.
                if (!PermissionTypeListSecurity.CanEditPermissionType(customPrincipal.Actions))
                {
                    editButton.Enabled = false;
                }
                else
                {
                    // The cast requires the identity to be a string.
                    nameLink.NavigateUrl = PermissionTypePage.URL((string)permissionType.Identity);
                }
                // The name is HTML-encoded before it is placed in the link text.
                nameLink.Text = System.Web.HttpUtility.HtmlEncode(permissionType.Name);
                string ids = permissionType.Identity.ToString();
                editButton.DataItem = ids;
                deleteButton.DataItem = ids;
            }
        }

        private void RemovePermissionType(String id)
        {
            CustomPrincipal customPrincipal = (CustomPrincipal)System.Threading.Thread.CurrentPrincipal;
            // The delete right is checked again here, in addition to disabling the button when the
            // row is bound.
            if (!PermissionTypeListSecurity.CanDeletePermissionType(customPrincipal.Actions))
            {
                Message1.Text = "You do not have permission do delete permission types.";
                return;
            }
            Belveren.Platform.Util.BelverenLogger.Debug(this, String.Format("Removing Permission Type {0}", id));
            // Removal goes through PermissionTypeService, which can refuse it with validation
            // messages; those are shown instead of redirecting.
            Belveren.Platform.Util.ValidationResult validationResult = PermissionTypeService.RemovePermissionType(id);
            if (validationResult.IsNotValid)
            {
                Message1.Text = validationResult.AllMessagesAsString("<br>");
                return;
            }
            // Redirects to this page so the list is rebuilt from the repository without the
            // removed entry.
            Response.Redirect(URL());
        }

        private void EditPermissionType(String id)
        {
            Response.Redirect(PermissionTypePage.URL(id));
        }

        /// <summary>
        /// Stores the chosen page number in the helper before rebinding, so the bound list shows
        /// that page.
        /// </summary>
        private void listIndex_Click(object sender, Belveren.Resourcing.UI.UserControls.ListPageIndex.ListPageIndexEventArgs e)
        {
            listViewHelper.CurrentPage = e.Page;
            BindListingTable();
            Belveren.Platform.Util.BelverenLogger.Debug(this, String.Format("Goto Page {0}", e.Page));
        }
        #endregion
    }
}
