/*
 * A plain stand-in for the native controller and its sensors, which cannot be had here; Touch is
 * a finger laid on the selected sensor. An identity is a byte array: type 3 (SID), then the SID.
 * TransactionUpdate codes: 1 sample taken (detail: samples still needed), 2 enrolled (detail:
 * finger), 3 finger checked (detail: 1 enrolled, 0 not), 4 aborted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace InteropWBFLibrary
{
    public class WBFController : IWBFController2
    {
        const int SamplesNeeded = 3, Enroll = 1, Enrolled = 2, Checked = 3, Aborted = 4;

        public bool WinBioEnabled, LoginEnabled, DomainLoginEnabled;
        public uint SettingSource;
        public int FUSStatus;

        readonly string user;
        readonly uint[] bioUnitIds;
        readonly HashSet<(string, uint, uint)> templates = new();
        readonly Dictionary<string, string> passwords = new();
        _IWBFControllerEvents sink;
        bool open;
        uint unit, sessionHandle, txUnit, txFinger;
        int transaction, samplesLeft;
        string txIdentity, monitored;

        public WBFController(byte[] userSid, params uint[] bioUnitIds)
        {
            user = Convert.ToHexString(userSid);
            this.bioUnitIds = bioUnitIds;
        }

        public void Advise(_IWBFControllerEvents sink) => this.sink = sink;

        public void Touch(uint fingerindex)
        {
            if (transaction == Enroll && fingerindex == txFinger)
            {
                if (--samplesLeft > 0)
                {
                    Update(Enroll, samplesLeft, "samples still needed");
                    return;
                }
                templates.Add((txIdentity, txUnit, fingerindex));
                transaction = 0;
                Update(Enrolled, (int)fingerindex, "enrolled");
            }
            else if (transaction == Checked || (transaction == 0 && monitored != null))
            {
                bool known = templates.Contains((transaction == 0 ? monitored : txIdentity, unit, fingerindex));
                transaction = 0;
                Update(Checked, known ? 1 : 0, known ? "enrolled" : "not enrolled");
            }
        }

        static string Key(object identity) => identity is byte[] b && b.Length > 1 && b[0] == 3 ? Convert.ToHexString(b, 1, b.Length - 1) : null;

        void Update(int code, int detail, string description) => sink?.TransactionUpdate(code, detail, description);

        bool Setting(bool flag, ref bool bStatus, ref uint sourceType)
        {
            (bStatus, sourceType) = (flag, SettingSource);
            return true;
        }

        public bool InitializeSystem() => open = true;

        public void Test() => sink?.TestEvent();

        public bool CloseSystem() => open && !(open = false);

        public void StartEnrollTransaction(uint fingerindex, uint lBioUnitID) =>
            (transaction, txIdentity, txUnit, txFinger, samplesLeft) = (Enroll, user, lBioUnitID, fingerindex, SamplesNeeded);

        public bool StartVerifyTransaction(object UserIdentity)
        {
            if ((txIdentity = Key(UserIdentity)) == null) return false;
            transaction = Checked;
            return true;
        }

        public bool AbortTransaction()
        {
            if (transaction == 0) return false;
            transaction = 0;
            Update(Aborted, 0, "transaction aborted");
            return true;
        }

        public void WinBioSetCredentialPasswordGeneric(string sPaasword) => passwords[user] = sPaasword;

        public bool GetSupportedSensors(ref uint bioUnitCount_InOut, ref string sSupportedSensors_InOut)
        {
            if (!open) return false;
            bioUnitCount_InOut = (uint)bioUnitIds.Length;
            sSupportedSensors_InOut = string.Join(",", bioUnitIds);
            return true;
        }

        public bool InitializeBioUnitID(uint BioUnitID)
        {
            if (!bioUnitIds.Contains(BioUnitID)) return false;
            unit = BioUnitID;
            sessionHandle++;
            return true;
        }

        public bool RegisterEventMonitor(object UserIdentity) => (monitored = Key(UserIdentity)) != null;

        public bool UnregisterEventMonitor() => monitored != (monitored = null);

        public bool SetFUSStatus(int iStatus) => (FUSStatus = iStatus) == iStatus;

        public bool GetSessionHandle(ref uint bioSessionHandle_InOut) => (bioSessionHandle_InOut = sessionHandle) != 0;

        public bool ConvertSID2Identity(uint SIDSize, object SIDData, ref object IdentityData)
        {
            if (!(SIDData is byte[] sid) || SIDSize == 0 || SIDSize > sid.Length) return false;
            IdentityData = new byte[] { 3 }.Concat(sid.Take((int)SIDSize)).ToArray();
            return true;
        }

        public bool ConvertIdentity2SID(object IdentityData, ref uint SIDSize, ref object SIDData)
        {
            string key = Key(IdentityData);
            if (key == null) return false;
            byte[] sid = Convert.FromHexString(key);
            (SIDSize, SIDData) = ((uint)sid.Length, sid);
            return true;
        }

        public uint GetSubFactorCount(object Identity, uint BioUnitID, ref string sFingerindex_InOut)
        {
            string key = Key(Identity);
            var fingers = templates.Where(t => t.Item1 == key && t.Item2 == BioUnitID).Select(t => t.Item3).OrderBy(f => f).ToList();
            sFingerindex_InOut = string.Join(",", fingers);
            return (uint)fingers.Count;
        }

        public bool DeleteFingerTemplate(object Identity, int fingerindex, uint BioUnitID) => templates.Remove((Key(Identity), BioUnitID, (uint)fingerindex));

        public bool GetWinBioEnabled(ref bool bStatus, ref uint sourceType) => Setting(WinBioEnabled, ref bStatus, ref sourceType);

        public bool GetLoginEnabled(ref bool bStatus, ref uint sourceType) => Setting(LoginEnabled, ref bStatus, ref sourceType);

        public bool GetDomainLoginEnabled(ref bool bStatus, ref uint sourceType) => Setting(DomainLoginEnabled, ref bStatus, ref sourceType);

        public bool WinBioGetCredentialPasswordGeneric(object Identity, ref bool bStatus)
        {
            string key = Key(Identity);
            if (key == null) return false;
            bStatus = passwords.TryGetValue(key, out string password) && !string.IsNullOrEmpty(password);
            return true;
        }
    }
}
