/*
 * A general list-entry response with type, description, parameter, value and account fields;
 * CreatedAccountList in the order response holds these.
 */
using System;

namespace UnifyDTO.Response
{
    public  class QBDOtherDataResponse
    {
        public QBDOtherDataResponse()
        {
            ID = 0;
            ProfileID = 0;
            ListID = "";
            Type = "";
            Description = "";
            Param = "";
            ValueCode = "";
            ValueType = "";
            ValueStatus = "";
            SystemAccount = "";
            CategoryType = "";
            CurrencyType = "";

        }
        public int ID { get; set; }
        /// <summary>
        /// Nullable, but the constructor sets it to 0, so it reads null only after a caller assigns
        /// null; LastUpdatedTime is untouched and starts null.
        /// </summary>
        public int? ProfileID { get; set; }
        public string ListID { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public string Param { get; set; }
        public string ValueCode { get; set; }
        public string ValueType { get; set; }
        public string ValueStatus { get; set; }
        public string SystemAccount { get; set; }
        public string CategoryType { get; set; }
        public string CurrencyType { get; set; }
        public DateTime? LastUpdatedTime { get; set; }
    }
}
