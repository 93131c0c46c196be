// Stand-in for QuickBooks Desktop (its QBFC16 object model), written from the project's calls in
// UnifyAccounting/src/QBCommon*.cs. One node class implements every Interop.QBFC16 interface over a qbXML
// element: a request set is built as the qbXML it stands for, and a qbXML response is read through the same
// interfaces. Property name = element name, except where QBFC and qbXML differ (gaps/03-qbfc16-surface.md §7):
// OR… wrappers and QBFC-only groupings add no element, …List properties are repeated elements, lower-case
// properties (iterator, iteratorID) are attributes, IResponse reads the Rs attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Interop.QBFC16
{
    public class QBNode : DispatchProxy
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        // QBFC groups these fields in an object of their own; in qbXML they sit in the parent element.
        private static readonly HashSet<string> Groupings = new HashSet<string> { "ListFilter", "CustomerListFilter", "AccountListFilter", "InvoiceFilter", "TxnFilter", "TxnFilterNoAccount", "TxnDateFilter", "ListDataExt" };
        private static readonly Dictionary<Type, MethodInfo> Creators = new Dictionary<Type, MethodInfo>();
        // Marks an element the code set to "": a name filter of a query that keeps it matches no record.
        private static readonly object SetEmpty = new object();

        private XElement m_El;      // the element this node stands for; for a list, the element holding the items
        private bool m_Request;     // request side: reading a property creates it; response side: absent reads as null
        private string m_Attr;      // a value kept in this attribute of m_El
        private string m_Item;      // a list: the repeated element's name, "" for OR… choices, "*" for every child
        private Type m_ItemType;

        internal static object Wrap(Type type, XElement el, bool request, string attr = null, string item = null, Type itemType = null)
        {
            MethodInfo create;
            lock (Creators)
            {
                if (!Creators.TryGetValue(type, out create))
                {
                    Creators[type] = create = typeof(DispatchProxy).GetMethod("Create").MakeGenericMethod(type, typeof(QBNode));
                }
            }
            var node = (QBNode)create.Invoke(null, null);
            node.m_El = el;
            node.m_Request = request;
            node.m_Attr = attr;
            node.m_Item = item;
            node.m_ItemType = itemType;
            return node;
        }

        internal static IMsgSetRequest NewRequest(short major, short minor)
        {
            var el = new XElement("QBXMLMsgsRq");
            el.AddAnnotation(major + "." + minor);
            return (IMsgSetRequest)Wrap(typeof(IMsgSetRequest), el, true);
        }

        /// <summary>
        /// The qbXML document of a request set: OR choices are unwrapped and fields that were only read are left out, as
        /// are other empty fields but a query's FullName set to "".
        /// </summary>
        internal static string Render(IMsgSetRequest request)
        {
            XElement set = ((QBNode)(object)request).m_El;
            var msgs = new XElement(set);
            List<XElement> copies = msgs.Descendants().ToList(), originals = set.Descendants().ToList();
            for (int i = copies.Count - 1; i >= 0; i--)
            {
                XElement e = copies[i];
                if (e.Name == "_OR")
                {
                    e.ReplaceWith(e.Nodes());
                }
                else if (!e.HasElements && !e.HasAttributes && e.Value == "" && !(e.Name == "FullName" && originals[i].Annotations<object>().Contains(SetEmpty) && e.Ancestors().Any(a => a.Name.LocalName.EndsWith("QueryRq"))))
                {
                    e.Remove();
                }
            }
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + new XDocument(new XProcessingInstruction("qbxml", "version=\"" + set.Annotation<string>() + "\""), new XElement("QBXML", msgs));
        }

        internal static IMsgSetResponse Read(string response)
        {
            return (IMsgSetResponse)Wrap(typeof(IMsgSetResponse), XDocument.Parse(response).Root.Element("QBXMLMsgsRs"), false);
        }

        protected override object Invoke(MethodInfo m, object[] args)
        {
            string name = m.Name;
            Type type = m.ReturnType;
            if (m.DeclaringType == typeof(IMsgSetRequest) && name.StartsWith("Append"))
            {
                // Add and Mod requests carry their fields in an inner <XAdd>/<XMod>; the others in the <XRq> itself.
                string x = name.Substring(6, name.Length - 8);
                var rq = new XElement(x + "Rq", new XAttribute("requestID", m_El.Elements().Count() + 1));
                m_El.Add(rq);
                XElement payload = rq;
                if ((x.EndsWith("Add") || x.EndsWith("Mod")) && x != "TxnDisplayMod")
                {
                    rq.Add(payload = new XElement(x));
                }
                return Wrap(type, payload, true);
            }
            if (m.DeclaringType == typeof(IResponse))
            {
                switch (name)
                {
                    case "get_StatusCode": return (int)m_El.Attribute("statusCode");
                    case "get_StatusMessage": return (string)m_El.Attribute("statusMessage");
                    case "get_iteratorID": return (string)m_El.Attribute("iteratorID");
                    case "get_iteratorRemainingCount": return (int?)m_El.Attribute("iteratorRemainingCount") ?? 0;
                    case "get_Type": return Wrap(type, new XElement("Type", ResponseType(m_El.Name.LocalName)), false);
                    case "get_Detail": return Detail();
                }
            }
            switch (name)
            {
                case "SetValue":
                    string text = Text(args[0], m.DeclaringType, args.Length > 1 && (bool)args[1]);
                    if (m_Attr != null)
                    {
                        m_El.SetAttributeValue(m_Attr, text);
                    }
                    else
                    {
                        m_El.Value = text;
                        if (text == "")
                        {
                            m_El.AddAnnotation(SetEmpty);
                        }
                    }
                    return null;
                case "GetValue":
                    return Parse(Value, type);
                case "GetAsString":
                    // An enum value QBFC can't map reads as "???".
                    Type en = m.DeclaringType.GetMethod("GetValue")?.ReturnType;
                    return en != null && en.IsEnum && !Enum.GetNames(en).Any(n => Strip(n) == Value) ? "???" : Value;
                case "get_Count":
                    return Items().Count;
                case "GetAt":
                    XElement at = Items()[(int)args[0]];
                    return type == typeof(string) ? (object)at.Value : Wrap(type, m_Item == "" && !m_Request ? new XElement("_OR", at) : at, m_Request);
                case "Append":
                    var added = new XElement(m_Item == "" ? "_OR" : m_Item);
                    m_El.Add(added);
                    return Wrap(type, added, true);
                case "Add":
                    var item = new XElement(m_Item, Text(args[0], null, false));
                    if (item.Value == "")
                    {
                        item.AddAnnotation(SetEmpty);
                    }
                    m_El.Add(item);
                    return null;
                case "ClearRequests":
                    m_El.RemoveNodes();
                    return null;
                case "set_OnError":
                    string mode = Strip(args[0].ToString());
                    m_El.SetAttributeValue("onError", char.ToLower(mode[0]) + mode.Substring(1) + "OnError");
                    return null;
                case "get_Attributes":
                    return Wrap(type, m_El, true);
                case "get_RequestList":
                case "get_ResponseList":
                    return Wrap(type, m_El, m_Request, null, "*", typeof(IResponse));
                case "get_ortype":
                    var choices = m.DeclaringType.GetProperties().Select(p => p.Name).ToList();
                    XElement chosen = m_El.Elements().FirstOrDefault(e => choices.Contains(e.Name.LocalName));
                    string member = chosen == null ? null : Enum.GetNames(type).FirstOrDefault(n => Strip(n) == chosen.Name.LocalName);
                    return member != null ? Enum.Parse(type, member) : Enum.ToObject(type, -1);
            }
            if (name.StartsWith("get_"))
            {
                return Property(name.Substring(4), type);
            }
            return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;  // PutAuthFlags
        }

        private string Value
        {
            get { return m_Attr != null ? (string)m_El.Attribute(m_Attr) : m_El.Value; }
        }

        private object Property(string p, Type type)
        {
            if (char.IsLower(p[0]))
            {
                return Wrap(type, m_El, m_Request, p);
            }
            if (type.GetMethod("GetAt") != null || type.GetMethod("Append") != null || type.GetMethod("Add") != null)
            {
                var list = (QBNode)List(type, m_El, m_Request, p.Substring(0, p.Length - 4));
                return m_Request || list.Items().Count > 0 ? list : null;
            }
            if (p.StartsWith("OR") || Groupings.Contains(p))
            {
                return m_Request || Present(type, m_El) ? Wrap(type, m_El, m_Request) : null;
            }
            XElement child = m_El.Element(p);
            if (child == null && m_Request)
            {
                m_El.Add(child = new XElement(p));
            }
            return child == null ? null : Wrap(type, child, m_Request);
        }

        /// <summary>
        /// A list of records or aggregates is named after its item interface (ICustomerRet → CustomerRet, IDataExt →
        /// DataExt), a list of OR… choices holds any of the choices, a list of strings or enums repeats the element
        /// the property names without "List" (ListIDList → ListID).
        /// </summary>
        private static object List(Type type, XElement el, bool request, string plain)
        {
            Type item = (type.GetMethod("Append") ?? type.GetMethod("GetAt"))?.ReturnType;
            bool aggregate = item != null && item.IsInterface;
            return Wrap(type, el, request, null, !aggregate ? plain : item.Name.StartsWith("IOR") ? "" : item.Name.Substring(1), item);
        }

        private List<XElement> Items()
        {
            if (m_Item == "*")
            {
                return m_El.Elements().ToList();
            }
            if (m_Item != "")
            {
                return m_El.Elements(m_Item).ToList();
            }
            if (m_Request)
            {
                return m_El.Elements("_OR").ToList();
            }
            var choices = m_ItemType.GetProperties().Select(p => p.Name).ToList();
            return m_El.Elements().Where(e => choices.Contains(e.Name.LocalName)).ToList();
        }

        private static bool Present(Type type, XElement el)
        {
            return type.GetProperties().Any(p => p.Name.StartsWith("OR") || Groupings.Contains(p.Name) ? Present(p.PropertyType, el) : el.Element(p.Name) != null);
        }

        /// <summary>
        /// XQueryRs gives its XRet records as IXRetList (IORXRetList for items and terms); the others one IXRet.
        /// </summary>
        private object Detail()
        {
            string x = m_El.Name.LocalName;
            x = x.Substring(0, x.Length - 2);
            XElement first = m_El.Elements().FirstOrDefault();
            if (first == null)
            {
                return null;
            }
            string kind = Regex.Replace(x, "(Query|Add|Mod)$", "");
            Type list = x.EndsWith("Query") ? Find("I" + kind + "RetList") ?? Find("IOR" + kind + "RetList") : null;
            if (list != null)
            {
                return List(list, m_El, false, null);
            }
            Type ret = Find("I" + kind + "Ret");
            return ret == null ? null : Wrap(ret, first, false);
        }

        private static Type Find(string name)
        {
            return typeof(IQBBase).Assembly.GetType("Interop.QBFC16." + name);
        }

        /// <summary>
        /// The number ENResponseType gives the Rs; a distinct number for the kinds it doesn't list.
        /// </summary>
        private static short ResponseType(string rs)
        {
            ENResponseType known;
            if (Enum.TryParse("rt" + rs, out known))
            {
                return (short)known;
            }
            var appends = typeof(IMsgSetRequest).GetMethods().Select(a => a.Name).OrderBy(a => a).ToList();
            return (short)(3000 + appends.IndexOf("Append" + rs.Substring(0, rs.Length - 2) + "Rq"));
        }

        private static string Strip(string enumName)
        {
            return enumName.Substring(enumName.TakeWhile(char.IsLower).Count());
        }

        private static string Text(object v, Type of, bool dateOnly)
        {
            if (v is bool)
            {
                return (bool)v ? "true" : "false";
            }
            if (v is DateTime)
            {
                return ((DateTime)v).ToString(dateOnly || of == typeof(IQBDateType) ? "yyyy-MM-dd" : "yyyy-MM-ddTHH:mm:ss", Inv);
            }
            if (v is double)
            {
                return ((double)v).ToString(of == typeof(IQBAmountType) ? "0.00" : "0.#####", Inv);
            }
            return v is Enum ? Strip(v.ToString()) : Convert.ToString(v, Inv);
        }

        private static object Parse(string text, Type type)
        {
            if (type == typeof(string))
            {
                return text;
            }
            if (type == typeof(bool))
            {
                return text == "true";
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, Inv);
            }
            if (type.IsEnum)
            {
                string member = Enum.GetNames(type).FirstOrDefault(n => Strip(n) == text);
                return member != null ? Enum.Parse(type, member) : Enum.ToObject(type, 0);
            }
            return Convert.ChangeType(text, type, Inv);
        }
    }
}
