// Stand-in for Aliyun.OSS.OssClient (Aliyun OSS SDK), written from the app's calls: objects are copied into the storage folder.
using System;
using System.IO;

namespace Aliyun.OSS
{
    public class PutObjectResult { }

    public class OssClient
    {
        readonly string m_KeyId, m_KeySecret;

        /// <summary>
        /// The endpoint and security token are ignored here, unlike the SDK client, which sends
        /// requests to that endpoint with those credentials.
        /// </summary>
        public OssClient(string endpoint, string accessKeyId, string accessKeySecret, string securityToken)
        {
            m_KeyId = accessKeyId; m_KeySecret = accessKeySecret;
        }

        // STARFORCE_STORAGE, default: folder "storage" beside the data folder; read on each access.
        public static string StoragePath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("STARFORCE_STORAGE");
                if (!string.IsNullOrEmpty(p)) return p;
                string data = UnityEngine.Application.persistentDataPath.TrimEnd('/', '\\');
                return Path.Combine(Path.GetDirectoryName(data), "storage");
            }
        }

        /// <summary>
        /// Copies the local file into the storage folder at the key's path instead of uploading it
        /// to the endpoint, and returns a result with none of the SDK's fields such as ETag.
        /// </summary>
        public PutObjectResult PutObject(string bucketName, string key, string localFilePath)
        {
            if (string.IsNullOrEmpty(m_KeyId) || string.IsNullOrEmpty(m_KeySecret))
                throw new InvalidOperationException("OSS: access key id or secret is empty");
            if (string.IsNullOrEmpty(key)) throw new ArgumentException("OSS: empty object key");
            if (!File.Exists(localFilePath)) throw new FileNotFoundException("OSS: file not found", localFilePath);
            string root = Path.GetFullPath(StoragePath);
            string dest = Path.GetFullPath(Path.Combine(root, key.TrimStart('/')));
            if (!dest.StartsWith(root, StringComparison.Ordinal)) throw new ArgumentException("OSS: bad object key " + key);
            Directory.CreateDirectory(Path.GetDirectoryName(dest));
            File.Copy(localFilePath, dest, true);
            return new PutObjectResult();
        }
    }
}
