/*
 * Mirrors Houdini Engine C API enums and structs so they can be passed to native calls. Enum
 * values must match the native ones exactly, and the structs use sequential layout with one-byte
 * bools so their memory layout matches the native structs field for field.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Each code is its own bit, so codes can combine: 3 means both.
/// </summary>
[Flags]
public enum HAPI_ErrorCode : int
{
    HAPI_ERRORCODE_ASSET_DEF_NOT_FOUND = 1,
    HAPI_ERRORCODE_PYTHON_NODE_ERROR = 2
}
/// <summary>
/// MAX is one past the last valid value and INVALID is -1, a pattern the following enums repeat.
/// </summary>
public enum HAPI_InputType : int
{
    HAPI_INPUT_INVALID = -1,
    HAPI_INPUT_TRANSFORM = 0,
    HAPI_INPUT_GEOMETRY = 1,
    HAPI_INPUT_MAX = 2
}
public enum HAPI_CacheProperty : int
{
    HAPI_CACHEPROP_CURRENT = 0,
    HAPI_CACHEPROP_HAS_MIN = 1,
    HAPI_CACHEPROP_MIN = 2,
    HAPI_CACHEPROP_HAS_MAX = 3,
    HAPI_CACHEPROP_MAX = 4,
    HAPI_CACHEPROP_CULL_LEVEL = 5
}
public enum HAPI_ChoiceListType : int
{
    HAPI_CHOICELISTTYPE_NONE = 0,
    HAPI_CHOICELISTTYPE_NORMAL = 1,
    HAPI_CHOICELISTTYPE_MINI = 2,
    HAPI_CHOICELISTTYPE_REPLACE = 3,
    HAPI_CHOICELISTTYPE_TOGGLE = 4
}
/// <summary>
/// Types are single bits so they can be OR-ed into a filter, e.g. OBJ | SOP = 3; ANY is -1 with all
/// bits set, so it matches every type.
/// </summary>
[Flags]
public enum HAPI_NodeType : int
{
    HAPI_NODETYPE_ANY = -1,
    HAPI_NODETYPE_NONE = 0,
    HAPI_NODETYPE_OBJ = 1,
    HAPI_NODETYPE_SOP = 2,
    HAPI_NODETYPE_POP = 4,
    HAPI_NODETYPE_CHOP = 8,
    HAPI_NODETYPE_ROP = 16,
    HAPI_NODETYPE_SHOP = 32,
    HAPI_NODETYPE_COP = 64,
    HAPI_NODETYPE_VOP = 128,
    HAPI_NODETYPE_DOP = 256
}
/// <summary>
/// Flags follow the same bit scheme, up to SOP_CURVE at 2048, bit 11; ANY again sets every bit.
/// </summary>
[Flags]
public enum HAPI_NodeFlags : int
{
    HAPI_NODEFLAGS_ANY = -1,
    HAPI_NODEFLAGS_NONE = 0,
    HAPI_NODEFLAGS_DISPLAY = 1,
    HAPI_NODEFLAGS_RENDER = 2,
    HAPI_NODEFLAGS_TEMPLATED = 4,
    HAPI_NODEFLAGS_LOCKED = 8,
    HAPI_NODEFLAGS_EDITABLE = 16,
    HAPI_NODEFLAGS_BYPASS = 32,
    HAPI_NODEFLAGS_NETWORK = 64,
    HAPI_NODEFLAGS_OBJ_GEOMETRY = 128,
    HAPI_NODEFLAGS_OBJ_CAMERA = 256,
    HAPI_NODEFLAGS_OBJ_LIGHT = 512,
    HAPI_NODEFLAGS_OBJ_SUBNET = 1024,
    HAPI_NODEFLAGS_SOP_CURVE = 2048
}
/// <summary>
/// Vertex, point, prim and detail run 0–3, so they can index an array of MAX entries.
/// </summary>
public enum HAPI_AttributeOwner : int
{
    HAPI_ATTROWNER_INVALID = -1,
    HAPI_ATTROWNER_VERTEX = 0,
    HAPI_ATTROWNER_POINT = 1,
    HAPI_ATTROWNER_PRIM = 2,
    HAPI_ATTROWNER_DETAIL = 3,
    HAPI_ATTROWNER_MAX = 4
}
public enum HAPI_ImageDataFormat : int
{
    HAPI_IMAGE_DATA_UNKNOWN = -1,
    HAPI_IMAGE_DATA_INT8 = 0,
    HAPI_IMAGE_DATA_INT16 = 1,
    HAPI_IMAGE_DATA_INT32 = 2,
    HAPI_IMAGE_DATA_FLOAT16 = 3,
    HAPI_IMAGE_DATA_FLOAT32 = 4,
    HAPI_IMAGE_DATA_MAX = 5
}
public enum HAPI_GroupType : int
{
    HAPI_GROUPTYPE_INVALID = -1,
    HAPI_GROUPTYPE_POINT = 0,
    HAPI_GROUPTYPE_PRIM = 1,
    HAPI_GROUPTYPE_MAX = 2
}
public enum HAPI_CurveType : int
{ 
    HAPI_CURVETYPE_INVALID = -1,
    HAPI_CURVETYPE_LINEAR = 0,
    HAPI_CURVETYPE_NURBS = 1,
    HAPI_CURVETYPE_BEZIER = 2,
    HAPI_CURVETYPE_MAX = 3
}
/// <summary>
/// Values equal curve order, which is degree plus one: linear 2, quadratic 3, cubic 4.
/// </summary>
public enum HAPI_CurveOrders : int
{
    HAPI_CURVE_ORDER_VARYING = 0,
    HAPI_CURVE_ORDER_INVALID = 1,
    HAPI_CURVE_ORDER_LINEAR = 2,
    HAPI_CURVE_ORDER_QUADRATIC = 3,
    HAPI_CURVE_ORDER_CUBIC = 4
}
public enum HAPI_GeoType : int
{
    HAPI_GEOTYPE_INVALID = -1,
    HAPI_GEOTYPE_DEFAULT = 0,
    HAPI_GEOTYPE_INTERMEDIATE = 1,
    HAPI_GEOTYPE_INPUT = 2,
    HAPI_GEOTYPE_CURVE = 3,
    HAPI_GEOTYPE_MAX = 4
}
/// <summary>
/// Values step by ten with gaps between groups, so they cannot serve as array indices; MAX is one
/// past the last value.
/// </summary>
public enum HAPI_EnvIntType : int
{
    HAPI_ENVINT_INVALID = -1,
    HAPI_ENVINT_VERSION_HOUDINI_MAJOR = 100,
    HAPI_ENVINT_VERSION_HOUDINI_MINOR = 110,
    HAPI_ENVINT_VERSION_HOUDINI_BUILD = 120,
    HAPI_ENVINT_VERSION_HOUDINI_PATCH = 130,
    HAPI_ENVINT_VERSION_HOUDINI_ENGINE_MAJOR = 200,
    HAPI_ENVINT_VERSION_HOUDINI_ENGINE_MINOR = 210,
    HAPI_ENVINT_VERSION_HOUDINI_ENGINE_API = 220,
    HAPI_ENVINT_MAX = 221
}
/// <summary>
/// DEFAULT3 and DEFAULT4 share the values of RGB and RGBA, so a switch cannot list both names of a
/// pair as separate cases.
/// </summary>
public enum HAPI_ImagePacking : int
{
    HAPI_IMAGE_PACKING_UNKNOWN = -1,
    HAPI_IMAGE_PACKING_SINGLE = 0,
    HAPI_IMAGE_PACKING_DUAL = 1,
    HAPI_IMAGE_PACKING_RGB = 2,
    HAPI_IMAGE_PACKING_BGR = 3,
    HAPI_IMAGE_PACKING_RGBA = 4,
    HAPI_IMAGE_PACKING_ABGR = 5,
    HAPI_IMAGE_PACKING_MAX = 6,
    HAPI_IMAGE_PACKING_DEFAULT3 = HAPI_IMAGE_PACKING_RGB,
    HAPI_IMAGE_PACKING_DEFAULT4 = HAPI_IMAGE_PACKING_RGBA
}
public enum HAPI_License : int
{
    HAPI_LICENSE_NONE = 0,
    HAPI_LICENSE_HOUDINI_ENGINE = 1,
    HAPI_LICENSE_HOUDINI = 2,
    HAPI_LICENSE_HOUDINI_FX = 3,
    HAPI_LICENSE_HOUDINI_ENGINE_INDIE = 4,
    HAPI_LICENSE_HOUDINI_INDIE = 5,
    HAPI_LICENSE_MAX = 6
}
public enum HAPI_PackedPrimInstancingMode : int
{
    HAPI_PACKEDPRIM_INSTANCING_MODE_INVALID = -1,
    HAPI_PACKEDPRIM_INSTANCING_MODE_DISABLED = 0,
    HAPI_PACKEDPRIM_INSTANCING_MODE_HIERARCHY = 1,
    HAPI_PACKEDPRIM_INSTANCING_MODE_FLAT = 2,
    HAPI_PACKEDPRIM_INSTANCING_MODE_MAX = 3
}
/// <summary>
/// Field order is the native layout; reordering, adding or removing fields breaks marshalling.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct HAPI_CookOptions
{
    /// <summary>
    /// U1 marshals the bool as one byte; without it the default four-byte bool would shift every
    /// later field.
    /// </summary>
    [MarshalAs(UnmanagedType.U1)]
    public bool splitGeosByGroup;
    public int maxVerticesPerPrimitive;
    [MarshalAs(UnmanagedType.U1)]
    public bool refineCurveToLinear;
    public float curveRefineLOD;
    [MarshalAs(UnmanagedType.U1)]
    public bool clearErrorsAndWarnings;
    [MarshalAs(UnmanagedType.U1)]
    public bool cookTemplatedGeos;
    [MarshalAs(UnmanagedType.U1)]
    public bool splitPointsByVertexAttributes;
    public HAPI_PackedPrimInstancingMode packedPrimInstancingMode;
    [MarshalAs(UnmanagedType.U1)]
    public bool handleBoxPartTypes;
    [MarshalAs(UnmanagedType.U1)]
    public bool handleSpherePartTypes;
    public int extraFlags;
}
[StructLayout(LayoutKind.Sequential)]
public struct HAPI_MaterialInfo
{
    public int nodeId;
    [MarshalAs(UnmanagedType.U1)]
    public bool exists;
    [MarshalAs(UnmanagedType.U1)]
    public bool hasChanged;
}
[StructLayout(LayoutKind.Sequential)]
public struct HAPI_CurveInfo
{
    public HAPI_CurveType curveType;
    public int curveCount;
    public int vertexCount;
    public int knotCount;
    [MarshalAs(UnmanagedType.U1)]
    public bool isPeriodic;
    [MarshalAs(UnmanagedType.U1)]
    public bool isRational;
    /// <summary>
    /// order is a plain int, so HAPI_CurveOrders values need a cast.
    /// </summary>
    public int order;
    [MarshalAs(UnmanagedType.U1)]
    public bool hasKnots;
}
