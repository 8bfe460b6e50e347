/*
 * Connects a native configuration layer to managed communication and project objects. Most methods
 * read or write fields of native structures at fixed byte offsets, append to or empty native
 * arrays and lists through imported routines, or copy objects one field at a time. Managed objects
 * are reached from native memory through GCHandle slots: Init allocates the slot, Assign fills it,
 * Get or Deref reads it and Free releases it, in that order. A second group runs module load and
 * unload through a shared reference count, a lazily created lock and encoded exit-callback lists
 * held in the fixed-address static fields. Pointers and handles are 4 bytes wide throughout, so
 * the layouts assume a 32-bit process.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using b;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.CommunicationCCT;

internal partial class Module1
{
	/// <summary>
	/// Each static here carries FixedAddressValueType, so the field keeps one fixed address in
	/// memory. The four Progress fields are set back to NotStarted by the matching Reset methods.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress NativeInitProgress;

	/// <summary>
	/// The first DomainUnload sets this to 1 with Interlocked.Exchange, so later unload events skip
	/// the teardown. ResetUnloadHandled clears it again.
	/// </summary>
	[FixedAddressValueType]
	internal static int UnloadHandled;

	[FixedAddressValueType]
	internal static Progress VtableInitProgress;

	/// <summary>
	/// While this is zero, DomainUnload does nothing. ResetModuleInitialized sets it back to zero.
	/// </summary>
	[FixedAddressValueType]
	internal static int ModuleInitialized;

	[FixedAddressValueType]
	internal static Progress AppDomainInitProgress;

	[FixedAddressValueType]
	internal static bool AppDomainInitialized;

	[FixedAddressValueType]
	internal static Progress ProcessInitProgress;

	/// <summary>
	/// End of the app-domain exit list, stored in EncodePointer form. It equals the begin pointer
	/// while the list is empty.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Raw GCHandle value of the lock object. GetLockHandle turns it back into a GCHandle and
	/// returns null while it is null.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static void* LockHandle;

	/// <summary>
	/// Number of AddLockReference calls not yet matched by ReleaseLockReference. When it drops back
	/// to zero, aly is called.
	/// </summary>
	[FixedAddressValueType]
	internal static int LockRefCount;

	/// <summary>
	/// Capacity of the app-domain exit list counted in 4-byte slots, not bytes. It starts at 32 for
	/// the initial 128-byte block.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// Start of the same exit list, also encoded. _atexit_helper decodes both ends, appends an
	/// entry and encodes them again.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// DecodePointer reverses EncodePointer, so the stored exit-list pointers can only be used
	/// after decoding.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* DecodePointer(void* _Ptr);

	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* EncodePointer(void* _Ptr);

	/// <summary>
	/// With the ThisCall convention, the native object is passed as the first argument p0 and the
	/// remaining parameters follow the native member's order.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ATL.j* StringConstruct(ATL.j* p0, ATL.j* p1);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ATL.j* StringAssign(ATL.j* p0, ATL.j* p1);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void StringDestruct(ATL.j* p0);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ATL.j* StringConstruct(ATL.j* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void DeleteArraySized(void* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void @delete(void* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void @delete(void* p0);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern char* SimpleStringGetString(ATL.o* p0);

	/// <summary>
	/// _wtoi is the C runtime conversion from a wide string to int. It returns 0 when the string
	/// does not start with digits.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int _wtoi(char* p0);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int StringCompare(ATL.j* p0, char* p1);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int StringCompareNoCase(ATL.j* p0, char* p1);

	/// <summary>
	/// Callers pass the array's current size as p1, so each call appends one element at the end.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ObArraySetAtGrow(CObArray* p0, int p1, CObject* p2);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ObArraySetSize(CObArray* p0, int p1, int p2);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int VersionInfoCompare(CVersionInfo* p0, ATL.j* p1);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void VersionInfoDestruct(CVersionInfo* p0);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CVersionInfo* VersionInfoConstruct(CVersionInfo* p0, ATL.j* p1, SubVersionMode p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* @new(uint p0);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void ObArrayDestruct(CObArray* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CObArray* ObArrayConstruct(CObArray* p0);

	/// <summary>
	/// Raises the native invalid-argument exception. The index checks in the copy loops below call
	/// it and then leave the loop.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void AfxThrowInvalidArgException();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	internal unsafe static extern ATL.j* StringConstruct(ATL.j* p0, char* p1);

	/// <summary>
	/// Callers pass the target array's current size as the index, so each call appends a copy of
	/// the string at p2.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void StringArraySetAtGrow(CStringArray* p0, int p1, ATL.j* p2);

	/// <summary>
	/// Called with 0 and -1 throughout this class to empty an array before it is refilled or left
	/// empty.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void StringArraySetSize(CStringArray* p0, int p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void StringArrayDestruct(CStringArray* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	internal unsafe static extern CStringArray* StringArrayConstruct(CStringArray* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	internal unsafe static extern void StringArrayInsertAt(CStringArray* p0, int p1, ATL.j* p2, int p3);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void StringArrayRemoveAt(CStringArray* p0, int p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	internal unsafe static extern void ObArrayRemoveAt(CObArray* p0, int p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CVersionInfo* VersionInfoAssign(CVersionInfo* p0, CVersionInfo* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	internal unsafe static extern CVersionInfo* VersionInfoConstruct(CVersionInfo* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	internal unsafe static extern void ClientDataSetNumber(CClientData* p0, int p1);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CPlex* PlexCreate(CPlex** p0, uint p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ClientDataSetPair(CClientData* p0, byte p1, byte p2);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void ClientDataSetByteValue1(CClientData* p0, byte p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	internal unsafe static extern void ClientDataSetByteValue2(CClientData* p0, byte p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	internal unsafe static extern void ClientDataSetByteValue3(CClientData* p0, byte p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	internal unsafe static extern void ClientDataSetByteValue4(CClientData* p0, byte p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	internal unsafe static extern void ClientDataSetByteValue5(CClientData* p0, byte p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ClientDataSetCount(CClientData* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	internal unsafe static extern ATL.o* SimpleStringConstruct(ATL.o* p0, ATL.IAtlStringMgr* p1);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ATL.IAtlStringMgr* AfxGetStringManager();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	internal unsafe static extern void SimpleStringDestruct(ATL.o* p0);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern ATL.j* StringAssign(ATL.j* p0, char* p1);

	/// <summary>
	/// Returns the number of bytes actually read. SerializePointers treats any shortfall as an
	/// error.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	internal unsafe static extern uint ArchiveRead(CArchive* p0, void* p1, uint p2);

	/// <summary>
	/// SerializePointers calls this with 3 and a null name when a read returns fewer bytes than
	/// requested.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void AfxThrowArchiveException(int p0, char* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	internal unsafe static extern void ArchiveWrite(CArchive* p0, void* p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	internal unsafe static extern uint ArchiveReadCount(CArchive* p0);

	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ArchiveWriteCount(CArchive* p0, uint p1);

	/// <summary>
	/// Releases a list's chain of node blocks. The RemoveAll methods call it only after zeroing the
	/// list's other fields.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	internal unsafe static extern void PlexFreeDataChain(CPlex* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ATL.CAtlComModule* AtlComModuleConstruct(ATL.CAtlComModule* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void AtlComModuleDestruct(ATL.CAtlComModule* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void AtlComModuleTerm(ATL.CAtlComModule* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void free(void* p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* _getFiberPtrId();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	internal static extern void _cexit();

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void Sleep(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	internal static extern void abort();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void terminate();

	/// <summary>
	/// Copies the string members at offsets 4 and 8 from rhs into p and returns p, so calls can be
	/// chained. Bytes 0 to 3 of p are not touched. When p and rhs are the same object, nothing is
	/// copied.
	/// </summary>
	internal unsafe static CSisApp* SisAppAssign(CSisApp* p, CSisApp* rhs)
	{
		if (p != rhs)
		{
			Module1.StringAssign((ATL.j*)((byte*)p + 4), (ATL.j*)((byte*)rhs + 4));
			Module1.StringAssign((ATL.j*)((byte*)p + 8), (ATL.j*)((byte*)rhs + 8));
		}
		return p;
	}

	/// <summary>
	/// This and the next three CObject hooks have empty bodies: dumping, validity checks,
	/// serialization and destruction all do nothing for these objects.
	/// </summary>
	internal unsafe static void ObjectDump(CObject* p, CDumpContext* dc)
	{
	}

	internal unsafe static void ObjectAssertValid(CObject* p)
	{
	}

	internal unsafe static void ObjectSerialize(CObject* p, CArchive* ar)
	{
	}

	internal unsafe static void ObjectDestruct(CObject* p)
	{
	}

	/// <summary>
	/// Releases p with the single-argument native delete. No destructor is called on the way.
	/// </summary>
	internal unsafe static void DeleteObject(void* p)
	{
		Module1.@delete(p);
	}

	/// <summary>
	/// Only the int version at offset 4 is copied; offset 0 of p keeps its value.
	/// </summary>
	internal unsafe static CSisBaseData* SisBaseDataAssign(CSisBaseData* p, CSisBaseData* rhs)
	{
		if (p != rhs)
		{
			*(int*)((byte*)p + 4) = *(int*)((byte*)rhs + 4);
		}
		return p;
	}

	internal unsafe static int SisBaseDataGetVersion(CSisBaseData* p)
	{
		return *(int*)((byte*)p + 4);
	}

	internal unsafe static void SisBaseDataSetVersion(CSisBaseData* p, int nVersion)
	{
		*(int*)((byte*)p + 4) = nVersion;
	}

	/// <summary>
	/// Copies the strings at offsets 0 and 4, the uint at offset 8 (the timestamp read by
	/// SisCctDataGetTimestamp) and the string at 12. The p != rhs test keeps a string from being
	/// assigned onto itself.
	/// </summary>
	internal unsafe static CSisCctData* SisCctDataAssign(CSisCctData* p, CSisCctData* rhs)
	{
		if (p != rhs)
		{
			Module1.StringAssign((ATL.j*)p, (ATL.j*)rhs);
			Module1.StringAssign((ATL.j*)((byte*)p + 4), (ATL.j*)((byte*)rhs + 4));
			*(int*)((byte*)p + 8) = *(int*)((byte*)rhs + 8);
			Module1.StringAssign((ATL.j*)((byte*)p + 12), (ATL.j*)((byte*)rhs + 12));
		}
		return p;
	}

	internal unsafe static void SisCctDataSetTimestamp(CSisCctData* p, uint unTimestamp)
	{
		*(uint*)((byte*)p + 8) = unTimestamp;
	}

	internal unsafe static uint SisCctDataGetTimestamp(CSisCctData* p)
	{
		return *(uint*)((byte*)p + 8);
	}

	/// <summary>
	/// The client address is the single byte at offset 80, so it holds values from 0 to 255.
	/// </summary>
	internal unsafe static void SisClientSetAddress(CSisCli* p, byte ucAddress)
	{
		*((byte*)p + 80) = ucAddress;
	}

	internal unsafe static byte SisClientGetAddress(CSisCli* p)
	{
		return *((byte*)p + 80);
	}

	/// <summary>
	/// Treats p as an object array and runs its native destructor. The V, W and X variants differ
	/// only in the pointer type they accept.
	/// </summary>
	internal unsafe static void DestroyObArrayV(v* p)
	{
		Module1.ObArrayDestruct((CObArray*)p);
	}

	internal unsafe static void DestroyObArrayW(w* p)
	{
		Module1.ObArrayDestruct((CObArray*)p);
	}

	internal unsafe static void DestroyObArrayX(x* p)
	{
		Module1.ObArrayDestruct((CObArray*)p);
	}

	/// <summary>
	/// The serial number is the uint at offset 4, read and written unchanged.
	/// </summary>
	internal unsafe static uint SisDataGetSerialNumber(CSisData* p)
	{
		return *(uint*)((byte*)p + 4);
	}

	internal unsafe static void SisDataSetSerialNumber(CSisData* p, uint unSerialNumber)
	{
		*(uint*)((byte*)p + 4) = unSerialNumber;
	}

	/// <summary>
	/// Key subscribers are kept in an object array at offset 20. Its element count sits 8 bytes
	/// into that array, at offset 28, and this method returns it.
	/// </summary>
	internal unsafe static int SisDataGetKeySubscriberCount(CSisData* p)
	{
		return *(int*)((byte*)p + 28);
	}

	/// <summary>
	/// Appends by setting the element at the index equal to the current count, which grows the
	/// array by one, then returns count - 1, the new element's index. Example: with 2 subscribers
	/// the pointer is stored at index 2, the count becomes 3 and 2 is returned. Only the pointer is
	/// stored.
	/// </summary>
	internal unsafe static int SisDataAddKeySubscriber(CSisData* p, CSisKeySubscriberData* pKeySubscriber)
	{
		Module1.ObArraySetAtGrow((CObArray*)((byte*)p + 20), *(int*)((byte*)p + 20 + 8), (CObject*)pKeySubscriber);
		return *(int*)((byte*)p + 28) - 1;
	}

	internal unsafe static int SisDataGetAppCount(CSisData* p)
	{
		return *(int*)((byte*)p + 48);
	}

	/// <summary>
	/// Same append as SisDataAddKeySubscriber, applied to the app array at offset 40 with its count
	/// at 48. Returns the new element's index.
	/// </summary>
	internal unsafe static int SisDataAddApp(CSisData* p, CSisApp* pSisApp)
	{
		Module1.ObArraySetAtGrow((CObArray*)((byte*)p + 40), *(int*)((byte*)p + 40 + 8), (CObject*)pSisApp);
		return *(int*)((byte*)p + 48) - 1;
	}

	internal unsafe static int SisDataGetInterfaceCount(CSisData* p)
	{
		return *(int*)((byte*)p + 68);
	}

	/// <summary>
	/// Same append again, applied to the interface array at offset 60 with its count at 68.
	/// </summary>
	internal unsafe static int SisDataAddInterface(CSisData* p, CSisInterface* pSisInterface)
	{
		Module1.ObArraySetAtGrow((CObArray*)((byte*)p + 60), *(int*)((byte*)p + 60 + 8), (CObject*)pSisInterface);
		return *(int*)((byte*)p + 68) - 1;
	}

	/// <summary>
	/// Copies the string at offset 4 and the outbound and configurable flags at offsets 8 and 9. It
	/// then rebuilds the match-on-address string array at offset 12: the destination is emptied and
	/// each source string is appended in order. The p != rhs guard matters here, because emptying
	/// p's array first would also empty rhs when both are the same object.
	/// </summary>
	internal unsafe static CSisInterface* SisInterfaceAssign(CSisInterface* p, CSisInterface* rhs)
	{
		if (p != rhs)
		{
			Module1.StringAssign((ATL.j*)((byte*)p + 4), (ATL.j*)((byte*)rhs + 4));
			*((byte*)p + 8) = *((byte*)rhs + 8);
			*((byte*)p + 9) = *((byte*)rhs + 9);
			CStringArray* matchOnAddress = (CStringArray*)((byte*)p + 12);
			Module1.StringArraySetSize(matchOnAddress, 0, -1);
			// In rhs the source count is at offset 20 (the array at 12 plus 8) and the element
			// buffer pointer is at 16. Each string takes a 4-byte slot, so element i is at buffer
			// + i * 4.
			for (int i = 0; i < *(int*)((byte*)rhs + 20); i++)
			{
				if (i < 0 || i >= *(int*)((byte*)rhs + 12 + 8))
				{
					Module1.AfxThrowInvalidArgException();
					break;
				}
				Module1.StringArraySetAtGrow(matchOnAddress, *(int*)((byte*)matchOnAddress + 8), (ATL.j*)(*(byte**)((byte*)rhs + 12 + 4) + i * 4));
			}
		}
		return p;
	}

	/// <summary>
	/// Stored as a single byte at offset 8. The getter treats any nonzero byte as true.
	/// </summary>
	internal unsafe static void SisInterfaceSetOutbound(CSisInterface* p, [MarshalAs(UnmanagedType.U1)] bool bOutbound)
	{
		*(bool*)((byte*)p + 8) = bOutbound;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SisInterfaceGetOutbound(CSisInterface* p)
	{
		return *((byte*)p + 8) != 0;
	}

	internal unsafe static void SisInterfaceSetCctConfigurable(CSisInterface* p, [MarshalAs(UnmanagedType.U1)] bool bConfigurable)
	{
		*(bool*)((byte*)p + 9) = bConfigurable;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SisInterfaceGetCctConfigurable(CSisInterface* p)
	{
		return *((byte*)p + 9) != 0;
	}

	/// <summary>
	/// Empties the match-on-address array at offset 12, after which its count at offset 20 reads 0.
	/// </summary>
	internal unsafe static void SisInterfaceClearMatchOnAddress(CSisInterface* p)
	{
		Module1.StringArraySetSize((CStringArray*)((byte*)p + 12), 0, -1);
	}

	internal unsafe static int SisInterfaceGetMatchOnAddressCount(CSisInterface* p)
	{
		return *(int*)((byte*)p + 20);
	}

	/// <summary>
	/// The netmask prefix is a plain int at offset 8 and is stored without any range check.
	/// </summary>
	internal unsafe static void SisInterfaceAddressSetNetMaskPrefix(CSisInterfaceAddress* p, int nNetMaskPrefix)
	{
		*(int*)((byte*)p + 8) = nNetMaskPrefix;
	}

	internal unsafe static int SisInterfaceAddressGetNetMaskPrefix(CSisInterfaceAddress* p)
	{
		return *(int*)((byte*)p + 8);
	}

	/// <summary>
	/// Copies the string at offset 4 and the four single-byte fields at offsets 8 to 11. These are
	/// the priority override flag, instance, key slot and subscriber read by the accessors below.
	/// </summary>
	internal unsafe static CSisKeySubscriberData* SisKeySubscriberDataAssign(CSisKeySubscriberData* p, CSisKeySubscriberData* rhs)
	{
		if (p != rhs)
		{
			Module1.StringAssign((ATL.j*)((byte*)p + 4), (ATL.j*)((byte*)rhs + 4));
			*((byte*)p + 8) = *((byte*)rhs + 8);
			*((byte*)p + 9) = *((byte*)rhs + 9);
			*((byte*)p + 10) = *((byte*)rhs + 10);
			*((byte*)p + 11) = *((byte*)rhs + 11);
		}
		return p;
	}

	internal unsafe static void SisKeySubscriberDataSetSipPriorityOverride(CSisKeySubscriberData* p, [MarshalAs(UnmanagedType.U1)] bool bValue)
	{
		*(bool*)((byte*)p + 8) = bValue;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SisKeySubscriberDataGetSipPriorityOverride(CSisKeySubscriberData* p)
	{
		return *((byte*)p + 8) != 0;
	}

	internal unsafe static void SisKeySubscriberDataSetInstance(CSisKeySubscriberData* p, byte ucInstance)
	{
		*((byte*)p + 9) = ucInstance;
	}

	internal unsafe static byte SisKeySubscriberDataGetInstance(CSisKeySubscriberData* p)
	{
		return *((byte*)p + 9);
	}

	internal unsafe static void SisKeySubscriberDataSetKeySlot(CSisKeySubscriberData* p, byte ucSlot)
	{
		*((byte*)p + 10) = ucSlot;
	}

	internal unsafe static byte SisKeySubscriberDataGetKeySlot(CSisKeySubscriberData* p)
	{
		return *((byte*)p + 10);
	}

	internal unsafe static void SisKeySubscriberDataSetSubscriber(CSisKeySubscriberData* p, byte ucSubscriber)
	{
		*((byte*)p + 11) = ucSubscriber;
	}

	internal unsafe static byte SisKeySubscriberDataGetSubscriber(CSisKeySubscriberData* p)
	{
		return *((byte*)p + 11);
	}

	/// <summary>
	/// Runs the object array destructor on p, the same way DestroyObArrayV does.
	/// </summary>
	internal unsafe static void DestroyObArrayAf(af* p)
	{
		Module1.ObArrayDestruct((CObArray*)p);
	}

	internal unsafe static void DestroyObArrayAg(ag* p)
	{
		Module1.ObArrayDestruct((CObArray*)p);
	}

	/// <summary>
	/// In master data the RTP minimum and maximum ports are ints at offsets 12 and 16, and the SIP
	/// registration expiry default, minimum and maximum are at 20, 24 and 28. Each setter stores
	/// its value as given.
	/// </summary>
	internal unsafe static int SisMasterDataGetRtpMinPort(CSisMasterData* p)
	{
		return *(int*)((byte*)p + 12);
	}

	internal unsafe static void SisMasterDataSetRtpMinPort(CSisMasterData* p, int nRtpMinPort)
	{
		*(int*)((byte*)p + 12) = nRtpMinPort;
	}

	internal unsafe static int SisMasterDataGetRtpMaxPort(CSisMasterData* p)
	{
		return *(int*)((byte*)p + 16);
	}

	internal unsafe static void SisMasterDataSetRtpMaxPort(CSisMasterData* p, int nRtpMaxPort)
	{
		*(int*)((byte*)p + 16) = nRtpMaxPort;
	}

	internal unsafe static int SisMasterDataGetSipRegistrationExpiryDefault(CSisMasterData* p)
	{
		return *(int*)((byte*)p + 20);
	}

	internal unsafe static void SisMasterDataSetSipRegistrationExpiryDefault(CSisMasterData* p, int nSipRegistrationExpiryDefault)
	{
		*(int*)((byte*)p + 20) = nSipRegistrationExpiryDefault;
	}

	internal unsafe static int SisMasterDataGetSipRegistrationExpiryMin(CSisMasterData* p)
	{
		return *(int*)((byte*)p + 24);
	}

	internal unsafe static void SisMasterDataSetSipRegistrationExpiryMin(CSisMasterData* p, int nSipRegistrationExpiryMin)
	{
		*(int*)((byte*)p + 24) = nSipRegistrationExpiryMin;
	}

	internal unsafe static int SisMasterDataGetSipRegistrationExpiryMax(CSisMasterData* p)
	{
		return *(int*)((byte*)p + 28);
	}

	internal unsafe static void SisMasterDataSetSipRegistrationExpiryMax(CSisMasterData* p, int nSipRegistrationExpiryMax)
	{
		*(int*)((byte*)p + 28) = nSipRegistrationExpiryMax;
	}

	/// <summary>
	/// The flags at offsets 32 and 40 are single bytes; any nonzero byte reads as true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SisMasterDataGetNetArpLeaking(CSisMasterData* p)
	{
		return *((byte*)p + 32) != 0;
	}

	internal unsafe static void SisMasterDataSetNetArpLeaking(CSisMasterData* p, [MarshalAs(UnmanagedType.U1)] bool bNetArpLeaking)
	{
		*(bool*)((byte*)p + 32) = bNetArpLeaking;
	}

	internal unsafe static int SisMasterDataGetSipBindport(CSisMasterData* p)
	{
		return *(int*)((byte*)p + 36);
	}

	internal unsafe static void SisMasterDataSetSipBindport(CSisMasterData* p, int nSipBindport)
	{
		*(int*)((byte*)p + 36) = nSipBindport;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SisMasterDataGetSipEnableSrvLookup(CSisMasterData* p)
	{
		return *((byte*)p + 40) != 0;
	}

	internal unsafe static void SisMasterDataSetSipEnableSrvLookup(CSisMasterData* p, [MarshalAs(UnmanagedType.U1)] bool bSipEnableSrvLookup)
	{
		*(bool*)((byte*)p + 40) = bSipEnableSrvLookup;
	}

	/// <summary>
	/// SIP clients are kept in the object array at offset 76, with its count at 84.
	/// </summary>
	internal unsafe static int SisMasterDataGetSipClientCount(CSisMasterData* p)
	{
		return *(int*)((byte*)p + 84);
	}

	/// <summary>
	/// Appends at the index equal to the current count and returns count - 1, the index of the new
	/// client.
	/// </summary>
	internal unsafe static int SisMasterDataAddSipClient(CSisMasterData* p, CSisCli* pSisSipClient)
	{
		Module1.ObArraySetAtGrow((CObArray*)((byte*)p + 76), *(int*)((byte*)p + 76 + 8), (CObject*)pSisSipClient);
		return *(int*)((byte*)p + 84) - 1;
	}

	internal unsafe static int SisMasterDataGetSipTrunkCount(CSisMasterData* p)
	{
		return *(int*)((byte*)p + 104);
	}

	/// <summary>
	/// Scans trunk indexes from 0 up to the count at offset 104 and skips null entries. It returns
	/// the first trunk whose intercom server number (the byte at 4) equals nIsNr and whose id (the
	/// byte at 76) equals nIndex, or null if none matches. Example: nIsNr 1 and nIndex 3 return the
	/// first trunk with server 1 and id 3, even if later trunks match too. Because both fields are
	/// bytes, arguments outside 0 to 255 never match.
	/// </summary>
	internal unsafe static CSisTru* SisMasterDataFindSipTrunk(CSisMasterData* p, int nIsNr, int nIndex)
	{
		CSisTru* result = null;
		for (int index = 0; index < *(int*)((byte*)p + 104); index++)
		{
			CSisTru* trunk = Module1.vd(p, index);
			if (trunk != null && nIsNr == Module1.SisSipBaseGetIntercomServerNr((CSisSipBase*)trunk) && nIndex == Module1.SisTrunkGetId(trunk))
			{
				result = trunk;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Appends to the trunk array at offset 96, whose count is at 104, and returns the new trunk's
	/// index.
	/// </summary>
	internal unsafe static int SisMasterDataAddSipTrunk(CSisMasterData* p, CSisTru* pSisSipTrunk)
	{
		Module1.ObArraySetAtGrow((CObArray*)((byte*)p + 96), *(int*)((byte*)p + 96 + 8), (CObject*)pSisSipTrunk);
		return *(int*)((byte*)p + 104) - 1;
	}

	/// <summary>
	/// Domains are a string array at offset 56, with its count at 64.
	/// </summary>
	internal unsafe static void SisMasterDataClearDomains(CSisMasterData* p)
	{
		Module1.StringArraySetSize((CStringArray*)((byte*)p + 56), 0, -1);
	}

	/// <summary>
	/// An index outside 0 to count - 1 is ignored without any error. A valid index removes exactly
	/// one string, and the later strings move down by one.
	/// </summary>
	internal unsafe static void SisMasterDataRemoveDomain(CSisMasterData* p, int nIndex)
	{
		if (nIndex >= 0 && nIndex < *(int*)((byte*)p + 64))
		{
			Module1.StringArrayRemoveAt((CStringArray*)((byte*)p + 56), nIndex, 1);
		}
	}

	internal unsafe static int SisMasterDataGetDomainCount(CSisMasterData* p)
	{
		return *(int*)((byte*)p + 64);
	}

	/// <summary>
	/// Stores only the pointer at offset 8; the pointed-to data is neither copied nor freed here.
	/// </summary>
	internal unsafe static void SisMetaDataSetCctData(CSisMetaData* p, CSisCctData* pSisCctData)
	{
		*(CSisCctData**)((byte*)p + 8) = pSisCctData;
	}

	internal unsafe static CSisCctData* SisMetaDataGetCctData(CSisMetaData* p)
	{
		return *(CSisCctData**)((byte*)p + 8);
	}

	/// <summary>
	/// Stores only the SIS data pointer at offset 12, the same way the CCT data pointer is stored
	/// at 8.
	/// </summary>
	internal unsafe static void SisMetaDataSetSisData(CSisMetaData* p, CSisData* pSisData)
	{
		*(CSisData**)((byte*)p + 12) = pSisData;
	}

	internal unsafe static CSisData* SisMetaDataGetSisData(CSisMetaData* p)
	{
		return *(CSisData**)((byte*)p + 12);
	}

	/// <summary>
	/// Copies the listed fields one by one: the byte at 4; the strings at 8, 12, 20, 52, 64, 68 and
	/// 72; the int port at 16; the flags at 24, 48 and 49; the two short volume values at 56 and
	/// 58; and the flags at 60 to 62. It then rebuilds the match-on-address array at 28. Bytes not
	/// listed, such as the trunk id at 76 when a trunk is passed, keep their values in p.
	/// </summary>
	internal unsafe static CSisSipBase* SisSipBaseAssign(CSisSipBase* p, CSisSipBase* rhs)
	{
		if (p != rhs)
		{
			*((byte*)p + 4) = *((byte*)rhs + 4);
			Module1.StringAssign((ATL.j*)((byte*)p + 8), (ATL.j*)((byte*)rhs + 8));
			Module1.StringAssign((ATL.j*)((byte*)p + 12), (ATL.j*)((byte*)rhs + 12));
			*(int*)((byte*)p + 16) = *(int*)((byte*)rhs + 16);
			Module1.StringAssign((ATL.j*)((byte*)p + 20), (ATL.j*)((byte*)rhs + 20));
			*((byte*)p + 24) = *((byte*)rhs + 24);
			*((byte*)p + 48) = *((byte*)rhs + 48);
			*((byte*)p + 49) = *((byte*)rhs + 49);
			Module1.StringAssign((ATL.j*)((byte*)p + 52), (ATL.j*)((byte*)rhs + 52));
			*(short*)((byte*)p + 56) = *(short*)((byte*)rhs + 56);
			*(short*)((byte*)p + 58) = *(short*)((byte*)rhs + 58);
			*((byte*)p + 60) = *((byte*)rhs + 60);
			*((byte*)p + 61) = *((byte*)rhs + 61);
			*((byte*)p + 62) = *((byte*)rhs + 62);
			Module1.StringAssign((ATL.j*)((byte*)p + 64), (ATL.j*)((byte*)rhs + 64));
			Module1.StringAssign((ATL.j*)((byte*)p + 68), (ATL.j*)((byte*)rhs + 68));
			Module1.StringAssign((ATL.j*)((byte*)p + 72), (ATL.j*)((byte*)rhs + 72));
			// The destination array is emptied and refilled from rhs, whose count is at offset 36
			// and whose buffer pointer is at 32, with one 4-byte slot per string.
			CStringArray* matchOnAddress = (CStringArray*)((byte*)p + 28);
			Module1.StringArraySetSize(matchOnAddress, 0, -1);
			for (int i = 0; i < *(int*)((byte*)rhs + 36); i++)
			{
				if (i < 0 || i >= *(int*)((byte*)rhs + 28 + 8))
				{
					Module1.AfxThrowInvalidArgException();
					break;
				}
				Module1.StringArraySetAtGrow(matchOnAddress, *(int*)((byte*)matchOnAddress + 8), (ATL.j*)(*(byte**)((byte*)rhs + 28 + 4) + i * 4));
			}
		}
		return p;
	}

	internal unsafe static void SisSipBaseSetIntercomServerNr(CSisSipBase* p, byte ucIntercomServerNr)
	{
		*((byte*)p + 4) = ucIntercomServerNr;
	}

	internal unsafe static byte SisSipBaseGetIntercomServerNr(CSisSipBase* p)
	{
		return *((byte*)p + 4);
	}

	/// <summary>
	/// The port is an int at offset 16 and is stored without a range check.
	/// </summary>
	internal unsafe static void SisSipBaseSetPort(CSisSipBase* p, int nPort)
	{
		*(int*)((byte*)p + 16) = nPort;
	}

	internal unsafe static int SisSipBaseGetPort(CSisSipBase* p)
	{
		return *(int*)((byte*)p + 16);
	}

	internal unsafe static void SisSipBaseSetSrtp(CSisSipBase* p, [MarshalAs(UnmanagedType.U1)] bool bSrtp)
	{
		*(bool*)((byte*)p + 24) = bSrtp;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SisSipBaseGetSrtp(CSisSipBase* p)
	{
		return *((byte*)p + 24) != 0;
	}

	internal unsafe static void SisSipBaseClearMatchOnAddress(CSisSipBase* p)
	{
		Module1.StringArraySetSize((CStringArray*)((byte*)p + 28), 0, -1);
	}

	internal unsafe static int SisSipBaseGetMatchOnAddressCount(CSisSipBase* p)
	{
		return *(int*)((byte*)p + 36);
	}

	internal unsafe static void SisSipBaseSetPollingActive(CSisSipBase* p, [MarshalAs(UnmanagedType.U1)] bool bPollingActive)
	{
		*(bool*)((byte*)p + 48) = bPollingActive;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SisSipBaseGetPollingActive(CSisSipBase* p)
	{
		return *((byte*)p + 48) != 0;
	}

	internal unsafe static void SisSipBaseSetPollingTime(CSisSipBase* p, byte ucPollingTime)
	{
		*((byte*)p + 49) = ucPollingTime;
	}

	internal unsafe static byte SisSipBaseGetPollingTime(CSisSipBase* p)
	{
		return *((byte*)p + 49);
	}

	/// <summary>
	/// The volume adjustments are signed 16-bit values, so negative adjustments are kept. For
	/// example, -6 is stored as 0xFFFA in the two bytes at offset 56.
	/// </summary>
	internal unsafe static void SisSipBaseSetVolumeAdjustOutgoing(CSisSipBase* p, short sVolumeAdjustOutgoing)
	{
		*(short*)((byte*)p + 56) = sVolumeAdjustOutgoing;
	}

	internal unsafe static short SisSipBaseGetVolumeAdjustOutgoing(CSisSipBase* p)
	{
		return *(short*)((byte*)p + 56);
	}

	internal unsafe static void SisSipBaseSetVolumeAdjustIncoming(CSisSipBase* p, short sVolumeAdjustIncoming)
	{
		*(short*)((byte*)p + 58) = sVolumeAdjustIncoming;
	}

	internal unsafe static short SisSipBaseGetVolumeAdjustIncoming(CSisSipBase* p)
	{
		return *(short*)((byte*)p + 58);
	}

	internal unsafe static void SisSipBaseSetEarlyMedia(CSisSipBase* p, [MarshalAs(UnmanagedType.U1)] bool bEarlyMedia)
	{
		*(bool*)((byte*)p + 60) = bEarlyMedia;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SisSipBaseGetEarlyMedia(CSisSipBase* p)
	{
		return *((byte*)p + 60) != 0;
	}

	internal unsafe static void SisSipBaseSetInsecurePort(CSisSipBase* p, [MarshalAs(UnmanagedType.U1)] bool bInsecurePort)
	{
		*(bool*)((byte*)p + 61) = bInsecurePort;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SisSipBaseGetInsecurePort(CSisSipBase* p)
	{
		return *((byte*)p + 61) != 0;
	}

	internal unsafe static void SisSipBaseSetInsecureInvite(CSisSipBase* p, [MarshalAs(UnmanagedType.U1)] bool bInsecureInvite)
	{
		*(bool*)((byte*)p + 62) = bInsecureInvite;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SisSipBaseGetInsecureInvite(CSisSipBase* p)
	{
		return *((byte*)p + 62) != 0;
	}

	/// <summary>
	/// The trunk id is the byte at offset 76, past the shared SIP base fields.
	/// SisMasterDataFindSipTrunk matches on this value.
	/// </summary>
	internal unsafe static byte SisTrunkGetId(CSisTru* p)
	{
		return *((byte*)p + 76);
	}

	internal unsafe static void SisTrunkSetId(CSisTru* p, byte ucId)
	{
		*((byte*)p + 76) = ucId;
	}

	/// <summary>
	/// The registration-required flag is the byte at offset 88 and the force-ringing flag is the
	/// byte at 108; any nonzero byte reads as true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SisTrunkGetRegistrationRequired(CSisTru* p)
	{
		return *((byte*)p + 88) != 0;
	}

	internal unsafe static void SisTrunkSetRegistrationRequired(CSisTru* p, [MarshalAs(UnmanagedType.U1)] bool bRegistrationRequired)
	{
		*(bool*)((byte*)p + 88) = bRegistrationRequired;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SisTrunkGetForceRinging(CSisTru* p)
	{
		return *((byte*)p + 108) != 0;
	}

	internal unsafe static void SisTrunkSetForceRinging(CSisTru* p, [MarshalAs(UnmanagedType.U1)] bool bForceRinging)
	{
		*(bool*)((byte*)p + 108) = bForceRinging;
	}

	/// <summary>
	/// The handler pointer is stored at offset 4 of the mixed object. Offset 0 holds the GCHandle
	/// slot that CommunicationCctHandleDeref reads.
	/// </summary>
	internal unsafe static void SetProxyConnectivityCheckedHandler(CommunicationMixed* p, CProxyConnectivityCheckedHandler* pProxyConnectivityCheckedHandler)
	{
		*(CProxyConnectivityCheckedHandler**)((byte*)p + 4) = pProxyConnectivityCheckedHandler;
	}

	/// <summary>
	/// Sets the slot to null whatever handler pointer is passed in.
	/// </summary>
	internal unsafe static void ClearProxyConnectivityCheckedHandler(CommunicationMixed* p, CProxyConnectivityCheckedHandler* pProxyConnectivityCheckedHandler)
	{
		*(CProxyConnectivityCheckedHandler**)((byte*)p + 4) = null;
	}

	/// <summary>
	/// Returns 0 when the managed object has no initialize step and 1 after Execute returns. A 1
	/// only means the call was made, not that it succeeded. The other Execute and Disconnect
	/// wrappers below follow the same 0 or 1 pattern.
	/// </summary>
	internal unsafe static int ExecuteISInitialize(CommunicationMixed* p)
	{
		IISInitialize iSInitialize = Module1.CommunicationCctHandleDeref((an*)p).ISInitialize;
		if (iSInitialize == null)
		{
			return 0;
		}
		iSInitialize.Execute();
		return 1;
	}

	internal unsafe static int ExecuteISRestart(CommunicationMixed* p)
	{
		IISRestart iSRestart = Module1.CommunicationCctHandleDeref((an*)p).ISRestart;
		if (iSRestart == null)
		{
			return 0;
		}
		iSRestart.Execute();
		return 1;
	}

	internal unsafe static int DisconnectWan(CommunicationMixed* p)
	{
		IISWan iSWan = Module1.CommunicationCctHandleDeref((an*)p).ISWan;
		if (iSWan == null)
		{
			return 0;
		}
		iSWan.DisconnectWAN();
		return 1;
	}

	internal unsafe static int ExecuteAudioClient(CommunicationMixed* p)
	{
		IISPreAudioClient audioClient = Module1.CommunicationCctHandleDeref((an*)p).AudioClient;
		if (audioClient == null)
		{
			return 0;
		}
		audioClient.Execute();
		return 1;
	}

	internal unsafe static int ExecuteControlDeskInit(CommunicationMixed* p)
	{
		IControlDeskInit controlDeskInit = Module1.CommunicationCctHandleDeref((an*)p).ControlDeskInit;
		if (controlDeskInit == null)
		{
			return 0;
		}
		controlDeskInit.Execute();
		return 1;
	}

	/// <summary>
	/// Returns 0 only when no equalizer is available; otherwise it returns 1 and reports the
	/// outcome through *isOK. *isOK is set to 0 when no settings object can be created or Execute
	/// returns false, and to 1 after the results have been copied back.
	/// </summary>
	internal unsafe static int ExecuteDspEqualizer(CommunicationMixed* p, uint nCallNr, CExecuteDSPEqualizerInputOutput* oEqualizerSettings, int bShowMicSettings, int bLegacyMode, int* isOK)
	{
		IDSPEqualizer dSPEqualizer = Module1.CommunicationCctHandleDeref((an*)p).DSPEqualizer;
		if (dSPEqualizer == null)
		{
			return 0;
		}
		IEqualizerSettings equalizerSettings = dSPEqualizer.CreateEqualizerSettings();
		if (equalizerSettings == null)
		{
			*isOK = 0;
			return 1;
		}
		// The input list's head position is at offset 4 and its count at 12. Each node holds its
		// next pointer at offset 0 and its setting pointer at 8, so the loop visits exactly count
		// nodes.
		__POSITION* position = *(__POSITION**)((byte*)oEqualizerSettings + 4);
		for (int i = 0; i < *(int*)((byte*)oEqualizerSettings + 12); i++)
		{
			__POSITION* current = position;
			position = *(__POSITION**)current;
			// A setting holds its value as a byte at offset 0, its band index as an int at offset
			// 4 and a mic flag int at offset 8, where only 1 counts as true. Example: value 7,
			// index 2 and flag 1 become SetValue(7, 2, true).
			CEqualizerSetting* setting = *(CEqualizerSetting**)((byte*)current + 8);
			bool micValue = *(int*)((byte*)setting + 8) == 1;
			equalizerSettings.SetValue((ushort)*(byte*)setting, *(int*)((byte*)setting + 4), micValue);
		}
		// Only exactly 1 counts as true for either flag; any other value, including other nonzero
		// values, is treated as false.
		bool legacyMode = bLegacyMode == 1;
		bool showMicSettings = bShowMicSettings == 1;
		if (!dSPEqualizer.Execute(nCallNr, equalizerSettings, showMicSettings, legacyMode))
		{
			*isOK = 0;
			return 1;
		}
		// After a successful Execute, the same list is walked again. Each value is read back by
		// its index and mic flag and written over the byte at offset 0, cut down to a signed byte.
		// If Execute fails, the list keeps its input values.
		position = *(__POSITION**)((byte*)oEqualizerSettings + 4);
		for (int j = 0; j < *(int*)((byte*)oEqualizerSettings + 12); j++)
		{
			__POSITION* current = position;
			position = *(__POSITION**)current;
			CEqualizerSetting* setting = *(CEqualizerSetting**)((byte*)current + 8);
			bool micValue = *(int*)((byte*)setting + 8) == 1;
			*(sbyte*)setting = (sbyte)equalizerSettings.GetValue(*(int*)((byte*)setting + 4), micValue);
		}
		*isOK = 1;
		return 1;
	}

	internal unsafe static int ExecuteCellSensing(CommunicationMixed* p)
	{
		ICellSensing cellSensing = Module1.CommunicationCctHandleDeref((an*)p).CellSensing;
		if (cellSensing == null)
		{
			return 0;
		}
		cellSensing.Execute();
		return 1;
	}

	internal unsafe static int ExecuteStationTest(CommunicationMixed* p)
	{
		IStationTest stationTest = Module1.CommunicationCctHandleDeref((an*)p).StationTest;
		if (stationTest == null)
		{
			return 0;
		}
		stationTest.Execute();
		return 1;
	}

	/// <summary>
	/// Any bActivate value other than 1 turns loudness off.
	/// </summary>
	internal unsafe static int SetISLoudness(CommunicationMixed* p, int bActivate)
	{
		ISimpleMessages simpleMessages = Module1.CommunicationCctHandleDeref((an*)p).SimpleMessages;
		if (simpleMessages == null)
		{
			return 0;
		}
		bool activate = bActivate == 1;
		simpleMessages.SetISLoudness(activate);
		return 1;
	}

	internal unsafe static int StartImpedanceMeasure(CommunicationMixed* p, uint nCallNr)
	{
		ISimpleMessages simpleMessages = Module1.CommunicationCctHandleDeref((an*)p).SimpleMessages;
		if (simpleMessages == null)
		{
			return 0;
		}
		simpleMessages.StartImpedanceMeasure(nCallNr);
		return 1;
	}

	/// <summary>
	/// The managed measurement state is cast to int and written to *nState, which must point to
	/// writable memory.
	/// </summary>
	internal unsafe static int GetMeasureState(CommunicationMixed* p, uint nCallNr, int* nState)
	{
		ISimpleMessages simpleMessages = Module1.CommunicationCctHandleDeref((an*)p).SimpleMessages;
		if (simpleMessages == null)
		{
			return 0;
		}
		*nState = (int)simpleMessages.GetMeasureState(nCallNr);
		return 1;
	}

	/// <summary>
	/// The impedance measured for nCallNr is written to *nValue only when the simple-messages
	/// object exists. Otherwise *nValue is left unchanged and 0 is returned.
	/// </summary>
	internal unsafe static int GetMeasureImpedance(CommunicationMixed* p, uint nCallNr, int* nValue)
	{
		ISimpleMessages simpleMessages = Module1.CommunicationCctHandleDeref((an*)p).SimpleMessages;
		if (simpleMessages == null)
		{
			return 0;
		}
		int measureImpedance = simpleMessages.GetMeasureImpedance(nCallNr);
		*nValue = measureImpedance;
		return 1;
	}

	internal unsafe static int GetMeasureGroundFaultResistance(CommunicationMixed* p, uint nCallNr, int* nValue)
	{
		ISimpleMessages simpleMessages = Module1.CommunicationCctHandleDeref((an*)p).SimpleMessages;
		if (simpleMessages == null)
		{
			return 0;
		}
		int measureGroundFaultResistance = simpleMessages.GetMeasureGroundFaultResistance(nCallNr);
		*nValue = measureGroundFaultResistance;
		return 1;
	}

	/// <summary>
	/// Calls through the handle without testing for a null target, so the handle must already hold
	/// the managed object.
	/// </summary>
	internal unsafe static void Configure(CommunicationMixed* p)
	{
		Module1.CommunicationCctHandleDeref((an*)p).Configure();
	}

	/// <summary>
	/// Does nothing when the handle's target is null.
	/// </summary>
	internal unsafe static void ShowISQueryForm(CommunicationMixed* p)
	{
		if (!object.ReferenceEquals(Module1.CommunicationCctHandleGet((an*)p), null))
		{
			Module1.CommunicationCctHandleDeref((an*)p).ShowISQueryForm();
		}
	}

	internal unsafe static void CloseIPTunnel(CommunicationMixed* p)
	{
		if (!object.ReferenceEquals(Module1.CommunicationCctHandleGet((an*)p), null))
		{
			Module1.CommunicationCctHandleDeref((an*)p).CloseIPTunnel();
		}
	}

	/// <summary>
	/// Returns 0 when no managed object is attached; otherwise returns the managed encoding value.
	/// </summary>
	internal unsafe static int GetCurrentEncoding(CommunicationMixed* p)
	{
		if (object.ReferenceEquals(Module1.CommunicationCctHandleGet((an*)p), null))
		{
			return 0;
		}
		return Module1.CommunicationCctHandleDeref((an*)p).GetCurrentEncoding();
	}

	internal unsafe static void LoadCurrentConnectionsForQuickConnections(CommunicationMixed* p)
	{
		Module1.CommunicationCctHandleDeref((an*)p).LoadCurrentConnectionsForQuickConnections();
	}

	/// <summary>
	/// Converts the managed presence flag to 1 or 0.
	/// </summary>
	internal unsafe static int IsMHFDonglePresent(CommunicationMixed* p)
	{
		return (Module1.CommunicationCctHandleDeref((an*)p).MHFDonglePresent ? 1 : 0);
	}

	internal unsafe static void ProxyCheckConnectivity(CommunicationMixed* p)
	{
		Module1.CommunicationCctHandleDeref((an*)p).ProxyCheckConnectivity();
	}

	/// <summary>
	/// Creates the proxy lazily. On the first call, the GCHandle slot at offset 4 is filled with a
	/// new delegate_proxy_type for pNativeTarget. Later calls return that same proxy whatever
	/// pNativeTarget they pass.
	/// </summary>
	internal unsafe static CommunicationMixed.delegate_proxy_type GetDelegateProxy(msclr.delegate_map.@internal.am* p, CommunicationMixed* pNativeTarget)
	{
		msclr.delegate_map.@internal.am* proxyHandle = (msclr.delegate_map.@internal.am*)((byte*)p + 4);
		if (Module1.DelegateProxyHandleGet((ao*)proxyHandle) == null)
		{
			Module1.DelegateProxyHandleAssign((ao*)proxyHandle, new CommunicationMixed.delegate_proxy_type(pNativeTarget));
		}
		return Module1.DelegateProxyHandleGet((ao*)proxyHandle);
	}

	/// <summary>
	/// Turns the 32-bit int at offset 0 back into a GCHandle and returns its target. The slot must
	/// hold a handle created by CommunicationCctHandleInit that has not been freed.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Lanbevel.Communication.CommunicationCCT.CommunicationCCT CommunicationCctHandleDeref(an* p)
	{
		IntPtr intPtr = new IntPtr(*(int*)p);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (Lanbevel.Communication.CommunicationCCT.CommunicationCCT)gCHandle.Target;
	}

	/// <summary>
	/// Performs the same read as CommunicationCctHandleDeref. Callers use it to test for a null
	/// target before calling through.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Lanbevel.Communication.CommunicationCCT.CommunicationCCT CommunicationCctHandleGet(an* p)
	{
		IntPtr intPtr = new IntPtr(*(int*)p);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (Lanbevel.Communication.CommunicationCCT.CommunicationCCT)gCHandle.Target;
	}

	/// <summary>
	/// Replaces the handle's target in place; the handle, and so the stored int, stays the same.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static an* CommunicationCctHandleAssign(an* p, Lanbevel.Communication.CommunicationCCT.CommunicationCCT t)
	{
		IntPtr intPtr = new IntPtr(*(int*)p);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = t;
		return p;
	}

	/// <summary>
	/// Frees the handle and zeroes the slot. No accessor may be used on the slot afterwards until
	/// CommunicationCctHandleInit runs again.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void CommunicationCctHandleFree(an* p)
	{
		IntPtr intPtr = new IntPtr(*(int*)p);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Free();
		*(int*)p = 0;
	}

	/// <summary>
	/// Allocates a normal handle with a null target and stores it as a 32-bit int, which requires
	/// the handle value to fit in 32 bits.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static an* CommunicationCctHandleInit(an* p)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)p = intPtr.ToInt32();
		return p;
	}

	/// <summary>
	/// The delegate-proxy handle slot follows the same Init, Assign, Get or Deref, Free cycle as
	/// the communication handle slot.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static CommunicationMixed.delegate_proxy_type DelegateProxyHandleDeref(ao* p)
	{
		IntPtr intPtr = new IntPtr(*(int*)p);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (CommunicationMixed.delegate_proxy_type)gCHandle.Target;
	}

	[SecuritySafeCritical]
	internal unsafe static CommunicationMixed.delegate_proxy_type DelegateProxyHandleGet(ao* p)
	{
		IntPtr intPtr = new IntPtr(*(int*)p);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (CommunicationMixed.delegate_proxy_type)gCHandle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static ao* DelegateProxyHandleAssign(ao* p, CommunicationMixed.delegate_proxy_type t)
	{
		IntPtr intPtr = new IntPtr(*(int*)p);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = t;
		return p;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void DelegateProxyHandleFree(ao* p)
	{
		IntPtr intPtr = new IntPtr(*(int*)p);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Free();
		*(int*)p = 0;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static ao* DelegateProxyHandleInit(ao* p)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)p = intPtr.ToInt32();
		return p;
	}

	/// <summary>
	/// Returns the role at position nIndex in the role list at offset 8, or null. The count tested
	/// first, at offset 20, is the list's own count (list plus 12); a negative index fails the
	/// second test. The walk starts from the head at offset 12 and follows each node's next pointer
	/// at offset 0 nIndex times, then reads the role pointer at node offset 8. Example: nIndex 2
	/// follows two links and returns the third role.
	/// </summary>
	internal unsafe static CRole* GroupGetRole(CGroup* p, int nIndex)
	{
		if (nIndex >= *(int*)((byte*)p + 20))
		{
			return null;
		}
		int remaining = nIndex;
		if (nIndex < *(int*)((byte*)p + 8 + 12) && nIndex >= 0)
		{
			ap.CNode* node = *(ap.CNode**)((byte*)p + 8 + 4);
			while (remaining != 0)
			{
				remaining--;
				node = *(ap.CNode**)node;
			}
			if (node != null)
			{
				return *(CRole**)((byte*)node + 8);
			}
		}
		return null;
	}

	internal unsafe static int GroupGetRoleCount(CGroup* p)
	{
		return *(int*)((byte*)p + 20);
	}

	/// <summary>
	/// Performs the same indexed walk over the permission list at offset 8 of a role, with the
	/// count at 20.
	/// </summary>
	internal unsafe static CPermission* RoleGetPermission(CRole* p, int nIndex)
	{
		if (nIndex >= *(int*)((byte*)p + 20))
		{
			return null;
		}
		int remaining = nIndex;
		if (nIndex < *(int*)((byte*)p + 8 + 12) && nIndex >= 0)
		{
			aq.CNode* node = *(aq.CNode**)((byte*)p + 8 + 4);
			while (remaining != 0)
			{
				remaining--;
				node = *(aq.CNode**)node;
			}
			if (node != null)
			{
				return *(CPermission**)((byte*)node + 8);
			}
		}
		return null;
	}

	internal unsafe static int RoleGetPermissionCount(CRole* p)
	{
		return *(int*)((byte*)p + 20);
	}

	/// <summary>
	/// Performs the same indexed walk over the group list at offset 8 of the user data.
	/// </summary>
	internal unsafe static CGroup* CurrentUserDataGetGroup(CCurrentUserData* p, int nIndex)
	{
		if (nIndex >= *(int*)((byte*)p + 20))
		{
			return null;
		}
		int remaining = nIndex;
		if (nIndex < *(int*)((byte*)p + 8 + 12) && nIndex >= 0)
		{
			at.CNode* node = *(at.CNode**)((byte*)p + 8 + 4);
			while (remaining != 0)
			{
				remaining--;
				node = *(at.CNode**)node;
			}
			if (node != null)
			{
				return *(CGroup**)((byte*)node + 8);
			}
		}
		return null;
	}

	/// <summary>
	/// Here the role list is at offset 36, so its head is at 40 and its count at 48.
	/// </summary>
	internal unsafe static CRole* CurrentUserDataGetRole(CCurrentUserData* p, int nIndex)
	{
		if (nIndex >= *(int*)((byte*)p + 48))
		{
			return null;
		}
		int remaining = nIndex;
		if (nIndex < *(int*)((byte*)p + 36 + 12) && nIndex >= 0)
		{
			ap.CNode* node = *(ap.CNode**)((byte*)p + 36 + 4);
			while (remaining != 0)
			{
				remaining--;
				node = *(ap.CNode**)node;
			}
			if (node != null)
			{
				return *(CRole**)((byte*)node + 8);
			}
		}
		return null;
	}

	internal unsafe static int CurrentUserDataGetGroupCount(CCurrentUserData* p)
	{
		return *(int*)((byte*)p + 20);
	}

	internal unsafe static int CurrentUserDataGetRoleCount(CCurrentUserData* p)
	{
		return *(int*)((byte*)p + 48);
	}

	/// <summary>
	/// Empties the list by zeroing the count (12), the free-node list (16), the tail (8) and the
	/// head (4). It then releases the node block chain at offset 20 and zeroes that pointer, so no
	/// pointer into released blocks remains in the list.
	/// </summary>
	internal unsafe static void RoleListRemoveAll(ap* p)
	{
		ap.CNode* node = *(ap.CNode**)((byte*)p + 4);
		while (node != null)
		{
			node = *(ap.CNode**)node;
		}
		*(int*)((byte*)p + 12) = 0;
		*(int*)((byte*)p + 16) = 0;
		*(int*)((byte*)p + 8) = 0;
		*(int*)((byte*)p + 4) = 0;
		Module1.PlexFreeDataChain(*(CPlex**)((byte*)p + 20));
		*(int*)((byte*)p + 20) = 0;
	}

	/// <summary>
	/// Empties the permission list with the same steps as RoleListRemoveAll.
	/// </summary>
	internal unsafe static void PermissionListRemoveAll(aq* p)
	{
		aq.CNode* node = *(aq.CNode**)((byte*)p + 4);
		while (node != null)
		{
			node = *(aq.CNode**)node;
		}
		*(int*)((byte*)p + 12) = 0;
		*(int*)((byte*)p + 16) = 0;
		*(int*)((byte*)p + 8) = 0;
		*(int*)((byte*)p + 4) = 0;
		Module1.PlexFreeDataChain(*(CPlex**)((byte*)p + 20));
		*(int*)((byte*)p + 20) = 0;
	}

	/// <summary>
	/// Empties the group list with the same steps as RoleListRemoveAll.
	/// </summary>
	internal unsafe static void GroupListRemoveAll(at* p)
	{
		at.CNode* node = *(at.CNode**)((byte*)p + 4);
		while (node != null)
		{
			node = *(at.CNode**)node;
		}
		*(int*)((byte*)p + 12) = 0;
		*(int*)((byte*)p + 16) = 0;
		*(int*)((byte*)p + 8) = 0;
		*(int*)((byte*)p + 4) = 0;
		Module1.PlexFreeDataChain(*(CPlex**)((byte*)p + 20));
		*(int*)((byte*)p + 20) = 0;
	}

	/// <summary>
	/// Each typed serializer forwards to SerializePointers, which moves the raw 4-byte pointer
	/// values, not the objects they point to.
	/// </summary>
	internal unsafe static void SerializeRolePointers(CArchive* ar, CRole** pElements, int nCount)
	{
		Module1.SerializePointers(ar, pElements, nCount);
	}

	internal unsafe static void SerializePermissionPointers(CArchive* ar, CPermission** pElements, int nCount)
	{
		Module1.SerializePointers(ar, pElements, nCount);
	}

	internal unsafe static void SerializeGroupPointers(CArchive* ar, CGroup** pElements, int nCount)
	{
		Module1.SerializePointers(ar, pElements, nCount);
	}

	/// <summary>
	/// Moves nCount 4-byte values between the buffer and the archive. A nonzero count with a null
	/// buffer raises the invalid-argument exception, and a zero count moves nothing.
	/// </summary>
	private unsafe static void SerializePointers(CArchive* ar, void* pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			Module1.AfxThrowInvalidArgException();
		}
		uint remaining = (uint)nCount;
		byte* current = (byte*)pElements;
		// Bit 0 of the int at offset 24 of the archive chooses the direction: when it is clear the
		// buffer is written, when it is set the buffer is filled by reading.
		if ((*(int*)((byte*)ar + 24) & 1) == 0)
		{
			while (remaining > 0u)
			{
				// Each chunk is capped at 536870911 elements, so chunk * 4 is at most 2147483644
				// and cannot overflow the uint byte count. Example: nCount 3 is moved as one chunk
				// of 12 bytes.
				uint chunk = (remaining >= 536870911u) ? 536870911u : remaining;
				Module1.ArchiveWrite(ar, current, chunk * 4u);
				remaining -= chunk;
				current += chunk * 4u;
			}
		}
		else
		{
			while (remaining > 0u)
			{
				uint chunk = (remaining >= 536870911u) ? 536870911u : remaining;
				uint byteCount = chunk * 4u;
				// A read that returns fewer bytes than requested raises an archive exception and
				// stops the loop.
				if (Module1.ArchiveRead(ar, current, byteCount) != byteCount)
				{
					Module1.AfxThrowArchiveException(3, null);
					break;
				}
				remaining -= chunk;
				current += chunk * 4u;
			}
		}
	}

	/// <summary>
	/// Construction and destruction of a setting leave its memory untouched; the value, index and
	/// flag fields keep whatever they held before.
	/// </summary>
	internal unsafe static CEqualizerSetting* EqualizerSettingConstruct(CEqualizerSetting* p)
	{
		return p;
	}

	internal unsafe static void EqualizerSettingDestruct(CEqualizerSetting* p)
	{
	}

	/// <summary>
	/// Walks count nodes from the head at offset 4 and returns the first setting whose index (the
	/// int at 4) and mic flag (the int at 8) both equal the arguments, or null if none does.
	/// micValue is compared as a raw int, so 2 never matches a stored 1.
	/// </summary>
	internal unsafe static CEqualizerSetting* FindEqualizerSetting(CExecuteDSPEqualizerInputOutput* p, int index, int micValue)
	{
		__POSITION* position = *(__POSITION**)((byte*)p + 4);
		int count = *(int*)((byte*)p + 12);
		for (int i = 0; i < count; i++)
		{
			__POSITION* current = position;
			position = *(__POSITION**)current;
			CEqualizerSetting* setting = *(CEqualizerSetting**)((byte*)current + 8);
			if (*(int*)((byte*)setting + 4) == index && *(int*)((byte*)setting + 8) == micValue)
			{
				return setting;
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the same search as FindEqualizerSetting. On a match, only the value byte at offset 0 is
	/// overwritten, with value cut down to a signed byte; for example, 300 is stored as 44. Without
	/// a match the list is unchanged.
	/// </summary>
	internal unsafe static void SetEqualizerSettingValue(CExecuteDSPEqualizerInputOutput* p, uint value, int index, int micValue)
	{
		CEqualizerSetting* found = null;
		__POSITION* position = *(__POSITION**)((byte*)p + 4);
		int count = *(int*)((byte*)p + 12);
		for (int i = 0; i < count; i++)
		{
			__POSITION* current = position;
			position = *(__POSITION**)current;
			CEqualizerSetting* setting = *(CEqualizerSetting**)((byte*)current + 8);
			if (*(int*)((byte*)setting + 4) == index && *(int*)((byte*)setting + 8) == micValue)
			{
				found = setting;
				break;
			}
		}
		if (found != null)
		{
			*(sbyte*)found = (sbyte)value;
		}
	}

	/// <summary>
	/// Empties the equalizer setting list with the same steps as RoleListRemoveAll.
	/// </summary>
	internal unsafe static void EqualizerSettingListRemoveAll(au* p)
	{
		au.CNode* node = *(au.CNode**)((byte*)p + 4);
		while (node != null)
		{
			node = *(au.CNode**)node;
		}
		*(int*)((byte*)p + 12) = 0;
		*(int*)((byte*)p + 16) = 0;
		*(int*)((byte*)p + 8) = 0;
		*(int*)((byte*)p + 4) = 0;
		Module1.PlexFreeDataChain(*(CPlex**)((byte*)p + 20));
		*(int*)((byte*)p + 20) = 0;
	}

	internal unsafe static void SerializeEqualizerSettingPointers(CArchive* ar, CEqualizerSetting** pElements, int nCount)
	{
		Module1.SerializePointers(ar, pElements, nCount);
	}

	/// <summary>
	/// Constructs the string member at offset 0 in place and returns p. HandsetDataDestruct must
	/// run later to release that string.
	/// </summary>
	internal unsafe static CHandsetData* HandsetDataConstruct(CHandsetData* p)
	{
		Module1.StringConstruct((ATL.j*)p);
		return p;
	}

	internal unsafe static void HandsetDataDestruct(CHandsetData* p)
	{
		Module1.StringDestruct((ATL.j*)p);
	}

	/// <summary>
	/// Iteration is position based: start from GetHeadPosition and call GetNext while the position
	/// is not null. Each call returns the current node's data and moves the position to the next
	/// node, which is null after the last one.
	/// </summary>
	internal unsafe static __POSITION* ExecuteHandsetInputGetHeadPosition(CExecuteHandsetInput* p)
	{
		return *(__POSITION**)((byte*)p + 4);
	}

	internal unsafe static int ExecuteHandsetInputGetCount(CExecuteHandsetInput* p)
	{
		return *(int*)((byte*)p + 12);
	}

	/// <summary>
	/// pos must point to a non-null position. The node's next link at offset 0 is stored into *pos
	/// before the data pointer at offset 8 is returned.
	/// </summary>
	internal unsafe static CHandsetData* ExecuteHandsetInputGetNext(CExecuteHandsetInput* p, __POSITION** pos)
	{
		av.CNode* node = *(av.CNode**)pos;
		*pos = *(__POSITION**)node;
		return *(CHandsetData**)((byte*)node + 8);
	}

	/// <summary>
	/// Empties the handset data list with the same steps as RoleListRemoveAll.
	/// </summary>
	internal unsafe static void HandsetDataListRemoveAll(av* p)
	{
		av.CNode* node = *(av.CNode**)((byte*)p + 4);
		while (node != null)
		{
			node = *(av.CNode**)node;
		}
		*(int*)((byte*)p + 12) = 0;
		*(int*)((byte*)p + 16) = 0;
		*(int*)((byte*)p + 8) = 0;
		*(int*)((byte*)p + 4) = 0;
		Module1.PlexFreeDataChain(*(CPlex**)((byte*)p + 20));
		*(int*)((byte*)p + 20) = 0;
	}

	internal unsafe static void SerializeHandsetDataPointers(CArchive* ar, CHandsetData** pElements, int nCount)
	{
		Module1.SerializePointers(ar, pElements, nCount);
	}

	/// <summary>
	/// Key subscribers use the same head position at 4, count at 12 and GetNext iteration as the
	/// handset input.
	/// </summary>
	internal unsafe static __POSITION* KeySubscribersGetHeadPosition(CKeySubscribers* p)
	{
		return *(__POSITION**)((byte*)p + 4);
	}

	internal unsafe static int KeySubscribersGetCount(CKeySubscribers* p)
	{
		return *(int*)((byte*)p + 12);
	}

	internal unsafe static CKeySubscriber* KeySubscribersGetNext(CKeySubscribers* p, __POSITION** pos)
	{
		aw.CNode* node = *(aw.CNode**)pos;
		*pos = *(__POSITION**)node;
		return *(CKeySubscriber**)((byte*)node + 8);
	}

	/// <summary>
	/// Empties the key subscriber list with the same steps as RoleListRemoveAll.
	/// </summary>
	internal unsafe static void KeySubscriberListRemoveAll(aw* p)
	{
		aw.CNode* node = *(aw.CNode**)((byte*)p + 4);
		while (node != null)
		{
			node = *(aw.CNode**)node;
		}
		*(int*)((byte*)p + 12) = 0;
		*(int*)((byte*)p + 16) = 0;
		*(int*)((byte*)p + 8) = 0;
		*(int*)((byte*)p + 4) = 0;
		Module1.PlexFreeDataChain(*(CPlex**)((byte*)p + 20));
		*(int*)((byte*)p + 20) = 0;
	}

	internal unsafe static void SerializeKeySubscriberPointers(CArchive* ar, CKeySubscriber** pElements, int nCount)
	{
		Module1.SerializePointers(ar, pElements, nCount);
	}

	internal unsafe static int SisHostDataGetSshPort(CSisHostData* p)
	{
		return *(int*)((byte*)p + 12);
	}

	internal unsafe static void SisHostDataSetSshPort(CSisHostData* p, int nSshPort)
	{
		*(int*)((byte*)p + 12) = nSshPort;
	}

	/// <summary>
	/// In host data, IPv4 addresses are a string array at offset 16 (count at 24), IPv6 addresses
	/// one at 40 (count at 48) and NTP servers one at 92 (count at 100).
	/// </summary>
	internal unsafe static void SisHostDataClearIpAddresses(CSisHostData* p)
	{
		Module1.StringArraySetSize((CStringArray*)((byte*)p + 16), 0, -1);
	}

	internal unsafe static int SisHostDataGetIpAddressCount(CSisHostData* p)
	{
		return *(int*)((byte*)p + 24);
	}

	internal unsafe static void SisHostDataClearIpV6Addresses(CSisHostData* p)
	{
		Module1.StringArraySetSize((CStringArray*)((byte*)p + 40), 0, -1);
	}

	internal unsafe static int SisHostDataGetIpV6AddressCount(CSisHostData* p)
	{
		return *(int*)((byte*)p + 48);
	}

	/// <summary>
	/// The static prefixes are ints at offsets 68 and 84 and are stored as given.
	/// </summary>
	internal unsafe static int SisHostDataGetIpv4StaticPrefix(CSisHostData* p)
	{
		return *(int*)((byte*)p + 68);
	}

	internal unsafe static void SisHostDataSetIpv4StaticPrefix(CSisHostData* p, int nIpv4StaticPrefix)
	{
		*(int*)((byte*)p + 68) = nIpv4StaticPrefix;
	}

	internal unsafe static int SisHostDataGetIpv6StaticPrefix(CSisHostData* p)
	{
		return *(int*)((byte*)p + 84);
	}

	internal unsafe static void SisHostDataSetIpv6StaticPrefix(CSisHostData* p, int nIpv6StaticPrefix)
	{
		*(int*)((byte*)p + 84) = nIpv6StaticPrefix;
	}

	internal unsafe static void SisHostDataClearNtpServers(CSisHostData* p)
	{
		Module1.StringArraySetSize((CStringArray*)((byte*)p + 92), 0, -1);
	}

	internal unsafe static int SisHostDataGetNtpServerCount(CSisHostData* p)
	{
		return *(int*)((byte*)p + 100);
	}

	/// <summary>
	/// Replaces p's NTP list with copies of the strings in m_StrArrNtpServers. The list at offset
	/// 92 is emptied, then each source string is appended in order, and the source size is read
	/// again after every append.
	/// </summary>
	internal unsafe static void SisHostDataSetNtpServers(CSisHostData* p, CStringArray* m_StrArrNtpServers)
	{
		CStringArray* ntpServers = (CStringArray*)((byte*)p + 92);
		Module1.StringArraySetSize(ntpServers, 0, -1);
		int index = 0;
		int size = *(int*)((byte*)m_StrArrNtpServers + 8);
		while (index < size)
		{
			if (index < 0 || index >= size)
			{
				Module1.AfxThrowInvalidArgException();
				break;
			}
			Module1.StringArraySetAtGrow(ntpServers, *(int*)((byte*)ntpServers + 8), (ATL.j*)(*(byte**)((byte*)m_StrArrNtpServers + 4) + index * 4));
			index++;
			size = *(int*)((byte*)m_StrArrNtpServers + 8);
		}
	}

	/// <summary>
	/// Copies in the other direction. The caller's array is emptied first, so its earlier contents
	/// are lost, and then each of p's NTP strings is appended in order.
	/// </summary>
	internal unsafe static void SisHostDataGetNtpServers(CSisHostData* p, CStringArray* m_StrArrNtpServers)
	{
		Module1.StringArraySetSize(m_StrArrNtpServers, 0, -1);
		CStringArray* ntpServers = (CStringArray*)((byte*)p + 92);
		for (int index = 0; index < *(int*)((byte*)p + 100); index++)
		{
			if (index >= *(int*)((byte*)ntpServers + 8))
			{
				Module1.AfxThrowInvalidArgException();
				break;
			}
			Module1.StringArraySetAtGrow(m_StrArrNtpServers, *(int*)((byte*)m_StrArrNtpServers + 8), (ATL.j*)(*(byte**)((byte*)ntpServers + 4) + index * 4));
		}
	}

	internal unsafe static void RegisterStaticDestructor()
	{
		Module1._atexit_m(&Module1.ajs);
	}

	/// <summary>
	/// Each project wrapper returns 0 when the project handle has no target. Otherwise it forwards
	/// to the managed project, casting the int arguments to the matching enums.
	/// </summary>
	internal unsafe static int GetFeatureLevel(ProjectLogicMixed* p, byte nISNr, byte nSlot, byte nAddress, int nCardType)
	{
		if (object.ReferenceEquals(Module1.ProjectHandleGet((cr*)p), null))
		{
			return 0;
		}
		return (int)Module1.ProjectHandleDeref((cr*)p).GetFeatureLevel(nISNr, nSlot, nAddress, (Lanbevel.Communication.Common.Defines.CardType)nCardType);
	}

	/// <summary>
	/// Returns 1 only when the managed call returns true; otherwise 0.
	/// </summary>
	internal unsafe static int HasLicenseCategory(ProjectLogicMixed* p, int nProductID, int nCardCategory)
	{
		bool flag = true;
		if (object.ReferenceEquals(Module1.ProjectHandleGet((cr*)p), null))
		{
			return 0;
		}
		return (Module1.ProjectHandleDeref((cr*)p).HasLicenseCategory((Lanbevel.Communication.Common.Defines.LicenseProductID)nProductID, (Lanbevel.Communication.Common.Defines.CardCategory)nCardCategory) == flag) ? 1 : 0;
	}

	internal unsafe static int HasLicenseScope(ProjectLogicMixed* p, int nProductID, int nLicenseScope)
	{
		bool flag = true;
		if (object.ReferenceEquals(Module1.ProjectHandleGet((cr*)p), null))
		{
			return 0;
		}
		return (Module1.ProjectHandleDeref((cr*)p).HasLicenseScope((Lanbevel.Communication.Common.Defines.LicenseProductID)nProductID, (Lanbevel.Communication.Common.Defines.LicenseScope)nLicenseScope) == flag) ? 1 : 0;
	}

	internal unsafe static int GetCardsActiveClientCount(ProjectLogicMixed* p, byte nISNr, byte nSlot, int nCardType)
	{
		if (object.ReferenceEquals(Module1.ProjectHandleGet((cr*)p), null))
		{
			return 0;
		}
		return Module1.ProjectHandleDeref((cr*)p).GetCardsActiveClientCount(nISNr, nSlot, (Lanbevel.Communication.Common.Defines.CardType)nCardType);
	}

	internal unsafe static int IsFeatureLicensed(ProjectLogicMixed* p, byte nISNr, byte nSlot, byte nClientAddress, int nCount, int nFeatureID, int nStationType, int nExStationType)
	{
		if (object.ReferenceEquals(Module1.ProjectHandleGet((cr*)p), null))
		{
			return 0;
		}
		return (int)Module1.ProjectHandleDeref((cr*)p).IsFeatureLicensed(nISNr, nSlot, nClientAddress, (Lanbevel.Communication.Common.Defines.LicenseFeatureID)nFeatureID, nCount);
	}

	/// <summary>
	/// Passes the station type cast to its enum and the extended station type as a plain int, then
	/// turns the bool result into 1 or 0.
	/// </summary>
	internal unsafe static int UseFeature(ProjectLogicMixed* p, byte nISNr, byte nSlot, byte nClientAddress, int nCount, int nFeatureID, int nStationType, int nExStationType)
	{
		bool flag = true;
		if (object.ReferenceEquals(Module1.ProjectHandleGet((cr*)p), null))
		{
			return 0;
		}
		return (Module1.ProjectHandleDeref((cr*)p).UseFeature(nISNr, nSlot, nClientAddress, (Lanbevel.Communication.Common.Defines.LicenseFeatureID)nFeatureID, nCount, (Lanbevel.Communication.Common.Defines.StationTypeID)nStationType, nExStationType) == flag) ? 1 : 0;
	}

	/// <summary>
	/// Uses the same GCHandle slot pattern as the communication handle, here holding the managed
	/// project.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static CCTProject ProjectHandleDeref(cr* p)
	{
		IntPtr intPtr = new IntPtr(*(int*)p);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (CCTProject)gCHandle.Target;
	}

	[SecuritySafeCritical]
	internal unsafe static CCTProject ProjectHandleGet(cr* p)
	{
		IntPtr intPtr = new IntPtr(*(int*)p);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (CCTProject)gCHandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static cr* ProjectHandleAssign(cr* p, CCTProject t)
	{
		IntPtr intPtr = new IntPtr(*(int*)p);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = t;
		return p;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void ProjectHandleFree(cr* p)
	{
		IntPtr intPtr = new IntPtr(*(int*)p);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Free();
		*(int*)p = 0;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static cr* ProjectHandleInit(cr* p)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)p = intPtr.ToInt32();
		return p;
	}

	/// <summary>
	/// Keeps both the exception that stopped the load and the one raised during cleanup, so neither
	/// is lost.
	/// </summary>
	internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
	{
		throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
	{
		throw new ModuleLoadException(errorMessage, innerException);
	}

	internal static void RegisterModuleUninitializer(EventHandler handler)
	{
		ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// Builds a managed Guid from the native GUID layout: a uint at offset 0, ushorts at 4 and 6,
	/// then the eight bytes at offsets 8 to 15 in order.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Guid ToGuid(_GUID* guid)
	{
		return new Guid(*(uint*)guid, *(ushort*)((byte*)guid + 4), *(ushort*)((byte*)guid + 6), *((byte*)guid + 8), *((byte*)guid + 9), *((byte*)guid + 10), *((byte*)guid + 11), *((byte*)guid + 12), *((byte*)guid + 13), *((byte*)guid + 14), *((byte*)guid + 15));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		return Module1.__scrt_native_dllmain_reason > 1u;
	}

	[SecuritySafeCritical]
	internal unsafe static int DefaultDomainCallback(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsDefaultDomainInitialization()
	{
		// True in two cases: ako returns true while nw is false, or akp returns true while od is
		// false and the native startup state is still uninitialized.
		return (Module1.ako() && !Module1.nw) || (Module1.akp() && !Module1.od && Module1.__scrt_current_native_startup_state == __scrt_native_startup_state.__scrt_uninitialized);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeInitialized()
	{
		return Module1.nu;
	}

	/// <summary>
	/// The Reset methods put the flags and progress fields back to their starting values, so a
	/// later initialization starts from a fresh state.
	/// </summary>
	internal static void ResetModuleInitialized()
	{
		Module1.ModuleInitialized = 0;
	}

	internal static void ResetUnloadHandled()
	{
		Module1.UnloadHandled = 0;
	}

	internal static void ResetAppDomainInitialized()
	{
		Module1.AppDomainInitialized = false;
	}

	internal static void ResetProcessInitProgress()
	{
		Module1.ProcessInitProgress = Progress.NotStarted;
	}

	internal static void ResetAppDomainInitProgress()
	{
		Module1.AppDomainInitProgress = Progress.NotStarted;
	}

	internal static void ResetNativeInitProgress()
	{
		Module1.NativeInitProgress = Progress.NotStarted;
	}

	internal static void ResetVtableInitProgress()
	{
		Module1.VtableInitProgress = Progress.NotStarted;
	}

	/// <summary>
	/// The message is set before aks is called, so a handler that reads ErrorMessageGet after a
	/// failure here gets this stage's text.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static void InitializeDefaultAppDomain(LanguageSupport* p)
	{
		Module1.ErrorMessageSet((cs*)p, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		Module1.aks();
	}

	/// <summary>
	/// Sets this stage's message, then hooks DomainUnload into the module uninitializer's unload
	/// handling.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void InitializeUninitializer(LanguageSupport* p)
	{
		Module1.ErrorMessageSet((cs*)p, "The C++ module failed to load during registration for the unload events.\n");
		Module1.RegisterModuleUninitializer(new EventHandler(Module1.DomainUnload));
	}

	[SecurityCritical]
	internal static void RunAppExitCallbacks()
	{
		Module1._app_exit_callback();
	}

	/// <summary>
	/// Runs _exit_callback and clears nw. If oa is set, it also calls _cexit, marks native startup
	/// as uninitialized and clears oa. od is cleared in both cases, and the method returns 0.
	/// </summary>
	[SecurityCritical]
	internal unsafe static int DefaultDomainExit(void* cookie)
	{
		Module1._exit_callback();
		Module1.nw = false;
		if (Module1.oa)
		{
			Module1._cexit();
			Module1.__scrt_current_native_startup_state = __scrt_native_startup_state.__scrt_uninitialized;
			Module1.oa = false;
		}
		Module1.od = false;
		return 0;
	}

	/// <summary>
	/// Only the first unload event after module initialization does any work, because
	/// Interlocked.Exchange returns 0 just once. That event lowers the shared count nx, runs the
	/// app-domain exit callbacks and calls alj only if the count reached zero. Example: with nx at
	/// 2 the count drops to 1 and alj is skipped; with nx at 1 it drops to 0 and alj runs.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	[SecurityCritical]
	internal static void DomainUnload(object sender, EventArgs e)
	{
		if (Module1.ModuleInitialized != 0 && Interlocked.Exchange(ref Module1.UnloadHandled, 1) == 0)
		{
			bool lastReference = Interlocked.Decrement(ref Module1.nx) == 0;
			Module1.RunAppExitCallbacks();
			if (lastReference)
			{
				Module1.alj();
			}
		}
	}

	/// <summary>
	/// Undoes the increment made by LanguageSupportInitialize, in the same way as DomainUnload. Any
	/// exception raised here becomes a nested load exception carrying innerException, the original
	/// failure.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void Cleanup(LanguageSupport* p, Exception innerException)
	{
		try
		{
			bool lastReference = Interlocked.Decrement(ref Module1.nx) == 0;
			Module1.RunAppExitCallbacks();
			if (lastReference)
			{
				Module1.alj();
			}
		}
		catch (Exception ex)
		{
			Module1.ThrowNestedModuleLoadException(innerException, ex);
		}
		catch
		{
			Module1.ThrowNestedModuleLoadException(innerException, null);
		}
	}

	/// <summary>
	/// Allocates the message handle slot at offset 0; LanguageSupportDestruct must free it later.
	/// </summary>
	[SecurityCritical]
	internal unsafe static LanguageSupport* LanguageSupportConstruct(LanguageSupport* p)
	{
		Module1.ErrorMessageInit((cs*)p);
		return p;
	}

	[SecurityCritical]
	internal unsafe static void LanguageSupportDestruct(LanguageSupport* p)
	{
		Module1.ErrorMessageFree((cs*)p);
	}

	/// <summary>
	/// Wraps the whole load in handlers that turn any failure into a ModuleLoadException. Cleanup
	/// runs only when nx has actually been incremented.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void LanguageSupportInitialize(LanguageSupport* p)
	{
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			Module1.ErrorMessageSet((cs*)p, "The C++ module failed to load.\n");
			// The increment sits in the finally block of an empty try inside a constrained region,
			// so it and flag = true complete together. This keeps the flag from claiming an
			// increment that did not happen.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref Module1.nx);
				flag = true;
			}
			Module1.alg(p);
		}
		catch (Exception ex)
		{
			if (flag)
			{
				Module1.Cleanup(p, ex);
			}
			// The message read here is whichever one was set last, so it names the stage that was
			// running when the failure occurred.
			Module1.ThrowModuleLoadException(Module1.ErrorMessageGet((cs*)p), ex);
		}
		catch
		{
			if (flag)
			{
				Module1.Cleanup(p, null);
			}
			Module1.ThrowModuleLoadException(Module1.ErrorMessageGet((cs*)p), null);
		}
	}

	/// <summary>
	/// The error message lives in a GCHandle slot at offset 0 of the language support object and
	/// follows the same Init, Set, Get, Free cycle as the other handle slots.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static string ErrorMessageGet(cs* p)
	{
		IntPtr intPtr = new IntPtr(*(int*)p);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (string)gCHandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static cs* ErrorMessageSet(cs* p, string t)
	{
		IntPtr intPtr = new IntPtr(*(int*)p);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = t;
		return p;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void ErrorMessageFree(cs* p)
	{
		IntPtr intPtr = new IntPtr(*(int*)p);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Free();
		*(int*)p = 0;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static cs* ErrorMessageInit(cs* p)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)p = intPtr.ToInt32();
		return p;
	}

	/// <summary>
	/// Returns the lock's GCHandle boxed as a ValueType, or null while LockHandle is null.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ValueType GetLockHandle()
	{
		if (Module1.LockHandle != null)
		{
			IntPtr intPtr = new IntPtr(Module1.LockHandle);
			return GCHandle.FromIntPtr(intPtr);
		}
		return null;
	}

	/// <summary>
	/// Clears LockHandle before passing the new object to alw.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void CreateLock(object value)
	{
		Module1.LockHandle = null;
		Module1.alw(value);
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsLockCreated()
	{
		return Module1.alx() != null;
	}

	/// <summary>
	/// Creates the lock object on first use and resets the count to 0, so the first reference
	/// brings LockRefCount to 1. Each call must be matched by one ReleaseLockReference.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void AddLockReference()
	{
		if (!Module1.IsLockCreated())
		{
			Module1.CreateLock(new object());
			Module1.LockRefCount = 0;
		}
		Module1.LockRefCount++;
	}

	/// <summary>
	/// When the last reference is released, the count returns to 0 and aly is called.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ReleaseLockReference()
	{
		Module1.LockRefCount--;
		if (Module1.LockRefCount == 0)
		{
			Module1.aly();
		}
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void EnterLock()
	{
		Monitor.Enter(Module1.alx());
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ExitLock()
	{
		Monitor.Exit(Module1.alx());
	}

	/// <summary>
	/// Enters the monitor only if the lock exists, and reports whether it did. TryExitLock should
	/// follow only a true result.
	/// </summary>
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	[DebuggerStepThrough]
	internal static bool TryEnterLock()
	{
		bool result = false;
		if (Module1.IsLockCreated())
		{
			Module1.EnterLock();
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitLock()
	{
		bool result = false;
		if (Module1.IsLockCreated())
		{
			Module1.ExitLock();
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Adds a reference, creating the lock if needed, and reports whether a lock now exists. Each
	/// call must be balanced by ReleaseLock.
	/// </summary>
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	[DebuggerStepThrough]
	internal static bool InitializeLock()
	{
		Module1.AddLockReference();
		return Module1.IsLockCreated();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ReleaseLock()
	{
		Module1.ReleaseLockReference();
	}

	/// <summary>
	/// Appends func to an encoded exit list while holding the lock. Returns -1 for a null func,
	/// when no lock exists or when memory runs out, and 0 once func has been stored.
	/// </summary>
	[SecurityCritical]
	internal unsafe static int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
	{
		bool lockExpected = true;
		delegate*<void> registered = null;
		if (func == null)
		{
			return -1;
		}
		if (Module1.TryEnterLock() == lockExpected)
		{
			try
			{
				try
				{
					delegate*<void>* begin = (delegate*<void>*)Module1.DecodePointer(*__ponexitbegin_e);
					delegate*<void>* end = (delegate*<void>*)Module1.DecodePointer(*__ponexitend_e);
					// byteLength / 4 is the number of stored entries, and the list is full when
					// that count reaches the recorded size. With a size of 0, the unsigned size -
					// 1 wraps to its maximum value and the list never grows.
					int byteLength = (int)((byte*)end - (byte*)begin);
					if (*__pexit_list_size - 1u < (uint)byteLength >> 2)
					{
						try
						{
							// Growth adds the current size times 4 in bytes, capped at 2048, and
							// raises the size by the same number of slots, capped at 512. Example:
							// size 32 gives a 256-byte block and size 64; size 1000 gives 4000 +
							// 2048 = 6048 bytes and size 1512.
							uint grow = *__pexit_list_size * 4u;
							uint extra = (grow < 2048u) ? grow : 2048u;
							IntPtr newBlock = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(grow + extra)));
							// end is rebuilt from the saved byte offset, because the reallocated
							// block may have moved.
							end = (delegate*<void>*)((byte*)newBlock.ToPointer() + byteLength);
							begin = (delegate*<void>*)newBlock.ToPointer();
							uint size = *__pexit_list_size;
							uint increase = (512u < size) ? 512u : size;
							*__pexit_list_size = size + increase;
						}
						catch (OutOfMemoryException)
						{
							// If the doubling reallocation runs out of memory, it falls back to
							// adding room for just four more slots (16 bytes), as the recorded
							// size increases by 4 here.
							IntPtr newBlock = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(*__pexit_list_size * 4u + 16u)));
							end = (delegate*<void>*)((byte*)newBlock.ToPointer() + ((byte*)end - (byte*)begin));
							begin = (delegate*<void>*)newBlock.ToPointer();
							*__pexit_list_size += 4u;
						}
					}
					*end = func;
					end++;
					// registered is set only after func has been stored, so the result is 0 only
					// when the append succeeds. The updated begin and end are encoded again before
					// the lock is released.
					registered = func;
					*__ponexitbegin_e = (delegate*<void>*)Module1.EncodePointer(begin);
					*__ponexitend_e = (delegate*<void>*)Module1.EncodePointer(end);
				}
				catch (OutOfMemoryException)
				{
				}
			}
			finally
			{
				// Runs on every path through the try block, so the monitor taken by TryEnterLock
				// is exited.
				Module1.TryExitLock();
			}
		}
		int result;
		if (registered == null)
		{
			result = -1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Performs the same setup as _initatexit_app_domain but stores into oo, ot and op. It returns
	/// 1 only when a lock exists, and 0 otherwise.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		bool lockExpected = true;
		int result = 0;
		if (Module1.InitializeLock() == lockExpected)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			Module1.oo = (delegate*<void>*)Module1.EncodePointer(intPtr.ToPointer());
			Module1.ot = Module1.oo;
			Module1.op = 32u;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Allocates a 128-byte block, room for 32 slots of 4 bytes, and sets both the begin and end
	/// pointers to its encoded address, so the list starts empty with a capacity of 32. Returns 1
	/// even when no lock exists, in which case the list fields keep their earlier values.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static int _initatexit_app_domain()
	{
		bool lockExpected = true;
		if (Module1.InitializeLock() == lockExpected)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			Module1.__onexitbegin_app_domain = (delegate*<void>*)Module1.EncodePointer(intPtr.ToPointer());
			Module1.__onexitend_app_domain = Module1.__onexitbegin_app_domain;
			Module1.__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	/// <summary>
	/// Uses the ThisModule type to find the module whose metadata tokens ResolveFunctionPointer
	/// resolves.
	/// </summary>
	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the pointer value as a metadata method token, resolves it in this module and returns
	/// the method's native entry point as a function pointer.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = Module1.GetThisModuleHandle();
		RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)methodToken);
		IntPtr functionPointer = methodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
