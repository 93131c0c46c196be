using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnifyUtility;

namespace UnifyAccounting
{
    /// <summary>
    /// Writes a qbXML request DTO (BillAddRq, ReceivePaymentAddRq, DepositAddRq, PurchaseOrderAddRq…) as the complete
    /// qbXML document that RequestProcessor2.ProcessRequest takes.
    /// </summary>
    public class GenericXMLSerialization
    {
        /// <summary>
        /// The root element is the DTO's type name and each property becomes an element in declaration order, which is
        /// the qbXML order. Null, "" and empty objects are left out; a list gives one element per item under the
        /// property's name; an object property named …List is a grouping only, so its items go straight into the
        /// parent; defMacro/DefMacro and UseMacro become the attributes defMacro and useMacro, and Text the element
        /// text. The version is the highest one QuickBooks reported (CommonUtility.QBXMLVerion). Null gives "".
        /// </summary>
        public string ConvertObjectToXML<T>(T obj)
        {
            if (obj == null)
            {
                return "";
            }
            XElement request = new XElement(obj.GetType().Name);
            WriteMembers(request, obj);
            double version = CommonUtility.QBXMLVerion;
            string qbxmlVersion = version > 0 ? version.ToString("0.0", CultureInfo.InvariantCulture) : "12.0";
            XDocument document = new XDocument(
                new XProcessingInstruction("qbxml", "version=\"" + qbxmlVersion + "\""),
                new XElement("QBXML", new XElement("QBXMLMsgsRq", new XAttribute("onError", "stopOnError"), request)));
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + document.ToString(SaveOptions.DisableFormatting);
        }

        private static void WriteMembers(XElement element, object obj)
        {
            foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).OrderBy(p => p.MetadataToken))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                object value = property.GetValue(obj, null);
                if (value == null || (value is string && (string)value == ""))
                {
                    continue;
                }
                if (property.Name == "defMacro" || property.Name == "DefMacro" || property.Name == "UseMacro")
                {
                    element.SetAttributeValue(property.Name == "UseMacro" ? "useMacro" : "defMacro", Text(value));
                }
                else if (property.Name == "Text" && IsSimple(value))
                {
                    element.Add(new XText(Text(value)));
                }
                else if (value is IEnumerable && !(value is string))
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        WriteValue(element, property.Name, item);
                    }
                }
                else if (!IsSimple(value) && property.Name.EndsWith("List"))
                {
                    WriteMembers(element, value);
                }
                else
                {
                    WriteValue(element, property.Name, value);
                }
            }
        }

        private static void WriteValue(XElement parent, string name, object value)
        {
            if (value == null || (value is string && (string)value == ""))
            {
                return;
            }
            XElement child = new XElement(name);
            if (IsSimple(value))
            {
                child.Value = Text(value);
            }
            else
            {
                WriteMembers(child, value);
                if (!child.HasAttributes && child.IsEmpty)
                {
                    return;
                }
            }
            parent.Add(child);
        }

        private static bool IsSimple(object value)
        {
            return value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || value is decimal || value is DateTime;
        }

        private static string Text(object value)
        {
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
