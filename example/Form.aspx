<%@ Page Language="C#" %>
<%@ Import Namespace="System.Xml" %>
<%@ Import Namespace="Microsoft.SharePoint" %>
<%@ Import Namespace="Microsoft.SharePoint.WebControls" %>
<script runat="server">
    // Plays SharePoint's new, edit and display list forms (?mode=New|Edit|Display) for one item
    // with one field of the type that App_Data/fldtypes_FlashMovie.xml defines.
    private static string _storedValue;
    private BaseFieldControl _fieldControl;

    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
        XmlDocument fieldTypes = new XmlDocument();
        fieldTypes.Load(Server.MapPath("~/App_Data/fldtypes_FlashMovie.xml"));
        XmlNode fieldType = fieldTypes.SelectSingleNode("/FieldTypes/FieldType");
        Type fieldClass = Type.GetType(fieldType.SelectSingleNode("Field[@Name='FieldTypeClass']").InnerText, true);
        SPField field = (SPField)Activator.CreateInstance(fieldClass, new SPFieldCollection(),
            fieldType.SelectSingleNode("Field[@Name='TypeName']").InnerText,
            fieldType.SelectSingleNode("Field[@Name='TypeDisplayName']").InnerText);
        foreach (XmlElement property in fieldType.SelectNodes("PropertySchema/Fields/Field"))
        {
            field.SetCustomProperty(property.GetAttribute("Name"), property.SelectSingleNode("Default").InnerText);
        }
        _fieldControl = field.FieldRenderingControl;
        _fieldControl.ID = "Field";
        _fieldControl.Field = field;
        _fieldControl.ControlMode = (SPControlMode)Enum.Parse(typeof(SPControlMode), Request.QueryString["mode"] ?? "Display", true);
        _fieldControl.ListItemFieldValue = field.GetFieldValue(_storedValue);
        FieldHolder.Controls.Add(_fieldControl);
        SaveButton.Visible = _fieldControl.ControlMode != SPControlMode.Display;
    }

    private void Save(object sender, EventArgs e)
    {
        Page.Validate();
        if (Page.IsValid)
        {
            _storedValue = _fieldControl.Value.ToString();
            Response.Redirect("Form.aspx?mode=Display");
        }
    }
</script>
<html>
<body>
    <form runat="server">
        <h1><%= HttpUtility.HtmlEncode(_fieldControl.Field.Title) %></h1>
        <asp:PlaceHolder ID="FieldHolder" runat="server" />
        <asp:Button ID="SaveButton" runat="server" Text="Save" CausesValidation="false" OnClick="Save" />
        <p><a href="Form.aspx?mode=New">New</a> | <a href="Form.aspx?mode=Edit">Edit</a> | <a href="Form.aspx?mode=Display">Display</a></p>
    </form>
</body>
</html>
