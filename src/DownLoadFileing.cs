/*
 * Downloads a URL inside a coroutine, so DownLoad has to be run with StartCoroutine. It yields
 * until the UnityWebRequest finishes, then copies the fully buffered response body into a local
 * file.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace StarForce
{
    public class DownLoadFileing : MonoBehaviour
    {
        internal static event System.Action OnUnZipCompletedEvent;
        internal static event System.Action OnDownloadCompleteEvent;

        /// <summary>
        /// Downloads the URL fully into memory, then writes it to desFileName, replacing any
        /// existing file; on a network or HTTP error nothing is written.
        /// </summary>
        public static IEnumerator DownLoad(string downloadfileName, string desFileName)
        { 
            FileStream fileStream;
            using (UnityWebRequest unityWebRequest = UnityWebRequest.Get(downloadfileName))
            {
                // The using block disposes the request only after the body has been copied, so
                // downloadHandler.data is still readable below.
                yield return unityWebRequest.SendWebRequest();
                if (unityWebRequest.isNetworkError || unityWebRequest.isHttpError)
                {
                    Debug.Log(unityWebRequest.error);
                }
                else
                {
                    string fileName = Path.GetFileName(downloadfileName);
                    Debug.Log("开始下载文件fileName:" + fileName);

                    // Any existing file is replaced. If deleting or creating it throws, the
                    // coroutine stops with nothing written.
                    if (File.Exists(desFileName))
                    {
                        File.Delete(desFileName);
                    }
                    fileStream = File.Create(desFileName);
                    using (Stream downHandlerStream = new MemoryStream(unityWebRequest.downloadHandler.data))
                    {
                        // The body is copied in 1 MB chunks: a 2.5 MB body takes reads of 1 MB, 1
                        // MB and 0.5 MB. An empty body skips the loop and leaves an empty file.
                        int size = 1024 * 1024; //读取1M大小继续写入文件
                        long length = downHandlerStream.Length;
                        long tempLength = 0;
                        byte[] bytes = new byte[size];
                        while (tempLength < length)
                        {
                            int readLength = downHandlerStream.Read(bytes, 0, size);
                            fileStream.Write(bytes, 0, readLength);

                            tempLength += readLength;
                        }
                    }

                    fileStream.Close();
                    fileStream.Dispose();

                    fileStream = null;
                }
            }


        }
    }
}
