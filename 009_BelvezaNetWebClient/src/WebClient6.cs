using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Net;
using System.Web;
using System.Net.Security;
using System.IO;
using System.Collections.Specialized;

namespace Belveza.Net.WebClient
{
    public class WebClient6 : IDisposable
    {
        #region Members

        private Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
        private Dictionary<string, string> _queryString = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
        private bool m_disableCertCheck = false;
        private bool m_useDefaultCredentials = false;
        private ICredentials m_credentials = null;
        private bool m_preAuthenticate = false;
        private CookieContainer m_cookieContainer = new CookieContainer();
        private bool m_useCookies = false;
        private int? m_timeout = null;
        private NameValueCollection m_values = new NameValueCollection();

        #endregion Members

        public WebClient6(IDictionary<string, string> headers = null, IDictionary<string, string> queryString = null, IDictionary<string, string> cookies = null)
        {
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> kvp in headers)
                {
                    _headers[kvp.Key] = kvp.Value;
                }
            }
            if (queryString != null)
            {
                foreach (KeyValuePair<string, string> kvp in queryString)
                {
                    _queryString[kvp.Key] = kvp.Value;
                }
            }
            if (cookies != null)
            {
                foreach (KeyValuePair<string, string> kvp in cookies)
                {
                    m_cookieContainer.Add(new Cookie(kvp.Key, kvp.Value));
                }
                m_useCookies = true;
            }
            _webClient = new CookieAwareWebClient(m_cookieContainer);
        }

        #region Properties
        public string BuildUrl(string url, string subPath = null)
        {
            return UrlBuilder.BuildUrl(url, subPath, _queryString);
        }
        #endregion Properties

        #region IDisposable Members

        public void Dispose()
        {
            if (_webClient != null)
            {
                _webClient.Dispose();
                _webClient = null;
            }
        }
        #endregion IDisposable Members

        public System.Net.ICredentials Credentials
        {
            get
            {
                return m_credentials;
            }
            set
            {
                m_credentials = value;
            }
        }

        public System.Net.CookieContainer CookieContainer
        {
            get
            {
                return m_cookieContainer;
            }
            set
            {
                m_cookieContainer = value;
                if (_webClient != null)
                    _webClient.Cookies = value;
            }
        }

        public bool DisableCertCheck
        {
            get
            {
                return m_disableCertCheck;
            }
            set
            {
                m_disableCertCheck = value;
                // Certificate checking is switched per request made by this client
                if (_webClient != null)
                    _webClient.DisableCertCheck = value;
            }
        }

        private static bool AcceptAnyCertificate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            return true;
        }

        public bool PreAuthenticate
        {
            get
            {
                return m_preAuthenticate;
            }
            set
            {
                m_preAuthenticate = value;
            }
        }

        public int? Timeout
        {
            get
            {
                return m_timeout;
            }
            set
            {
                m_timeout = value;
            }
        }
        public bool UseCookies
        {
            get
            {
                return m_useCookies;
            }
            set
            {
                m_useCookies = value;
            }
        }
        public bool UseDefaultCredentials
        {
            get
            {
                return m_useDefaultCredentials;
            }
            set
            {
                m_useDefaultCredentials = value;
            }
        }

        public NameValueCollection Values
        {
            get
            {
                return m_values;
            }
            set
            {
                m_values = value;
            }
        }

        // certificate check, cookies, timeout and headers of this client on a request made directly
        private void ApplySettings(HttpWebRequest request)
        {
            if (m_disableCertCheck)
                request.ServerCertificateValidationCallback = AcceptAnyCertificate;
            if (UseCookies)
                request.CookieContainer = m_cookieContainer;
            if (Timeout.HasValue)
                request.ReadWriteTimeout = Timeout.Value;
            foreach (var kvp in _headers)
            {
                request.Headers.Add(kvp.Key, kvp.Value);
            }
        }

        public byte[] DownloadData(string url)
        {
            byte[] ret = null;
            _webClient.UseDefaultCredentials = UseDefaultCredentials;
            _webClient.Credentials = Credentials;
            _webClient.Headers.Clear();
            _webClient.QueryString.Clear();
            _webClient.UseCookies = UseCookies;
            _webClient.Timeout = Timeout;
            foreach (var kvp in _headers)
            {
                _webClient.Headers.Add(kvp.Key, kvp.Value);
            }
            foreach (var kvp in _queryString)
            {
                _webClient.QueryString.Add(kvp.Key, kvp.Value);
            }
            ret = _webClient.DownloadData(url);

            return ret;
        }

        public string DownloadString(string url, string method = null)
        {
            if (!string.IsNullOrEmpty(method))
            {
                var fullUrl = UrlBuilder.BuildUrl(url, null, _queryString);
                HttpWebRequest request = WebRequest.CreateHttp(fullUrl);
                request.Method = method;
                request.UseDefaultCredentials = UseDefaultCredentials;
                request.Credentials = Credentials;
                ApplySettings(request);

                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    using (var stream = response.GetResponseStream())
                    {
                        using (var streamReader = new StreamReader(stream))
                        {
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }

            string ret = null;
            _webClient.UseDefaultCredentials = UseDefaultCredentials;
            _webClient.Credentials = Credentials;
            _webClient.Headers.Clear();
            _webClient.QueryString.Clear();
            _webClient.UseCookies = UseCookies;
            _webClient.Timeout = Timeout;
            foreach (var kvp in _headers)
            {
                _webClient.Headers.Add(kvp.Key, kvp.Value);
            }
            foreach (var kvp in _queryString)
            {
                _webClient.QueryString.Add(kvp.Key, kvp.Value);
            }
            ret = _webClient.DownloadString(url);


            return ret;
        }

        public Dictionary<string, string> Headers
        {
            get
            {
                return _headers;
            }
        }

        public Dictionary<string, string> QueryString
        {
            get
            {
                return _queryString;
            }
        }

        public byte[] UploadFile(string url, string fileName, NameValueCollection nc = null, string contentType = null)
        {
            byte[] response = null;
            _webClient.UseDefaultCredentials = UseDefaultCredentials;
            _webClient.Credentials = Credentials;
            _webClient.Headers.Clear();
            _webClient.QueryString.Clear();
            _webClient.UseCookies = UseCookies;
            _webClient.Timeout = Timeout;
            foreach (var kvp in _headers)
            {
                _webClient.Headers.Add(kvp.Key, kvp.Value);
            }
            foreach (var kvp in _queryString)
            {
                _webClient.QueryString.Add(kvp.Key, kvp.Value);
            }
            if (nc != null)
                _webClient.QueryString.Add(nc);
            if (!string.IsNullOrEmpty(contentType))
                _webClient.Headers[HttpRequestHeader.ContentType] = contentType;

            response = _webClient.UploadFile(url, fileName);

            return response;
        }

        public string UploadFileString(string url, string fileName, NameValueCollection nc = null)
        {
            var data = UploadFile(url, fileName, nc);
            return Encoding.UTF8.GetString(data);
        }

        public byte[] UploadStream(string url, Stream stm = null)
        {
            byte[] result = null;

            var request = (HttpWebRequest)WebRequest.Create(UrlBuilder.BuildUrl(url, null, _queryString));
            HttpWebResponse response = null;
            try
            {
                if (stm != null)
                    request.Method = "POST";
                else
                    request.Method = "POST";
                byte[] block = new byte[16384];
                ApplySettings(request);
                if (WebRequest.DefaultWebProxy != null)
                {
                    request.Proxy = WebRequest.DefaultWebProxy;
                    request.Proxy.Credentials = CredentialCache.DefaultCredentials;
                }
                if (Credentials is NetworkCredential)
                {
                    var credentials = Credentials as NetworkCredential;
                    string authInfo = credentials.UserName + ":" + credentials.Password;
                    byte[] toEncode = Encoding.UTF8.GetBytes(authInfo);
                    authInfo = Convert.ToBase64String(toEncode);
                    authInfo = "Basic " + authInfo;
                    request.Headers.Add("AUTHORIZATION", authInfo);
                }

                if (stm != null)
                {
                    int uploaded = 0;
                    using (var requestStm = request.GetRequestStream())
                    {
                        while (true)
                        {
                            var len = stm.Read(block, 0, block.Length);
                            if (len > 0)
                            {
                                requestStm.Write(block, 0, len);
                                uploaded += len;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }

                response = (HttpWebResponse)request.GetResponse();

                using (var mstm = new MemoryStream())
                {
                    using (var stream = response.GetResponseStream())
                    {
                        stream.CopyTo(mstm);
                    }
                    result = mstm.ToArray();
                }
            }
            finally
            {
                if (response != null)
                    response.Close();
            }
            return result;
        }

        private CookieAwareWebClient _webClient = null;
        public byte[] UploadValues(string url, System.Collections.Specialized.NameValueCollection nc = null, string method = null)
        {
            if (string.IsNullOrEmpty(method)) method = "POST";
            byte[] response = null;
            if (nc == null)
                nc = m_values;
            _webClient.UseDefaultCredentials = UseDefaultCredentials;
            _webClient.Credentials = Credentials;
            _webClient.Headers.Clear();
            _webClient.QueryString.Clear();
            _webClient.UseCookies = UseCookies;
            _webClient.Timeout = Timeout;
            foreach (var kvp in _headers)
            {
                _webClient.Headers.Add(kvp.Key, kvp.Value);
            }
            foreach (var kvp in _queryString)
            {
                _webClient.QueryString.Add(kvp.Key, kvp.Value);
            }
            response = _webClient.UploadValues(url, method, nc);
            return response;
        }

        public string UploadString(string url, string data, string method = null)
        {
            if (string.IsNullOrEmpty(method)) method = "POST";

            _webClient.UseDefaultCredentials = UseDefaultCredentials;
            _webClient.Credentials = Credentials;
            _webClient.Headers.Clear();
            _webClient.QueryString.Clear();
            _webClient.UseCookies = UseCookies;
            _webClient.Timeout = Timeout;
            foreach (var kvp in _headers)
            {
                _webClient.Headers.Add(kvp.Key, kvp.Value);
            }
            foreach (var kvp in _queryString)
            {
                _webClient.QueryString.Add(kvp.Key, kvp.Value);
            }
            return _webClient.UploadString(url, method, data);
        }

        public string UploadValuesString(string url, System.Collections.Specialized.NameValueCollection nc = null, string method = null)
        {
            var data = UploadValues(url, nc, method);
            return Encoding.UTF8.GetString(data);
        }
    }
}
