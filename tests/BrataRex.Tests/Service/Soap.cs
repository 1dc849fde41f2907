/*
 * Builds a SOAP 1.1 envelope for one service method, posts it over HTTP and unwraps the reply for
 * the tests. Call puts the credentials in an AuthenticationHeader and the name/value arguments in
 * the method element. It returns the first element inside Body, or throws SoapFault when Body
 * holds a Fault. Admin and Result sit on top of Call, and the tests mostly go through them. Url
 * and PlantRoot read environment variables and fall back to local defaults, so the tests can run
 * without setup.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace BrataRex.Tests.Service
{
    /// <summary>
    /// Calls the running service (scripts/test.sh starts it) with SOAP 1.1 over HTTP.
    /// </summary>
    public static class Soap
    {
        /// <summary>
        /// Every method, argument and header element is qualified with Ns, and the SOAPAction
        /// header is built from it as well.
        /// </summary>
        public static readonly XNamespace Ns = "http://bratarex/CommunicationServer/";
        static readonly XNamespace Env = "http://schemas.xmlsoap.org/soap/envelope/";

        public static string Url
        {
            get { return Environment.GetEnvironmentVariable("BRATAREX_URL") ?? "http://127.0.0.1:8061/CommunicationServer.asmx"; }
        }

        /// <summary>The sample plant's root as the host sees it.</summary>
        public static string PlantRoot
        {
            // The default relative path is resolved against the process's working directory.
            get { return Path.Combine(Environment.GetEnvironmentVariable("BRATAREX_RUN") ?? "../../../../../.run", "PLANT"); }
        }

        /// <summary>
        /// The method's response element; args are name, value pairs (a value is text, a bool, a
        /// byte array or XML elements). A SOAP fault throws SoapFault with its faultstring.
        /// </summary>
        public static XElement Call(string user, string password, string method, params object[] args)
        {
            XElement call = new XElement(Ns + method);
            // Args are read two at a time as name, value. An odd count leaves the last name
            // without a value, and args[i + 1] then throws IndexOutOfRangeException.
            for (int i = 0; i < args.Length; i += 2)
            {
                object value = args[i + 1];
                // A bool is written in the lowercase xsd:boolean form the service parses.
                if (value is bool) value = (bool)value ? "true" : "false";
                // A byte array would otherwise become its type name as text, so it is sent as
                // base64. XElement arrays such as those from UserInfo are added as child elements
                // unchanged.
                if (value is byte[]) value = Convert.ToBase64String((byte[])value);
                call.Add(new XElement(Ns + (string)args[i], value));
            }
            XDocument envelope = new XDocument(new XElement(Env + "Envelope",
                new XElement(Env + "Header", new XElement(Ns + "AuthenticationHeader",
                    new XElement(Ns + "UserName", user), new XElement(Ns + "Password", password))),
                new XElement(Env + "Body", call)));

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers.Add("SOAPAction", "\"" + Ns + method + "\"");
            // The timeout is 300000 ms, which is five minutes.
            request.Timeout = 300000;
            byte[] body = Encoding.UTF8.GetBytes(envelope.ToString());
            using (Stream s = request.GetRequestStream()) s.Write(body, 0, body.Length);
            string text;
            try
            {
                using (WebResponse response = request.GetResponse())
                using (StreamReader r = new StreamReader(response.GetResponseStream())) text = r.ReadToEnd();
            }
            catch (WebException e)
            {
                // A SOAP fault arrives with an HTTP error status, so GetResponse throws; its body
                // is still read so the Fault can be parsed below. Only failures without any
                // response, such as a refused connection, propagate as WebException.
                if (e.Response == null) throw;
                using (StreamReader r = new StreamReader(e.Response.GetResponseStream())) text = r.ReadToEnd();
            }
            XElement bodyElement = XDocument.Parse(text).Root.Element(Env + "Body");
            XElement fault = bodyElement.Element(Env + "Fault");
            if (fault != null)
                throw new SoapFault((string)fault.Element("faultstring"));
            // First throws InvalidOperationException when Body is empty.
            return bodyElement.Elements().First();
        }

        /// <summary>Call as the sample administrator.</summary>
        public static XElement Admin(string method, params object[] args)
        {
            return Call("admin", "admin", method, args);
        }

        /// <summary>The text of the method's result element.</summary>
        public static string Result(XElement response)
        {
            // This is the text of the response's first child. Several methods return XML as this
            // text, and callers parse it again.
            return (string)response.Elements().First();
        }
    }

    /// <summary>
    /// The tests catch this type and inspect Message, which holds the fault's faultstring.
    /// </summary>
    public class SoapFault : Exception
    {
        public SoapFault(string message) : base(message) { }
    }
}
