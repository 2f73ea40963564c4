/*
 * Grants an account a right of the local security policy through LSA (advapi32), e.g.
 * SeServiceLogonRight for a service account. Windows only.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using log4net;

namespace Belveza.Management.Services
{
    public class LsaWrapper
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LsaWrapper));

        private const int POLICY_CREATE_ACCOUNT = 0x00000010;
        private const int POLICY_LOOKUP_NAMES = 0x00000800;

        [StructLayout(LayoutKind.Sequential)]
        private struct LSA_UNICODE_STRING
        {
            public ushort Length;
            public ushort MaximumLength;
            public IntPtr Buffer;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct LSA_OBJECT_ATTRIBUTES
        {
            public int Length;
            public IntPtr RootDirectory;
            public IntPtr ObjectName;
            public int Attributes;
            public IntPtr SecurityDescriptor;
            public IntPtr SecurityQualityOfService;
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern uint LsaOpenPolicy(IntPtr systemName, ref LSA_OBJECT_ATTRIBUTES objectAttributes, int desiredAccess, out IntPtr policyHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern uint LsaAddAccountRights(IntPtr policyHandle, byte[] accountSid, LSA_UNICODE_STRING[] userRights, int countOfRights);

        [DllImport("advapi32.dll")]
        private static extern uint LsaClose(IntPtr policyHandle);

        [DllImport("advapi32.dll")]
        private static extern int LsaNtStatusToWinError(uint status);

        public LsaWrapper()
        {
        }

        /// <summary>
        /// Grants the right (e.g. "SeServiceLogonRight") to the account ("DOMAIN\user" or "user").
        /// Returns false, and logs why, when the account is unknown or the policy refuses.
        /// </summary>
        public bool SetRight(string accountName, string privilegeName)
        {
            if (string.IsNullOrEmpty(accountName))
                return false;

            byte[] sid;
            try
            {
                SecurityIdentifier si = (SecurityIdentifier)new NTAccount(accountName).Translate(typeof(SecurityIdentifier));
                sid = new byte[si.BinaryLength];
                si.GetBinaryForm(sid, 0);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Cannot resolve account {0}: {1}", accountName, ex.Message);
                return false;
            }

            LSA_OBJECT_ATTRIBUTES attributes = new LSA_OBJECT_ATTRIBUTES { Length = Marshal.SizeOf(typeof(LSA_OBJECT_ATTRIBUTES)) };
            IntPtr policy;
            uint status = LsaOpenPolicy(IntPtr.Zero, ref attributes, POLICY_CREATE_ACCOUNT | POLICY_LOOKUP_NAMES, out policy);
            if (status != 0)
            {
                log.ErrorFormat("LsaOpenPolicy failed: {0}", LsaNtStatusToWinError(status));
                return false;
            }

            IntPtr buffer = Marshal.StringToHGlobalUni(privilegeName);
            try
            {
                LSA_UNICODE_STRING[] rights = {
                    new LSA_UNICODE_STRING {
                        Buffer = buffer,
                        Length = (ushort)(privilegeName.Length * 2),
                        MaximumLength = (ushort)((privilegeName.Length + 1) * 2) } };
                status = LsaAddAccountRights(policy, sid, rights, 1);
                if (status != 0)
                {
                    log.ErrorFormat("LsaAddAccountRights {0} for {1} failed: {2}", privilegeName, accountName, LsaNtStatusToWinError(status));
                    return false;
                }
                return true;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
                LsaClose(policy);
            }
        }
    }
}
