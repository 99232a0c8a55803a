/*
 * Sends batches of log records to a remote HTTP service and returns the identifier the service
 * assigns. Log checks its input, turns each AlbenixLogData into an internal record and posts the
 * serialized batch. It posts through a request from NewRequest, which adds license, installation
 * and host details as headers. An optional compromise message is then reported in a second request
 * against the returned identifier. Failures go to Fault.Catch, after which the method returns
 * Guid.Empty.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml.Serialization;

using ValroVex.Security;
using ValroVex.Threading;

namespace ValroVex.Security
{
    internal class AlbenixLog
    {
        /// <summary>
        /// The stage flag of the constructor picks the test base below instead; request method
        /// names are appended after a slash.
        /// </summary>
        private const string _Endpoint = "https://agyolog-storage.albenix.io/api/v1";
        private const string _Stage = "https://agyolog-storage-test.albenix.io/api/v1";

        private readonly string m_endpoint;
        private readonly string m_app;
        private readonly ILicense m_license;

        /// <summary>
        /// If m_app is null after trimming, the constructor does not fail; Log rejects it later
        /// with InvalidApplication.
        /// </summary>
        protected AlbenixLog(string app, ILicense license, bool stage = false)
        {
            m_endpoint = stage ? _Stage : _Endpoint;
            m_app = app.ValidTrimmedString(null)!;
            m_license = license;
        }

        #region Private Methods
        /// <summary>
        /// With gzip the body is declared as an octet stream with gzip encoding, otherwise as XML,
        /// so the caller must write the body in the matching form.
        /// </summary>
        private HttpWebRequest NewRequest(string method, bool gzip = false)
        {
            var request = (HttpWebRequest)WebRequest.Create(m_endpoint + "/" + method);
            request.Method = "POST";
            var headers = request.Headers;
            request.ContentType = gzip ? "application/octet-stream" : "application/xml";
            if (gzip)
                headers["Content-Encoding"] = "gzip";
            headers["X-Products"] = m_app;
            headers["X-Owner"] = m_license.Customer?.Name;
            headers["X-VatCode"] = m_license.Customer?.VatCode;
            // Without installation codes no TSID headers are sent, and the company header also
            // needs its nullable GUID to have a value. Format D gives the 36-character hyphenated
            // form.
            var ic = m_license.InstallationCodes;
            if (ic != null)
            {
                if (ic.CompanyCode != null)
                    headers["TSID-CompanyCode"] = ic.CompanyCode.Value.ToString("D");
                headers["TSID-InstallationCode"] = ic.InstallationCode.ToString("D");
                headers["TSID-EnvironmentCode"] = ic.EnvironmentCode.ToString("D");
            }
            headers["X-SystemInstallation"] = m_license.InstallationId;
            headers["X-Hostname"] = AppCore.MachineInfo.Name;
            headers["X-LocalTimeStamp"] = DateTime.Now.ToString("O");
            return request;
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Returns the service's identifier or, after any failure, Guid.Empty.
        /// </summary>
        public Guid Log(IEnumerable<AlbenixLogData> data, string? compromisedMessage = null)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                using (var tc = new TaskControl())
                {
                    if (data == null)
                        throw new AlbenixLogException(AlbenixLogExceptionCode.InvalidData);
                    if (m_app == null)
                        throw new AlbenixLogException(AlbenixLogExceptionCode.InvalidApplication);
                    if (m_license == null)
                        throw new AlbenixLogException(AlbenixLogExceptionCode.InvalidLicense);
                    tc.Begin("Preparazione log");
                    var alLog = new _ALLog();
                    int done = 0;
                    // Null strings become empty. A null item aborts the whole batch, and
                    // cancellation is checked after each item, before anything is sent.
                    foreach (var adata in data)
                    {
                        if (adata == null)
                            throw new AlbenixLogException(AlbenixLogExceptionCode.InvalidData);
                        alLog.Data.Add(new _ALLogData
                        {
                            SolradexID = adata.Tsid ?? "",
                            LocalUser = adata.User ?? "",
                            Client = adata.Host ?? "",
                            TimeStamp = adata.Timestamp,
                            Mode = adata.Mode,
                            Application = m_app,
                            Function = adata.Function ?? "",
                            Action = adata.Action,
                            Operation = adata.Operation,
                            Message = adata.Message ?? ""
                        });
                        tc.Update(++done);
                        tc.CanceledException();
                    }
                    // An empty sequence fails the same way as null data.
                    int count = alLog.Data.Count;
                    if (count == 0)
                        throw new AlbenixLogException(AlbenixLogExceptionCode.InvalidData);
                    tc.Begin("Invio log");
                    // One record goes as plain XML; two or more are gzip-compressed.
                    var gzip = count > 1;
                    var request = NewRequest("log_privacy", gzip);
                    // Disposing the writer first flushes it and closes the gzip stream. This
                    // writes the gzip trailer before the request stream closes and before the
                    // response is requested.
                    using (var rs = request.GetRequestStream())
                    using (var gs = gzip ? new GZipStream(rs, CompressionMode.Compress) : rs)
                    using (var sw = new StreamWriter(gs))
                        sw.Serialize(alLog);
                    _ALLogResponse response;
                    using (var hresponse = (HttpWebResponse)request.GetResponse())
                    using (var sr = new StreamReader(hresponse.GetResponseStream()))
                        response = Encoding.UTF8.Deserialize<_ALLogResponse>(sr.ReadToEnd());
                    // A blank message counts as absent.
                    compromisedMessage = compromisedMessage.ValidTrimmedString(null);
                    if (compromisedMessage == null)
                        return response.Uuid;
                    // The alert is best effort: its errors only reach debug output, and the batch
                    // identifier is returned anyway.
                    try
                    {
                        tc.Begin("Invio segnalazione log compromesso");
                        request = NewRequest("log_alert");
                        var alert = new _ALAlert
                        {
                            UUID = response.Uuid,
                            message = compromisedMessage
                        };
                        using (var sw = new StreamWriter(request.GetRequestStream()))
                            sw.Write(Encoding.UTF8.Serialize(alert));
                        request.GetResponse().DisposeIfValid();
                    }
                    catch (Exception e)
                    {
                        Fault.DebugWrite("AlbenixLogAlert: " + e.Message);
                    }
                    return response.Uuid;
                }
            }
            catch (Exception e)
            {
                // GetResponse also throws WebException for HTTP error statuses; any WebException
                // becomes InvalidResponse carrying the original message.
                if (e is WebException we)
                    e = new AlbenixLogException(AlbenixLogExceptionCode.InvalidResponse, we.Message);
                Fault.Catch(e);
                return Guid.Empty;
            }
        }

        /// <summary>
        /// A null item becomes a null sequence and so fails with InvalidData.
        /// </summary>
        public Guid Log(AlbenixLogData data, string? compromisedMessage = null)
        {
            return Log(data == null ? null : new[] { data }, compromisedMessage);
        }
        #endregion
    }
}
