using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Data;
using System.Xml.Serialization;
using System.IO;
using QBPOSFC3Lib;
using Interop.QBPOSXMLRPLIB;
using Interop.QBXMLRP2;
using UnifyUtility;
using static UnifyUtility.Enums;
using UnifyDTO;
using UnifyDTO.Request;
using UnifyDTO.Response;
using UnifyDTO.Common;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Runtime.InteropServices;

namespace UnifyAccounting
{
    /// <summary>
    /// Connector for the QuickBooks POS desktop store. Reads go through QBFC sessions or raw
    /// QBPOSXML requests. Writes go through QBFC, except sales receipts, which are sent as qbXML
    /// through QBXMLRP2.
    /// </summary>
    public class QBPOS : IAccounting
    {

        #region Private Variables
        /// <summary>
        /// Passed as the application name when a QBFC or XML connection is opened.
        /// </summary>
        private string applicationName = "Unify_Extension";
        /// <summary>
        /// QBFC session shared by the posting and sync methods. It is created lazily in
        /// ConnectToQuickBooks and then reused for the life of this instance.
        /// </summary>
        QBPOSFC3Lib.QBPOSSessionManager sessionManager = null;
        private string ticket = "";
        /// <summary>
        /// XML request processor. It is assigned on connect and reset to null by
        /// DisconnectFromQuickBooksXML.
        /// </summary>
        private Interop.QBPOSXMLRPLIB.RequestProcessor rp = null;
        /// <summary>
        /// QBXMLRP2 processor for sales receipt posting. It is created on first use and then kept.
        /// </summary>
        private Interop.QBXMLRP2.RequestProcessor2 rp2 = null;
        /// <summary>
        /// True selects the QBFC download paths. False selects the raw QBPOSXML paths.
        /// </summary>
        private bool IsUseQBFC = true;
        private string connectionmsg = "";
        /// <summary>
        /// Set by GetIteratorID after each XML page. The XML download loops stop when it reaches
        /// zero.
        /// </summary>
        private int iteratorRemainingCount;
        /// <summary>
        /// Format string: {0} is the action and {1} is the entity. The caller appends the specific
        /// error text after the colon.
        /// </summary>
        private string strErrorMessage = "Error While {0} {1} in QuickBooks. Error Message :";
        private string strErrorConnecttoQB = "Error While Connecting to QuickBooks. Please check connection.";
        #endregion

        /// <summary>
        /// Used as both the app ID and the app name when the QBXMLRP2 connection is opened for
        /// receipt posting.
        /// </summary>
        public static string app_ID = "Unify_Externsion";

        #region Connection Functions

        #region 'Validate Connection with QuickBooks'
        /// <summary>
        /// Returns [bool, message]: true with a success text, or false with the exception message.
        /// The session is always ended in the finally block, whatever the outcome.
        /// </summary>
        public override ArrayList CheckConnection(AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            ArrayList lstToReturn = new ArrayList();
            // This stays null when ConnectToQuickBooks throws, which has then ended its session.
            QBPOSFC3Lib.QBPOSSessionManager SessionManagerMain = null;

            try
            {
                // On failure ConnectToQuickBooks throws, so the result list only ever holds false
                // and the message.
                SessionManagerMain = ConnectToQuickBooks(objAccountingSoftwareDTO, applicationName);
                lstToReturn.Add(true);
                lstToReturn.Add("Connected successfully to QuickBooks POS.");
            }
            catch (System.Exception ex)
            {
                String ErrorMessage = ex.Message.ToString();
                lstToReturn.Add(false);
                lstToReturn.Add(ErrorMessage);
            }
            finally
            {
                // Only a session that began is ended, so a failed connect keeps its message.
                if (SessionManagerMain != null)
                {
                    DisconnectFromQuickBooks(SessionManagerMain);
                    SessionManagerMain = null;
                }
            }

            return lstToReturn;
        }
        #endregion

        #region 'Connect to QuickBooks'
        /// <summary>
        /// Opens the shared QBFC session and returns it. On failure it ends the session, closes the
        /// connection, and rethrows.
        /// </summary>
        private QBPOSSessionManager ConnectToQuickBooks(AccountingSoftwareDTO objAccountingSoftwareDTO, String appID)
        {
            QBPOSSessionManager connectedSessionManager = null;
            try
            {
                // The COM session manager is created once and reused across calls.
                if (sessionManager == null)
                    sessionManager = new QBPOSFC3Lib.QBPOSSessionManager();
                sessionManager.OpenConnection(appID, applicationName);
                // Session string format: "Computer Name=SRV;Company Data=Shop;Version=11".
                // ServerName and CompanyFileName must be non-null, or Trim throws before any
                // connection is attempted.
                String SessionInformation = "Computer Name=" + objAccountingSoftwareDTO.ServerName.Trim().ToString() + ";" + "Company Data=" + objAccountingSoftwareDTO.CompanyFileName.Trim().ToString() + ";" + "Version=" + objAccountingSoftwareDTO.Version.ToString().Trim().ToString() ?? "";
                sessionManager.BeginSession(SessionInformation);
                connectedSessionManager = sessionManager;
            }
            catch (System.Exception ex)
            {
                // EndSession is called here even when BeginSession never succeeded.
                sessionManager.EndSession();
                sessionManager.CloseConnection();
                connectedSessionManager = null;
                throw ex;
            }
            return connectedSessionManager;
        }
        #endregion

        #region 'Disconnect from Quickbooks'
        /// <summary>
        /// Ends and closes the given session. Errors are rethrown to the caller. Setting the
        /// parameter to null affects only the local copy.
        /// </summary>
        private void DisconnectFromQuickBooks(QBPOSFC3Lib.QBPOSSessionManager SessionManager)
        {
            try
            {
                SessionManager.EndSession();
                SessionManager.CloseConnection();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                SessionManager = null;
            }
        }
        #endregion

        #endregion

