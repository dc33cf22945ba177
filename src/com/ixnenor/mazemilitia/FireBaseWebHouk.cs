/*
 * Sends online-status handshakes directly to the Firebase Cloud Messaging HTTP send endpoint, and
 * installs a certificate check that applies to every HTTPS request in the process. Start replaces
 * ServicePointManager's validation callback, so all later HttpWebRequest connections go through
 * MyRemoteCertificateValidationCallback. SendOnlineStatus, Status and sendStatus build the same
 * JSON body: one target token, plus data carrying the local uid as "from" and the handshake. They
 * differ only in how the Authorization and Sender header strings are written and in their log
 * text. Each call blocks its thread until the whole response has been read.
 */
using UnityEngine;
using System;
using System.Text;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using Newtonsoft.Json;

namespace com.ixnenor.mazemilitia
{
    public class FireBaseWebHouk : MonoBehaviour
    {
        public static FireBaseWebHouk Instance;
        /// <summary>
        /// serverKey is sent as "key=" in the Authorization header and senderId as "id=" in the
        /// Sender header.
        /// </summary>
        public string serverKey;
        public string senderId;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        void Start()
        {
            // Requests made before this Start runs use the default validation.
            ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;
        }

        /// <summary>
        /// Rejects a certificate when the host name does not match or no certificate was sent. For
        /// any other error, it rebuilds the chain with online revocation checks whenever a status
        /// other than RevocationStatusUnknown is present, and rejects if that rebuild fails. A
        /// chain whose only problems are unknown revocation statuses is accepted, and so is one
        /// with no errors.
        /// </summary>
        public bool MyRemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate,
          X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            bool isOk = true;
            if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != SslPolicyErrors.None)
            {
                isOk = false;
            }
            // If there are errors in the certificate chain, 
            // look at each error to determine the cause.
            else if (sslPolicyErrors != SslPolicyErrors.None)
            {
                for (int i = 0; i < chain.ChainStatus.Length; i++)
                {
                    if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown)
                    {
                        chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                        chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                        // A timeout of one minute for fetching revocation data during the rebuild.
                        chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                        chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                        bool chainIsValid = chain.Build((X509Certificate2)certificate);
                        if (!chainIsValid)
                        {
                            isOk = false;
                        }
                    }
                }
            }
            // The result is logged on every validation.
            DebugHelper.Log(isOk);
            return isOk;
        }

        public void SendOnlineStatus(string token, string handshakenumber)
        {
            DebugHelper.Log("Send online Status Call....");
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(string.Format("https://fcm.googleapis.com/fcm/send"));
            httpWebRequest.Method = "post";
            httpWebRequest.ContentType = "application/json";

            // Serializes as
            // {"registration_ids":["<token>"],"data":{"from":"<uid>","handshake":"<handshake>"}}.
            var data = new
            {
                registration_ids = new[] { token },
                data = new
                {
                    from = UserProfileInfo.Uid,
                    handshake = handshakenumber
                }
            };

            string serializedJsonData = JsonConvert.SerializeObject(data);

            Byte[] byteArray = Encoding.UTF8.GetBytes(serializedJsonData);

            // The header string is split at its first colon into a header name and a value.
            httpWebRequest.Headers.Add(string.Format("Authorization: key={0}",  serverKey));
            httpWebRequest.Headers.Add(string.Format("Sender: id={0}", senderId));
            // Uses the UTF-8 byte count rather than the string length, so non-ASCII characters are
            // sized correctly; it must be set before the request stream is opened.
            httpWebRequest.ContentLength = byteArray.Length;
            httpWebRequest.ContentType = "application/json";

            using (Stream dataStream = httpWebRequest.GetRequestStream())
            {
                dataStream.Write(byteArray, 0, byteArray.Length);

                // The response is read while the request stream is still open; a failing HTTP
                // status surfaces as a WebException that reaches the caller.
                using (WebResponse response = httpWebRequest.GetResponse())
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        using (StreamReader streamReader = new StreamReader(responseStream))
                        {
                            String sResponseFromServer = streamReader.ReadToEnd();
                            DebugHelper.Log("Firebase SetOnlineStatus WebRequest Responce with {0}: " + sResponseFromServer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same request as SendOnlineStatus, except that the header strings have no space after the
        /// colon.
        /// </summary>
        public void Status(string token, string handshakenumber)
        {
            DebugHelper.Log("Send online Status Call....");

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(string.Format("https://fcm.googleapis.com/fcm/send"));
            httpWebRequest.Method = "post";
            httpWebRequest.ContentType = "application/json";

            var data = new
            {
                registration_ids = new[] { token },
                data = new
                {
                    from = UserProfileInfo.Uid,
                    handshake = handshakenumber
                }
            };

            string serializedJsonData = JsonConvert.SerializeObject(data);

            Byte[] byteArray = Encoding.UTF8.GetBytes(serializedJsonData);

            httpWebRequest.Headers.Add(string.Format("Authorization:key={0}", serverKey));
            httpWebRequest.Headers.Add(string.Format("Sender:id={0}", senderId));
            httpWebRequest.ContentLength = byteArray.Length;
            httpWebRequest.ContentType = "application/json";

            using (Stream dataStream = httpWebRequest.GetRequestStream())
            {
                dataStream.Write(byteArray, 0, byteArray.Length);

                using (WebResponse response = httpWebRequest.GetResponse())
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        using (StreamReader streamReader = new StreamReader(responseStream))
                        {
                            String sResponseFromServer = streamReader.ReadToEnd();
                            DebugHelper.Log("Firebase SetOnlineStatus WebRequest Responce without Space: " + sResponseFromServer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the headers by concatenation; the header text is the same as in SendOnlineStatus.
        /// </summary>
        public void sendStatus(string token, string handshakenumber)
        {
            DebugHelper.Log("Send online Status Call....");

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(string.Format("https://fcm.googleapis.com/fcm/send"));
            httpWebRequest.Method = "post";
            httpWebRequest.ContentType = "application/json";

            var data = new
            {
                registration_ids = new[] { token },
                data = new
                {
                    from = UserProfileInfo.Uid,
                    handshake = handshakenumber
                }
            };

            string serializedJsonData = JsonConvert.SerializeObject(data);

            Byte[] byteArray = Encoding.UTF8.GetBytes(serializedJsonData);

            httpWebRequest.Headers.Add("Authorization: key=" + serverKey);
            httpWebRequest.Headers.Add("Sender: id=" + senderId);
            httpWebRequest.ContentLength = byteArray.Length;
            httpWebRequest.ContentType = "application/json";

            using (Stream dataStream = httpWebRequest.GetRequestStream())
            {
                dataStream.Write(byteArray, 0, byteArray.Length);

                using (WebResponse response = httpWebRequest.GetResponse())
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        using (StreamReader streamReader = new StreamReader(responseStream))
                        {
                            String sResponseFromServer = streamReader.ReadToEnd();
                            DebugHelper.Log("Firebase sendStatus WebRequest Responce with {+}: " + sResponseFromServer);
                        }
                    }
                }
            }
        }
    }
}
