#pragma warning disable 1591

namespace QBPOSFC3Lib {
    /// <summary>
    /// ComImport with TypeIdentifier lets the runtime treat this interface as equivalent to the
    /// library's interface with the same GUID. Changing the GUID breaks that match, and casts of
    /// COM objects returned by the library to this type then fail.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("B4BF0833-E451-4C3A-85B8-196F09B6C54C")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IItemInventoryRetList : QBPOSFC3Lib.IQBBase {
        
        /// <summary>
        /// Each DispId must equal the library's dispatch ID for the member, because calls made
        /// through IDispatch find members by these numbers and not by name.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        QBPOSFC3Lib.IItemInventoryRet GetAt(int index);
        
        /// <summary>
        /// The property and its getter carry the same DispId, so both the declaration and the
        /// accessor map to one dispatch member.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        int Count {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            get;
        }
    }
}

namespace QBPOSFC3Lib {
    /// <summary>
    /// This interface does not derive from IQBBase, unlike the list, filter and price-level
    /// interfaces here, so members defined on that base are not reachable through it.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("FDE9D3DC-D0B0-43E8-9182-F005A0A0F2E0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IMsgSetRequest {
        
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        QBPOSFC3Lib.IAttributesRqSet Attributes {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void ClearRequests();
        
        /// <summary>
        /// Each Append method returns an object typed for one request kind, such as an inventory
        /// query, which the caller then fills in through that object's own interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        QBPOSFC3Lib.IItemInventoryQuery AppendItemInventoryQueryRq();
        
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        QBPOSFC3Lib.ICustomerQuery AppendCustomerQueryRq();
        
        [System.Runtime.InteropServices.DispIdAttribute(36)]
        QBPOSFC3Lib.IVendorQuery AppendVendorQueryRq();
        
        [System.Runtime.InteropServices.DispIdAttribute(43)]
        QBPOSFC3Lib.ICompanyQuery AppendCompanyQueryRq();
        
        [System.Runtime.InteropServices.DispIdAttribute(46)]
        QBPOSFC3Lib.IItemInventoryAdd AppendItemInventoryAddRq();
        
        [System.Runtime.InteropServices.DispIdAttribute(48)]
        QBPOSFC3Lib.IDepartmentQuery AppendDepartmentQueryRq();
        
        [System.Runtime.InteropServices.DispIdAttribute(57)]
        QBPOSFC3Lib.IItemInventoryMod AppendItemInventoryModRq();
        
        [System.Runtime.InteropServices.DispIdAttribute(63)]
        QBPOSFC3Lib.ICustomerAdd AppendCustomerAddRq();
    }
}
namespace QBPOSFC3Lib {
    /// <summary>
    /// The response side exposes only the response list, so results are read from the list and not
    /// from this object directly.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("2016F996-AD4C-4098-8F73-8993D4E3EE57")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IMsgSetResponse {
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        QBPOSFC3Lib.IResponseList ResponseList {
            [System.Runtime.InteropServices.DispIdAttribute(2)]
            get;
        }
    }
}
namespace QBPOSFC3Lib {
    /// <summary>
    /// ALUFilter is a get-only property, so callers set filter values through the returned
    /// IALUFilter object and cannot replace the filter itself.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("B4BF0117-E451-4C3A-85B8-196F09B6C54C")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IORALUFilters : QBPOSFC3Lib.IQBBase {
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        QBPOSFC3Lib.IALUFilter ALUFilter {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            get;
        }
    }
}

namespace QBPOSFC3Lib {
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("A8E612A4-ECAE-41C3-8DAF-DDF5115800B6")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IObjectType {
        
        /// <summary>
        /// The value is read back only as a string, so callers compare or parse that string
        /// themselves.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        string GetAsString();
    }

}
namespace QBPOSFC3Lib {
    /// <summary>
    /// The four price-level interfaces have the same members and DispIds but different GUIDs, so
    /// each is its own type. An object typed as one level cannot be passed where another level is
    /// expected without a COM cast.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("B4BF0675-E451-4C3A-85B8-196F09B6C54C")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IPriceLevel1 : QBPOSFC3Lib.IQBBase {
        
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        QBPOSFC3Lib.IObjectType Type {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        QBPOSFC3Lib.IQBStringType Name {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            get;
        }
    }
}
namespace QBPOSFC3Lib {
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("B4BF0674-E451-4C3A-85B8-196F09B6C54C")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IPriceLevel2 : QBPOSFC3Lib.IQBBase {
        
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        QBPOSFC3Lib.IObjectType Type {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        QBPOSFC3Lib.IQBStringType Name {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            get;
        }
    }
}
namespace QBPOSFC3Lib {
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("B4BF0673-E451-4C3A-85B8-196F09B6C54C")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IPriceLevel3 : QBPOSFC3Lib.IQBBase {
        
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        QBPOSFC3Lib.IObjectType Type {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        QBPOSFC3Lib.IQBStringType Name {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            get;
        }
    }
}
namespace QBPOSFC3Lib {
    /// <summary>
    /// Like the other levels, Name comes back as an IQBStringType wrapper rather than a plain
    /// string, so its text has to be read through that interface.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("B4BF0672-E451-4C3A-85B8-196F09B6C54C")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IPriceLevel4 : QBPOSFC3Lib.IQBBase {
        
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        QBPOSFC3Lib.IObjectType Type {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        QBPOSFC3Lib.IQBStringType Name {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            get;
        }
    }
}
