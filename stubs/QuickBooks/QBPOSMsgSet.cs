// Stand-in for QuickBooks Point of Sale's object model (QBPOSFC3), written from the project's calls in
// UnifyAccounting/src/QBPOS.cs: the request set, the response set, its list and each response. A request set is
// built as the qbposXML it stands for and a response read from the store's qbposXML answer; the fields of both go
// through the Desktop stand-in's generic node (Interop.QBFC16.QBNode: property name = element name).
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Interop.QBFC16;

namespace QBPOSFC3Lib
{
    public class QBPOSMsgSet : DispatchProxy
    {
        private XElement m_El;  // QBPOSXMLMsgsRq, QBPOSXMLMsgsRs or one …Rs

        internal static IMsgSetRequest NewRequest(short major, short minor)
        {
            var set = new XElement("QBPOSXMLMsgsRq");
            set.AddAnnotation(major + "." + minor);
            return (IMsgSetRequest)Wrap(typeof(IMsgSetRequest), set);
        }

        /// <summary>
        /// The qbposXML document of a request set; fields that were only read are left out.
        /// </summary>
        internal static string Render(IMsgSetRequest request)
        {
            XElement set = ((QBPOSMsgSet)(object)request).m_El;
            var msgs = new XElement(set);
            foreach (XElement e in msgs.Descendants().Reverse().ToList())
            {
                if (!e.HasElements && !e.HasAttributes && e.Value == "")
                {
                    e.Remove();
                }
            }
            return "<?xml version=\"1.0\"?>" + new XDocument(new XProcessingInstruction("qbposxml", "version=\"" + set.Annotation<string>() + "\""), new XElement("QBPOSXML", msgs));
        }

        internal static IMsgSetResponse Read(string response)
        {
            return (IMsgSetResponse)Wrap(typeof(IMsgSetResponse), XDocument.Parse(response).Root.Element("QBPOSXMLMsgsRs"));
        }

        private static object Wrap(Type type, XElement el)
        {
            var node = (QBPOSMsgSet)typeof(DispatchProxy).GetMethod("Create").MakeGenericMethod(type, typeof(QBPOSMsgSet)).Invoke(null, null);
            node.m_El = el;
            return node;
        }

        protected override object Invoke(MethodInfo m, object[] args)
        {
            switch (m.Name)
            {
                case "get_Attributes":
                    return QBNode.Wrap(m.ReturnType, m_El, true);
                case "ClearRequests":
                    m_El.RemoveNodes();
                    return null;
                case "get_ResponseList":
                    return Wrap(m.ReturnType, m_El);
                case "get_Count":
                    return m_El.Elements().Count();
                case "GetAt":
                    return Wrap(m.ReturnType, m_El.Elements().ElementAt((int)args[0]));
                case "get_StatusCode":
                    return (int)m_El.Attribute("statusCode");
                case "get_StatusMessage":
                    return (string)m_El.Attribute("statusMessage");
                case "get_iteratorRemainingCount":
                    return (int?)m_El.Attribute("iteratorRemainingCount") ?? 0;
                case "get_iteratorID":
                    return (string)m_El.Attribute("iteratorID");
                case "get_Detail":
                    return Detail();
            }
            // Append…Rq: Add and Mod requests carry their fields in an inner <XAdd>/<XMod>, the others in the <XRq> itself.
            string x = m.Name.Substring(6, m.Name.Length - 8);
            var rq = new XElement(x + "Rq", new XAttribute("requestID", m_El.Elements().Count() + 1));
            m_El.Add(rq);
            XElement payload = rq;
            if (x.EndsWith("Add") || x.EndsWith("Mod"))
            {
                rq.Add(payload = new XElement(x));
            }
            return QBNode.Wrap(m.ReturnType, payload, true);
        }

        /// <summary>
        /// XQueryRs gives its XRet records as IXRetList where there is one (CompanyQuery: one ICompanyRet); Add and
        /// Mod the one IXRet.
        /// </summary>
        private object Detail()
        {
            string rs = m_El.Name.LocalName, x = Regex.Replace(rs, "(Query|Add|Mod)Rs$", "");
            XElement first = m_El.Elements().FirstOrDefault();
            if (first == null)
            {
                return null;
            }
            Type list = rs.EndsWith("QueryRs") ? Find("I" + x + "RetList") : null;
            if (list != null)
            {
                return QBNode.Wrap(list, m_El, false, null, x + "Ret", Find("I" + x + "Ret"));
            }
            Type ret = Find("I" + x + "Ret");
            return ret == null ? null : QBNode.Wrap(ret, first, false);
        }

        private static Type Find(string name)
        {
            return typeof(IQBBase).Assembly.GetType("QBPOSFC3Lib." + name);
        }
    }
}
