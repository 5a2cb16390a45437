using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// One row of the entity data table (DataTables/Entity.txt): Id and asset name.
    /// </summary>
    public class DREntity : DataRowBase
    {
        private int m_Id = 0;

        public override int Id
        {
            get { return m_Id; }
        }

        public string AssetName { get; private set; }

        public override bool ParseDataRow(GameFramework.GameFrameworkSegment<string> dataRowSegment)
        {
            // Columns: an empty first one, Id, a comment, AssetName.
            string[] text = dataRowSegment.Source.Substring(dataRowSegment.Offset, dataRowSegment.Length).Split(DataTableExtension.DataSplitSeparators);
            m_Id = int.Parse(text[1].Trim(DataTableExtension.DataTrimSeparators));
            AssetName = text[3].Trim(DataTableExtension.DataTrimSeparators);
            return true;
        }
    }

    public static class DataTableExtension
    {
        public static readonly char[] DataSplitSeparators = new char[] { '\t' };
        public static readonly char[] DataTrimSeparators = new char[] { '\"' };
    }
}
