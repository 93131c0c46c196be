/*
 * Defines the abstract contract that each accounting back end implements, including the QBCommon
 * and QBPOS objects that AccountingFactory returns. It covers connection checks, downloads of
 * customers, items and store data, and posting, syncing or deleting transactions. Most operations
 * return an untyped ArrayList, while account and journal entry creation return a
 * ResponseStatusDTO. A shared WriteToFile helper sends QuickBooks request and response text to the
 * system logger and to a daily text file, and a static flag turns it on or off.
 */
using System;
using System.Linq;
using UnifyDTO;
using System.Collections;


using System.IO;
using UnifyDTO.Common;
using UnifyDTO.Request;
using UnifyUtility.Logging;
using UnifyUtility;

namespace UnifyAccounting
{
    public abstract class IAccounting
    {
        /// <summary>
        /// Static and shared by every subclass; it is created once from the system logger name when
        /// the type is first used.
        /// </summary>
        public static ILogger m_Logger = LogManager.GetLogger(CommonUtility.LoggerNameSystem);
        /// <summary>
        /// Public static switch read by WriteToFile; setting it to false turns off both the debug
        /// log and the file write for all implementations at once.
        /// </summary>
        public static bool Logger = true;

        public abstract System.Collections.ArrayList CheckConnection(AccountingSoftwareDTO objAccountingSoftwareDTO);
        public abstract System.Collections.ArrayList DownloadCustomers(AccountingSoftwareDTO objAccountingSoftwareDTO, bool ISDownlaodInActiveCustomer, bool IsDownloadUpdatedCustomer, string UpdatedDate);
        public abstract System.Collections.ArrayList DownloadAllItems(AccountingSoftwareDTO objAccountingSoftwareDTO, bool IsDownloadInactive, bool isDownloadUpdateddataOnly, string UpdatedDate, string InventorySiteID);
        public abstract System.Collections.ArrayList DownloadConfigureStoreData(AccountingSoftwareDTO objAccountingSoftwareDTO);
        public abstract System.Collections.ArrayList PostToQuickBooks_SalesRecipt(QBDPostRequest lstOrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO);
        public abstract System.Collections.ArrayList PostToQuickBooks_Inovice(QBDPostRequest lstOrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO);
        public abstract System.Collections.ArrayList PostToQuickBooks_SalesOrder(QBDPostRequest lstOrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO);
        public abstract System.Collections.ArrayList PostToQuickBooks_Bills(QBDPostRequest lstOrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO);
        public abstract System.Collections.ArrayList PostToQuickBooks_Payment(QBDPostRequest lstOrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO);
        public abstract System.Collections.ArrayList PostToQuickBooks_Deposit(QBDPostRequest lstOrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO);

        public abstract System.Collections.ArrayList SyncItem(QBDPostRequest request, AccountingSoftwareDTO objAccountingSoftwareDTO);
        public abstract System.Collections.ArrayList Deletetransaction(QBDPostRequest request, AccountingSoftwareDTO objAccountingSoftwareDTO);
        public abstract System.Collections.ArrayList CreateItem(QBDPostRequest request, AccountingSoftwareDTO objAccountingSoftwareDTO);
        public abstract System.Collections.ArrayList OpenTransaction(QBDPostRequest request, AccountingSoftwareDTO objAccountingSoftwareDTO);
        public abstract System.Collections.ArrayList PostToQuickBooks_PurhaseOrder(QBDPostRequest lstOrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO);
        public abstract System.Collections.ArrayList PostToQuickBooks_CreditMemoWithCheck(QBDPostRequest OrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO);
        public abstract ResponseStatusDTO CreateAccount(QBDPostRequest request, AccountingSoftwareDTO objAccountingSoftwareDTO);
        public abstract ResponseStatusDTO CreateJounralEntry(QBDPostRequest request, AccountingSoftwareDTO objAccountingSoftwareDTO);
        
        public abstract UnifyDTO.MessageDTO CheckConnectionWithQuickbook(AccountingSoftwareDTO objAccountingSoftwareDTO);

        /// <summary>
        /// Best-effort logging: the message goes to the debug logger first and is then appended
        /// with a time stamp to the day's file, and no error reaches the caller.
        /// </summary>
        public void WriteToFile(string strMsg)
        {
            try
            {
                if (Logger)
                {
                    m_Logger.Debug("QuickBooks:" + strMsg);
                    // The file name holds the day and month without zero padding and the last two
                    // digits of the year, taken by Substring(2) on the four-digit year, so each
                    // day starts a new file.
                    string ServerPath = System.AppDomain.CurrentDomain.BaseDirectory + @"\ErrorLog\QBXMLRequestResponse-" + DateTime.Now.Day + "-" + DateTime.Now.Month + "-" + DateTime.Now.Date.Year.ToString().Substring(2) + ".txt";
                    // A non-empty configured log path replaces the ErrorLog folder under the
                    // application base directory, and the file name pattern stays the same.
                    if (UnifyUtility.CommonUtility.Loggerpath != "")
                    {
                        ServerPath = UnifyUtility.CommonUtility.Loggerpath + @"\QBXMLRequestResponse-" + DateTime.Now.Day + "-" + DateTime.Now.Month + "-" + DateTime.Now.Date.Year.ToString().Substring(2) + ".txt";
                    }

                    FileStream objFileStream;
                    StreamWriter objStreamWriter;
                    // Append mode creates the file when it is missing and adds to its end
                    // otherwise, but the folder must already exist.
                    objFileStream = new FileStream(ServerPath, FileMode.Append);
                    objStreamWriter = new StreamWriter(objFileStream);
                    // Each line starts with the time in 12-hour form with AM or PM, because the
                    // date is already in the file name.
                    objStreamWriter.WriteLine("[ " + DateTime.Now.ToString("h:mm:ss tt") + " ]  " + strMsg);
                    objStreamWriter.Close();
                    objFileStream.Close();
                }
            }
            catch(Exception ext)
            {
                // Any failure, such as a missing folder or a locked file, is reported to the
                // logger and swallowed, so the caller keeps running.
                m_Logger.Exception(ext,true);
            }            
        }
      
    }



}
