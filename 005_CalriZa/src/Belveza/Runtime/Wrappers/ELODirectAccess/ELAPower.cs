using System;
using System.Text;
using System.Net;
using System.IO;
using System.Collections.Specialized;
using System.Xml;
using System.Collections;
using System.Security.Cryptography;

namespace Belveza.Runtime.Wrappers.ELODirectAccess
{
    /// <summary>
    /// Wrapper class for HTTP matrix
    /// </summary>
    public class HttpMatrix
    {
        #region members
        private string m_cookie = "";
        private string m_responseText = "";
        private string m_responseURL = "";
        #endregion

        #region properties
        /// <summary>
        /// Gets or sets the cookie
        /// </summary>
        public string Cookie
        {
            get { return m_cookie; }
            set { m_cookie = value; }
        }

        /// <summary>
        /// Gets or sets the response text
        /// </summary>
        public string ResponseText
        {
            get { return m_responseText; }
            set { m_responseText = value; }
        }

        /// <summary>
        /// Gets or sets the response URL
        /// </summary>
        public string ResponseURL
        {
            get { return m_responseURL; }
            set { m_responseURL = value; }
        }
        #endregion

    }

    /// <summary>
    /// Helper class for HTTP commands
    /// </summary>
    public class HttpHelper
    {
        #region methods
        /// <summary>
        /// Performs an HTTP command end returns an HTTP matrix
        /// </summary>
        /// <param name="url">the url to call</param>
        /// <param name="method">the HTTP method (GET or POST)</param>
        /// <param name="parameters">a name value collection of parameters</param>
        /// <param name="reqMatrix">an HTTP matrix to pass back from an existing call</param>
        /// <returns>the new HTTP matrix contained results for the call</returns>
        public static HttpMatrix SendHttpCommand(string url, string method, NameValueCollection parameters, HttpMatrix reqMatrix)
        {
            return SendHttpCommand(url, method, parameters, reqMatrix, null);
        }

        /// <summary>
        /// Performs an HTTP command end returns an HTTP matrix
        /// </summary>
        /// <param name="url">the url to call</param>
        /// <param name="method">the HTTP method (GET or POST)</param>
        /// <param name="parameters">a name value collection of parameters</param>
        /// <param name="reqMatrix">an HTTP matrix to pass back from an existing call</param>
        /// <param name="uploadStream">a stream containing upload content</param>
        /// <returns>the new HTTP matrix contained results for the call</returns>
        public static HttpMatrix SendHttpCommand(string url, string method, NameValueCollection parameters, HttpMatrix reqMatrix, Stream uploadStream)
        {
            HttpMatrix result = new HttpMatrix();
            UriBuilder ub = new UriBuilder(url);
            string pStr = "";
            string[] paramArr = new string[(parameters == null ? 0 : parameters.Count)];
            string concatStr = "";
            Stream reqStream;

            // Concat parameter string
            if (parameters != null)
            {
                System.Collections.IEnumerator eTor = parameters.AllKeys.GetEnumerator();
                int parCount = 0;
                while (eTor.MoveNext())
                {
                    string pKey = (string)eTor.Current;
                    string pValue = parameters[pKey];
                    paramArr[parCount++] = String.Format("{0}={1}", Uri.EscapeDataString(pKey ?? ""), Uri.EscapeDataString(pValue ?? ""));
                }
            }
            pStr = String.Join("&", paramArr);

            // Create webrequest with new URI from uribuilder
            if (String.Compare(method, "GET") == 0 && pStr != "")
                ub.Query = pStr;
            HttpWebRequest req = (HttpWebRequest) WebRequest.Create(ub.Uri);

            req.AllowAutoRedirect = true;
            // Set method
            req.Method = method;
            req.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.NoCacheNoStore);

            // Set cookie information
            req.Headers.Clear();
            if (reqMatrix != null)
            {
                if (reqMatrix.Cookie != "")
                    req.Headers.Add("Cookie", reqMatrix.Cookie);
            }

            // Write the post data
            if (String.Compare(method, "POST") == 0)
            {
                if (uploadStream == null)
                {
                    req.ContentType = "application/x-www-form-urlencoded";
                    byte[] bparams = Encoding.Default.GetBytes(pStr);
                    req.ContentLength = bparams.Length;
                    reqStream = req.GetRequestStream();
                    reqStream.Write(bparams, 0, bparams.Length);
                }
                else
                {
                    req.ContentType = "application/octetstream";
                    reqStream = req.GetRequestStream();
                    byte[] bstream = new byte[1024];
                    while (true)
                    {
                        int bytesRead = uploadStream.Read(bstream, 0, bstream.Length);
                        if (bytesRead == 0) break;
                        reqStream.Write(bstream, 0, bytesRead);
                    }
                }
                reqStream.Close();
            }

