// A stand-in for SharePoint's server API (fields and their values), not SharePoint itself.
using System;
using System.Collections.Generic;
using Microsoft.SharePoint.WebControls;

namespace Microsoft.SharePoint
{
    /// <summary>
    /// The collection of fields that a field belongs to.
    /// </summary>
    public class SPFieldCollection
    {
    }

    /// <summary>
    /// A field of a list, with its custom properties.
    /// </summary>
    public class SPField
    {
        #region Fields
        private readonly Dictionary<string, object> _customProperties = new Dictionary<string, object>();
        #endregion
        #region Constructors
        public SPField(SPFieldCollection fields, string fieldName)
        {
            Title = fieldName;
        }

        public SPField(SPFieldCollection fields, string typeName, string displayName)
        {
            Title = displayName;
        }
        #endregion
        #region Properties
        /// <summary>
        /// The display name of the field.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The control that renders the field on the list forms.
        /// </summary>
        public virtual BaseFieldControl FieldRenderingControl { get { return null; } }
        #endregion
        #region Methods
        /// <summary>
        /// Turns the stored text into the field's value; the text itself for a plain field.
        /// </summary>
        public virtual object GetFieldValue(string value)
        {
            return value;
        }

        /// <summary>
        /// Gets a custom property; null when it is unset.
        /// </summary>
        public object GetCustomProperty(string propertyName)
        {
            object value;
            return _customProperties.TryGetValue(propertyName, out value) ? value : null;
        }

        public void SetCustomProperty(string propertyName, object propertyValue)
        {
            _customProperties[propertyName] = propertyValue;
        }
        #endregion
    }

    /// <summary>
    /// A field whose value has several sub-columns.
    /// </summary>
    public class SPFieldMultiColumn : SPField
    {
        public SPFieldMultiColumn(SPFieldCollection fields, string fieldName) : base(fields, fieldName) { }

        public SPFieldMultiColumn(SPFieldCollection fields, string typeName, string displayName) : base(fields, typeName, displayName) { }
    }

    /// <summary>
    /// The value of a multi-column field, stored as ";#first;#second;#...;#".
    /// </summary>
    public class SPFieldMultiColumnValue
    {
        #region Fields
        private const string Delimiter = ";#";
        private readonly List<string> _values;
        #endregion
        #region Constructors
        /// <summary>
        /// A value of the given number of empty sub-columns.
        /// </summary>
        public SPFieldMultiColumnValue(int fieldCount)
        {
            _values = new List<string>(new string[fieldCount]);
        }

        /// <summary>
        /// Parses the stored text.
        /// </summary>
        public SPFieldMultiColumnValue(string value)
        {
            if (value.StartsWith(Delimiter))
            {
                value = value.Substring(Delimiter.Length);
            }
            if (value.EndsWith(Delimiter))
            {
                value = value.Substring(0, value.Length - Delimiter.Length);
            }
            _values = new List<string>(value.Split(new[] { Delimiter }, StringSplitOptions.None));
        }
        #endregion
        #region Properties
        public string this[int index]
        {
            get { return _values[index]; }
            set { _values[index] = value; }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Gives the stored text.
        /// </summary>
        public override string ToString()
        {
            return Delimiter + String.Join(Delimiter, _values) + Delimiter;
        }
        #endregion
    }
}
