/*
 * Sends one HTTP request with a bearer token and returns the reply body as text. Send first
 * serializes a fixed claim object into a JWT signed with HMAC-SHA512. It then sets up an
 * HttpWebRequest for JSON, writes a body only for POST, and reads the whole response. Any
 * exception raised while the request is made gives null. For GET or POST it also shows a message
 * box whose text and title come from application resources, chosen by whether the URL targets the
 * notifier endpoint.
 */
using System;
using System.IO;
using System.Net;
using System.Windows;
using JWT;

namespace StbServiceTool
{
    class HttpRequest
    {
        /// <summary>
        /// Returns the response body. On failure the result is null; a failed GET or POST shows a
        /// message box first.
        /// </summary>
        public string Send(string url, string method, string json)
        {
            string responseString = "";

            // The JsonNetSerializer turns these property names into the token's claim names. All
            // values are fixed and no per-call value is added, so every call signs the same
            // payload.
            var stbvrw = new
            {
                appliName = "CLSA",
                iat = 1492080066,
                nbf = 1523615875,
                sub = "ETHE0563539421",
                iss = "EMT01",
                permissions = "ENGIEER"
            };

            string secret = "<jwt-secret>";

            // The token is built before the try block, so an exception while encoding goes to the
            // caller instead of turning into a null result.
            string token = new JwtEncoder(new JWT.Algorithms.HMACSHA512Algorithm(), new JWT.Serializers.JsonNetSerializer(), new JwtBase64UrlEncoder()).Encode(stbvrw, secret);
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.ContentType = "application/json; charset=UTF-8";
                httpWebRequest.Accept = "application/json";
                httpWebRequest.Method = method;
                // Timeout is in milliseconds, so 20000 gives the request 20 seconds to get a
                // response.
                httpWebRequest.Timeout = 20000;
                httpWebRequest.Headers.Add("Authorization", "Bearer " + token);

                // Only POST writes json to the request stream. For GET or any other method the
                // json argument is ignored and no body is sent.
                if (httpWebRequest.Method == "POST")
                {
                    using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                    {
                        streamWriter.Write(json);
                        streamWriter.Flush();
                        streamWriter.Close();
                    }
                }

                // GetResponse throws a WebException for error status codes such as 404 or 500.
                // Those cases end in the catch block too, so an error body is never returned.
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    responseString = streamReader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                // Every failed request returns null, so it is not taken for an empty reply. A
                // failing notifier request gets its own message.
                responseString = null;
                // This is a substring test anywhere in the URL. Notifier failures use the
                // exclamation icon for GET and the asterisk icon for POST, while other endpoints
                // use the hand icon for both.
                if (url.IndexOf(@"/obelisk/control/notifier") != -1)
                {
                    if (method == "GET")
                    {
                        MessageBox.Show(Application.Current.Resources["Httprequest-NOTIFIER_GET"].ToString(), Application.Current.Resources["Httprequest-CONNECTION"].ToString(),
                            MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    else if (method == "POST")
                    {
                        MessageBox.Show(Application.Current.Resources["Httprequest-NOTIFIER_POST"].ToString(), Application.Current.Resources["Httprequest-NOTIFIER_CONFIG"].ToString(),
                            MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
                else
                {
                    if (method == "GET")
                    {
                        MessageBox.Show(Application.Current.Resources["Httprequest-NO_CONNECTION_GET"].ToString(),
                            Application.Current.Resources["Httprequest-NO_CONNECTION"].ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
                        responseString = null;
                    }
                    else if (method == "POST")
                    {
                        MessageBox.Show(Application.Current.Resources["Httprequest-NO_CONNECTION_POST"].ToString(), Application.Current.Resources["Httprequest-NO_CONNECTION"].ToString()
                            , MessageBoxButton.OK, MessageBoxImage.Hand);
                        responseString = null;
                    }
                }
            }
            return responseString;
        }
    }
}
