// A stand-in for SharePoint's server API (the field controls of the list forms), not SharePoint itself.
using System;
using System.IO;
using System.Web;
using System.Web.UI;

namespace Microsoft.SharePoint.WebControls
{
    public enum SPControlMode
    {
        Invalid,
        Display,
        Edit,
        New
    }

    /// <summary>
    /// Holds the controls instantiated from a rendering template.
    /// </summary>
    public class TemplateContainer : Control, INamingContainer
    {
    }

    /// <summary>
    /// A named template that an .ascx under ~/_controltemplates/ declares.
    /// </summary>
    [ParseChildren(true)]
    public class RenderingTemplate : Control
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(TemplateContainer))]
        public ITemplate Template { get; set; }
    }

    /// <summary>
    /// The control that renders a field on the new, edit and display forms.
    /// </summary>
    public abstract class BaseFieldControl : Control, IValidator, INamingContainer
    {
        #region Fields
        private const string ControlTemplatesPath = "~/_controltemplates/";
        private bool _isValid = true;
        #endregion
        #region Properties
        public SPControlMode ControlMode { get; set; }

        public SPField Field { get; set; }

        /// <summary>
        /// The value of the field in the list item.
        /// </summary>
        public object ListItemFieldValue { get; set; }

        /// <summary>
        /// Whether the value is kept from an earlier request instead of the controls.
        /// </summary>
        public bool IsFieldValueCached { get; set; }

        /// <summary>
        /// Holds the controls of the rendering template.
        /// </summary>
        protected TemplateContainer TemplateContainer { get; private set; }

        /// <summary>
        /// The ID of the rendering template.
        /// </summary>
        protected virtual string DefaultTemplateName { get { return null; } }

        public virtual object Value { get; set; }

        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }

        public string ErrorMessage { get; set; }
        #endregion
        #region Methods
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Page.Validators.Add(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (ControlMode == SPControlMode.Edit && !Page.IsPostBack)
            {
                Value = ListItemFieldValue;
            }
        }

        /// <summary>
        /// Instantiates the rendering template named DefaultTemplateName into a new TemplateContainer.
        /// </summary>
        protected override void CreateChildControls()
        {
            Controls.Clear();
            TemplateContainer = new TemplateContainer();
            RenderingTemplate template = FindRenderingTemplate(DefaultTemplateName);
            if (template != null && template.Template != null)
            {
                template.Template.InstantiateIn(TemplateContainer);
            }
            Controls.Add(TemplateContainer);
        }

        private RenderingTemplate FindRenderingTemplate(string templateName)
        {
            if (Page == null || String.IsNullOrEmpty(templateName))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(Page.Server.MapPath(ControlTemplatesPath), "*.ascx"))
            {
                Control controls = Page.LoadControl(ControlTemplatesPath + Path.GetFileName(file));
                RenderingTemplate template = controls.FindControl(templateName) as RenderingTemplate;
                if (template != null)
                {
                    return template;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads Value, which gives the field the value of its controls.
        /// </summary>
        public virtual void Validate()
        {
            object value = Value;
        }

        protected override void Render(HtmlTextWriter output)
        {
            if (ControlMode == SPControlMode.Display)
            {
                return;
            }
            base.Render(output);
            if (!IsValid)
            {
                output.Write("<span class=\"ms-formvalidation\">{0}</span>", HttpUtility.HtmlEncode(ErrorMessage));
            }
        }
        #endregion
    }
}
