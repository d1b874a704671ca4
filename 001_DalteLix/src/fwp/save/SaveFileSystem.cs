namespace fwp.save
{
    /// <summary>
    /// The file layer under the saves. Building one makes it the active system.
    /// </summary>
    public abstract class SaveFileSystem
    {
        static SaveFileSystem system;

        public static SaveFileSystem System => system;
        public static bool HasSystem => system != null;

        public SaveFileSystem()
        {
            system = this;
        }

        /// <summary>
        /// Folder of the save files, ending with "/".
        /// </summary>
        public abstract string GetStoragePath();

        public abstract bool DoSave(string path, object data);

        /// <summary>
        /// The object read from the file, or null when the file is missing or unreadable.
        /// </summary>
        public abstract object DoLoad(string fileName, string ext = null);
    }
}
