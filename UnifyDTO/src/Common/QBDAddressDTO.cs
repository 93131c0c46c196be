namespace UnifyDTO.Common
{
    /// <summary>
    /// Postal address of a customer, vendor or transaction, as QuickBooks holds it: the fields of
    /// UnifyDTO.Request.Address under the name the bill, invoice and sales-receipt DTOs use.
    /// </summary>
    public class QBDAddressDTO : UnifyDTO.Request.Address
    {
    }
}
