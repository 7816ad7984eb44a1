/*
 * Sends JSON HTTP requests to the device backend with a bearer token. Each public command calls
 * the private Send, which signs a JWT with HMAC-SHA512, takes the HTTP method from the
 * eMethodeType name and writes a body only for POST. It returns the response body as text. Any
 * failure in building or sending the request is thrown on to the caller.
 */
using System;
using System.Net;
using System.Configuration;
using System.IO;

using JWT;

using StbVerwaltung.Message;

namespace StbVerwaltung.Network
{
    internal class HttpRequest
    {
        #region private methods

        /// <summary>
        /// Returns the whole response body as a string. PostCommand and DeleteCommand discard it.
        /// </summary>
        private string Send(string urlPath, Logger.eMethodeType eMethode, string json)
        {
            // The claims are fixed, so every call encodes a token with identical content.
            var objJSW = new { kid = "CLSA", pdd = 1492080066, exd = 1523615875, cus = "CUSTOMER_ID", rol = "EMT01", job = "JOB_ID" };

            string key = "YOUR_JWT_SECRET";

            // The token is encoded with HMAC-SHA512 and the Json.NET serializer and is signed with
            // key.
            string token = new JwtEncoder(new JWT.Algorithms.HMACSHA512Algorithm(), new JWT.Serializers.JsonNetSerializer(), new JwtBase64UrlEncoder()).Encode(objJSW, key);

            // A missing connectionTimeout setting converts to 0, which falls back to 10000 ms. A
            // non-numeric value throws before the try block.
            int iHttpWebReqTimeOut = Convert.ToInt32(ConfigurationManager.AppSettings["connectionTimeout"]);
            if (iHttpWebReqTimeOut == 0)
            {
                iHttpWebReqTimeOut = 10000;
            }
            string webResponce = "";

            // HttpWebRequest 
            try
            {
                var objRequest = (HttpWebRequest)WebRequest.Create(urlPath);
                objRequest.ContentType = "application/json; charset=UTF-8";
                objRequest.Accept = "application/json";
                // The enum name becomes the verb: GET, POST, DELETE or PUT.
                objRequest.Method = eMethode.ToString();
                // The configured timeout is set only for non-POST requests. POST keeps the
                // HttpWebRequest default timeout.
                if (objRequest.Method != "POST")
                {
                    objRequest.Timeout = iHttpWebReqTimeOut;
                }
                objRequest.Headers.Add("Authorization", "Bearer " + token);

                // Only POST writes json as the body. Any json passed with another method is
                // ignored.
                if (objRequest.Method == "POST")
                {
                    using (var streamWriter = new StreamWriter(objRequest.GetRequestStream()))
                    {
                        streamWriter.Write(json);
                        streamWriter.Flush();
                        streamWriter.Close();
                    }
                }

                // GetResponse throws a WebException for error status codes, so these never reach
                // the return value.
                var objResponse = (HttpWebResponse)objRequest.GetResponse();
                using (var sr = new StreamReader(objResponse.GetResponseStream()))
                {

                    webResponce = sr.ReadToEnd();

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return webResponce;
        }


        #endregion

        #region public
        /// <summary>
        /// Sends json as a POST body and discards the response text.
        /// </summary>
        public void PostCommand(string urlPath, string json)
        {
            try
            {
                Send(urlPath, Logger.eMethodeType.POST, json);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the body of a GET response.
        /// </summary>
        public string GetCommand(string urlPath)
        {
            string result = "";

            try
            {
                result = Send(urlPath, Logger.eMethodeType.GET, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Sends a DELETE without a body.
        /// </summary>
        public void DeleteCommand(string urlPath)
        {
            try
            {
                Send(urlPath, Logger.eMethodeType.DELETE, null);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
