// A stand-in for SharePoint's server API (sites, webs and features), not SharePoint itself.
using System;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint
{
    /// <summary>
    /// A site collection, in its web application.
    /// </summary>
    public class SPSite : IDisposable
    {
        public SPWebApplication WebApplication { get; set; }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A web, in its site collection.
    /// </summary>
    public class SPWeb : IDisposable
    {
        public SPSite Site { get; set; }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// An activated feature; its parent is the web, site or web application it is activated on.
    /// </summary>
    public class SPFeature
    {
        public object Parent { get; set; }
    }

    /// <summary>
    /// What a feature receiver is handed.
    /// </summary>
    public class SPFeatureReceiverProperties
    {
        public SPFeature Feature { get; set; }
    }
}

namespace Microsoft.SharePoint.Administration
{
    /// <summary>
    /// A web application.
    /// </summary>
    public class SPWebApplication
    {
    }
}

namespace Microsoft.SharePoint.Utilities
{
    public static class SPHttpUtility
    {
        /// <summary>
        /// Encodes the text for use inside a JavaScript string literal.
        /// </summary>
        public static string EcmaScriptStringLiteralEncode(string scriptLiteralToEncode)
        {
            return System.Web.HttpUtility.JavaScriptStringEncode(scriptLiteralToEncode);
        }
    }
}
