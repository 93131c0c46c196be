using System.Collections.Generic;

namespace UnifyDTO.Request
{
    /// <summary>
    /// The QuickBooks company's own details, read on connection and sent inside QBDDetailResponse.
    /// </summary>
    public class CompanyDetails
    {
        public string CompanyName { get; set; }
        public string LegalCompanyName { get; set; }
        public string CompanyWebSite { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Country { get; set; }
        public string FirstMonthFiscalYear { get; set; }
        public string FirstMonthIncomeTaxYear { get; set; }
        public string SalesTaxFrequency { get; set; }
        public string HomeCurrency { get; set; }
        public bool IsMulticurrencyON { get; set; }
        public bool IsSampleCompany { get; set; }
        public Address Address { get; set; }
        public Address CompanyAddressForCustomer { get; set; }
        public List<QBservices> LstQBservices { get; set; }
    }

    /// <summary>
    /// One custom field of a transaction, by name.
    /// </summary>
    public class CustomeFieldDTO
    {
        public string FieldName { get; set; }
        public string FieldValue { get; set; }
    }
}
