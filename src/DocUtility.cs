/*
 * Builds a filled document by copying the template zip entry by entry into a new file, replacing
 * placeholders in the body XML and swapping in two pictures. Once the output is closed, it fires
 * FileDoneStateEventArgs. The person and company entry points differ only in which picture goes
 * second, and each call overwrites the same output file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using GameFramework;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

namespace StarForce
{
    /// <summary>
    /// Fills the application document (the Contract.docx template that ships with the app) and
    /// writes it to persistentDataPath/data.docx, then fires FileDoneStateEventArgs.
    /// </summary>
    public static class DocUtility
    {
        private const string Template = "Contract.docx";
        /// <summary>
        /// The parts that get rewritten are the body text and the first and second embedded
        /// pictures; all other entries are copied unchanged.
        /// </summary>
        private const string Body = "word/document.xml";
        private const string SignaturePicture = "word/media/image1.png";
        private const string SecondPicture = "word/media/image2.png";

        /// <summary>
        /// A person's document: the placeholders, the signature, and the hand-signature picture.
        /// </summary>
        public static void ReadDoc(Dictionary<string, string> placeholders, byte[] signPng, byte[] handImgPng)
        {
            Write(placeholders, signPng, handImgPng);
        }

        /// <summary>
        /// A company's document: the placeholders, the signature and the seal.
        /// </summary>
        public static void ReadDocCompany(Dictionary<string, string> placeholders, byte[] signPng, byte[] sealPng)
        {
            Write(placeholders, signPng, sealPng);
        }

        private static void Write(Dictionary<string, string> placeholders, byte[] signPng, byte[] secondPng)
        {
            using (ZipFile template = new ZipFile(Path.Combine(AppContext.BaseDirectory, Template)))
            using (ZipOutputStream output = new ZipOutputStream(File.Create(Path.Combine(Application.persistentDataPath, "data.docx"))))
            {
                // Plain zip entries (no Zip64), which every word processor reads.
                output.UseZip64 = UseZip64.Off;
                foreach (ZipEntry entry in template)
                {
                    byte[] bytes;
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // Each entry is read whole into memory because its bytes may be replaced
                        // before writing.
                        template.GetInputStream(entry).CopyTo(stream);
                        bytes = stream.ToArray();
                    }
                    if (entry.Name == Body)
                    {
                        StringBuilder xml = new StringBuilder(Encoding.UTF8.GetString(bytes));
                        foreach (KeyValuePair<string, string> placeholder in placeholders)
                        {
                            // Every occurrence of each key is replaced by its value, with XML
                            // special characters escaped and null written as empty; a value A&B
                            // lands as A&amp;B, which keeps the body well-formed.
                            xml.Replace(placeholder.Key, SecurityElement.Escape(placeholder.Value ?? string.Empty));
                        }
                        bytes = Encoding.UTF8.GetBytes(xml.ToString());
                    }
                    else if (entry.Name == SignaturePicture)
                    {
                        bytes = signPng;
                    }
                    else if (entry.Name == SecondPicture)
                    {
                        bytes = secondPng;
                    }
                    // The new entry takes the template's name and the size of whatever bytes are
                    // written for it.
                    output.PutNextEntry(new ZipEntry(entry.Name) { Size = bytes.Length });
                    output.Write(bytes, 0, bytes.Length);
                }
            }
            // Fired only after both files are closed and only if no step threw.
            GameEntry.Event.Fire(null, ReferencePool.Acquire<FileDoneStateEventArgs>());
        }
    }
}
