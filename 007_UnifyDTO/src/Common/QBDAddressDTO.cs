namespace UnifyDTO.Common
{
    /// <summary>
    /// Postal address of a customer, vendor or transaction, as QuickBooks holds it.
    /// </summary>
    public class QBDAddressDTO
    {
        public string Addr1 { get; set; }
        public string Addr2 { get; set; }
        public string Addr3 { get; set; }
        public string Addr4 { get; set; }
        public string Addr5 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string Note { get; set; }
    }
}
