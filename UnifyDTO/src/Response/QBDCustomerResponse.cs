/*
 * Holds one customer record's identifiers, names, contact and terms fields, with a Boolean Status,
 * a Message and an optional modified time.
 */
using System;

namespace UnifyDTO.Response
{
    public class QBDCustomerResponse
    {
        /// <summary>
        /// Sets all strings but Currency to empty and the numbers and flags to zero or false, so
        /// those strings are never null on a new instance.
        /// </summary>
        public QBDCustomerResponse()
        {
            ID = 0;
            ProfileID = 0;
            ListID=""; 
            Fullname="";
            PartyReferenceId="";
            IdDomain="";
            FirstName="";
            LastName="";
            CompanyName="";
            EmailAddress="";
            IsActive=false;
            SyncToken="";
            SalesRep="";
            Terms="";
            EditSequence="";
            Status = false;
            Message = "";

        }
        public int ID { get; set; }
        public int ProfileID { get; set; }
        public String ListID { get; set; }
        public String Fullname { get; set; }
        public String PartyReferenceId { get; set; }
        public String IdDomain { get; set; }
        public String FirstName { get; set; }
        public String LastName { get; set; }
        public String CompanyName { get; set; }
        public String EmailAddress { get; set; }
        public Boolean IsActive { get; set; }
        public String SyncToken { get; set; }
        public String SalesRep { get; set; }
        public String Terms { get; set; }
        public String EditSequence { get; set; }
        /// <summary>
        /// The only string property the constructor leaves null.
        /// </summary>
        public String Currency { get; set; }
        public Boolean Status { get; set; }
        public String Message { get; set; }

        /// <summary>
        /// Stays null until assigned, so absence differs from any real date.
        /// </summary>
        public DateTime? LastModifiedDate { get; set; }
    }
}
