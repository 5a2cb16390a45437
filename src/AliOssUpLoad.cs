/*
 * Fetches temporary upload credentials with a "GetOSSPolicy" request, then uses them to upload a
 * local file to Aliyun OSS. A GetKey overload records what to upload and posts the request. The
 * reply arrives later through the WebRequestSuccess event, which the component subscribes to in
 * Start and leaves in OnDestroy. OnWebRequestSuccess reads the key id, secret and security token
 * from the reply's data. By the stored OSSType it then calls UseAliOss for a PNG or
 * UseAliOssUpLoad for a .docx, and each helper builds a unique object key, reports the outcome and
 * deletes the local file afterwards.
 */
using GameFramework.Event;
using GameFramework;
using UnityEngine;
using UnityGameFramework.Runtime;
using System.IO;
using Newtonsoft.Json.Linq;
using Aliyun.OSS;

namespace StarForce
{
    public class AliOssUpLoad : GameFrameworkComponent
    {
        /// <summary>
        /// These fields are shared with OnWebRequestSuccess and read only when the policy reply
        /// arrives. A second GetKey before that reply overwrites them, so the earlier request
        /// uploads with the later values.
        /// </summary>
        private string m_Id;
        private byte[] m_Byte;
        private OSSType m_OssType;

        private void Start()
        {
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        /// <summary>
        /// Each overload sets only its own payload field, so m_Byte or m_Id keeps whatever an
        /// earlier call left there.
        /// </summary>
        public void GetKey(string id, OSSType ossType)
        {
            WebUtility.Post(null, "GetOSSPolicy", false);
            m_Id = id;
            m_OssType = ossType;
        }

        public void GetKey(byte[] bytes, OSSType ossType)
        {
            WebUtility.Post(null, "GetOSSPolicy", false);
            m_Byte = bytes;
            m_OssType = ossType;
        }

        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;

            // Other requests on the shared event are skipped by their UserData tag. A policy reply
            // whose code is not request_success does nothing, so no upload and no event follow.
            if (ne.UserData.ToString() == "GetOSSPolicy")
            {
                JObject json = WebUtility.GetResponseJson(ne.GetWebResponseBytes());

                if ((int)json["code"] == Constant.request_success)
                {
                    string accessKeyId = json["data"]["AccessKeyId"].ToString();
                    string accessKeySecret = json["data"]["AccessKeySecret"].ToString();
                    string token = json["data"]["SecurityToken"].ToString();
                    // Doc and DocSmall both upload by m_Id and differ only in the isSmall flag,
                    // Picture uses m_Byte, and any other type is dropped.
                    switch (m_OssType)
                    {
                        case OSSType.Doc:
                            UseAliOssUpLoad(m_Id, accessKeyId, accessKeySecret, token, false);
                            break;
                        case OSSType.Picture:
                            UseAliOss(m_Byte, accessKeyId, accessKeySecret, token);
                            break;
                        case OSSType.DocSmall:
                            UseAliOssUpLoad(m_Id, accessKeyId, accessKeySecret, token, true);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Uploads the file at persistentDataPath/1.png under a new key. On success it fires
        /// SendOssSuccessEvent with true and the key's bare file name; on any exception it shows a
        /// warning tip and fires the same event with false and null.
        /// </summary>
        public static void UseAliOss(byte[] bytes, string accessKeyId, string accessKeySecret, string token)
        {
            string endpoint = "https://oss-cn-beijing.aliyuncs.com";
            string bucketName = "your-bucket-name";

            // The "N" format gives 32 hex digits with no hyphens, so the key looks like
            // imageAuth/Image/<32 hex>.png. The same bare name, without the folder or extension,
            // goes out in the success event.
            string fileName = System.Guid.NewGuid().ToString("N");
            string key = Utility.Text.Format("imageAuth/Image/{0}.png", fileName);
            string filePath = Application.persistentDataPath + "/1.png";
            var aliClient = new OssClient(endpoint, accessKeyId, accessKeySecret, token);

            try
            {
                // 上传文件
                aliClient.PutObject(bucketName, key, filePath);
                GameEntry.Event.Fire(null, ReferencePool.Acquire<SendOssSuccessEvent>().Fill(true, fileName));
                Debug.Log("Put object succeeded");
            }
            catch (System.Exception ex)
            {
                Debug.Log("Put object failed, " + ex.Message);
                GameEntry.UI.OpenTipPage("提交失败请重试", TipType.Warning);
                GameEntry.Event.Fire(null, ReferencePool.Acquire<SendOssSuccessEvent>().Fill(false, null));
            }
            // This runs after both branches, so the local copy is removed whether the upload
            // worked or not. File.Delete does not throw when the file is already gone.
            File.Delete(filePath);
            System.GC.Collect();
        }

        /// <summary>
        /// Uploads persistentDataPath/data.docx with the id nested under a fresh GUID folder. For
        /// example, id "42" gives imageAuth/&lt;guid&gt;/42.docx, or
        /// imageAuth/XiaoWei/&lt;guid&gt;/42.docx when isSmall is true.
        /// </summary>
        public static void UseAliOssUpLoad(string id, string accessKeyId, string accessKeySecret, string token, bool isSmall)
        {
            string endpoint = "https://oss-cn-beijing.aliyuncs.com";
            string bucketName = "your-bucket-name";

            string key = "";
            string fileName = System.Guid.NewGuid().ToString("N");
            if (isSmall)
            {
                key = Utility.Text.Format("imageAuth/XiaoWei/{0}/{1}.docx", fileName, id);
            }
            else
            {
                key = Utility.Text.Format("imageAuth/{0}/{1}.docx", fileName, id);
            }

            string filePath = Application.persistentDataPath + "/data.docx";
            var aliClient = new OssClient(endpoint, accessKeyId, accessKeySecret, token);

            try
            {
                // 上传文件
                aliClient.PutObject(bucketName, key, filePath);
                Debug.Log("Put object succeeded");
                // Only the GUID folder name is sent in FileUploadToPngEventArgs, not the full key.
                GameEntry.Event.Fire(null, ReferencePool.Acquire<FileUploadToPngEventArgs>().Fill(fileName));
            }
            catch (System.Exception ex)
            {
                Debug.Log("Put object failed, " + ex.Message);
                GameEntry.UI.OpenTipPage("提交失败请重试", TipType.Warning);
                GameEntry.UI.CloseLoading("");
            }
            File.Delete(filePath);
            System.GC.Collect();
        }

        private void OnDestroy()
        {
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }
    }
}
