/*
 * Holds the connection and sync settings for one accounting company file as plain fields behind
 * get/set properties, with no logic tying them together. Each field starts at a fixed default, so
 * a default-constructed instance already carries Version 1, connection type 1 and new-customer
 * creation switched on. The four-argument constructor fills only the base version, file name,
 * server name and file mode. No setter validates or converts its value, so callers own every range
 * and format rule.
 */
using System;
namespace UnifyDTO
{
    public class AccountingSoftwareDTO
    {
        /// <summary>
        /// Defaults to 1, unlike most numeric fields here, which start at 0.
        /// </summary>
        private int m_Version = 1;
        /// <summary>
        /// Text fields all start as empty strings, so reads return "" rather than null until a
        /// setter assigns null.
        /// </summary>
        private string m_CompanyFileName = "";
        private int m_CompanyFileMode = 0;
        private string m_ServerName = "";
        private string m_WorkStationNumber = "";
        private int m_BaseVersion = 0;
        private string baseVersionName = "";
        /// <summary>
        /// Defaults to 1 like Version; the setter accepts any int with no range check.
        /// </summary>
        private int m_ENConnectionType = 1;
        private string m_SyncType = "";
        /// <summary>
        /// Has no initializer, so it is 0 until set; it is the only field left to the language
        /// default.
        /// </summary>
        private long m_ProfileID;
        private bool m_AuthFlag = false;
        /// <summary>
        /// Defaults to true, the only flag in this class that starts switched on.
        /// </summary>
        private bool m_IsCreateNewCustomerInQB = true;
        private string m_ExpenseesAccount = "";
        private bool m_QBChanged=false;
        private int m_DownloadCustomerBatch=0;
        private string m_SecurityPortocol="";
        private string m_RemoveLogTime = "";

        private bool m_IsDownloadInventoryDetails = false;
        private bool m_IsShowNotification = false;
        private bool m_IsCreateSaleOrder = false;
        private bool m_RoundOffQty = false;
        private bool m_IsDownloadDescription = false;
        private string m_PriceLevel = "";
        private bool m_IstrackInventory = false;
        private string m_CheckRequest = "";
        /// <summary>
        /// These one-line properties read and write their backing fields directly and accept any
        /// value.
        /// </summary>
        public bool IsDownloadInventoryDetails { get { return this.m_IsDownloadInventoryDetails; } set { this.m_IsDownloadInventoryDetails = value; } }
        public bool IsCreateSaleOrder { get { return this.m_IsCreateSaleOrder; } set { this.m_IsCreateSaleOrder = value; } }
        public bool RoundOffQty { get { return this.m_RoundOffQty; } set { this.m_RoundOffQty = value; } }
        public bool IsDownloadDescription { get { return this.m_IsDownloadDescription; } set { this.m_IsDownloadDescription = value; } }
        public bool IstrackInventory { get { return this.m_IstrackInventory; } set { this.m_IstrackInventory = value; } }
        /// <summary>
        /// Stored as given; 0 is the default, and nothing here rejects zero or negative batch
        /// sizes.
        /// </summary>
        public int DownloadCustomerBatch
        {
            get { return this.m_DownloadCustomerBatch; }
            set { m_DownloadCustomerBatch = value; }
        }


        public string ExpenseesAccount
        {
            get { return this.m_ExpenseesAccount; }
            set { this.m_ExpenseesAccount = value; }
        }

        public string SyncType
        {
            get { return this.m_SyncType; }
            set { this.m_SyncType = value; }
        }

        public bool AuthFlag
        {
            get { return this.m_AuthFlag; }
            set { this.m_AuthFlag = value; }
        }

        public int ENConnectionType
        {
            get { return this.m_ENConnectionType; }
            set { this.m_ENConnectionType = value; }
        }

        /// <summary>
        /// The store flag and store number are independent fields; enabling the store neither
        /// requires nor sets a store number, which stays 0 until assigned.
        /// </summary>
        private bool isStoreEnabled = false;
        public bool IsStoreEnabled
        {
            get { return isStoreEnabled; }
            set { isStoreEnabled = value; }
        }

        private int posStoreNo=0;
        public int PosStoreNo
        {
            get { return posStoreNo; }
            set { posStoreNo = value; }
        }
        
        public AccountingSoftwareDTO()
        {
        }
        /// <summary>
        /// Parameter order is version, file name, server name, mode; the two strings sit side by
        /// side, so swapping file name and server name compiles and stores them in the wrong
        /// fields. Everything else keeps its field default.
        /// </summary>
        public AccountingSoftwareDTO(int baseVersion, string companyFileName,string serverName,int fileMode)
        {
            this.m_BaseVersion = baseVersion;
            this.m_CompanyFileName = companyFileName;
            this.m_ServerName = serverName;
            this.m_CompanyFileMode = fileMode;
        }
        /// <summary>
        /// Reads and writes baseVersionName, which is separate from BaseVersion; setting one does
        /// not change the other.
        /// </summary>
        public string BaseVerisonName
        {
            get { return this.baseVersionName; }
            set { this.baseVersionName = value; }
        }
        public int BaseVersion
        {
            get { return this.m_BaseVersion; }
            set { this.m_BaseVersion = value; }
        }
        public string ServerName
        {
            get { return this.m_ServerName; }
            set { this.m_ServerName = value; }
        }
        public string WorkStationNumber
        {
            get { return this.m_WorkStationNumber; }
            set { this.m_WorkStationNumber = value; }
        }
        public long ProfileID
        {
            get { return this.m_ProfileID; }
            set { this.m_ProfileID = value; }
        }
        /// <summary>
        /// Builds and returns a new empty string on each call; no field is read.
        /// </summary>
        public string Message()
        {
            string message = "";
            return message;
        }
        /// <summary>
        /// Returns true on every call without inspecting any field.
        /// </summary>
        public bool IsValidate()
        {
            bool isValidate = true;
            return isValidate;
        }
        public int Version
        {
            get { return this.m_Version; }
            set { this.m_Version = value; }
        }

        public string CompanyFileName
        {
            get { return this.m_CompanyFileName; }
            set { this.m_CompanyFileName = value; }
        }
        public int CompanyFileMode
        {
            get { return this.m_CompanyFileMode; }
            set { this.m_CompanyFileMode = value; }
        }

        public bool QBChanged
        {
            get { return this.m_QBChanged; }
            set { this.m_QBChanged = value; }
        }

        public bool IsCreateNewCustomerInQB
        {
            get { return this.m_IsCreateNewCustomerInQB; }
            set { this.m_IsCreateNewCustomerInQB = value; }
        }

        public string SecurityPortocol
        {
            get { return this.m_SecurityPortocol; }
            set { this.m_SecurityPortocol = value; }
        }
        public string RemoveLogTime
        {
            get { return this.m_RemoveLogTime; }
            set { this.m_RemoveLogTime = value; }
        }
        public bool IsShowNotification
        {
            get { return this.m_IsShowNotification; }
            set { this.m_IsShowNotification = value; }
        }
        public string CheckRequest
        {
            get { return this.m_CheckRequest; }
            set { this.m_CheckRequest = value; }
        }

        public string PriceLevel
        {
            get { return this.m_PriceLevel; }
            set { this.m_PriceLevel = value; }
        }
    }        
}
