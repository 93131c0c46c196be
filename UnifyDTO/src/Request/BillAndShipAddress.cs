namespace UnifyDTO.Request
{
    /// <summary>
    /// Bill-to address for a sales order. With no attributes, the element names are the property
    /// names, in declaration order.
    /// </summary>
    public class BillAddress
    {

        /// <summary>
        /// Street address.
        /// </summary>
        public string Addr1 { get; set; }

        /// <summary>
        /// Continued address. For example, the name of a building 
        /// within a campus.
        /// </summary>
        public string Addr2 { get; set; }

        /// <summary>
        /// Continued address. For example, descriptive comments.
        /// </summary>
        public string Addr3 { get; set; }

        /// <summary>
        /// Continued address. For example, descriptive comments.
        /// </summary>
        public string Addr4 { get; set; }

        /// <summary>
        /// The City where the customer resides.
        /// </summary>
        public string Addr5 { get; set; }

        /// <summary>
        /// The City where the customer resides.
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// The State, Territory, or Province where the customer resides.
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// The Zip Code of the city where the customer resides.
        /// </summary>
        public string PostalCode { get; set; }

        /// <summary>
        /// The Country where the customer resides.
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// This data field that may contain up to 41 characters. 
        /// This data is for your use; the application does not 
        /// use the data. This data can be cleared on a mod.
        /// </summary>
        public string Note { get; set; }
    }

    /// <summary>
    /// Sales-order ship-to address with the same fields as BillAddress. It is a separate type from
    /// POShipAddress, which purchase orders use.
    /// </summary>
    public class ShipAddress
    {

        /// <summary>
        /// Street address.
        /// </summary>
        public string Addr1 { get; set; }

        /// <summary>
        /// Continued address. For example, the name of a building 
        /// within a campus.
        /// </summary>
        public string Addr2 { get; set; }

        /// <summary>
        /// Continued address. For example, descriptive comments.
        /// </summary>
        public string Addr3 { get; set; }

        /// <summary>
        /// Continued address. For example, descriptive comments.
        /// </summary>
        public string Addr4 { get; set; }

        /// <summary>
        /// The City where the customer resides.
        /// </summary>
        public string Addr5 { get; set; }

        /// <summary>
        /// The City where the customer resides.
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// The State, Territory, or Province where the customer resides.
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// The Zip Code of the city where the customer resides.
        /// </summary>
        public string PostalCode { get; set; }

        /// <summary>
        /// The Country where the customer resides.
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// This data field that may contain up to 41 characters. 
        /// This data is for your use; the application does not 
        /// use the data. This data can be cleared on a mod.
        /// </summary>
        public string Note { get; set; }
    }
}
