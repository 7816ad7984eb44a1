/*
 * Instance checks the licence file once, verifies its RSA signature against the built-in public
 * key and exposes the result as LicenseValid and AllowedDevices. Every failure on the way ends in
 * the catch, which leaves the licence invalid with 0 devices: a missing file, bad XML, a missing
 * element or bad base64.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using StbVerwaltung.Message;

namespace StbVerwaltung.NamespaceLicense
{
    /// <summary>
    /// Prüft einmal die Lizenzdatei License.xml im Anwendungsordner. Gültig ist sie nur, wenn ihr
    /// key die RSA-Signatur (SHA256) ihres Inhalts unter dem öffentlichen Schlüssel des
    /// Lizenzgebers ist. Der private Schlüssel gehört nicht zum Projekt.
    /// </summary>
    public class LicenseHelper
    {
        private const string LicenseFile = "License.xml";
        private const string PublicKey = "<RSAKeyValue><Modulus>wNvKJuLQ5TfGdVqdJ1JUmnWQilBQkMXXGZ0bxnSb4zCHffQwXltqIQbYQnclJCI+44NPAsny7N0aUSybUcMDQgy61nfZiW8dZHAHKbk/MQKrAEl5aMxfGwjWK2H/zkZ1TixDxi4GTlxu/OGZBQY/d5WitGt8n0aZBPI4Z4BUG9UDLQuF6qMHPZHTzQJXD+ZoLWOZt0/ip2bVZmaxkN4hxFc4JLog0bNm5yfFO/50qu1DLh7ht7W/o9x3n+1WJM8oJ0NJpN1EOJPKzm1v6y6Q0mTnjpqtyyQJTQcYDefIXp+CKITBF+SkIQkJsDWwyMVd8jWL2IPxsK5eK86XdsM+XQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>
        /// Created on the first read of Instance from License.xml in the application base
        /// directory, then kept for the rest of the process.
        /// </summary>
        private static LicenseHelper instance;

        public static LicenseHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LicenseHelper(AppDomain.CurrentDomain.BaseDirectory + LicenseFile);
                }
                return instance;
            }
        }

        public bool LicenseValid { get; private set; }

        public int AllowedDevices { get; private set; }

        /// <summary>
        /// Internal so that tests can check a file at another path without going through Instance.
        /// </summary>
        internal LicenseHelper(string path)
        {
            try
            {
                License license;
                // FileMode.Open throws when the file is missing, and the catch turns that into an
                // invalid licence.
                using (Stream reader = new FileStream(path, FileMode.Open))
                {
                    license = (License)new XmlSerializer(typeof(License)).Deserialize(reader);
                }
                // Signiert sind alle Felder außer dem key selbst
                string content = license.header + "|" + license.customer.customerID + "|" + license.customer.customerName + "|" +
                    license.customer.customerAddress + "|" + license.program.programName + "|" + license.program.programGUID + "|" +
                    license.program.allowedDeviceCount;
                // The fields are joined with | in this fixed order, and the signature is checked
                // against exactly this string, so reordering or adding a field makes existing keys
                // fail to verify.
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(PublicKey);
                    // The key is the base64 of the signature; a key that does not decode throws
                    // FormatException and ends in the catch.
                    LicenseValid = rsa.VerifyData(Encoding.UTF8.GetBytes(content), "SHA256", Convert.FromBase64String(license.key));
                }
                // The device count from the file is used only when the signature verified.
                AllowedDevices = LicenseValid ? (int)license.program.allowedDeviceCount : 0;
            }
            catch (Exception ex)
            {
                Logger.LogMessage("Lizenz ungültig: " + ex.Message, Logger.eLoggingType.ERROR);
                LicenseValid = false;
                AllowedDevices = 0;
            }
        }
    }
}
