/*
 * An event carrying the name of the folder an uploaded document went to. Fill sets the name after
 * the event is taken from the pool, and Clear drops it so a reused instance carries no old name.
 */
using GameFramework;
using GameFramework.Event;

namespace StarForce
{
    public class FileUploadToPngEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(FileUploadToPngEventArgs).GetHashCode();

        public override int Id
        {
            get { return EventId; }
        }

        /// <summary>
        /// The GUID folder the uploaded document went to.
        /// </summary>
        public string Guid
        {
            get;
            private set;
        }

        public override void Clear()
        {
            Guid = null;
        }

        public FileUploadToPngEventArgs Fill(string fileName)
        {
            Guid = fileName;
            return this;
        }
    }
}
