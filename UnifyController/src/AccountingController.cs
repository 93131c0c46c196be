/*
 * Gathers connection settings from CommonUtility into one AccountingSoftwareDTO when constructed,
 * then passes each accounting operation on to an implementation that
 * UnifyAccounting.AccountingFactory picks by the DTO's integer BaseVersion. A caller constructs
 * the controller, may change the public DTO field, and then calls any operation. Each call asks
 * the factory again for an implementation and gives it the request together with the DTO. Every
 * catch block hands the exception back to the caller. The one exception to this is
 * CheckConnection, which reinstalls the merge module and retries once after a COM failure.
 */
using System;
using System.Collections;
using UnifyDTO;
using UnifyUtility;
using System.IO;


namespace UnifyController
{
    public class AccountingController
    {
        /// <summary>
        /// Public and mutable, and read afresh on every call except CheckConnection. If a caller
        /// changes BaseVersion or any connection setting after construction, the next operation
        /// picks an implementation using the new value.
        /// </summary>
        public AccountingSoftwareDTO objAccountingSoftwareDTO;

        /// <summary>
        /// Copies the CommonUtility values only once. If CommonUtility changes later, this instance
        /// does not see it unless its DTO is updated by hand.
        /// </summary>
        public AccountingController()
        {
            objAccountingSoftwareDTO = new AccountingSoftwareDTO();
            // AuthFlag is stored as a bool, so the setting's text goes through
            // UtilityFunctions.ToBoolean rather than being assigned directly.
            objAccountingSoftwareDTO.AuthFlag = UtilityFunctions.ToBoolean(CommonUtility.AuthFlag);
            objAccountingSoftwareDTO.BaseVerisonName = CommonUtility.BaseVersion;
            // The same BaseVersion setting fills two fields: the line above keeps the raw text as
            // the name, and here it becomes the integer that every factory call uses to choose the
            // implementation.
            objAccountingSoftwareDTO.BaseVersion = UtilityFunctions.ToInt(CommonUtility.BaseVersion);
            objAccountingSoftwareDTO.CompanyFileMode = UtilityFunctions.ToInt(CommonUtility.CompanyFileMode);
            objAccountingSoftwareDTO.CompanyFileName = CommonUtility.CompanyFileName;
            objAccountingSoftwareDTO.ENConnectionType = CommonUtility.ENConnectionType;
            // POSStoreNo also fills two fields. PosStoreNo gets the integer form, and
            // WorkStationNumber, a few lines below, gets the same setting as text.
            objAccountingSoftwareDTO.PosStoreNo = UtilityFunctions.ToInt(CommonUtility.POSStoreNo);
            objAccountingSoftwareDTO.ServerName = CommonUtility.ServerName;
            objAccountingSoftwareDTO.Version = CommonUtility.VersionPOS;
            objAccountingSoftwareDTO.WorkStationNumber = CommonUtility.POSStoreNo;
            objAccountingSoftwareDTO.SecurityPortocol = CommonUtility.SecurityProtocol;
            objAccountingSoftwareDTO.IsShowNotification = CommonUtility.IsShowNotification;
            objAccountingSoftwareDTO.RemoveLogTime = CommonUtility.RemoveLogTime;
        }

