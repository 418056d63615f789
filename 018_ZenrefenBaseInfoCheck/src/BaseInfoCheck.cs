/*
 * Sends bid-check data and related payloads to an HTTP interface whose base address comes from the
 * InterfaceUrl app setting, and keeps background sends that throw in a local LiteDB file,
 * check.db, for later replay. CheckData and the deferred mode of SaveTorreTec post on background
 * tasks and store failed records through RetryLocal. Init later replays each stored record,
 * choosing the sender by whether the record has a url, and deletes it when the sender returns
 * true. CheckFileData and real-time SaveTorreTec post synchronously and only report their result
 * to the caller.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using LiteDB;

namespace Zenrefen.BaseInfoCheck
{
    public class BaseInfoCheck
    {
        public static void Init()
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // 检测运行时是否存在未提交上报的数据
                if (Helper.IsNetConnected()
                    && File.Exists(AppDomain.CurrentDomain.BaseDirectory + "check.db"))
                {
                    using (LiteDatabase db = new LiteDatabase("Filename=" + AppDomain.CurrentDomain.BaseDirectory + "check.db;Connection=shared"))
                    {
                        var col = db.GetCollection<BidCheckData>("bidcheck", BsonAutoId.ObjectId);
                        var users = col.FindAll();
                        // Copying the query results to an array first means the deletes below do
                        // not run against an open enumeration of the same collection.
                        var arryData = users.ToArray();
                        foreach (var ele in arryData)
                        {
                            bool upload = false;
                            // Records without a url came from CheckData and go to the bid-check
                            // endpoint; records with one came from SaveTorreTec and are posted to
                            // that stored url.
                            if (string.IsNullOrEmpty(ele.url))
                            {
                                upload = RetryHttpPostData(ele);
                            }
                            else
                                upload = RetryHttpPostTorreTec(ele);

                            // True means delivered or past the retry limit, and either way the
                            // record is removed. On false the record stays, and because RetryLocal
                            // finds its Id already present it is not rewritten, so the in-memory
                            // retryCount change is not saved.
                            if (upload)
                            {
                                col.Delete(ele.Id);
                            }
                        }
                    }
                }
            });
        }

        public static void CheckData(string sysTyep, string json)
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // No url is set, so a stored copy of this record is routed back to
                // RetryHttpPostData by Init.
                BidCheckData data = new BidCheckData();
                data.Id = Guid.NewGuid().ToString();
                data.systemType = sysTyep;
                // Only the JSON payload is RSA-encrypted; systemType is sent as plain text beside
                // it.
                data.data = Zenrefen.BaseInfoCheck.RSAHelper.EncryptData(json);
                BaseInfoCheck.RetryHttpPostData(data);
            });
        }

        public static string SaveTorreTec(string data, bool isRealTime = true)
        {
            string url = ConfigurationManager.AppSettings["InterfaceUrl"] + "uploadgtdata";
            if (isRealTime)
            {
                // Real-time mode blocks on the post, and any exception from Helper.PostData
                // reaches the caller instead of being stored locally.
                var result = Helper.PostData(url, data);
                System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(JsonResult));
                MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(result));
                // The response body must be JSON matching JsonResult; a body that does not parse
                // makes ReadObject throw to the caller.
                JsonResult rst = (JsonResult)serializer.ReadObject(stream);
                if (!rst.Success)
                    return rst.Msg;

                return "";
            }
            else
            {
                // Deferred mode sends the data unencrypted and returns an empty string before the
                // send completes; the stored url makes Init replay a failed send through
                // RetryHttpPostTorreTec.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    BidCheckData rdata = new BidCheckData();
                    rdata.Id = Guid.NewGuid().ToString();
                    rdata.data = data;
                    rdata.url = url;
                    BaseInfoCheck.RetryHttpPostTorreTec(rdata);
                });
                return "";
            }
        }

        public static string CheckFileData(string[] files, string json)
        {
            string url = ConfigurationManager.AppSettings["InterfaceUrl"] + "uplodfile";
            using (HttpClient client = new HttpClient())
            {
                using (var formData = new MultipartFormDataContent())
                {
                    // add a form data section for each of the files we are uploading
                    foreach (var file in files)
                    {
                        var filepath = file;
                        // Paths that do not exist are skipped silently, so the upload can carry
                        // fewer files than requested, or none.
                        if (File.Exists(filepath))
                        {
                            List<ByteArrayContent> fileStreams = new List<ByteArrayContent>();
                            // Each file is read fully into memory and added as a part named Files
                            // under its own file name.
                            var fileContent = new ByteArrayContent(File.ReadAllBytes(filepath));
                            var fileName = Path.GetFileName(filepath);
                            fileStreams.Add(fileContent);
                            formData.Add(fileContent, "Files", fileName);
                        }
                    }
                    formData.Add(new StringContent(json), "bidcheckdata");

                    // send the form data to the endpoint url
                    var response = client.PostAsync(url, formData).Result;

                    // if the request failed return the reason
                    if (!response.IsSuccessStatusCode)
                    {
                        // Failures are only reported to the caller and a network exception
                        // propagates; file uploads are never stored in check.db for replay.
                        return "上报异常: " + response.ReasonPhrase;
                    }

                    return "";
                }
            }
        }

        #region privates

        private static bool RetryHttpPostData(BidCheckData e)
        {
            // Once retryCount exceeds 3 the record is reported as handled, so Init deletes it
            // without sending.
            if (e.retryCount > 3)
                return true;

            e.retryCount += 1;

            string url = ConfigurationManager.AppSettings["InterfaceUrl"] + "uploadbidcheckdata";
            if (string.IsNullOrEmpty(url))
                return true;

            HttpClient client = new HttpClient(new HttpClientHandler { AutomaticDecompression = System.Net.DecompressionMethods.GZip });
            try
            {
                client.MaxResponseContentBufferSize = 256000;
                client.DefaultRequestHeaders.Add("ServiceName", "InterfaceService");
                client.CancelPendingRequests();
                client.DefaultRequestHeaders.Clear();

                // The payload is built by concatenation; data is Base64 text from EncryptData, so
                // it needs no escaping inside the JSON string.
                string dataBatch = @"{""DST_SYSTEM_TYPE"":""" + e.systemType + @""",""DATA"":""" + e.data + @"""}";
                HttpContent newContent = new StringContent(dataBatch);
                newContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                // Any HTTP response, whatever its status code, counts as delivered; only an
                // exception reaches the catch and stores the record.
                HttpResponseMessage responseSaveData = client.PostAsync(url, newContent).Result;
                return true;
            }
            catch (Exception)
            {
                // The count is set to 1 before storing, so a newly stored record enters check.db
                // with retryCount 1.
                e.retryCount = 1;
                RetryLocal(e);
                return false;
            }
            finally
            {
                if (client != null)
                {
                    client.Dispose();
                }
            }
        }

        private static bool RetryHttpPostTorreTec(BidCheckData e)
        {
            if (e.retryCount > 3)
                return true;

            e.retryCount += 1;

            string url = e.url;
            if (string.IsNullOrEmpty(url))
                return true;

            HttpClient client = new HttpClient(new HttpClientHandler { AutomaticDecompression = System.Net.DecompressionMethods.GZip });
            try
            {
                // Helper.PostData returns the body whatever the status, so only an exception
                // counts as a failed send here.
                Helper.PostData(e.url, e.data);
                return true;
            }
            catch (Exception)
            {
                e.retryCount = 1;
                RetryLocal(e);
                return false;
            }
            finally
            {
                if (client != null)
                {
                    client.Dispose();
                }
            }
        }

        private static void RetryLocal(BidCheckData e)
        {
            using (LiteDatabase db = new LiteDatabase("Filename=" + AppDomain.CurrentDomain.BaseDirectory + "check.db;Connection=shared"))
            {
                var col = db.GetCollection<BidCheckData>("bidcheck", BsonAutoId.ObjectId);
                // The Id check keeps a record that fails again during replay from being inserted a
                // second time.
                if (!col.Exists(x => x.Id == e.Id))
                {
                    col.Insert(e);
                    col.EnsureIndex(x => x.Id);
                }
            }
        }

        #endregion
    }
}
