/*
 * Declares COM interface views that let managed code reach objects supplied by an external COM
 * library. The types cover query and add objects, returned records and their list wrappers, date
 * and transaction filters, and delete, void and display-mod objects. Each interface is matched to
 * its COM counterpart by its Guid and declares only getters or methods with no managed body, so
 * every member call is forwarded by the runtime to the COM object. Reading flows from a list
 * type's Count and GetAt to a record type, whose getters return further interface objects (ID,
 * string, date, reference or enum wrappers) that hold the actual values. No state lives on the
 * managed side, because interfaces here carry no fields.
 */
namespace Interop.QBFC16
{
	/// <summary>
	/// ComImport means the runtime supplies no managed implementation, and casting a COM object to
	/// this interface performs a QueryInterface with the Guid below, so that Guid must stay exactly
	/// as written or the cast fails with InvalidCastException. TypeIdentifier lets this declaration
	/// be treated as equivalent to any other declaration carrying the same Guid, which is why the
	/// same three attributes head every interface in this namespace.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F380238-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface ISalesReceiptQuery : Interop.QBFC16.IQBBase
	{
		/// <summary>
		/// The DispId picks which member of the COM object is invoked through dispatch calls; the
		/// numbers belong to the COM type, not to the order of declarations here, so they may skip
		/// values and must never be renumbered.
		/// </summary>
		[System.Runtime.InteropServices.DispId(7)]
		Interop.QBFC16.IORTxnQuery ORTxnQuery
		{
			// The accessor repeats the DispId and adds return marshaling; InternalCall means there
			// is no managed body, so both the result and any failing HRESULT, raised as an
			// exception, come from the COM side.
			[System.Runtime.InteropServices.DispId(7)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property ORTxnQuery
	}
	
	/// <summary>
	/// Receipt list wrapper: a caller reads Count and then calls GetAt once per element. Each read
	/// is a separate COM call, so keeping Count in a local avoids a round trip on every loop test.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F381056-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface ISalesReceiptRetList : Interop.QBFC16.IQBBase
	{
		/// <summary>
		/// The index is passed straight to the COM object with no managed bounds check; the COM
		/// object alone decides which index values are valid and how an out-of-range one is
		/// reported.
		/// </summary>
		[System.Runtime.InteropServices.DispId(4)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		Interop.QBFC16.ISalesReceiptRet GetAt(System.Int32 index);
		
		/// <summary>
		/// Count is an Int32 returned by value, so unlike the interface-typed members it needs no
		/// MarshalAs attribute; when it is zero, a loop bounded by it runs no iterations and GetAt
		/// is never called.
		/// </summary>
		[System.Runtime.InteropServices.DispId(5)]
		System.Int32 Count
		{
			[System.Runtime.InteropServices.DispId(5)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property Count
	}
	
	/// <summary>
	/// One sales rep record exposing ListID and Initial. Both getters return wrapper interfaces, so
	/// the actual identifier and text are read through the returned IQBIDType and IQBStringType
	/// objects, not from this interface.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F380826-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface ISalesRepRet : Interop.QBFC16.IQBBase
	{
		/// <summary>
		/// ListID uses DispId 4 here and in every other Ret record in this namespace, so
		/// identifier-reading code follows one pattern, though each record type still needs its own
		/// cast.
		/// </summary>
		[System.Runtime.InteropServices.DispId(4)]
		Interop.QBFC16.IQBIDType ListID
		{
			// MarshalAs Interface makes the returned COM pointer arrive as a runtime callable
			// wrapper typed as the declared interface, ready for member calls without a further
			// cast.
			[System.Runtime.InteropServices.DispId(4)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property ListID
		
		/// <summary>
		/// DispId 8 is what binds this getter to Initial; like every DispId here it must equal the
		/// COM object's own number, gaps included.
		/// </summary>
		[System.Runtime.InteropServices.DispId(8)]
		Interop.QBFC16.IQBStringType Initial
		{
			[System.Runtime.InteropServices.DispId(8)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property Initial
	}
	
	/// <summary>
	/// Same Count and GetAt shape as the receipt list, yielding ISalesRepRet records; the two list
	/// types have different Guids and are not interchangeable even though their members line up.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F381081-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface ISalesRepRetList : Interop.QBFC16.IQBBase
	{
		/// <summary>
		/// GetAt is DispId 4 and Count DispId 5 in every list interface in this namespace, so a
		/// loop written for one list has the same structure for any other.
		/// </summary>
		[System.Runtime.InteropServices.DispId(4)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		Interop.QBFC16.ISalesRepRet GetAt(System.Int32 index);
		
		[System.Runtime.InteropServices.DispId(5)]
		System.Int32 Count
		{
			[System.Runtime.InteropServices.DispId(5)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property Count
	}
	
	/// <summary>
	/// Sales tax code record pairing ListID at DispId 4 with Name at DispId 8, the same pairing
	/// used by the ship method, standard terms and template records.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F380634-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface ISalesTaxCodeRet : Interop.QBFC16.IQBBase
	{
		[System.Runtime.InteropServices.DispId(4)]
		Interop.QBFC16.IQBIDType ListID
		{
			[System.Runtime.InteropServices.DispId(4)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property ListID
		
		[System.Runtime.InteropServices.DispId(8)]
		Interop.QBFC16.IQBStringType Name
		{
			[System.Runtime.InteropServices.DispId(8)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property Name
	}
	
	/// <summary>
	/// Yields ISalesTaxCodeRet records through the usual Count then GetAt loop; each GetAt result
	/// is a separate COM object wrapper.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F381103-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface ISalesTaxCodeRetList : Interop.QBFC16.IQBBase
	{
		[System.Runtime.InteropServices.DispId(4)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		Interop.QBFC16.ISalesTaxCodeRet GetAt(System.Int32 index);
		
		[System.Runtime.InteropServices.DispId(5)]
		System.Int32 Count
		{
			[System.Runtime.InteropServices.DispId(5)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property Count
	}
	
	/// <summary>
	/// Preferences view with two read-only sub-objects: a reference for the default item and an
	/// enum wrapper for PaySalesTax. Neither exposes a raw value directly.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F380805-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface ISalesTaxPreferences : Interop.QBFC16.IQBBase
	{
		/// <summary>
		/// Returns the generic IQBBaseRef rather than a typed record, so the caller reads the
		/// referenced item's identity through that reference object.
		/// </summary>
		[System.Runtime.InteropServices.DispId(4)]
		Interop.QBFC16.IQBBaseRef DefaultItemSalesTaxRef
		{
			[System.Runtime.InteropServices.DispId(4)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property DefaultItemSalesTaxRef
		
		/// <summary>
		/// PaySalesTax comes back as an IQBENPaySalesTaxType wrapper interface; its value is read
		/// through that object, not as a managed enum.
		/// </summary>
		[System.Runtime.InteropServices.DispId(5)]
		Interop.QBFC16.IQBENPaySalesTaxType PaySalesTax
		{
			[System.Runtime.InteropServices.DispId(5)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property PaySalesTax
	}
	
	/// <summary>
	/// A single service entry described by Name, Domain and a status wrapper. Instances are reached
	/// through IServiceList.GetAt, and ISubscribedServices.ServiceList is what returns that list.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F380767-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface IService : Interop.QBFC16.IQBBase
	{
		/// <summary>
		/// Name is DispId 4 here, not 8 as in the Ret records, which shows the numbers are per
		/// interface and cannot be copied from one interface to another.
		/// </summary>
		[System.Runtime.InteropServices.DispId(4)]
		Interop.QBFC16.IQBStringType Name
		{
			[System.Runtime.InteropServices.DispId(4)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property Name
		
		/// <summary>
		/// Domain follows at DispId 5 and, like Name, returns an IQBStringType whose text is read
		/// through that wrapper.
		/// </summary>
		[System.Runtime.InteropServices.DispId(5)]
		Interop.QBFC16.IQBStringType Domain
		{
			[System.Runtime.InteropServices.DispId(5)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property Domain
		
		/// <summary>
		/// ServiceStatus is an enum wrapper at DispId 6; the status value is read from the returned
		/// IQBENServiceStatusType object.
		/// </summary>
		[System.Runtime.InteropServices.DispId(6)]
		Interop.QBFC16.IQBENServiceStatusType ServiceStatus
		{
			[System.Runtime.InteropServices.DispId(6)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property ServiceStatus
	}
	
	/// <summary>
	/// Collection of IService entries, walked with Count and GetAt; it sits one level below
	/// ISubscribedServices in the chain from that object to each service.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F381140-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface IServiceList : Interop.QBFC16.IQBBase
	{
		[System.Runtime.InteropServices.DispId(4)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		Interop.QBFC16.IService GetAt(System.Int32 index);
		
		[System.Runtime.InteropServices.DispId(5)]
		System.Int32 Count
		{
			[System.Runtime.InteropServices.DispId(5)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property Count
	}
	
	/// <summary>
	/// Add object with a single getter. Because this interface declares no setter, any value for
	/// Name has to go through the returned IQBStringType object.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F380807-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface IShipMethodAdd : Interop.QBFC16.IQBBase
	{
		[System.Runtime.InteropServices.DispId(4)]
		Interop.QBFC16.IQBStringType Name
		{
			[System.Runtime.InteropServices.DispId(4)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property Name
	}
	
	/// <summary>
	/// Query object for ship methods whose only declared member returns an IORListQuery object.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F380146-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface IShipMethodQuery : Interop.QBFC16.IQBBase
	{
		/// <summary>
		/// Bound by DispId 5; since no setter is declared, any change to the query goes through the
		/// members of the returned IORListQuery object, just as ORTxnQuery does for the receipt
		/// query.
		/// </summary>
		[System.Runtime.InteropServices.DispId(5)]
		Interop.QBFC16.IORListQuery ORListQuery
		{
			[System.Runtime.InteropServices.DispId(5)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property ORListQuery
	}
	
	/// <summary>
	/// Ship method record with the shared ListID at 4 and Name at 8 layout; it is what
	/// IShipMethodRetList.GetAt returns.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F380959-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface IShipMethodRet : Interop.QBFC16.IQBBase
	{
		[System.Runtime.InteropServices.DispId(4)]
		Interop.QBFC16.IQBIDType ListID
		{
			[System.Runtime.InteropServices.DispId(4)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property ListID
		
		[System.Runtime.InteropServices.DispId(8)]
		Interop.QBFC16.IQBStringType Name
		{
			[System.Runtime.InteropServices.DispId(8)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property Name
	}
	
	/// <summary>
	/// Yields IShipMethodRet records; as with every list here, the Guid distinguishes it from lists
	/// of identical shape.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F381071-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface IShipMethodRetList : Interop.QBFC16.IQBBase
	{
		[System.Runtime.InteropServices.DispId(4)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		Interop.QBFC16.IShipMethodRet GetAt(System.Int32 index);
		
		[System.Runtime.InteropServices.DispId(5)]
		System.Int32 Count
		{
			[System.Runtime.InteropServices.DispId(5)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property Count
	}
	
	/// <summary>
	/// Standard terms record exposing ListID and Name through ID and string wrappers, with the same
	/// DispIds as the other Ret records.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F380901-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface IStandardTermsRet : Interop.QBFC16.IQBBase
	{
		[System.Runtime.InteropServices.DispId(4)]
		Interop.QBFC16.IQBIDType ListID
		{
			[System.Runtime.InteropServices.DispId(4)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property ListID
		
		[System.Runtime.InteropServices.DispId(8)]
		Interop.QBFC16.IQBStringType Name
		{
			[System.Runtime.InteropServices.DispId(8)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property Name
	}
	
	/// <summary>
	/// Entry point to subscribed services: ServiceList returns an IServiceList, whose GetAt then
	/// returns each IService, so reading a service takes three COM calls in that order.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F380882-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface ISubscribedServices : Interop.QBFC16.IQBBase
	{
		/// <summary>
		/// The list is fetched through DispId 4; holding the returned IServiceList in a local lets
		/// the Count and GetAt loop run without calling this getter again.
		/// </summary>
		[System.Runtime.InteropServices.DispId(4)]
		Interop.QBFC16.IServiceList ServiceList
		{
			[System.Runtime.InteropServices.DispId(4)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property ServiceList
	}
	
	/// <summary>
	/// Template record that adds a TemplateType enum wrapper to the usual ListID and Name pair.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F380640-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface ITemplateRet : Interop.QBFC16.IQBBase
	{
		[System.Runtime.InteropServices.DispId(4)]
		Interop.QBFC16.IQBIDType ListID
		{
			[System.Runtime.InteropServices.DispId(4)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property ListID
		
		[System.Runtime.InteropServices.DispId(8)]
		Interop.QBFC16.IQBStringType Name
		{
			[System.Runtime.InteropServices.DispId(8)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property Name
		
		/// <summary>
		/// TemplateType is bound at DispId 10, not following straight after Name at 8, and its
		/// value is read through the returned IQBENTemplateTypeType object.
		/// </summary>
		[System.Runtime.InteropServices.DispId(10)]
		Interop.QBFC16.IQBENTemplateTypeType TemplateType
		{
			[System.Runtime.InteropServices.DispId(10)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property TemplateType
	}
	
	/// <summary>
	/// Yields ITemplateRet records through Count and GetAt.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F381043-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface ITemplateRetList : Interop.QBFC16.IQBBase
	{
		[System.Runtime.InteropServices.DispId(4)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		Interop.QBFC16.ITemplateRet GetAt(System.Int32 index);
		
		[System.Runtime.InteropServices.DispId(5)]
		System.Int32 Count
		{
			[System.Runtime.InteropServices.DispId(5)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property Count
	}
	
	/// <summary>
	/// Date filter exposing a From and a To date wrapper at DispIds 4 and 5; both are IQBDateType
	/// objects, so the dates are read or set through them.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F380214-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface ITxnDateFilter : Interop.QBFC16.IQBBase
	{
		[System.Runtime.InteropServices.DispId(4)]
		Interop.QBFC16.IQBDateType FromTxnDate
		{
			[System.Runtime.InteropServices.DispId(4)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property FromTxnDate
		
		[System.Runtime.InteropServices.DispId(5)]
		Interop.QBFC16.IQBDateType ToTxnDate
		{
			[System.Runtime.InteropServices.DispId(5)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property ToTxnDate
	}
	
	/// <summary>
	/// Holds only an IORTxnDateRangeFilter, one more level of indirection before the date values
	/// themselves are reached.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F380564-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface ITxnDateRangeFilter : Interop.QBFC16.IQBBase
	{
		[System.Runtime.InteropServices.DispId(4)]
		Interop.QBFC16.IORTxnDateRangeFilter ORTxnDateRangeFilter
		{
			[System.Runtime.InteropServices.DispId(4)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property ORTxnDateRangeFilter
	}
	
	/// <summary>
	/// Delete object made of a TxnDelType enum wrapper and a TxnID; the enum wrapper and the ID
	/// wrapper are separate COM objects.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F380301-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface ITxnDel : Interop.QBFC16.IQBBase
	{
		/// <summary>
		/// DispId 4 binds the delete type; its value lives in the returned IQBENTxnDelTypeType
		/// object.
		/// </summary>
		[System.Runtime.InteropServices.DispId(4)]
		Interop.QBFC16.IQBENTxnDelTypeType TxnDelType
		{
			[System.Runtime.InteropServices.DispId(4)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property TxnDelType
		
		/// <summary>
		/// TxnID is DispId 5 in the delete, display-mod and void interfaces alike, each returning
		/// an IQBIDType wrapper.
		/// </summary>
		[System.Runtime.InteropServices.DispId(5)]
		Interop.QBFC16.IQBIDType TxnID
		{
			[System.Runtime.InteropServices.DispId(5)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property TxnID
	}
	
	/// <summary>
	/// Display-mod object shaped like the delete and void objects: a type enum at DispId 4 and a
	/// TxnID at 5, under its own Guid.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F380313-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface ITxnDisplayMod : Interop.QBFC16.IQBBase
	{
		[System.Runtime.InteropServices.DispId(4)]
		Interop.QBFC16.IQBENTxnDisplayModTypeType TxnDisplayModType
		{
			[System.Runtime.InteropServices.DispId(4)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property TxnDisplayModType
		
		[System.Runtime.InteropServices.DispId(5)]
		Interop.QBFC16.IQBIDType TxnID
		{
			[System.Runtime.InteropServices.DispId(5)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property TxnID
	}
	
	/// <summary>
	/// Transaction filter combining a date range object and an entity filter; both come back as
	/// sub-objects to be read or changed through their own members.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F380228-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface ITxnFilter : Interop.QBFC16.IQBBase
	{
		/// <summary>
		/// ORDateRangeFilter is DispId 5 and EntityFilter DispId 6, identical to
		/// ITxnFilterNoAccount below.
		/// </summary>
		[System.Runtime.InteropServices.DispId(5)]
		Interop.QBFC16.IORDateRangeFilter ORDateRangeFilter
		{
			[System.Runtime.InteropServices.DispId(5)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property ORDateRangeFilter
		
		[System.Runtime.InteropServices.DispId(6)]
		Interop.QBFC16.IEntityFilter EntityFilter
		{
			[System.Runtime.InteropServices.DispId(6)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property EntityFilter
	}
	
	/// <summary>
	/// Has the same members and DispIds as ITxnFilter but its own Guid, so a cast between the two
	/// is a separate QueryInterface, and code handling both must treat them as distinct types.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F380233-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface ITxnFilterNoAccount : Interop.QBFC16.IQBBase
	{
		/// <summary>
		/// Returns the same IORDateRangeFilter type as ITxnFilter, so date-range handling code can
		/// be shared once the sub-object is obtained.
		/// </summary>
		[System.Runtime.InteropServices.DispId(5)]
		Interop.QBFC16.IORDateRangeFilter ORDateRangeFilter
		{
			[System.Runtime.InteropServices.DispId(5)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property ORDateRangeFilter
		
		[System.Runtime.InteropServices.DispId(6)]
		Interop.QBFC16.IEntityFilter EntityFilter
		{
			[System.Runtime.InteropServices.DispId(6)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property EntityFilter
	}
	
	/// <summary>
	/// Void object laid out like ITxnDel, with a type enum at DispId 4 and TxnID at 5; the
	/// different Guid keeps a void object from being cast to the delete interface.
	/// </summary>
	[System.Runtime.InteropServices.ComImport()]
	[System.Runtime.InteropServices.Guid("2F380303-CF63-429F-8D42-484276EEFBC5")]
	[System.Runtime.InteropServices.TypeIdentifier()]
	public interface ITxnVoid : Interop.QBFC16.IQBBase
	{
		/// <summary>
		/// The void type is read through the returned IQBENTxnVoidTypeType wrapper, not as a
		/// managed enum.
		/// </summary>
		[System.Runtime.InteropServices.DispId(4)]
		Interop.QBFC16.IQBENTxnVoidTypeType TxnVoidType
		{
			[System.Runtime.InteropServices.DispId(4)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property TxnVoidType
		
		/// <summary>
		/// TxnID comes back as an IQBIDType wrapper at DispId 5, matching the delete and
		/// display-mod objects.
		/// </summary>
		[System.Runtime.InteropServices.DispId(5)]
		Interop.QBFC16.IQBIDType TxnID
		{
			[System.Runtime.InteropServices.DispId(5)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		} // end of property TxnID
	}
} // end of namespace Interop.QBFC16
