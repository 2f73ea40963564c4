/*
 * Administers Windows services through the service control manager, using the registry and WMI to
 * enumerate them. Static methods list service names and their logon accounts: the registry
 * Services key, or WMI first with the registry as a fallback. GetServices wraps each name in an
 * instance. An instance holds the target machine, service name, image path, account and start
 * settings. Install, UnInstall, StartService, StopService, ChangeConfig and ChangeRecoveryOption
 * each open their own manager and service handles from those fields. Install and UnInstall log
 * failures and return false, while the other operations throw.
 */
using log4net;
using Belveza.Management.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text.RegularExpressions;

namespace Belveza.Management.Services
{
    public class ServiceInstaller : IDisposable
    {
        public void Dispose()
        {
            
        }
        /// <summary>
        /// Install appends this after a single space to the image path to build the command line;
        /// null or empty adds nothing.
        /// </summary>
        private string m_arguments = null;
     
        /// <summary>
        /// Install joins these names with NUL separators. ChangeConfig also joins them, but only
        /// when its own dependencies argument is null.
        /// </summary>
        private string[] m_dependencies = null;
        private string m_displayname = "";
        private string m_imagepath = string.Empty;
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Every handle-opening method uses this name; openServiceHandle throws when it is null or
        /// empty.
        /// </summary>
        private string m_servicename = string.Empty;

        /// <summary>
        /// Null or empty targets the local service control manager. EnsureUser also uses this as
        /// the machine part of an account name that has no backslash.
        /// </summary>
        private string m_machineName = null;

        /// <summary>
        /// Install casts this to int and passes it as the start type to CreateService.
        /// </summary>
        private ServiceStartMode m_startMode = ServiceStartMode.Automatic;

        /// <summary>
        /// Install, UnInstall and ChangeConfig set this from the Win32 last error when they fail;
        /// nothing resets it on success.
        /// </summary>
        private int m_lastErrorCode = 0;

        private string m_password = null;
        private string m_userName = null;
        /// <summary>
        /// When set, EnsureUser translates this SID to an account name, which replaces any name
        /// built from m_userName. EnsureUser also sets it for the built-in account names, and the
        /// value stays on the instance for later calls until ChangeConfig receives a new user name.
        /// </summary>
        private WellKnownSidType? m_wellKnownUserSid = null;

        private const int SERVICE_ALL_ACCESS = 0xF01FF;
        private const int SERVICE_QUERY_CONFIG_STATUS = 0x0001 | 0x0004;
        private const int SERVICE_DELETE = 0x10000;
        /// <summary>
        /// ChangeConfig passes this for service type, start type and error control, so those three
        /// settings keep their current values.
        /// </summary>
        private const int SERVICE_NO_CHANGE = -1;
        private const int SERVICE_WIN32_OWN_PROCESS = 0x10;
        private const int SERVICE_ERROR_NORMAL = 1;
        private const int SERVICE_CONFIG_FAILURE_ACTIONS = 2;

