// Stand-in for QuickBooks Desktop, written from the project's calls (UnifyAccounting/src/QBCommon*.cs through
// QBFC16 and QBXMLRP2): it answers qbXML request documents from a company file, an XML file of qbXML records
// (CustomerRet, ItemServiceRet, InvoiceRet, HostRet, …; stubs/QuickBooks/SampleCompany.xml). Requests are handled by
// naming convention over record kind X: XAddRq stores an XRet, XModRq changes it, XQueryRq filters the XRet records,
// TxnDelRq/TxnVoidRq/TxnDisplayModRq act on a transaction. What it stores is written back to the file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace Interop.QBFC16
{
    internal static class QBCompanyFile
    {
        internal const string ModeText = "The QuickBooks company data file is currently open in a mode other than the one specified by your application.";
        // Why QuickBooks refuses every session, by the company file's refuse attribute: the text and HRESULT it gives.
        private static readonly Dictionary<string, KeyValuePair<string, uint>> Refusals = new Dictionary<string, KeyValuePair<string, uint>>
        {
            { "modalDialog", new KeyValuePair<string, uint>("A modal dialog box is showing in the QuickBooks user interface. Your application cannot access QuickBooks until the user dismisses the dialog box.", 0x80040414) },
            { "noAutoLogin", new KeyValuePair<string, uint>("This application is not allowed to log into this QuickBooks company data file automatically. The QuickBooks administrator can grant permission for an automatic login through the Integrated Application preferences.", 0x8004041D) },
            { "notRunning", new KeyValuePair<string, uint>("Could not start QuickBooks.", 0x80040408) },
        };
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private static readonly object Sync = new object();
        private static readonly Dictionary<string, List<XElement>> Iterators = new Dictionary<string, List<XElement>>();
        // Kinds a query or a …Ref names that stand for several kinds of record.
        private static readonly Dictionary<string, string[]> Groups = new Dictionary<string, string[]>
        {
            { "Item", "ItemService ItemNonInventory ItemInventory ItemInventoryAssembly ItemOtherCharge ItemDiscount ItemPayment ItemSalesTax ItemSalesTaxGroup ItemSubtotal ItemGroup".Split(' ') },
            { "Terms", new[] { "StandardTerms", "DateDrivenTerms" } },
            { "Entity", new[] { "Customer", "Vendor", "Employee", "OtherName" } },
        };
        private static readonly string[] EntityRefs = { "CustomerRef", "VendorRef", "PayeeEntityRef", "EntityRef" };
        // What an add of each kind can't be stored without; a list record of these kinds needs its Name.
        private static readonly Dictionary<string, string> Required = new Dictionary<string, string>
        {
            { "Invoice", "CustomerRef" }, { "SalesOrder", "CustomerRef" }, { "CreditMemo", "CustomerRef" }, { "ReceivePayment", "CustomerRef" },
            { "Bill", "VendorRef" }, { "PurchaseOrder", "VendorRef" }, { "Deposit", "DepositToAccountRef" },
        };
        private static readonly string[] Named = { "Customer", "Vendor", "Account" };
        private static readonly string[] Amounts = { "Amount", "Subtotal", "SalesTaxTotal", "TotalAmount", "AmountDue", "DepositTotal", "BalanceRemaining" };

        internal class Fault : Exception
        {
            public readonly int Code;

            public Fault(int code, string message) : base(message)
            {
                Code = code;
            }
        }

        /// <summary>
        /// The full path of the company file a session opens; a relative name is taken from the program's folder. The
        /// file's openMode attribute (0 single-user, 1 multi-user) is the mode QuickBooks itself has it open in; its
        /// refuse attribute (modalDialog, noAutoLogin, notRunning) a state in which QuickBooks opens no session.
        /// </summary>
        internal static string Open(string file, int mode)
        {
            string path = string.IsNullOrEmpty(file) ? "" : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
            if (!File.Exists(path))
            {
                throw new COMException("Could not open the specified QuickBooks company data file.", unchecked((int)0x80040403));
            }
            XElement root = XDocument.Load(path).Root;
            KeyValuePair<string, uint> refusal;
            if (Refusals.TryGetValue((string)root.Attribute("refuse") ?? "", out refusal))
            {
                throw new COMException(refusal.Key, unchecked((int)refusal.Value));
            }
            string open = (string)root.Attribute("openMode");
            if (open != null && mode != 2 && open != mode.ToString(Inv))
            {
                throw new COMException(ModeText, unchecked((int)0x80040410));
            }
            return Path.GetFullPath(path);
        }

        /// <summary>
        /// Answers a qbXML request document (a QBXML envelope, a bare QBXMLMsgsRq or a single …Rq) with the qbXML response.
        /// </summary>
        internal static string Process(string file, string qbxml)
        {
            if (file == null)
            {
                throw new COMException("The session ticket is not valid: no QuickBooks session has been begun.", unchecked((int)0x80040402));
            }
            XElement root;
            try
            {
                root = XDocument.Parse(qbxml).Root;
            }
            catch (XmlException)
            {
                throw new COMException("QuickBooks found an error when parsing the provided XML text stream.", unchecked((int)0x80040400));
            }
            XElement msgs = root.DescendantsAndSelf("QBXMLMsgsRq").FirstOrDefault() ?? new XElement("QBXMLMsgsRq", root);
            var answers = new XElement("QBXMLMsgsRs");
            AnswerAll(file, msgs, answers, Answer);
            return "<?xml version=\"1.0\" ?>" + new XElement("QBXML", answers);
        }

        internal delegate XElement Answerer(XElement root, XElement rq, ref bool changed);

        /// <summary>
        /// Answers each request of the message set from the file, in order, stopping at an error when the set asks so,
        /// and saves the file when a request changed it.
        /// </summary>
        internal static void AnswerAll(string file, XElement msgs, XElement answers, Answerer answer)
        {
            lock (Sync)
            {
                XDocument document = XDocument.Load(file);
                bool changed = false;
                foreach (XElement rq in msgs.Elements())
                {
                    XElement rs = answer(document.Root, rq, ref changed);
                    answers.Add(rs);
                    if ((int)rs.Attribute("statusCode") >= 1000 && (string)msgs.Attribute("onError") == "stopOnError")
                    {
                        break;
                    }
                }
                if (changed)
                {
                    document.Save(file);
                }
            }
        }

        private static XElement Answer(XElement co, XElement rq, ref bool changed)
        {
            string x = Regex.Replace(rq.Name.LocalName, "Rq$", "");
            var rs = new XElement(x + "Rs", rq.Attribute("requestID"));
            try
            {
                if (x.EndsWith("Query"))
                {
                    Query(co, rq, x.Substring(0, x.Length - 5), rs);
                }
                else if (x == "TxnDel" || x == "TxnVoid" || x == "TxnDisplayMod")
                {
                    rs.Add(TxnOp(co, rq, x));
                }
                else if (x.EndsWith("Add"))
                {
                    rs.Add(Add(co, rq.Element(x) ?? new XElement(x), x.Substring(0, x.Length - 3)));
                    // An inventory adjustment changes the stock of each item it names by its QuantityDifference.
                    foreach (XElement line in x == "InventoryAdjustmentAdd" ? rs.Descendants("InventoryAdjustmentLineRet") : Enumerable.Empty<XElement>())
                    {
                        XElement item = Record(co, line.Element("ItemRef")), difference = line.Descendants("QuantityDifference").FirstOrDefault();
                        if (item != null && item.Name.LocalName.StartsWith("ItemInventory") && difference != null)
                        {
                            item.SetElementValue("QuantityOnHand", ((double?)item.Element("QuantityOnHand") ?? 0) + Number(difference));
                        }
                    }
                }
                else if (x.EndsWith("Mod"))
                {
                    rs.Add(Mod(co, rq.Element(x) ?? new XElement(x), x.Substring(0, x.Length - 3)));
                }
                else
                {
                    throw new Fault(1030, "This request is not supported by this implementation.");
                }
                changed |= !x.EndsWith("Query") && x != "TxnDisplayMod";
                if (rs.Attribute("statusCode") == null)
                {
                    Status(rs, 0, "Status OK");
                }
            }
            catch (Fault f)
            {
                rs.RemoveNodes();
                Status(rs, f.Code, f.Message);
            }
            return rs;
        }

        internal static void Status(XElement rs, int code, string message)
        {
            rs.SetAttributeValue("statusCode", code);
            rs.SetAttributeValue("statusSeverity", code < 500 ? "Info" : code < 1000 ? "Warn" : "Error");
            rs.SetAttributeValue("statusMessage", message);
        }

        private static void Query(XElement co, XElement rq, string kind, XElement rs)
        {
            string iterator = (string)rq.Attribute("iterator"), id = (string)rq.Attribute("iteratorID");
            List<XElement> found;
            if (iterator == "Continue")
            {
                if (!Iterators.TryGetValue(id ?? "", out found))
                {
                    throw NotFound(id);
                }
            }
            else
            {
                // A query by ListID, FullName, TxnID or RefNumber finds inactive records too; any other only active ones,
                // unless it asks for ActiveStatus All or InactiveOnly.
                bool named = rq.Elements().Any(e => new[] { "ListID", "FullName", "TxnID", "RefNumber" }.Contains(e.Name.LocalName));
                string active = (string)rq.Element("ActiveStatus") ?? (named ? "All" : "ActiveOnly");
                var include = rq.Elements("IncludeRetElement").Select(e => e.Value).ToList();
                found = Records(co, kind)
                    .Where(r => active == "All" || (active == "ActiveOnly") == ((string)r.Element("IsActive") != "false"))
                    .Where(r => Matches(r, rq))
                    .Select(r => new XElement(r.Name, r.Elements().Where(e => include.Count == 0 || include.Contains(e.Name.LocalName))))
                    .ToList();
                id = Guid.NewGuid().ToString("B").ToUpperInvariant();
            }
            int max = (int?)rq.Element("MaxReturned") ?? int.MaxValue;
            rs.Add(found.Take(max));
            if (iterator != null)
            {
                Iterators[id] = found.Skip(max).ToList();
                rs.SetAttributeValue("iteratorRemainingCount", Iterators[id].Count);
                rs.SetAttributeValue("iteratorID", id);
                if (Iterators[id].Count == 0)
                {
                    Iterators.Remove(id);
                }
            }
            if (!rs.HasElements)
            {
                Status(rs, 1, "A query request did not find a matching object in QuickBooks");
            }
        }

        private static bool Matches(XElement r, XElement filter)
        {
            foreach (var g in filter.Elements().GroupBy(e => e.Name.LocalName))
            {
                var values = g.Select(e => e.Value).ToList();
                XElement f = g.First();
                switch (g.Key)
                {
                    case "ListID":
                    case "TxnID":
                    case "RefNumber":
                        if (!values.Contains((string)r.Element(g.Key)))
                        {
                            return false;
                        }
                        break;
                    case "FullName":
                        if (!values.Any(v => Same(v, FullName(r))))
                        {
                            return false;
                        }
                        break;
                    case "FromModifiedDate":
                    case "FromTxnDate":
                    case "ToModifiedDate":
                    case "ToTxnDate":
                        string field = g.Key.EndsWith("TxnDate") ? "TxnDate" : "TimeModified";
                        DateTime limit = DateTime.Parse(f.Value, Inv), at = r.Element(field) == null ? DateTime.MinValue : DateTime.Parse(r.Element(field).Value, Inv);
                        if (g.Key.StartsWith("From") ? at < limit : at > (f.Value.Length <= 10 ? limit.AddDays(1).AddTicks(-1) : limit))
                        {
                            return false;
                        }
                        break;
                    case "ModifiedDateRangeFilter":
                    case "TxnDateRangeFilter":
                        if (!Matches(r, f))
                        {
                            return false;
                        }
                        break;
                    case "EntityFilter":
                        XElement who = r.Elements().FirstOrDefault(e => EntityRefs.Contains(e.Name.LocalName));
                        if (who == null || !Matches(who, f))
                        {
                            return false;
                        }
                        break;
                    case "NameFilter":
                        // MatchCriterion StartsWith, Contains or EndsWith; without one, the whole name.
                        string criterion = (string)f.Element("MatchCriterion"), name = (string)f.Element("Name") ?? "", own = (string)r.Element("Name") ?? "";
                        int pos = own.IndexOf(name, StringComparison.OrdinalIgnoreCase);
                        if (criterion == "StartsWith" ? pos != 0 : criterion == "Contains" ? pos < 0 : criterion == "EndsWith" ? !own.EndsWith(name, StringComparison.OrdinalIgnoreCase) : !Same(own, name))
                        {
                            return false;
                        }
                        break;
                    case "AccountType":
                        if (!values.Contains((string)r.Element("AccountType")))
                        {
                            return false;
                        }
                        break;
                }
            }
            return true;
        }

        private static XElement Add(XElement co, XElement add, string kind)
        {
            // A list record (it has a Name) gets a ListID and a FullName, unique among its kind; a transaction a TxnID.
            string name = (string)add.Element("Name"), now = Now(), full = name, required;
            if (!Required.TryGetValue(kind, out required) && (Named.Contains(kind) || Groups["Item"].Contains(kind)))
            {
                required = "Name";
            }
            if (required != null && string.IsNullOrEmpty((string)add.Element(required)))
            {
                throw new Fault(3180, "There was an error when saving the " + kind + ".  QuickBooks error message: The required element " + required + " is missing or empty.");
            }
            if (name != null)
            {
                XElement parent = add.Element("ParentRef") == null ? null : Resolve(co, add.Element("ParentRef"), kind);
                full = parent == null ? name : parent.Element("FullName").Value + ":" + name;
                string group = Groups.FirstOrDefault(g => g.Value.Contains(kind)).Key ?? kind;
                if (Records(co, group).Any(r => Same(FullName(r), full)))
                {
                    throw new Fault(3100, "The name \"" + full + "\" of the list element is already in use.");
                }
            }
            var fields = add.Elements().Select(e => Convert(co, e, kind)).ToList();
            // A transaction's APAccountRef must be an Accounts Payable account, its ARAccountRef an Accounts Receivable one.
            XElement ledger = fields.FirstOrDefault(f => f.Name == "APAccountRef" || f.Name == "ARAccountRef");
            if (ledger != null && (string)Record(co, ledger).Element("AccountType") != (ledger.Name == "APAccountRef" ? "AccountsPayable" : "AccountsReceivable"))
            {
                throw new Fault(3140, "There is an invalid reference to QuickBooks Account \"" + (string)ledger.Element("FullName") + "\" in the " + kind + ".  QuickBooks error message: The account type is not valid for this transaction.");
            }
            var ret = new XElement(kind + "Ret", new XElement(name != null ? "ListID" : "TxnID", NewID(co)), new XElement("TimeCreated", now), new XElement("TimeModified", now), new XElement("EditSequence", Next(co)));
            if (name != null)
            {
                ret.Add(new XElement("Name", name), new XElement("FullName", full), new XElement("IsActive", "true"), new XElement("Sublevel", full.Count(c => c == ':')));
            }
            else
            {
                int number = Next(co);
                ret.Add(new XElement("TxnNumber", number), new XElement("TxnDate", DateTime.Today.ToString("yyyy-MM-dd", Inv)), new XElement("RefNumber", number));
            }
            foreach (XElement f in fields)
            {
                XElement stamped = ret.Element(f.Name);
                if (stamped != null && (f.Name == "Name" || f.Name == "IsActive" || f.Name == "TxnDate" || f.Name == "RefNumber"))
                {
                    stamped.ReplaceWith(f);
                }
                else
                {
                    ret.Add(f);
                }
            }
            // An invoice or credit memo sent without an ARAccountRef goes to the company's Accounts Receivable account.
            XElement receivable = Records(co, "Account").FirstOrDefault(a => (string)a.Element("AccountType") == "AccountsReceivable");
            if ((kind == "Invoice" || kind == "CreditMemo") && ret.Element("ARAccountRef") == null && receivable != null)
            {
                ret.Add(new XElement("ARAccountRef", new XElement("ListID", receivable.Element("ListID").Value), new XElement("FullName", FullName(receivable))));
            }
            if (name == null)
            {
                Totals(co, ret);
            }
            co.Add(ret);
            return new XElement(ret);
        }

        private static XElement Mod(XElement co, XElement mod, string kind)
        {
            XElement key = mod.Element("ListID") ?? mod.Element("TxnID");
            XElement rec = key == null ? null : Records(co, kind).FirstOrDefault(r => (string)r.Element(key.Name) == key.Value);
            if (rec == null)
            {
                throw NotFound((string)key);
            }
            string sequence = (string)mod.Element("EditSequence");
            if (sequence != (string)rec.Element("EditSequence"))
            {
                throw new Fault(3200, "The provided edit sequence \"" + sequence + "\" is out-of-date. ");
            }
            var fields = mod.Elements().Where(e => e != key && e.Name != "EditSequence").Select(e => Convert(co, e, kind)).ToList();
            foreach (XElement f in fields)
            {
                Merge(rec, f);
            }
            if (mod.Element("Name") != null)
            {
                string full = (string)rec.Element("FullName");
                rec.SetElementValue("FullName", full.Substring(0, full.LastIndexOf(':') + 1) + mod.Element("Name").Value);
            }
            rec.SetElementValue("TimeModified", Now());
            rec.SetElementValue("EditSequence", Next(co));
            if (key.Name == "TxnID")
            {
                Totals(co, rec);
            }
            return new XElement(rec);
        }

        /// <summary>
        /// A changed aggregate keeps the fields it isn't sent; a line (by TxnLineID), a …Ref or a value is replaced.
        /// </summary>
        private static void Merge(XElement into, XElement f)
        {
            string line = (string)f.Element("TxnLineID");
            XElement same = line != null ? into.Elements(f.Name).FirstOrDefault(e => (string)e.Element("TxnLineID") == line) : into.Element(f.Name);
            if (same != null && f.HasElements && line == null && !f.Name.LocalName.EndsWith("Ref"))
            {
                foreach (XElement c in f.Elements())
                {
                    Merge(same, c);
                }
            }
            else if (same != null)
            {
                same.ReplaceWith(f);
            }
            else
            {
                into.Add(f);
            }
        }

        private static XElement[] TxnOp(XElement co, XElement rq, string op)
        {
            string type = (string)rq.Element(op + "Type") ?? "", id = (string)rq.Element("TxnID");
            XElement txn = Records(co, type).FirstOrDefault(r => (string)r.Element("TxnID") == id);
            if (txn == null)
            {
                throw NotFound(id);
            }
            if (op == "TxnDel")
            {
                txn.Remove();
                return new[] { new XElement("TxnDelType", type), new XElement("TxnID", id), new XElement("TimeDeleted", Now()) };
            }
            if (op == "TxnVoid")
            {
                // A voided transaction stays, with its amounts at zero and "VOID:" in front of its memo.
                foreach (XElement amount in txn.Descendants().Where(e => Amounts.Contains(e.Name.LocalName)))
                {
                    amount.Value = "0.00";
                }
                txn.SetElementValue("Memo", "VOID: " + (string)txn.Element("Memo"));
                txn.SetElementValue("TimeModified", Now());
                txn.SetElementValue("EditSequence", Next(co));
            }
            return new[] { new XElement(op + "Type", type), new XElement("TxnID", id) };
        }

        /// <summary>
        /// A request field as the record keeps it: …Ref with ListID and FullName from the company's lists, …Add and
        /// …LineMod as …Ret, other …Mod without the suffix, each line with a TxnLineID.
        /// </summary>
        private static XElement Convert(XElement co, XElement e, string owner)
        {
            string n = e.Name.LocalName;
            if (n.EndsWith("Ref"))
            {
                return Resolve(co, e, owner);
            }
            if (n.EndsWith("Add") || n.EndsWith("LineMod"))
            {
                n = n.Substring(0, n.Length - 3) + "Ret";
            }
            else if (n.EndsWith("Mod"))
            {
                n = n.Substring(0, n.Length - 3);
            }
            var c = new XElement(n, e.HasElements ? (object)e.Elements().Select(k => Convert(co, k, owner)).ToList() : e.Value);
            XElement line = c.Element("TxnLineID");
            if ((n.EndsWith("LineRet") || n.EndsWith("Line")) && (line == null || line.Value == "-1"))
            {
                line?.Remove();
                c.AddFirst(new XElement("TxnLineID", NewID(co)));
            }
            return c;
        }

        /// <summary>
        /// The record a …Ref names (by ListID, else by FullName) among the kind its name ends with (ARAccountRef →
        /// Account, CustomerSalesTaxCodeRef → SalesTaxCode, ItemRef → any item, PayeeEntityRef → any entity).
        /// </summary>
        private static XElement Resolve(XElement co, XElement r, string owner)
        {
            string n = Regex.Replace(r.Name.LocalName, "Ref$", ""), kind = n;
            string[] words = Regex.Split(n, "(?<=[a-z])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])");
            for (int i = words.Length - 1; i >= 0; i--)
            {
                string k = string.Concat(words.Skip(i));
                if (Groups.ContainsKey(k) || co.Element(k + "Ret") != null)
                {
                    kind = k;
                }
            }
            kind = n == "Parent" ? owner : kind;
            string id = (string)r.Element("ListID"), name = (string)r.Element("FullName");
            XElement rec = Records(co, kind).FirstOrDefault(x => id != null ? (string)x.Element("ListID") == id : Same(FullName(x), name));
            if (rec == null)
            {
                throw new Fault(3140, "There is an invalid reference to QuickBooks " + kind + " \"" + (id ?? name) + "\" in the " + owner + ".  QuickBooks error message: Invalid argument.  The specified record does not exist in the list.");
            }
            return new XElement(r.Name, new XElement("ListID", (string)rec.Element("ListID")), new XElement("FullName", FullName(rec)));
        }

        /// <summary>
        /// Line amounts (Quantity × Rate or Cost, else × the item's price or cost, where the request gives no Amount),
        /// Subtotal, the sales tax of the taxable lines at the rate of the sales tax item (the transaction's, else the
        /// customer's, else the company's default) unless the customer's tax code is non-taxable, and the total.
        /// </summary>
        private static void Totals(XElement co, XElement txn)
        {
            var lines = txn.Elements().Where(e => e.Name.LocalName.EndsWith("LineRet")).ToList();
            if (lines.Count == 0)
            {
                return;
            }
            XElement customer = Record(co, txn.Element("CustomerRef"));
            XElement taxItem = Record(co, txn.Element("ItemSalesTaxRef") ?? customer?.Element("ItemSalesTaxRef") ?? (customer == null ? null : co.Element("PreferencesRet")?.Descendants("DefaultItemSalesTaxRef").FirstOrDefault()));
            XElement customerCode = Record(co, txn.Element("CustomerSalesTaxCodeRef") ?? customer?.Element("SalesTaxCodeRef"));
            double rate = taxItem?.Element("TaxRate") == null || (string)customerCode?.Element("IsTaxable") == "false" ? 0 : Number(taxItem.Element("TaxRate")), subtotal = 0, taxable = 0;
            foreach (XElement line in lines)
            {
                XElement item = Record(co, line.Element("ItemRef"));
                if (line.Element("Amount") == null)
                {
                    bool bought = line.Name == "ItemLineRet" || line.Name == "PurchaseOrderLineRet";
                    XElement price = line.Element("Rate") ?? line.Element("Cost") ?? item?.Descendants(bought ? "PurchaseCost" : "SalesPrice").FirstOrDefault() ?? item?.Descendants("Price").FirstOrDefault();
                    double quantity = line.Element("Quantity") == null ? 1 : Number(line.Element("Quantity"));
                    line.Add(new XElement("Amount", Money(quantity * (price == null ? 0 : Number(price)))));
                }
                double amount = Number(line.Element("Amount"));
                subtotal += amount;
                XElement code = Record(co, line.Element("SalesTaxCodeRef") ?? item?.Element("SalesTaxCodeRef"));
                taxable += (string)code?.Element("IsTaxable") == "true" ? amount : 0;
            }
            double tax = Math.Round(taxable * rate / 100, 2, MidpointRounding.AwayFromZero);
            txn.SetElementValue("Subtotal", Money(subtotal));
            txn.SetElementValue("SalesTaxPercentage", rate.ToString(Inv));
            txn.SetElementValue("SalesTaxTotal", Money(tax));
            txn.SetElementValue("TotalAmount", Money(subtotal + tax));
            string due = txn.Name == "BillRet" ? "AmountDue" : txn.Name == "DepositRet" ? "DepositTotal" : txn.Name == "CheckRet" ? "Amount" : null;
            if (due != null)
            {
                txn.SetElementValue(due, Money(subtotal + tax));
            }
        }

        private static IEnumerable<XElement> Records(XElement co, string kind)
        {
            string[] kinds;
            if (!Groups.TryGetValue(kind, out kinds))
            {
                kinds = new[] { kind };
            }
            return co.Elements().Where(e => kinds.Contains(Regex.Replace(e.Name.LocalName, "Ret$", "")) && e.Name.LocalName.EndsWith("Ret"));
        }

        private static XElement Record(XElement co, XElement reference)
        {
            return reference == null ? null : co.Elements().FirstOrDefault(r => (string)r.Element("ListID") == (string)reference.Element("ListID"));
        }

        private static string FullName(XElement r)
        {
            return (string)r.Element("FullName") ?? (string)r.Element("Name");
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static Exception NotFound(string id)
        {
            return new Fault(3120, "Object \"" + id + "\" specified in the request cannot be found.  ");
        }

        /// <summary>
        /// The company's counter, for EditSequence, TxnNumber and the IDs.
        /// </summary>
        private static int Next(XElement co)
        {
            int next = (int?)co.Attribute("nextID") ?? 1;
            co.SetAttributeValue("nextID", next + 1);
            return next;
        }

        private static string NewID(XElement co)
        {
            return (0x80000000L + Next(co)).ToString("X", Inv) + "-" + DateTimeOffset.Now.ToUnixTimeSeconds();
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz", Inv);
        }

        private static double Number(XElement e)
        {
            return double.Parse(e.Value, Inv);
        }

        internal static string Money(double d)
        {
            return d.ToString("0.00", Inv);
        }
    }
}
