using System.Web.UI;

[assembly: WebResource("RaldeNo.SharePoint.ClientScripts.swfobject.js", "text/javascript")]