        /// <summary>
        /// Passes an empty service name and image path; the chained constructor then replaces the
        /// empty image path with the entry assembly location.
        /// </summary>
        public ServiceInstaller() : this(string.Empty, string.Empty)
        {

        }
        public ServiceInstaller(string servicename) : this(servicename, string.Empty)
        {
            
        }
        /// <summary>
        /// A null or empty image path becomes the location of the entry assembly, so by default the
        /// service image is the running program. fullAccess is stored as the default rights choice
        /// for openServiceHandle.
        /// </summary>
        public ServiceInstaller(string servicename, string imagepath, string machineName = null, bool fullAccess = true)
        {
            if (string.IsNullOrEmpty(imagepath))
                imagepath = Assembly.GetEntryAssembly().Location;

            m_imagepath = imagepath;
            m_servicename = servicename;
            m_machineName = machineName;
            m_fullAccess = fullAccess;
        }
        /// <summary>
        /// Maps each service name to its logon account. WMI is tried first against root\cimv2, with
        /// explicit credentials only when userName is given. Any failure in that path, including a
        /// duplicate name, clears the partial map and rebuilds it from the registry. The registry
        /// fallback ignores the credentials and leaves out services with no ObjectName value.
        /// </summary>
        public static Dictionary<string, string> GetServiceUserNames(string computerName = null, string userName = null, string password = null)
        {
            const string root = @"root\cimv2"; //root namespace
            var scope = root;

            string wqlQuery = "select * from Win32_Service"; //default search query for all services
            System.Management.ConnectionOptions options = null;

            if (!string.IsNullOrEmpty(userName))
            {
                options = new System.Management.ConnectionOptions();
                options.Username = userName;
                options.Password = password;
            }
            // Example: computerName "HOSTA" gives the scope \\HOSTA\root\cimv2.
            if (!string.IsNullOrEmpty(computerName))
            {
                //definition to search services on remote  machine with supplied credentials
                scope = "\\\\" + computerName + "\\" + root;
            }

            var serviceUserNames = new Dictionary<string, string>();

            try
            {
                var mgmtScope = new System.Management.ManagementScope(scope, options);
                mgmtScope.Connect();

                System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(mgmtScope, new System.Management.ObjectQuery(wqlQuery));

                using (System.Management.ManagementObjectCollection returnCollection = searcher.Get())
                {
                    foreach (System.Management.ManagementObject service in returnCollection)
                    {
                        try
                        {
                            var user = (service["StartName"] as string);
                            var displayName = (service["DisplayName"] as string);
                            var name = (service["Name"] as string);
                            // StartName may be null for some entries. Add throws on a duplicate
                            // name, and the rethrow below then sends control to the registry
                            // fallback.
                            serviceUserNames.Add(name, user);
                            service.Dispose();


                        }
                        catch (Exception ex)
                        {
                            throw;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // use the registry method to get the service list

                serviceUserNames.Clear();
                var registryPath = @"SYSTEM\CurrentControlSet\Services";
                Microsoft.Win32.RegistryKey serversKey = Microsoft.Win32.Registry.LocalMachine;

                // Either branch leaves serversKey positioned at the Services key, either on the
                // remote machine or locally.
                if (!string.IsNullOrEmpty(computerName))
                    using (var remoteBaseKey = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey(
                       Microsoft.Win32.RegistryHive.LocalMachine,
                       computerName))
                        serversKey = remoteBaseKey.OpenSubKey(registryPath);
                else
                    serversKey = Microsoft.Win32.Registry.LocalMachine
                       .OpenSubKey(registryPath);

                foreach (string servKeyName in serversKey.GetSubKeyNames())
                {
                    // GetServiceUserName opens its own base key for each subkey. An empty string
                    // or null, meaning no ObjectName or no such key, drops the name.
                    string userName2 = GetServiceUserName(servKeyName, computerName);
                    using var servKey = serversKey.OpenSubKey("\\" + servKeyName);

                    if (!string.IsNullOrEmpty(userName2))
                    {
                        serviceUserNames.Add(servKeyName, userName2);
                    }
                }

                serversKey.Dispose();

            }
            return serviceUserNames;
        }
        /// <summary>
        /// Calls GetServiceNames with the same filter and builds one instance per name. The null
        /// image path makes each instance's image path the entry assembly location. fullAccess
        /// defaults to false here and becomes each instance's default for openServiceHandle.
        /// </summary>
        public static ServiceInstaller[] GetServices(string serviceName = null, string computerName = null, bool fullAccess = false)
        {
            var result = new List<ServiceInstaller>();

            var servicenames = ServiceInstaller.GetServiceNames(serviceName, computerName);

            foreach (var servicename in servicenames)
            {
                result.Add(new ServiceInstaller(servicename, null, computerName, fullAccess));
            }

            return result.ToArray();
        }
        /// <summary>
        /// Lists the subkeys of the Services registry key that have a non-empty ObjectName, then
        /// optionally filters them by serviceName. The registry key is read on computerName when it
        /// is given, otherwise locally. Null or empty serviceName returns every listed name.
        /// </summary>
        public static string[] GetServiceNames(string serviceName = null, string computerName = null)
        {

            var registryPath = @"SYSTEM\CurrentControlSet\Services";
            Microsoft.Win32.RegistryKey serversKey = null;

            if (!string.IsNullOrEmpty(computerName))
                using (var remoteBaseKey = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey(
                   Microsoft.Win32.RegistryHive.LocalMachine, 
                   computerName))
                    serversKey = remoteBaseKey.OpenSubKey(registryPath);
            else 
                serversKey = Microsoft.Win32.Registry.LocalMachine
                   .OpenSubKey(registryPath);



            var processNames = new List<string>();

            // using disposes the Services key even when a per-service lookup throws partway
            // through the scan.
            using (serversKey)
            {
                foreach (string servKeyName in serversKey.GetSubKeyNames())
                {
                    string userName = GetServiceUserName(servKeyName, computerName);
                    using var servKey = serversKey.OpenSubKey("\\" + servKeyName);

                    if (!string.IsNullOrEmpty(userName))
                    {
                        processNames.Add(servKeyName);
                    }
                }
            }
            if (!string.IsNullOrEmpty(serviceName))
            {
                try
                {
                    // The filter is first tried as a case-insensitive regular expression. Example:
                    // "^win" keeps "WinX" and "winY" but drops "AWin".
                    var rex = new Regex(serviceName, RegexOptions.IgnoreCase);
                    processNames = processNames.Where((i) => rex.IsMatch(i)).ToList();

                }
                catch (Exception)
                {
                    // This runs only when the pattern fails to parse. Example: "sql(" is not a
                    // valid expression, so it is matched as a plain case-insensitive substring.
                    processNames = processNames.Where((i) => i.ToLower().Contains(serviceName.ToLower())).ToList();
                }
            }
            var r = processNames.ToArray();
            return r;
        }
        /// <summary>
        /// Reads the ObjectName value of one service key, on computerName when given. Returns null
        /// when the key does not exist. When the key exists without ObjectName, the result is an
        /// empty string, because Convert.ToString turns a null object into an empty string.
        /// </summary>
        public static string GetServiceUserName(string servName, string computerName = null)
        {
            string registryPath = @"SYSTEM\CurrentControlSet\Services\" + servName;
            string userName = null;

            Microsoft.Win32.RegistryKey sckey = default;
            try
            {
                sckey = Microsoft.Win32.Registry.LocalMachine;
                if (!string.IsNullOrEmpty(computerName))
                    sckey = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey(
                        Microsoft.Win32.RegistryHive.LocalMachine, 
                        computerName);


                using (var serviceRoot = sckey.OpenSubKey(registryPath))
                {
                    if (serviceRoot != null)
                        userName = Convert.ToString(serviceRoot.GetValue("ObjectName"));
                }
            }
            finally
            {
                // Disposes the base key, local or remote, on every path, including when opening
                // the subkey throws.
                if (sckey != null) sckey.Dispose();
            }

            return userName;
        }

        public string Arguments
        {
            get { return m_arguments; }
            set { m_arguments = value; }
        }

        public string[] Dependencies
        {
            get { return m_dependencies; }
            set { m_dependencies = value; }
        }

        public string DisplayName
        {
            get { return m_displayname; }
            set { m_displayname = value; }
        }

        public string ImagePath
        {
            get { return m_imagepath; }
            set { m_imagepath = value; }
        }

        public string MachineName
        {
            get { return m_machineName; }
            set { m_machineName = value; }
        }
        public string Password
        {
            get { return m_password; }
            set { m_password = value; }
        }

        public ServiceStartMode StartMode
        {
            get { return m_startMode; }
            set { m_startMode = value; }
        }

        public string UserName
        {
            get { return m_userName; }
            set { m_userName = value; }
        }

        public WellKnownSidType? WellKnownUserSid
        {
            get { return m_wellKnownUserSid; }
            set { m_wellKnownUserSid = value; }
        }


        /// <summary>
        /// Reports the Win32 error from the most recent recorded failure; it is zero until one
        /// occurs.
        /// </summary>
        public int LastErrorCode
        {
            get
            {
                return m_lastErrorCode;
            }
        }

        #region Methods

        /// <summary>
        /// openServiceHandle uses this when its fullAccess argument is null. True requests full
        /// manager and service access; false requests only connect and query rights.
        /// </summary>
        private bool m_fullAccess = true;

        /// <summary>
        /// Throws before opening anything when ServiceName is empty. Otherwise it opens the manager
        /// on m_machineName, then the named service, and returns both in a ServiceHandle that the
        /// caller disposes. A failed manager open always throws with the Win32 error code. A failed
        /// service open throws only when throwError is true; otherwise the returned handle has a
        /// zero Service, and callers check IsValid.
        /// </summary>
        private ServiceHandle openServiceHandle(bool throwError = false, bool? fullAccess = null)
        {
            if (!fullAccess.HasValue) fullAccess = m_fullAccess;
            ServiceHandle Handle = null;

            if (string.IsNullOrEmpty(ServiceName))
                throw new Exception("ServiceName member is empty");

            Handle = new ServiceHandle();
            Handle.SCManager = APIWrapper.OpenSCManager(m_machineName, null, fullAccess.Value ? APIWrapper.SC_MANAGER_ACCESS.ALL_ACCESS: APIWrapper.SC_MANAGER_ACCESS.CONNECT);

            if (Handle.SCManager == IntPtr.Zero)
            {
                var error = Marshal.GetLastWin32Error();
                throw new Exception("Cannot open Service Manager for " + m_machineName + $" --> {error}");
            }

            Handle.Service = APIWrapper.OpenService(Handle.SCManager, m_servicename, fullAccess.Value ? SERVICE_ALL_ACCESS : SERVICE_QUERY_CONFIG_STATUS);

            if (throwError && Handle.Service == IntPtr.Zero)
            {
                var error = Marshal.GetLastWin32Error();
                throw new Exception("Cannot open Service handle for " + m_servicename + $" --> {error}");
            }
            return Handle; 
        }
        /// <summary>
        /// Opens read-only handles and queries the service configuration into an 8192-byte buffer,
        /// then returns its binary path. Returns null when the service cannot be opened. With
        /// truncateArguments, the path is passed through ArgumentParser.StripArguments before it is
        /// returned.
        /// </summary>
        public string GetServiceBinaryPath(bool truncateArguments = true)
        {
            string result = null;
            using (ServiceHandle open = openServiceHandle(false, false))
            {
                if (open.IsValid)
                {
                    IntPtr ptr = Marshal.AllocHGlobal(8192);
                    int dwBytesNeeded = 0;
                    APIWrapper.QueryServiceConfig(open.Service, ptr, 8192, out dwBytesNeeded);
                    // PtrToStructure copies the string fields into managed strings, so
                    // lpBinaryPathName stays usable after the buffer is freed on the next line.
                    object structure = Marshal.PtrToStructure(ptr, typeof(APIWrapper.QUERY_SERVICE_CONFIG));
                    Marshal.FreeHGlobal(ptr);

                    result = ((APIWrapper.QUERY_SERVICE_CONFIG)structure).lpBinaryPathName;
                    if (truncateArguments)
                    {
                        result = ArgumentParser.StripArguments(result);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns true only when a read-only open produces a valid handle. A missing service gives
        /// false rather than an exception; it throws only when the name is empty or the manager
        /// cannot be opened.
        /// </summary>
        public bool ServiceExists()
        {
            bool r = false;
            using (var open = openServiceHandle(false, false))
            {
                r = open.IsValid;
            }
            return r;
        }
        /// <summary>
        /// Builds the account string that ChangeConfig passes to ChangeServiceConfig. Names such as
        /// SYSTEM, LocalSystem, LocalService and NetworkService are matched in any case and set
        /// m_wellKnownUserSid. Finally it grants SeServiceLogonRight to m_userName as given, not to
        /// the qualified form.
        /// </summary>
        protected string EnsureUser()
        {
            string user = m_userName;
            if (!string.IsNullOrEmpty(user))
            {
                if (string.Compare(user, "SYSTEM", true) == 0
                   || string.Compare(user, "LocalSystem", true) == 0)
                {
                    m_wellKnownUserSid = WellKnownSidType.LocalSystemSid;
                }
                else if (string.Compare(user, "LocalService", true) == 0)
                {
                    m_wellKnownUserSid = WellKnownSidType.LocalServiceSid;
                }
                else if (string.Compare(user, "NetworkService", true) == 0)
                {
                    m_wellKnownUserSid = WellKnownSidType.NetworkServiceSid;
                }
                else if (!user.Contains(@"\"))
                {
                    // Example: user "svc" with target machine "HOSTA" becomes "HOSTA\svc"; with no
                    // target machine, the local machine name is used instead.
                    if (!string.IsNullOrEmpty(m_machineName))
                        user = m_machineName + @"\" + user;
                    else
                        user = Environment.MachineName + @"\" + user;
                }

            }
            if (m_wellKnownUserSid.HasValue)
            {
                // A set SID, whether newly set or left from an earlier call, replaces the name
                // built above with its translated domain-qualified account name.
                SecurityIdentifier sid = new SecurityIdentifier(m_wellKnownUserSid.Value, null);
                NTAccount acc = (NTAccount)sid.Translate(typeof(NTAccount));
                user = acc.Value;
                // The translated local system account is replaced by the plain name "LocalSystem".
                if (user.EndsWith(@"\SYSTEM"))
                    user = "LocalSystem";

            }
            LsaWrapper lsaWrapper = new LsaWrapper();
            lsaWrapper.SetRight(m_userName, "SeServiceLogonRight");
            return user;
        }

        /// <summary>
        /// Writes a three-slot failure-action list: each action has zero delay, and the reset
        /// period is zero. The manager is opened with full access, and the method returns silently
        /// if that open fails. When the change call fails, an exception surfaces. Every exception
        /// inside is rethrown as a generic "Unable to set service recovery options".
        /// </summary>
        public void ChangeRecoveryOption(RecoverAction firstFailureAction, RecoverAction secondFailureAction, RecoverAction thirdFailureAction)
        {
            IntPtr manager = IntPtr.Zero;
            IntPtr intPtr = IntPtr.Zero;
            IntPtr destination = IntPtr.Zero;
            try
            {
                manager = APIWrapper.OpenSCManager(m_machineName, null, APIWrapper.SC_MANAGER_ACCESS.ALL_ACCESS);
                if (manager == IntPtr.Zero)
                    return;
                intPtr = APIWrapper.OpenService(manager, m_servicename, SERVICE_ALL_ACCESS);

                if (intPtr != IntPtr.Zero)
                {
                    ArrayList arrayList = new ArrayList()
                    {
                        new FailureAction(firstFailureAction, 0),
                        new FailureAction(secondFailureAction, 0),
                        new FailureAction(thirdFailureAction, 0)
                    };
                    int count = arrayList.Count;
                    int[] array = new int[count * 2];
                    int num = 0;
                    // num advances twice per action, putting the type at an even index and its
                    // delay at the next odd index. Example: Restart, Restart, None gives
                    // 1,0,1,0,0,0.
                    foreach (FailureAction failureAction in arrayList)
                    {
                        array[num] = (int)failureAction.Type;
                        array[num = num + 1] = failureAction.Delay;
                        ++num;
                    }
                    // count * 8 bytes holds count pairs of 4-byte ints; for three actions that is
                    // 24 bytes, matching the six ints copied.
                    destination = Marshal.AllocHGlobal(count * 8);
                    Marshal.Copy(array, 0, destination, count * 2);
                    // cActions must match the three type and delay pairs copied into the unmanaged
                    // block that lpsaActions points to.
                    ServiceFailureActions failureActions = new ServiceFailureActions()
                    {
                        cActions = 3,
                        dwResetPeriod = 0,
                        lpCommand = null,
                        lpRebootMsg = null,
                        lpsaActions = destination
                    };
                    bool flag = APIWrapper.ChangeServiceFailureActions(intPtr, SERVICE_CONFIG_FAILURE_ACTIONS, ref failureActions);
                    if (!flag)
                    {
                        int lastWin32Error = Marshal.GetLastWin32Error();
                        if (lastWin32Error == 5)
                        {
                            throw new Exception("Access Denied while setting Failure Actions");
                        }
                        throw new Exception("Error " + lastWin32Error + " while setting Failure Actions");
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to set service recovery options");
            }
            finally
            {
                if (destination != IntPtr.Zero)
                    Marshal.FreeHGlobal(destination);
                if (intPtr != IntPtr.Zero)
                    APIWrapper.CloseServiceHandle(intPtr);
                if (manager != IntPtr.Zero)
                    APIWrapper.CloseServiceHandle(manager);
            }
        }
        /// <summary>
        /// Changes the account, password, display name and dependencies, and leaves type, start
        /// type and error control unchanged. A non-empty userName or password, or a supplied wksid,
        /// overwrites the instance field first, so the value persists for later calls. A null
        /// displayName is passed through as null. On failure it sets LastErrorCode and throws; both
        /// handles are closed in finally.
        /// </summary>
        public void ChangeConfig(string userName = null, string password = null, string displayName = null, WellKnownSidType? wksid = null, string[] dependencies = null)
        {
            if (log.IsDebugEnabled) log.DebugFormat("ServiceInstaller::ChangeConfig() start");
            IntPtr SCM = IntPtr.Zero;
            IntPtr Service = IntPtr.Zero;
            try
            {
                SCM = APIWrapper.OpenSCManager(m_machineName, null, APIWrapper.SC_MANAGER_ACCESS.ALL_ACCESS);
                if (SCM == IntPtr.Zero)
                {
                    int error = Marshal.GetLastWin32Error();
                    throw new Exception("Cannot open Service Manager for " + m_machineName + $" --> {error}");
                }

                Service = APIWrapper.OpenService(SCM, m_servicename, SERVICE_ALL_ACCESS);

                IntPtr ptr = Marshal.AllocHGlobal(8192);
                int dwBytesNeeded = 0;
                APIWrapper.QueryServiceConfig(Service, ptr, 8192, out dwBytesNeeded);
                object structure = Marshal.PtrToStructure(ptr, typeof(APIWrapper.QUERY_SERVICE_CONFIG));
                Marshal.FreeHGlobal(ptr);

                if (!string.IsNullOrEmpty(userName))
                {
                    m_userName = userName;
                    m_wellKnownUserSid = wksid;
                }
                if (!string.IsNullOrEmpty(password))
                    m_password = password;
                if (wksid.HasValue)
                    m_wellKnownUserSid = wksid;

                // EnsureUser qualifies the account name and grants the service logon right before
                // ChangeServiceConfig applies the change.
                var userDomain = EnsureUser();

                string dependenciesString = null;

                if (dependencies == null) dependencies = m_dependencies;

                if (dependencies != null)
                    dependenciesString = string.Join('\0'.ToString(), dependencies);

                var b = APIWrapper.ChangeServiceConfig(
                    Service,
                    SERVICE_NO_CHANGE,
                    SERVICE_NO_CHANGE,
                    SERVICE_NO_CHANGE,
                    null,
                    null,
                    null,
                    dependenciesString,
                    userDomain,
                    m_password,
                    displayName);

                if (!b)
                {
                    m_lastErrorCode = Marshal.GetLastWin32Error();
                    throw new Exception("Cannot change service config: " + m_lastErrorCode);
                }

            }
            finally
            {
                if (Service != IntPtr.Zero)
                    APIWrapper.CloseServiceHandle(Service);

                if (SCM != IntPtr.Zero)
                    APIWrapper.CloseServiceHandle(SCM);

            }
            if (log.IsDebugEnabled) log.DebugFormat("ServiceInstaller::ChangeConfig() end");

        }
        /// <summary>
        /// Opens full-access handles and requests a start. If the start request fails, for example
        /// because the service is already running, the result is false and nothing is thrown.
        /// Throws when either handle cannot be opened.
        /// </summary>
        public bool StartService(bool wait = false, int waitTimeout = 30)
        {
            bool result = false;
            if (log.IsDebugEnabled) log.DebugFormat("ServiceInstaller::StartService() begin");
            IntPtr SCM = IntPtr.Zero;

            try
            {
                SCM = APIWrapper.OpenSCManager(m_machineName, null, APIWrapper.SC_MANAGER_ACCESS.ALL_ACCESS);
                if (SCM == IntPtr.Zero)
                {
                    int error = Marshal.GetLastWin32Error();
                    throw new Exception("Cannot open Service Manager for " + m_machineName + $" --> {error}");
                }

                IntPtr Service = APIWrapper.OpenService(SCM, m_servicename, SERVICE_ALL_ACCESS);

                if (Service != IntPtr.Zero)
                {
                    APIWrapper.SERVICE_STATUS st = new(); ;

                    bool rv = APIWrapper.StartService(Service, 0, null);
                    if (rv == true)
                    {
                        var sw = new System.Diagnostics.Stopwatch();
                        sw.Start();
                        // With wait, the loop queries the status and sleeps 500 ms per pass until
                        // it sees running or waitTimeout seconds pass. Without wait, it exits
                        // before any status query and the accepted start request is the result.
                        while (st.dwCurrentState != APIWrapper.SERVICE_STATE.SERVICE_RUNNING)
                        {
                            if (!wait)
                            {
                                break;
                            }
                            // The elapsed time is checked before each query, so the total wait can
                            // run past waitTimeout by about one poll interval.
                            if (sw.Elapsed.TotalSeconds > waitTimeout)
                            {
                                break;
                            }
                            APIWrapper.QueryServiceStatus(Service, ref st);
                            System.Threading.Thread.Sleep(500);
                        }
                        result = !wait || (st.dwCurrentState == APIWrapper.SERVICE_STATE.SERVICE_RUNNING);
                    }
                    APIWrapper.CloseServiceHandle(Service);
                }
                else
                {
                    int error = Marshal.GetLastWin32Error();
                    throw new Exception("Cannot open Service handle for " + m_servicename + $" --> {error}");
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                APIWrapper.CloseServiceHandle(SCM);
            }
           
            if (log.IsDebugEnabled) log.DebugFormat("ServiceInstaller::StartService() end");
            return result;

        }
        /// <summary>
        /// Sends the stop control. With wait, it polls every 500 ms like StartService until the
        /// service is stopped or waitTimeout seconds pass. Without wait, the result comes from the
        /// status returned with the stop request. Throws when either handle cannot be opened.
        /// </summary>
        public bool StopService(bool wait = false, int waitTimeout = 30)
        {
            bool result = false;
            if (log.IsDebugEnabled) log.DebugFormat("ServiceInstaller::StopService() begin");
            IntPtr sc = IntPtr.Zero;

            try
            {
                sc = APIWrapper.OpenSCManager(m_machineName, null, APIWrapper.SC_MANAGER_ACCESS.ALL_ACCESS);
                if (sc == IntPtr.Zero)
                {
                    int error = Marshal.GetLastWin32Error();
                    throw new Exception("Cannot open Service Manager for " + m_machineName + $" --> {error}");
                }

                IntPtr Service = APIWrapper.OpenService(sc, m_servicename, SERVICE_ALL_ACCESS);

                if (Service != IntPtr.Zero)
                {
                    APIWrapper.SERVICE_STATUS st = new();  ;

                    bool rv = APIWrapper.ControlService(Service, APIWrapper.SERVICE_CONTROL.STOP, ref st);
                    if (rv)
                    {
                        var sw = new System.Diagnostics.Stopwatch();
                        sw.Start();
                        while (st.dwCurrentState != APIWrapper.SERVICE_STATE.SERVICE_STOPPED)
                        {

                            if (!wait)
                            {
                                break;
                            }
                            if (sw.Elapsed.TotalSeconds > waitTimeout)
                            {
                                break;
                            }
                            APIWrapper.QueryServiceStatus(Service, ref st);
                            System.Threading.Thread.Sleep(500);
                        }
                        result = (st.dwCurrentState == APIWrapper.SERVICE_STATE.SERVICE_STOPPED);
                    }
                    else
                    {
                        // When the stop request is refused, for example because the service is not
                        // running, one status query decides the result, so a service that is
                        // already stopped still returns true.
                        APIWrapper.QueryServiceStatus(Service, ref st);
                        result = (st.dwCurrentState == APIWrapper.SERVICE_STATE.SERVICE_STOPPED);

                    }
                    APIWrapper.CloseServiceHandle(Service);
                }
                else
                {
                    int error = Marshal.GetLastWin32Error();
                    throw new Exception("Cannot open Service Manager for " + m_machineName + $" --> {error}");
                }
            }

            catch (Exception)
            {
                throw;
            }
            finally
            {
                APIWrapper.CloseServiceHandle(sc);
            }

            if (log.IsDebugEnabled) log.DebugFormat("ServiceInstaller::StopService() end");
            return result;

        }
        /// <summary>
        /// Creates an own-process service with normal error control from the instance fields: image
        /// path plus arguments, display name, start mode, NUL-joined dependencies, account and
        /// password. The account is passed as stored, without EnsureUser's qualification. On
        /// success, a non-empty account is granted SeServiceLogonRight. Failures are logged, and
        /// exceptions are swallowed, so every failure returns false.
        /// </summary>
        public bool Install()
        {
            bool result = false;

            if (log.IsDebugEnabled) log.DebugFormat("ServiceInstaller::Install() begin");
            IntPtr SCM = IntPtr.Zero;
            try
            {
                SCM = APIWrapper.OpenSCManager(m_machineName, null, APIWrapper.SC_MANAGER_ACCESS.CREATE_SERVICE);
                if (SCM != IntPtr.Zero)
                {
                    string imagePath = m_imagepath;
                    if (!string.IsNullOrEmpty(m_arguments))
                    {
                        // Example: image path C:\a\svc.exe with arguments "-x" gives C:\a\svc.exe
                        // -x.
                        imagePath = imagePath + " " + m_arguments;
                    }
                    string dependencies = null;
                    if (m_dependencies != null)
                        dependencies = string.Join('\0'.ToString(), m_dependencies);

                    IntPtr service = APIWrapper.CreateService(SCM, m_servicename, m_displayname, APIWrapper.SERVICE_ACCESS.SERVICE_ALL_ACCESS, SERVICE_WIN32_OWN_PROCESS, (int)m_startMode, SERVICE_ERROR_NORMAL, imagePath, null, 0, dependencies, m_userName, m_password);

                    if (service != IntPtr.Zero)
                    {
                        result = true;
                        APIWrapper.CloseServiceHandle(service);
                        if (log.IsInfoEnabled) log.InfoFormat("service created successfully, ServiceName:={0}", m_servicename);

                        if (!string.IsNullOrEmpty(m_userName))
                        {
                            LsaWrapper lsaWrapper = new LsaWrapper();
                            lsaWrapper.SetRight(m_userName, "SeServiceLogonRight");
                        }

                    }
                    else
                    {
                        if (log.IsErrorEnabled) log.ErrorFormat("error creating service, ServiceName:={0}, LastError:={1}", m_servicename, m_lastErrorCode = Marshal.GetLastWin32Error());
                    }

                    APIWrapper.CloseServiceHandle(SCM);
                }
                else
                {
                    log.ErrorFormat("error opening service control manager, LastError:={0}", m_lastErrorCode = Marshal.GetLastWin32Error());
                }

            }
            catch (Exception ex)
            {
                result = false;
                if (SCM != IntPtr.Zero)
                    APIWrapper.CloseServiceHandle(SCM);
                log.Error("error installing service, ServiceName:=" + m_servicename, ex);
            }
            if (log.IsDebugEnabled) log.DebugFormat("ServiceInstaller::Install() end");
            return result;

        }

        public string ServiceName
        {
            get { return m_servicename; }
            set { m_servicename = value; }
        }
        /// <summary>
        /// Opens the manager with delete rights and the service with SERVICE_DELETE only, then
        /// marks the service for deletion. A nonzero result from DeleteService counts as success.
        /// Like Install, it logs failures and swallows exceptions, returning false instead of
        /// throwing.
        /// </summary>
        public bool UnInstall()
        {
            bool result = false;
            if (log.IsDebugEnabled) log.DebugFormat("ServiceInstaller::UnInstall() begin");

            try
            {
                IntPtr SCM = APIWrapper.OpenSCManager(m_machineName, null, APIWrapper.SC_MANAGER_ACCESS.DELETE);
                if (SCM != IntPtr.Zero)
                {
                    IntPtr service = APIWrapper.OpenService(SCM, m_servicename, SERVICE_DELETE);
                    if (service != IntPtr.Zero)
                    {
                        if (APIWrapper.DeleteService(service) != 0)
                        {
                            result = true;
                            log.InfoFormat("delete of service successful, ServiceName:={0}", m_servicename);
                        }
                        else
                            log.ErrorFormat("delete of service failed, ServiceName:={0}, LastError:={1}", m_servicename, m_lastErrorCode = Marshal.GetLastWin32Error());

                        APIWrapper.CloseServiceHandle(service);
                    }
                    else
                    {
                        if (log.IsErrorEnabled) log.ErrorFormat("error opening service, ServiceName :={0}, LastError:={1}", m_servicename, m_lastErrorCode = Marshal.GetLastWin32Error());
                    }
                    APIWrapper.CloseServiceHandle(SCM);
                }
                else
                {
                    if (log.IsErrorEnabled) log.ErrorFormat("error opening service control manager, LastError:={0}", m_lastErrorCode = Marshal.GetLastWin32Error());
                }
            }
            catch (Exception)
            {

            }
            if (log.IsDebugEnabled) log.DebugFormat("ServiceInstaller::UnInstall() end");
            return result;
        }

        #endregion
    }

    /// <summary>
    /// ChangeRecoveryOption casts these values to int and writes them as the action type in each
    /// type and delay pair.
    /// </summary>
    public enum RecoverAction
    {
        None = 0,
        Restart = 1,
        Reboot = 2,
        RunCommand = 3
    }
}
