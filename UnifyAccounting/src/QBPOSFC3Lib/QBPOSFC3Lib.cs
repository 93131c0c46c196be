/*
 * Declares embedded COM interop interfaces through which the program reads and writes
 * point-of-sale data: response lists, record lists, records and typed value wrappers. Records such
 * as IVendorRet and ITaxRecord expose each field as a wrapper object, and a wrapper reads its
 * value with GetValue and, where declared, writes it with SetValue. A response list is read by
 * index into IResponse objects, whose Detail must be cast to a concrete list such as
 * IVendorRetList or ITaxRecordList and then walked with Count and GetAt. TypeIdentifier with a
 * Guid makes each interface equivalent to any other declaration that carries the same GUID, so
 * these local declarations stand for the library's own types at run time.
 */
namespace QBPOSFC3Lib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// The interface to a PriceLevel.
    /// </summary>
    [ComImport, 
    TypeIdentifier, 
    Guid("B4BF0670-E451-4C3A-85B8-196F09B6C54C")]
    public interface IPriceLevel5 : IQBBase
    {
        /// <summary>
        /// Members have no bodies: ComImport with MethodImpl InternalCall makes the runtime forward
        /// each call to the COM object. Under the default dual interface type, calls bind by the
        /// order in which members are declared, so reordering members changes which native slot is
        /// invoked.
        /// </summary>
        [DispId(1)]
        IObjectType Type { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(4)]
        IQBStringType Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [ComImport, 
    TypeIdentifier, 
    Guid("9EAEF85E-C575-45E0-A8F4-0402955456A4")]
    public interface IQBAmountType : IBasicPropertyType
    {
        /// <summary>
        /// Across the wrapper interfaces, DispId 5 is SetValue and DispId 6 is GetValue. A wrapper
        /// that declares only one of them can be used in only that direction through this
        /// declaration.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void SetValue([In] double val);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        double GetValue();
    }

    [ComImport, 
    TypeIdentifier, 
    Guid("8092B5C7-0454-46F6-BA70-6E573CED790A")]
    public interface IQBDateTimeType : IBasicPropertyType
    {
        /// <summary>
        /// The default marshaller converts the COM DATE value returned here into a managed
        /// DateTime.
        /// </summary>
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        DateTime GetValue();
    }

    [ComImport, 
    TypeIdentifier, 
    Guid("B4BF0194-E451-4C3A-85B8-196F09B6C54C")]
    public interface IQBENItemTypeType : IBasicPropertyType
    {
        /// <summary>
        /// Reads and writes the item kind as the ENItemType enum, which is passed across COM as its
        /// integer value.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void SetValue([In] ENItemType val);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        ENItemType GetValue();
    }

    [ComImport, 
    Guid("B4BF0193-E451-4C3A-85B8-196F09B6C54C"), 
    TypeIdentifier]
    public interface IQBENiteratorType : IBasicPropertyType
    {
        /// <summary>
        /// Only the setter is declared, so an iterator value can be written through this wrapper
        /// but not read back.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void SetValue([In] ENiterator val);
    }

    [ComImport, 
    TypeIdentifier, 
    Guid("28C1221A-4FCC-46D3-B304-6FE802D20642")]
    public interface IQBFloatType : IBasicPropertyType
    {
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        float GetValue();
    }

    [ComImport, 
    TypeIdentifier, 
    Guid("EB5245CE-2137-4337-80A5-5DC725B6A017")]
    public interface IQBGUIDType : IBasicPropertyType
    {
        /// <summary>
        /// The returned BSTR is copied into a managed string, and the marshaller frees the native
        /// copy.
        /// </summary>
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetValue();
    }

    [ComImport, 
    TypeIdentifier, 
    Guid("26DAC9B4-889F-453A-BBD0-8CCCDF2332E2")]
    public interface IQBIDType : IBasicPropertyType
    {
        /// <summary>
        /// Identifiers go in and out as BSTR text rather than numbers, so an ID read from one
        /// record can be passed unchanged to SetValue on another.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void SetValue([In, MarshalAs(UnmanagedType.BStr)] string val);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetValue();
    }

    [ComImport, 
    TypeIdentifier, 
    Guid("AF51E647-52F4-4FE2-863D-8A74691DA5DD")]
    public interface IQBIntType : IBasicPropertyType
    {
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void SetValue([In] int val);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        int GetValue();
    }

    [ComImport, 
    Guid("02B3DD39-3B7D-4436-B8FA-B4F2B42CA7DC"), 
    TypeIdentifier]
    public interface IQBPercentType : IBasicPropertyType
    {
        /// <summary>
        /// The double is returned exactly as the COM object supplies it; no scaling to or from a
        /// fraction happens in this declaration.
        /// </summary>
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        double GetValue();
    }

    [ComImport, 
    TypeIdentifier, 
    Guid("E98CF7AD-0BE6-4EBD-8849-516895178485")]
    public interface IQBQuanType : IBasicPropertyType
    {
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void SetValue([In] double val);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        double GetValue();
    }

    [ComImport, 
    Guid("468F5AC5-1CDE-4A01-9E21-01B28D0B043B"), 
    TypeIdentifier]
    public interface IQBStringType : IBasicPropertyType
    {
        /// <summary>
        /// Most record fields in this namespace are exposed through this wrapper, so reading a name
        /// or an address part means calling GetValue on the returned object.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void SetValue([In, MarshalAs(UnmanagedType.BStr)] string val);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetValue();
    }

    [ComImport, 
    Guid("58D2E745-B26D-456A-9695-52A68A3A35EA"), 
    TypeIdentifier]
    public interface IQBUUIDType : IBasicPropertyType
    {
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void SetValue([In, MarshalAs(UnmanagedType.BStr)] string val);
    }

    /// <summary>
    /// The interface to a Response.
    /// </summary>
    [ComImport, 
    TypeIdentifier, 
    Guid("360B07AF-C523-4A35-895E-F6F8F459AAE8")]
    public interface IResponse
    {
        /// <summary>
        /// Reports the outcome of this response as a number, and StatusMessage carries the matching
        /// text.
        /// </summary>
        [DispId(1)]
        int StatusCode { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }

        [DispId(3)]
        string StatusMessage { [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Typed only as the base interface. Casting it to a concrete interface such as
        /// IVendorRetList makes the runtime query the COM object for that interface, and the cast
        /// throws InvalidCastException if the object does not support it.
        /// </summary>
        [DispId(4)]
        IQBBase Detail { [DispId(4), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Read-only iterator state carried with the response, read together with iteratorID.
        /// </summary>
        [DispId(7)]
        int iteratorRemainingCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] get; }

        [DispId(8)]
        string iteratorID { [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }

    /// <summary>
    /// The interface to a ResponseList.
    /// </summary>
    [Guid("98C16126-DA41-4606-B192-1FD5C9C61685"), 
    ComImport, 
    TypeIdentifier]
    public interface IResponseList
    {
        /// <summary>
        /// Returns one response from the list. Count gives how many there are, so a caller walks
        /// the whole list with these two members.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IResponse GetAt(int index);

        [DispId(2)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; }
    }

    /// <summary>
    /// The interface to a ShipAddress.
    /// </summary>
    [ComImport, 
    TypeIdentifier, 
    Guid("B4BF0435-E451-4C3A-85B8-196F09B6C54C")]
    public interface IShipAddress : IQBBase
    {
        [DispId(7)]
        IQBStringType City { [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(8)]
        IQBStringType Country { [DispId(8), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(9)]
        IQBStringType PostalCode { [DispId(9), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(10)]
        IQBStringType State { [MethodImpl(MethodImplOptions.InternalCall), DispId(10)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// The interface to a ShipAddressList.
    /// </summary>
    [ComImport, 
    TypeIdentifier, 
    Guid("B4BF0870-E451-4C3A-85B8-196F09B6C54C")]
    public interface IShipAddressList : IQBBase
    {
        /// <summary>
        /// Returns the IShipAddress that Append adds to the list. The caller then fills in City,
        /// Country, PostalCode and State through SetValue on each returned string wrapper.
        /// </summary>
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IShipAddress Append();
    }

    /// <summary>
    /// The interface to a TaxRecord.
    /// </summary>
    [TypeIdentifier, 
    ComImport, 
    Guid("B4BF0696-E451-4C3A-85B8-196F09B6C54C")]
    public interface ITaxRecord : IQBBase
    {
        [DispId(5)]
        IQBStringType TaxCategory { [DispId(5), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// The tax code appears both as an ID wrapper and as a string in POSTaxCode, so a record
        /// can be matched either by its ID text or by its code name.
        /// </summary>
        [DispId(6)]
        IQBIDType POSTaxCodeListID { [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(7)]
        IQBStringType POSTaxCode { [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(8)]
        IQBPercentType TaxPercent { [DispId(8), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// The interface to a TaxRecordList.
    /// </summary>
    [TypeIdentifier, 
    Guid("B4BF0825-E451-4C3A-85B8-196F09B6C54C"), 
    ComImport]
    public interface ITaxRecordList : IQBBase
    {
        /// <summary>
        /// Same index-and-count pattern as IResponseList, here over tax records.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITaxRecord GetAt(int index);

        [DispId(5)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get; }
    }

    /// <summary>
    /// The interface to a VendorRet.
    /// </summary>
    [ComImport, 
    Guid("B4BF0759-E451-4C3A-85B8-196F09B6C54C"), 
    TypeIdentifier]
    public interface IVendorRet : IQBBase
    {
        [DispId(4)]
        IQBIDType ListID { [DispId(4), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(9)]
        IQBStringType CompanyName { [DispId(9), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// The interface to a VendorRetList.
    /// </summary>
    [ComImport, 
    TypeIdentifier, 
    Guid("B4BF0824-E451-4C3A-85B8-196F09B6C54C")]
    public interface IVendorRetList : IQBBase
    {
        /// <summary>
        /// Returns one vendor record. ListID and CompanyName on it are wrapper objects, so each
        /// value still needs a GetValue call.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IVendorRet GetAt(int index);

        [DispId(5)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get; }
    }
}