            // Send request and get response
            HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
            try
            {
            result.ResponseURL = resp.ResponseUri.ToString();

            // Fill header information
            foreach (string s in resp.Headers.Keys)
            {
                switch (s.ToLower())
                {
                    case "set-cookie":
                        result.Cookie = resp.Headers[s];
                        break;
                }
            }

            // Get response string
            Stream respStream = resp.GetResponseStream();
            MemoryStream ms = new MemoryStream();
            while (true)
            {
                byte[] buf = new byte[255];
                int bytesRead = respStream.Read(buf, 0, buf.Length);
                if (bytesRead == 0) break;
                ms.Write(buf, 0, bytesRead);
            }
            respStream.Close();

            result.ResponseText = (String.IsNullOrEmpty(resp.CharacterSet) ? Encoding.Default : Encoding.GetEncoding(resp.CharacterSet)).GetString(ms.ToArray());
            }
            finally
            {
                resp.Close();
            }

            return result;
        }
        #endregion
    }

    /// <summary>
    /// Wrapper class for ELO AccessManager ticket information
    /// </summary>
    public class ELOTicketInfo
    {
        #region members
        private string m_machineName = "";
        private int m_validTime = 0;
        private string m_userID = "";
        #endregion

        #region mehtods
        public override string ToString()
        {
            return String.Format("MachineName: {0}, UserID: {1}, ValidTime: {2}", m_machineName, m_userID, m_validTime);
        }
        #endregion

        #region auto properties
        /// <summary>
        /// Gets or sets the machine name
        /// </summary>
        public string MachineName
        {
            get { return m_machineName; }
            set { m_machineName = value; }
        }

        /// <summary>
        /// Gets or sets the user id
        /// </summary>
        public string UserID
        {
            get { return m_userID; }
            set { m_userID = value; }
        }

        /// <summary>
        /// Gets or sets the valid time
        /// </summary>
        public int ValidTime
        {
            get { return m_validTime; }
            set { m_validTime = value; }
        }
        #endregion
    }

    /// <summary>
    /// Wrapper class for ELO AccessManager connections
    /// </summary>
    public class ELOAMConnection
    {
        #region members
        private string m_amUrl = "";
        private string m_challenge = "";
        private int m_ticketDuration = 0;
        private string m_ticketNumber = "";
        private string m_userName = "";
        #endregion

        #region construction & destruction
        /// <summary>
        /// Initializes a new instance of the ELOAMConnection
        /// </summary>
        /// <param name="amUrl">the access manager URL</param>
        public ELOAMConnection(string amUrl) : this(amUrl, "") { }

        /// <summary>
        /// Initializes a new instance of the ELOAMConnection
        /// </summary>
        /// <param name="amUrl">the access manager URL</param>
        /// <param name="ticketNumber">the ELO AccesManager ticket number</param>
        public ELOAMConnection(string amUrl, string ticketNumber)
        {
            m_amUrl = amUrl;
            m_ticketNumber = ticketNumber;
        }
        #endregion

        #region methods
        string encPwd6086(string pwdin, bool isMd5)
        {
            string md5c = md5(m_challenge + "ELOenterprise");

            string pwd = "";

            return pwd;
        } // encPwd6086()

        string md5(string strin)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            // Get Byte(not String) = Be careful for Uni code (or out)
            byte[] str = Encoding.Default.GetBytes(strin);
            byte[] strmd5 = md5.ComputeHash(str);

            return BitConverter.ToString(strmd5).Replace("-", "").ToUpper();
        } // md5()

        long toUnixDate(DateTime dat)
        {
            return Convert.ToInt64((dat - new DateTime(1970, 1, 1)).TotalSeconds);
        }
        #endregion

        #region public methods
        /// <summary>
        /// Performs an access manager command to get the server's serial number
        /// </summary>
        /// <returns>the serial number as a string</returns>
        public string GetSerialNumber()
        {
            NameValueCollection nvc = new NameValueCollection();
            string result = "";

            nvc.Add("cmd", "serno");
            HttpMatrix hm = HttpHelper.SendHttpCommand(m_amUrl, "GET", nvc, null);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(hm.ResponseText);

            XmlNode rootNode = doc.SelectSingleNode("sernoinfo");
            if (rootNode != null)
            {
                result = rootNode.InnerText;
            }

            return result;
        }

        /// <summary>
        /// Performs an access manager command to get the server version
        /// </summary>
        /// <returns>the version as a string</returns>
        public string GetServerVersion()
        {
            NameValueCollection nvc = new NameValueCollection();
            string result = "";

            nvc.Add("cmd", "version");
            HttpMatrix hm = HttpHelper.SendHttpCommand(m_amUrl, "GET", nvc, null);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(hm.ResponseText);

            XmlNode rootNode = doc.SelectSingleNode("versioninfo/version");
            if (rootNode != null)
            {
                string[] versTmp = new string[3];
                foreach (XmlAttribute attrib in rootNode.Attributes)
                {
                    switch (attrib.LocalName)
                    {
                        case "major":
                            versTmp[0] = attrib.InnerText;
                            break;
                        case "minor":
                            versTmp[1] = attrib.InnerText;
                            break;
                        case "build":
                            versTmp[2] = attrib.InnerText;
                            break;
                    }
                }
                result = String.Join(".", versTmp);
            }
            return result;
        }

        /// <summary>
        /// Gets active ticket information
        /// </summary>
        /// <returns>an array of ticket information</returns>
        public ELOTicketInfo[] GetTicketInfo()
        {
            NameValueCollection nvc = new NameValueCollection();
            ArrayList ticketInfoArr = new ArrayList();

            nvc.Add("cmd", "ticlist");
            nvc.Add("ticket", m_ticketNumber);
            HttpMatrix hm = HttpHelper.SendHttpCommand(m_amUrl, "GET", nvc, null);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(hm.ResponseText);

            XmlNode ticketList = doc.SelectSingleNode("ticketlist");
            if (ticketList != null)
            {
                // Parse tickets
                foreach (XmlNode ticket in ticketList.ChildNodes)
                {
                    ELOTicketInfo ti = new ELOTicketInfo();
                    foreach (XmlAttribute attrib in ticket.Attributes)
                    {
                        string attrName = attrib.LocalName;
                        string attrVal = attrib.InnerText;
                        switch (attrName)
                        {
                            case "user":
                                ti.UserID = attrVal;
                                break;
                            case "machine":
                                ti.MachineName = attrVal;
                                break;
                            case "valid":
                                ti.ValidTime = Convert.ToInt32(attrVal);
                                break;
                        }
                    }
                    ticketInfoArr.Add(ti);
                }
            }

            return (ELOTicketInfo[])ticketInfoArr.ToArray(typeof(ELOTicketInfo));
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Gets the challenge number
        /// </summary>
        /// <returns>the challenge number</returns>
        protected string GetChallengeNumber()
        {
            NameValueCollection nvc = new NameValueCollection();
            string result = "";

            nvc.Add("cmd", "cha");
            HttpMatrix hm = HttpHelper.SendHttpCommand(m_amUrl, "GET", nvc, null);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(hm.ResponseText);

            XmlNode rootNode = doc.SelectSingleNode("challenge");
            if (rootNode != null)
            {
                result = rootNode.InnerText;
                m_challenge = result;
            }

            return result;
        }

        /// <summary>
        /// Logs in to the ELO AccessManager service
        /// </summary>
        /// <param name="userName">the user name</param>
        /// <param name="password">the password (clear text string)</param>
        public void Login(string userName, string password)
        {
            Login(userName, password, false);
        }

        /// <summary>
        /// Logs in to the ELO AccessManager service
        /// </summary>
        /// <param name="userName">the user name</param>
        /// <param name="password">the encrypted password (hash)</param>
        /// <param name="ismd5pwd">true to use a md5 password (ELO Password Tool) - false to use a clear text password</param>
        public void Login(string userName, string password, bool ismd5pwd)
        {
            NameValueCollection nvc = new NameValueCollection();

            if (GetChallengeNumber() != "")
            {
                string pwdtmp = md5((ismd5pwd ? password.ToUpper() : md5(password)) + m_challenge);

                nvc.Add("cmd", "log");
                nvc.Add("user", userName);
                nvc.Add("pwd", pwdtmp);
                nvc.Add("mac", Environment.MachineName);

                HttpMatrix hm = HttpHelper.SendHttpCommand(m_amUrl, "GET", nvc, null);

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(hm.ResponseText);

                XmlNode rootNode = doc.SelectSingleNode("login");
                if (rootNode != null)
                {
                    XmlNode ticketNode = rootNode.SelectSingleNode("ticket");
                    if(rootNode.SelectSingleNode("errorinfo") != null)
                    {
                        switch (rootNode.SelectSingleNode("errorinfo").InnerText)
                        {
                            case "pwd":
                                throw new Exception(String.Format("Password for user '{0}' is incorrect", userName));
                        }
                    }

                    if (ticketNode == null)
                        throw new Exception(String.Format("Login for user '{0}' failed", userName));
                    m_ticketNumber = ticketNode.InnerText;
                    m_ticketDuration = Convert.ToInt32(ticketNode.Attributes["dur"].InnerText);
                    m_userName = userName;
                }
            }
            else
            {
                throw new Exception("No AccessManager challenge available.");
            }
        }

        /// <summary>
        /// Logs out an user from the ELO Access Manager service
        /// </summary>
        /// <returns>true</returns>
        public bool Logout()
        {
            bool result = false;
            NameValueCollection nvc = new NameValueCollection();
            if (m_ticketNumber != "")
            {
                nvc.Add("cmd", "kill");
                nvc.Add("ticket", m_ticketNumber);
                HttpMatrix hm = HttpHelper.SendHttpCommand(m_amUrl, "GET", nvc, null);

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(hm.ResponseText);

                XmlNode rootNode = doc.SelectSingleNode("result");
                if (rootNode != null && rootNode.InnerText == "ok")
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Sends a file to ELO
        /// </summary>
        /// <param name="fileName">the file name of the file to send</param>
        /// <param name="folder">the ELO folder to create - in the form of /object1/objectx</param>
        public void SendFile(string fileName, string folder)
        {
            SendFile(fileName, folder, Path.GetFileName(fileName));
        }

        /// <summary>
        /// Sends a file to ELO
        /// </summary>
        /// <param name="fileName">the file name of the file to send</param>
        /// <param name="folder">the ELO folder to create - in the form of /object1/objectx</param>
        /// <param name="altFileName">an alternate name to the file name</param>
        public void SendFile(string fileName, string folder, string altFileName)
        {
            FileInfo fi = new FileInfo(fileName);
            long utFileChange = toUnixDate(fi.LastWriteTime);
            string[] fParts = folder.Split(new char[] { '/' });

            if (m_ticketNumber != String.Empty)
            {
                NameValueCollection nvc = new NameValueCollection();
                nvc.Add("cmd", "writefile");
                nvc.Add("time", utFileChange.ToString()); // time of the file
                nvc.Add("file", altFileName); // name of the file
                if (fParts.Length > 1 && fParts[1] == "postbox")
                {
                    nvc.Add("userid", "1");
                    nvc.Add("esw", "0");
                    nvc.Add("type", fParts[1]);
                }
                else
                {
                    nvc.Add("replace", "true");
                    nvc.Add("dir", folder);
                }
                nvc.Add("ticket", m_ticketNumber);

                string[] parNameValueArr = new string[nvc.Keys.Count];
                for (int i = 0; i < nvc.Keys.Count; i++)
                    parNameValueArr[i] = Uri.EscapeDataString(nvc.Keys[i]) + "=" + Uri.EscapeDataString(nvc[nvc.Keys[i]] ?? "");

                Uri u = new Uri(m_amUrl + "?" + String.Join("&", parNameValueArr));
                Stream fs = File.OpenRead(fileName);
                HttpMatrix hm;
                try
                {
                    hm = HttpHelper.SendHttpCommand(u.AbsoluteUri, "POST", null, null, fs);
                }
                finally
                {
                    fs.Close();
                }

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(hm.ResponseText);

                XmlNode statusNode = doc.SelectSingleNode("result");
                if (statusNode == null || statusNode.InnerText != "ok")
                {
                    XmlNode messageNode = doc.SelectSingleNode("server_error/message");
                    if (messageNode != null)
                    {
                        throw new Exception(messageNode.InnerText);
                    }
                    throw new Exception("File upload failed.");
                }
            }
            else
            {
                throw new Exception("No AccessManager ticket available.");
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// Gets the AM url
        /// </summary>
        public string AMUrl
        {
            get { return m_amUrl; }
        }

        /// <summary>
        /// Gets the ticket number
        /// </summary>
        public string TicketNumber
        {
            get { return m_ticketNumber; }
        }

        /// <summary>
        /// Gets the user name
        /// </summary>
        public string UserName
        {
            get { return m_userName; }
        }
        #endregion
    }
}
