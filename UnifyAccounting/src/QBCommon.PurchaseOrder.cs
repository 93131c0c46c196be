/*
 * Posts a batch of purchase orders to QuickBooks Desktop and returns one result entry per order,
 * plus lookup maps, packed into an ArrayList. Each order arrives as JSON and is turned into a
 * PurchaseOrderAddRq object. SearchItemForPurchaseOrder then resolves item ListIDs by full name
 * with a single ItemQuery. Items that were not found are created, the vendor is found or created,
 * and the request is serialized to qbXML and posted. The found-item map, the vendor map and the
 * strMessage text persist across every order in one call. The rp/ticket session fields are opened
 * on first post and closed in the finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Xml.Linq;

using Interop.QBXMLRP2;
using Interop.QBFC16;
using System.Security.Cryptography;
using UnifyUtility;
using UnifyUtility.Logging;

using UnifyDTO;
using UnifyDTO.Request;
using UnifyDTO.Response;

namespace UnifyAccounting
{
    partial class QBCommon : IAccounting
    {
        #region Purchase Orders

        /// <summary>
        /// Returns an ArrayList. On success it holds "0", "Success", the per-order result list, the
        /// customer map, the vendor map and the item map, in that order. On connection failure or
        /// an unhandled exception it holds "1", "Error" and a message. Success here only means the
        /// batch ran: each order's own failure is reported as a QBDTransactionMessage inside the
        /// result list, and the method goes on to later orders after such a failure.
        /// </summary>
        public override ArrayList PostToQuickBooks_PurhaseOrder(QBDPostRequest OrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            // Created and returned as the fourth result element; this method puts no entries into
            // it.
            Dictionary<string, QBDCustomerResponse> customerlist = null;
            // Maps an item full name to its lookup result, including its ListID. It is filled by
            // SearchItemForPurchaseOrder and by item creation, and shared by every order in the
            // batch so a name found once is not queried again.
            Dictionary<string, QBDItemResponse> listForFilter = null;
            // Rebuilt for each order. It holds the full names of lines that still have no ListID
            // after the search, and their creation results.
            Dictionary<string, QBDItemResponse> ItemsNew = null;
            // One result object per processed order, in processing order. It becomes the third
            // element of the returned list.
            List<QBDOrderTransactionResponse> lstOrders = null;
            QBDOrderTransactionResponse objOrder = null;
            // Vendor lookup map shared by every order. It is passed by ref to
            // SearchOrCreateVendorForPO and returned as the fifth element.
            Dictionary<string, QBDVendorResponse> vendorlist = null;
            ItemPostSetting objSettingsInventory = null;
            ArrayList values = new ArrayList();

            // Error text written by the helpers through ref. It is declared once for the whole
            // call, so it keeps whatever the last helper wrote unless that helper overwrites it.
            string strMessage = "";

            QBSessionManager qbSessionManager = null;
            // Set by PostDataToQuickBooks through its out parameter and handed to
            // WalkPurchaseAddRs together with the response XML.
            Boolean isPostSuccessfulInQuickBooks = false;

            try
            {
                values = new ArrayList();

                // A null session manager means the connection failed; the else branch below then
                // reports connectionmsg or strErrorConnecttoQB.
                qbSessionManager = ConnectToQuickBooks(objAccountingSoftwareDTO);
                if (qbSessionManager != null)
                {
                    IMsgSetRequest requestMsgSet = null;

                    // This request set is handed to every helper for the batch.
                    // SearchItemForPurchaseOrder clears it before building its own query.
                    requestMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                    // With continue-on-error, a failing request in the set does not stop the
                    // requests after it from running.
                    requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                    customerlist = new Dictionary<string, QBDCustomerResponse>();
                    listForFilter = new Dictionary<string, QBDItemResponse>();
                    lstOrders = new List<QBDOrderTransactionResponse>();

                    vendorlist = new Dictionary<string, QBDVendorResponse>();

                    // Orders are handled in order. The per-order try/catch turns an exception into
                    // a result entry instead of ending the batch.
                    foreach (OrderPostRequest order in OrdersToPost.TransactionToCreate)
                    {
                        try
                        {
                            CustomerPostSetting objSettingsCustomers = OrdersToPost.CustomerSetting;

                            objSettingsInventory = OrdersToPost.ItemSetting;


                            // The order's JSON detail is turned into the request object. A null
                            // result is recorded with the raw JSON in the message, and the loop
                            // moves to the next order.
                            PurchaseOrderAddRq purchaseorder = CommonUtility.convertJsonToObject<PurchaseOrderAddRq>(order.OrderPostDetail);
                            if (purchaseorder == null)
                            {
                                objOrder = new QBDOrderTransactionResponse();

                                objOrder.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                objOrder.OrderID = order.OrderID;
                                objOrder.ConsolidateType = order.ConsolidateType;
                                objOrder.OrderSyncType = order.OrderSyncType;
                                objOrder.QBDTransactionMessage = "Error While Parsing Purchase Order . " + order.OrderPostDetail;
                                lstOrders.Add(objOrder);
                                continue;
                            }

                            // True both when every line already had a ListID and nothing was
                            // queried, and when the ItemQuery came back with a non-negative
                            // status. False on an exception, with strMessage set to its text.
                            if (SearchItemForPurchaseOrder(ref purchaseorder, objAccountingSoftwareDTO,
                                objSettingsInventory, requestMsgSet, ref listForFilter, ref strMessage, qbSessionManager))
                            {
                                ItemsNew = new Dictionary<string, QBDItemResponse>();
                                // Copies found ListIDs onto the order lines. For example, suppose
                                // the map holds {Bolt: "X1", Nut: ""} after the search. Bolt's
                                // line gets X1 and Bolt is removed from the map. Nut still has no
                                // ListID, so Nut is added to ItemsNew to be created.
                                for (int i = 0; i < purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd.Count; i++)
                                {
                                    // Only lines whose full name was put into the map by the
                                    // search are looked at. Lines skipped there, such as those
                                    // that already carried a ListID, are left unchanged.
                                    if (listForFilter.Keys.Contains(purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef.FullName.ToStr()))
                                    {
                                        if (listForFilter[purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef.FullName.ToStr()].ListID.ToStr() != "")
                                        {
                                            purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef.ListID = listForFilter[purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef.FullName.ToStr()].ListID.ToStr();
                                            // Found entries are taken out of the shared map after
                                            // their ListID is copied. A later order naming the
                                            // same item is therefore searched again.
                                            listForFilter.Remove(purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef.FullName.ToStr());
                                        }
                                        // ItemsNew is keyed by full name, so several lines naming
                                        // the same missing item produce a single creation entry.
                                        if (purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef.ListID.ToStr() == "" && !ItemsNew.Keys.Contains(purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef.FullName))
                                        {
                                            ItemsNew.Add(purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef.FullName, new QBDItemResponse());
                                        }

                                    }
                                }


                                // When every line has a ListID, the else branch skips item
                                // creation and goes straight to the vendor step.
                                if (ItemsNew.Count > 0)
                                {
                                    // Receives ItemsNew by ref together with the order's
                                    // ItemInventory and VendorName. On a true return, each entry's
                                    // ListID and Message are read below to decide the outcome for
                                    // the order.
                                    if (CreateUnfoundItemPurchaseOrder(ref purchaseorder, requestMsgSet, objSettingsInventory, ref ItemsNew, order.ItemInventory, ref strMessage, order.VendorName, qbSessionManager))
                                    {

                                        bool flag = true;
                                        // Stops at the first item still without a ListID and
                                        // records a single error for the order. Items before it
                                        // have already been written back to the map and the lines.
                                        foreach (KeyValuePair<string, QBDItemResponse> pItem in ItemsNew)
                                        {
                                            if (pItem.Value.ListID.ToStr() == "")
                                            {
                                                objOrder = new QBDOrderTransactionResponse();

                                                objOrder.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                objOrder.OrderID = order.OrderID;
                                                objOrder.ConsolidateType = order.ConsolidateType;
                                                objOrder.OrderSyncType = order.OrderSyncType;

                                                // An entry keyed by the empty string carries a
                                                // general message. It is used when the current item
                                                // has no message of its own; otherwise the item's
                                                // message is used, and failing that, strMessage.
                                                if (ItemsNew.Keys.Contains("") && pItem.Value.Message == "")
                                                {
                                                    objOrder.QBDTransactionMessage = string.Format(this.strErrorMessage, "Creating", "Item") + ItemsNew[""].Message;
                                                }
                                                else
                                                {
                                                    if (pItem.Value.Message != "")
                                                        objOrder.QBDTransactionMessage = string.Format(this.strErrorMessage, "Creating", "Item") + pItem.Value.Message;
                                                    else
                                                    {
                                                        objOrder.QBDTransactionMessage = string.Format(this.strErrorMessage, "Creating", "Item") + strMessage;
                                                    }
                                                }
                                                lstOrders.Add(objOrder);
                                                flag = false;
                                                break;
                                            }
                                            else
                                            {
                                                // Puts the created item into the shared map so later
                                                // orders in the batch can resolve it without
                                                // querying again.
                                                listForFilter[pItem.Key] = pItem.Value;

                                                // Sets the ListID on the first line whose ItemRef
                                                // full name equals the created item's key.
                                                purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd.Where(dto => dto.ItemRef.FullName == pItem.Key).First().ItemRef.ListID = pItem.Value.ListID.ToStr();
                                            }
                                        }

                                        // The vendor is resolved only after item creation has
                                        // returned true. SearchOrCreateVendorForPO works on the
                                        // order object by ref and updates the shared vendor map.
                                        if (!SearchOrCreateVendorForPO(ref purchaseorder, objAccountingSoftwareDTO, requestMsgSet, ref strMessage, ref vendorlist, qbSessionManager))
                                        {
                                            objOrder = new QBDOrderTransactionResponse();

                                            objOrder.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                            objOrder.OrderID = order.OrderID;
                                            objOrder.ConsolidateType = order.ConsolidateType;
                                            objOrder.OrderSyncType = order.OrderSyncType;
                                            objOrder.QBDTransactionMessage = string.Format(this.strErrorMessage, "Creating", "Vendor") + strMessage;
                                            lstOrders.Add(objOrder);
                                            flag = false;
                                            break;
                                        }
                                        if (flag)
                                        {
                                            // Serializes the order to qbXML and posts it through
                                            // the QBXMLRP2 request processor. This is a separate
                                            // channel from the QBFC session manager used for the
                                            // lookups.
                                            GenericXMLSerialization objGenericXMLSerialization = new GenericXMLSerialization();
                                            try
                                            {
                                                // rp and ticket are class fields. They are opened by
                                                // the first order that reaches posting and reused by
                                                // later orders in the same call. The outer finally
                                                // ends the session and sets rp back to null.
                                                if (rp == null)
                                                {
                                                    rp = new Interop.QBXMLRP2.RequestProcessor2();
                                                    // The connection type and file mode come from the
                                                    // settings as enum names parsed with Enum.Parse. A
                                                    // value that is not a member of the enum throws
                                                    // here, and the catch below records it on the order.
                                                    rp.OpenConnection2(app_ID, app_ID, (QBXMLRPConnectionType)Enum.Parse(typeof(QBXMLRPConnectionType), objAccountingSoftwareDTO.ENConnectionType.ToString()));

                                                    try
                                                    {
                                                        ticket = rp.BeginSession(objAccountingSoftwareDTO.CompanyFileName, (QBFileMode)Enum.Parse(typeof(QBFileMode), objAccountingSoftwareDTO.CompanyFileMode.ToString()));
                                                    }
                                                    catch (Exception excep)
                                                    {
                                                        // Only this exact error message text leads to a
                                                        // retry. Any other BeginSession failure is caught
                                                        // here and not rethrown.
                                                        if (excep.Message == "The QuickBooks company data file is currently open in a mode other than the one specified by your application.")
                                                        {
                                                            try
                                                            {
                                                                // The retry uses a fixed file mode, chosen by
                                                                // whether the configured mode equals single-user.
                                                                if (objAccountingSoftwareDTO.CompanyFileMode == (int)QBFileMode.qbFileOpenSingleUser)
                                                                {
                                                                    ticket = rp.BeginSession(objAccountingSoftwareDTO.CompanyFileName, (QBFileMode)Enum.Parse(typeof(QBFileMode), "1"));
                                                                }
                                                                else
                                                                {
                                                                    ticket = rp.BeginSession(objAccountingSoftwareDTO.CompanyFileName, (QBFileMode)Enum.Parse(typeof(QBFileMode), "0"));
                                                                }
                                                            }
                                                            catch (Exception)
                                                            {
                                                                // Rethrowing sends the retry failure to the catch
                                                                // below, which turns it into this order's result
                                                                // entry.
                                                                throw;
                                                            }
                                                        }
                                                    }
                                                }

                                                // The XML for posting is serialized from the
                                                // purchaseorder object, with the ListIDs of the
                                                // items and vendor found or created above.
                                                string strOrdepPostDetail = objGenericXMLSerialization.ConvertObjectToXML<PurchaseOrderAddRq>(purchaseorder);
                                                // ticket is the session opened above or by an
                                                // earlier order in the same call.
                                                string responseXml = PostDataToQuickBooks(objAccountingSoftwareDTO, strOrdepPostDetail, ticket, out isPostSuccessfulInQuickBooks);

                                                // WalkPurchaseAddRs turns the response XML and the
                                                // post flag into a result object for this order.
                                                // strMessage is passed by ref, so it can be
                                                // overwritten here.
                                                lstOrders.Add(WalkPurchaseAddRs(responseXml, order.OrderID, ref strMessage, order.ConsolidateType, order.OrderSyncType, isPostSuccessfulInQuickBooks));

                                                // WalkPurchaseAddRs is not given the automation
                                                // flag, so the entry just added is updated
                                                // afterwards.
                                                lstOrders[lstOrders.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;

                                            }
                                            catch (Exception ex)
                                            {
                                                objOrder = new QBDOrderTransactionResponse();

                                                objOrder.OrderID = order.OrderID;
                                                objOrder.ConsolidateType = order.ConsolidateType;
                                                objOrder.OrderSyncType = order.OrderSyncType;
                                                objOrder.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                                // The inner exception's message is preferred when
                                                // present, since it usually carries the underlying
                                                // cause.
                                                if (ex.InnerException != null && ex.InnerException.Message != null)
                                                    objOrder.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.InnerException.Message;
                                                else
                                                    objOrder.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.Message;

                                                lstOrders.Add(objOrder);
                                            }
                                            finally
                                            {
                                                objGenericXMLSerialization = null;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Item creation returned false. strMessage is added to the
                                        // message only when it is non-empty.
                                        objOrder = new QBDOrderTransactionResponse();

                                        objOrder.OrderID = order.OrderID;
                                        objOrder.ConsolidateType = order.ConsolidateType;
                                        objOrder.OrderSyncType = order.OrderSyncType;
                                        objOrder.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                        if (strMessage != "")
                                        {
                                            objOrder.QBDTransactionMessage = "Error While create Items in QuickBooks.Error :" + strMessage;
                                        }
                                        else
                                        {
                                            objOrder.QBDTransactionMessage = "Error While create Items in QuickBooks.";
                                        }
                                        lstOrders.Add(objOrder);
                                    }
                                }
                                else
                                {

                                    // Vendor step for an order whose lines all had ListIDs, so no
                                    // item creation was needed.
                                    if (!SearchOrCreateVendorForPO(ref purchaseorder, objAccountingSoftwareDTO, requestMsgSet, ref strMessage, ref vendorlist, qbSessionManager))
                                    {
                                        objOrder = new QBDOrderTransactionResponse();

                                        objOrder.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                        objOrder.OrderID = order.OrderID;
                                        objOrder.ConsolidateType = order.ConsolidateType;
                                        objOrder.OrderSyncType = order.OrderSyncType;
                                        objOrder.QBDTransactionMessage = string.Format(this.strErrorMessage, "Creating", "Vendor") + strMessage;
                                        lstOrders.Add(objOrder);
                                        break;
                                    }

                                    // Same session-open, serialize and post sequence as in the
                                    // item-creation branch, using the same rp and ticket fields.
                                    GenericXMLSerialization objGenericXMLSerialization = new GenericXMLSerialization();
                                    try
                                    {
                                        if (rp == null)
                                        {
                                            rp = new Interop.QBXMLRP2.RequestProcessor2();
                                            rp.OpenConnection2(app_ID, app_ID, (QBXMLRPConnectionType)Enum.Parse(typeof(QBXMLRPConnectionType), objAccountingSoftwareDTO.ENConnectionType.ToString()));

                                            try
                                            {
                                                ticket = rp.BeginSession(objAccountingSoftwareDTO.CompanyFileName, (QBFileMode)Enum.Parse(typeof(QBFileMode), objAccountingSoftwareDTO.CompanyFileMode.ToString()));
                                            }
                                            catch (Exception excep)
                                            {
                                                if (excep.Message == "The QuickBooks company data file is currently open in a mode other than the one specified by your application.")
                                                {
                                                    try
                                                    {
                                                        if (objAccountingSoftwareDTO.CompanyFileMode == (int)QBFileMode.qbFileOpenSingleUser)
                                                        {
                                                            ticket = rp.BeginSession(objAccountingSoftwareDTO.CompanyFileName, (QBFileMode)Enum.Parse(typeof(QBFileMode), "1"));
                                                        }
                                                        else
                                                        {
                                                            ticket = rp.BeginSession(objAccountingSoftwareDTO.CompanyFileName, (QBFileMode)Enum.Parse(typeof(QBFileMode), "0"));
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // The retry failure is logged here before being
                                                        // rethrown to the catch below.
                                                        m_Logger.Exception(ex, true);
                                                        throw ex;
                                                    }
                                                }
                                            }
                                        }

                                        // The XML reflects the ListIDs copied onto the lines and
                                        // whatever vendor reference SearchOrCreateVendorForPO set.
                                        string strOrdepPostDetail = objGenericXMLSerialization.ConvertObjectToXML<PurchaseOrderAddRq>(purchaseorder);

                                        string responseXml = PostDataToQuickBooks(objAccountingSoftwareDTO, strOrdepPostDetail, ticket, out isPostSuccessfulInQuickBooks);

                                        // Same handling as the other post path: the parsed result
                                        // is added and then gets the automation flag.
                                        lstOrders.Add(WalkPurchaseAddRs(responseXml, order.OrderID, ref strMessage, order.ConsolidateType, order.OrderSyncType, isPostSuccessfulInQuickBooks));

                                        lstOrders[lstOrders.Count - 1].IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;

                                    }
                                    catch (Exception ex)
                                    {
                                        objOrder = new QBDOrderTransactionResponse();
                                        objOrder.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                        objOrder.OrderID = order.OrderID;
                                        objOrder.ConsolidateType = order.ConsolidateType;
                                        objOrder.OrderSyncType = order.OrderSyncType;

                                        if (ex.InnerException != null && ex.InnerException.Message != null)
                                            objOrder.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.InnerException.Message;
                                        else
                                            objOrder.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + ex.Message;

                                        lstOrders.Add(objOrder);
                                    }
                                    finally
                                    {
                                        objGenericXMLSerialization = null;
                                    }
                                }
                            }
                            else
                            {
                                // The item search threw. strMessage holds the exception text that
                                // SearchItemForPurchaseOrder stored.
                                objOrder = new QBDOrderTransactionResponse();
                                objOrder.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                objOrder.OrderID = order.OrderID;
                                objOrder.ConsolidateType = order.ConsolidateType;
                                objOrder.OrderSyncType = order.OrderSyncType;
                                objOrder.QBDTransactionMessage = string.Format(strErrorMessage, "Search", "Item") + " " + strMessage;
                                lstOrders.Add(objOrder);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Catches anything not handled inside the order's steps, including
                            // errors from the helpers. The exception is logged and recorded on
                            // this order, and the loop moves on to the next order.
                            m_Logger.Exception(ex, true);

                            // Building the result entry is wrapped as well, so a failure while
                            // recording the error is only logged and cannot escape the loop.
                            try
                            {
                                objOrder = new QBDOrderTransactionResponse();

                                objOrder.IsPostedByAutomation = OrdersToPost.IsPostedByAutomation;
                                objOrder.OrderID = order.OrderID;
                                objOrder.ConsolidateType = order.ConsolidateType;
                                objOrder.OrderSyncType = order.OrderSyncType;
                                objOrder.QBDTransactionMessage = string.Format(strErrorMessage, "Process", "Transaction") + ex.Message + " " + strMessage;

                                lstOrders.Add(objOrder);
                            }
                            catch (Exception exp)
                            {
                                m_Logger.Exception(exp, true);
                            }
                        }
                    }

                    // The success layout is fixed by position. Callers read the code and status
                    // from indexes 0 and 1 and the collections from indexes 2 to 5.
                    values.Add("0");
                    values.Add("Success");
                    values.Add(lstOrders);
                    values.Add(customerlist);
                    values.Add(vendorlist);

                    // The item map is returned with the entries still in it. Entries whose ListID
                    // was copied onto a line have been removed.
                    values.Add(listForFilter);
                }

                else
                {
                    values.Add("1");
                    values.Add("Error");
                    // connectionmsg is a class field filled by earlier failures. It is reported
                    // once and then cleared so a later call does not repeat it.
                    if (connectionmsg != "")
                    {
                        values.Add(connectionmsg);
                        connectionmsg = "";
                    }
                    else
                    {
                        values.Add(strErrorConnecttoQB);

                    }
                }
            }
            catch (Exception ex)
            {

                // Only three elements are added on this path, so callers must check index 0 before
                // reading any collections.
                values.Add("1");
                values.Add("Error");
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    values.Add(ex.InnerException.Message);
                }
                else
                {
                    values.Add(ex.Message);
                }
                // Storing the message in connectionmsg lets a later call that cannot connect
                // report this failure text.
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    connectionmsg = ex.InnerException.Message;
                }
                else
                {
                    connectionmsg = ex.Message;
                }
                m_Logger.Exception(ex, true);
            }
            finally
            {
                // Cleanup runs on every path. The session manager is disconnected and the request
                // processor session is ended.
                if (qbSessionManager != null)
                    DisconnectFromQuickBooks(qbSessionManager);

                // EndSession and CloseConnection each have their own try, so a failure in one
                // still lets the other run and rp still be reset.
                if (rp != null)
                {
                    try
                    {
                        // EndSession uses the ticket field. rp is set back to null below.
                        rp.EndSession(this.ticket);
                    }
                    catch (Exception ex)
                    {
                        m_Logger.Exception(ex, true);
                    }
                    try
                    {
                        rp.CloseConnection();
                    }
                    catch (Exception ex)
                    {
                        m_Logger.Exception(ex, true);
                    }
                    // Resetting rp makes the next call open a fresh connection and session on its
                    // first post.
                    rp = null;
                }

            }

            // Per-order failures are inside the list at index 2; the code at index 0 reflects only
            // connection-level or unexpected errors.
            return values;
        }


        /// <summary>
        /// Fills listTemp with ListIDs for the order's item full names. Names already mapped with a
        /// ListID are copied onto their lines directly. All other new names are sent in one
        /// ItemQuery by full name, and the query answers are written back into listTemp. Returns
        /// true when nothing needed querying or the query status was non-negative, and false on an
        /// exception, with msg set.
        /// </summary>
        private bool SearchItemForPurchaseOrder(ref PurchaseOrderAddRq purchaseorder, AccountingSoftwareDTO objAccountingSoftwareDTO,
            ItemPostSetting objSettingsInventory, IMsgSetRequest ListQuerySet, ref Dictionary<string, QBDItemResponse> listTemp, ref string msg,
            QBSessionManager qbSessionManager)
        {
            bool flag = false;
            try
            {
                // Clears the request set that the caller passed in. The fresh set assigned next is
                // only local, because the parameter is not passed by ref.
                ListQuerySet.ClearRequests();
                ListQuerySet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;
                IItemQuery purchaseOrderSearch;
                
                // One ItemQuery is appended, and every name to look up is added to its
                // FullNameList. The whole order is resolved in a single round trip.
                purchaseOrderSearch = ListQuerySet.AppendItemQueryRq();
                IResponse unitList = null;
                bool ItemSearch = false;
                // For example, take lines Widget (ListID already set), Bolt (mapped to "X1") and
                // Nut (not yet mapped). Widget is skipped. Bolt gets X1 from the map. Nut is added
                // to the map with an empty result and to the query list, and ItemSearch becomes
                // true.
                for (int i = 0; i < purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd.Count; i++)
                {
                    // Lines that already carry a ListID need no lookup.
                    if (purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef != null && purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef.ListID.ToStr() != "")
                        continue;
                    // A line with an empty full name is skipped, since it cannot be matched by
                    // name.
                    if (purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef != null && purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef.FullName.ToStr() == "")
                        continue;
                    {
                        // A name already in the map with a ListID is filled from the cache without
                        // querying. A name in the map with an empty ListID is neither filled nor
                        // queried again.
                        if (listTemp.Keys.Contains(purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef.FullName.ToStr())
                            && listTemp[purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef.FullName.ToStr()].ListID.ToStr() != "")
                        {
                            purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef.ListID = listTemp[purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef.FullName.ToStr()].ListID.ToStr();
                        }
                        else if (!listTemp.Keys.Contains(purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef.FullName.ToStr()))
                        {
                            // An empty entry is added first, so the answer processing below only
                            // fills names that were asked for.
                            listTemp.Add(purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef.FullName.ToStr(), new QBDItemResponse());
                            // The full name is sent as is, and the map key is the same full name.
                            purchaseOrderSearch.ORListQuery.FullNameList.Add(purchaseorder.PurchaseOrderAdd.PurchaseOrderLineAddList.PurchaseOrderLineAdd[i].ItemRef.FullName.ToStr());
                            ItemSearch = true;
                        }
                    }
                }

                // Nothing to query, so the caller treats this as success and reads the map as it
                // stands.
                if (!ItemSearch)
                    return true;

                // The set holds only the ItemQuery appended above, so index 0 is its response.
                unitList = qbSessionManager.DoRequests(ListQuerySet).ResponseList.GetAt(0);
                // The flag becomes true for any non-negative status. Names the query did not
                // return keep an empty ListID and are left for the caller to create.
                if (unitList.StatusCode >= 0)
                {
                    flag = true;
                    // Detail is null when no items came back; the map then stays with empty
                    // ListIDs.
                    IORItemRetList itemList = (IORItemRetList)unitList.Detail;
                    if (itemList != null)
                    {
                        int i = 0;
                        for (i = 0; i <= itemList.Count - 1; i++)
                        {
                            // Each item type is read through its own Ret object. Types not listed
                            // in the switch leave their names unresolved.
                            switch (itemList.GetAt(i).ortype)
                            {
                                case ENORItemRet.orirItemServiceRet:
                                    {
                                        // An answer is applied only when its FullName exactly
                                        // matches a key already in the map. The match uses the
                                        // dictionary's comparer, and answers with other names are
                                        // ignored.
                                        if (listTemp.ContainsKey(itemList.GetAt(i).ItemServiceRet.FullName.GetValue()))
                                            listTemp[itemList.GetAt(i).ItemServiceRet.FullName.GetValue()].ListID = itemList.GetAt(i).ItemServiceRet.ListID.GetValue();
                                        break;
                                    }
                                case ENORItemRet.orirItemNonInventoryRet:
                                    {
                                        if (listTemp.ContainsKey(itemList.GetAt(i).ItemNonInventoryRet.FullName.GetValue()))
                                            listTemp[itemList.GetAt(i).ItemNonInventoryRet.FullName.GetValue()].ListID = itemList.GetAt(i).ItemNonInventoryRet.ListID.GetValue();
                                        break;
                                    }
                                case ENORItemRet.orirItemOtherChargeRet:
                                    {
                                        if (listTemp.ContainsKey(itemList.GetAt(i).ItemOtherChargeRet.FullName.GetValue()))
                                            listTemp[itemList.GetAt(i).ItemOtherChargeRet.FullName.GetValue()].ListID = itemList.GetAt(i).ItemOtherChargeRet.ListID.GetValue();
                                        break;
                                    }
                                case ENORItemRet.orirItemInventoryRet:
                                    {
                                        if (listTemp.ContainsKey(itemList.GetAt(i).ItemInventoryRet.FullName.GetValue()))
                                            listTemp[itemList.GetAt(i).ItemInventoryRet.FullName.GetValue()].ListID = itemList.GetAt(i).ItemInventoryRet.ListID.GetValue();
                                        break;
                                    }
                                case ENORItemRet.orirItemInventoryAssemblyRet:
                                    {
                                        if (listTemp.ContainsKey(itemList.GetAt(i).ItemInventoryAssemblyRet.FullName.GetValue()))
                                            listTemp[itemList.GetAt(i).ItemInventoryAssemblyRet.FullName.GetValue()].ListID = itemList.GetAt(i).ItemInventoryAssemblyRet.ListID.GetValue();
                                        break;
                                    }
                                case ENORItemRet.orirItemDiscountRet:
                                    {
                                        if (listTemp.ContainsKey(itemList.GetAt(i).ItemDiscountRet.FullName.GetValue()))
                                            listTemp[itemList.GetAt(i).ItemDiscountRet.FullName.GetValue()].ListID = itemList.GetAt(i).ItemDiscountRet.ListID.GetValue();
                                        break;
                                    }
                                // Sales tax items, sales tax groups and item groups are matched by
                                // Name instead of FullName.
                                case ENORItemRet.orirItemSalesTaxRet:
                                    {
                                        if (listTemp.ContainsKey(itemList.GetAt(i).ItemSalesTaxRet.Name.GetValue()))
                                            listTemp[itemList.GetAt(i).ItemSalesTaxRet.Name.GetValue()].ListID = itemList.GetAt(i).ItemSalesTaxRet.ListID.GetValue();
                                        break;
                                    }
                                case ENORItemRet.orirItemSalesTaxGroupRet:
                                    {
                                        if (listTemp.ContainsKey(itemList.GetAt(i).ItemSalesTaxGroupRet.Name.GetValue()))
                                            listTemp[itemList.GetAt(i).ItemSalesTaxGroupRet.Name.GetValue()].ListID = itemList.GetAt(i).ItemSalesTaxGroupRet.ListID.GetValue();
                                        break;
                                    }
                                // Same as the two cases above: an item group is matched by Name.
                                case ENORItemRet.orirItemGroupRet:
                                    {
                                        if (listTemp.ContainsKey(itemList.GetAt(i).ItemGroupRet.Name.GetValue()))
                                            listTemp[itemList.GetAt(i).ItemGroupRet.Name.GetValue()].ListID = itemList.GetAt(i).ItemGroupRet.ListID.GetValue();
                                        break;
                                    }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure text is stored both in the connectionmsg field and in msg. The
                // caller puts msg into the order's error entry.
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    connectionmsg = ex.InnerException.Message;
                }
                else
                {
                    connectionmsg = ex.Message;
                }
                msg = connectionmsg;
                m_Logger.Exception(ex, true);
                flag = false;
            }
            // Still false when an exception was caught, or when the query returned a negative
            // status.
            return flag;
        }

        #endregion
    }
}
