/*
 * A SharePoint field control that edits and displays a flash movie value made of a URL, a width
 * and a height. In New and Edit modes CreateChildControls binds three text boxes from the
 * rendering template, and the Value property copies data between those boxes and an
 * SPFieldFlashMovieValue. New mode also fills width and height from the field's DefaultWidth and
 * DefaultHeight custom properties. Validate checks the value last read or set through Value. In
 * Display mode OnPreRender registers the embedded swfobject script once per page, and Render
 * writes a placeholder div and a script that embeds the movie from the list item's stored value.
 */
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;
using RaldeNo.SharePoint.Resources;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace RaldeNo.SharePoint.WebControls
{
    public class FlashMovieField : BaseFieldControl
    {
        #region Fields
        private const string BaseName = "RaldeNo.SharePoint";
        /// <summary>
        /// Placeholders: {0} is the client ID that names the div, {1} the URL, {2} the width, {3}
        /// the height, and {4} the major player version, to which ".0.0" is appended. Doubled
        /// braces come out as literal braces from String.Format.
        /// </summary>
        private const string FlashContentHtmlFormatString = @"
	<div id=""{0}Section"">
		<a href=""http://www.adobe.com/go/getflashplayer""><img src=""http://www.adobe.com/images/shared/download_buttons/get_flash_player.gif"" alt=""Get Adobe Flash player"" border=""0"" /></a>
	</div>
	<script language=""javascript"" type=""text/javascript"">
	/* <![CDATA[ */
        var flashvars = {{}};
        var params = {{
            wmode: ""opaque""
        }};
        var attributes = {{}};
        swfobject.embedSWF(""{1}"", ""{0}Section"", ""{2}"", ""{3}"", ""{4}.0.0"", false, flashvars, params, attributes);
	/* ]]> */
	</script>
	";
        /// <summary>
        /// With the default "9", the required player version written to the script is "9.0.0".
        /// </summary>
        private string _version = "9";

        protected TextBox UrlTextBox;
        protected TextBox WidthTextBox;
        protected TextBox HeightTextBox;
        /// <summary>
        /// Set by the Value getter, by the Value setter and by Render; Validate reads it, so it
        /// stays null until one of these has run.
        /// </summary>
        protected SPFieldFlashMovieValue FieldValue;

        #endregion

        #region Properties

        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// Gets a value that indicates the name of the default template that is used to display the respective user control.
        /// </summary>
        /// <returns>A string that represents the name of the default template associated with the respective user control.</returns>
        protected override string DefaultTemplateName
        {
            get
            {
                return @"FlashMovieFieldRenderingTemplate";
            }
        }

        /// <summary>
        /// Gets or sets the value of the field.
        /// </summary>        
        /// <returns>A default Object value with the controls in this template.</returns>        
        public override object Value
        {
            get
            {
                // The text boxes are bound only in New and Edit modes, by CreateChildControls.
                EnsureChildControls();
                // Each read builds a fresh value from trimmed text, so " 640 " becomes "640".
                FieldValue = new SPFieldFlashMovieValue();
                FieldValue.Url = UrlTextBox.Text.Trim();
                FieldValue.Width = WidthTextBox.Text.Trim();
                FieldValue.Height = HeightTextBox.Text.Trim();
                return FieldValue;
            }
            set
            {
                EnsureChildControls();
                // A null value, or a value of another type, leaves the text boxes unchanged and
                // FieldValue null.
                FieldValue = value as SPFieldFlashMovieValue;
                if (FieldValue == null)
                {
                    return;
                }
                UrlTextBox.Text = FieldValue.Url;
                WidthTextBox.Text = FieldValue.Width;
                HeightTextBox.Text = FieldValue.Height;
            }
        }

        #endregion

        #region Methods
        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);

            if (ControlMode == SPControlMode.Display)
            {
                ClientScriptManager cs = Page.ClientScript;
                // The include is keyed under typeof(Page), so several flash fields on one page add
                // the script only once.
                if (!cs.IsClientScriptIncludeRegistered(typeof(Page), Utility.JSIncludeKeySWFObject))
                {
                    // The resource name must match the embedded file, for example
                    // "RaldeNo.SharePoint.ClientScripts.swfobject.js".
                    string scriptUrl = cs.GetWebResourceUrl(GetType(), String.Format("{0}.{1}", BaseName, Utility.FilePathSWFObject));
                    cs.RegisterClientScriptInclude(typeof(Page), Utility.JSIncludeKeySWFObject, scriptUrl);
                }
            }
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            // The text boxes are bound only when the field value is not cached and a field is
            // present.
            if (!IsFieldValueCached && Field != null)
            {
                switch (ControlMode)
                {
                    case SPControlMode.Display:
                        break;
                    case SPControlMode.New:
                        AssociateControlsFromUserControl(TemplateContainer);
                        WidthTextBox.Text = Field.GetCustomProperty("DefaultWidth").ToString();
                        HeightTextBox.Text = Field.GetCustomProperty("DefaultHeight").ToString();
                        break;
                    case SPControlMode.Edit:
                        AssociateControlsFromUserControl(TemplateContainer);
                        break;
                }                
            }            
        }

        /// <summary>
        /// Looks up each text box by ID in the template container in the order URL, width, height,
        /// and throws ArgumentException naming the template and the first missing ID.
        /// </summary>
        private void AssociateControlsFromUserControl(TemplateContainer usercontrol)
        {
            UrlTextBox = usercontrol.FindControl("UrlTextBox") as TextBox;
            if (UrlTextBox == null)
            {
                throw new ArgumentException(
                    String.Format(Resources.Resources.MsgInvalidControlTemplate, DefaultTemplateName, "UrlTextBox"));
            }
            WidthTextBox = usercontrol.FindControl("WidthTextBox") as TextBox;
            if (WidthTextBox == null)
            {
                throw new ArgumentException(
                    String.Format(Resources.Resources.MsgInvalidControlTemplate, DefaultTemplateName, "WidthTextBox"));
            }
            HeightTextBox = usercontrol.FindControl("HeightTextBox") as TextBox;
            if (HeightTextBox == null)
            {
                throw new ArgumentException(
                    String.Format(Resources.Resources.MsgInvalidControlTemplate, DefaultTemplateName, "HeightTextBox"));
            }
        }
        /// <summary>
        /// Validates the url and dimensions provided in the control.
        /// </summary>
        public override void Validate()
        {
            string fileExtension;
            // Validation is skipped in Display mode, for a hidden control, or when the control is
            // already invalid.
            if (ControlMode != SPControlMode.Display && IsValid && Visible)
            {
                base.Validate();
                // A failure of the base validation stands; the checks below do not overwrite it.
                if (FieldValue == null || !IsValid)
                {
                    return;
                }
                // An empty URL is accepted without checking the dimensions.
                if (String.IsNullOrEmpty(FieldValue.Url))
                {
                    return;
                }

                // If not a SWF file, flag an error.
                fileExtension = GetFileExtension(FieldValue.Url);
                // Only a non-empty extension is checked, so a URL whose last segment has no dot,
                // such as "/movies/clip", passes this step.
                if (!String.IsNullOrEmpty(fileExtension))
                {
                    if (!String.Equals(fileExtension, "swf", StringComparison.OrdinalIgnoreCase))
                    {
                        ErrorMessage = Resources.Resources.MsgMovieFileNotSupported;
                        this.IsValid = false;
                        return;
                    }
                }

                // Once a URL is given, both dimensions are required, and the empty-value message
                // takes precedence over the numeric one.
                if (String.IsNullOrEmpty(FieldValue.Width) || String.IsNullOrEmpty(FieldValue.Height))
                {
                    ErrorMessage = Resources.Resources.MsgFieldMandatory;
                    this.IsValid = false;
                }
                else
                {
                    // IsNumeric uses Int32.TryParse, so "640" passes while "640px" or "12.5"
                    // fails.
                    if (!Utility.IsNumeric(FieldValue.Width) || !Utility.IsNumeric(FieldValue.Height))
                    {
                        ErrorMessage = Resources.Resources.MsgFieldNumeric;
                        this.IsValid = false;
                    }
                    else
                        this.IsValid = true;
                }
            }
        }

        protected override void Render(HtmlTextWriter output)
        {
            base.Render(output);
            // Render shows the stored list item value, not the text box contents.
            FieldValue = ListItemFieldValue as SPFieldFlashMovieValue;
            if (FieldValue == null)
            {
                return;
            }
            if (ControlMode == SPControlMode.Display)
            {
                if (!string.IsNullOrEmpty(FieldValue.Url))
                {
                    // Each value is encoded because it is placed inside a JavaScript string
                    // literal. With ClientID "ctl00_Flash", the div and its target are named
                    // "ctl00_FlashSection".
                    output.WriteLine(
                        string.Format(FlashContentHtmlFormatString, ClientID,
                                      SPHttpUtility.EcmaScriptStringLiteralEncode(FieldValue.Url),
                                      SPHttpUtility.EcmaScriptStringLiteralEncode(FieldValue.Width),
                                      SPHttpUtility.EcmaScriptStringLiteralEncode(FieldValue.Height),
                                      SPHttpUtility.EcmaScriptStringLiteralEncode(_version)));
                }
            }
        }

        private string GetFileExtension(string url)
        {
            //Assume the extension is after the last slash
            string[] urlarray = url.Split("/".ToCharArray());

            //Pull off filename.aspx from querystring, if present
            string[] withoutQueryString = urlarray[urlarray.Length - 1].Split("?".ToCharArray());
            string[] split = withoutQueryString[0].Split(".".ToCharArray());
            if (split.Length > 1)
            {
                return split[split.Length - 1];
            }
            return string.Empty;
        }

        #endregion

    }

}
