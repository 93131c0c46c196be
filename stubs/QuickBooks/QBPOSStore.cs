// Stand-in for QuickBooks Point of Sale, written from the project's calls (UnifyAccounting/src/QBPOS.cs through
// QBPOSFC3Lib, QBPOSXMLRPLIB and QBXMLRP2): it answers qbposXML (and qbXML) request documents from a POS store file,
// an XML file of the company's records (CompanyRet, CustomerRet, ItemInventoryRet, DepartmentRet, VendorRet,
// SalesReceiptRet; stubs/QuickBooks/SamplePOSStore.xml). XQueryRq pages through the XRet records; CustomerAdd,
// ItemInventoryAdd and SalesReceiptAdd store a record, ItemInventoryMod changes an item. What it stores is written
// back to the file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace QBPOSFC3Lib
{
    internal static class QBPOSStore
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private static readonly Dictionary<string, List<XElement>> Iterators = new Dictionary<string, List<XElement>>();
        // The fields a new item has from the start, with the value they start with.
        private static readonly string[] ItemFields = { "ItemType=Inventory", "ALU=", "UPC=", "Desc1=", "Desc2=", "Attribute=", "Size=", "Cost=0", "Price1=0", "COGSAccount=", "IncomeAccount=", "TaxCode=", "QuantityOnHand=0", "QuantityOnCustomerOrder=0" };

        /// <summary>
        /// The full path of the store a session string ("Computer Name=…;Company Data=…;Version=…") names: the company
        /// data is the file (a relative name is taken from the program's folder), kept on this computer.
        /// </summary>
        internal static string Open(string connection)
        {
            var parts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string[] part in (connection ?? "").Split(';').Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2))
            {
                parts[part[0].Trim()] = part[1].Trim();
            }
            string computer, data;
            parts.TryGetValue("Computer Name", out computer);
            parts.TryGetValue("Company Data", out data);
            if (!new[] { "localhost", ".", Environment.MachineName }.Contains(computer, StringComparer.OrdinalIgnoreCase))
            {
                throw new COMException("Could not connect to the QuickBooks POS server \"" + computer + "\".");
            }
            string path = string.IsNullOrEmpty(data) ? "" : Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, data));
            if (!Holds(path))
            {
                throw new COMException("The company data \"" + data + "\" was not found on the QuickBooks POS server \"" + computer + "\".");
            }
            return path;
        }

        internal static bool Holds(string file)
        {
            return File.Exists(file) && XDocument.Load(file).Root.Name == "QBPOSStore";
        }

        /// <summary>
        /// Answers a qbposXML request document (QBPOSXML/QBPOSXMLMsgsRq), or a qbXML one (QBXML/QBXMLMsgsRq), in kind.
        /// </summary>
        internal static string Process(string file, string xml)
        {
            if (file == null)
            {
                throw new COMException("The session ticket is not valid: no QuickBooks POS session has been begun.");
            }
            XElement root;
            try
            {
                root = XDocument.Parse(xml).Root;
            }
            catch (XmlException)
            {
                throw new COMException("QuickBooks POS found an error when parsing the provided XML text stream.");
            }
            XElement msgs = root.Elements().FirstOrDefault(e => e.Name.LocalName.EndsWith("MsgsRq")) ?? new XElement("QBPOSXMLMsgsRq");
            var answers = new XElement(msgs.Name.LocalName.Replace("MsgsRq", "MsgsRs"));
            Interop.QBFC16.QBCompanyFile.AnswerAll(file, msgs, answers, Answer);
            return "<?xml version=\"1.0\" ?>" + new XElement(root.Name, answers);
        }

        private static XElement Answer(XElement st, XElement rq, ref bool changed)
        {
            string x = Regex.Replace(rq.Name.LocalName, "Rq$", "");
            var rs = new XElement(x + "Rs", rq.Attribute("requestID"));
            try
            {
                if (x.EndsWith("Query"))
                {
                    Query(st, rq, x.Substring(0, x.Length - 5), rs);
                }
                else if (x == "CustomerAdd" || x == "ItemInventoryAdd" || x == "SalesReceiptAdd")
                {
                    rs.Add(Add(st, rq.Element(x) ?? new XElement(x), x.Substring(0, x.Length - 3)));
                    changed = true;
                }
                else if (x == "ItemInventoryMod")
                {
                    rs.Add(Mod(st, rq.Element(x) ?? new XElement(x)));
                    changed = true;
                }
                else
                {
                    throw new Interop.QBFC16.QBCompanyFile.Fault(3000, "The request " + rq.Name.LocalName + " is not supported by this QuickBooks POS.");
                }
                if (rs.Attribute("statusCode") == null)
                {
                    Interop.QBFC16.QBCompanyFile.Status(rs, 0, "Status OK");
                }
            }
            catch (Interop.QBFC16.QBCompanyFile.Fault f)
            {
                rs.RemoveNodes();
                Interop.QBFC16.QBCompanyFile.Status(rs, f.Code, f.Message);
            }
            return rs;
        }

        /// <summary>
        /// The X records the query's ALUFilter matches, MaxReturned at a time; an iterator (Start, then Continue with
        /// its iteratorID) gives the rest page by page. Custom fields (DataExtRet) come only for the OwnerIDs asked.
        /// </summary>
        private static void Query(XElement st, XElement rq, string kind, XElement rs)
        {
            string iterator = (string)rq.Attribute("iterator"), id = (string)rq.Attribute("iteratorID");
            List<XElement> found;
            if (iterator == "Continue")
            {
                if (!Iterators.TryGetValue(id ?? "", out found))
                {
                    throw new Interop.QBFC16.QBCompanyFile.Fault(3120, "Object \"" + id + "\" specified in the request cannot be found.");
                }
            }
            else
            {
                var owners = rq.Elements("OwnerID").Select(e => e.Value).ToList();
                string alu = (string)rq.Element("ALUFilter")?.Element("ALU");
                found = st.Elements(kind + "Ret")
                    .Where(r => alu == null || string.Equals((string)r.Element("ALU"), alu, StringComparison.OrdinalIgnoreCase))
                    .Select(r => new XElement(r.Name, r.Elements().Where(e => e.Name != "DataExtRet" || owners.Contains((string)e.Element("OwnerID")))))
                    .ToList();
                id = Guid.NewGuid().ToString("B").ToUpperInvariant();
            }
            int max = (int?)rq.Element("MaxReturned") ?? int.MaxValue;
            rs.Add(found.Take(max));
            if (iterator != null)
            {
                var rest = found.Skip(max).ToList();
                if (rest.Count > 0)
                {
                    Iterators[id] = rest;
                }
                else
                {
                    Iterators.Remove(id);
                }
                rs.SetAttributeValue("iteratorRemainingCount", rest.Count);
                rs.SetAttributeValue("iteratorID", id);
            }
            if (!rs.HasElements)
            {
                Interop.QBFC16.QBCompanyFile.Status(rs, 1, "A query request did not find a matching object in QuickBooks POS");
            }
        }

        /// <summary>
        /// A new customer (FullName from its names), item (ItemNumber, the fields every item has) or sales receipt.
        /// </summary>
        private static XElement Add(XElement st, XElement add, string kind)
        {
            string now = Now();
            var ret = new XElement(kind + "Ret", new XElement(kind == "SalesReceipt" ? "TxnID" : "ListID", NewID(st)), new XElement("TimeCreated", now), new XElement("TimeModified", now), add.Elements());
            if (kind == "Customer")
            {
                string full = ((string)add.Element("FirstName") + " " + (string)add.Element("LastName")).Trim();
                full = full == "" ? (string)add.Element("CompanyName") ?? "" : full;
                if (full == "")
                {
                    throw new Interop.QBFC16.QBCompanyFile.Fault(3180, "A customer needs a first name, a last name or a company name.");
                }
                ret.Add(new XElement("FullName", full));
            }
            else if (kind == "ItemInventory")
            {
                ret.Add(new XElement("ItemNumber", st.Elements("ItemInventoryRet").Select(r => (int?)r.Element("ItemNumber") ?? 0).DefaultIfEmpty().Max() + 1));
                foreach (string[] field in ItemFields.Select(f => f.Split('=')).Where(f => ret.Element(f[0]) == null))
                {
                    ret.Add(new XElement(field[0], field[1]));
                }
                Stock(ret);
            }
            else
            {
                Sell(st, ret);
            }
            st.Add(ret);
            return new XElement(ret);
        }

        private static XElement Mod(XElement st, XElement mod)
        {
            string id = (string)mod.Element("ListID");
            XElement item = st.Elements("ItemInventoryRet").FirstOrDefault(r => (string)r.Element("ListID") == id);
            if (item == null)
            {
                throw new Interop.QBFC16.QBCompanyFile.Fault(3120, "Object \"" + id + "\" specified in the request cannot be found.");
            }
            foreach (XElement f in mod.Elements().Where(e => e.Name != "ListID"))
            {
                item.SetElementValue(f.Name, f.Value);
            }
            item.SetElementValue("TimeModified", Now());
            Stock(item);
            return new XElement(item);
        }

        /// <summary>
        /// An item's QuantityOnHand is its stock in all stores (OnHandStore01…20), where it has any.
        /// </summary>
        private static void Stock(XElement item)
        {
            var stores = item.Elements().Where(e => e.Name.LocalName.StartsWith("OnHandStore")).ToList();
            if (stores.Count > 0)
            {
                item.SetElementValue("QuantityOnHand", Number(stores.Sum(e => Number(e))));
            }
        }

        /// <summary>
        /// A sales receipt: its customer and each line's item (by ListID) must be in the store. A line gets, unless it
        /// gives them, the item's Desc1 and ALU, Qty 1 and the item's Price1; tax is the company's TaxPercent for the
        /// line's TaxCode (else the item's). Inventory and assembly items leave the receipt's store (StoreNumber, else 1).
        /// </summary>
        private static void Sell(XElement st, XElement receipt)
        {
            string customer = (string)receipt.Element("CustomerListID");
            if (customer != null && !st.Elements("CustomerRet").Any(c => (string)c.Element("ListID") == customer))
            {
                throw Invalid("Customer", customer);
            }
            var lines = receipt.Elements("SalesReceiptItemAdd").ToList();
            var items = lines.Select(l => st.Elements("ItemInventoryRet").FirstOrDefault(i => (string)i.Element("ListID") == (string)l.Element("ListID")) ?? throw Invalid("Item", (string)l.Element("ListID"))).ToList();
            var taxes = st.Element("CompanyRet")?.Elements("TaxRecord").ToList() ?? new List<XElement>();
            string store = "OnHandStore" + ((int?)receipt.Element("StoreNumber") ?? 1).ToString("00", Inv);
            double subtotal = 0, tax = 0;
            for (int i = 0; i < lines.Count; i++)
            {
                XElement line = lines[i], item = items[i];
                line.Name = "SalesReceiptItemRet";
                double qty = line.Element("Qty") == null ? 1 : Number(line.Element("Qty")), price = Number(line.Element("Price") ?? item.Element("Price1"));
                string code = (string)line.Element("TaxCode") ?? (string)item.Element("TaxCode");
                XElement rate = taxes.FirstOrDefault(t => (string)t.Element("POSTaxCode") == code)?.Element("TaxPercent");
                double amount = Math.Round(qty * price, 2);
                foreach (string field in new[] { "Desc1", "ALU" }.Where(f => line.Element(f) == null))
                {
                    line.Add(new XElement(field, (string)item.Element(field)));
                }
                line.SetElementValue("Qty", Number(qty));
                line.SetElementValue("Price", Interop.QBFC16.QBCompanyFile.Money(price));
                line.SetElementValue("ExtendedPrice", Interop.QBFC16.QBCompanyFile.Money(amount));
                subtotal += amount;
                tax += rate == null ? 0 : amount * Number(rate) / 100;
                if ((string)item.Element("ItemType") == "Inventory" || (string)item.Element("ItemType") == "Assembly")
                {
                    item.SetElementValue(store, Number((item.Element(store) == null ? 0 : Number(item.Element(store))) - qty));
                    item.SetElementValue("TimeModified", Now());
                    Stock(item);
                }
            }
            tax = Math.Round(tax, 2, MidpointRounding.AwayFromZero);
            receipt.Add(new XElement("SalesReceiptNumber", st.Elements("SalesReceiptRet").Select(r => (int?)r.Element("SalesReceiptNumber") ?? 0).DefaultIfEmpty().Max() + 1));
            receipt.SetElementValue("TxnDate", (string)receipt.Element("TxnDate") ?? DateTime.Today.ToString("yyyy-MM-dd", Inv));
            receipt.Add(new XElement("Subtotal", Interop.QBFC16.QBCompanyFile.Money(subtotal)), new XElement("TaxAmount", Interop.QBFC16.QBCompanyFile.Money(tax)), new XElement("Total", Interop.QBFC16.QBCompanyFile.Money(subtotal + tax)));
        }

        private static Exception Invalid(string kind, string id)
        {
            return new Interop.QBFC16.QBCompanyFile.Fault(3140, "There is an invalid reference to QuickBooks POS " + kind + " \"" + id + "\" in the SalesReceipt.");
        }

        /// <summary>
        /// The store's counter, for new ListIDs and TxnIDs.
        /// </summary>
        private static string NewID(XElement st)
        {
            int next = (int?)st.Attribute("nextID") ?? 1;
            st.SetAttributeValue("nextID", next + 1);
            return (1000000000000000000L + next).ToString(Inv);
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", Inv);
        }

        private static double Number(XElement e)
        {
            return double.Parse(e.Value, Inv);
        }

        private static string Number(double d)
        {
            return d.ToString("0.#####", Inv);
        }

    }
}
