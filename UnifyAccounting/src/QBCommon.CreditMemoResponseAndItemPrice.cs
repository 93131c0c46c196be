/*
 * Turns QuickBooks Desktop results into order-sync and item-sync records for the QBCommon partial
 * class. Two walkers load the qbXML text returned for a credit memo add or a check add and read
 * the status attributes of the single add-response element. They copy the transaction ID,
 * reference number and outcome into a QBDOrderTransactionResponse. The credit memo walker can then
 * send a follow-up CheckAdd through the open QBSessionManager to refund the memo. SynchItemPrice
 * works the other way: it sends one QBFC modify request per item to set its sales price and
 * gathers a SyncItemResponse for each. All three use the class's strErrorMessage format and
 * m_Logger, and SynchItemPrice also reads and clears the connectionmsg field.
 */
using Interop.QBFC16;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnifyDTO;
using UnifyDTO.Request;
using UnifyDTO.Response;
using UnifyUtility;
using static UnifyUtility.Enums;
using UnifyUtility.Logging;

namespace UnifyAccounting
{
    partial class QBCommon : IAccounting
    {
        /// <summary>
        /// Builds the order-sync result for a credit memo add. When IsSuccess is false, the
        /// response is not parsed and is appended verbatim to the formatted error. Otherwise a
        /// non-negative statusCode with a CreditMemoRet marks the order synced, records the memo's
        /// TxnID and RefNumber, and puts msg in front of the success text. If IsCreateRefundCheck
        /// is set and the memo synced, a check applied to the memo is posted through
        /// qbSessionManager. The check's ID, number and outcome are then appended to the same
        /// fields, joined by colons. Exceptions are caught and folded into the returned message
        /// instead of propagating.
        /// </summary>
        private QBDOrderTransactionResponse WalkCreditMemoAddRs(string response, string Orderid, OrderPostRequest objPostrequect, CreditmemoPostSettings l_CreditmemoPostSettings, ref string msg, QBSessionManager qbSessionManager, bool IsSuccess)
        {
            // Declared outside the try so the catch block can still set fields on it and the
            // method can return it on every path.
            QBDOrderTransactionResponse objQBDOrderTransactionResponse = null;

            try
            {
                objQBDOrderTransactionResponse = new QBDOrderTransactionResponse();

                #region "Error handling"
                // This early return reports the order as unsynced and gives the transaction type
                // the sync-type suffix, for example "CreditMemo-" followed by OrderSyncType.
                if (!IsSuccess)
                {
                    objQBDOrderTransactionResponse.OrderID = Orderid;
                    objQBDOrderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                    objQBDOrderTransactionResponse.OrderSyncType = objPostrequect.OrderSyncType;
                    objQBDOrderTransactionResponse.IsSynced = false;
                    objQBDOrderTransactionResponse.QBDTransactionType = "CreditMemo-" + objPostrequect.OrderSyncType;
                    objQBDOrderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "CreditMemo") + response;
                    return objQBDOrderTransactionResponse;
                }
                #endregion

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // With the resolver cleared, LoadXml does not fetch any external DTD or entity
                // that the response text refers to.
                doc.XmlResolver = null;
                doc.LoadXml(response);

                // Exactly one CreditMemoAddRs element is required. With zero or several, no field
                // is set and the object is returned with its default values.
                System.Xml.XmlNodeList nodes = doc.GetElementsByTagName("CreditMemoAddRs");
                if (nodes.Count == 1)
                {
                    System.Xml.XmlNode statusCredit = nodes.Item(0);
                    System.Xml.XmlAttributeCollection statusCreditattrColl = statusCredit.Attributes;

                    // GetNamedItem returns null for a missing attribute, so a response lacking
                    // statusCode, statusSeverity or statusMessage throws here and is handled by
                    // the outer catch.
                    string strStatusCodeCredit = statusCreditattrColl.GetNamedItem("statusCode").Value;
                    string strStatusSeverity = statusCreditattrColl.GetNamedItem("statusSeverity").Value;
                    string strStatusMessage = statusCreditattrColl.GetNamedItem("statusMessage").Value;
                    // Any non-negative status code goes on to be parsed, while a negative one
                    // leaves the response at its defaults. Convert.ToInt32 throws on non-numeric
                    // text, which the outer catch also handles.
                    if (Convert.ToInt32(strStatusCodeCredit) >= 0)
                    {
                        // The XPath starts with //, so it searches the whole document from its
                        // root, not only the nodes under this CreditMemoAddRs element.
                        System.Xml.XmlNodeList CreditMemos = statusCredit.SelectNodes("//CreditMemoRet");
                        // The status was accepted but no CreditMemoRet came back, so the order is
                        // reported unsynced with the QuickBooks status message appended to the
                        // formatted error.
                        if (CreditMemos.Count <= 0)
                        {
                            objQBDOrderTransactionResponse.OrderID = Orderid;
                            objQBDOrderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                            objQBDOrderTransactionResponse.OrderSyncType = objPostrequect.OrderSyncType;
                            objQBDOrderTransactionResponse.IsSynced = false;
                            objQBDOrderTransactionResponse.QBDTransactionType = "CreditMemo-" + objPostrequect.OrderSyncType;
                            objQBDOrderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "CreditMemo") + strStatusMessage;
                        }
                        // The loop body and the refund check below both read this first
                        // CreditMemoRet. The check takes its customer, AR account and total from
                        // this node.
                        System.Xml.XmlNode CreditMemo = CreditMemos.Item(0);
                        for (int i = 0; i < CreditMemos.Count; i++)
                        {
                            if (CreditMemo == null)
                            {
                                objQBDOrderTransactionResponse.OrderID = Orderid;
                                objQBDOrderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                                objQBDOrderTransactionResponse.OrderSyncType = objPostrequect.OrderSyncType;
                                objQBDOrderTransactionResponse.IsSynced = false;
                                objQBDOrderTransactionResponse.QBDTransactionType = "CreditMemo";
                                objQBDOrderTransactionResponse.QBDTransactionNumber = CreditMemo.SelectSingleNode("./TxnID").InnerText;
                                objQBDOrderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "CreditMemo") + strStatusMessage;
                            }
                            else
                            {
                                objQBDOrderTransactionResponse.OrderID = Orderid;
                                objQBDOrderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                                objQBDOrderTransactionResponse.OrderSyncType = objPostrequect.OrderSyncType;
                                objQBDOrderTransactionResponse.IsSynced = true;
                                // On success the order is marked synced and QBDTransactioID takes
                                // the memo's TxnID, which the refund check later applies against.
                                // RefNumber is optional in the response, so QBDTransactionNumber
                                // is set only when it is present.
                                objQBDOrderTransactionResponse.QBDTransactioID = CreditMemo.SelectSingleNode("./TxnID").InnerText;
                                objQBDOrderTransactionResponse.QBDTransactionType = "CreditMemo";
                                if (CreditMemo.SelectSingleNode("./RefNumber") != null)
                                {
                                    objQBDOrderTransactionResponse.QBDTransactionNumber = CreditMemo.SelectSingleNode("./RefNumber").InnerText;
                                }
                                // The caller's msg comes first, then the memo number. With msg
                                // "Posted." and RefNumber "1001", the text reads "Posted. Credit
                                // memo created successfully. credit memo no.1001".
                                objQBDOrderTransactionResponse.QBDTransactionMessage = msg + " Credit memo created successfully. credit memo no." + objQBDOrderTransactionResponse.QBDTransactionNumber;
                            }
                        }

                        // A check is attempted only after a synced memo, so a failed memo never
                        // produces a check. From here on, check errors are appended to the memo's
                        // message rather than replacing it.
                        if (l_CreditmemoPostSettings.IsCreateRefundCheck && objQBDOrderTransactionResponse.IsSynced)
                        {
                            // The request-set version here comes from CommonUtility.BaseVersion,
                            // whereas SynchItemPrice takes it from the AccountingSoftwareDTO.
                            IMsgSetRequest LatestMsgReqSet = GetLatestMessageSetRequestInterface(qbSessionManager, UnifyDTO.UtilityFunctions.ToInt(CommonUtility.BaseVersion));
                            // roeContinue asks QuickBooks to keep processing later requests in the
                            // set after an error. This set carries only the one CheckAdd.
                            LatestMsgReqSet.Attributes.OnError = ENRqOnError.roeContinue;

                            IResponseList RefChkResponseList = null;
                            IResponse RefChkResponse = null;

                            // The check is drawn on the configured BankAccount and paid to the
                            // memo's customer. The customer's ListID and FullName are each copied
                            // only when the memo response includes them.
                            ICheckAdd objChkAdd = LatestMsgReqSet.AppendCheckAddRq();
                            objChkAdd.AccountRef.ListID.SetValue(l_CreditmemoPostSettings.BankAccount);
                            if (CreditMemo.SelectSingleNode("./CustomerRef/ListID") != null)
                            {
                                objChkAdd.PayeeEntityRef.ListID.SetValue(CreditMemo.SelectSingleNode("./CustomerRef/ListID").InnerText);
                            }
                            if (CreditMemo.SelectSingleNode("./CustomerRef/FullName") != null)
                            {
                                objChkAdd.PayeeEntityRef.FullName.SetValue(CreditMemo.SelectSingleNode("./CustomerRef/FullName").InnerText);
                            }
                            // When a credit memo number is known, the check reuses it as its own
                            // reference number.
                            if(objQBDOrderTransactionResponse.QBDTransactionNumber != "")
                            {
                                objChkAdd.RefNumber.SetValue(objQBDOrderTransactionResponse.QBDTransactionNumber);
                            }
                            // Applying the memo's TxnID through ApplyCheckToTxnAdd ties the check
                            // to the credit it refunds. This is why QBDTransactioID must already
                            // hold the memo TxnID at this point.
                            objChkAdd.ApplyCheckToTxnAddList.Append().TxnID.SetValue(objQBDOrderTransactionResponse.QBDTransactioID);
                            objChkAdd.Memo.SetValue(l_CreditmemoPostSettings.Memo);
                            if (CreditMemo.SelectSingleNode("./ARAccountRef/FullName") != null)
                            {
                                IExpenseLineAdd lineAdd = objChkAdd.ExpenseLineAddList.Append();
                                lineAdd.AccountRef.FullName.SetValue(CreditMemo.SelectSingleNode("./ARAccountRef/FullName").InnerText);
                                if (CreditMemo.SelectSingleNode("./TotalAmount") != null)
                                {
                                    lineAdd.Amount.SetValue(UnifyDTO.UtilityFunctions.ToDouble(CreditMemo.SelectSingleNode("./TotalAmount").InnerText));
                                }
                            }
                            // DoRequests sends the set over the open session. Only the first
                            // response is read because the set holds a single request.
                            RefChkResponseList = qbSessionManager.DoRequests(LatestMsgReqSet).ResponseList;
                            if (RefChkResponseList != null)
                            {
                                RefChkResponse = RefChkResponseList.GetAt(0);
                                // Status 0 together with a detail object counts as a created
                                // check. Any other code, or a zero code with no detail, takes the
                                // else branch, which appends StatusMessage.
                                if (RefChkResponse.StatusCode == 0 && RefChkResponse.Detail != null)
                                {
                                    try
                                    {
                                        // Both transactions are recorded in one set of fields,
                                        // joined by a colon. TxnIDs "A-1" and "B-2" become
                                        // "A-1:B-2", and the type becomes "CreditMemo:Check". This
                                        // inner catch logs a failure while reading the check
                                        // result and appends its text, leaving the memo's synced
                                        // state as it was.
                                        ICheckRet objChkAdded = (ICheckRet)RefChkResponse.Detail;
                                        objQBDOrderTransactionResponse.QBDTransactioID = objQBDOrderTransactionResponse.QBDTransactioID + ":" + objChkAdded.TxnID.GetValue();
                                        objQBDOrderTransactionResponse.QBDTransactionType = objQBDOrderTransactionResponse.QBDTransactionType + ":Check";
                                        if (objChkAdded.RefNumber != null && UnifyDTO.UtilityFunctions.ToStr(objChkAdded.RefNumber.GetValue()) != "")
                                        {
                                            // With memo RefNumber "1001" and check RefNumber
                                            // "2050", QBDTransactionNumber becomes "1001:2050".
                                            objQBDOrderTransactionResponse.QBDTransactionNumber = objQBDOrderTransactionResponse.QBDTransactionNumber + ":" + objChkAdded.RefNumber.GetValue();
                                            objQBDOrderTransactionResponse.QBDTransactionMessage = objQBDOrderTransactionResponse.QBDTransactionMessage + " Check created successfully. check no." + objChkAdded.RefNumber.GetValue();
                                        }
                                        else
                                        {
                                            // When QuickBooks returns no check number, the message
                                            // quotes the memo number. The stored number then
                                            // becomes that memo number twice, for example
                                            // "1001:1001"; the message is built before the number
                                            // is doubled, so it shows the single value.
                                            objQBDOrderTransactionResponse.QBDTransactionMessage = objQBDOrderTransactionResponse.QBDTransactionMessage + " Check created successfully. check no." + objQBDOrderTransactionResponse.QBDTransactionNumber;
                                            objQBDOrderTransactionResponse.QBDTransactionNumber = objQBDOrderTransactionResponse.QBDTransactionNumber + ":" + objQBDOrderTransactionResponse.QBDTransactionNumber;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        m_Logger.Exception(ex, true);
                                        objQBDOrderTransactionResponse.QBDTransactionMessage = objQBDOrderTransactionResponse.QBDTransactionMessage + " " + ex.Message;
                                    }
                                }
                                else
                                {
                                    objQBDOrderTransactionResponse.QBDTransactionMessage = objQBDOrderTransactionResponse.QBDTransactionMessage + " Error while creating check. Error: " + RefChkResponse.StatusMessage;
                                }
                            }
                            // Clearing the set leaves no request behind once it has been sent.
                            LatestMsgReqSet.ClearRequests();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A parse failure whose message mentions a root element, as LoadXml raises for
                // text with no XML root, gets a fixed retry prompt and is not logged. Every other
                // exception is logged.
                if (ex.Message.ToUpper().Contains("ROOT ELEMENT"))
                {
                    objQBDOrderTransactionResponse.QBDTransactionMessage = "There was some problem at time of post CreditMemo. Please try again.";
                }
                else
                {
                    m_Logger.Exception(ex, true);
                    // If the memo had already synced, the exception text is appended so the
                    // success message survives. Otherwise the exception text replaces the message.
                    objQBDOrderTransactionResponse.QBDTransactionMessage = objQBDOrderTransactionResponse.IsSynced ? objQBDOrderTransactionResponse.QBDTransactionMessage + " " + ex.Message : ex.Message;
                }

                objQBDOrderTransactionResponse.OrderID = Orderid;
                objQBDOrderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                // Synced stays true only if it was already true and a transaction ID was captured.
                // The type is reset to plain "CreditMemo", which drops any ":Check" suffix added
                // above.
                objQBDOrderTransactionResponse.IsSynced = objQBDOrderTransactionResponse.IsSynced && !string.IsNullOrEmpty(objQBDOrderTransactionResponse.QBDTransactioID);
                objQBDOrderTransactionResponse.QBDTransactionType = "CreditMemo";
            }
            return objQBDOrderTransactionResponse;
        }

        /// <summary>
        /// Builds the order-sync result for a check add from its qbXML response. It follows the
        /// same single-element, non-negative-status pattern as WalkCreditMemoAddRs. Unlike that
        /// walker, it has no IsSuccess early return, posts nothing further, and leaves
        /// QBDTransactionMessage unset on success. OrderSyncType appears only as the suffix of the
        /// transaction type, for example "Check-" followed by it.
        /// </summary>
        private QBDOrderTransactionResponse WalkCheckAddRs(string response, string Orderid, ExpenseAndFessPostSettings ExpenseesSettings, OrderPostRequest objPostrequect)
        {
            QBDOrderTransactionResponse objQBDOrderTransactionResponse = null;
            try
            {
                objQBDOrderTransactionResponse = new QBDOrderTransactionResponse();

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // Clearing the resolver keeps LoadXml from fetching anything external that the
                // response names.
                doc.XmlResolver = null;
                doc.LoadXml(response);

                // With zero or several CheckAddRs elements, the returned object keeps its default
                // field values and carries no message.
                System.Xml.XmlNodeList nodes = doc.GetElementsByTagName("CheckAddRs");
                if (nodes.Count == 1)
                {
                    System.Xml.XmlNode statusCheck = nodes.Item(0);
                    System.Xml.XmlAttributeCollection statusCheckattrColl = statusCheck.Attributes;

                    string strStatusCodeCheck = statusCheckattrColl.GetNamedItem("statusCode").Value;
                    string strStatusSeverity = statusCheckattrColl.GetNamedItem("statusSeverity").Value;
                    string strStatusMessage = statusCheckattrColl.GetNamedItem("statusMessage").Value;
                    // A non-negative statusCode goes on to be parsed, while a negative one returns
                    // the defaults. A missing attribute or non-numeric code throws into the catch
                    // below.
                    if (Convert.ToInt32(strStatusCodeCheck) >= 0)
                    {
                        // This XPath also starts from the document root and gathers every
                        // CheckRet. Each loop pass overwrites the same fields, so when there are
                        // several CheckRet nodes, the last one's TxnID and RefNumber are kept.
                        System.Xml.XmlNodeList Checks = statusCheck.SelectNodes("//CheckRet");
                        // The status was accepted but no CheckRet came back, so the order is
                        // reported unsynced with QuickBooks' status message appended to the
                        // formatted error.
                        if (Checks.Count <= 0)
                        {
                            objQBDOrderTransactionResponse.OrderID = Orderid;
                            objQBDOrderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                            objQBDOrderTransactionResponse.IsSynced = false;
                            objQBDOrderTransactionResponse.QBDTransactionType = "Check-" + objPostrequect.OrderSyncType;
                            objQBDOrderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Check") + strStatusMessage;
                        }
                        for (int i = 0; i < Checks.Count; i++)
                        {
                            System.Xml.XmlNode Check = Checks.Item(i);
                            if (Check == null)
                            {
                                objQBDOrderTransactionResponse.OrderID = Orderid;
                                objQBDOrderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                                objQBDOrderTransactionResponse.IsSynced = false;
                                objQBDOrderTransactionResponse.QBDTransactionType = "Check-" + objPostrequect.OrderSyncType;
                                objQBDOrderTransactionResponse.QBDTransactionNumber = Check.SelectSingleNode("./TxnID").InnerText;
                                objQBDOrderTransactionResponse.QBDTransactionMessage = string.Format(strErrorMessage, "Creating", "Check") + strStatusMessage;
                            }
                            else
                            {
                                objQBDOrderTransactionResponse.OrderID = Orderid;
                                objQBDOrderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                                objQBDOrderTransactionResponse.IsSynced = true;
                                // TxnID goes into QBDTransactioID, and the optional RefNumber goes
                                // into QBDTransactionNumber. The type keeps the OrderSyncType
                                // suffix here, whereas the credit memo walker uses plain
                                // "CreditMemo".
                                objQBDOrderTransactionResponse.QBDTransactioID = Check.SelectSingleNode("./TxnID").InnerText;
                                objQBDOrderTransactionResponse.QBDTransactionType = "Check-" + objPostrequect.OrderSyncType;
                                if (Check.SelectSingleNode("./RefNumber") != null)
                                {
                                    objQBDOrderTransactionResponse.QBDTransactionNumber = Check.SelectSingleNode("./RefNumber").InnerText;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception is logged and turns the result into an unsynced "Check" entry
                // whose message is the exception text. IsSynced becomes false even if a CheckRet
                // had already been read.
                m_Logger.Exception(ex, true);
                objQBDOrderTransactionResponse.OrderID = Orderid;
                objQBDOrderTransactionResponse.ConsolidateType = objPostrequect.ConsolidateType;
                objQBDOrderTransactionResponse.IsSynced = false;
                objQBDOrderTransactionResponse.QBDTransactionType = "Check";
                objQBDOrderTransactionResponse.QBDTransactionMessage = ex.Message;
            }
            return objQBDOrderTransactionResponse;
        }

        /// <summary>
        /// Pushes each requested item's price to QuickBooks, using a new request set for each item.
        /// It returns an ArrayList holding a status code, a status word and a payload. Items
        /// without a ListID fail without contacting QuickBooks. The item kind decides which QBFC
        /// Mod request is built, and Non-Inventory items with a blank ItemOrType are first queried
        /// to learn their sales/purchase form. A rejection that mentions the edit sequence triggers
        /// one requery and resend with the current EditSequence.
        /// </summary>
        private ArrayList SynchItemPrice(AccountingSoftwareDTO objAccountingDTO, QBDPostRequest request, QBSessionManager qbSessionManager)
        {
            IMsgSetRequest LatestMsgReqSet = null;
            List<SyncItemResponse> lstItemResponse = null;
            IResponse Response = null;
            SyncItemResponse objItemResponse = null;
            ArrayList returnValues = null;
            try
            {
                // Allocated first so that a caught exception still returns a list. That list holds
                // whatever entries were added before the throw, possibly none.
                returnValues = new ArrayList();
                List<QBDSyncItem> ItemToSync = request.ItemToSync;
                lstItemResponse = new List<SyncItemResponse>();

                // A null session means there is no connection, and the else branch reports that
                // without reading ItemToSync.
                if (qbSessionManager != null)
                {

                    for (int i = 0; i < ItemToSync.Count; i++)
                    {
                        // A blank or whitespace ListID cannot address a QuickBooks item, so the
                        // entry fails at once and the loop moves on. ListID and Editsequence are
                        // echoed back as received.
                        if (string.IsNullOrWhiteSpace(ItemToSync[i].ListID))
                        {
                            objItemResponse = new SyncItemResponse();
                            objItemResponse.ProfileID = request.ProfileID;
                            objItemResponse.StoreItemPrimaryKey = ItemToSync[i].StoreItemPrimaryKey;
                            objItemResponse.ListID = ItemToSync[i].ListID;
                            objItemResponse.Editsequence = ItemToSync[i].Editsequence;
                            objItemResponse.Status = EnumStatus.Failed.ToString();
                            objItemResponse.SyncError = "Required field Listid not found to sync item";
                            objItemResponse.SyncType = 1;
                            lstItemResponse.Add(objItemResponse);

                            objItemResponse = null;
                        }
                        else
                        {
                            #region function Code
                            // Each item gets its own request set, so requests for one item are
                            // never sent with the next.
                            LatestMsgReqSet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingDTO.BaseVersion);
                            LatestMsgReqSet.Attributes.OnError = ENRqOnError.roeContinue;
                            string strItemtype = ItemToSync[i].ItemType;
                            bool isItemorTypefound = false;
                            // ItemType is matched exactly and case-sensitively. Any other text,
                            // including null, falls to the inventory Mod in the default branch.
                            switch (strItemtype)
                            {
                                case "Assembly":
                                    IItemInventoryAssemblyMod oItemInventoryAssemblyModRq = LatestMsgReqSet.AppendItemInventoryAssemblyModRq();
                                    // Assembly and inventory Mods set a top-level SalesPrice and
                                    // also resend the COGS account taken from ExpensessAccount.
                                    oItemInventoryAssemblyModRq.COGSAccountRef.ListID.SetValue(ItemToSync[i].ExpensessAccount);
                                    oItemInventoryAssemblyModRq.ListID.SetValue(ItemToSync[i].ListID); //AssemblyItem
                                    oItemInventoryAssemblyModRq.EditSequence.SetValue(ItemToSync[i].Editsequence);
                                    oItemInventoryAssemblyModRq.SalesPrice.SetValue(ItemToSync[i].Price);
                                    break;
                                case "Non-Inventory":

                                    // A Non-Inventory price sits under either SalesOrPurchase or
                                    // SalesAndPurchase, and QBFC needs the matching branch. When
                                    // the caller left ItemOrType blank, an ItemQuery by ListID
                                    // first reads the item's current form.
                                    if (UnifyDTO.UtilityFunctions.ToStr(ItemToSync[i].ItemOrType) == "")
                                    {
                                        isItemorTypefound = false;
                                        IItemQuery oItemQuery = LatestMsgReqSet.AppendItemQueryRq();
                                        oItemQuery.ORListQuery.ListIDList.Add(ItemToSync[i].ListID);
                                        // The query goes out on the same request set. The set is
                                        // cleared afterwards so that the Mod appended below is
                                        // sent alone.
                                        Response = qbSessionManager.DoRequests(LatestMsgReqSet).ResponseList.GetAt(0);
                                        if (Response.StatusCode == 0)
                                        {
                                            IORItemRetList oItemRetList = (IORItemRetList)Response.Detail;
                                            if (oItemRetList != null)
                                            {
                                                if (oItemRetList.Count > 0)
                                                {
                                                    // Only a result that really is a non-inventory item
                                                    // counts. The form found is written back into the
                                                    // caller's QBDSyncItem, so the request object is
                                                    // changed in place.
                                                    if (oItemRetList.GetAt(0).ortype == ENORItemRet.orirItemNonInventoryRet)
                                                    {
                                                        if (oItemRetList.GetAt(0).ItemNonInventoryRet.ORSalesPurchase.ortype == ENORSalesPurchase.orspSalesAndPurchase)
                                                        {
                                                            ItemToSync[i].ItemOrType = "SalesAndPurchase";
                                                            isItemorTypefound = true;
                                                        }
                                                        else
                                                        {
                                                            if (oItemRetList.GetAt(0).ItemNonInventoryRet.ORSalesPurchase.ortype == ENORSalesPurchase.orspSalesOrPurchase)
                                                            {
                                                                ItemToSync[i].ItemOrType = "SalesOrPurchase";
                                                                isItemorTypefound = true;
                                                            }
                                                        }

                                                        // The query also refreshes the stored EditSequence,
                                                        // so the Mod below uses the item's current value
                                                        // instead of the one the caller sent.
                                                        ItemToSync[i].Editsequence = oItemRetList.GetAt(0).ItemNonInventoryRet.EditSequence.GetValue();
                                                    }
                                                }
                                            }
                                        }
                                        LatestMsgReqSet.ClearRequests();
                                        // The form may not be learned because of a query error, no
                                        // match, a different item kind or an unrecognised form. In
                                        // that case the item fails with a prompt to re-download
                                        // items, and continue skips both the Mod and the recording
                                        // steps at the end of the loop.
                                        if (!isItemorTypefound)
                                        {
                                            objItemResponse = new SyncItemResponse();
                                            objItemResponse.ProfileID = request.ProfileID;
                                            objItemResponse.StoreItemPrimaryKey = ItemToSync[i].StoreItemPrimaryKey;
                                            objItemResponse.ListID = ItemToSync[i].ListID;
                                            objItemResponse.Editsequence = ItemToSync[i].Editsequence;
                                            objItemResponse.Status = EnumStatus.Failed.ToString();
                                            objItemResponse.SyncError = "Error while getting ItemOrType. Please download items from QuickBooks.";
                                            objItemResponse.SyncType = 1;
                                            lstItemResponse.Add(objItemResponse);

                                            objItemResponse = null;
                                            continue;
                                        }
                                    }
                                    IItemNonInventoryMod oItemNonInventoryModRq = LatestMsgReqSet.AppendItemNonInventoryModRq();
                                    oItemNonInventoryModRq.ListID.SetValue(ItemToSync[i].ListID);
                                    oItemNonInventoryModRq.EditSequence.SetValue(ItemToSync[i].Editsequence);
                                    // ItemOrType is compared case-insensitively. If it matches
                                    // neither form, the Mod is still sent with only ListID and
                                    // EditSequence and carries no price.
                                    if (UnifyDTO.UtilityFunctions.ToStr(ItemToSync[i].ItemOrType).ToUpper() == "SalesOrPurchase".ToUpper())
                                    {
                                        oItemNonInventoryModRq.ORSalesPurchaseMod.SalesOrPurchaseMod.ORPrice.Price.SetValue(ItemToSync[i].Price);
                                    }
                                    else if (UnifyDTO.UtilityFunctions.ToStr(ItemToSync[i].ItemOrType).ToUpper() == "SalesAndPurchase".ToUpper())
                                    {
                                        oItemNonInventoryModRq.ORSalesPurchaseMod.SalesAndPurchaseMod.SalesPrice.SetValue(ItemToSync[i].Price);
                                    }
                                    break;
                                case "Service":
                                    // Service and Other Charge use the same form choice, but they
                                    // take the caller's ItemOrType as given, with no lookup when
                                    // it is blank.
                                    IItemServiceMod oItemServiceModRq = LatestMsgReqSet.AppendItemServiceModRq();
                                    oItemServiceModRq.ListID.SetValue(ItemToSync[i].ListID);
                                    oItemServiceModRq.EditSequence.SetValue(ItemToSync[i].Editsequence);
                                    if (UnifyDTO.UtilityFunctions.ToStr(ItemToSync[i].ItemOrType).ToUpper() == "SalesOrPurchase".ToUpper())
                                    {
                                        oItemServiceModRq.ORSalesPurchaseMod.SalesOrPurchaseMod.ORPrice.Price.SetValue(ItemToSync[i].Price);
                                    }
                                    else if (UnifyDTO.UtilityFunctions.ToStr(ItemToSync[i].ItemOrType).ToUpper() == "SalesAndPurchase".ToUpper())
                                    {
                                        oItemServiceModRq.ORSalesPurchaseMod.SalesAndPurchaseMod.SalesPrice.SetValue(ItemToSync[i].Price);
                                    }
                                    break;
                                case "Other Charge":
                                    IItemOtherChargeMod oItemOtherChargeModRq = LatestMsgReqSet.AppendItemOtherChargeModRq();
                                    oItemOtherChargeModRq.ListID.SetValue(ItemToSync[i].ListID);
                                    oItemOtherChargeModRq.EditSequence.SetValue(ItemToSync[i].Editsequence);
                                    if (UnifyDTO.UtilityFunctions.ToStr(ItemToSync[i].ItemOrType).ToUpper() == "SalesOrPurchase".ToUpper())
                                    {
                                        oItemOtherChargeModRq.ORSalesPurchaseMod.SalesOrPurchaseMod.ORPrice.Price.SetValue(ItemToSync[i].Price);
                                    }
                                    else if (UnifyDTO.UtilityFunctions.ToStr(ItemToSync[i].ItemOrType).ToUpper() == "SalesAndPurchase".ToUpper())
                                    {
                                        oItemOtherChargeModRq.ORSalesPurchaseMod.SalesAndPurchaseMod.SalesPrice.SetValue(ItemToSync[i].Price);
                                    }
                                    break;
                                default:
                                    // The fallback Mod treats the item as inventory and sets the
                                    // same fields as the Assembly request.
                                    IItemInventoryMod oItemInventoryModRq = LatestMsgReqSet.AppendItemInventoryModRq();
                                    oItemInventoryModRq.COGSAccountRef.ListID.SetValue(ItemToSync[i].ExpensessAccount);
                                    oItemInventoryModRq.ListID.SetValue(ItemToSync[i].ListID);
                                    oItemInventoryModRq.EditSequence.SetValue(ItemToSync[i].Editsequence);
                                    oItemInventoryModRq.SalesPrice.SetValue(ItemToSync[i].Price);
                                    break;
                            }
                            // Whichever Mod was built is sent here, and its single response is
                            // read. The record is created before the status check so that both
                            // outcomes fill the same object.
                            Response = qbSessionManager.DoRequests(LatestMsgReqSet).ResponseList.GetAt(0);
                            objItemResponse = new SyncItemResponse();
                            objItemResponse.ProfileID = request.ProfileID;
                            objItemResponse.StoreItemPrimaryKey = ItemToSync[i].StoreItemPrimaryKey;
                            if (Response.StatusCode == 0)
                            {
                                // On success the same switch casts Detail to the Ret type matching
                                // the Mod that was sent, then copies back the new EditSequence and
                                // the price QuickBooks now holds. If Detail is null, only ListID
                                // is set and the entry is still marked Success.
                                switch (strItemtype)
                                {
                                    case "Assembly":
                                        IItemInventoryAssemblyRet ItemInventoryAssemblyRetRespose = (IItemInventoryAssemblyRet)Response.Detail;
                                        objItemResponse.ListID = ItemToSync[i].ListID;
                                        if (ItemInventoryAssemblyRetRespose != null)
                                        {
                                            objItemResponse.Editsequence = ItemInventoryAssemblyRetRespose.EditSequence.GetValue();
                                            objItemResponse.Price = ItemInventoryAssemblyRetRespose.SalesPrice.GetValue();
                                        }
                                        break;
                                    case "Non-Inventory":
                                        IItemNonInventoryRet ItemNonInventoryModRespose = (IItemNonInventoryRet)Response.Detail;
                                        objItemResponse.ListID = ItemToSync[i].ListID;
                                        if (ItemNonInventoryModRespose != null)
                                        {
                                            objItemResponse.Editsequence = ItemNonInventoryModRespose.EditSequence.GetValue();
                                            // The price is read from whichever branch the item
                                            // actually uses, so it reflects the value stored in
                                            // QuickBooks rather than the requested one.
                                            if (ItemNonInventoryModRespose.ORSalesPurchase.ortype == ENORSalesPurchase.orspSalesAndPurchase)
                                            {
                                                objItemResponse.Price = ItemNonInventoryModRespose.ORSalesPurchase.SalesAndPurchase.SalesPrice.GetValue();
                                            }
                                            else
                                            {
                                                if (ItemNonInventoryModRespose.ORSalesPurchase.ortype == ENORSalesPurchase.orspSalesOrPurchase)
                                                {
                                                    objItemResponse.Price = ItemNonInventoryModRespose.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue();
                                                }
                                            }

                                            // Only the Non-Inventory result echoes ItemOrType,
                                            // which lets the caller keep a form found by the
                                            // lookup above.
                                            objItemResponse.ItemOrType = ItemToSync[i].ItemOrType;
                                        }
                                        break;
                                    case "Service":
                                        IItemServiceRet ItemServiceModRespose = (IItemServiceRet)Response.Detail;
                                        objItemResponse.ListID = ItemToSync[i].ListID;
                                        if (ItemServiceModRespose != null)
                                        {
                                            objItemResponse.Editsequence = ItemServiceModRespose.EditSequence.GetValue();
                                            if (ItemServiceModRespose.ORSalesPurchase.ortype == ENORSalesPurchase.orspSalesAndPurchase)
                                            {
                                                objItemResponse.Price = ItemServiceModRespose.ORSalesPurchase.SalesAndPurchase.SalesPrice.GetValue();
                                            }
                                            else
                                            {
                                                if (ItemServiceModRespose.ORSalesPurchase.ortype == ENORSalesPurchase.orspSalesOrPurchase)
                                                {
                                                    objItemResponse.Price = ItemServiceModRespose.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue();
                                                }
                                            }
                                        }
                                        break;
                                    case "Other Charge":
                                        IItemOtherChargeRet ItemOtherChargeModRespose = (IItemOtherChargeRet)Response.Detail;
                                        objItemResponse.ListID = ItemToSync[i].ListID;
                                        if (ItemOtherChargeModRespose != null)
                                        {
                                            objItemResponse.Editsequence = ItemOtherChargeModRespose.EditSequence.GetValue();
                                            if (ItemOtherChargeModRespose.ORSalesPurchase.ortype == ENORSalesPurchase.orspSalesAndPurchase)
                                            {
                                                objItemResponse.Price = ItemOtherChargeModRespose.ORSalesPurchase.SalesAndPurchase.SalesPrice.GetValue();
                                            }
                                            else
                                            {
                                                if (ItemOtherChargeModRespose.ORSalesPurchase.ortype == ENORSalesPurchase.orspSalesOrPurchase)
                                                {
                                                    objItemResponse.Price = ItemOtherChargeModRespose.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue();
                                                }
                                            }
                                        }
                                        break;
                                    default:
                                        IItemInventoryRet ItemInventoryModRespose = (IItemInventoryRet)Response.Detail;
                                        objItemResponse.ListID = ItemToSync[i].ListID;
                                        if (ItemInventoryModRespose != null)
                                        {
                                            objItemResponse.Editsequence = ItemInventoryModRespose.EditSequence.GetValue();
                                            objItemResponse.Price = ItemInventoryModRespose.SalesPrice.GetValue();
                                        }
                                        break;

                                }
                                objItemResponse.Status = EnumStatus.Success.ToString();
                            }
                            else
                            {
                                // Both phrasings are matched case-insensitively by upper-casing
                                // each side. This is the only rejection that gets a retry below;
                                // all others go straight to the else branch.
                                if (Response.StatusMessage.ToUpper().Contains("edit sequence".ToUpper()) || Response.StatusMessage.ToUpper().Contains("EditSequence".ToUpper()))
                                {
                                    // The failure is recorded first, so it stands as the result if
                                    // the requery finds nothing to retry.
                                    objItemResponse.ListID = ItemToSync[i].ListID;
                                    objItemResponse.Editsequence = ItemToSync[i].Editsequence;
                                    objItemResponse.Status = EnumStatus.Failed.ToString();
                                    objItemResponse.SyncError = Response.StatusMessage;
                                    LatestMsgReqSet.ClearRequests();
                                    LatestMsgReqSet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingDTO.BaseVersion);
                                    LatestMsgReqSet.Attributes.OnError = ENRqOnError.roeContinue;
                                    // The item is fetched again by ListID to read its current
                                    // EditSequence. The cast result is checked for null and for a
                                    // non-zero count before use.
                                    IItemQuery oItemQuery = LatestMsgReqSet.AppendItemQueryRq();
                                    oItemQuery.ORListQuery.ListIDList.Add(ItemToSync[i].ListID);
                                    Response = qbSessionManager.DoRequests(LatestMsgReqSet).ResponseList.GetAt(0);
                                    IORItemRetList oItemRetList = (IORItemRetList)Response.Detail;
                                    if (oItemRetList != null)
                                    {
                                        if (oItemRetList.Count > 0)
                                        {
                                            IORItemRet oItemRet = oItemRetList.GetAt(0);
                                            ENORItemRet oItemType = oItemRet.ortype;
                                            // The retry uses the item kind reported by the company
                                            // file, not the requested ItemType, and only inventory
                                            // and non-inventory items are retried. For any other
                                            // kind, the failure recorded before the retry is
                                            // returned.
                                            switch (oItemType)
                                            {
                                                // The retry sends only ListID, EditSequence and
                                                // SalesPrice, without the COGS account set on the
                                                // first attempt. The fresh EditSequence is also
                                                // written into the caller's QBDSyncItem.
                                                case ENORItemRet.orirItemInventoryRet:
                                                    ItemToSync[i].Editsequence = oItemRet.ItemInventoryRet.EditSequence.GetValue();
                                                    LatestMsgReqSet.ClearRequests();
                                                    LatestMsgReqSet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingDTO.BaseVersion);
                                                    LatestMsgReqSet.Attributes.OnError = ENRqOnError.roeContinue;
                                                    IItemInventoryMod objItemInventoryModRq = LatestMsgReqSet.AppendItemInventoryModRq();
                                                    objItemInventoryModRq.ListID.SetValue(ItemToSync[i].ListID);
                                                    objItemInventoryModRq.EditSequence.SetValue(ItemToSync[i].Editsequence);
                                                    objItemInventoryModRq.SalesPrice.SetValue(ItemToSync[i].Price);
                                                    Response = qbSessionManager.DoRequests(LatestMsgReqSet).ResponseList.GetAt(0);

                                                    // A new record replaces the failure recorded before
                                                    // the retry, so the returned entry reflects only the
                                                    // retry's outcome.
                                                    objItemResponse = new SyncItemResponse();
                                                    objItemResponse.ProfileID = request.ProfileID;
                                                    objItemResponse.StoreItemPrimaryKey = ItemToSync[i].StoreItemPrimaryKey;
                                                    if (Response.StatusCode == 0)
                                                    {
                                                        IItemInventoryRet objItemInventoryRet = (IItemInventoryRet)Response.Detail;
                                                        objItemResponse.ListID = ItemToSync[i].ListID;
                                                        if (objItemInventoryRet != null)
                                                        {
                                                            objItemResponse.Editsequence = objItemInventoryRet.EditSequence.GetValue();
                                                            objItemResponse.Price = objItemInventoryRet.SalesPrice.GetValue();
                                                        }
                                                        objItemResponse.Status = EnumStatus.Success.ToString();
                                                    }
                                                    else
                                                    {
                                                        objItemResponse.ListID = ItemToSync[i].ListID;
                                                        objItemResponse.Editsequence = ItemToSync[i].Editsequence;
                                                        objItemResponse.Status = EnumStatus.Failed.ToString();
                                                        objItemResponse.SyncError = Response.StatusMessage;
                                                    }
                                                    break;
                                                // The non-inventory retry picks its price branch
                                                // from ItemOrType as it stands on the QBDSyncItem:
                                                // either the caller's value or the one filled in by
                                                // the earlier lookup.
                                                case ENORItemRet.orirItemNonInventoryRet:
                                                    ItemToSync[i].Editsequence = oItemRet.ItemNonInventoryRet.EditSequence.GetValue();
                                                    LatestMsgReqSet.ClearRequests();
                                                    LatestMsgReqSet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingDTO.BaseVersion);
                                                    LatestMsgReqSet.Attributes.OnError = ENRqOnError.roeContinue;
                                                    IItemNonInventoryMod objItemNonInventoryModRq = LatestMsgReqSet.AppendItemNonInventoryModRq();
                                                    objItemNonInventoryModRq.ListID.SetValue(ItemToSync[i].ListID);
                                                    objItemNonInventoryModRq.EditSequence.SetValue(ItemToSync[i].Editsequence);
                                                    if (UnifyDTO.UtilityFunctions.ToStr(ItemToSync[i].ItemOrType).ToUpper() == "SalesOrPurchase".ToUpper())
                                                    {
                                                        objItemNonInventoryModRq.ORSalesPurchaseMod.SalesOrPurchaseMod.ORPrice.Price.SetValue(ItemToSync[i].Price);
                                                    }
                                                    else if (UnifyDTO.UtilityFunctions.ToStr(ItemToSync[i].ItemOrType).ToUpper() == "SalesAndPurchase".ToUpper())
                                                    {
                                                        objItemNonInventoryModRq.ORSalesPurchaseMod.SalesAndPurchaseMod.SalesPrice.SetValue(ItemToSync[i].Price);
                                                    }
                                                    Response = qbSessionManager.DoRequests(LatestMsgReqSet).ResponseList.GetAt(0);

                                                    objItemResponse = new SyncItemResponse();
                                                    objItemResponse.ProfileID = request.ProfileID;
                                                    objItemResponse.StoreItemPrimaryKey = ItemToSync[i].StoreItemPrimaryKey;
                                                    if (Response.StatusCode == 0)
                                                    {
                                                        IItemNonInventoryRet objItemInventoryRet = (IItemNonInventoryRet)Response.Detail;
                                                        objItemResponse.ListID = ItemToSync[i].ListID;
                                                        if (objItemInventoryRet != null)
                                                        {
                                                            objItemResponse.Editsequence = objItemInventoryRet.EditSequence.GetValue();
                                                            if (objItemInventoryRet.ORSalesPurchase.ortype == ENORSalesPurchase.orspSalesAndPurchase)
                                                            {
                                                                objItemResponse.Price = objItemInventoryRet.ORSalesPurchase.SalesAndPurchase.SalesPrice.GetValue();
                                                            }
                                                            else
                                                            {
                                                                if (objItemInventoryRet.ORSalesPurchase.ortype == ENORSalesPurchase.orspSalesOrPurchase)
                                                                {
                                                                    objItemResponse.Price = objItemInventoryRet.ORSalesPurchase.SalesOrPurchase.ORPrice.Price.GetValue();
                                                                }
                                                            }

                                                            objItemResponse.ItemOrType = ItemToSync[i].ItemOrType;
                                                        }
                                                        objItemResponse.Status = EnumStatus.Success.ToString();
                                                    }
                                                    else
                                                    {
                                                        objItemResponse.ListID = ItemToSync[i].ListID;
                                                        objItemResponse.Editsequence = ItemToSync[i].Editsequence;
                                                        objItemResponse.Status = EnumStatus.Failed.ToString();
                                                        objItemResponse.SyncError = Response.StatusMessage;
                                                    }
                                                    break;
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    // Any other rejection is recorded as a failure carrying
                                    // QuickBooks' message and the caller's EditSequence.
                                    objItemResponse.ListID = ItemToSync[i].ListID;
                                    objItemResponse.Editsequence = ItemToSync[i].Editsequence;
                                    objItemResponse.Status = EnumStatus.Failed.ToString();
                                    objItemResponse.SyncError = Response.StatusMessage;
                                }
                            }

                            #endregion
                            // Reached for every item not skipped by continue, and each entry added
                            // here is tagged with SyncType 1.
                            objItemResponse.SyncType = 1;
                            lstItemResponse.Add(objItemResponse);
                            objItemResponse = null;
                        }
                    }

                    // Index 0 holds "0" or "1", index 1 holds "Success" or "Error", and index 2
                    // holds either the per-item list or a connection message. Failures of single
                    // items do not change the overall "0".
                    returnValues.Add("0");
                    returnValues.Add("Success");
                    returnValues.Add(lstItemResponse);
                }
                else
                {
                    returnValues.Add("1");
                    returnValues.Add("Error");
                    // connectionmsg is returned once and then cleared, so a later call with no
                    // stored message falls back to strErrorConnecttoQB.
                    if (connectionmsg != "")
                    {
                        returnValues.Add(connectionmsg);
                        connectionmsg = "";
                    }
                    else
                    {
                        returnValues.Add(strErrorConnecttoQB);
                    }
                }


            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown. The caller receives the list as filled
                // so far, which may lack the status elements.
                m_Logger.Exception(ex, true);
            }
            return returnValues;
        }



    }
}
