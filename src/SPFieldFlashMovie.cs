using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.Utilities;
using RaldeNo.SharePoint.WebControls;
using RaldeNo.SharePoint.Resources;

namespace RaldeNo.SharePoint
{
    /// <summary>
    /// Defines a field type the represents a flash movie.
    /// </summary>
    public class SPFieldFlashMovie : SPFieldMultiColumn
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SPFieldFlashMovie"/> class.
        /// </summary>
        /// <param name="fields">The SPFieldCollection that contains this object.</param>
        /// <param name="fieldName">The name of this field.</param> 
        public SPFieldFlashMovie(SPFieldCollection fields, string fieldName)
            : base(fields, fieldName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SPFieldFlashMovie"/> class.
        /// </summary>
        /// <param name="fields">The SPFieldCollection that contains this object.</param>
        /// <param name="typeName">The internal type name of the field.</param>
        /// <param name="displayName">The display name of the field.</param> 
        public SPFieldFlashMovie(SPFieldCollection fields, string typeName, string displayName)
            : base(fields, typeName, displayName)
        {
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets the SPFieldUserControl object that supports the display of this object's field value.
        /// </summary>
        /// <returns>An SPFieldUserControl object that supports the display of the value of this object's field.</returns>
        public override BaseFieldControl FieldRenderingControl { get { return new FlashMovieField(); } }
        #endregion
        #region Methods
        /// <summary>
        /// Gets the field value for the field, given the specified value.
        /// </summary>    
        /// <param name="value">The value of the field.</param>
        /// <returns>Null reference (Nothing in Visual Basic) if the value parameter is either a null reference or an empty string, otherwise, an instance of the SPFieldFlashMovieValue class with the value of value.</returns>
        public override object GetFieldValue(string value)
        {
            // Null and empty stored text both give a null value, so callers must handle null
            // rather than an empty movie value.
            if (!String.IsNullOrEmpty(value))
            {
                // The stored text is handed to the multi-column base to split into its three
                // parts.
                return new SPFieldFlashMovieValue(value);
            }
            return null;
        }         
        #endregion
    }

    /// <summary>
    /// Defines a field type that stores and manages the contents of a flash movie field.
    /// </summary>
    public class SPFieldFlashMovieValue : SPFieldMultiColumnValue
    {
        #region Fields
        /// <summary>
        /// Three sub-columns: index 0 is the URL, 1 the width, 2 the height. The indexers in Url,
        /// Width and Height depend on this count and order.
        /// </summary>
        private const int _numFields = 3;
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the SPFieldFlashMovieValue class.
        /// </summary>
        public SPFieldFlashMovieValue() : base(_numFields) { }

        /// <summary>
        /// Parses the stored multi-column text; a value with fewer parts may not fill all three
        /// indexes.
        /// </summary>
        public SPFieldFlashMovieValue(string value) : base(value) { }
        #endregion
        #region Properties
        /// <summary>
        /// Represents the URL of the flash movie
        /// </summary>
        public string Url
        {
            // Index 0 holds the movie URL; changing the order breaks values already stored.
            get { return base[0]; }
            set { base[0] = value; }
        }

        /// <summary>
        /// Represents the width of the flash movie
        /// </summary>
        public string Width
        {
            // Width is kept as text; Validate in FlashMovieField checks that it parses as an
            // integer.
            get { return base[1]; }
            set { base[1] = value; }
        }

        /// <summary>
        /// Represents the Height of the flash movie
        /// </summary>
        public string Height
        {
            // Height is kept as text and checked the same way as Width.
            get { return base[2]; }
            set { base[2] = value; }
        }
        #endregion
    }

    /// <summary>
    /// Represents some utility methods.
    /// </summary>
    public static class Utility
    {
        public const string AppGlobalResourcesPrefix = "Sellera";

        /// <summary>
        /// Joined with BaseName in FlashMovieField to form the embedded resource name
        /// "RaldeNo.SharePoint.ClientScripts.swfobject.js".
        /// </summary>
        public const string FilePathSWFObject = "ClientScripts.swfobject.js";

        /// <summary>
        /// Key for registering the script include, so several movie fields on one page load the
        /// script only once.
        /// </summary>
        public const string JSIncludeKeySWFObject = "JSIncludeKeySWFObject";

        /// <summary>
        /// Accepts anything Int32.TryParse accepts, including negative values, zero and surrounding
        /// whitespace; null, empty and values beyond Int32 range return false.
        /// </summary>
        public static bool IsNumeric(string text)
        {
            int n;
            if (Int32.TryParse(text, out n))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the SPWebApplication instance from the given SPFeatureReceiverProperties instance.
        /// </summary>
        /// <param name="properties">The properties that provide the source web application object.</param>
        /// <returns>provide the source web application object.</returns>
        public static SPWebApplication GetWebApplication(SPFeatureReceiverProperties properties)
        {
            // Stays null when the feature parent is none of the three handled scopes.
            SPWebApplication webapp = null;
            SPWeb web;
            SPSite site;

            if (properties.Feature.Parent is SPWeb)
            {
                web = properties.Feature.Parent as SPWeb;
                try
                {
                    webapp = web.Site.WebApplication;
                }
                finally
                {
                    // The SPWeb parent is disposed after the web application is read from it.
                    if (web != null) web.Dispose();
                }
            }
            else if (properties.Feature.Parent is SPSite)
            {
                site = properties.Feature.Parent as SPSite;
                try
                {
                    webapp = site.WebApplication;
                }
                finally
                {
                    // The SPSite parent is disposed after the web application is read from it.
                    if (site != null) site.Dispose();
                }
            }
            else if (properties.Feature.Parent is SPWebApplication)
            {
                // A web-application-scoped parent is returned as is, with nothing disposed.
                webapp = properties.Feature.Parent as SPWebApplication;
            }
            return webapp;
        }

    }
}
