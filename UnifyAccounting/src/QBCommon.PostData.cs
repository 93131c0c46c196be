/*
 * Pulls the lists and settings that a store setup needs from QuickBooks Desktop, and passes raw
 * request text to QuickBooks on behalf of a caller. DownloadConfigureStoreData opens a session and
 * queues up to seventeen queries in one message set. It sends them in a single DoRequests call and
 * reads each reply by its fixed position in ResponseList. Every row becomes a QBDOtherDataResponse
 * tagged by a Type string, and all rows go into one flat list returned inside an ArrayList with a
 * status code. PostDataToQuickBooks writes the request and reply through WriteToFile and reports
 * the outcome through an out flag. Both methods rely on members held elsewhere in this partial
 * class, such as m_Logger, IS_Currency, IS_InventorySite, connectionmsg and rp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnifyDTO;
using UnifyUtility.Logging;
using UnifyDTO.Response;
using Interop.QBFC16;
using System.Xml.XPath;
using System.Data.SqlClient;
using System.Data;

namespace UnifyAccounting
{
    /// <summary>
    /// Common Function for quickbook 2013/2012/2011/2010/2009
    /// </summary>
    partial class QBCommon : IAccounting
    {
        #region Download Data From Quick Book
        /// <summary>
        /// Download Configure Store Data from Quickbook
        /// </summary>
        /// <param name="objAccountingSoftwareDTO"></param>
        /// <returns></returns>
        public override ArrayList DownloadConfigureStoreData(AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            // Collects every record from every list section in the order the sections are
            // processed below. On success it becomes the third element of the returned ArrayList.
            List<QBDOtherDataResponse> QBDOtherDataResponseLst = new List<QBDOtherDataResponse>();
            // Filled from the preferences reply at position 14 and later compared with each
            // currency name. The preferences section must therefore run before the currency
            // section. If no home currency is reported it stays empty, and no currency with a
            // non-empty name is marked as base.
            string strHomeCurrenyName = "";
            Boolean IsMultiCurrencyOn = false;
            QBDOtherDataResponse objOtherDataResponse = new QBDOtherDataResponse();
            ArrayList AryList = null;
            // Created up front so the finally block always has a variable to hand to
            // DisconnectFromQuickBooks. The ConnectToQuickBooks call below replaces it and may
            // return null, which sends control to the error branch.
            QBSessionManager sessionManager = new QBSessionManager();
            try
            {
                string strQBTermsDescription = "";
                string QBTermsListId = "";
                AryList = new ArrayList();

                // A null session skips every query and produces the error-shaped ArrayList in the
                // else branch instead of throwing.
                sessionManager = ConnectToQuickBooks(objAccountingSoftwareDTO);
                if (sessionManager != null)
                {
                    IMsgSetRequest requestMsgSet = null;
                    // The message set is built for the QuickBooks version named by BaseVersion.
                    // The queries appended below must be supported by that version.
                    requestMsgSet = GetLatestMessageSetRequestInterface(sessionManager, objAccountingSoftwareDTO.BaseVersion);
                    // With roeContinue, one failing query does not stop the rest of the batch. The
                    // failed reply then carries no list, its cast Detail is null, and the null
                    // checks below skip that section.
                    requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;

                    //Terms
                    requestMsgSet.AppendTermsQueryRq();

                    //Sales Rep
                    requestMsgSet.AppendSalesRepQueryRq();
                    //Class
                    requestMsgSet.AppendClassQueryRq();
                    //Account
                    requestMsgSet.AppendAccountQueryRq();
                    //Customer Type
                    requestMsgSet.AppendCustomerTypeQueryRq();
                    //Tax Code
                    requestMsgSet.AppendSalesTaxCodeQueryRq();
                    //Template
                    requestMsgSet.AppendTemplateQueryRq();
                    //Payment Method
                    requestMsgSet.AppendPaymentMethodQueryRq();
                    //Ship Method
                    requestMsgSet.AppendShipMethodQueryRq();
                    //Customer Message
                    requestMsgSet.AppendCustomerMsgQueryRq();
                    //Company
                    var obj = requestMsgSet.AppendCompanyQueryRq();
                    // The company query is appended only so that it holds position 10 in the reply
                    // order. Its reply is never read below, but removing it would shift every
                    // later index by one.
                    obj.OwnerIDList.Add("0");
                    //Price Level
                    requestMsgSet.AppendPriceLevelQueryRq();
                    //For Custome Filed
                    var dataExtDefQuery = requestMsgSet.AppendDataExtDefQueryRq();
                    // Limits the custom-field definitions to those assigned to items. Definitions
                    // attached to customers, vendors or other objects do not come back.
                    dataExtDefQuery.ORDataExtDefQuery.AssignToObjectList.Add(ENAssignToObject.atoItem);
                    //For Vendor
                    requestMsgSet.AppendVendorQueryRq();
                    //Preference
                    requestMsgSet.AppendPreferencesQueryRq();

                    //Currency
                    if (IS_Currency)
                    {
                        // The currency query is appended after the fifteen fixed queries. That
                        // keeps positions 0 through 14 stable whether or not IS_Currency is set.
                        requestMsgSet.AppendCurrencyQueryRq();
                    }

                    //Inventory Site
                    if (IS_InventorySite)
                    {
                        // The inventory site query lands at position 16 when the currency query
                        // was appended and at 15 when it was not. The reading code further down
                        // repeats this choice.
                        requestMsgSet.AppendInventorySiteQueryRq();
                    }

                    //Request For Store Configration
                    IMsgSetResponse responseMsgSet = null;
                    // All queued queries go to QuickBooks in one round trip. ResponseList comes
                    // back in the same order as the Append calls, so every GetAt index below is
                    // tied to that order. Adding, removing or reordering a query means renumbering
                    // the reads.
                    responseMsgSet = sessionManager.DoRequests(requestMsgSet);

                    //Sales Term
                    //Terms
                    IResponse response = null;
                    // Position 0 is the terms query. Detail is cast to the terms list type and is
                    // null when the query returned no rows or failed under roeContinue.
                    response = responseMsgSet.ResponseList.GetAt(0);
                    IORTermsRetList SaleTermList = null;
                    SaleTermList = (IORTermsRetList)response.Detail;
                    if (SaleTermList != null)
                    {
                        for (int intIndex = 0; intIndex <= SaleTermList.Count - 1; intIndex++)
                        {
                            IORTermsRet ObjSaleTermList = null;
                            ObjSaleTermList = SaleTermList.GetAt(intIndex);
                            // A terms entry is either standard or date driven, and each kind
                            // exposes its own Name and ListID. The shared scratch variables take
                            // the values from whichever branch matched.
                            ENORTermsRet enTem = ObjSaleTermList.ortype;
                            switch (enTem)
                            {
                                case ENORTermsRet.ortrStandardTermsRet:
                                    strQBTermsDescription = ObjSaleTermList.StandardTermsRet.Name.GetValue();
                                    QBTermsListId = ObjSaleTermList.StandardTermsRet.ListID.GetValue();
                                    break;
                                case ENORTermsRet.ortrDateDrivenTermsRet:
                                    strQBTermsDescription = ObjSaleTermList.DateDrivenTermsRet.Name.GetValue();
                                    QBTermsListId = ObjSaleTermList.DateDrivenTermsRet.ListID.GetValue();
                                    break;
                            }

                            // Each terms entry becomes one SALES TERM record holding the name as
                            // Description and the QuickBooks list ID.
                            objOtherDataResponse = new QBDOtherDataResponse();
                            objOtherDataResponse.Description = strQBTermsDescription;
                            objOtherDataResponse.ListID = QBTermsListId;
                            objOtherDataResponse.Type = "SALES TERM";
                            QBDOtherDataResponseLst.Add(objOtherDataResponse);
                            objOtherDataResponse = null;

                        }
                    }
                    //Sales Rep
                    response = responseMsgSet.ResponseList.GetAt(1);
                    ISalesRepRetList SalesRepList = null;
                    SalesRepList = (ISalesRepRetList)response.Detail;
                    if (SalesRepList != null)
                    {
                        for (int intIndex = 0; intIndex <= SalesRepList.Count - 1; intIndex++)
                        {
                            ISalesRepRet ObjSalesList = null;
                            ObjSalesList = SalesRepList.GetAt(intIndex);
                            // Sales reps are described by their Initial value rather than by a
                            // name.
                            strQBTermsDescription = ObjSalesList.Initial.GetValue();
                            QBTermsListId = ObjSalesList.ListID.GetValue();
                            objOtherDataResponse = new QBDOtherDataResponse();
                            objOtherDataResponse.Description = strQBTermsDescription;
                            objOtherDataResponse.ListID = QBTermsListId;
                            objOtherDataResponse.Type = "SALES REP";
                            QBDOtherDataResponseLst.Add(objOtherDataResponse);
                            objOtherDataResponse = null;


                        }
                    }

                    //Class Response
                    response = responseMsgSet.ResponseList.GetAt(2);
                    IClassRetList ClassList = null;
                    ClassList = (IClassRetList)response.Detail;
                    if (ClassList != null)
                    {
                        for (int intIndex = 0; intIndex <= ClassList.Count - 1; intIndex++)
                        {
                            IClassRet ObjClassList = null;
                            ObjClassList = ClassList.GetAt(intIndex);
                            // Classes use FullName, so a subclass is described by its full name
                            // rather than its short name.
                            strQBTermsDescription = ObjClassList.FullName.GetValue();
                            QBTermsListId = ObjClassList.ListID.GetValue();
                            objOtherDataResponse = new QBDOtherDataResponse();
                            objOtherDataResponse.Description = strQBTermsDescription;
                            objOtherDataResponse.ListID = QBTermsListId;
                            objOtherDataResponse.Type = "CLASS";
                            QBDOtherDataResponseLst.Add(objOtherDataResponse);
                            objOtherDataResponse = null;

                        }
                    }
                    //Account Response
                    response = responseMsgSet.ResponseList.GetAt(3);
                    IAccountRetList AccountList = null;
                    AccountList = (IAccountRetList)response.Detail;
                    if (AccountList != null)
                    {
                        string strAccParam = "";
                        for (int intIndex = 0; intIndex <= AccountList.Count - 1; intIndex++)
                        {
                            IAccountRet objAccountList = null;
                            objAccountList = AccountList.GetAt(intIndex);
                            // Each account is read inside its own try, so one bad account can be
                            // skipped without losing the accounts around it.
                            try
                            {
                                // Accounts whose type renders as the string "???" are left out of
                                // the list.
                                if (objAccountList.AccountType.GetAsString() != "???")
                                {
                                    strQBTermsDescription = objAccountList.FullName.GetValue();
                                    QBTermsListId = objAccountList.ListID.GetValue();
                                    strAccParam = objAccountList.AccountType.GetValue().ToString();
                                    objOtherDataResponse = new QBDOtherDataResponse();
                                    objOtherDataResponse.Description = strQBTermsDescription;
                                    objOtherDataResponse.ListID = QBTermsListId;
                                    objOtherDataResponse.Type = "ACCOUNT";
                                    // The enum name has every "at" removed and is then
                                    // upper-cased. For example, atBank becomes Bank, then BANK.
                                    // The same text is stored in both Param and CategoryType.
                                    objOtherDataResponse.Param = strAccParam.Replace("at", "").ToUpper();
                                    objOtherDataResponse.CategoryType = strAccParam.Replace("at", "").ToUpper();
                                    // CurrencyType is set only when the account carries a currency
                                    // reference with a list ID. Otherwise it keeps its default
                                    // value.
                                    if (objAccountList.CurrencyRef != null && objAccountList.CurrencyRef.ListID != null)
                                    {
                                        objOtherDataResponse.CurrencyType = objAccountList.CurrencyRef.ListID.GetValue();
                                    }
                                    QBDOtherDataResponseLst.Add(objOtherDataResponse);
                                    objOtherDataResponse = null;
                                }
                            }
                            catch (Exception ex)
                            {
                                m_Logger.Exception(ex, true);
                                // An exception whose message matches this one HRESULT text,
                                // compared without regard to case, is logged and swallowed, and
                                // the loop moves on to the next account. Any other exception is
                                // logged and then rethrown, which ends the whole download.
                                if (ex.Message.ToString().ToUpper() != "Exception from HRESULT: 0x80040302".ToUpper())
                                {
                                    throw ex;
                                }
                            }

                        }
                    }

                    //Customer Type
                    response = responseMsgSet.ResponseList.GetAt(4);
                    ICustomerTypeRetList CustomerTypeList = null;
                    CustomerTypeList = (ICustomerTypeRetList)response.Detail;
                    if (CustomerTypeList != null)
                    {
                        for (int intIndex = 0; intIndex <= CustomerTypeList.Count - 1; intIndex++)
                        {
                            ICustomerTypeRet ObjCustomerType = null;
                            ObjCustomerType = CustomerTypeList.GetAt(intIndex);
                            strQBTermsDescription = ObjCustomerType.FullName.GetValue();
                            QBTermsListId = ObjCustomerType.ListID.GetValue();
                            objOtherDataResponse = new QBDOtherDataResponse();
                            objOtherDataResponse.Description = strQBTermsDescription;
                            objOtherDataResponse.ListID = QBTermsListId;
                            objOtherDataResponse.Type = "CUSTOMER TYPE";
                            QBDOtherDataResponseLst.Add(objOtherDataResponse);
                            objOtherDataResponse = null;


                        }
                    }

                    //Sales Tax Code
                    response = responseMsgSet.ResponseList.GetAt(5);
                    ISalesTaxCodeRetList SalesTaxList = null;
                    SalesTaxList = (ISalesTaxCodeRetList)response.Detail;
                    if (SalesTaxList != null)
                    {
                        for (int intIndex = 0; intIndex <= SalesTaxList.Count - 1; intIndex++)
                        {
                            ISalesTaxCodeRet ObjCustomerType = null;
                            ObjCustomerType = SalesTaxList.GetAt(intIndex);
                            strQBTermsDescription = ObjCustomerType.Name.GetValue();
                            QBTermsListId = ObjCustomerType.ListID.GetValue();
                            objOtherDataResponse = new QBDOtherDataResponse();
                            objOtherDataResponse.Description = strQBTermsDescription;
                            objOtherDataResponse.ListID = QBTermsListId;
                            objOtherDataResponse.Type = "SALES TAX CODE";
                            QBDOtherDataResponseLst.Add(objOtherDataResponse);
                            objOtherDataResponse = null;

                        }
                    }

                    //Template
                    response = responseMsgSet.ResponseList.GetAt(6);
                    ITemplateRetList TemplateList = null;
                    TemplateList = (ITemplateRetList)response.Detail;
                    if (TemplateList != null)
                    {
                        string strTempType = "";
                        for (int intIndex = 0; intIndex <= TemplateList.Count - 1; intIndex++)
                        {
                            // The description is reset for every template because the six type
                            // checks below share these scratch variables.
                            strQBTermsDescription = "";
                            ITemplateRet ObjCustomerType = null;
                            ObjCustomerType = TemplateList.GetAt(intIndex);
                            try
                            {
                                // Six independent try blocks each test for one template type:
                                // SalesReceipt, Estimate, Invoice, SalesOrder, PurchaseOrder and
                                // CreditMemo. Since a template has a single type string, at most
                                // one block adds a record. A template of any other type adds
                                // nothing. Each block swallows the same HRESULT as the account
                                // section and rethrows anything else.
                                if (ObjCustomerType != null && ObjCustomerType.TemplateType != null && ObjCustomerType.TemplateType.GetAsString().Equals("SalesReceipt") && ObjCustomerType.Name != null)
                                {
                                    strQBTermsDescription = ObjCustomerType.Name.GetValue();
                                    QBTermsListId = ObjCustomerType.ListID.GetValue();
                                    strTempType = "SALES RECEIPT";
                                    objOtherDataResponse = new QBDOtherDataResponse();
                                    objOtherDataResponse.Description = strQBTermsDescription;
                                    objOtherDataResponse.ListID = QBTermsListId;
                                    objOtherDataResponse.Type = "TEMPLATE";
                                    // CategoryType carries the readable template kind, such as
                                    // SALES RECEIPT. Type stays TEMPLATE for every kind, so
                                    // readers tell them apart by CategoryType.
                                    objOtherDataResponse.CategoryType = strTempType;
                                    QBDOtherDataResponseLst.Add(objOtherDataResponse);
                                    objOtherDataResponse = null;
                                }
                            }
                            catch (Exception ex)
                            {
                                m_Logger.Exception(ex, true);
                                if (ex.Message.ToString().ToUpper() != "Exception from HRESULT: 0x80040302".ToUpper())
                                {
                                    throw ex;
                                }
                            }
                            try
                            {
                                if (ObjCustomerType != null && ObjCustomerType.TemplateType != null && ObjCustomerType.TemplateType.GetAsString().Equals("Estimate"))
                                {
                                    strQBTermsDescription = ObjCustomerType.Name.GetValue();
                                    QBTermsListId = ObjCustomerType.ListID.GetValue();
                                    strTempType = "ESTIMATE";
                                    objOtherDataResponse = new QBDOtherDataResponse();
                                    objOtherDataResponse.Description = strQBTermsDescription;
                                    objOtherDataResponse.ListID = QBTermsListId;
                                    objOtherDataResponse.Type = "TEMPLATE";
                                    objOtherDataResponse.CategoryType = strTempType;
                                    QBDOtherDataResponseLst.Add(objOtherDataResponse);
                                    objOtherDataResponse = null;
                                }
                            }
                            catch (Exception ex)
                            {
                                m_Logger.Exception(ex, true);
                                if (ex.Message.ToString().ToUpper() != "Exception from HRESULT: 0x80040302".ToUpper())
                                {
                                    throw ex;
                                }
                            }
                            try
                            {
                                if (ObjCustomerType != null && ObjCustomerType.TemplateType != null && ObjCustomerType.TemplateType.GetAsString().Equals("Invoice"))
                                {
                                    strQBTermsDescription = ObjCustomerType.Name.GetValue();
                                    QBTermsListId = ObjCustomerType.ListID.GetValue();
                                    strTempType = "INVOICE";
                                    objOtherDataResponse = new QBDOtherDataResponse();
                                    objOtherDataResponse.Description = strQBTermsDescription;
                                    objOtherDataResponse.ListID = QBTermsListId;
                                    objOtherDataResponse.Type = "TEMPLATE";
                                    objOtherDataResponse.CategoryType = strTempType;
                                    QBDOtherDataResponseLst.Add(objOtherDataResponse);
                                    objOtherDataResponse = null;
                                }
                            }
                            catch (Exception ex)
                            {
                                m_Logger.Exception(ex, true);
                                if (ex.Message.ToString().ToUpper() != "Exception from HRESULT: 0x80040302".ToUpper())
                                {
                                    throw ex;
                                }
                            }

                            try
                            {
                                if (ObjCustomerType != null && ObjCustomerType.TemplateType != null && ObjCustomerType.TemplateType.GetAsString().Equals("SalesOrder") && ObjCustomerType.Name != null)
                                {
                                    strQBTermsDescription = ObjCustomerType.Name.GetValue();
                                    QBTermsListId = ObjCustomerType.ListID.GetValue();
                                    strTempType = "SALES ORDER";
                                    objOtherDataResponse = new QBDOtherDataResponse();
                                    objOtherDataResponse.Description = strQBTermsDescription;
                                    objOtherDataResponse.ListID = QBTermsListId;
                                    objOtherDataResponse.Type = "TEMPLATE";
                                    objOtherDataResponse.CategoryType = strTempType;
                                    QBDOtherDataResponseLst.Add(objOtherDataResponse);
                                    objOtherDataResponse = null;
                                }
                            }
                            catch (Exception ex)
                            {
                                m_Logger.Exception(ex, true);
                                if (ex.Message.ToString().ToUpper() != "Exception from HRESULT: 0x80040302".ToUpper())
                                {
                                    throw ex;
                                }
                            }
                            try
                            {
                                if (ObjCustomerType != null && ObjCustomerType.TemplateType != null && ObjCustomerType.TemplateType.GetAsString().Equals("PurchaseOrder") && ObjCustomerType.Name != null)
                                {
                                    strQBTermsDescription = ObjCustomerType.Name.GetValue();
                                    QBTermsListId = ObjCustomerType.ListID.GetValue();
                                    strTempType = "PURCHASE ORDER";
                                    objOtherDataResponse = new QBDOtherDataResponse();
                                    objOtherDataResponse.Description = strQBTermsDescription;
                                    objOtherDataResponse.ListID = QBTermsListId;
                                    objOtherDataResponse.Type = "TEMPLATE";
                                    objOtherDataResponse.CategoryType = strTempType;
                                    QBDOtherDataResponseLst.Add(objOtherDataResponse);
                                    objOtherDataResponse = null;
                                }
                            }
                            catch (Exception ex)
                            {
                                m_Logger.Exception(ex, true);
                                if (ex.Message.ToString().ToUpper() != "Exception from HRESULT: 0x80040302".ToUpper())
                                {
                                    throw ex;
                                }
                            }
                            try
                            {
                                if (ObjCustomerType != null && ObjCustomerType.TemplateType != null && ObjCustomerType.TemplateType.GetAsString().Equals("CreditMemo") && ObjCustomerType.Name != null)
                                {
                                    strQBTermsDescription = ObjCustomerType.Name.GetValue();
                                    QBTermsListId = ObjCustomerType.ListID.GetValue();
                                    strTempType = "CREDIT MEMO";
                                    objOtherDataResponse = new QBDOtherDataResponse();
                                    objOtherDataResponse.Description = strQBTermsDescription;
                                    objOtherDataResponse.ListID = QBTermsListId;
                                    objOtherDataResponse.Type = "TEMPLATE";
                                    objOtherDataResponse.CategoryType = strTempType;
                                    QBDOtherDataResponseLst.Add(objOtherDataResponse);
                                    objOtherDataResponse = null;
                                }
                            }
                            catch (Exception ex)
                            {
                                m_Logger.Exception(ex, true);
                                if (ex.Message.ToString().ToUpper() != "Exception from HRESULT: 0x80040302".ToUpper())
                                {
                                    throw ex;
                                }
                            }
                        }

                    }
                    //Payment Method
                    response = responseMsgSet.ResponseList.GetAt(7);
                    // Position 7 is payment methods. Entries that are null or have no Name are
                    // skipped, so each record has a description.
                    IPaymentMethodRetList paymentMethodList = null;
                    paymentMethodList = (IPaymentMethodRetList)response.Detail;
                    if (paymentMethodList != null)
                    {
                        for (int intIndex = 0; intIndex <= paymentMethodList.Count - 1; intIndex++)
                        {
                            IPaymentMethodRet objPaymentMethod = null;
                            objPaymentMethod = paymentMethodList.GetAt(intIndex);
                            if (objPaymentMethod != null && objPaymentMethod.Name != null)
                            {
                                objOtherDataResponse = new QBDOtherDataResponse();
                                objOtherDataResponse.Description = objPaymentMethod.Name.GetValue();
                                objOtherDataResponse.ListID = objPaymentMethod.ListID.GetValue();
                                objOtherDataResponse.Type = "PAYMENT METHOD";
                                QBDOtherDataResponseLst.Add(objOtherDataResponse);
                                objOtherDataResponse = null;
                            }
                        }
                    }

                    //Ship Method
                    response = responseMsgSet.ResponseList.GetAt(8);
                    IShipMethodRetList shipMethodList = null;
                    shipMethodList = (IShipMethodRetList)response.Detail;
                    if (shipMethodList != null)
                    {
                        for (int intIndex = 0; intIndex <= shipMethodList.Count - 1; intIndex++)
                        {
                            IShipMethodRet objShipMethod = null;
                            objShipMethod = shipMethodList.GetAt(intIndex);
                            if (objShipMethod != null && objShipMethod.Name != null)
                            {
                                objOtherDataResponse = new QBDOtherDataResponse();
                                objOtherDataResponse.Description = objShipMethod.Name.GetValue();
                                objOtherDataResponse.ListID = objShipMethod.ListID.GetValue();
                                // The Type label here is SHIPMENT METHOD. Type is the only field
                                // that tells record kinds apart in the returned flat list, so
                                // these labels must be kept exactly as written.
                                objOtherDataResponse.Type = "SHIPMENT METHOD";
                                QBDOtherDataResponseLst.Add(objOtherDataResponse);
                                objOtherDataResponse = null;
                            }
                        }
                    }

                    //Customer Message
                    response = responseMsgSet.ResponseList.GetAt(9);
                    ICustomerMsgRetList CustomerMSGList = null;
                    CustomerMSGList = (ICustomerMsgRetList)response.Detail;
                    if (CustomerMSGList != null)
                    {
                        for (int intIndex = 0; intIndex <= CustomerMSGList.Count - 1; intIndex++)
                        {
                            ICustomerMsgRet objShipMethodMsgList = null;
                            objShipMethodMsgList = CustomerMSGList.GetAt(intIndex);
                            // Customer messages follow the same pattern as payment and ship
                            // methods: skip entries without a Name, otherwise add one record with
                            // Name and ListID.
                            if (objShipMethodMsgList != null && objShipMethodMsgList.Name != null)
                            {
                                objOtherDataResponse = new QBDOtherDataResponse();
                                objOtherDataResponse.Description = objShipMethodMsgList.Name.GetValue();
                                objOtherDataResponse.ListID = objShipMethodMsgList.ListID.GetValue();
                                objOtherDataResponse.Type = "CUSTOMER MESSAGE";
                                QBDOtherDataResponseLst.Add(objOtherDataResponse);
                                objOtherDataResponse = null;
                            }

                        }
                    }


                    //Price Level
                    response = responseMsgSet.ResponseList.GetAt(11);
                    // Position 10 holds the company reply, which is not read, so price levels are
                    // taken from position 11.
                    IPriceLevelRetList PriceLevelList = null;
                    PriceLevelList = (IPriceLevelRetList)response.Detail;
                    if (PriceLevelList != null)
                    {
                        for (int intIndex = 0; intIndex <= PriceLevelList.Count - 1; intIndex++)
                        {
                            IPriceLevelRet objShipMethodMsgList = null;
                            objShipMethodMsgList = PriceLevelList.GetAt(intIndex);
                            if (objShipMethodMsgList != null && objShipMethodMsgList.Name != null)
                            {
                                objOtherDataResponse = new QBDOtherDataResponse();
                                objOtherDataResponse.Description = objShipMethodMsgList.ListID.GetValue();
                                objOtherDataResponse.ListID = objShipMethodMsgList.Name.GetValue();
                                objOtherDataResponse.Type = "PRICE LEVEL";
                                QBDOtherDataResponseLst.Add(objOtherDataResponse);
                                objOtherDataResponse = null;
                            }
                        }
                    }

                    //For Custome Filed
                    response = responseMsgSet.ResponseList.GetAt(12);
                    // Position 12 holds the item-scoped custom-field definitions requested
                    // earlier.
                    IDataExtDefRetList DataextDefList = null;
                    DataextDefList = (IDataExtDefRetList)response.Detail;
                    if (DataextDefList != null)
                    {

                        for (int intIndex = 0; intIndex <= DataextDefList.Count - 1; intIndex++)
                        {
                            IDataExtDefRet objDataextDef = null;
                            objDataextDef = DataextDefList.GetAt(intIndex);
                            // A definition is kept only when it reports an OwnerID. The field's
                            // name goes into Description and the OwnerID into ListID.
                            if (objDataextDef != null && objDataextDef.OwnerID != null)
                            {
                                objOtherDataResponse = new QBDOtherDataResponse();
                                objOtherDataResponse.Description = objDataextDef.DataExtName.GetValue();
                                objOtherDataResponse.ListID = objDataextDef.OwnerID.GetValue();
                                objOtherDataResponse.Type = "CUSTOM FIELD";
                                QBDOtherDataResponseLst.Add(objOtherDataResponse);
                                objOtherDataResponse = null;
                            }
                        }
                    }

                    //For Vendor
                    response = responseMsgSet.ResponseList.GetAt(13);
                    // Position 13 holds vendors. Each non-null vendor yields one VENDOR record
                    // with its Name and ListID.
                    IVendorRetList objVendorList = null;
                    objVendorList = (IVendorRetList)response.Detail;
                    if (objVendorList != null)
                    {
                        for (int intIndex = 0; intIndex <= objVendorList.Count - 1; intIndex++)
                        {
                            IVendorRet objVendorRet = null;
                            objVendorRet = objVendorList.GetAt(intIndex);
                            if (objVendorRet != null)
                            {
                                objOtherDataResponse = new QBDOtherDataResponse();
                                objOtherDataResponse.Description = objVendorRet.Name.GetValue();
                                objOtherDataResponse.ListID = objVendorRet.ListID.GetValue();
                                objOtherDataResponse.Type = "VENDOR";
                                QBDOtherDataResponseLst.Add(objOtherDataResponse);
                                objOtherDataResponse = null;
                            }
                        }
                    }

                    //Preference
                    response = responseMsgSet.ResponseList.GetAt(14);
                    IPreferencesRet objPreference = null;
                    // Preferences come back as a single object rather than a list. They drive the
                    // sales tax, inventory and multi-currency flags and the home currency name.
                    objPreference = (IPreferencesRet)response.Detail;

                    Boolean BolTaxActivity = false;
                    Boolean BolInventory = false;

                    // Sales tax counts as active only when the preferences name a default item
                    // sales tax with a non-empty full name.
                    if (objPreference.SalesTaxPreferences != null &&
                            objPreference.SalesTaxPreferences.DefaultItemSalesTaxRef != null &&
                        objPreference.SalesTaxPreferences.DefaultItemSalesTaxRef.FullName != null &&
                        objPreference.SalesTaxPreferences.DefaultItemSalesTaxRef.FullName.GetValue() != "")
                    {
                        BolTaxActivity = true;
                    }

                    // The inventory flag follows the IsUsingInventory purchase preference and
                    // stays false when that value is absent.
                    if (objPreference.PurchasesAndVendorsPreferences != null &&
                        objPreference.PurchasesAndVendorsPreferences.IsUsingInventory != null &&
                        objPreference.PurchasesAndVendorsPreferences.IsUsingInventory.GetValue())
                    { BolInventory = true; }


                    // The multi-currency flag is set from the preference. It is not sent here but
                    // saved for the final IsMultiCurrencyEnable record.
                    if (objPreference != null && objPreference.MultiCurrencyPreferences != null && objPreference.MultiCurrencyPreferences.IsMultiCurrencyOn != null && objPreference.MultiCurrencyPreferences.IsMultiCurrencyOn.GetValue())
                    {
                        IsMultiCurrencyOn = true;
                    }
                    if (objPreference != null && objPreference.MultiCurrencyPreferences != null && objPreference.MultiCurrencyPreferences.HomeCurrencyRef != null && objPreference.MultiCurrencyPreferences.HomeCurrencyRef.FullName != null)
                    {
                        strHomeCurrenyName = objPreference.MultiCurrencyPreferences.HomeCurrencyRef.FullName.GetValue();
                    }

                    objOtherDataResponse = new QBDOtherDataResponse();
                    objOtherDataResponse.Description = "Sales Tax";
                    // Convert.ToInt16 turns the flag into 1 or 0, so ListID is the text "1" or
                    // "0". It is not a QuickBooks list ID.
                    objOtherDataResponse.ListID = Convert.ToInt16(BolTaxActivity).ToString();
                    objOtherDataResponse.Type = "Sales Tax";
                    QBDOtherDataResponseLst.Add(objOtherDataResponse);
                    objOtherDataResponse = null;


                    objOtherDataResponse = new QBDOtherDataResponse();
                    objOtherDataResponse.Description = "Inventory";
                    objOtherDataResponse.ListID = Convert.ToInt16(BolInventory).ToString();
                    objOtherDataResponse.Type = "Inventory";
                    QBDOtherDataResponseLst.Add(objOtherDataResponse);
                    objOtherDataResponse = null;

                    //Currency           
                    if (IS_Currency)
                    {
                        // Read only when the currency query was appended, which puts its reply at
                        // position 15, right after preferences.
                        response = responseMsgSet.ResponseList.GetAt(15); //Response                    
                        ICurrencyRetList CurrencyRetList = null; //Currency Ret list                    
                        CurrencyRetList = (ICurrencyRetList)response.Detail;
                        if (CurrencyRetList != null)
                        {
                            for (int intIndex = 0; intIndex <= CurrencyRetList.Count - 1; intIndex++)
                            {
                                ICurrencyRet objCurrencyRet = null;
                                objCurrencyRet = CurrencyRetList.GetAt(intIndex);
                                if (objCurrencyRet != null && objCurrencyRet.Name != null)
                                {
                                    objOtherDataResponse = new QBDOtherDataResponse();
                                    objOtherDataResponse.Description = objCurrencyRet.Name.GetValue();
                                    objOtherDataResponse.ListID = objCurrencyRet.ListID.GetValue();
                                    objOtherDataResponse.Type = "CURRENCY";
                                    // CategoryType holds the currency code, while Description
                                    // holds the currency name that is compared with the home
                                    // currency.
                                    objOtherDataResponse.CategoryType = objCurrencyRet.CurrencyCode.GetValue();
                                    // The name is compared with the home currency name without
                                    // regard to case. For example, a currency named "US Dollar"
                                    // matches a home name of "us dollar" and is tagged
                                    // BaseCurrency. Other currencies keep the default
                                    // CurrencyType.
                                    if (objOtherDataResponse.Description.ToUpper() == strHomeCurrenyName.ToUpper())
                                    {
                                        objOtherDataResponse.CurrencyType = "BaseCurrency";
                                    }
                                    QBDOtherDataResponseLst.Add(objOtherDataResponse);
                                    objOtherDataResponse = null;
                                }
                            }
                        }
                    }

                    //Inventory Site
                    if (IS_InventorySite)
                    {
                        // For example, with both flags set the order is currency at 15 and
                        // inventory site at 16. With only IS_InventorySite set, the site reply
                        // moves up to 15.
                        if (IS_Currency)
                        {
                            response = responseMsgSet.ResponseList.GetAt(16); //Response
                        }
                        else
                        {
                            response = responseMsgSet.ResponseList.GetAt(15); //Response
                        }
                        IInventorySiteRetList InventorySiteRetList = null; //Inventory Site Ret list
                        InventorySiteRetList = (IInventorySiteRetList)response.Detail;
                        if (InventorySiteRetList != null)
                        {
                            for (int intIndex = 0; intIndex <= InventorySiteRetList.Count - 1; intIndex++)
                            {
                                IInventorySiteRet objInventorySiteRet = null;
                                objInventorySiteRet = InventorySiteRetList.GetAt(intIndex);
                                if (objInventorySiteRet != null && objInventorySiteRet.Name != null)
                                {
                                    objOtherDataResponse = new QBDOtherDataResponse();
                                    objOtherDataResponse.Description = objInventorySiteRet.Name.GetValue();
                                    objOtherDataResponse.ListID = objInventorySiteRet.ListID.GetValue();
                                    objOtherDataResponse.Type = "INVENTORY_SITE";
                                    // Only sites with a parent site get that parent's full name in
                                    // CategoryType. Top-level sites leave it at its default.
                                    if (objInventorySiteRet.ParentSiteRef != null)
                                    {
                                        objOtherDataResponse.CategoryType = objInventorySiteRet.ParentSiteRef.FullName.GetValue();
                                    }
                                    QBDOtherDataResponseLst.Add(objOtherDataResponse);
                                    objOtherDataResponse = null;
                                }
                            }
                        }
                    }
                    //Added for getting multi currency status
                    objOtherDataResponse = new QBDOtherDataResponse();
                    // This last record has no Type, Description or ListID. It is found by Param,
                    // and ValueCode is "1" or "0" from the multi-currency preference.
                    objOtherDataResponse.Param = "IsMultiCurrencyEnable";
                    objOtherDataResponse.ValueCode = IsMultiCurrencyOn == true ? "1" : "0";
                    QBDOtherDataResponseLst.Add(objOtherDataResponse);

                    // The success shape is status "0", the word Success, and then the full record
                    // list.
                    AryList.Add("0");
                    AryList.Add("Success");
                    AryList.Add(QBDOtherDataResponseLst);
                }
                else
                {
                    // The failure shape is status "1" and the word Error, followed by
                    // connectionmsg when it is non-empty. Otherwise the third element is
                    // strErrorConnecttoQB.
                    AryList.Add("1");
                    AryList.Add("Error");
                    if (connectionmsg != "")
                    {
                        AryList.Add(connectionmsg);
                    }
                    else
                    {
                        AryList.Add(strErrorConnecttoQB);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions not swallowed by the per-item handlers are logged and passed to the
                // caller, so in that case nothing is returned.
                m_Logger.Exception(ex, true);
                throw ex;
            }
            finally
            {
                // Runs on success, on failure and when connecting returned null, so the session is
                // always handed to DisconnectFromQuickBooks before the method exits.
                DisconnectFromQuickBooks(sessionManager);
                sessionManager = null;
            }
            return AryList;
        }
        #endregion

        #region Post DATA To QBD
        /// <summary>
        /// Post Sales Order data To QBD
        /// </summary>
        /// <param name="objAccountingSoftwareDTO"></param>
        /// <param name="postdata"></param>
        /// <param name="p_ticket"></param>
        /// <param name="IsSuccess"></param>
        /// <returns></returns>
        public string PostDataToQuickBooks(AccountingSoftwareDTO objAccountingSoftwareDTO, string postdata, string p_ticket, out Boolean IsSuccess)
        {
            string strResult = string.Empty;
            string strResponse = string.Empty;
            // The out flag starts as false, so it is already set correctly if an exception occurs
            // before the call completes.
            IsSuccess = false;
            try
            {
                // The outgoing text is written out before the call, so it is recorded even when
                // the call then throws.
                WriteToFile("Request :" + postdata);
                // The ticket and the request text are passed unchanged to rp.ProcessRequest, and
                // its string result becomes the return value.
                strResult = rp.ProcessRequest(p_ticket, postdata);
                WriteToFile("Response :" + strResult);
                // Reached only when ProcessRequest returned without throwing. Any error text
                // inside the returned response is not inspected here.
                IsSuccess = true;
            }
            catch (Exception ex)
            {
                IsSuccess = false;
                // The inner exception's message is preferred when one exists, otherwise the outer
                // message is used. No exception leaves this method: the caller gets the message as
                // the return value, with IsSuccess false.
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    WriteToFile("Error :" + ex.InnerException.Message);
                    strResult = ex.InnerException.Message;
                }
                else
                {
                    strResult = ex.Message;
                    WriteToFile("Error  :" + ex.Message);
                }
            }
            return strResult;
        }
        #endregion
    }
}
