/*
 * Declares the managed view of a COM fingerprint controller and its event source. Calls on
 * IWBFController2 go into the native object through its vtable, passing identities and SIDs as
 * VARIANTs and passwords and sensor lists as BSTRs. Progress flows back the other way: the object
 * raises TestEvent and TransactionUpdate through the IDispatch-only _IWBFControllerEvents
 * interface, and the two delegates declared here match those members' signatures.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace InteropWBFLibrary
{
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [Guid("90EE5E44-0B19-4026-8364-91A46B172CE3")]
    [ComImport]
    public interface IWBFController
    {
    }

    /// <summary>
    /// With no InterfaceType given, the interface defaults to dual, so vtable calls depend on
    /// members keeping this declared order; inserting or reordering one shifts every later slot.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [Guid("92DE2298-AC1B-4E0E-B219-D5D81A2DC477")]
    [ComImport]
    public interface IWBFController2 : IWBFController
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool InitializeSystem();

        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Test();

        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool CloseSystem();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        void StartEnrollTransaction([In] uint fingerindex, [In] uint lBioUnitID);

        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool StartVerifyTransaction([MarshalAs(UnmanagedType.Struct), In] object UserIdentity);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        bool AbortTransaction();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        void WinBioSetCredentialPasswordGeneric([MarshalAs(UnmanagedType.BStr), In] string sPaasword);

        /// <summary>
        /// Both arguments are in/out: the caller passes starting values and reads back what the
        /// native side writes, with the string marshalled as a BSTR each way.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetSupportedSensors([In, Out] ref uint bioUnitCount_InOut, [Out, In, MarshalAs(UnmanagedType.BStr)] ref string sSupportedSensors_InOut);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        bool InitializeBioUnitID([In] uint BioUnitID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        bool RegisterEventMonitor([In, MarshalAs(UnmanagedType.Struct)] object UserIdentity);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        bool UnregisterEventMonitor();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        bool SetFUSStatus([In] int iStatus);

        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetSessionHandle([In, Out] ref uint bioSessionHandle_InOut);

        /// <summary>
        /// The VARIANT in SIDData travels with SIDSize as a separate count, and the converted
        /// identity comes back through the ref VARIANT.
        /// </summary>
        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool ConvertSID2Identity([In] uint SIDSize, [In, MarshalAs(UnmanagedType.Struct)] object SIDData, [Out, In, MarshalAs(UnmanagedType.Struct)] ref object IdentityData);

        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool ConvertIdentity2SID([In, MarshalAs(UnmanagedType.Struct)] object IdentityData, [Out, In] ref uint SIDSize, [Out, In, MarshalAs(UnmanagedType.Struct)] ref object SIDData);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        uint GetSubFactorCount([In, MarshalAs(UnmanagedType.Struct)] object Identity, [In] uint BioUnitID, [Out, In, MarshalAs(UnmanagedType.BStr)] ref string sFingerindex_InOut);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        bool DeleteFingerTemplate([In, MarshalAs(UnmanagedType.Struct)] object Identity, [In] int fingerindex, [In] uint BioUnitID);

        /// <summary>
        /// These three settings queries share one shape: a flag and a uint source type come back
        /// through ref parameters, alongside the bool return.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        bool GetWinBioEnabled([Out, In] ref bool bStatus, [Out, In] ref uint sourceType);

        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetLoginEnabled([Out, In] ref bool bStatus, [Out, In] ref uint sourceType);

        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetDomainLoginEnabled([Out, In] ref bool bStatus, [Out, In] ref uint sourceType);

        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool WinBioGetCredentialPasswordGeneric([In, MarshalAs(UnmanagedType.Struct)] object Identity, [Out, In] ref bool bStatus);
    }

    [ComVisible(false)]
    public delegate void _IWBFControllerEvents_TestEventEventHandler();

    /// <summary>
    /// The parameters mirror TransactionUpdate, so a handler gets the same code, detail and BSTR
    /// description that the native object sends.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IWBFControllerEvents_TransactionUpdateEventHandler([In] int tCode, [In] int tDetail, [MarshalAs(UnmanagedType.BStr), In] string description);

    /// <summary>
    /// Because InterfaceIsIDispatch routes calls through IDispatch::Invoke, DispIds 1 and 2
    /// decide which member is reached, not the member order.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("490B39CF-3F3D-4E3A-A7B0-2BDA146995A1")]
    public interface _IWBFControllerEvents
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TestEvent();

        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TransactionUpdate([In] int tCode, [In] int tDetail, [In, MarshalAs(UnmanagedType.BStr)] string description);
    }

    /// <summary>
    /// Hands each event, with the same values, to the matching delegate when one is set.
    /// </summary>
    public sealed class _IWBFControllerEvents_SinkHelper : _IWBFControllerEvents
    {
        public _IWBFControllerEvents_TestEventEventHandler m_TestEventDelegate;
        public _IWBFControllerEvents_TransactionUpdateEventHandler m_TransactionUpdateDelegate;

        public void TestEvent() => m_TestEventDelegate?.Invoke();

        public void TransactionUpdate(int tCode, int tDetail, string description) => m_TransactionUpdateDelegate?.Invoke(tCode, tDetail, description);
    }
}
