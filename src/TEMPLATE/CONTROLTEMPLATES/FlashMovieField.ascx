<%@ Control Language="C#" %>
<%@ Register TagPrefix="SharePoint" Assembly="Microsoft.SharePoint" Namespace="Microsoft.SharePoint.WebControls" %>
<SharePoint:RenderingTemplate ID="FlashMovieFieldRenderingTemplate" runat="server">
    <Template>
        URL: <asp:TextBox ID="UrlTextBox" runat="server" /><br />
        Width: <asp:TextBox ID="WidthTextBox" runat="server" /><br />
        Height: <asp:TextBox ID="HeightTextBox" runat="server" />
    </Template>
</SharePoint:RenderingTemplate>