        /// <summary>
        /// Works on the DTO passed in, not the instance field. Both the factory choice and the
        /// connection details come from the argument, so a caller can test settings that have not
        /// yet been saved into this controller.
        /// </summary>
        public ArrayList CheckConnection(AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            try
            {
                // The factory is keyed on the argument's BaseVersion. This means one controller
                // can check a connection for a different version than the one its own field
                // selects.
                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).CheckConnection(objAccountingSoftwareDTO);
            }
            catch (Exception ex)
            {
                // Only a COM failure, and only when the merge module still needs installing,
                // triggers a reinstall and a retry; every other exception is rethrown. The retry
                // is made only once, so if the COM error repeats after the reinstall it reaches
                // the caller.
                if (ex.GetType().Name.ToUpper() == "COMEXCEPTION" && CommonUtility.RequiersInstallation_MergeModule())
                {
                    // The reinstall has to finish before the retry. A second factory call is made
                    // so that the retry gets a fresh implementation instead of the one that
                    // failed. It uses the same argument.
                    CommonUtility.ReInstall_MergeModule();
                    return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).CheckConnection(objAccountingSoftwareDTO);
                }
                else
                    throw ex;
            }
        }

        /// <summary>
        /// The four arguments are passed to the implementation in the same order, after the DTO.
        /// What UpdatedDate means and what text it accepts are left to the implementation.
        /// </summary>
        public ArrayList DownloadAllItems(bool IsDownloadInactive, bool isDownloadUpdateddataOnly, string UpdatedDate,string InventorySiteID)
        {
            try
            {
                // No implementation is cached. Each call makes a new one from the current
                // BaseVersion, so consecutive calls keep no state of their own at this level.
                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).DownloadAllItems(objAccountingSoftwareDTO, IsDownloadInactive,isDownloadUpdateddataOnly,UpdatedDate,InventorySiteID);
            }
            catch (Exception ex)
           { 
                    throw ex;
            }
        }

        public ArrayList DownloadConfigureStoreData()
        {
            try
            {
                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).DownloadConfigureStoreData(objAccountingSoftwareDTO);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Works like DownloadAllItems but without a site argument. The inactive and updated-only
        /// flags, plus the date, go straight through to the implementation.
        /// </summary>
        public ArrayList DownloadCustomers(bool ISDownlaodInActiveCustomer, bool IsDownloadUpdatedCustomer, string UpdatedDate)
        {
            try
            {
                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).DownloadCustomers(objAccountingSoftwareDTO, ISDownlaodInActiveCustomer, IsDownloadUpdatedCustomer, UpdatedDate);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// In the posting methods the request comes first and the DTO second. This is the reverse
        /// of the download methods and CheckConnection, where the DTO comes first.
        /// </summary>
        public ArrayList PostToQuickBooks_Bills(UnifyDTO.Request.QBDPostRequest lstOrdersToPost)
        {
            try
            {
                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).PostToQuickBooks_Bills(lstOrdersToPost, objAccountingSoftwareDTO);
            }
            catch (Exception ex)
            { throw ex; }
        }
        /// <summary>
        /// Returns a ResponseStatusDTO instead of an ArrayList. It forwards to the factory
        /// product's CreateAccount, so the method name here and the name it calls do not match.
        /// </summary>
        public UnifyDTO.Common.ResponseStatusDTO PostToQuickBooks_Account(UnifyDTO.Request.QBDPostRequest lstOrdersToPost)
        {
            try
            {

                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).CreateAccount(lstOrdersToPost, objAccountingSoftwareDTO);
            }
            catch (Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// Also returns a ResponseStatusDTO, and forwards to CreateJounralEntry using the same
        /// request and DTO order as the account posting.
        /// </summary>
        public UnifyDTO.Common.ResponseStatusDTO PostToQuickBooks_JounralTransaction(UnifyDTO.Request.QBDPostRequest lstOrdersToPost)
        {
            try
            {

                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).CreateJounralEntry(lstOrdersToPost, objAccountingSoftwareDTO);
            }
            catch (Exception ex)
            { throw ex; }
        }
        public ArrayList PostToQuickBooks_Deposit(UnifyDTO.Request.QBDPostRequest lstOrdersToPost)
        {
            try
            {
                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).PostToQuickBooks_Deposit(lstOrdersToPost, objAccountingSoftwareDTO);
            }
            catch (Exception ex)
            { throw ex; }
        }
        public ArrayList PostToQuickBooks_Payment(UnifyDTO.Request.QBDPostRequest lstOrdersToPost)
        {
            try
            {
                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).PostToQuickBooks_Payment(lstOrdersToPost, objAccountingSoftwareDTO);
            }
            catch (Exception ex)
            { throw ex; }
        }

        public ArrayList PostToQuickBooks_CreditMemoWithCheck(UnifyDTO.Request.QBDPostRequest lstOrdersToPost)
        {
            try
            {
                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).PostToQuickBooks_CreditMemoWithCheck(lstOrdersToPost, objAccountingSoftwareDTO);
            }
            catch (Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// Forwards to CreateItem instead of a PostToQuickBooks-named method. It still returns the
        /// implementation's ArrayList unchanged.
        /// </summary>
        public ArrayList PostToQuickBooks_CreateItem(UnifyDTO.Request.QBDPostRequest lstOrdersToPost)
        {
            try
            {
                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).CreateItem(lstOrdersToPost, objAccountingSoftwareDTO);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The parameter is named request, but it is the same QBDPostRequest type the posting
        /// methods take. It is forwarded with the instance DTO.
        /// </summary>
        public ArrayList OpenTransaction(UnifyDTO.Request.QBDPostRequest request)
        {
            try
            {
                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).OpenTransaction(request, objAccountingSoftwareDTO);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public ArrayList PostToQuickBooks_Inovice(UnifyDTO.Request.QBDPostRequest lstOrdersToPost)
        {
            try
            {
                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).PostToQuickBooks_Inovice(lstOrdersToPost, objAccountingSoftwareDTO);
            }
            catch (Exception ex)
            { throw ex; }
        }

        public ArrayList PostToQuickBooks_SalesRecipt(UnifyDTO.Request.QBDPostRequest lstOrdersToPost)
        {
            try
            {
                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).PostToQuickBooks_SalesRecipt(lstOrdersToPost, objAccountingSoftwareDTO);
            }
            catch (Exception ex)
            { throw ex; }
        }

        public ArrayList PostToQuickBooks_SalesOrder(UnifyDTO.Request.QBDPostRequest lstOrdersToPost)
        {
            try
            {
                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).PostToQuickBooks_SalesOrder(lstOrdersToPost, objAccountingSoftwareDTO);
            }
            catch (Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// Forwards the request to SyncItem on a newly created implementation and returns its
        /// ArrayList unchanged.
        /// </summary>
        public ArrayList SyncItem(UnifyDTO.Request.QBDPostRequest lstOrdersToPost)
        {
            try
            {
                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).SyncItem(lstOrdersToPost, objAccountingSoftwareDTO);
            }
            catch (Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// Forwards to Deletetransaction. Which transactions are affected is decided entirely by
        /// the request contents and the implementation.
        /// </summary>
        public ArrayList Deletetransaction(UnifyDTO.Request.QBDPostRequest lstOrdersToPost)
        {
            try
            {
                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).Deletetransaction(lstOrdersToPost, objAccountingSoftwareDTO);
            }
            catch (Exception ex)
            { throw ex; }
        }

        public ArrayList PostToQuickBooks_PurhaseOrder(UnifyDTO.Request.QBDPostRequest lstOrdersToPost)
        {
            try
            {
                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).PostToQuickBooks_PurhaseOrder(lstOrdersToPost, objAccountingSoftwareDTO);
            }
            catch (Exception ex)
            { throw ex; }
        }
        
        /// <summary>
        /// Unlike CheckConnection, this uses the instance field and has no COM reinstall or retry.
        /// Any failure therefore reaches the caller on the first attempt. The result is a
        /// MessageDTO rather than an ArrayList.
        /// </summary>
        public MessageDTO CheckConnectionWithQuickbook()
        {
            try
            {
                return UnifyAccounting.AccountingFactory.Create(objAccountingSoftwareDTO.BaseVersion).CheckConnectionWithQuickbook(objAccountingSoftwareDTO);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
