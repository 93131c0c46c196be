/*
 * Holds one company's settings: identifiers, tokens, login and company details, version and
 * currency data, and flags for sales tax, inventory items and multi-currency. The constructor
 * fills ID and the group from CompanyName down. The properties above that group, and
 * IsMultiCurrencyEnable, keep their type defaults.
 */
using System;

namespace UnifyDTO.Response
{
    public class QBDDetailResponse
    {
        /// <summary>
        /// Strings set here become empty and the numbers and flags zero or false; QBType,
        /// QBVersion, POSStoreNo, CompanyFileMode, AuthFlag, ServerName and CompanyDetails stay
        /// null.
        /// </summary>
        public QBDDetailResponse()
        {
            ID = 0;
            CompanyName = "";
            BaseURL = "";
            RealmID = "";
            VerificationTokenSecret = "";
            VerificationTokenString = "";
            AgentId = "";
            LoginName = "";
            CompanyId = "";
            IsActive = false;
            QBTypeId = 0;
            CompanyVersion = "";
            BaseCurrency = "";
            AccessTokenData = "";
            RequestTokenData = "";
            AccountinSystemPlan = "";
            IsSalesTaxEnable = false;
            IsInventoryItemEnable = false;
        }

        public String QBType { get; set; }
        public String QBVersion { get; set; }
        public int ID { get; set; }
        public Boolean IsStoreEnable { get; set; }
        public String POSStoreNo { get; set; }
        public String CompanyFileMode { get; set; }
        public int ENConnectionType { get; set; }
        public String AuthFlag { get; set; }
        public Boolean QBChanged { get; set; }
        public int VersionPOS { get; set; }
        public String ServerName { get; set; }
        /// <summary>
        /// No instance is created here, so this is null until a caller assigns one.
        /// </summary>
        public UnifyDTO.Request.CompanyDetails CompanyDetails { get; set; }           
        //QBD

        public String CompanyName { get; set; }
        public String BaseURL { get; set; }
        public String RealmID { get; set; }
        public String VerificationTokenSecret { get; set; }
        public String VerificationTokenString { get; set; }
        public String AgentId { get; set; }
        public String LoginName { get; set; }
        public String CompanyId { get; set; }
        public Boolean IsActive { get; set; }
        public Boolean IsSalesTaxEnable { get; set; }
        public Boolean IsInventoryItemEnable { get; set; }
        /// <summary>
        /// Int16, unlike the int ID and version fields, so values must fit between -32768 and
        /// 32767.
        /// </summary>
        public Int16 QBTypeId { get; set; }
        public String CompanyVersion { get; set; }
        public String BaseCurrency { get; set; }
        public String AccessTokenData { get; set; }
        public String RequestTokenData { get; set; }
        public String AccountinSystemPlan { get; set; }

        public Boolean IsMultiCurrencyEnable { get; set; }
    }
    

   
}
