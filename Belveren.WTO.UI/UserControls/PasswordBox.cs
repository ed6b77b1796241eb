using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Belveren.WTO.UI.UserControls {
    /// <summary>
    /// A PasswordBox class which is an extension to <see cref="TextBox" />.
    /// </summary>
    public class PasswordBox : TextBox {
        /// <summary>
        /// View state key holding the real password, so a postback that sends back only the mask
        /// still yields the typed value.
        /// </summary>
        private const string PASSWORD_KEY = "password";

        /// <summary>
        /// Constructor for PasswordBox.
        /// </summary>
        public PasswordBox()
            : base() {
            this.TextMode = TextBoxMode.Password;
        }

        /// <summary>
        /// Requests that the page encrypts its view state, as the password is kept there between postbacks.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e) {
            base.OnInit(e);
            if (this.Page != null) {
                this.Page.RegisterRequiresViewStateEncryption();
            }
        }

        /// <summary>
        /// The HTML's begin tag
        /// </summary>
        /// <param name="writer"></param>
        public override void RenderBeginTag(HtmlTextWriter writer) {
            // Selecting the whole field on click or focus lets typing replace the mask outright.
            this.Attributes.Add("onclick", string.Format("{0}.select();", this.ID));
            this.Attributes.Add("onfocus", string.Format("{0}.select();", this.ID));
            this.Attributes.Add("autocomplete", "off");

            base.RenderBeginTag(writer);
        }

        /// <summary>
        /// The Text which will be masked
        /// </summary>
        public override string Text {
            get {
                string textValue = base.Text;
                // Empty or all-asterisk input counts as unchanged: both "" and "****" return the
                // stored password, if one exists.
                if ((textValue.Replace("*", "").Length == 0) && ViewState[PASSWORD_KEY] != null) {
                    return ViewState[PASSWORD_KEY] as string;
                }

                return base.Text;
            }
            set {
                const string MASK = "************";
                string textValue = value;
                base.Text = textValue;

                // An empty value leaves the stored password and the value attribute as they were.
                if (textValue.Length > 0) {
                    // Password mode renders no value of its own, so the mask is written as an
                    // explicit value attribute.
                    this.Attributes.Add("value", MASK);
                    // The mask coming back is never stored, so it cannot overwrite the real
                    // password.
                    if (!textValue.Equals(MASK)) {
                        ViewState[PASSWORD_KEY] = value;
                    }
                }
            }
        }

        /// <summary>
        /// To clear the value in the Password box.
        /// </summary>
        public void Clear() {
            base.Text = string.Empty;

            // Blanked only when present, so the getter then yields empty text instead of the old
            // password.
            if (ViewState[PASSWORD_KEY] != null) {
                ViewState[PASSWORD_KEY] = string.Empty;
            }
        }
    }
}
