/*
 * Parses XML text into an XmlDocument for binding, and serializes it back.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;
using System.Xml;

namespace CoreLib
{
    public class XmlStringToXmlDocumentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value throws here. Empty text gives null, and malformed text makes LoadXml
            // throw.
            var s = value.ToString();
            if (string.IsNullOrEmpty(s)) return null;

            var xml = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            xml.XmlResolver = null;
            xml.LoadXml(s);
            return xml;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var xml = value as XmlDocument;
            // Anything other than an XmlDocument converts back to an empty string.
            if (xml == null) return string.Empty;

            return xml.OuterXml;
        }
    }
}
