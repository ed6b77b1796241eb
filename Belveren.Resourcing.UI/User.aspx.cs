/*
 * Drives the web form that adds or edits a resource: names, login, password, email, booking and
 * enabled flags, permission types and skill capabilities. Page_Load checks the current principal's
 * actions and treats a request without an id parameter as add mode. On the first request it fills
 * the controls from the repositories through PopulatePage and DataBind. After that, the skills
 * repeater carries the working list of capabilities across postbacks: adding or removing a skill
 * rebuilds that list from the rendered rows and binds it again. Saving copies the form into a
 * Resource and its Authentication and collects validation and license messages. Both records are
 * written in one transaction only when no message makes the result invalid.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Belveren.Platform.Model;
using Belveren.Platform.Persistence;
using Belveren.Platform.Util;
using Belveren.Platform.Web.Controls;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.Util;
using Belveren.Resourcing.UI.Security;
using Belveren.Resourcing.UI.UserControls;
using Belveren.Resourcing.UI.Helper;
using Belveren.Resourcing.UI.Help;
using PermissionType = Belveren.Resourcing.Model.PermissionType;
using Skill = Belveren.Resourcing.Model.Skill;
using SkillLevel = Belveren.Resourcing.Model.SkillLevel;

namespace Belveren.Resourcing.UI
{
  /// <summary>
  /// Code-behind for User.aspx; it also provides the help context and URL builders that other pages
  /// use to link here.
  /// </summary>
  public class UserPage : System.Web.UI.Page, IPage
  {
    protected TextBox txtFirstName;
    protected TextBox txtUserName;
    protected TextBox txtLastName;
    protected PasswordBox txtPassword;
    protected PasswordBox txtConfirmPassword;
    protected TextBox txtEmail;
    protected DropDownList cboSkill;
    protected CheckBox chkbxAllowBookings;
    protected DropDownList cboLevel;
    protected TextBox txtCurrentTab;
    protected System.Web.UI.WebControls.Image imgAddSkillError;
    protected RiButton submitButton;
    protected RiButton cancelButton;
    protected RiButton saveAddButton;
    protected HtmlImage saveAddButtonSpacer;
    protected RiButton btnAddSkill;
    protected RequiredFieldValidator vldPassword;
    protected RequiredFieldValidator vldConfirmPassword;
    protected Repeater permissionTypeList;
    protected MessageArea Message1;
    protected Label resourceIdLabel;
    protected RequiredFieldValidator vldFirstName;
    protected RequiredFieldValidator vldLastName;
    protected RequiredFieldValidator vldUserName;
    protected Literal lblPageTitle;
    protected Label lblLoggedInUser;
    protected Literal lblFirstName;
    protected Literal lblUserName;
    protected Literal lblEmail;
    protected Literal lblLastName;
    protected Literal lblPassword;
    protected Literal lblConfirmPassword;
    protected Literal lblAllowBookings;
    protected Literal lblCopyrightAppName;
    protected Literal lblCopyright;
    protected Literal lblHeaderMenu;
    protected Literal lblHeaderSkillName;
    protected Repeater rptSkills;
    protected Literal lblHeaderSkillLevel;
    protected TopCap TopCap1;
    protected TopCap TopCap2;
    protected TopCap TopCap3;
    protected FinePrint FinePrint;
    protected Table detailsTable;
    protected Literal lblEnabled;
    protected CheckBox chkbxEnabled;
    private GlobalizationHelper gbh;

    /// <summary>
    /// Filled by PopulatePage with the string identities of the edited resource's permission types
    /// and read by repeater_ItemDataBound to pre-check boxes. It is a plain field, so it starts
    /// empty on every request and is only filled on the first, non-postback load.
    /// </summary>
    ArrayList usersPermissionTypeIds = new ArrayList();

    #region event handlers

    public Help.HelpContext.Id HelpContext()
    {
      return Help.HelpContext.Id.User;
    }

    public static string URL()
    {
      return "User.aspx";
    }

    /// <summary>
    /// For example, URL("42") gives "User.aspx?id=42", which opens the page in edit mode for that
    /// resource.
    /// </summary>
    public static string URL(string id)
    {
      return URL() + "?id=" + id;
    }

    /// <summary>
    /// The message is inserted without escaping, so callers pass it already URL-encoded, as
    /// saveAddButton_Click does with "Resource%20saved.".
    /// </summary>
    public static string URLWithMsg(string msg)
    {
      return String.Format("{0}?msg={1}", URL(), msg);
    }

    /// <summary>
    /// Request.Params searches query string, form, cookies and server variables without regard to
    /// case, so this finds the "msg" parameter written by URLWithMsg.
    /// </summary>
    public string MsgToDisplay()
    {
      return Request.Params["Msg"];
    }

    /// <summary>
    /// Only the absence of the id parameter counts here. An id that matches no resource still reads
    /// as edit mode, while PopulatePage and save treat the null lookup as a new resource.
    /// </summary>
    public bool InAddMode()
    {
      return Request.Params["id"] == null;
    }
    
    /// <summary>
    /// SetPageText runs first on every request because it creates gbh, which the skills footer
    /// needs during any later binding.
    /// </summary>
    private void Page_Load(object sender, System.EventArgs e)
    {
      SetPageText();
      CustomPrincipal user = (CustomPrincipal)Thread.CurrentPrincipal;
      // Response.Redirect with a single argument ends the response, so a forbidden user never
      // reaches the code below.
      if (!Security.User.CanVisitPage(user.Actions))
      {
        Response.Redirect(Forbidden.URL());
      }
      // Users who may view but not save get a disabled submit button; the save-and-add button is
      // not affected by this check.
      if (!Security.User.CanSavePage(user.Actions))
      {
        this.submitButton.Enabled = false;
      }
      if (InAddMode() && !Security.User.CanAddNewResource(user.Actions))
      {
        Response.Redirect(Forbidden.URL());
      }
      // Save-and-add only makes sense when creating, so in edit mode the button is hidden and its
      // spacer collapsed to zero width to close the gap.
      if (!InAddMode())
      {
        this.saveAddButton.Visible = false;
        saveAddButtonSpacer.Width = 0;
        saveAddButtonSpacer.Visible = false;
      }

      if (MsgToDisplay() != null)
      {
        // The text comes from the query string, so it is HTML-encoded before display.
        Message1.Text = HttpUtility.HtmlEncode(MsgToDisplay());
        Message1.Content = MessageArea.MessageType.Information;
      }      
      string id = Request.Params["id"];
      // A curTab parameter wins and is remembered in session; without one, the session value
      // restores the tab the user last had open.
      if (Request.Params["curTab"] != null)
      {        
        Session["curTab"] = Request.Params["curTab"];
        this.txtCurrentTab.Text = Request.Params["curTab"];
      }
      else if (Session["curTab"] != null)
      {        
        this.txtCurrentTab.Text = (String)Session["curTab"];       
      }

      if (!Model.SystemPreference.AuthenticationMethod.Value.Equals("BuiltIn"))
      {
        // With non-built-in authentication the password row is hidden and visible rows are
        // restriped. For example, rows 0, 1, 3 and 4 become odd, even, odd, even.
        this.detailsTable.Rows[2].Visible = false;	/* hide password row in browser when not builtIn*/
        bool b = true;
        foreach (TableRow row in this.detailsTable.Rows)
        {
          if (row.Visible)
          {
            row.CssClass = b ? "oddrow" : "evenrow";
            b = !b;//alternate boolean value b for '"oddrow" : "evenrow"'
          }
        }//end for
      }
      // load controls
      if (!IsPostBack)
      {
        System.Uri uri = this.Page.Request.UrlReferrer;
        // Gets the URI of the page that redirected the browser to the current page.
        // Null if the page was requested directly.
        // Get is to allow the resource who filled out the detail to return to the page they came from
        if (uri != null && !this.Page.Request.Url.AbsolutePath.ToLower().Equals(uri.AbsolutePath.ToLower()))
          this.cancelButton.DataItem = uri.AbsoluteUri;

        // In add mode or for an unknown id this can be null, and PopulatePage then loads empty
        // add-mode defaults.
        Resource res = ResourceRepository.FindById(id);        
        // A user editing their own record cannot change their user name.
        if(!InAddMode() && res != null && res.UserName == user.Identity.Name)/* if the current user is on its own details*/
          this.txtUserName.Enabled = false;

        PopulatePage(res);
        // Binds the repeaters whose data sources PopulatePage set, which raises the item-bound
        // handlers that fill rows and checkboxes.
        DataBind();
      }

      
    }

    /// <summary>
    /// Resolves every caption through GlobalizationHelper, so the title switches between the add
    /// and edit texts according to InAddMode.
    /// </summary>
    void SetPageText()
    {
      this.gbh = new GlobalizationHelper(this);
      this.lblPageTitle.Text = gbh.GetString((InAddMode() ? "AddResource" : "EditResource"));
      this.lblLoggedInUser.Text = gbh.GetString("LoggedInAs") + " " + System.Threading.Thread.CurrentPrincipal.Identity.Name;
      this.TopCap1.Title = gbh.GetString("DefineResourceDetails");
      this.lblHeaderMenu.Text = gbh.GetString("Menu");
      this.lblHeaderSkillName.Text = gbh.GetString("SkillName");
      this.lblHeaderSkillLevel.Text = gbh.GetString("SkillLevel");
      this.lblFirstName.Text = gbh.GetString("FirstName");
      this.lblLastName.Text = gbh.GetString("LastName");      
      this.lblUserName.Text = gbh.GetString("UserName");
      this.lblPassword.Text = gbh.GetString("Password");
      this.lblConfirmPassword.Text = gbh.GetString("ConfirmPassword");
      this.lblEmail.Text = gbh.GetString("Email");
      this.lblAllowBookings.Text = gbh.GetString("AllowBookings");
      this.TopCap2.Title = gbh.GetString("SetSecurityAccess");
      this.TopCap3.Title = gbh.GetString("Skills");
      this.FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
      this.FinePrint.CompanyName = gbh.GetString("Copyright");
      this.lblEnabled.Text = gbh.GetString("Enabled");
    }

    // Set fields for edit page
    void PopulatePage(Resource resource)
    {
      // A null resource means add mode: only the skill list is set to empty, and the shared
      // lookups below are still loaded.
      if (resource != null)
      { // Edit Mode is active.
        txtFirstName.Text = resource.FirstName;
        txtLastName.Text = resource.LastName;        
        txtUserName.Text = resource.UserName;        

        Authentication auth = AuthenticationRepository.FindByUserId(resource.UserIdString);
        // The stored password goes into both boxes so an unchanged form passes the match check in
        // save.
        txtPassword.Text = auth.Password;
        txtConfirmPassword.Text = auth.Password;

        txtEmail.Text = resource.Email;
        chkbxAllowBookings.Checked = resource.Bookable;
        chkbxEnabled.Checked = resource.Enabled;

        Capability[] capabilities = resource.Capabilities;
        rptSkills.DataSource = capabilities;

        // Must run before DataBind, because the permission checkboxes are ticked from this list
        // while the repeater binds.
        PermissionType[] userPermissionTypes = resource.PermissionTypes();
        foreach (PermissionType pt in userPermissionTypes)
        {
          usersPermissionTypeIds.Add(pt.Identity.ToString());
        }

      }
      else// Add mode is active.
        rptSkills.DataSource = new Capability[] { };

      PermissionType[] permissionTypes = PermissionTypeRepository.FindAll();
      ArrayList permissionTypeIds = new ArrayList();

      foreach (PermissionType pt in permissionTypes)
      {
        permissionTypeIds.Add(pt.Identity.ToString());
      }
      permissionTypeList.DataSource = permissionTypes;

      // The skill list is rebuilt from all skills. A list with items selects its first entry by
      // default, so LoadLevels then shows that skill's levels.
      Skill[] skills = SkillRepository.FindAll();      
      this.cboSkill.Items.Clear();

      foreach (Skill skill in skills)
      {
        this.cboSkill.Items.Add(new ListItem(skill.Name, skill.Identity.ToString()));
      }

      LoadLevels();
    }

    /// <summary>
    /// Set to true by LoadLevels when no skill exists or the chosen skill has no levels, and
    /// nothing here sets it back. As a field it starts false on each request.
    /// </summary>
    private bool disableAddSkill = false;

    #endregion

    /// <summary>
    /// InitializeComponent attaches the handlers, including Page_Load, before base.OnInit, so they
    /// are in place for the rest of the page life cycle.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
      //
      // CODEGEN: This call is required by the ASP.NET Web Form Designer.
      //
      InitializeComponent();
      base.OnInit(e);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.cboSkill.SelectedIndexChanged += new System.EventHandler(this.cboSkill_SelectedIndexChanged);
      this.btnAddSkill.Click += new System.Web.UI.ImageClickEventHandler(this.btnAddSkill_Click);
      this.rptSkills.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.rptSkills_ItemDataBound);
      this.rptSkills.ItemCommand += new System.Web.UI.WebControls.RepeaterCommandEventHandler(this.rptSkills_ItemCommand);
      this.submitButton.Click += new System.Web.UI.ImageClickEventHandler(this.submitButton_Click);
      this.saveAddButton.Click += new System.Web.UI.ImageClickEventHandler(this.saveAddButton_Click);
      this.cancelButton.Click += new System.Web.UI.ImageClickEventHandler(this.cancelButton_Click);
      this.Load += new System.EventHandler(this.Page_Load);

    }

    /// <summary>
    /// Runs for each permission type row. It checks the box when the user already holds that type
    /// and stores the type id in the box's value attribute, which is where save reads it back.
    /// Header and footer rows carry no data item and are skipped.
    /// </summary>
    protected void repeater_ItemDataBound(object source, RepeaterItemEventArgs e)
    {
      // This event is raised for the header, the footer, separators, and items.
      if ((e.Item.ItemType == ListItemType.Item) ||
         (e.Item.ItemType == ListItemType.AlternatingItem))
      {
        
        CheckBox chkbx = (CheckBox)e.Item.FindControl("chkbxPermissionType");
        String id = ((PermissionType)e.Item.DataItem).Identity.ToString();

        if (this.userHasPermissionType(id))
        {
          chkbx.Checked = true;
        }
        chkbx.Attributes["value"] = id;
      }
    }

    /// <summary>
    /// Linear search by string equality over the ids collected in PopulatePage; it is always false
    /// on postbacks, where that list is empty.
    /// </summary>
    private bool userHasPermissionType(string id)
    {
      
      for (int i = 0; i < usersPermissionTypeIds.Count; i++)
      {
        if (((String)usersPermissionTypeIds[i]).Equals(id))
        {
          return true;
        }
      }
      return false;
    }

    private void cboSkill_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      LoadLevels();
      EnableAddSkillButton(this.disableAddSkill);
    }

    /// <summary>
    /// For a selected skill with three levels, cboLevel gets those three entries and the add button
    /// can be enabled. With zero levels a "No Levels" placeholder is added and the flag forces the
    /// button off. With no skill selected, placeholders are added to both lists.
    /// </summary>
    private void LoadLevels()
    {
      if (this.cboSkill.SelectedIndex > -1)
      {
        Skill currentSkill = SkillRepository.FindById(this.cboSkill.SelectedValue);
        SkillLevel[] levels = currentSkill.SkillLevels;

        this.cboLevel.Items.Clear();

        foreach (SkillLevel level in levels)
        {
          this.cboLevel.Items.Add(new ListItem(level.Name, level.Identity.ToString()));
        }
        if (levels.Length == 0)
        {
          this.disableAddSkill = true;
          this.cboLevel.Items.Add("No Levels");
        }
      }
      else
      {
        this.disableAddSkill = true;
        this.cboSkill.Items.Add("No Skills");
        this.cboLevel.Items.Add("No Levels");
      }

      EnableAddSkillButton(this.disableAddSkill);
    }

    /// <summary>
    /// The button is on only when both lists have a selection and the caller did not force it off.
    /// </summary>
    private void EnableAddSkillButton(bool forceDisabled)
    {
      this.btnAddSkill.Enabled = false;

      if (cboSkill.SelectedIndex > -1 && cboLevel.SelectedIndex > -1 && !forceDisabled)
      {
        this.btnAddSkill.Enabled = true;
      }
    }
    /// <summary>
    /// Rebuilds the list from the current rows, so level changes made in other rows survive. The
    /// index is a row index, which matches the list position because RetrieveCapabilities keeps row
    /// order.
    /// </summary>
    private void RemoveCapability(int index)
    {
      ArrayList arr = RetrieveCapabilities();
      arr.RemoveAt(index);
      rptSkills.DataSource = arr;
      rptSkills.DataBind();
    }

    /// <summary>
    /// Reads the list back from the rendered rows: each row's skill id label plus the level chosen
    /// in its dropdown is looked up as a capability, in row order.
    /// </summary>
    private ArrayList RetrieveCapabilities()
    {
      ArrayList arr = new ArrayList();
      foreach (RepeaterItem row in rptSkills.Items)
      {
        DropDownList cboSkillLevel = (DropDownList)row.FindControl("cboSkillLevel");
        String skillId = ((Label)row.FindControl("lblSkillId")).Text;
        String skillLevelId = cboSkillLevel.SelectedValue;
        Capability capability = CapabilityRepository.FindBySkill(skillId, skillLevelId);
        arr.Add(capability);
      }
      return arr;
    }

    private void submitButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
      // On success the user goes to the user list; on failure the page stays open with the
      // messages shown.
      if (this.save())
      {
        Response.Redirect(UserListPage.URL());
      }
    }
    private void saveAddButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
      if (this.save())
      {
        // Reopens the page without an id, so a blank add form follows with a confirmation message.
        Response.Redirect(UserPage.URLWithMsg("Resource%20saved."));
      }
    }
    /// <summary>
    /// Collects every problem into one ValidationResult instead of stopping at the first, so the
    /// user sees all messages together.
    /// </summary>
    private bool save()
    {
      ValidationResult valResult = new ValidationResult();
      if (!txtPassword.Text.Equals(txtConfirmPassword.Text))
      {        
        valResult.AddMessage("The Confirm Password must match the Password.",
          ValidationResult.ErrorCode.Suspect);
      }
      
      // The resource is looked up again from the id parameter, because nothing loaded on the first
      // request is kept across postbacks.
      Resource resource = ResourceRepository.FindById(Request.Params["id"]);
      
      if (resource == null)
      { // Add Mode
        resource = 
          new Resource(
            this.txtUserName.Text, 
            this.txtFirstName.Text, 
            this.txtLastName.Text);
      }
      else
      { // Edit Mode
        resource.UserName = this.txtUserName.Text;        
        resource.FirstName = this.txtFirstName.Text;
        resource.LastName = this.txtLastName.Text;
      }

      resource.Email = txtEmail.Text;
      resource.Bookable = chkbxAllowBookings.Checked;
      resource.Enabled = chkbxEnabled.Checked;

      RepeaterItemCollection colCheckBox = this.permissionTypeList.Items;
      // Permission types are replaced entirely by the boxes that are now checked, each found
      // through the id stored in its value attribute.
      resource.ClearPermissionTypes();
      PermissionType pt;
      CheckBox chkbxPermissionType;
      string permissionTypeId;
      foreach (RepeaterItem item in colCheckBox)
      {          
        chkbxPermissionType = (CheckBox)item.FindControl("chkbxPermissionType");
        if (chkbxPermissionType.Checked)
        {
          permissionTypeId = chkbxPermissionType.Attributes["value"];
          pt = PermissionTypeRepository.FindById(permissionTypeId);
          resource.AddPermissionType(pt);
        }
      }

      ArrayList capabilities = RetrieveCapabilities();
      // Capabilities are likewise replaced by the list held in the repeater rows.
      resource.ResetCapabilities((Capability[])capabilities.ToArray(typeof(Capability)));
      // Validate resource object.
      valResult.AddMessages(resource.Validate());
      

      // The authentication record is keyed by the resource's UserIdString and is created when none
      // exists yet.
      Authentication oAuthentication =
        AuthenticationRepository.FindByUserId(resource.UserIdString);
      if (oAuthentication == null)
      {
        oAuthentication = new Authentication(resource.UserIdString, this.txtPassword.Text);
      }
      else
      {
        oAuthentication.Password = this.txtPassword.Text;
      }
      valResult.AddMessages(oAuthentication.Validate());      

      ResourcingLicense license = new ResourcingLicense();
      ValidationResult licenseValidationResult = license.ValidateLicense();
      valResult.AddMessages(licenseValidationResult);
      // The license limit is checked only when everything else is valid and the resource is being
      // enabled now but was not enabled in the stored record. Editing an already enabled resource
      // therefore never trips it.
      if (valResult.IsValid
        && !license.CanAddMoreResources() 
        && resource.Enabled 
        && (!this.ResourceWasEnabledBefore(resource.Identity)))
      {
        valResult.AddMessage("The number of enabled resources has exceeded your license.",
          ValidationResult.ErrorCode.Suspect);
      }      
      
      if (valResult.IsValid)
      {
        // Resource and authentication are written in one transaction, and Commit is reached only
        // after both saves.
        using (Transaction tran = new Transaction())
        {
          ResourceRepository.Save(resource);
          BaseRepository.Save(oAuthentication);
          tran.Commit();
        }
        
        return true;
      }
      
      // All messages are joined with HTML line breaks in the message area.
      Message1.Text = valResult.AllMessagesAsString("<br>");
      Message1.Content = MessageArea.MessageType.Error;
      return false;
    }
    private void cancelButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
      // Goes back to the referrer recorded on first load, or to the user list when there was none.
      if (this.cancelButton.DataItem != null)
        Response.Redirect(cancelButton.DataItem);
      else
        Response.Redirect(UserListPage.URL());
    }

    private void btnAddSkill_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
      // Both lists must have a non-empty selected value. A capability lookup that returns null
      // leaves the list unchanged, but it is still bound again.
      if (this.cboSkill.SelectedValue != String.Empty
        && this.cboLevel.SelectedValue != String.Empty)
      {

        string skillId = this.cboSkill.SelectedValue;
        string skillLevelId = this.cboLevel.SelectedValue;
        ArrayList arr = RetrieveCapabilities();

        Capability capability = CapabilityRepository.FindBySkill(skillId, skillLevelId);
        if ( capability != null )
        {
          arr.Add(capability);
        }
        
        rptSkills.DataSource = arr;
        rptSkills.DataBind();
      }
    }
    /// <summary>
    /// Only the delete button is handled; its DataItem holds the row index written during binding.
    /// </summary>
    private void rptSkills_ItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
    {
      Control cs = (Control)e.CommandSource;
      // Remove Skill.
      if (cs.ID.Equals("btnDelete"))
      {
        DataImageButton DeleteButton = (DataImageButton)e.CommandSource;
        String index = DeleteButton.DataItem;
        RemoveCapability(Convert.ToInt32(index));
      }
    }

    private void rptSkills_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
    {
      if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
      {
        // The hidden id labels filled here are what RetrieveCapabilities reads back on later
        // postbacks.
        Capability capability = (Capability)e.Item.DataItem;
        Label lblCapabilityId = (Label)e.Item.FindControl("lblCapabilityId");
        Label lblSkillLevelId = (Label)e.Item.FindControl("lblSkillLevelId");
        Label lblSkillId = (Label)e.Item.FindControl("lblSkillId");
        Label lblSkillName = (Label)e.Item.FindControl("lblSkillName");
        lblCapabilityId.Text = capability.Identity.ToString();
        lblSkillId.Text = capability.Skill.Identity.ToString();
        lblSkillLevelId.Text = capability.SkillLevel.Identity.ToString();
        // The skill name is HTML-encoded before display.
        lblSkillName.Text = HttpUtility.HtmlEncode(capability.Skill.Name);

        DataImageButton DeleteButton = (DataImageButton)e.Item.FindControl("btnDelete");
        // The row index is stored as text so rptSkills_ItemCommand knows which entry to remove.
        DeleteButton.DataItem = (e.Item.ItemIndex).ToString();


        DropDownList cboSkillLevel = (DropDownList)e.Item.FindControl("cboSkillLevel");

        SkillLevel[] levels = capability.Skill.SkillLevels;

        cboSkillLevel.Items.Clear();

        foreach (SkillLevel level in levels)
        {
          cboSkillLevel.Items.Add(new ListItem(level.Name, level.Identity.ToString()));
        }

        // The level dropdown lists every level of the row's skill and preselects the capability's
        // current level.
        cboSkillLevel.Items.FindByValue(capability.SkillLevelIdString).Selected = true;
      }
      else if (e.Item.ItemType == ListItemType.Footer)
      {
        // Items are created before the footer, so the count here is the number of bound rows, and
        // the empty-list text appears only when there are none.
        if (rptSkills.Items.Count == 0)
        {
          Label Lblemp = (Label)e.Item.FindControl("footerLabel");
          Lblemp.Visible = true;
          Lblemp.Text = "<i>" + gbh.GetString("EmptyListSkills") + "</i>";
        }
      }

    }


    #region Helper Methods
    /// <summary>
    /// Reads the stored record, not the edited one, and returns false when no record is found, so a
    /// new resource counts as not enabled before.
    /// </summary>
    private Boolean ResourceWasEnabledBefore(DomainIdentity identity)
    {
      Resource oldRes = ResourceRepository.FindById(identity);
      return (oldRes != null) && oldRes.Enabled;
    }
    #endregion
  }
  
}
