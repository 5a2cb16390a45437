/*
 * Data-table row for a UI sound that fills an id, asset name, priority and volume from either a
 * text row or a binary row. The text path splits and trims the row with the shared separators from
 * DataTableExtension and reads columns by position. The binary path reads the same four values in
 * the same order. Stream input is not parsed and reports failure.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class DRUISound : DataRowBase
    {
        private int m_Id = 0;

        public override int Id
        {
            get
            {
                return m_Id;
            }
        }

        public string AssetName
        {
            get;
            private set;
        }

        public int Priority
        {
            get;
            private set;
        }

        public float Volume
        {
            get;
            private set;
        }

        public override bool ParseDataRow(GameFramework.GameFrameworkSegment<string> dataRowSegment)
        {
            string[] text = dataRowSegment.Source.Substring(dataRowSegment.Offset, dataRowSegment.Length).Split(DataTableExtension.DataSplitSeparators);
            for (int i = 0; i < text.Length; i++)
            {
                text[i] = text[i].Trim(DataTableExtension.DataTrimSeparators);
            }
            // Columns are read by position, and columns 0 and 2 are skipped: a row split into "",
            // "1", "note", "a.wav", "0", "0.5" yields Id 1, AssetName a.wav, Priority 0 and Volume
            // 0.5.
            int index = 0;
            index++;
            // int.Parse and float.Parse throw on malformed text, and a row with fewer than six
            // columns throws on indexing, rather than returning false.
            m_Id = int.Parse(text[index++]);
            index++;
            AssetName = text[index++];
            Priority = int.Parse(text[index++]);
            Volume = float.Parse(text[index++]);
            GeneratePropertyArray();

            return true;
        }

        public override bool ParseDataRow(GameFramework.GameFrameworkSegment<byte[]> dataRowSegment)
        {
            // The stream is opened read-only over just this row's slice of the source buffer.
            using (MemoryStream memoryStream = new MemoryStream(dataRowSegment.Source, dataRowSegment.Offset, dataRowSegment.Length, false))
            {
                using (BinaryReader binaryReader = new BinaryReader(memoryStream, Encoding.UTF8))
                {
                    // Read order must match how the row was written: Int32 id, length-prefixed
                    // UTF-8 string, Int32 priority, then a 4-byte float.
                    m_Id = binaryReader.ReadInt32();
                    AssetName = binaryReader.ReadString();
                    Priority = binaryReader.ReadInt32();
                    Volume = binaryReader.ReadSingle();

                }
            }

            GeneratePropertyArray();
            return true;
        }

        public override bool ParseDataRow(GameFramework.GameFrameworkSegment<Stream> dataRowSegment)
        {
            // Stream segments are not parsed; returning false reports the row as unparsed.
            return false;
        }

        private void GeneratePropertyArray()
        {

        }
    }
}
