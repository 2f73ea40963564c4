using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Net;
using System.Net.Security;
using System.Web;

namespace Belveza.Net.WebClient
{
    public class CookieAwareWebClient : System.Net.WebClient
    {
        private CookieContainer m_container = new CookieContainer();

        public CookieAwareWebClient(CookieContainer cookieContainer)
        {
            m_container = cookieContainer;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            var httpWebRequest = request as HttpWebRequest;
            if (httpWebRequest != null)
            {
                if (UseCookies)
                    httpWebRequest.CookieContainer = m_container;
                if (Timeout.HasValue)
                    httpWebRequest.ReadWriteTimeout = Timeout.Value;
                if (DisableCertCheck)
                    httpWebRequest.ServerCertificateValidationCallback =
                        delegate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
                        {
                            return true;
                        };
            }
            return request;
        }

        public CookieContainer Cookies
        {
            get
            {
                return m_container;
            }
            set
            {
                m_container = value;
            }
        }

        public bool UseCookies { get; set; }
        public int? Timeout { get; set; }
        public bool DisableCertCheck { get; set; }
    }


    public class FormEncoded
    {
        private string m_url = null;

        public FormEncoded(IDictionary<string, string> dic)
        {
            var parts = new List<string>();
            foreach (KeyValuePair<string, string> kvp in dic)
            {
                parts.Add(kvp.Key + "=" + HttpUtility.UrlEncode(kvp.Value));
            }
            m_url = String.Join("&", parts.ToArray());
        }

        public string Url
        {
            get
            {
                return m_url;
            }
        }

        public byte[] GetBytes()
        {
            return Encoding.UTF8.GetBytes(Url);
        }
    }

}
