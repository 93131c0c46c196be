/*
 * Builds QuickBooks Desktop requests through the QBFC16 COM interop for sales order lines,
 * chart-of-accounts entries and journal entries, and turns QuickBooks responses into
 * ResponseStatusDTO results. CreateAccount and CreateJounralEntry each open a session with
 * ConnectToQuickBooks, work through every item of the request on that one session, and always
 * disconnect in a finally block. The lower-level methods (CreateAccountInQBD, SerachAccountInQBD,
 * SearchCustomerInQBD) expect a session that is already open and never close it. The two sales
 * order line helpers append lines to an ISalesOrderAdd built by their caller and record item
 * ListIDs in a dictionary the caller owns. Several catch blocks share the class fields
 * connectionmsg and strErrorConnecttoQB to report connection errors, and they clear connectionmsg
 * once it has been reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnifyDTO;
using UnifyDTO.Request;
using UnifyDTO.Response;

namespace UnifyAccounting
{
    internal partial class QBCommon : IAccounting
    {
        /// <summary>
        /// Appends one item-group line to the order being built and copies only the non-blank
        /// request fields onto it. A null reference or a blank string leaves that QBFC element
        /// unset, so QuickBooks applies its own default for it. Returns the appended group line to
        /// the caller. The method is static because it uses no instance state.
        /// </summary>
        private static Interop.QBFC16.ISalesOrderLineGroupAdd SalesOrderGroupLineItemAdd(Interop.QBFC16.ISalesOrderAdd ObjSaleorder, Dictionary<string, string> lstfailurelistid, UnifyDTO.Request.SalesOrderLineGroupAdds SalesOrderGroupadd)
        {
            // Each Append adds a new line slot at the end of the order, so lines reach QuickBooks
            // in the order these helpers are called. Reading SalesOrderLineGroupAdd selects the
            // group variant of that slot.
            var salesgrouplineadd = ObjSaleorder.ORSalesOrderLineAddList.Append().SalesOrderLineGroupAdd;
            if (SalesOrderGroupadd.ItemGroupRef != null)
            {
                // FullName and ListID are checked separately, so when both are supplied both are
                // written into the same reference.
                if (!string.IsNullOrWhiteSpace(SalesOrderGroupadd.ItemGroupRef.FullName))
                {
                    salesgrouplineadd.ItemGroupRef.FullName.SetValue(SalesOrderGroupadd.ItemGroupRef.FullName);
                }
                if (!string.IsNullOrWhiteSpace(SalesOrderGroupadd.ItemGroupRef.ListID))
                {
                    salesgrouplineadd.ItemGroupRef.ListID.SetValue(SalesOrderGroupadd.ItemGroupRef.ListID);
                    // Records the item ListID under the tag "ITEM" in the caller's dictionary. The
                    // ContainsKey check matters because Dictionary.Add throws on a duplicate key.
                    // With it, an item used on several lines is stored once: two lines with the
                    // same ListID leave one entry.
                    if (!lstfailurelistid.ContainsKey(SalesOrderGroupadd.ItemGroupRef.ListID))
                    {
                        lstfailurelistid.Add(SalesOrderGroupadd.ItemGroupRef.ListID, "ITEM");
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(SalesOrderGroupadd.Quantity))
            {
                salesgrouplineadd.Quantity.SetValue(UtilityFunctions.ToDouble((object)SalesOrderGroupadd.Quantity));
            }
            if (!string.IsNullOrWhiteSpace(SalesOrderGroupadd.UnitOfMeasure))
            {
                salesgrouplineadd.UnitOfMeasure.SetValue(SalesOrderGroupadd.UnitOfMeasure);
            }

            // The site and site-location references follow the same rule as the item reference: a
            // null reference or a blank part sets nothing.
            if (SalesOrderGroupadd.InventorySiteRef != null)
            {
                if (!string.IsNullOrWhiteSpace(SalesOrderGroupadd.InventorySiteRef.FullName))
                {
                    salesgrouplineadd.InventorySiteRef.FullName.SetValue(SalesOrderGroupadd.InventorySiteRef.FullName);
                }
                if (!string.IsNullOrWhiteSpace(SalesOrderGroupadd.InventorySiteRef.ListID))
                {
                    salesgrouplineadd.InventorySiteRef.ListID.SetValue(SalesOrderGroupadd.InventorySiteRef.ListID);
                }
            }

            if (SalesOrderGroupadd.InventorySiteLocationRef != null)
            {
                if (!string.IsNullOrWhiteSpace(SalesOrderGroupadd.InventorySiteLocationRef.FullName))
                {
                    salesgrouplineadd.InventorySiteLocationRef.FullName.SetValue(SalesOrderGroupadd.InventorySiteLocationRef.FullName);
                }
                if (!string.IsNullOrWhiteSpace(SalesOrderGroupadd.InventorySiteLocationRef.ListID))
                {
                    salesgrouplineadd.InventorySiteLocationRef.ListID.SetValue(SalesOrderGroupadd.InventorySiteLocationRef.ListID);
                }
            }

            // Each DataExts entry becomes its own DataExt element on this line, with its name and
            // value copied as given and its owner set to "0". A null or empty list adds no
            // elements.
            if (SalesOrderGroupadd.DataExt != null && SalesOrderGroupadd.DataExt.Count > 0)
            {
                foreach (DataExts objDataExt in SalesOrderGroupadd.DataExt)
                {
                    Interop.QBFC16.IDataExt dataext = salesgrouplineadd.DataExtList.Append();
                    dataext.DataExtName.SetValue(objDataExt.DataExtName);
                    dataext.DataExtValue.SetValue(objDataExt.DataExtValue);
                    dataext.OwnerID.SetValue("0");
                }
            }
            return salesgrouplineadd;
        }

        /// <summary>
        /// Appends a regular item line to the order and fills it the same way as the group helper,
        /// copying only non-blank values. It also handles description, price level, class, amount,
        /// serial or lot number, sales tax code and the two Other fields. Returns the appended
        /// line.
        /// </summary>
        private Interop.QBFC16.ISalesOrderLineAdd SalesOrderLineItemAdd(Interop.QBFC16.ISalesOrderAdd ObjSaleorder, Dictionary<string, string> lstfailurelistid, UnifyDTO.Request.SalesOrderLineAdds salesorderadd)
        {
            // This uses the same kind of appended slot as group lines but selects the
            // SalesOrderLineAdd variant, so each slot holds one kind of line.
            var salesorderlineadd = ObjSaleorder.ORSalesOrderLineAddList.Append().SalesOrderLineAdd;
            if (salesorderadd.ItemRef != null)
            {

                if (!string.IsNullOrWhiteSpace(salesorderadd.ItemRef.FullName))
                {
                    salesorderlineadd.ItemRef.FullName.SetValue(salesorderadd.ItemRef.FullName);
                }
                if (!string.IsNullOrWhiteSpace(salesorderadd.ItemRef.ListID))
                {
                    salesorderlineadd.ItemRef.ListID.SetValue(salesorderadd.ItemRef.ListID);
                    // Item ListIDs are recorded once per ListID, as for group lines. Both helpers
                    // receive the caller's dictionary, so a ListID already seen on either kind of
                    // line is not added again.
                    if (!lstfailurelistid.ContainsKey(salesorderadd.ItemRef.ListID))
                    {
                        lstfailurelistid.Add(salesorderadd.ItemRef.ListID, "ITEM");
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(salesorderadd.Desc))
            {
                // The description is passed through Left with a limit of 4095 before it is set.
                salesorderlineadd.Desc.SetValue(Left(salesorderadd.Desc, 4095));
            }

            if (!string.IsNullOrWhiteSpace(salesorderadd.Quantity))
            {
                salesorderlineadd.Quantity.SetValue(UtilityFunctions.ToDouble((object)salesorderadd.Quantity));
            }
            if (!string.IsNullOrWhiteSpace(salesorderadd.UnitOfMeasure))
            {
                salesorderlineadd.UnitOfMeasure.SetValue(salesorderadd.UnitOfMeasure);
            }

            // The price level sits under ORRatePriceLevel, the rate-or-price-level choice of the
            // line, so setting it selects the price-level branch of that choice.
            if (salesorderadd.PriceLevelRef != null)
            {
                if (!string.IsNullOrWhiteSpace(salesorderadd.PriceLevelRef.FullName))
                {
                    salesorderlineadd.ORRatePriceLevel.PriceLevelRef.FullName.SetValue(salesorderadd.PriceLevelRef.FullName);
                }
                if (!string.IsNullOrWhiteSpace(salesorderadd.PriceLevelRef.ListID))
                {
                    salesorderlineadd.ORRatePriceLevel.PriceLevelRef.ListID.SetValue(salesorderadd.PriceLevelRef.ListID);
                }
            }

            if (salesorderadd.ClassRef != null)
            {
                if (!string.IsNullOrWhiteSpace(salesorderadd.ClassRef.FullName))
                {
                    salesorderlineadd.ClassRef.FullName.SetValue(salesorderadd.ClassRef.FullName);
                }
                if (!string.IsNullOrWhiteSpace(salesorderadd.ClassRef.ListID))
                {
                    salesorderlineadd.ClassRef.ListID.SetValue(salesorderadd.ClassRef.ListID);
                }
            }

            if (!string.IsNullOrWhiteSpace(salesorderadd.Amount))
            {
                salesorderlineadd.Amount.SetValue(UtilityFunctions.ToDouble((object)salesorderadd.Amount));
            }

            if (salesorderadd.InventorySiteRef != null)
            {
                if (!string.IsNullOrWhiteSpace(salesorderadd.InventorySiteRef.FullName))
                {
                    salesorderlineadd.InventorySiteRef.FullName.SetValue(salesorderadd.InventorySiteRef.FullName);
                }
                if (!string.IsNullOrWhiteSpace(salesorderadd.InventorySiteRef.ListID))
                {
                    salesorderlineadd.InventorySiteRef.ListID.SetValue(salesorderadd.InventorySiteRef.ListID);
                }
            }

            if (salesorderadd.InventorySiteLocationRef != null)
            {
                if (!string.IsNullOrWhiteSpace(salesorderadd.InventorySiteLocationRef.FullName))
                {
                    salesorderlineadd.InventorySiteLocationRef.FullName.SetValue(salesorderadd.InventorySiteLocationRef.FullName);
                }
                if (!string.IsNullOrWhiteSpace(salesorderadd.InventorySiteLocationRef.ListID))
                {
                    salesorderlineadd.InventorySiteLocationRef.ListID.SetValue(salesorderadd.InventorySiteLocationRef.ListID);
                }
            }

            // Serial number and lot number share the ORSerialLotNumber choice element. When both
            // are non-blank, both setters are called on it in this order.
            if (!string.IsNullOrWhiteSpace(salesorderadd.SerialNumber))
            {
                salesorderlineadd.ORSerialLotNumber.SerialNumber.SetValue(salesorderadd.SerialNumber);
            }
            if (!string.IsNullOrWhiteSpace(salesorderadd.LotNumber))
            {
                salesorderlineadd.ORSerialLotNumber.LotNumber.SetValue(salesorderadd.LotNumber);
            }

            if (salesorderadd.SalesTaxCodeRef != null)
            {
                if (!string.IsNullOrWhiteSpace(salesorderadd.SalesTaxCodeRef.FullName))
                {
                    salesorderlineadd.SalesTaxCodeRef.FullName.SetValue(salesorderadd.SalesTaxCodeRef.FullName);
                }
                if (!string.IsNullOrWhiteSpace(salesorderadd.SalesTaxCodeRef.ListID))
                {
                    salesorderlineadd.SalesTaxCodeRef.ListID.SetValue(salesorderadd.SalesTaxCodeRef.ListID);
                }
            }

            // Other1 and Other2 are each passed through Left with a limit of 29 before they are
            // set.
            if (!string.IsNullOrWhiteSpace(salesorderadd.Other1))
            {
                salesorderlineadd.Other1.SetValue(Left(salesorderadd.Other1, 29));
            }
            if (!string.IsNullOrWhiteSpace(salesorderadd.Other2))
            {
                salesorderlineadd.Other2.SetValue(Left(salesorderadd.Other2, 29));
            }

            if (salesorderadd.DataExt != null && salesorderadd.DataExt.Count > 0)
            {
                foreach (DataExts objDataExt in salesorderadd.DataExt)
                {
                    Interop.QBFC16.IDataExt dataext = salesorderlineadd.DataExtList.Append();
                    dataext.DataExtName.SetValue(objDataExt.DataExtName);
                    dataext.DataExtValue.SetValue(objDataExt.DataExtValue);
                    dataext.OwnerID.SetValue("0");
                }
            }

            return salesorderlineadd;
        }

          /// <summary>
          /// Sends a single AccountAdd request on an open session and maps the first response into
          /// a ResponseStatusDTO. It neither opens nor closes the session. On success, Data holds
          /// the result of ParseQBDAccountResponse; on failure it holds an empty
          /// QBDOtherDataResponse. A null session, or a reply with no responses, returns the DTO as
          /// it was constructed.
          /// </summary>
          public UnifyDTO.Common.ResponseStatusDTO CreateAccountInQBD(Interop.QBFC16.QBSessionManager qbSessionManager, UnifyDTO.Request.AccountAddRq objAccountAddRq, UnifyDTO.AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            UnifyDTO.Common.ResponseStatusDTO objResponseStatus = new UnifyDTO.Common.ResponseStatusDTO();
            StringBuilder sbResponseMessage = new StringBuilder();
            QBDOtherDataResponse objResponse = new QBDOtherDataResponse();
            try
            {
                if (qbSessionManager != null)
                {
                    // The request set is built for the caller's BaseVersion, and the new account's
                    // name comes from AccountRef.FullName.
                    Interop.QBFC16.IMsgSetRequest requestMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                    Interop.QBFC16.IMsgSetResponse responseMsgSet = null;
                    Interop.QBFC16.IResponse response = null;
                    // When objAccountAddRq is null, nothing is appended and the set is still sent
                    // below.
                    if (objAccountAddRq != null)
                    {
                        Interop.QBFC16.IAccountAdd accountAddRq = requestMsgSet.AppendAccountAddRq();
                        accountAddRq.Name.SetValue(objAccountAddRq.AccountRef.FullName);

                        // The type string must map through GetAccountTypeByName. An unmapped type
                        // returns Failure here, before DoRequests runs, so nothing is sent to
                        // QuickBooks.
                        var accountType = GetAccountTypeByName(objAccountAddRq.AccountType);
                        if(accountType != null)
                        {
                            accountAddRq.AccountType.SetValue(accountType.Value);
                        } else
                        {
                            objResponseStatus.StatusCode = (int)UnifyUtility.Enums.StatusCode.Failure;
                            objResponseStatus.Message = "Currently we are not supporting this Account type creation in UDE.";
                            objResponseStatus.Data = objResponse;
                            return objResponseStatus;
                        }
                    }
                    responseMsgSet = qbSessionManager.DoRequests(requestMsgSet);
                    if (responseMsgSet != null)
                    {
                        if (responseMsgSet.ResponseList.Count > 0)
                        {
                            response = responseMsgSet.ResponseList.GetAt(0);
                            // QuickBooks reports success with status code zero. Only then, and
                            // only with a Detail present, is Detail cast to IAccountRet. A nonzero
                            // code goes to the else branch and carries QuickBooks' own
                            // StatusMessage.
                            if (response.StatusCode == 0 && response.Detail != null)
                            {
                                Interop.QBFC16.IAccountRet account = (Interop.QBFC16.IAccountRet)response.Detail;
                                objResponseStatus.StatusCode = (int)UnifyUtility.Enums.StatusCode.Success;
                                objResponseStatus.Message = response.StatusMessage;
                                objResponseStatus.Data = ParseQBDAccountResponse(account);
                            }
                            else
                            {
                                objResponseStatus.StatusCode = Convert.ToInt32(UnifyUtility.Enums.StatusCode.Failure);
                                objResponseStatus.Message = response.StatusMessage;
                                objResponseStatus.Data = objResponse;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // connectionmsg is class-level state holding a connection error. It is reported
                // once and then reset to an empty string so later calls do not repeat it. When it
                // is empty, the generic connect message followed by the exception text is used
                // instead.
                if (connectionmsg != "")
                {
                    sbResponseMessage.Append("Error :" + connectionmsg);
                    connectionmsg = "";
                }
                else
                {
                    sbResponseMessage.Append(strErrorConnecttoQB);
                    sbResponseMessage.Append(ex.Message);
                }
                objResponseStatus.StatusCode = Convert.ToInt32(UnifyUtility.Enums.StatusCode.Failure);
                objResponseStatus.Message = sbResponseMessage.ToString();
                objResponseStatus.Data = objResponse;
            }
            return objResponseStatus;
        }

        /// <summary>
        /// Maps an account type name to the QBFC account-type enum by upper-casing it and matching
        /// one of sixteen fixed names, so the match ignores case: "bank" and "Bank" both become
        /// "BANK" and give atBank. Names must have no spaces, so "Accounts Payable" matches
        /// nothing. Unmatched or null input returns null, which CreateAccountInQBD reports as an
        /// unsupported type.
        /// </summary>
        private Interop.QBFC16.ENAccountType? GetAccountTypeByName(string accountType)
        {
            // The null-conditional operator sends a null name to the default branch instead of
            // throwing.
            switch (accountType?.ToUpper())
            {
                case "ACCOUNTSPAYABLE":
                    return Interop.QBFC16.ENAccountType.atAccountsPayable;

                case "ACCOUNTSRECEIVABLE":
                    return Interop.QBFC16.ENAccountType.atAccountsReceivable;

                case "BANK":
                    return Interop.QBFC16.ENAccountType.atBank;

                case "COSTOFGOODSSOLD":
                    return Interop.QBFC16.ENAccountType.atCostOfGoodsSold;

                case "CREDITCARD":
                    return Interop.QBFC16.ENAccountType.atCreditCard;

                case "EQUITY":
                    return Interop.QBFC16.ENAccountType.atEquity;

                case "EXPENSE":
                    return Interop.QBFC16.ENAccountType.atExpense;

                case "FIXEDASSET":
                    return Interop.QBFC16.ENAccountType.atFixedAsset;

                case "INCOME":
                    return Interop.QBFC16.ENAccountType.atIncome;

                case "LONGTERMLIABILITY":
                    return Interop.QBFC16.ENAccountType.atLongTermLiability;

                case "NONPOSTING":
                    return Interop.QBFC16.ENAccountType.atNonPosting;

                case "OTHERASSET":
                    return Interop.QBFC16.ENAccountType.atOtherAsset;

                case "OTHERCURRENTASSET":
                    return Interop.QBFC16.ENAccountType.atOtherCurrentAsset;

                case "OTHERCURRENTLIABILITY":
                    return Interop.QBFC16.ENAccountType.atOtherCurrentLiability;

                case "OTHEREXPENSE":
                    return Interop.QBFC16.ENAccountType.atOtherExpense;

                case "OTHERINCOME":
                    return Interop.QBFC16.ENAccountType.atOtherIncome;

                default: return null;
            }
        }

        /// <summary>
        /// Looks up an account by full name on an open session and checks that its type matches the
        /// requested one. The result is Success when the types match, DetailMismatch when an
        /// account with that name exists under another type, and Failure when there is no Detail or
        /// the response is of another kind. An empty result list leaves the DTO as it was
        /// constructed.
        /// </summary>
        public UnifyDTO.Common.ResponseStatusDTO SerachAccountInQBD(Interop.QBFC16.QBSessionManager qbSessionManager, UnifyDTO.Request.AccountAddRq objAccountAddRq, UnifyDTO.AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            UnifyDTO.Common.ResponseStatusDTO objResponseStatus = new UnifyDTO.Common.ResponseStatusDTO();
            StringBuilder sbResponseMessage = new StringBuilder();
            QBDOtherDataResponse objResponse = new QBDOtherDataResponse();

            try
            {
                if (qbSessionManager != null)
                {
                    // A request set is obtained and cleared, then replaced by a newly obtained
                    // set. The second set is the one filled and sent.
                    Interop.QBFC16.IMsgSetRequest requestMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                    Interop.QBFC16.IMsgSetResponse responseMsgSet = null;
                    Interop.QBFC16.IResponse response = null;
                    requestMsgSet.ClearRequests();

                    requestMsgSet = GetLatestMessageSetRequestInterface(qbSessionManager, objAccountingSoftwareDTO.BaseVersion);
                    // roeContinue lets QuickBooks keep processing after an error and report that
                    // error in the failing request's own response.
                    requestMsgSet.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;

                    Interop.QBFC16.IAccountQuery objAccountQueryRq = requestMsgSet.AppendAccountQueryRq();
                    // Without an AccountRef the query carries no name filter.
                    if (objAccountAddRq != null && objAccountAddRq.AccountRef != null)
                    {
                        objAccountQueryRq.ORAccountListQuery.FullNameList.Add(objAccountAddRq.AccountRef.FullName);
                    }

                    responseMsgSet = qbSessionManager.DoRequests(requestMsgSet);
                    if (responseMsgSet != null)
                    {
                        if (responseMsgSet.ResponseList != null && responseMsgSet.ResponseList.Count > 0)
                        {
                            response = responseMsgSet.ResponseList.GetAt(0);
                            // Both Detail and the response type are checked before the cast to
                            // IAccountRetList, so a response of another kind goes to Failure
                            // rather than an invalid cast.
                            if (response.Detail != null && response.Type.GetValue() == (short)Interop.QBFC16.ENResponseType.rtAccountQueryRs)
                            {
                                Interop.QBFC16.IAccountRetList accountRetList = (Interop.QBFC16.IAccountRetList)response.Detail;
                                if (accountRetList != null && accountRetList.Count > 0)
                                {
                                    Interop.QBFC16.IAccountRet account = accountRetList.GetAt(0);
                                    if (account != null)
                                    {
                                        // Data is filled before the type comparison, so the parsed
                                        // account is returned whether or not the types match.
                                        objResponseStatus.Data = ParseQBDAccountResponse(account);

                                        // The comparison ignores case and compares the requested
                                        // type string with the string form that GetAsString gives
                                        // for the found account's type enum.
                                        if (objAccountAddRq.AccountType.ToUpper() == account.AccountType.GetAsString().ToUpper())
                                        {
                                            objResponseStatus.StatusCode = (int)UnifyUtility.Enums.StatusCode.Success;
                                            objResponseStatus.Message = "Success";
                                        }
                                        else
                                        {
                                            // The parsed data is read back so the mismatch message
                                            // can be built from its Description, CurrencyType and
                                            // Param fields.
                                            objResponse = (QBDOtherDataResponse)objResponseStatus.Data;
                                            objResponseStatus.StatusCode = (int)UnifyUtility.Enums.StatusCode.DetailMismatch;
                                            objResponseStatus.Message = $"{objResponse.Description} already exists in accounting with {objResponse.CurrencyType} Currency and {objResponse.Param} type.";
                                        }
                                    }
                                }
                            }
                            else
                            {
                                objResponseStatus.StatusCode = Convert.ToInt32(UnifyUtility.Enums.StatusCode.Failure);
                                objResponseStatus.Message = response.StatusMessage;
                                objResponseStatus.Data = objResponse;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (connectionmsg != "")
                {
                    sbResponseMessage.Append("Error :" + connectionmsg);
                    connectionmsg = "";
                }
                else
                {
                    sbResponseMessage.Append(strErrorConnecttoQB);
                    sbResponseMessage.Append(ex.Message);
                }
                objResponseStatus.StatusCode = Convert.ToInt32(UnifyUtility.Enums.StatusCode.Failure);
                objResponseStatus.Message = sbResponseMessage.ToString();
                objResponseStatus.Data = objResponse;
            }
            return objResponseStatus;
        }

        /// <summary>
        /// Des           :   Create Account in qbd accouting application 
        /// </summary>
        /// <param name="request"> </param>
        /// <param name="objAccountingSoftwareDTO"> </param>
        /// <returns></returns>
        public override UnifyDTO.Common.ResponseStatusDTO CreateAccount(UnifyDTO.Request.QBDPostRequest request, UnifyDTO.AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            // The session is declared outside the try so the finally block can disconnect it on
            // every path.
            Interop.QBFC16.QBSessionManager sessionManager = null;
            UnifyDTO.Common.ResponseStatusDTO objResponseStatus = new UnifyDTO.Common.ResponseStatusDTO();
            List<UnifyDTO.Response.QBDOtherDataResponse> lstAccount = new List<UnifyDTO.Response.QBDOtherDataResponse>();

            try
            {
                //Connecting to QBD Accounting
                sessionManager = ConnectToQuickBooks(objAccountingSoftwareDTO);
                // Work happens only when a session opened and the request has at least one
                // transaction account. Otherwise the DTO stays as constructed, and the finally
                // block still disconnects any session that opened.
                if (sessionManager != null && request != null && request.TransactionAccounts != null && request.TransactionAccounts.Count > 0)
                {
                    //Now getting list of account whose ListID is empty
                    List<UnifyDTO.Request.AccountAddRq> lstAccountToCreateInQBD = request.TransactionAccounts.Where(objaccount => string.IsNullOrWhiteSpace(objaccount.AccountRef.ListID)).ToList();
                    //Each account to crate in qbd
                    foreach (UnifyDTO.Request.AccountAddRq objAccount in lstAccountToCreateInQBD)
                    {
                        // Only accounts with a blank ListID were selected above, and each goes
                        // through SearchAndCreateAccountInQBD on the same session. A status other
                        // than Failure has its Data cast to QBDOtherDataResponse and collected;
                        // Failures are only logged. The overall result is Success even when some
                        // accounts fail: three accounts with one failure give Success with two
                        // items in Data.
                        UnifyDTO.Common.ResponseStatusDTO objCreateAccountRsp = SearchAndCreateAccountInQBD(sessionManager, objAccount, objAccountingSoftwareDTO);
                        if (objCreateAccountRsp != null)
                        {
                            if (objCreateAccountRsp.StatusCode != (int)UnifyUtility.Enums.StatusCode.Failure)
                            {
                                lstAccount.Add((UnifyDTO.Response.QBDOtherDataResponse)objCreateAccountRsp.Data);
                            }
                            else
                            {
                                m_Logger.Error($"Unable to create account. {objCreateAccountRsp.Message}");
                            }
                        }
                    }
                    objResponseStatus.StatusCode = (int)UnifyUtility.Enums.StatusCode.Success;
                    objResponseStatus.Message = "Success";
                    objResponseStatus.Data = lstAccount;
                }
            }
            catch (Exception)
            {
                // An exception anywhere in the loop makes the whole call a Failure, but it still
                // returns the accounts collected before the exception.
                objResponseStatus.StatusCode = (int)UnifyUtility.Enums.StatusCode.Failure;
                if (connectionmsg != "")
                {
                    objResponseStatus.Message = "Error :" + connectionmsg;
                    connectionmsg = "";
                }
                else
                {
                    objResponseStatus.Message = strErrorConnecttoQB;
                }

                objResponseStatus.Data = lstAccount;
            }
            finally
            {
                //Disconnect from qdb
                if (sessionManager != null)
                {
                    // Disconnecting in finally closes the session after success, an early exit or
                    // an exception alike.
                    DisconnectFromQuickBooks(sessionManager);
                }
            }

            return objResponseStatus;
        }

        /// <summary>
        /// Des           :   Create Jounral Entry in qbd accouting application for Amazon
        /// </summary>
        /// <param name="request"> </param>
        /// <param name="objAccountingSoftwareDTO"> </param>
        /// <returns></returns>
        public override UnifyDTO.Common.ResponseStatusDTO CreateJounralEntry(UnifyDTO.Request.QBDPostRequest request, UnifyDTO.AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            // Declared outside the try so the finally block can disconnect whatever session
            // ConnectToQuickBooks returned.
            Interop.QBFC16.QBSessionManager sessionManager = null;
            UnifyDTO.Common.ResponseStatusDTO objResponseStatus = new UnifyDTO.Common.ResponseStatusDTO();
            List<UnifyDTO.Response.QBDOrderTransactionResponse> lstOrders = null;
            StringBuilder sbResponseMessage = new StringBuilder("");
            UnifyDTO.Response.QBDOrderTransactionResponse objOrder = null;

            try
            {
                //Connecting to QBD Accounting
                sessionManager = ConnectToQuickBooks(objAccountingSoftwareDTO);
                // lstOrders is created only when there are entries to process. With no entries,
                // the call still reports Success but Data is null.
                if (sessionManager != null && request != null && request.TransactionToCreateJounral != null && request.TransactionToCreateJounral.Count > 0)
                {
                    lstOrders = new List<UnifyDTO.Response.QBDOrderTransactionResponse>();

                    foreach (UnifyDTO.Request.JournalEntryAdd objJournalEntryAdd in request.TransactionToCreateJounral)
                    {
                        // Each entry has its own try, so an entry that throws is recorded with
                        // IsSynced false and the loop continues with the next entry.
                        try
                        {
                            // The same StringBuilder is reused for every entry, so it is cleared
                            // first. Without this, earlier entries' messages would run into this
                            // entry's text.
                            sbResponseMessage.Clear();
                            objOrder = new UnifyDTO.Response.QBDOrderTransactionResponse();
                            objOrder.CreatedCustomerList = new List<UnifyDTO.Response.QBDCustomerResponse>();
                            // Identifying fields are filled before validation, so every result,
                            // failed or not, can be matched back to its journal entry.
                            objOrder.OrderID = objJournalEntryAdd.JournalEntryId;
                            objOrder.IsPostedByAutomation = request.IsPostedByAutomation;
                            objOrder.QBDTransactionType = "JOURNAL ENTRY TRANSACTION";
                            objOrder.OrderSyncType = "Create Journal";

                            //Validate Create Journal
                            UnifyDTO.Common.ResponseStatusDTO objStatusTransactionDTO = ValidateJournalRequest(objJournalEntryAdd, sessionManager, objAccountingSoftwareDTO, objOrder);

                            //Process for Creating journal if valid
                            if (objStatusTransactionDTO != null && objStatusTransactionDTO.StatusCode == (int)UnifyUtility.Enums.StatusCode.Success)
                            {
                                // The validation message is written first, so a successful entry's
                                // message is the validation text followed by the creation text.
                                sbResponseMessage.Append(objStatusTransactionDTO.Message);

                                //Create Request
                                Interop.QBFC16.IMsgSetRequest requestMsgSet = GetLatestMessageSetRequestInterface(sessionManager, objAccountingSoftwareDTO.BaseVersion);
                                Interop.QBFC16.IMsgSetResponse responseMsgSet = null;
                                Interop.QBFC16.IResponse response = null;
                                // The set obtained above is cleared and then replaced by a newly
                                // obtained set. The second set is the one that gets built and
                                // sent.
                                requestMsgSet.ClearRequests();

                                requestMsgSet = GetLatestMessageSetRequestInterface(sessionManager, objAccountingSoftwareDTO.BaseVersion);
                                requestMsgSet.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;

                                // BuildJournalEntryAddRq appends exactly one JournalEntryAdd to
                                // this set, so response 0 is the reply to that request.
                                BuildJournalEntryAddRq(requestMsgSet, objJournalEntryAdd);

                                //DoRequest
                                responseMsgSet = sessionManager.DoRequests(requestMsgSet);
                                if (responseMsgSet != null)
                                {
                                    if (responseMsgSet.ResponseList != null && responseMsgSet.ResponseList.Count > 0)
                                    {
                                        response = responseMsgSet.ResponseList.GetAt(0);
                                        // The status code is compared with
                                        // UnifyUtility.Enums.StatusCode.Success, so this works only while that
                                        // member equals QuickBooks' success code of zero.
                                        if (response.Detail != null && response.StatusCode == (int)UnifyUtility.Enums.StatusCode.Success)
                                        {
                                            Interop.QBFC16.IJournalEntryRet journalEntryRet = (Interop.QBFC16.IJournalEntryRet)response.Detail;

                                            // The new entry's TxnID is kept as returned, and its
                                            // TxnNumber is turned into a string for both the
                                            // result and the message.
                                            objOrder.QBDTransactioID = journalEntryRet.TxnID.GetValue();
                                            objOrder.QBDTransactionNumber = journalEntryRet.TxnNumber.GetValue().ToString();
                                            sbResponseMessage.Append($"Journal Entry {objOrder.QBDTransactionNumber} created successfully in QuickBooks.");
                                            objOrder.QBDTransactionMessage = sbResponseMessage.ToString();
                                            objOrder.IsSynced = true;
                                        }
                                        else
                                        {
                                            // QuickBooks' StatusMessage is appended after the
                                            // validation text, so the result shows both.
                                            objOrder.IsSynced = false;
                                            sbResponseMessage.Append("Error While Creating Journal in QuickBooks.");
                                            sbResponseMessage.Append(response.StatusMessage);
                                            objOrder.QBDTransactionMessage = sbResponseMessage.ToString();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // When validation fails, nothing is sent to QuickBooks for this
                                // entry and the validation message becomes the result message.
                                objOrder.IsSynced = false;
                                sbResponseMessage.Append(objStatusTransactionDTO.Message);
                                objOrder.QBDTransactionMessage = sbResponseMessage.ToString();
                            }
                            //Add Response
                            lstOrders.Add(objOrder);
                        }
                        catch (Exception ex)
                        {
                            // objOrder was created at the start of this iteration's try, so the
                            // exception text is appended to whatever message this entry had built
                            // so far.
                            objOrder.IsSynced = false;
                            sbResponseMessage.Append(ex.Message);
                            objOrder.QBDTransactionMessage = sbResponseMessage.ToString();

                            lstOrders.Add(objOrder);
                        }
                    }
                }
                // The overall status is Success once the loop finishes, whatever happened to
                // individual entries. Each entry reports its own outcome through IsSynced and
                // QBDTransactionMessage.
                objResponseStatus.StatusCode = (int)UnifyUtility.Enums.StatusCode.Success;
                objResponseStatus.Message = "Request SuccessFully Completed.";
                objResponseStatus.Data = lstOrders;
            }
            catch (Exception)
            {
                // Only exceptions outside the per-entry handler reach this block, such as one
                // thrown by ConnectToQuickBooks.
                objResponseStatus.StatusCode = (int)UnifyUtility.Enums.StatusCode.Failure;
                if (connectionmsg != "")
                {
                    objResponseStatus.Message = "Error :" + connectionmsg;
                    connectionmsg = "";
                }
                else
                {
                    objResponseStatus.Message = strErrorConnecttoQB;
                }

                objResponseStatus.Data = lstOrders;
            }
            finally
            {
                //Disconnect from qdb
                if (sessionManager != null)
                {
                    DisconnectFromQuickBooks(sessionManager);
                }
            }

            return objResponseStatus;
        }

        /// <summary>
        /// Des           :   Build Journal Entry Add Request
        /// </summary>
        /// <param name="requestMsgSet"> </param>
        /// <param name="objJournalEntryAdd"> </param>
        /// <returns></returns>        
        private void BuildJournalEntryAddRq(Interop.QBFC16.IMsgSetRequest requestMsgSet, UnifyDTO.Request.JournalEntryAdd objJournalEntryAdd)
        {
            // Appends one JournalEntryAdd request to the given set and fills its header and lines.
            // The catch rethrows, so failures surface in the caller's per-entry handler.
            try
            {
                // The request is appended before the null check, so a null objJournalEntryAdd
                // still leaves an empty JournalEntryAdd in the set.
                Interop.QBFC16.IJournalEntryAdd JournalEntryAddRq = requestMsgSet.AppendJournalEntryAddRq();
                if (objJournalEntryAdd != null)
                {
                    // The customer ListID is resolved once and passed to every line, where each
                    // helper uses it as that line's entity.
                    string CustomerListId = "";

                    if (objJournalEntryAdd.CustomerRef != null && !string.IsNullOrWhiteSpace(objJournalEntryAdd.CustomerRef.ListID))
                    {
                        CustomerListId = objJournalEntryAdd.CustomerRef.ListID;
                    }

                    // TxnDate is always set. A value Convert.ToDateTime cannot convert throws here
                    // and is recorded by the caller's per-entry catch.
                    JournalEntryAddRq.TxnDate.SetValue(Convert.ToDateTime(objJournalEntryAdd.TxnDate));
                    if (!string.IsNullOrWhiteSpace(objJournalEntryAdd.RefNumber))
                    {
                        JournalEntryAddRq.RefNumber.SetValue(objJournalEntryAdd.RefNumber);
                    }
                    // IsAdjustment is sent only when it is true; false leaves the element unset.
                    if (objJournalEntryAdd.IsAdjustment)
                    {
                        JournalEntryAddRq.IsAdjustment.SetValue(objJournalEntryAdd.IsAdjustment);
                    }
                    if (objJournalEntryAdd.LineItemList != null && objJournalEntryAdd.LineItemList.Count > 0)
                    {
                        // Lines are appended in list order, and IsDebitNote decides debit or
                        // credit. For example, a debit line of 100 followed by a credit line of
                        // 100 produces one debit element and then one credit element.
                        objJournalEntryAdd.LineItemList.ForEach((line) =>
                        {
                            if (line.IsDebitNote)
                            {
                                Interop.QBFC16.IJournalDebitLine JournalDebitLine = JournalEntryAddRq.ORJournalLineList.Append().JournalDebitLine;
                                CreateDebitEntryInRequest(JournalDebitLine, line, CustomerListId);
                            }
                            else
                            {
                                Interop.QBFC16.IJournalCreditLine JournalCreditLine = JournalEntryAddRq.ORJournalLineList.Append().JournalCreditLine;
                                CreateCreditEntryInRequest(JournalCreditLine, line, CustomerListId);
                            }
                        });
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Des           :   Create Journal Credit Entry in Request
        /// </summary>
        /// <param name="JournalCreditLine"> </param>
        /// <param name="line"> </param>
        /// <param name="CustomerListId"> </param>
        void CreateCreditEntryInRequest(Interop.QBFC16.IJournalCreditLine JournalCreditLine, UnifyDTO.Request.JournalLineItem line, string CustomerListId)
        {
            // Fills one credit line. TxnLineID is copied only when it is non-blank.
            if (!string.IsNullOrWhiteSpace(line.TxnLineID))
            {
                JournalCreditLine.TxnLineID.SetValue(line.TxnLineID);
            }

            // The account is set only by ListID; no FullName is sent for it, so a line without a
            // ListID goes out with no account reference.
            if (line.AccountDetail != null && line.AccountDetail.AccountRef != null && !string.IsNullOrWhiteSpace(line.AccountDetail.AccountRef.ListID))
            {
                JournalCreditLine.AccountRef.ListID.SetValue(line.AccountDetail.AccountRef.ListID);
            }

            // Amount and Memo are always set, and a blank or null memo is sent as an empty string.
            JournalCreditLine.Amount.SetValue(line.Amount);
            JournalCreditLine.Memo.SetValue((string.IsNullOrWhiteSpace(line.Memo) ? "" : line.Memo));

            // The entity is set only when the entry has a customer ListID, and then every line of
            // the entry carries the same customer.
            if (!string.IsNullOrWhiteSpace(CustomerListId))
            {
                JournalCreditLine.EntityRef.ListID.SetValue((string.IsNullOrWhiteSpace(CustomerListId) ? "" : CustomerListId));
            }

            // The class is likewise referenced only by ListID.
            if (line.ClassRef != null && !string.IsNullOrWhiteSpace(line.ClassRef.ListID))
            {
                JournalCreditLine.ClassRef.ListID.SetValue(line.ClassRef.ListID);
            }
        }

        /// <summary>
        /// Des           :   Create Journal Debit Entry in Request
        /// </summary>
        /// <param name="JournalDebitLine"> </param>
        /// <param name="line"> </param>
        /// <param name="CustomerListId"> </param>
        void CreateDebitEntryInRequest(Interop.QBFC16.IJournalDebitLine JournalDebitLine, UnifyDTO.Request.JournalLineItem line, string CustomerListId)
        {
            // Fills one debit line, matching the credit helper field for field; the only
            // difference is the QBFC line interface it writes to.
            if (!string.IsNullOrWhiteSpace(line.TxnLineID))
            {
                JournalDebitLine.TxnLineID.SetValue(line.TxnLineID);
            }

            // As for credit lines, the account reference needs a ListID, and FullName is never
            // used.
            if (line.AccountDetail != null && line.AccountDetail.AccountRef != null && !string.IsNullOrWhiteSpace(line.AccountDetail.AccountRef.ListID))
            {
                JournalDebitLine.AccountRef.ListID.SetValue(line.AccountDetail.AccountRef.ListID);
            }

            // Amount is always set, and a blank memo is sent as an empty string.
            JournalDebitLine.Amount.SetValue(line.Amount);
            JournalDebitLine.Memo.SetValue((string.IsNullOrWhiteSpace(line.Memo) ? "" : line.Memo));

            if (!string.IsNullOrWhiteSpace(CustomerListId))
            {
                JournalDebitLine.EntityRef.ListID.SetValue(CustomerListId);
            }

            if (line.ClassRef != null && !string.IsNullOrWhiteSpace(line.ClassRef.ListID))
            {
                JournalDebitLine.ClassRef.ListID.SetValue(line.ClassRef.ListID);
            }
        }

        /// <summary>
        /// Des           :   Search Customer in qbd accouting application 
        /// </summary>
        /// <param name="qbSessionManager"> </param>
        /// <param name="FullName"> </param>
        /// <param name="objAccountingSoftwareDTO"> </param>
        /// <returns></returns>
        private UnifyDTO.Common.ResponseStatusDTO SearchCustomerInQBD(Interop.QBFC16.QBSessionManager qbSessionManager, string FullName, UnifyDTO.AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            // Queries one customer by full name on an open session and returns the first match
            // parsed by ParseQBDCustomer.
            UnifyDTO.Common.ResponseStatusDTO objResponseStatus = new UnifyDTO.Common.ResponseStatusDTO();
            try
            {
                // A null session or a blank name skips the query and returns the DTO as
                // constructed.
                if (qbSessionManager != null && !string.IsNullOrWhiteSpace(FullName))
                {

                    // When no software DTO is passed, the base version comes from
                    // CommonUtility.BaseVersion converted with UtilityFunctions.ToInt.
                    int BaseVersion = objAccountingSoftwareDTO != null ? objAccountingSoftwareDTO.BaseVersion : UtilityFunctions.ToInt(UnifyUtility.CommonUtility.BaseVersion);
                    Interop.QBFC16.IMsgSetRequest requestMsgSet = this.GetLatestMessageSetRequestInterface(qbSessionManager, BaseVersion);
                    Interop.QBFC16.ICustomerQuery CustomerQueryRq = null;
                    CustomerQueryRq = requestMsgSet.AppendCustomerQueryRq();
                    Interop.QBFC16.IMsgSetResponse responseMsgSet = null;
                    Interop.QBFC16.IResponse response = null;
                    requestMsgSet.Attributes.OnError = Interop.QBFC16.ENRqOnError.roeContinue;
                    // The query is filtered to this single full name.
                    CustomerQueryRq.ORCustomerListQuery.FullNameList.Add(FullName);
                    // IncludeRetElementList and the Amazon search location are passed to
                    // AddRetrivalFieldInCustomerSearch before the request is sent.
                    this.AddRetrivalFieldInCustomerSearch(CustomerQueryRq.IncludeRetElementList, UnifyUtility.Enums.SearchLocation.Amazon);
                    responseMsgSet = qbSessionManager.DoRequests(requestMsgSet);
                    if (responseMsgSet != null)
                    {
                        if (responseMsgSet.ResponseList != null && responseMsgSet.ResponseList.Count > 0)
                        {
                            response = responseMsgSet.ResponseList.GetAt(0);
                            // If the query succeeds but returns an empty list, the DTO keeps its
                            // constructed values: neither Success nor Failure is set here.
                            if (response.StatusCode == (int)UnifyUtility.Enums.StatusCode.Success && response.Detail != null)
                            {
                                Interop.QBFC16.ICustomerRetList CustomerRetList = (Interop.QBFC16.ICustomerRetList)response.Detail;
                                if (CustomerRetList != null && CustomerRetList.Count > 0)
                                {
                                    // When several customers come back, only the first one is
                                    // used.
                                    Interop.QBFC16.ICustomerRet objCustomer = CustomerRetList.GetAt(0);
                                    objResponseStatus.StatusCode = (int)UnifyUtility.Enums.StatusCode.Success;
                                    objResponseStatus.Message = $"Cusomter {FullName} found in QuickBooks";
                                    objResponseStatus.Data = ParseQBDCustomer(objCustomer);
                                }
                            }
                            else
                            {
                                objResponseStatus.StatusCode = (int)UnifyUtility.Enums.StatusCode.Failure;
                                objResponseStatus.Message = response.StatusMessage;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the account methods, this catch returns the bare exception message and
                // neither reads nor clears connectionmsg.
                objResponseStatus.StatusCode = (int)UnifyUtility.Enums.StatusCode.Failure;
                objResponseStatus.Message = ex.Message;
            }
            return objResponseStatus;
        }
    }
}