        #region Customers Methods
        /// <summary>
        /// Routes to the XML or QBFC implementation according to IsUseQBFC. The inactive and
        /// updated-since arguments are passed through, but neither implementation applies them as
        /// filters.
        /// </summary>
        public override ArrayList DownloadCustomers(AccountingSoftwareDTO objAccountingSoftwareDTO, bool ISDownlaodInActiveCustomer, Boolean IsDownloadUpdatedCustomer, string UpdatedDate)
        {
            List<QBDCustomerResponse> lstToReturn = null;
            ArrayList lstArrayListResult = null;

            if (IsUseQBFC == false)
            {
                return DownloadCustomersUsingQBXML(objAccountingSoftwareDTO, applicationName, ISDownlaodInActiveCustomer, UpdatedDate);
            }
            return DownloadCustomersUsingQBFC(objAccountingSoftwareDTO, applicationName, ISDownlaodInActiveCustomer, IsDownloadUpdatedCustomer, UpdatedDate);
        }
        /// <summary>
        /// Pages through CustomerQueryRq 1000 rows at a time and keeps every raw response. The
        /// responses are parsed only after paging ends. Result: ["0", "Success",
        /// List&lt;QBDCustomerResponse&gt;].
        /// </summary>
        private ArrayList DownloadCustomersUsingQBXML(AccountingSoftwareDTO objAccountingSoftwareDTO, String appID, bool ISDownlaodInActiveCustomer, string UpdatedDate)
        {
            List<QBDCustomerResponse> lstToReturn = new List<QBDCustomerResponse>();
            ArrayList lstArrayListResult = new ArrayList();

            ArrayList lstTillRsOutPut = new ArrayList();
            string strTillRsOutPut = "";

            try
            {
                rp = ConnectTOQuickBooksUsingXML(objAccountingSoftwareDTO, appID);
                String inputXML = "";
                String retval = "";
                do
                {
                    // An empty inputXML produces iterator="Start". Later pages send
                    // iterator="Continue" with the returned iteratorID.
                    retval = CreateXMLrequest(inputXML, "CUSTOMER");

                    strTillRsOutPut = rp.ProcessRequest(ticket, retval);

                    lstTillRsOutPut.Add(strTillRsOutPut);
                    // This also updates the iteratorRemainingCount field that ends the loop.
                    inputXML = GetIteratorID(strTillRsOutPut, "CUSTOMER");
                } while (iteratorRemainingCount > 0);

                if (lstTillRsOutPut.Count > 0)
                {
                    int intOutputCnt = 0;
                    string strOutPut = null;

                    do
                    {
                        strOutPut = UnifyDTO.UtilityFunctions.ToStr(lstTillRsOutPut[intOutputCnt]);

                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(strOutPut);

                        XmlTextReader objReader = new XmlTextReader(new System.IO.StringReader(strOutPut));


                        // A CustomerRet is added even if none of the four fields appear; its
                        // properties then stay unset.
                        while (objReader.Read())
                        {
                            QBDCustomerResponse objQBDCustomerDTO = new QBDCustomerResponse();
                            if (objReader.IsStartElement("CustomerRet"))
                            {
                                XmlReader result = objReader.ReadSubtree();
                                while (result.Read())
                                {
                                    // Matching uses local element names only. The first FullName,
                                    // FirstName, LastName or ListID met inside the CustomerRet
                                    // subtree wins, even if it is nested.
                                    if (result.Name.ToString().Equals("FullName"))
                                    {
                                        objQBDCustomerDTO.Fullname = result.ReadElementContentAsString();
                                    }
                                    if (result.Name.ToString().Equals("FirstName"))
                                    {
                                        objQBDCustomerDTO.FirstName = result.ReadElementContentAsString();
                                    }
                                    if (result.Name.ToString().Equals("LastName"))
                                    {
                                        objQBDCustomerDTO.LastName = result.ReadElementContentAsString();
                                    }
                                    if (result.Name.ToString().Equals("ListID"))
                                    {
                                        objQBDCustomerDTO.ListID = result.ReadElementContentAsString();
                                    }
                                    
                                }
                                lstToReturn.Add(objQBDCustomerDTO);
                                objQBDCustomerDTO = null;
                                result.Close();
                            }
                        }
                        intOutputCnt += 1;
                    } while (lstTillRsOutPut.Count > intOutputCnt);

                }
                lstArrayListResult.Add("0");
                lstArrayListResult.Add("Success");
                lstArrayListResult.Add(lstToReturn);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Always ends the XML session, even after an exception.
                DisconnectFromQuickBooksXML();
            }
            return lstArrayListResult;
        }
        /// <summary>
        /// Opens the XML request processor and stores the session ticket in the shared field, which
        /// ProcessRequest calls use.
        /// </summary>
        private Interop.QBPOSXMLRPLIB.RequestProcessor ConnectTOQuickBooksUsingXML(AccountingSoftwareDTO objAccountingSWDTO, String appID)
        {
                String strSessionInformation = "";
                
            try
            {
                rp = new Interop.QBPOSXMLRPLIB.RequestProcessor();
                // The second argument is a different application name from the one the QBFC
                // session uses.
                rp.OpenConnection(appID, "Unify_Enterprise");
                strSessionInformation = "Computer Name=" + objAccountingSWDTO.ServerName.Trim().ToString() + ";" + "Company Data=" + objAccountingSWDTO.CompanyFileName.Trim().ToString() + ";" + "Version=" + objAccountingSWDTO.Version.ToString().Trim().ToString() ?? "";
                ticket = rp.BeginSession(strSessionInformation);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return rp;
        }
        /// <summary>
        /// Method for creating the XML the request
        /// </summary>
        /// <param name="iteratorID"></param>
        /// <returns></returns>
        private String CreateXMLrequest(String iteratorID, string CallBy)
        {
            string retval = "";
            try
            {
                XmlDocument inputXMLDoc = null;
                inputXMLDoc = new XmlDocument();
                // ISO-8859-1 is declared in the header, but the text is returned as a .NET string
                // via OuterXml.
                inputXMLDoc.AppendChild(inputXMLDoc.CreateXmlDeclaration("1.0", "ISO-8859-1", ""));
                // The escaped backslashes end up inside the instruction text itself, so the PI
                // reads version=\"3.0\".
                inputXMLDoc.AppendChild(inputXMLDoc.CreateProcessingInstruction("qbposxml", "version=\\\"3.0\\\""));
                XmlElement qbXML = null;
                qbXML = inputXMLDoc.CreateElement("QBPOSXML");
                inputXMLDoc.AppendChild(qbXML);
                XmlElement qbXMLMsgsRq = null;
                qbXMLMsgsRq = inputXMLDoc.CreateElement("QBPOSXMLMsgsRq");
                qbXML.AppendChild(qbXMLMsgsRq);
                // stopOnError: the processor stops at the first failing request in this message
                // set.
                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                switch (CallBy)
                {
                    case "ITEM":
                        XmlElement ItemSearchRq = null;
                        ItemSearchRq = inputXMLDoc.CreateElement("ItemInventoryQueryRq");
                        qbXMLMsgsRq.AppendChild(ItemSearchRq);
                        if (string.IsNullOrEmpty(iteratorID))
                        {
                            // An empty or null iteratorID starts a new iterator.
                            ItemSearchRq.SetAttribute("iterator", "Start");
                        }
                        else
                        {
                            ItemSearchRq.SetAttribute("iterator", "Continue");
                            ItemSearchRq.SetAttribute("iteratorID", iteratorID);
                        }
                        XmlElement OwnerID = null;
                        OwnerID = inputXMLDoc.CreateElement("MaxReturned");
                        XmlText MaxReturn = null;
                        // The page size is 1000 rows. The same value is used for customers,
                        // vendors and departments.
                        MaxReturn = inputXMLDoc.CreateTextNode("1000");
                        OwnerID.AppendChild(MaxReturn);
                        ItemSearchRq.AppendChild(OwnerID);
                        XmlElement FilterOwnerIDList = inputXMLDoc.CreateElement("OwnerID");
                        // OwnerID 0 asks for the built-in fields owner, so custom fields with that
                        // owner come back with each item.
                        XmlText View9Matrix = inputXMLDoc.CreateTextNode("0");
                        FilterOwnerIDList.AppendChild(View9Matrix);
                        ItemSearchRq.AppendChild(FilterOwnerIDList);
                        break;
                    case "CUSTOMER":
                        XmlElement CustomerQueryRq = null;
                        CustomerQueryRq = inputXMLDoc.CreateElement("CustomerQueryRq");

                        qbXMLMsgsRq.AppendChild(CustomerQueryRq);
                        if (string.IsNullOrEmpty(iteratorID))
                        {
                            CustomerQueryRq.SetAttribute("iterator", "Start");
                        }
                        else
                        {
                            CustomerQueryRq.SetAttribute("iterator", "Continue");
                            CustomerQueryRq.SetAttribute("iteratorID", iteratorID);
                        }

                        XmlElement OwnerID1 = inputXMLDoc.CreateElement("OwnerID");
                        XmlText View9Matrix1 = inputXMLDoc.CreateTextNode("0");
                        OwnerID1.AppendChild(View9Matrix1);
                        CustomerQueryRq.AppendChild(OwnerID1);
                        // Set field value for MaxReturned
                        XmlElement MaxReturned1 = inputXMLDoc.CreateElement("MaxReturned");
                        XmlText View90Matrix1 = inputXMLDoc.CreateTextNode("1000");
                        MaxReturned1.AppendChild(View90Matrix1);
                        CustomerQueryRq.AppendChild(MaxReturned1);
                        break;
                    case "VENDOURS":
                        XmlElement VendorQueryRq1 = null;
                        VendorQueryRq1 = inputXMLDoc.CreateElement("VendorQueryRq");
                        qbXMLMsgsRq.AppendChild(VendorQueryRq1);
                        if (string.IsNullOrEmpty(iteratorID))
                        {
                            VendorQueryRq1.SetAttribute("iterator", "Start");
                        }
                        else
                        {
                            VendorQueryRq1.SetAttribute("iterator", "Continue");
                            VendorQueryRq1.SetAttribute("iteratorID", iteratorID);
                        }
                        XmlElement MaxReturned3 = inputXMLDoc.CreateElement("MaxReturned");
                        XmlText Vendor3Matrix1 = inputXMLDoc.CreateTextNode("1000");
                        MaxReturned3.AppendChild(Vendor3Matrix1);
                        VendorQueryRq1.AppendChild(MaxReturned3);
                        break;
                    case "DEPARTMENTS":
                        XmlElement DepartmentQueryRq1 = null;
                        DepartmentQueryRq1 = inputXMLDoc.CreateElement("DepartmentQueryRq");
                        qbXMLMsgsRq.AppendChild(DepartmentQueryRq1);
                        if (string.IsNullOrEmpty(iteratorID))
                        {
                            DepartmentQueryRq1.SetAttribute("iterator", "Start");
                        }
                        else
                        {
                            DepartmentQueryRq1.SetAttribute("iterator", "Continue");
                            DepartmentQueryRq1.SetAttribute("iteratorID", iteratorID);
                        }
                        XmlElement MaxReturned10 = inputXMLDoc.CreateElement("MaxReturned");
                        XmlText Vendor10Matrix1 = inputXMLDoc.CreateTextNode("1000");
                        MaxReturned10.AppendChild(Vendor10Matrix1);
                        DepartmentQueryRq1.AppendChild(MaxReturned10);
                        break;

                    // The company query is neither iterated nor paged.
                    case "COMPANY":
                        XmlElement CompanyQueryRq = null;
                        CompanyQueryRq = inputXMLDoc.CreateElement("CompanyQueryRq");
                        qbXMLMsgsRq.AppendChild(CompanyQueryRq);
                        break;
                }

                retval = inputXMLDoc.OuterXml;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return retval;
        }
        /// <summary>
        /// Reads iteratorID and iteratorRemainingCount from the response for the given query kind.
        /// If more than one QBPOSXMLMsgsRs exists, the last one wins.
        /// </summary>
        private String GetIteratorID(String responseXML, String CallBy)
        {
            String iteratorID = "";
            XmlDocument responseXmlDoc = new XmlDocument();
            responseXmlDoc.LoadXml(responseXML);
            XmlNodeList qbXMLMsgsRsNodeList = responseXmlDoc.SelectNodes("/QBPOSXML/QBPOSXMLMsgsRs");
            switch (CallBy)
            {
                case "CUSTOMER":
                    foreach (XmlNode qbXMLMsgsRs in qbXMLMsgsRsNodeList)
                    {
                        // Get the iterator ID.
                        iteratorID = qbXMLMsgsRs["CustomerQueryRs"].Attributes["iteratorID"].Value;
                        iteratorRemainingCount = UnifyDTO.UtilityFunctions.ToInt(qbXMLMsgsRs["CustomerQueryRs"].Attributes["iteratorRemainingCount"].Value);
                    }
                    break;
                case "ITEM":
                    foreach (XmlNode qbXMLMsgsRs in qbXMLMsgsRsNodeList)
                    {
                        // Get the iterator ID.
                        iteratorID = qbXMLMsgsRs["ItemInventoryQueryRs"].Attributes["iteratorID"].Value;
                        iteratorRemainingCount = UnifyDTO.UtilityFunctions.ToInt(qbXMLMsgsRs["ItemInventoryQueryRs"].Attributes["iteratorRemainingCount"].Value);
                    }
                    break;
                case "VENDOURS":
                    foreach (XmlNode qbXMLMsgsRs in qbXMLMsgsRsNodeList)
                    {
                        // Get the iterator ID.
                        iteratorID = qbXMLMsgsRs["VendorQueryRs"].Attributes["iteratorID"].Value;
                        iteratorRemainingCount = UnifyDTO.UtilityFunctions.ToInt(qbXMLMsgsRs["VendorQueryRs"].Attributes["iteratorRemainingCount"].Value);
                    }
                    break;
                case "DEPARTMENTS":
                    foreach (XmlNode qbXMLMsgsRs in qbXMLMsgsRsNodeList)
                    {
                        // Get the iterator ID.
                        iteratorID = qbXMLMsgsRs["DepartmentQueryRs"].Attributes["iteratorID"].Value;
                        iteratorRemainingCount = UnifyDTO.UtilityFunctions.ToInt(qbXMLMsgsRs["DepartmentQueryRs"].Attributes["iteratorRemainingCount"].Value);
                    }
                    break;
            }
            return iteratorID;
        }
        /// <summary>
        /// Ends the XML session and closes the connection. rp is always left null, so the next XML
        /// call must reconnect.
        /// </summary>
        private void DisconnectFromQuickBooksXML()
        {
            try
            {
                // Only an open XML processor session is ended.
                if (rp != null && ticket != null)
                {
                    rp.EndSession(ticket);
                }
                if (rp != null)
                {
                    rp.CloseConnection();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                rp = null;
            }
        }
        /// <summary>
        /// QBFC customer download, paged in 1000-row iterations. Returns ["0", "Success", list], or
        /// ["1", "Error", message] when no session is returned.
        /// </summary>
        private ArrayList DownloadCustomersUsingQBFC(AccountingSoftwareDTO objAccountingSoftwareDTO, String appID, bool ISDownlaodInActiveCustomer, Boolean IsDownloadUpdatedData, string UpdatedDate)
        {
            // This stays null when ConnectToQuickBooks throws, which has then ended its session.
            QBPOSFC3Lib.QBPOSSessionManager SessionManagerMain = null;

            List<QBDCustomerResponse> lstQBCustomerDTO = new List<QBDCustomerResponse>();
            ArrayList OutputResult = new ArrayList();
            int int_max_count = 1000;
            long int_actual_count = 0;
            long int_total_count = 0;
            StringBuilder sMessage = null;
            try
            {
                SessionManagerMain = ConnectToQuickBooks(objAccountingSoftwareDTO, appID);
                if (SessionManagerMain != null)
                {
                    #region If QuickBooks Connect

                    #region 'Generating request packet as per QB Version'
                    QBPOSFC3Lib.IMsgSetRequest QBCustomerrequestSet = null;
                    // The last character of the company file name picks the message set version.
                    // "4" or "5" gives (1,1); otherwise Version <= 7 gives (2,0), and anything
                    // else gives (3,0). An empty file name makes Substring throw.
                    if (objAccountingSoftwareDTO.CompanyFileName.Substring(objAccountingSoftwareDTO.CompanyFileName.Length-1, 1) == ("4") | objAccountingSoftwareDTO.CompanyFileName.Substring(objAccountingSoftwareDTO.CompanyFileName.Length-1, 1) == ("5"))
                    {
                        QBCustomerrequestSet = SessionManagerMain.CreateMsgSetRequest(1, 1);
                    }
                    else if (objAccountingSoftwareDTO.Version <= 7)
                    {
                        QBCustomerrequestSet = SessionManagerMain.CreateMsgSetRequest(2, 0);
                    }
                    else
                    {
                        QBCustomerrequestSet = SessionManagerMain.CreateMsgSetRequest(3, 0);
                    }
                    // roeContinue: one failing request does not stop the rest of the set.
                    QBCustomerrequestSet.Attributes.OnError = ENRqOnError.roeContinue;
                    #endregion

                    ICustomerQuery QBCustomerQuery;
                    QBCustomerQuery = QBCustomerrequestSet.AppendCustomerQueryRq();
                    QBCustomerQuery.iterator.SetValue(ENiterator.itStart);

                    // 1000 rows per page keeps each response under the SDK size limit.
                    QBCustomerQuery.MaxReturned.SetValue(int_max_count);
                    long remainingCount = 0;
                    string nextIteratorID = "";
                    long ntry = 0;
                    // Because the response can't exceed more than 1MB, we need to loop
                    do
                    {
                        // The set holds only the customer query, so index 0 is its response.
                        IResponse response = SessionManagerMain.DoRequests(QBCustomerrequestSet).ResponseList.GetAt(0);
                        remainingCount = response.iteratorRemainingCount;
                        nextIteratorID = response.iteratorID;
                        // Progress math with 2500 rows remaining after page one: total = 2500 +
                        // 1000 = 3500, and actual goes 1000, then 2000, then 3000, then is capped
                        // at 3500.
                        if (ntry == 0)
                        {
                            int_total_count = remainingCount + int_max_count;
                            // If the first page already holds everything, remaining is 0, total
                            // equals 1000, and actual stays 0. The message then uses the page
                            // count instead.
                            if (int_total_count > int_max_count)
                                int_actual_count = int_actual_count + int_max_count;
                        }
                        else
                        {
                            if (int_total_count > (int_actual_count + int_max_count))
                                int_actual_count = int_actual_count + int_max_count;
                            else
                                int_actual_count = int_total_count;
                        }

                        ntry++;

                        ICustomerRetList lstCustomerRet = null; ;
                        lstCustomerRet = (ICustomerRetList)response.Detail;
                        if (lstCustomerRet != null)
                        {
                            for (int intCustomer = 0; intCustomer <= lstCustomerRet.Count - 1; intCustomer++)
                            {
                                QBDCustomerResponse objQBCustomerDTO = new QBDCustomerResponse();
                                ICustomerRet objQBCustomerRet = null;
                                objQBCustomerRet = lstCustomerRet.GetAt(intCustomer);

                                #region 'If Customer Available'
                                if (objQBCustomerRet != null)
                                {
                                    // The progress text is rebuilt once per page, at its first
                                    // row. It is not returned or logged here.
                                    if (intCustomer == 0)
                                    {
                                        sMessage = new StringBuilder();
                                        if (int_actual_count == 0)
                                            sMessage.Append("Retrieved ").Append((lstCustomerRet.Count)).Append(" customers from ").Append((lstCustomerRet.Count)).Append(" Customer");
                                        else
                                            sMessage.Append("Retrieved ").Append((int_actual_count)).Append(" customers from ").Append((int_total_count)).Append(" customer");
                                    }
                                    if (objQBCustomerRet.FullName != null)
                                        objQBCustomerDTO.Fullname = objQBCustomerRet.FullName.GetValue();
                                    if (objQBCustomerRet.FirstName != null)
                                        objQBCustomerDTO.FirstName = objQBCustomerRet.FirstName.GetValue();
                                    if (objQBCustomerRet.LastName != null)
                                        objQBCustomerDTO.LastName = objQBCustomerRet.LastName.GetValue();
                                    if (objQBCustomerRet.ListID != null)
                                        objQBCustomerDTO.ListID = objQBCustomerRet.ListID.GetValue();
                                    if (objQBCustomerRet.TimeModified != null)
                                        objQBCustomerDTO.LastModifiedDate = objQBCustomerRet.TimeModified.GetValue();
                                    lstQBCustomerDTO.Add(objQBCustomerDTO);
                                    objQBCustomerDTO = null;
                                }
                                #endregion
                            }
                        }

                        //Setting up the current request for the next iterator code run
                        //No need to create a new request and copy old request setting
                        QBCustomerQuery.iterator.SetValue(ENiterator.itContinue);           // Note that we're using the same request
                        QBCustomerQuery.iteratorID.SetValue(nextIteratorID);                // Assign the iteratorID to the request
                        QBCustomerQuery.MaxReturned.SetValue(int_max_count);
                    }
                    while (remainingCount > 0);

                    OutputResult.Add("0");
                    OutputResult.Add("Success");
                    OutputResult.Add(lstQBCustomerDTO);
                    #endregion
                }
                else
                {
                    #region 'If QuickBooks not connect'
                    OutputResult.Add("1");
                    OutputResult.Add("Error");
                    // connectionmsg is a one-shot message. It is cleared once reported.
                    if (connectionmsg != "")
                    {
                        OutputResult.Add(connectionmsg);
                        connectionmsg = "";
                    }
                    else
                        OutputResult.Add(strErrorConnecttoQB);
                    #endregion
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs after both success and exceptions. An exception thrown here replaces one
                // thrown from the try block.
                if (SessionManagerMain != null)
                {
                    DisconnectFromQuickBooks(SessionManagerMain);
                    SessionManagerMain = null;
                }
            }
            return OutputResult;
        }

        #endregion

        #region Item Quckbooks POS Methods

        /// <summary>
        /// Method to Download All Items from QuickBooks POS
        /// </summary>
        /// <param name="objAccountingSoftwareDTO"></param>
        /// <param name="IsDownloadInactive"></param>
        /// <returns></returns>
        public override System.Collections.ArrayList DownloadAllItems(AccountingSoftwareDTO objAccountingSoftwareDTO, bool IsDownloadInactive, bool isDownloadUpdateddataOnly, string UpdatedDate, string InventorySiteID)
        {
            List<QBDItemResponse> lstQBItemDTO = new List<QBDItemResponse>();
            ArrayList OutputResult = new ArrayList();
            if (IsUseQBFC == false)
            {
                return DownloadAllItemsUsingXML(objAccountingSoftwareDTO, applicationName, IsDownloadInactive, UpdatedDate);
            }
            return DownloadAllItemsUsingQBFC(objAccountingSoftwareDTO, applicationName, IsDownloadInactive, isDownloadUpdateddataOnly, UpdatedDate);
        }
        /// <summary>
        /// XML item download. Items are paged 1000 at a time with OwnerID 0. All errors are turned
        /// into ["1", "Error", message] rather than thrown.
        /// </summary>
        private ArrayList DownloadAllItemsUsingXML(AccountingSoftwareDTO objAccountingSoftwareDTO, String appID, bool IsDownloadInactive, string UpdatedDate)
        {
            ArrayList lstReturnQBResult = new ArrayList();
            ArrayList lstTillRsOutPut = new ArrayList();
            ArrayList lstReturnResult = new ArrayList();
            List<QBDItemResponse> lstToReturn = new List<QBDItemResponse>();
            string strTillRsOutPut = "";
            try
            {
                rp = ConnectTOQuickBooksUsingXML(objAccountingSoftwareDTO, appID);
                String inputXML = "";
                String retval = "";

                // The whole iteration finishes before any response is parsed. Memory therefore
                // grows with the total item count.
                do
                {
                    retval = CreateXMLrequest(inputXML, "ITEM");
                    strTillRsOutPut = rp.ProcessRequest(ticket, retval);
                    lstTillRsOutPut.Add(strTillRsOutPut);
                    inputXML = GetIteratorID(strTillRsOutPut, "ITEM");
                } while (iteratorRemainingCount > 0);

                if (lstTillRsOutPut.Count > 0)
                {
                    int intOutputCnt = 0;
                    String strOutPut = null;

                    do
                    {
                        strOutPut = UnifyDTO.UtilityFunctions.ToStr(lstTillRsOutPut[intOutputCnt]);
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(strOutPut);
                        XmlTextReader objReader = new XmlTextReader(new System.IO.StringReader(strOutPut));
                        // The same document, loaded as a DOM, gives positional access to each
                        // ItemInventoryRet for the stock lookup.
                        XmlNodeList qbXMLMsgsSearch = xmlDoc.SelectNodes("//ItemInventoryRet");
                        // Counts the ItemInventoryRet elements whose stock has been read. It
                        // indexes qbXMLMsgsSearch in step with the reader's order.
                        int itemcounter = 0;
                        while (objReader.Read())
                        {
                            QBDItemResponse objQBItemDTO = new QBDItemResponse();
                            bool IsStoreQuatityAssign = false;
                            if (objReader.IsStartElement("ItemInventoryRet"))
                            {
                                XmlReader result = objReader.ReadSubtree();
                                while (result.Read())
                                {
                                    if (result.Name.ToString().Equals("ItemType"))
                                    {
                                        objQBItemDTO.ItemType = result.ReadElementContentAsString();
                                        // Maps the XML item type names to the labels used
                                        // downstream, for example "NonInventory" to "Non-inventory
                                        // Part". Unknown types are kept unchanged.
                                        if (objQBItemDTO.ItemType == "Inventory")
                                            objQBItemDTO.ItemType = "Inventory Part";
                                        else if (objQBItemDTO.ItemType == "NonInventory")
                                            objQBItemDTO.ItemType = "Non-inventory Part";
                                        else if (objQBItemDTO.ItemType == "Service")
                                            objQBItemDTO.ItemType = "Service";
                                        else if (objQBItemDTO.ItemType == "Assembly")
                                            objQBItemDTO.ItemType = "Assembly";
                                        else if (objQBItemDTO.ItemType == "Group")
                                            objQBItemDTO.ItemType = "Group";

                                    }
                                    if (result.Name.ToString().Equals("ALU"))
                                    {
                                        objQBItemDTO.ALU = result.ReadElementContentAsString();
                                    }
                                    if (result.Name.ToString().Equals("TimeModified"))
                                    {
                                        // Parsed with Convert.ToDateTime under the current
                                        // culture.
                                        objQBItemDTO.LastModifiedDate = System.Convert.ToDateTime(result.ReadElementContentAsString());
                                    }
                                    if (result.Name.ToString().Equals("Attribute"))
                                    {
                                        objQBItemDTO.Attribute = result.ReadElementContentAsString();
                                    }
                                    if (result.Name.ToString().Equals("COGSAccount"))
                                    {
                                        objQBItemDTO.ExpenseAccount = result.ReadElementContentAsString();
                                    }
                                    if (result.Name.ToString().Equals("Cost"))
                                    {
                                        // The Cost element is matched, but its value is neither
                                        // read nor stored on this path.
                                        Double temp = objQBItemDTO.Cost;
                                    }
                                    if (result.Name.ToString().Equals("Desc1"))
                                    {
                                        objQBItemDTO.FullyQualifiedName = result.ReadElementContentAsString();
                                    }
                                    if (result.Name.ToString().Equals("Weight"))
                                    {
                                        objQBItemDTO.Weight = UtilityFunctions.ToDouble(result.ReadElementContentAsString());
                                    }
                                    if (result.Name.ToString().Equals("Desc2"))
                                    {
                                        objQBItemDTO.ItemDescription = result.ReadElementContentAsString();
                                    }
                                    if (result.Name.ToString().Equals("ItemNumber"))
                                    {
                                        objQBItemDTO.ItemNumber = UtilityFunctions.ToLong(result.ReadElementContentAsString());
                                    }
                                    if (result.Name.ToString().Equals("IncomeAccount"))
                                    {
                                        objQBItemDTO.IncomeAccount = result.ReadElementContentAsString();
                                    }
                                    if (result.Name.ToString().Equals("ListID"))
                                    {
                                        objQBItemDTO.ListID = result.ReadElementContentAsString();
                                    }
                                    if (result.Name.ToString().Equals("Size"))
                                    {
                                        objQBItemDTO.Size = result.ReadElementContentAsString();
                                    }
                                    if (result.Name.ToString().Equals("TaxCode"))
                                    {
                                        objQBItemDTO.TaxCode = result.ReadElementContentAsString();
                                    }
                                    if (result.Name.ToString().Equals("UPC"))
                                    {
                                        objQBItemDTO.UPC = result.ReadElementContentAsString();
                                    }
                                    if (result.Name.ToString().Equals("Price1"))
                                    {
                                        objQBItemDTO.SalesPrice = UtilityFunctions.ToDouble(result.ReadElementContentAsString());
                                    }
                                    if (result.Name.ToString().Equals("MSRP"))
                                    {
                                        objQBItemDTO.MSRP = UtilityFunctions.ToDouble(result.ReadElementContentAsString());
                                    }
                                    if (result.Name.ToString().Equals("QuantityOnHand"))
                                    {
                                        // Stock is read once per item, on the first QuantityOnHand
                                        // element. itemcounter advances only here, so an item
                                        // without QuantityOnHand shifts the DOM index out of step
                                        // with the reader.
                                        if (!IsStoreQuatityAssign)
                                        {
                                            GetAvailableQuantityUsingXML(qbXMLMsgsSearch.Item(itemcounter), objAccountingSoftwareDTO, objQBItemDTO);
                                            itemcounter++;
                                            IsStoreQuatityAssign = true;
                                        }
                                    }
                                }
                                lstToReturn.Add(objQBItemDTO);
                                objQBItemDTO = null;
                                result.Close();
                            }
                        }
                        intOutputCnt += 1;
                    } while (lstTillRsOutPut.Count > intOutputCnt);
                }

                lstReturnResult.Add("0");
                lstReturnResult.Add("Success");
                lstReturnResult.Add(lstToReturn);
            }
            catch (System.Exception ex)
            {
                lstReturnResult.Add("1");
                lstReturnResult.Add("Error");
                if (connectionmsg != "")
                {
                    lstReturnResult.Add(connectionmsg);
                    connectionmsg = "";
                }
                else
                    lstReturnResult.Add(strErrorConnecttoQB);
            }
            finally
            {
                DisconnectFromQuickBooksXML();
            }
            return lstReturnResult;
        }
        /// <summary>
        /// Sets QtyOnHand and AvailableQty from the store column selected by PosStoreNo. Store 0
        /// uses company-wide QuantityOnHand. Stores 1 to 20 use OnHandStoreNN. Any other value
        /// leaves both unset.
        /// </summary>
        private void GetAvailableQuantityUsingXML(XmlNode ItemInventoryRet, AccountingSoftwareDTO objAccountingSoftwareDTO, QBDItemResponse objQBItemDTO)
        {
            try
            {
                switch (objAccountingSoftwareDTO.PosStoreNo)
                {
                    case 0:
                        // If the chosen column is missing, both quantities stay at their defaults.
                        if (ItemInventoryRet.SelectSingleNode("./QuantityOnHand") != null)
                        {
                            // Store 0 reads InnerXml, whereas the store columns read InnerText.
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnHand").InnerXml);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                // Available = on hand - on order, rounded to 2 places. For example
                                // 12.5 - 3 = 9.5. A missing QuantityOnOrder makes available equal
                                // on hand.
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnHand").InnerXml) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerXml), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnHand").InnerXml);
                            }
                        }
                        break;
                    case 1:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore01") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore01").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore01").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore01").InnerText);
                            }
                        }
                        break;
                    case 2:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore02") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore02").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore02").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore02").InnerText);
                            }
                        }
                        break;
                    case 3:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore03") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore03").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore03").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore03").InnerText);
                            }
                        }
                        break;
                    case 4:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore04") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore04").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore04").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore04").InnerText);
                            }
                        }
                        break;
                    case 5:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore05") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore05").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore05").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore05").InnerText);
                            }
                        }
                        break;
                    case 6:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore06") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore06").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore06").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore06").InnerText);
                            }
                        }
                        break;
                    case 7:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore07") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore07").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore07").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore07").InnerText);
                            }
                        }
                        break;
                    case 8:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore08") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore08").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore08").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore08").InnerText);
                            }
                        }
                        break;
                    case 9:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore09") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore09").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore09").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore09").InnerText);
                            }
                        }
                        break;
                    case 10:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore10") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore10").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore10").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore10").InnerText);
                            }
                        }
                        break;
                    case 11:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore11") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore11").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore11").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore11").InnerText);
                            }
                        }
                        break;
                    case 12:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore12") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore12").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore12").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore12").InnerText);
                            }
                        }
                        break;
                    case 13:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore13") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore13").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore13").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore13").InnerText);
                            }
                        }
                        break;
                    case 14:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore14") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore14").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore14").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore14").InnerText);
                            }
                        }
                        break;
                    case 15:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore15") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore15").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore15").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore15").InnerText);
                            }
                        }
                        break;
                    case 16:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore16") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore16").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore16").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore16").InnerText);
                            }
                        }
                        break;
                    case 17:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore17") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore17").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore17").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore17").InnerText);
                            }
                        }
                        break;
                    case 18:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore18") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore18").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore18").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore18").InnerText);
                            }
                        }
                        break;
                    case 19:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore19") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore19").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore19").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore19").InnerText);
                            }
                        }
                        break;
                    case 20:
                        if (ItemInventoryRet.SelectSingleNode("./OnHandStore20") != null)
                        {
                            objQBItemDTO.QtyOnHand = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore20").InnerText);
                            if (ItemInventoryRet.SelectSingleNode("./QuantityOnOrder") != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore20").InnerText) - UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./QuantityOnOrder").InnerText), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = UnifyDTO.UtilityFunctions.ToDouble(ItemInventoryRet.SelectSingleNode("./OnHandStore20").InnerText);
                            }
                        }
                        break;
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// QBFC item download, paged 1000 at a time, with the same version selection and progress
        /// math as the customer download. Every exception is turned into an error result.
        /// </summary>
        private ArrayList DownloadAllItemsUsingQBFC(AccountingSoftwareDTO objAccountingSoftwareDTO, String appID, bool IsDownloadInactive, bool isDownloadUpdateddataOnly, string UpdatedDate)
        {
            List<QBDItemResponse> lstQBItemDTO = new List<QBDItemResponse>();
            ArrayList OutputResult = new ArrayList();
            StringBuilder sMessage = null;
            Int64 iteratorRemainingCount = 0;
            string iteratorID = "";
            int int_max_count = 1000;
            long int_actual_count = 0;
            long int_total_count = 0;

            QBPOSFC3Lib.QBPOSSessionManager SessionManagerMain = null;
            try
            {
                SessionManagerMain = ConnectToQuickBooks(objAccountingSoftwareDTO, appID);
                if (SessionManagerMain != null)
                {
                    #region If QuickBooks Connect
                    #region 'Generating request packet as per QB Version'
                    QBPOSFC3Lib.IMsgSetRequest CustomerrequestSet = null;
                    // Same rule as the customer path: a file name ending in 4 or 5 gives (1,1),
                    // Version <= 7 gives (2,0), and anything else gives (3,0).
                    if (objAccountingSoftwareDTO.CompanyFileName.Substring(objAccountingSoftwareDTO.CompanyFileName.Length - 1, 1) == ("4") | objAccountingSoftwareDTO.CompanyFileName.Substring(objAccountingSoftwareDTO.CompanyFileName.Length - 1, 1) == ("5"))
                    {
                        CustomerrequestSet = SessionManagerMain.CreateMsgSetRequest(1, 1);
                    }
                    else if (objAccountingSoftwareDTO.Version <= 7)
                    {
                        CustomerrequestSet = SessionManagerMain.CreateMsgSetRequest(2, 0); // 2nd indicates the Version 7 format for request packet
                    }
                    else
                    {
                        CustomerrequestSet = SessionManagerMain.CreateMsgSetRequest(3, 0); // 3rd indicates the Version 8 format for request packet
                    }
                    CustomerrequestSet.Attributes.OnError = ENRqOnError.roeContinue;
                    #endregion
                    IItemInventoryQuery QBCustomersQuery;
                    QBCustomersQuery = CustomerrequestSet.AppendItemInventoryQueryRq();
                    QBCustomersQuery.iterator.SetValue(ENiterator.itStart);

                    QBCustomersQuery.MaxReturned.SetValue(int_max_count);
                    // OwnerID 0 brings back the built-in custom field values with each item.
                    QBCustomersQuery.OwnerIDList.Add("0");
                    IMsgSetResponse responseCustomersSet;
                    int iteration = 0;
                    //Because the response can't exceed more than 1MB, we need to loop
                    do
                    {
                        responseCustomersSet = SessionManagerMain.DoRequests(CustomerrequestSet);
                        IResponse response = null;
                        response = responseCustomersSet.ResponseList.GetAt(0);
                        // The remaining count is read from every page, as in the customer loop, so
                        // a refused page ends the loop. A page is processed only on status 0.
                        iteratorRemainingCount = response.iteratorRemainingCount;
                        if (response.StatusCode == 0)
                        {
                            iteratorID = response.iteratorID;

                            if (iteration == 0)
                            {
                                // Total estimate = remaining after page one + 1000. For example,
                                // 4200 remaining gives 5200.
                                int_total_count = iteratorRemainingCount + int_max_count;
                                if (int_total_count > int_max_count)
                                    int_actual_count = int_actual_count + int_max_count;
                            }
                            else
                            {
                                if (int_total_count > (int_actual_count + int_max_count))
                                    int_actual_count = int_actual_count + int_max_count;
                                else
                                    int_actual_count = int_total_count;
                            }
                            iteration++;

                            IItemInventoryRetList lstItemInventoryRet = null;
                            lstItemInventoryRet = (IItemInventoryRetList)response.Detail;

                            if (lstItemInventoryRet != null)
                            {
                                for (int intItemInventory = 0; intItemInventory <= lstItemInventoryRet.Count - 1; intItemInventory++)
                                {
                                    QBDItemResponse objQBItemDTO = new QBDItemResponse();
                                    IItemInventoryRet objQBItemRet = null;

                                    if (intItemInventory == 0)
                                    {
                                        sMessage = new StringBuilder();
                                        if (int_actual_count == 0)
                                            sMessage.Append("Retrieved ").Append((lstItemInventoryRet.Count)).Append(" products from ").Append((lstItemInventoryRet.Count)).Append(" products");
                                        else
                                            sMessage.Append("Retrieved ").Append((int_actual_count)).Append(" products from ").Append((int_total_count)).Append(" products");
                                    }
                                    objQBItemRet = lstItemInventoryRet.GetAt(intItemInventory);

                                    String strList = objQBItemRet.ItemType.GetValue().ToString();
                                    // Only these five item types are kept. Rows of any other type
                                    // are dropped from the result.
                                    if ((objQBItemRet.ItemType.GetValue().ToString().ToUpper().Trim() == "ITINVENTORY") | (objQBItemRet.ItemType.GetValue().ToString().ToUpper().Trim() == "ITGROUP") | (objQBItemRet.ItemType.GetValue().ToString().ToUpper().Trim() == "ITASSEMBLY") | (objQBItemRet.ItemType.GetValue().ToString().ToUpper().Trim() == "ITNONINVENTORY") | (objQBItemRet.ItemType.GetValue().ToString().ToUpper().Trim() == "ITSERVICE"))
                                    {
                                        if (objQBItemRet.ItemType.GetValue().ToString().ToUpper().Trim() == "ITINVENTORY")
                                            objQBItemDTO.ItemType = "Inventory Part";
                                        else if (objQBItemRet.ItemType.GetValue().ToString().ToUpper().Trim() == "ITGROUP")
                                            objQBItemDTO.ItemType = "Group";
                                        else if (objQBItemRet.ItemType.GetValue().ToString().ToUpper().Trim() == "ITASSEMBLY")
                                            objQBItemDTO.ItemType = "Assembly";
                                        else if (objQBItemRet.ItemType.GetValue().ToString().ToUpper().Trim() == "ITNONINVENTORY")
                                            objQBItemDTO.ItemType = "Non-inventory Part";
                                        else if (objQBItemRet.ItemType.GetValue().ToString().ToUpper().Trim() == "ITSERVICE")
                                            objQBItemDTO.ItemType = "Service";

                                        #region Item property assignment
                                        if (objQBItemRet.ALU != null)
                                            objQBItemDTO.ALU = objQBItemRet.ALU.GetValue();
                                        if (objQBItemRet.TimeModified != null)
                                            objQBItemDTO.LastModifiedDate = objQBItemRet.TimeModified.GetValue();
                                        if (objQBItemRet.Attribute != null)
                                            objQBItemDTO.Attribute = objQBItemRet.Attribute.GetValue();
                                        if (objQBItemRet.COGSAccount != null)
                                            objQBItemDTO.ExpenseAccount = objQBItemRet.COGSAccount.GetValue();
                                        if (objQBItemRet.Cost != null)
                                            objQBItemDTO.Cost = objQBItemRet.Cost.GetValue();
                                        if (objQBItemRet.Desc1 != null)
                                            objQBItemDTO.FullyQualifiedName = objQBItemRet.Desc1.GetValue();
                                        if (objQBItemRet.Desc2 != null)
                                            objQBItemDTO.ItemDescription = objQBItemRet.Desc2.GetValue();
                                        if (objQBItemRet.IncomeAccount != null)
                                            objQBItemDTO.IncomeAccount = objQBItemRet.IncomeAccount.GetValue();
                                        if (objQBItemRet.ItemNumber != null)
                                            objQBItemDTO.ItemNumber = objQBItemRet.ItemNumber.GetValue();
                                        if (objQBItemRet.ListID != null)
                                            objQBItemDTO.ListID = objQBItemRet.ListID.GetValue();
                                        if (objQBItemRet.MSRP != null)
                                            objQBItemDTO.MSRP = objQBItemRet.MSRP.GetValue();

                                        // Stock is read only when QuantityOnHand is present. The
                                        // store column is then chosen by PosStoreNo.
                                        if (objQBItemRet.QuantityOnHand != null)
                                        {
                                            GetAvailableQuantity(objQBItemRet, objAccountingSoftwareDTO, objQBItemDTO);
                                        }
                                        if (objQBItemRet.Size != null)
                                            objQBItemDTO.Size = objQBItemRet.Size.GetValue();
                                        if (objQBItemRet.TaxCode != null)
                                            objQBItemDTO.TaxCode = objQBItemRet.TaxCode.GetValue();
                                        if (objQBItemRet.UPC != null)
                                            objQBItemDTO.UPC = objQBItemRet.UPC.GetValue();
                                        if (objQBItemRet.VendorListID != null && objQBItemRet.VendorCode != null)
                                            objQBItemDTO.VendorName = objQBItemRet.VendorCode.GetValue();

                                        objQBItemDTO.SalesPrice = objQBItemRet.Price1.GetValue();

                                        // Manufacturer is read only for versions above 7.
                                        if (objAccountingSoftwareDTO.Version > 7)
                                        {
                                            if (objQBItemRet.Manufacturer != null)
                                                objQBItemDTO.ManufacturersPartName = objQBItemRet.Manufacturer.GetValue();
                                        }
                                        if (objQBItemRet.MSRP != null)
                                            objQBItemDTO.MSRP = (double)objQBItemRet.MSRP.GetValue();

                                        if (objQBItemRet.Weight != null)
                                            objQBItemDTO.Weight = (double)objQBItemRet.Weight.GetValue();
                                        #endregion

                                        lstQBItemDTO.Add(objQBItemDTO);

                                        objQBItemDTO = null;
                                    }
                                }
                            }
                            // Unlike the customer loop, the request set is cleared and a fresh
                            // query is appended for the next page. The continue request therefore
                            // carries no OwnerID filter.
                            CustomerrequestSet.ClearRequests();                                         //Clear the request, the request will be populate below
                            CustomerrequestSet.Attributes.OnError = ENRqOnError.roeContinue;
                            IItemInventoryQuery QBCustomerQuery = CustomerrequestSet.AppendItemInventoryQueryRq();
                            QBCustomerQuery.iterator.SetValue(ENiterator.itContinue);                   //Note that we're using the same request
                            QBCustomerQuery.iteratorID.SetValue(iteratorID);                            //Assign the iteratorID to the request
                            QBCustomerQuery.MaxReturned.SetValue(int_max_count);
                        }
                    } while (iteratorRemainingCount > 0);
                    OutputResult.Add("0");
                    OutputResult.Add("Success");
                    OutputResult.Add(lstQBItemDTO);
                    #endregion
                }
                else
                {
                    #region If QuickBooks Not Connect
                    OutputResult.Add("1");
                    OutputResult.Add("Error");
                    if (connectionmsg != "")
                    {
                        OutputResult.Add(connectionmsg);
                        connectionmsg = "";
                    }
                    else
                        OutputResult.Add(strErrorConnecttoQB);
                    #endregion
                }
            }
            catch (System.Exception ex1)
            {
                OutputResult.Add("1");
                OutputResult.Add("Error");
                if (connectionmsg != "")
                {
                    OutputResult.Add(connectionmsg);
                    connectionmsg = "";
                }
                else
                    OutputResult.Add(strErrorConnecttoQB);
            }
            finally
            {
                if (SessionManagerMain != null)
                {
                    DisconnectFromQuickBooks(SessionManagerMain);
                    SessionManagerMain = null;
                }
            }
            return OutputResult;
        }
        /// <summary>
        /// QBFC counterpart of GetAvailableQuantityUsingXML. Store 0 uses QuantityOnHand and stores
        /// 1 to 20 use OnHandStoreNN. QuantityOnCustomerOrder is subtracted and the result rounded
        /// to 2 places.
        /// </summary>
        private void GetAvailableQuantity(IItemInventoryRet orItemRet, AccountingSoftwareDTO objAccountingSoftwareDTO, QBDItemResponse objQBItemDTO)
        {
            try
            {
                switch (objAccountingSoftwareDTO.PosStoreNo)
                {
                    case 0:
                        if (orItemRet.QuantityOnHand != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.QuantityOnHand.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                // For example, on hand 40 with 7.25 on customer order gives
                                // available 32.75.
                                objQBItemDTO.AvailableQty = Math.Round((orItemRet.QuantityOnHand.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue()), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.QuantityOnHand.GetValue();
                            }
                        }
                        break;
                    case 1:
                        if (orItemRet.OnHandStore01 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore01.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore01.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore01.GetValue();
                            }
                        }
                        break;
                    case 2:
                        if (orItemRet.OnHandStore02 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore02.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore02.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore02.GetValue();
                            }
                        }
                        break;
                    case 3:
                        if (orItemRet.OnHandStore03 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore03.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore03.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore03.GetValue();
                            }
                        }
                        break;
                    case 4:
                        if (orItemRet.OnHandStore04 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore04.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore04.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore04.GetValue();
                            }
                        }
                        break;
                    case 5:
                        if (orItemRet.OnHandStore05 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore05.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore05.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore05.GetValue();
                            }
                        }
                        break;
                    case 6:
                        if (orItemRet.OnHandStore06 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore06.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore06.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore06.GetValue();
                            }
                        }
                        break;
                    case 7:
                        if (orItemRet.OnHandStore07 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore07.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore07.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore07.GetValue();
                            }
                        }
                        break;
                    case 8:
                        if (orItemRet.OnHandStore08 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore08.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore08.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore08.GetValue();
                            }
                        }
                        break;
                    case 9:
                        if (orItemRet.OnHandStore09 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore09.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore09.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore09.GetValue();
                            }
                        }
                        break;
                    case 10:
                        if (orItemRet.OnHandStore10 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore10.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore10.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore10.GetValue();
                            }
                        }
                        break;
                    case 11:
                        if (orItemRet.OnHandStore11 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore11.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore11.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore11.GetValue();
                            }
                        }
                        break;
                    case 12:
                        if (orItemRet.OnHandStore12 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore12.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore12.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore12.GetValue();
                            }
                        }
                        break;
                    case 13:
                        if (orItemRet.OnHandStore13 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore13.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore13.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore13.GetValue();
                            }
                        }
                        break;
                    case 14:
                        if (orItemRet.OnHandStore14 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore14.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore14.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore14.GetValue();
                            }
                        }
                        break;
                    case 15:
                        if (orItemRet.OnHandStore15 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore15.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore15.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore15.GetValue();
                            }
                        }
                        break;
                    case 16:
                        if (orItemRet.OnHandStore16 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore16.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore16.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore16.GetValue();
                            }
                        }
                        break;
                    case 17:
                        if (orItemRet.OnHandStore17 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore17.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore17.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore17.GetValue();
                            }
                        }
                        break;
                    case 18:
                        if (orItemRet.OnHandStore18 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore18.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore18.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore18.GetValue();
                            }
                        }
                        break;
                    case 19:
                        if (orItemRet.OnHandStore19 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore19.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore19.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore19.GetValue();
                            }
                        }
                        break;
                    case 20:
                        if (orItemRet.OnHandStore20 != null)
                        {
                            objQBItemDTO.QtyOnHand = orItemRet.OnHandStore20.GetValue();
                            if (orItemRet.QuantityOnCustomerOrder != null)
                            {
                                objQBItemDTO.AvailableQty = Math.Round(orItemRet.OnHandStore20.GetValue() - orItemRet.QuantityOnCustomerOrder.GetValue(), 2);
                            }
                            else
                            {
                                objQBItemDTO.AvailableQty = orItemRet.OnHandStore20.GetValue();
                            }
                        }
                        break;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Configure QUickbooks POS Methods

        /// <summary>
        /// One batched request gathers customer types, tax codes and tax items, shipping providers,
        /// price levels, item custom fields, vendors and departments. Everything is flattened into
        /// QBDOtherDataResponse rows tagged by Type.
        /// </summary>
        public override ArrayList DownloadConfigureStoreData(AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            List<QBDOtherDataResponse> OutputResult = new List<QBDOtherDataResponse>();
            QBDOtherDataResponse objSalesTransactionResponse = new QBDOtherDataResponse();
            QBPOSFC3Lib.QBPOSSessionManager SessionManagerMain = null;
            ArrayList lstResult = null;
            try
            {
                String strItemInventoryListID = "";
                int VersionDB = 0;
                lstResult = new ArrayList();
                VersionDB = objAccountingSoftwareDTO.Version;
                SessionManagerMain = ConnectToQuickBooks(objAccountingSoftwareDTO, applicationName);
                // Create a new set of query to the request set that we can invoke the specific qbXML version
                if (SessionManagerMain != null)
                {
                    IMsgSetRequest ListQuerySet = null;
                    // Only the 4/5 file suffix selects (1,1). There is no Version 8 branch here,
                    // unlike the download paths.
                    if (objAccountingSoftwareDTO.CompanyFileName.Substring(objAccountingSoftwareDTO.CompanyFileName.Length - 1, 1) == ("4") | objAccountingSoftwareDTO.CompanyFileName.Substring(objAccountingSoftwareDTO.CompanyFileName.Length - 1, 1) == ("5"))
                    {
                        ListQuerySet = SessionManagerMain.CreateMsgSetRequest(1, 1); // 1st indicates the Version 9 format for request packet
                    }
                    else
                    {
                        ListQuerySet = SessionManagerMain.CreateMsgSetRequest(2, 0);
                    }

                    ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;

                    // The order of appends fixes the response indexes: customer 0, company 1, item
                    // 2, vendor 3, department 4.
                    ListQuerySet.AppendCustomerQueryRq();
                    ICompanyQuery qbCompanyRequest = ListQuerySet.AppendCompanyQueryRq();
                    qbCompanyRequest.OwnerIDList.Add("0");

                    IItemInventoryQuery QBCustomersQuery;
                    QBCustomersQuery = ListQuerySet.AppendItemInventoryQueryRq();
                    QBCustomersQuery.iterator.SetValue(ENiterator.itStart);
                    // Only one item is fetched, so custom field names come from that single item's
                    // DataExtRetList.
                    QBCustomersQuery.MaxReturned.SetValue(1);

                    QBCustomersQuery.OwnerIDList.Add("0");

                    ListQuerySet.AppendVendorQueryRq();

                    ListQuerySet.AppendDepartmentQueryRq();

                    IMsgSetResponse responseSet = null;
                    responseSet = SessionManagerMain.DoRequests(ListQuerySet);
                    IResponse response = null;

                    #region Customer Type
                    response = responseSet.ResponseList.GetAt(0);
                    ICustomerRetList retListCustomer = null;
                    retListCustomer = (ICustomerRetList)response.Detail;
                    if (retListCustomer != null)
                    {
                        int intCustomer = 0;
                        ArrayList rStr = new ArrayList();

                        for (intCustomer = 0; intCustomer <= retListCustomer.Count - 1; intCustomer++)
                        {
                            ICustomerRet ret = null;
                            ret = retListCustomer.GetAt(intCustomer);
                            if (ret.CustomerType != null)
                            {
                                strItemInventoryListID = ret.CustomerType.GetValue();
                                // Customer types are deduplicated. The type text serves as both
                                // description and ID.
                                if (!rStr.Contains(strItemInventoryListID))
                                {
                                    rStr.Add(strItemInventoryListID);
                                    objSalesTransactionResponse = new QBDOtherDataResponse();
                                    objSalesTransactionResponse.Description = strItemInventoryListID;
                                    objSalesTransactionResponse.ListID = strItemInventoryListID;
                                    objSalesTransactionResponse.Type = "CUSTOMER TYPE";
                                    OutputResult.Add(objSalesTransactionResponse);
                                    objSalesTransactionResponse = null;
                                }
                            }
                        }
                    }
                    #endregion

                    #region Sales tax

                    response = responseSet.ResponseList.GetAt(1);
                    ICompanyRet qbCompanyResponse = null;
                    qbCompanyResponse = (ICompanyRet)response.Detail;
                    // The company response is cast without a status check. If the company query
                    // failed, Detail is null and this line throws, which produces the error
                    // result.
                    if (qbCompanyResponse.TaxRecordList != null)
                    {
                        int intTaxRecord = 0;
                        if (qbCompanyResponse.TaxRecordList.Count > 0)
                        {
                            String strTaxRecord = "";
                            ArrayList rStr = new ArrayList();
                            ArrayList SalesTaxItemArrayList = new ArrayList();
                            for (intTaxRecord = 0; intTaxRecord <= qbCompanyResponse.TaxRecordList.Count - 1; intTaxRecord++)
                            {
                                ITaxRecord retTaxRecord = null;
                                retTaxRecord = qbCompanyResponse.TaxRecordList.GetAt(intTaxRecord);
                             
                                if (retTaxRecord.POSTaxCode != null)
                                {
                                    strTaxRecord = retTaxRecord.POSTaxCode.GetValue();

                                    if (!rStr.Contains(strTaxRecord.ToString()))
                                    {
                                        rStr.Add(strTaxRecord.ToString());
                                        objSalesTransactionResponse = new QBDOtherDataResponse();
                                        objSalesTransactionResponse.Description = retTaxRecord.POSTaxCode.GetValue();
                                        // Tax code list IDs are requested only when the stored
                                        // Version is 8 or higher. Below that, the ID is left
                                        // empty.
                                        if (VersionDB >= 8)
                                            objSalesTransactionResponse.ListID = retTaxRecord.POSTaxCodeListID.GetValue();
                                        else
                                            objSalesTransactionResponse.ListID = "";
                                        objSalesTransactionResponse.Type = "SALES TAX CODE";
                                        OutputResult.Add(objSalesTransactionResponse);
                                        objSalesTransactionResponse = null;
                                    }
                                }

                                ITaxRecord retTaxRecord2 = null;
                                retTaxRecord2 = qbCompanyResponse.TaxRecordList.GetAt(intTaxRecord);
                                strItemInventoryListID = retTaxRecord2.TaxCategory.GetValue();
                                if (!SalesTaxItemArrayList.Contains(strItemInventoryListID))
                                {
                                    String strTaxpercent = "";
                                    if (retTaxRecord2.TaxPercent == null)
                                    {
                                        strTaxpercent = "0";
                                    }
                                    else
                                    {
                                        strTaxpercent = UtilityFunctions.ToStr(retTaxRecord2.TaxPercent.GetValue());
                                    }
                                    objSalesTransactionResponse = new QBDOtherDataResponse();
                                    objSalesTransactionResponse.Description = strItemInventoryListID;
                                    objSalesTransactionResponse.ListID = "";
                                    objSalesTransactionResponse.Type = "SALES TAX ITEM";
                                    objSalesTransactionResponse.CategoryType = strTaxpercent;
                                    OutputResult.Add(objSalesTransactionResponse);
                                    objSalesTransactionResponse = null;
                                    // The list holds each tax category followed by its percent.
                                    // The Contains check above therefore compares against both
                                    // kinds of entry.
                                    SalesTaxItemArrayList.Add(strItemInventoryListID);
                                    SalesTaxItemArrayList.Add(strTaxpercent);
                                }
                            }
                        }
                    }
                    #endregion

                    #region Shipp From, Shipment Method, Custom Field
                    if (qbCompanyResponse.ShippingProviderList != null)
                    {
                        if (qbCompanyResponse.ShippingProviderList.Count > 0)
                        {
                            int intshippingrecord = 0;
                            for (intshippingrecord = 0; intshippingrecord <= qbCompanyResponse.ShippingProviderList.Count - 1; intshippingrecord++)
                            {
                                objSalesTransactionResponse = new QBDOtherDataResponse();
                                objSalesTransactionResponse.Description = qbCompanyResponse.ShippingProviderList.GetAt(intshippingrecord).ToString();
                                objSalesTransactionResponse.ListID = "";
                                objSalesTransactionResponse.Type = "SHIPMENT METHODS";
                                OutputResult.Add(objSalesTransactionResponse);
                                objSalesTransactionResponse = null;
                            }
                        }
                    }
                    #endregion

                    #region OUTPUT Fill
                    // Each of the five price levels is emitted only if it has a name. Its Type
                    // string goes into ListID.
                    if (qbCompanyResponse.PriceLevel1 != null)
                    {
                        if (qbCompanyResponse.PriceLevel1.Name != null)
                        {
                            objSalesTransactionResponse = new QBDOtherDataResponse();
                            objSalesTransactionResponse.Description = qbCompanyResponse.PriceLevel1.Name.GetValue();
                            objSalesTransactionResponse.ListID = qbCompanyResponse.PriceLevel1.Type.GetAsString();
                            objSalesTransactionResponse.Type = "PRICE LEVEL";
                            OutputResult.Add(objSalesTransactionResponse);
                            objSalesTransactionResponse = null;
                        }
                    }
                    if (qbCompanyResponse.PriceLevel2 != null)
                    {
                        if (qbCompanyResponse.PriceLevel2.Name != null)
                        {
                            objSalesTransactionResponse = new QBDOtherDataResponse();
                            objSalesTransactionResponse.Description = qbCompanyResponse.PriceLevel2.Name.GetValue();
                            objSalesTransactionResponse.ListID = qbCompanyResponse.PriceLevel2.Type.GetAsString();
                            objSalesTransactionResponse.Type = "PRICE LEVEL";
                            OutputResult.Add(objSalesTransactionResponse);
                            objSalesTransactionResponse = null;
                        }
                    }
                    if (qbCompanyResponse.PriceLevel3 != null)
                    {
                        if (qbCompanyResponse.PriceLevel3.Name != null)
                        {
                            objSalesTransactionResponse = new QBDOtherDataResponse();
                            objSalesTransactionResponse.Description = qbCompanyResponse.PriceLevel3.Name.GetValue();
                            objSalesTransactionResponse.ListID = qbCompanyResponse.PriceLevel3.Type.GetAsString();
                            objSalesTransactionResponse.Type = "PRICE LEVEL";
                            OutputResult.Add(objSalesTransactionResponse);
                            objSalesTransactionResponse = null;
                        }
                    }
                    if (qbCompanyResponse.PriceLevel4 != null)
                    {
                        if (qbCompanyResponse.PriceLevel4.Name != null)
                        {
                            objSalesTransactionResponse = new QBDOtherDataResponse();
                            objSalesTransactionResponse.Description = qbCompanyResponse.PriceLevel4.Name.GetValue();
                            objSalesTransactionResponse.ListID = qbCompanyResponse.PriceLevel4.Type.GetAsString();
                            objSalesTransactionResponse.Type = "PRICE LEVEL";
                            OutputResult.Add(objSalesTransactionResponse);
                            objSalesTransactionResponse = null;
                        }
                    }
                    if (qbCompanyResponse.PriceLevel5 != null)
                    {
                        if (qbCompanyResponse.PriceLevel5.Name != null)
                        {
                            objSalesTransactionResponse = new QBDOtherDataResponse();
                            objSalesTransactionResponse.Description = qbCompanyResponse.PriceLevel5.Name.GetValue();
                            objSalesTransactionResponse.ListID = qbCompanyResponse.PriceLevel5.Type.GetAsString();
                            objSalesTransactionResponse.Type = "PRICE LEVEL";
                            OutputResult.Add(objSalesTransactionResponse);
                            objSalesTransactionResponse = null;
                        }
                    }

                    #endregion

                    #region Custom Fields
                    response = responseSet.ResponseList.GetAt(2);

                    // Custom fields are read only when the item query succeeded. Warnings are
                    // skipped here.
                    if (response.StatusCode == 0)
                    {
                        IItemInventoryRetList retitemList = null;
                        retitemList = (IItemInventoryRetList)response.Detail;
                        if (retitemList != null)
                        {
                            int intiteminventory = 0;
                            for (intiteminventory = 0; intiteminventory <= retitemList.Count - 1; intiteminventory++)
                            {
                                IItemInventoryRet ret = null;
                                ret = retitemList.GetAt(intiteminventory);
                                if (ret.DataExtRetList != null)
                                {
                                    if (ret.DataExtRetList.Count > 0)
                                    {
                                        int dataext = 0;
                                        for (dataext = 0; dataext <= ret.DataExtRetList.Count - 1; dataext++)
                                        {
                                            objSalesTransactionResponse = new QBDOtherDataResponse();
                                            objSalesTransactionResponse.Description = ret.DataExtRetList.GetAt(dataext).DataExtName.GetValue();
                                            objSalesTransactionResponse.ListID = ret.DataExtRetList.GetAt(dataext).OwnerID.GetValue();
                                            objSalesTransactionResponse.Type = "CUSTOM FIELD";
                                            OutputResult.Add(objSalesTransactionResponse);
                                            objSalesTransactionResponse = null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion

                    #region Vendor

                    response = responseSet.ResponseList.GetAt(3);
                    IVendorRetList retVendorList = null; ;
                    retVendorList = (IVendorRetList)response.Detail;
                    if (retVendorList != null)
                    {
                        int intVendor = 0;
                        if (retVendorList.Count > 0)
                        {
                            for (intVendor = 0; intVendor <= retVendorList.Count - 1; intVendor++)
                            {
                                IVendorRet ret = null;
                                ret = retVendorList.GetAt(intVendor);
                                if (ret != null)
                                {
                                    objSalesTransactionResponse = new QBDOtherDataResponse();
                                    objSalesTransactionResponse.Description = ret.CompanyName.GetValue();
                                    objSalesTransactionResponse.ListID = ret.ListID.GetValue();
                                    objSalesTransactionResponse.Type = "VENDOR";
                                    OutputResult.Add(objSalesTransactionResponse);
                                    objSalesTransactionResponse = null;
                                }
                            }
                        }
                    }
                    #endregion

                    #region Department
                    response = null;
                    response = responseSet.ResponseList.GetAt(4);
                    IDepartmentRetList retDepartmentList = null;
                    retDepartmentList = (IDepartmentRetList)response.Detail;
                    if (retDepartmentList != null)
                    {
                        int intDepartment = 0;
                        if (retDepartmentList.Count > 0)
                        {
                            for (intDepartment = 0; intDepartment <= retDepartmentList.Count - 1; intDepartment++)
                            {
                                IDepartmentRet ret = null;
                                ret = retDepartmentList.GetAt(intDepartment);
                                if (ret != null)
                                {
                                    objSalesTransactionResponse = new QBDOtherDataResponse();
                                    objSalesTransactionResponse.Description = ret.DepartmentName.GetValue();
                                    objSalesTransactionResponse.ListID = ret.ListID.GetValue();
                                    objSalesTransactionResponse.Type = "DEPARTMENT";
                                    objSalesTransactionResponse.CategoryType = ret.DepartmentCode.GetValue();
                                    OutputResult.Add(objSalesTransactionResponse);
                                    objSalesTransactionResponse = null;
                                }
                            }
                        }
                    }
                    #endregion

                    lstResult.Add("0");
                    lstResult.Add("Success");
                    lstResult.Add(OutputResult);

                }
                else
                {
                    lstResult.Add("1");
                    lstResult.Add("Error");
                    lstResult.Add(strErrorConnecttoQB);
                }
            }
            catch (System.Exception ex)
            {
                lstResult.Add("1");
                lstResult.Add("Error");
                if (connectionmsg != "")
                {
                    lstResult.Add(connectionmsg);
                    connectionmsg = "";
                }
                else
                    lstResult.Add(strErrorConnecttoQB);
            }
            finally
            {
                if (SessionManagerMain != null)
                    DisconnectFromQuickBooks(SessionManagerMain);
                // This is set to null before the check below, so that check never passes.
                SessionManagerMain = null;
                if (SessionManagerMain != null)
                    SessionManagerMain = null;
            }
            return lstResult;
        }

        #endregion

        #region Post to Quickbooks Methods

        #region Customer Creation Method
        /// <summary>
        /// Creates one customer from the order's shipping name and address. Success returns a
        /// dictionary keyed by the new ListID. Failure returns one keyed by "First Last", with an
        /// empty ListID.
        /// </summary>
        private Dictionary<String, QBDCustomerResponse> CreateCustomer(ref SalesReceiptPOSAddRq invoice, IMsgSetRequest ListQuerySet, CustomerPostSetting objCustomerSettings)
        {
            Dictionary<String, QBDCustomerResponse> createdCustomerDictionary = null;
            QBDCustomerResponse createdCustomer = null;
            IResponse response = null;

            try
            {
                // This always uses format (2,0), whatever the company file suffix. The passed-in
                // request set is replaced.
                ListQuerySet = sessionManager.CreateMsgSetRequest(2, 0); // 2nd indicates the Version 7 format for request packet
                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;
                ICustomerAdd qbCustomerAdd = ListQuerySet.AppendCustomerAddRq();
                string FirstName = "";
                string LastName = "";
                // The first word becomes the first name and the last word the last name. "Mary Ann
                // Smith" gives Mary / Smith. A name without a space leaves both empty.
                if (invoice.SalesReceiptAdd.ShippingInformation.AddressName.Contains(" "))
                {
                    FirstName = invoice.SalesReceiptAdd.ShippingInformation.AddressName.Substring(0, invoice.SalesReceiptAdd.ShippingInformation.AddressName.IndexOf(" "));
                    LastName = invoice.SalesReceiptAdd.ShippingInformation.AddressName.Substring(invoice.SalesReceiptAdd.ShippingInformation.AddressName.LastIndexOf(" ") + 1);
                }
                qbCustomerAdd.FirstName.SetValue(FirstName);
                qbCustomerAdd.LastName.SetValue(LastName);
                qbCustomerAdd.Phone.SetValue(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.ShippingInformation.Phone));

                // The full address name is written into the billing Street field.
                qbCustomerAdd.BillAddress.Street.SetValue(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.ShippingInformation.AddressName));
                qbCustomerAdd.BillAddress.City.SetValue(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.ShippingInformation.City));
                qbCustomerAdd.BillAddress.Country.SetValue(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.ShippingInformation.Country));
                qbCustomerAdd.BillAddress.PostalCode.SetValue(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.ShippingInformation.PostalCode));
                qbCustomerAdd.BillAddress.State.SetValue(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.ShippingInformation.State));
                string AddressName = UtilityFunctions.ToStr(invoice.SalesReceiptAdd.ShippingInformation.AddressName);
                IShipAddress shippingAdd = qbCustomerAdd.ShipAddressList.Append();
                shippingAdd.City.SetValue(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.ShippingInformation.City));
                shippingAdd.Country.SetValue(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.ShippingInformation.Country));
                shippingAdd.PostalCode.SetValue(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.ShippingInformation.PostalCode));
                shippingAdd.State.SetValue(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.ShippingInformation.State));

                Dictionary<String, SalesReceiptPOSAddRq> ordersgroup = new Dictionary<string, SalesReceiptPOSAddRq>();
                createdCustomerDictionary = new Dictionary<string, QBDCustomerResponse>();
                response = sessionManager.DoRequests(ListQuerySet).ResponseList.GetAt(0);
                if (response.StatusCode == 0)
                {
                    ICustomerRet retCustomerAdd = (ICustomerRet)response.Detail;
                    createdCustomer = new QBDCustomerResponse();
                    if (retCustomerAdd.FullName != null && UtilityFunctions.ToStr(retCustomerAdd.FullName.GetValue()) != "")
                        createdCustomer.Fullname = retCustomerAdd.FullName.GetValue();
                    else
                        createdCustomer.Fullname = "";

                    if (retCustomerAdd.ListID != null && UtilityFunctions.ToStr(retCustomerAdd.ListID.GetValue()) != "")
                        createdCustomer.ListID = retCustomerAdd.ListID.GetValue();
                    else
                        createdCustomer.ListID = "";

                    if (retCustomerAdd.FirstName != null && UtilityFunctions.ToStr(retCustomerAdd.FirstName.GetValue()) != "")
                        createdCustomer.FirstName = retCustomerAdd.FirstName.GetValue();
                    else
                        createdCustomer.FirstName = "";

                    if (retCustomerAdd.LastName != null && UtilityFunctions.ToStr(retCustomerAdd.LastName.GetValue()) != "")
                        createdCustomer.LastName = retCustomerAdd.LastName.GetValue();
                    else
                        createdCustomer.LastName = "";

                    if (retCustomerAdd.EMail != null && UtilityFunctions.ToStr(retCustomerAdd.EMail.GetValue()) != "")
                        createdCustomer.EmailAddress = retCustomerAdd.EMail.GetValue();
                    else
                        createdCustomer.EmailAddress = "";

                    if (retCustomerAdd.CompanyName != null && UtilityFunctions.ToStr(retCustomerAdd.CompanyName.GetValue()) != "")
                        createdCustomer.CompanyName = retCustomerAdd.CompanyName.GetValue();
                    else
                        createdCustomer.CompanyName = "";

                    createdCustomer.ProfileID = objCustomerSettings.ProfileID;

                    invoice.SalesReceiptAdd.CustomerListID = createdCustomer.ListID;
                    createdCustomerDictionary.Add(createdCustomer.ListID, createdCustomer);
                    createdCustomer = null;
                }
                else
                {
                    createdCustomer = new QBDCustomerResponse();
                    // On failure the key is the split name, so "Mary Smith" becomes the key. The
                    // status message is not copied into Message.
                    createdCustomer.Fullname = createdCustomer.Fullname = FirstName + " " + LastName;
                    createdCustomer.ProfileID = objCustomerSettings.ProfileID;

                    createdCustomerDictionary.Add(createdCustomer.Fullname, createdCustomer);
                    createdCustomer = null;
                }

            }
            catch (Exception)
            {
                throw;
            }
            return createdCustomerDictionary;
        }
        #endregion

        #region Posting Sales Recipt in QBXML

        /// <summary>
        /// Wraps the serialized request in a qbXML 12.0 envelope with stopOnError, sends it on the
        /// given ticket, and logs the request, response and error text to file. The XML processor
        /// session is always closed afterwards.
        /// </summary>
        public string PostDataToQuickBooks(AccountingSoftwareDTO objAccountingSoftwareDTO, String postdata, String p_ticket)
        {
            string strOutPut = "";

            try
            {
                XDocument xdoc = XDocument.Parse(postdata);
                // Every element whose combined text is empty is dropped, so empty optional tags
                // are not sent. Removing a parent also removes its empty children.
                xdoc.Descendants().Where(e => string.IsNullOrEmpty(e.Value)).Remove();
                string versiontag = "<?xml version=\"1.0\" encoding=\"utf-8\"?><?qbxml version=\"12.0\"?>";
                postdata = versiontag + "<QBXML><QBXMLMsgsRq onError=\"stopOnError\">" + xdoc.ToString() + "</QBXMLMsgsRq></QBXML>";
                WriteToFile("Request :" + postdata);
                // This sends through rp2, the QBXMLRP2 session the ticket passed in belongs to.
                strOutPut = rp2.ProcessRequest(p_ticket, postdata);
                WriteToFile("Response :" + strOutPut);
            }
            catch (System.Exception ex)
            {
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    WriteToFile("Error :" + ex.InnerException.Message);
                }
                else
                {
                    WriteToFile("Error  :" + ex.Message);
                }
                throw ex;
            }
            finally
            {
                DisconnectFromQuickBooksXML();
            }
            return strOutPut;
        }
        /// <summary>
        /// Functions to Convert Orders Into Sales Orders
        /// </summary>
        /// <param name="OrdersToPost"></param>
        /// <param name="objAccountingSoftwareDTO"></param>
        public override ArrayList PostToQuickBooks_SalesRecipt(QBDPostRequest OrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            Dictionary<String, QBDCustomerResponse> createdCustomerDictionary = null;
            Dictionary<String, QBDItemResponse> createdItemDictionary = null;
            Dictionary<String, QBDItemResponse> listItemAdditionalTemp = null;
            List<QBDOrderTransactionResponse> allTransactions = null;
            QBDOrderTransactionResponse singleTransactionResponse = null;
            Dictionary<String, QBDCustomerResponse> dictionaryCustomer = null;
            ItemPostSetting objSettingsInventory = null;
            CustomerPostSetting objCustomerSettings = null;
            ArrayList OutputResult = null;
            try
            {
                OutputResult = new ArrayList();
                IMsgSetRequest ListQuerySet = null;
                // The connection opens with an empty app ID. This replaces the shared
                // sessionManager used by every helper below.
                sessionManager = ConnectToQuickBooks(objAccountingSoftwareDTO, "");
                if (objAccountingSoftwareDTO.CompanyFileName.Substring(objAccountingSoftwareDTO.CompanyFileName.Length-1, 1) == ("4") | objAccountingSoftwareDTO.CompanyFileName.Substring(objAccountingSoftwareDTO.CompanyFileName.Length-1, 1) == ("5"))
                    ListQuerySet = sessionManager.CreateMsgSetRequest(1, 1); // version 9    
                else
                    ListQuerySet = sessionManager.CreateMsgSetRequest(2, 0); // defaults is Version 7    

                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;

                createdCustomerDictionary = new Dictionary<String, QBDCustomerResponse>();
                listItemAdditionalTemp = new Dictionary<String, QBDItemResponse>();
                createdItemDictionary = new Dictionary<String, QBDItemResponse>();
                allTransactions = new List<QBDOrderTransactionResponse>();
                foreach (OrderPostRequest item in OrdersToPost.TransactionToCreate)
                {
                    objSettingsInventory = OrdersToPost.ItemSetting;
                    objCustomerSettings = OrdersToPost.CustomerSetting;
                    SalesReceiptPOSAddRq invoice = CommonUtility.convertJsonToObject<SalesReceiptPOSAddRq>(item.OrderPostDetail);
                    // An order whose JSON does not parse is reported with its raw detail and
                    // skipped.
                    if (invoice == null)
                    {
                        singleTransactionResponse = new QBDOrderTransactionResponse();
                        singleTransactionResponse.OrderID = item.OrderID;
                        singleTransactionResponse.QBDTransactionMessage = "Error While Parsing SalesReceipt" + item.OrderPostDetail;
                        allTransactions.Add(singleTransactionResponse);
                    }
                    else
                    {
                        // A customer is created only when the order has no customer ListID.
                        if (UtilityFunctions.ToStr(invoice.SalesReceiptAdd.CustomerListID) == "")
                        {
                            dictionaryCustomer = CreateCustomer(ref invoice, ListQuerySet, objCustomerSettings);
                        }
                        if ((dictionaryCustomer != null && dictionaryCustomer.Count > 0) || invoice.SalesReceiptAdd.CustomerListID != "") //if Order is for existing customer or customer is created in same
                        {
                            // CreateCustomer gives the one customer it tried to create; an empty
                            // ListID means it was not created.
                            if (dictionaryCustomer != null && dictionaryCustomer.Values.First().ListID == "")
                            {
                                singleTransactionResponse = new QBDOrderTransactionResponse();
                                singleTransactionResponse.OrderID = item.OrderID;
                                singleTransactionResponse.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "customer") + dictionaryCustomer.Values.First().Message;
                                allTransactions.Add(singleTransactionResponse);
                                continue;
                            }
                            if (dictionaryCustomer != null)
                                createdCustomerDictionary[invoice.SalesReceiptAdd.CustomerListID] = dictionaryCustomer.Values.First();

                            bool isMulitpleItemFound = false;

                            // A false return (lookup threw) is reported as a search error for the
                            // whole order.
                            if (SearchItemForSalesRecipt(ref invoice, objAccountingSoftwareDTO, objSettingsInventory, ListQuerySet, ref listItemAdditionalTemp, ref isMulitpleItemFound))
                            {
                                // If any lookup value matched more than one item, the order is
                                // skipped with no receipt.
                                if (isMulitpleItemFound)
                                {
                                    singleTransactionResponse = new QBDOrderTransactionResponse();
                                    singleTransactionResponse.OrderID = item.OrderID;
                                    singleTransactionResponse.QBDTransactionMessage = "Multiple item found in QuickBooks";
                                    allTransactions.Add(singleTransactionResponse);
                                    continue;
                                }

                                createdItemDictionary = new Dictionary<String, QBDItemResponse>();

                                for (int lstReceipt = 0; lstReceipt < invoice.SalesReceiptAdd.SalesReceiptItemAdd.Count; lstReceipt++)
                                {
                                    string key = ItemKey(invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt], objSettingsInventory);
                                    if (UtilityFunctions.ToStr(invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].ListID) == "" && UtilityFunctions.ToStr(listItemAdditionalTemp[key].ListID) != "")
                                    {
                                        invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].ListID = UtilityFunctions.ToStr(listItemAdditionalTemp[key].ListID);

                                        createdItemDictionary.Remove(invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].Desc1);
                                    }

                                    if (invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].ListID == "")
                                    {
                                        // Lines still without a ListID are queued for creation,
                                        // keyed by their lookup value.
                                        createdItemDictionary[key] = new QBDItemResponse();
                                    }
                                }

                                if (createdItemDictionary.Count > 0)
                                {
                                    if (CreateUnfoundItemSalesRecipt(ref invoice, ListQuerySet, objSettingsInventory, ref createdItemDictionary, item.ItemInventory))
                                    {
                                        bool isAllInventoryCreated = true;
                                        foreach (KeyValuePair<String, QBDItemResponse> obj in createdItemDictionary)
                                        {
                                            // One failed creation rejects the whole order.
                                            // Remaining entries are not checked.
                                            if (obj.Value.ListID == "")
                                            {
                                                singleTransactionResponse = new QBDOrderTransactionResponse();
                                                singleTransactionResponse.OrderID = item.OrderID;
                                                singleTransactionResponse.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Items") + obj.Value.Message;
                                                allTransactions.Add(singleTransactionResponse);
                                                isAllInventoryCreated = false;
                                                break;
                                            }
                                            else
                                            {
                                                // Created items are recorded in the shared map so
                                                // later orders in this batch find them without a new
                                                // lookup.
                                                listItemAdditionalTemp[obj.Key] = obj.Value;
                                                // Every line with this lookup value receives the
                                                // new ListID.
                                                invoice.SalesReceiptAdd.SalesReceiptItemAdd.Where(dto => ItemKey(dto, objSettingsInventory) == obj.Key).ToList().ForEach(dto => dto.ListID = obj.Value.ListID);
                                            }
                                        }

                                        if (isAllInventoryCreated)
                                        {

                                            // This XML string is built but not used by the posting
                                            // below.
                                            String str = new GenericXMLSerialization().ConvertObjectToXML(invoice);
                                            try
                                            {
                                                // The QBXMLRP2 session opens once and the ticket is
                                                // reused for every later order in this instance.
                                                // Connection type and file mode are parsed from the
                                                // DTO enum names.
                                                if (rp2 == null)
                                                {
                                                    rp2 = new Interop.QBXMLRP2.RequestProcessor2();
                                                    rp2.OpenConnection2(app_ID, app_ID, (QBXMLRPConnectionType)Enum.Parse(typeof(QBXMLRPConnectionType), objAccountingSoftwareDTO.ENConnectionType.ToString()));
                                                    ticket = rp2.BeginSession(objAccountingSoftwareDTO.CompanyFileName, (QBFileMode)Enum.Parse(typeof(QBFileMode), objAccountingSoftwareDTO.CompanyFileMode.ToString()));
                                                }
                                                String json = CommonUtility.covertObjectToJson(invoice);
                                                // The invoice goes JSON then XML under a
                                                // SalesReceiptAddRq root before posting.
                                                String xmlstr = CommonUtility.ConvertJasonToXml(json, "SalesReceiptAddRq");
                                                String strOutPut = PostDataToQuickBooks(objAccountingSoftwareDTO, xmlstr, ticket);
                                                allTransactions.Add(WalkSalesReceiptAddRs(strOutPut, item.OrderID));
                                            }
                                            catch (Exception ex)
                                            {
                                                // Posting failures are reported under the "Search
                                                // Items" wording.
                                                singleTransactionResponse = new QBDOrderTransactionResponse();
                                                singleTransactionResponse.OrderID = item.OrderID;
                                                if (ex.InnerException != null && ex.InnerException.Message != null)
                                                {
                                                    singleTransactionResponse.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Items") + ex.InnerException.Message;
                                                }
                                                else
                                                {
                                                    singleTransactionResponse.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Items") + ex.Message;
                                                }
                                                allTransactions.Add(singleTransactionResponse);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        singleTransactionResponse = new QBDOrderTransactionResponse();
                                        singleTransactionResponse.OrderID = item.OrderID;
                                        singleTransactionResponse.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Items");
                                        allTransactions.Add(singleTransactionResponse);
                                    }
                                }
                                else
                                {
                                    String str = new GenericXMLSerialization().ConvertObjectToXML(invoice);
                                    try
                                    {
                                        if (rp2 == null)
                                        {
                                            rp2 = new Interop.QBXMLRP2.RequestProcessor2();
                                            rp2.OpenConnection2(app_ID, app_ID, (QBXMLRPConnectionType)Enum.Parse(typeof(QBXMLRPConnectionType), objAccountingSoftwareDTO.ENConnectionType.ToString()));
                                            ticket = rp2.BeginSession(objAccountingSoftwareDTO.CompanyFileName, (QBFileMode)Enum.Parse(typeof(QBFileMode), objAccountingSoftwareDTO.CompanyFileMode.ToString()));
                                        }
                                        String json = CommonUtility.covertObjectToJson(invoice);
                                        String xmlstr = CommonUtility.ConvertJasonToXml(json, "SalesReceiptAddRq");
                                        String strOutPut = PostDataToQuickBooks(objAccountingSoftwareDTO, xmlstr, ticket);
                                        allTransactions.Add(WalkSalesReceiptAddRs(strOutPut, item.OrderID));
                                    }
                                    catch (Exception ex)
                                    {
                                        singleTransactionResponse = new QBDOrderTransactionResponse();
                                        singleTransactionResponse.OrderID = item.OrderID;
                                        if (ex.InnerException != null && ex.InnerException.Message != null)
                                        {
                                            singleTransactionResponse.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Items") + ex.InnerException.Message;
                                        }
                                        else
                                        {
                                            singleTransactionResponse.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Items") + ex.Message;
                                        }
                                        allTransactions.Add(singleTransactionResponse);
                                    }
                                }
                            }
                            else
                            {
                                singleTransactionResponse = new QBDOrderTransactionResponse();
                                singleTransactionResponse.OrderID = item.OrderID;
                                singleTransactionResponse.QBDTransactionMessage = String.Format(strErrorMessage, "Search", "Items");
                                allTransactions.Add(singleTransactionResponse);
                            }
                        }
                        else
                        {
                            //do not create sales reciept here because this one is for IF customer is not created in that case we will not do Confirm it.
                            singleTransactionResponse = new QBDOrderTransactionResponse();
                            singleTransactionResponse.OrderID = item.OrderID;
                            singleTransactionResponse.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Customer");
                            allTransactions.Add(singleTransactionResponse);
                        }

                        // Cleared so one order's created customer does not leak into the next
                        // order's check.
                        dictionaryCustomer = null;
                    }
                }
                OutputResult.Add("0");
                OutputResult.Add("Success");
                OutputResult.Add(allTransactions);
                OutputResult.Add(createdCustomerDictionary);
                OutputResult.Add(listItemAdditionalTemp);
            }
            catch (System.Exception ex)
            {
                OutputResult.Add("1");
                OutputResult.Add("Error");
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    OutputResult.Add(ex.InnerException.Message);
                }
                else
                {
                    OutputResult.Add(ex.Message);
                }
            }
            finally
            {
                // The QBFC session is ended even when posting fails. The XML sessions are closed
                // per post inside PostDataToQuickBooks.
                if (sessionManager != null)
                {
                    DisconnectFromQuickBooks(sessionManager);
                }
            }
            return OutputResult;
        }

        #region Search & Create Items in Quickbooks

        /// <summary>
        /// The value a receipt line's item is looked up and created by: ALU, UPC, otherwise Desc1.
        /// </summary>
        private string ItemKey(SalesReceiptItemAdd line, ItemPostSetting objSettingsInventory)
        {
            switch (objSettingsInventory.ItemCriteria)
            {
                case "ALU":
                    return UtilityFunctions.ToStr(line.ALU);
                case "UPC":
                    return UtilityFunctions.ToStr(line.UPC);
                default:
                    return UtilityFunctions.ToStr(line.Desc1);
            }
        }

        /// <summary>
        /// Looks up the ListID of every receipt line without one, using the configured criterion
        /// (ALU, UPC, otherwise Desc1). Returns true when at least one response has a non-negative
        /// status, or nothing is looked up. Results land in listTemp[key].ListID.
        /// </summary>
        private bool SearchItemForSalesRecipt(ref SalesReceiptPOSAddRq invoice, AccountingSoftwareDTO objAccountingSoftwareDTO, ItemPostSetting objSettingsInventory, IMsgSetRequest ListQuerySet, ref Dictionary<String, QBDItemResponse> listTemp, ref bool isMulitpleItemFound)
        {
            bool IsSearch = false;
            try
            {
                IMsgSetResponse responseSet = null;
                IResponse response = null;
                if (objAccountingSoftwareDTO.CompanyFileName.Substring(objAccountingSoftwareDTO.CompanyFileName.Length-1, 1) == ("4") | objAccountingSoftwareDTO.CompanyFileName.Substring(objAccountingSoftwareDTO.CompanyFileName.Length-1, 1) == ("5"))
                    ListQuerySet = sessionManager.CreateMsgSetRequest(1, 1); // 1st indicates the Version 9 format for request packet
                else
                    ListQuerySet = sessionManager.CreateMsgSetRequest(2, 0);    // 2nd indicates the Version 7 format for request packet

                ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;

                // Lines that already carry a ListID are skipped.
                for (int lstReceipt = 0; lstReceipt < invoice.SalesReceiptAdd.SalesReceiptItemAdd.Count; lstReceipt++)
                {
                    if (UtilityFunctions.ToStr(invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].ListID) != "")
                        continue;

                    switch (objSettingsInventory.ItemCriteria)
                    {
                        case "ALU":
                            // A key already in listTemp was looked up for an earlier line or
                            // order, so no query is repeated.
                            if (listTemp.Keys.Contains(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].ALU)))
                                continue;
                            ListQuerySet.AppendItemInventoryQueryRq().ORALUFilters.ALUFilter.ALU.SetValue(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].ALU));
                            listTemp.Add(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].ALU), new QBDItemResponse());
                            break;
                        case "UPC":
                            if (listTemp.Keys.Contains(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].UPC)))
                                continue;
                            ListQuerySet.AppendItemInventoryQueryRq().ORALUFilters.ALUFilter.ALU.SetValue(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].UPC));
                            listTemp.Add(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].UPC), new QBDItemResponse());
                            break;
                        default:
                            if (listTemp.Keys.Contains(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].Desc1)))
                                continue;
                            // All three criteria filter on the ALU field. The UPC or Desc1 value
                            // is placed there.
                            ListQuerySet.AppendItemInventoryQueryRq().ORALUFilters.ALUFilter.ALU.SetValue(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].Desc1));
                            listTemp.Add(UtilityFunctions.ToStr(invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].Desc1), new QBDItemResponse());
                            break;
                    }
                }

                responseSet = sessionManager.DoRequests(ListQuerySet);
                // With every line's item known or looked up before, nothing is sent.
                IsSearch = responseSet.ResponseList.Count == 0;
                ArrayList lstFound = new ArrayList();
                for (int i = 0; i < responseSet.ResponseList.Count; i++)
                {
                    response = responseSet.ResponseList.GetAt(i);

                    //Check the status code of the response, 0=ok, >0 is warning
                    if (response.StatusCode >= 0)
                    {
                        IsSearch = true;
                        IItemInventoryRetList objitems = (IItemInventoryRetList)response.Detail;
                        for (int j = 0; objitems != null && j < objitems.Count; j++)
                        {
                            IItemInventoryRet objitem = objitems.GetAt(j);
                            switch (objSettingsInventory.ItemCriteria)
                            {
                                case "ALU":
                                    // The same key seen twice among results means more than one
                                    // store item matches. The key's ListID is cleared and the
                                    // order is flagged for rejection.
                                    if (lstFound.Contains(objitem.ALU.GetValue()))
                                    {
                                        listTemp[objitem.ALU.GetValue()].ListID = "";
                                        isMulitpleItemFound = true;
                                    }
                                    else
                                    {
                                        listTemp[objitem.ALU.GetValue()].ListID = objitem.ListID.GetValue();
                                        lstFound.Add(objitem.ALU.GetValue());
                                    }
                                    break;
                                case "UPC":
                                    if (lstFound.Contains(objitem.UPC.GetValue()))
                                    {
                                        listTemp[objitem.UPC.GetValue()].ListID = "";
                                        isMulitpleItemFound = true;
                                    }
                                    else
                                    {
                                        listTemp[objitem.UPC.GetValue()].ListID = objitem.ListID.GetValue();
                                        lstFound.Add(objitem.UPC.GetValue());
                                    }
                                    break;
                                default:
                                    if (lstFound.Contains(objitem.Desc1.GetValue()))
                                    {
                                        listTemp[objitem.Desc1.GetValue()].ListID = "";
                                        isMulitpleItemFound = true;
                                    }
                                    else
                                    {
                                        listTemp[objitem.Desc1.GetValue()].ListID = objitem.ListID.GetValue();
                                        lstFound.Add(objitem.Desc1.GetValue());
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsSearch = false;
            }
            return IsSearch;
        }

        /// <summary>
        /// Appends one ItemInventoryAdd for each item in ListItem, then reads back one response
        /// per item into ListItem. A status-0 response builds an item DTO, otherwise a failure
        /// DTO. Returns true when a response set comes back.
        /// </summary>
        private bool CreateUnfoundItemSalesRecipt(ref SalesReceiptPOSAddRq Invoice, IMsgSetRequest ListQuerySet, ItemPostSetting objSettingsItem, ref Dictionary<String, QBDItemResponse> ListItem, List<OrderInventoryItem> CreateItemList)
        {
            bool IsFound = false;
            IMsgSetResponse responseSet = null;
            IResponse response = null;
            QBDItemResponse objItemDTO = null;
            try
            {
                if (ListItem.Count > 0)
                {
                    // The lookup requests left in the set are cleared so only the add requests are
                    // sent.
                    ListQuerySet.ClearRequests();
                    List<string> keys = new List<string>();

                    for (int lstReceipt = 0; lstReceipt < Invoice.SalesReceiptAdd.SalesReceiptItemAdd.Count; lstReceipt++)
                    {
                        // One add per item to create, from the first line that names it.
                        string key = ItemKey(Invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt], objSettingsItem);
                        if (!ListItem.ContainsKey(key) || keys.Contains(key))
                            continue;
                        keys.Add(key);
                        IItemInventoryAdd ItemInventoryAdd2 = ListQuerySet.AppendItemInventoryAddRq();
                        string ALU = UtilityFunctions.ToStr(Invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].ALU);
                        string UPC = UtilityFunctions.ToStr(Invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].UPC);
                        string Name = UtilityFunctions.ToStr(Invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].Desc1);

                        switch (objSettingsItem.ItemCriteria)
                        {
                            case "ALU":
                                // The starting store-01 stock comes from the order's inventory
                                // entry whose ItemFullName equals the key. Without one, the line
                                // quantity is used.
                                if (CreateItemList.Where(dto => dto.ItemFullName == ALU).ToList().Count > 0)
                                {
                                    ItemInventoryAdd2.OnHandStore01.SetValue(UtilityFunctions.ToDouble(CreateItemList.Where(dto => dto.ItemFullName == ALU).ToList()[0].StoreQuantity));
                                }
                                else
                                {
                                    ItemInventoryAdd2.OnHandStore01.SetValue(UtilityFunctions.ToDouble(Invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].Qty));
                                }
                                ItemInventoryAdd2.ALU.SetValue(Invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].ALU);
                                break;
                            case "UPC":
                                if (CreateItemList.Where(dto => dto.ItemFullName == UPC).ToList().Count > 0)
                                {
                                    ItemInventoryAdd2.OnHandStore01.SetValue(UtilityFunctions.ToDouble(CreateItemList.Where(dto => dto.ItemFullName == UPC).ToList()[0].StoreQuantity));
                                }
                                else
                                {
                                    ItemInventoryAdd2.OnHandStore01.SetValue(UtilityFunctions.ToDouble(Invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].Qty));
                                }
                                ItemInventoryAdd2.UPC.SetValue(Invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].UPC);
                                break;
                            default:
                                ItemInventoryAdd2.Desc1.SetValue(Invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].Desc1);
                                if (CreateItemList.Where(dto => dto.ItemFullName == Name).ToList().Count > 0)
                                {
                                    ItemInventoryAdd2.OnHandStore01.SetValue(UtilityFunctions.ToDouble(CreateItemList.Where(dto => dto.ItemFullName == Name).ToList()[0].StoreQuantity));
                                }
                                else
                                {
                                    ItemInventoryAdd2.OnHandStore01.SetValue(UtilityFunctions.ToDouble(Invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].Qty));
                                }
                                break;
                        }

                        // An unrecognised product type leaves ItemType unset on the add request.
                        switch (objSettingsItem.QBProductType)
                        {
                            case "Inventory":
                                ItemInventoryAdd2.ItemType.SetValue(ENItemType.itInventory);
                                break;
                            case "Non Inventory":
                                ItemInventoryAdd2.ItemType.SetValue(ENItemType.itNonInventory);
                                break;
                            case "Service":
                                ItemInventoryAdd2.ItemType.SetValue(ENItemType.itService);
                                break;
                        }

                        ItemInventoryAdd2.COGSAccount.SetValue(UtilityFunctions.ToStr(objSettingsItem.ExpenseAccount));
                        ItemInventoryAdd2.IncomeAccount.SetValue(UtilityFunctions.ToStr(objSettingsItem.IncomeAccount));
                        ItemInventoryAdd2.Attribute.SetValue(UtilityFunctions.ToStr(Invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].Attribute));
                        ItemInventoryAdd2.Price1.SetValue(UtilityFunctions.ToDouble(Invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].Price));
                        ItemInventoryAdd2.Size.SetValue(UtilityFunctions.ToStr(Invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].Size));
                        ItemInventoryAdd2.TaxCode.SetValue(UtilityFunctions.ToStr(Invoice.SalesReceiptAdd.SalesReceiptItemAdd[lstReceipt].TaxCode));
                    }

                    responseSet = sessionManager.DoRequests(ListQuerySet);
                    if (responseSet != null && responseSet.ResponseList != null)
                    {
                        IsFound = true;
                        for (int i = 0; i < ListItem.Count; i++)
                        {
                            response = responseSet.ResponseList.GetAt(i);
                            IItemInventoryRet objitem = (IItemInventoryRet)response.Detail;
                            if (response.StatusCode == 0)
                            {
                                objItemDTO = new QBDItemResponse();
                                if (objSettingsItem.QBProductType == "Inventory")
                                    objItemDTO.ItemType = "Inventory";
                                else if (objSettingsItem.QBProductType == "Non Inventory")
                                    objItemDTO.ItemType = "Non Inventory";
                                else if (objSettingsItem.QBProductType == "Service")
                                    objItemDTO.ItemType = "Service";
                                objItemDTO.Status = true;
                                objItemDTO.ALU = UtilityFunctions.ToStr(objitem.ALU.GetValue());
                                objItemDTO.UPC = UtilityFunctions.ToStr(objitem.UPC.GetValue());
                                objItemDTO.FullyQualifiedName = UtilityFunctions.ToStr(objitem.Desc1.GetValue());
                                objItemDTO.ExpenseAccount = UtilityFunctions.ToStr(objitem.COGSAccount.GetValue());
                                objItemDTO.IncomeAccount = UtilityFunctions.ToStr(objitem.IncomeAccount.GetValue());
                                objItemDTO.ProfileID = UtilityFunctions.ToInt(objSettingsItem.ProfileID);
                                objItemDTO.ListID = UtilityFunctions.ToStr(objitem.ListID.GetValue());
                                objItemDTO.Cost = UtilityFunctions.ToDouble(objitem.Cost.GetValue());
                                objItemDTO.Attribute = UtilityFunctions.ToStr(objitem.Attribute.GetValue());
                                objItemDTO.QtyOnHand = UtilityFunctions.ToDouble(objitem.OnHandStore01.GetValue());
                                objItemDTO.SalesPrice = UtilityFunctions.ToDouble(objitem.Price1.GetValue());
                                objItemDTO.ItemNumber = UtilityFunctions.ToLong(objitem.ItemNumber.GetValue());
                                objItemDTO.Size = UtilityFunctions.ToStr(objitem.Size.GetValue());
                                objItemDTO.TaxCode = UtilityFunctions.ToStr(objitem.TaxCode.GetValue());
                                objItemDTO.AvailableQty = UtilityFunctions.ToDouble(objitem.QuantityOnHand.GetValue());
                            }
                            else
                            {
                                objItemDTO = new QBDItemResponse();
                                objItemDTO.FullyQualifiedName = UtilityFunctions.ToStr(objitem.Desc1.GetValue());
                                objItemDTO.Status = false;
                                objItemDTO.Message = UtilityFunctions.ToStr(response.StatusMessage);
                                objItemDTO.ProfileID = UtilityFunctions.ToInt(objSettingsItem.ProfileID);
                            }
                            ListItem[keys[i]] = objItemDTO;
                        }
                    }
                    else
                    {
                        IsFound = false;
                    }
                }
            }
            catch (System.Exception ex)
            {
                IsFound = false;
                throw ex;
            }
            return IsFound;
        }

        #endregion

        #region Response WalkSales Method
        /// <summary>
        /// Parses a SalesReceiptAddRs. Sync succeeds only when exactly one response element exists
        /// and its status is non-negative and not an error; an error status is reported as not
        /// synced with its message. A parse or attribute error is reported as not synced with the
        /// exception text.
        /// </summary>
        private QBDOrderTransactionResponse WalkSalesReceiptAddRs(String response, String orderid)
        {

            QBDOrderTransactionResponse orderResponse = new QBDOrderTransactionResponse();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(response);
                XmlNodeList SalesReceiptAddRsNodeList = doc.GetElementsByTagName("SalesReceiptAddRs");
                // With zero or several response elements, the result carries no OrderID or
                // message.
                if (SalesReceiptAddRsNodeList.Count == 1)
                {
                    XmlNode ReceiptAddRsNode = SalesReceiptAddRsNodeList.Item(0);
                    XmlAttributeCollection contentAttribute = ReceiptAddRsNode.Attributes;
                    String statusCode = contentAttribute.GetNamedItem("statusCode").Value;
                    String statusSeverity = contentAttribute.GetNamedItem("statusSeverity").Value;
                    String statusMessage = contentAttribute.GetNamedItem("statusMessage").Value;
                    if (Convert.ToInt32(statusCode) >= 0 && statusSeverity != "Error")
                    {
                        // The leading // searches the whole document, not only this response node.
                        XmlNodeList SalesReceiptRetlist = ReceiptAddRsNode.SelectNodes("//SalesReceiptRet");
                        for (int lstpur = 0; lstpur < SalesReceiptRetlist.Count; lstpur++)
                        {
                            XmlNode SalesReceiptRetNode = SalesReceiptRetlist.Item(lstpur);
                            if (SalesReceiptRetNode == null)
                            {
                                orderResponse.OrderID = orderid;
                                orderResponse.IsSynced = false;
                                orderResponse.QBDTransactionType = "Sales Receipt";
                                orderResponse.QBDTransactionMessage = String.Format(strErrorMessage, "Creating", "Bill");
                            }
                            else
                            {
                                orderResponse.OrderID = orderid;
                                orderResponse.IsSynced = true;
                                if (SalesReceiptRetNode.SelectSingleNode("./TxnID") != null)
                                    orderResponse.QBDTransactioID = SalesReceiptRetNode.SelectSingleNode("./TxnID").InnerText;
                                orderResponse.QBDTransactionType = "Sales Receipt";
                                if (SalesReceiptRetNode.SelectSingleNode("./SalesReceiptNumber") != null)
                                    orderResponse.QBDTransactionNumber = SalesReceiptRetNode.SelectSingleNode("./SalesReceiptNumber").InnerText;
                                if (SalesReceiptRetNode.SelectSingleNode("./Total") != null)
                                    orderResponse.QBDTrasactionTotal = UtilityFunctions.ToDouble(SalesReceiptRetNode.SelectSingleNode("./Total").InnerText);
                            }
                        }
                    }
                    else
                    {
                        orderResponse.OrderID = orderid;
                        orderResponse.IsSynced = false;
                        orderResponse.QBDTransactionType = "Sales Receipt";
                        orderResponse.QBDTransactionMessage = statusMessage;
                    }
                }
            }
            catch (System.Exception ex)
            {
                orderResponse.OrderID = orderid;
                orderResponse.IsSynced = false;
                orderResponse.QBDTransactionType = "Sales Receipt";
                orderResponse.QBDTransactionMessage = ex.Message;
            }

            return orderResponse;
        }
        #endregion

        public override ArrayList PostToQuickBooks_Inovice(QBDPostRequest lstOrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            throw new Exception("Method Invoice creation is not implement");
        }

        public override ArrayList PostToQuickBooks_PurhaseOrder(QBDPostRequest lstOrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            throw new Exception("Method Invoice creation is not implement");
        }

        public override ArrayList PostToQuickBooks_Bills(QBDPostRequest lstOrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            throw new Exception("Method Bill creation is not implement");
        }

        public override ArrayList PostToQuickBooks_Deposit(QBDPostRequest lstOrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            throw new Exception("Method Deposit creation is not implement");
        }

        public override ArrayList PostToQuickBooks_Payment(QBDPostRequest lstOrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            throw new Exception("Method Payment creation is not implement");
        }

        #endregion

        #endregion

        /// <summary>
        /// Pushes price and/or stock per item, one ItemInventoryMod per request, then echoes back
        /// the stored values. Result: ["0", QB_SUCCESS, List&lt;SyncItemResponse&gt;], or ["1",
        /// QB_ERROR, message] if anything throws.
        /// </summary>
        public override ArrayList SyncItem(QBDPostRequest request, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            ArrayList lstTotalResult = null;
            IMsgSetRequest ListQuerySet = null;
            List<SyncItemResponse> lstSyncItemResponse = null;
            SyncItemResponse objSyncItemDTO = null;

            try
            {
                lstSyncItemResponse = new List<SyncItemResponse>();
                sessionManager = ConnectToQuickBooks(objAccountingSoftwareDTO, applicationName);

                lstTotalResult = new ArrayList();
                lstTotalResult.Add("0");
                lstTotalResult.Add(EnumStatus.QB_SUCCESS.ToString());

                for (int i = 0; i < request.ItemToSync.Count; i++)
                {
                    objSyncItemDTO = new SyncItemResponse();

                    // The file-suffix rule picks (1,1) for 4/5 and (2,0) otherwise. No (3,0)
                    // branch exists here.
                    if (objAccountingSoftwareDTO.CompanyFileName.Substring(objAccountingSoftwareDTO.CompanyFileName.Length - 1, 1) == ("4") | objAccountingSoftwareDTO.CompanyFileName.Substring(objAccountingSoftwareDTO.CompanyFileName.Length - 1, 1) == ("5"))
                        ListQuerySet = sessionManager.CreateMsgSetRequest(1, 1);
                    else
                        ListQuerySet = sessionManager.CreateMsgSetRequest(2, 0);


                    ListQuerySet.Attributes.OnError = ENRqOnError.roeContinue;

                    IItemInventoryMod ItemInventoryMod = ListQuerySet.AppendItemInventoryModRq();

                    ItemInventoryMod.ListID.SetValue(request.ItemToSync[i].ListID);

                    if (request.ItemSyncType == (int)InventorySyncType.Price || request.ItemSyncType == (int)InventorySyncType.Both)
                    {
                        // An unknown price level name writes Price1.
                        switch (request.ItemToSync[i].PriceLevel)
                        {
                            case "PriceLevel1":
                                ItemInventoryMod.Price1.SetValue(request.ItemToSync[i].Price);
                                break;
                            case "PriceLevel2":
                                ItemInventoryMod.Price2.SetValue(request.ItemToSync[i].Price);
                                break;
                            case "PriceLevel3":
                                ItemInventoryMod.Price3.SetValue(request.ItemToSync[i].Price);
                                break;
                            case "PriceLevel4":
                                ItemInventoryMod.Price4.SetValue(request.ItemToSync[i].Price);
                                break;
                            case "PriceLevel5":
                                ItemInventoryMod.Price5.SetValue(request.ItemToSync[i].Price);
                                break;
                            default:
                                ItemInventoryMod.Price1.SetValue(request.ItemToSync[i].Price);
                                break;
                        }
                    }

                    if (request.ItemSyncType == (int)InventorySyncType.Quantity || request.ItemSyncType == (int)InventorySyncType.Both)
                    {
                        // Non-inventory and service items never get a stock change. ItemType must
                        // be non-null, or ToUpper throws.
                        if (request.ItemToSync[i].ItemType.ToUpper() != "NONINVENTORY"
                            && request.ItemToSync[i].ItemType.ToUpper() != "SERVICE")
                        {
                            // The store number comes from CommonUtility.POSStoreNo as text "1" to
                            // "20". Any other value, including "0", writes store 01.
                            switch (CommonUtility.POSStoreNo)
                            {
                                case "1":
                                    ItemInventoryMod.OnHandStore01.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "2":
                                    ItemInventoryMod.OnHandStore02.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "3":
                                    ItemInventoryMod.OnHandStore03.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "4":
                                    ItemInventoryMod.OnHandStore04.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "5":
                                    ItemInventoryMod.OnHandStore05.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "6":
                                    ItemInventoryMod.OnHandStore06.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "7":
                                    ItemInventoryMod.OnHandStore07.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "8":
                                    ItemInventoryMod.OnHandStore08.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "9":
                                    ItemInventoryMod.OnHandStore09.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "10":
                                    ItemInventoryMod.OnHandStore10.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "11":
                                    ItemInventoryMod.OnHandStore11.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "12":
                                    ItemInventoryMod.OnHandStore12.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "13":
                                    ItemInventoryMod.OnHandStore13.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "14":
                                    ItemInventoryMod.OnHandStore14.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "15":
                                    ItemInventoryMod.OnHandStore15.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "16":
                                    ItemInventoryMod.OnHandStore16.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "17":
                                    ItemInventoryMod.OnHandStore17.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "18":
                                    ItemInventoryMod.OnHandStore18.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "19":
                                    ItemInventoryMod.OnHandStore19.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                case "20":
                                    ItemInventoryMod.OnHandStore20.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                                default:
                                    ItemInventoryMod.OnHandStore01.SetValue(request.ItemToSync[i].Quantity);
                                    break;
                            }
                        }
                    }

                    IResponse response = sessionManager.DoRequests(ListQuerySet).ResponseList.GetAt(0);

                    objSyncItemDTO.ListID = request.ItemToSync[i].ListID;
                    objSyncItemDTO.SyncType = request.ItemSyncType;
                    objSyncItemDTO.ProfileID = request.ProfileID;

                    // On status 0 the modified item's stored price and stock are read back into
                    // the response.
                    if (response.StatusCode == 0)
                    {
                        IItemInventoryRet objitem = (IItemInventoryRet)response.Detail;

                        objSyncItemDTO.Status = EnumStatus.QB_SUCCESS.ToString();
                        if (objitem != null)
                        {
                            switch (request.ItemToSync[i].PriceLevel)
                            {
                                case "PriceLevel1":
                                    objSyncItemDTO.Price = objitem.Price1.GetValue();
                                    break;
                                case "PriceLevel2":
                                    objSyncItemDTO.Price = objitem.Price2.GetValue();
                                    break;
                                case "PriceLevel3":
                                    objSyncItemDTO.Price = objitem.Price3.GetValue();
                                    break;
                                case "PriceLevel4":
                                    objSyncItemDTO.Price = objitem.Price4.GetValue();
                                    break;
                                case "PriceLevel5":
                                    objSyncItemDTO.Price = objitem.Price5.GetValue();
                                    break;
                                default:
                                    objSyncItemDTO.Price = objitem.Price1.GetValue();
                                    break;
                            }
                            if (request.ItemToSync[i].ItemType.ToUpper() != "NONINVENTORY"
                                && request.ItemToSync[i].ItemType.ToUpper() != "SERVICE")
                            {
                                switch (CommonUtility.POSStoreNo)
                                {
                                    case "1":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore01.GetValue();
                                        break;
                                    case "2":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore02.GetValue();
                                        break;
                                    case "3":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore03.GetValue();
                                        break;
                                    case "4":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore04.GetValue();
                                        break;
                                    case "5":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore05.GetValue();
                                        break;
                                    case "6":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore06.GetValue();
                                        break;
                                    case "7":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore07.GetValue();
                                        break;
                                    case "8":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore08.GetValue();
                                        break;
                                    case "9":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore09.GetValue();
                                        break;
                                    case "10":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore10.GetValue();
                                        break;
                                    case "11":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore11.GetValue();
                                        break;
                                    case "12":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore12.GetValue();
                                        break;
                                    case "13":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore13.GetValue();
                                        break;
                                    case "14":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore14.GetValue();
                                        break;
                                    case "15":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore15.GetValue();
                                        break;
                                    case "16":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore16.GetValue();
                                        break;
                                    case "17":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore17.GetValue();
                                        break;
                                    case "18":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore18.GetValue();
                                        break;
                                    case "19":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore19.GetValue();
                                        break;
                                    case "20":
                                        objSyncItemDTO.Quantity = objitem.OnHandStore20.GetValue();
                                        break;
                                    default:
                                        objSyncItemDTO.Quantity = objitem.OnHandStore01.GetValue();
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        objSyncItemDTO.Status = EnumStatus.QB_ERROR.ToString();
                        objSyncItemDTO.SyncError = response.StatusMessage;
                    }

                    lstSyncItemResponse.Add(objSyncItemDTO);
                    objSyncItemDTO = null;
                }

                lstTotalResult.Add(lstSyncItemResponse);
            }
            catch (System.Exception ex)
            {
                lstTotalResult = new ArrayList();
                lstTotalResult.Add("1");
                lstTotalResult.Add(EnumStatus.QB_ERROR.ToString());
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    lstTotalResult.Add(ex.InnerException.Message);
                }
                else
                {
                    lstTotalResult.Add(ex.Message);
                }
            }
            return lstTotalResult;
        }

        #region Not Implemented methods

        public override ArrayList Deletetransaction(QBDPostRequest request, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            throw new Exception("Method delete transaction is not implement");
        }

        public override ArrayList PostToQuickBooks_SalesOrder(QBDPostRequest lstOrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            throw new Exception("Method delete transaction is not implement");
        }

        public override ArrayList PostToQuickBooks_CreditMemoWithCheck(QBDPostRequest OrdersToPost, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            throw new Exception("Method delete transaction is not implement");
        }

        public override ArrayList CreateItem(QBDPostRequest request, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            throw new Exception("Method Create Item is not implement");
        }

        public override ArrayList OpenTransaction(QBDPostRequest request, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            throw new Exception("Method Create Item is not implement");
        }

        public override ResponseStatusDTO CreateAccount(QBDPostRequest request, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            throw new Exception("Method Create Account is not implement");
        }

        public override ResponseStatusDTO CreateJounralEntry(QBDPostRequest request, AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            throw new Exception("Method Create Journal is not implement");
        }

        public override MessageDTO CheckConnectionWithQuickbook(AccountingSoftwareDTO objAccountingSoftwareDTO)
        {
            throw new Exception("Method Check connection in qbd is not implement");
        }
        #endregion
    }

}
