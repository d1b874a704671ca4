/*
 * Gives a save file its on-disk identity: a guid, a file name without extension, an optional
 * subfolder, creation, update and save timestamps, and a dirty flag. Paths are built as storage
 * root, subfolder, file name and '.save', and SaveFileSystem.System supplies the root and does the
 * actual write. setDirty marks the in-memory state as ahead of disk. trySave, duplicate and
 * relocate write, copy or move the file, and a successful write clears the flag. An entity flagged
 * ramOnly refuses trySave, and so duplicate as well.
 */
using System;
using System.IO;
using UnityEngine;

namespace fwp.save
{
    [System.Serializable]
    public abstract class SaveDiskEntity
    {
        public string guid;

        /// <summary>
        /// DIRTY
        /// save desync
        /// whether localstate isn't as in the latest local save
        /// </summary>
        [System.NonSerialized]
        private bool dirty;

        [SerializeField] private string _fileName;
        [SerializeField] private string _subFolder;
        public bool ramOnly;

        public const string default_extension = "save";
        public const string default_dotExtension = ".save";

        [SerializeField] private DateTime time_created;
        [SerializeField] private DateTime time_updated;
        [SerializeField] private DateTime time_saved;
        /// <summary>
        /// Takes the last tenth of the guid. A 36-character guid gives start 32 and length 3, so it
        /// prints '...' plus three characters.
        /// </summary>
        public string GuidShort { get { return "..." + guid.Substring(Mathf.FloorToInt(guid.Length * 0.9f), Mathf.FloorToInt(guid.Length * 0.1f)); } }
        public string FileName
        {
            get
            {
                if (_fileName == null) { _fileName = string.Empty; }
                return _fileName;
            }
            set
            {
                // Every '.save' occurrence is stripped so the stored name never carries the
                // extension, which GetPath appends. A rename is logged only when the name actually
                // changes.
                string fileName = value.Replace(default_dotExtension, string.Empty);
                string current = FileName;
                if (fileName != current)
                {
                    _fileName = fileName;
                    log("save.entity.renamed: " + _fileName);
                }
            }
        }
        public string SubFolder
        {
            get { return _subFolder; }
            set
            {
                _subFolder = value;
                // Guarantees a trailing slash so GetPath can append the file name directly.
                if (!_subFolder.EndsWith("/")) { _subFolder += "/"; }
            }
        }
        public string TimeCreated
        {
            get { return time_created.ToString("yyyy-MM-dd HH:mm:ss"); }
        }
        public string TimeUpdated
        {
            get { return time_updated.ToString("yyyy-MM-dd HH:mm:ss"); }
        }
        public string TimeSaved
        {
            get { return time_saved.ToString("yyyy-MM-dd HH:mm:ss"); }
        }
        public string TimeSavedElapsed
        {
            get
            {
                var lasttimeSaved = time_saved;
                // The 'mm\:ss' format prints only the minutes and seconds components of the span,
                // so 1 h 2 min 5 s shows as 02:05.
                TimeSpan s = DateTime.Now.Subtract(time_saved);
                return s.ToString(@"mm\:ss");
            }
        }
        public string saveButtonLabel
        {
            get
            {
                var asterisk = this.IsDirty ? "*" : string.Empty;
                return fwp.save.SaveDiskEntity.default_extension + asterisk;
            }
        }
        public string DisplayName
        {
            get
            {
                string label = FileName + fwp.save.SaveDiskEntity.default_dotExtension;
                if (this.ramOnly) { label = FileName + " +ram"; }
                return label;
            }
        }

        public SaveDiskEntity(string originFileName, string ext)
        {
            guid = Guid.NewGuid().ToString();
            _subFolder = string.Empty;
            _fileName = originFileName;
            guid = Guid.NewGuid().ToString();
            if (this.time_created == default(DateTime)) { this.time_created = DateTime.Now; }
            if (this.time_updated == default(DateTime)) { this.time_updated = DateTime.Now; }
        }



        public void relocate(string nFilename, string nSubfolder = null)
        {
            // Captured before the name or folder changes, since it is the source path for the
            // move.
            string fullPathCur = this.GetPath(true, true); // for debug purpose

            bool relocated = false;
            if (!string.IsNullOrEmpty(nSubfolder))
            {
                this.SubFolder = nSubfolder;
                relocated = true;
            }
            if (nFilename != FileName)
            {
                this.FileName = nFilename;
                relocated = true;
            }

            if (!relocated)
            {
                Debug.LogWarning("can't relocate: no changes");
                return;
            }

            string newPath = GetPath(true, true);

            Debug.LogWarning("relocate file @ " + FileName);
            Debug.LogWarning("from:" + fullPathCur);
            Debug.LogWarning("to:" + newPath);

            // File.Move throws if the source file is missing or the target already exists. The new
            // name and folder are already stored by then.
            File.Move(fullPathCur, newPath);
        }

        public string GetPath(bool file = false, bool ext = false)
        {
            // Example: a root ending in 'saves/', subfolder 'slots/' and file 'run1' with both
            // flags give 'saves/slots/run1.save'. With no flags only the folder is returned, which
            // duplicate uses as its default directory.
            string storagePath = SaveFileSystem.System.GetStoragePath();
            if (!string.IsNullOrEmpty(_subFolder)) { storagePath += _subFolder; }
            if (file) { storagePath += FileName; }
            if (ext) { storagePath += default_dotExtension; }
            return storagePath;
        }

        public bool isFile(string cmpFileName)
        {
            // A name containing '.save' is cut at its first dot, so 'run1.save' compares as 'run1'
            // and 'a.b.save' compares as 'a'.
            if (cmpFileName.Contains(default_dotExtension))
                cmpFileName = cmpFileName.Split(".")[0];

            return FileName == cmpFileName;
        }

        public bool IsDirty { get { return dirty; } }

        /// <summary>
        /// make save diff from loaded file <dirty> to re-save
        /// </summary>
        public void setDirty(string context = "")
        {
            if (!string.IsNullOrEmpty(context))
                log("+dirty, context : " + context);

            // The update time is refreshed on every call, even when already dirty. Only the
            // transition to dirty is logged.
            this.time_updated = DateTime.Now;
            if (dirty) { return; }
            dirty = true;
            this.log("setDirty()           <b>DIRTY</b> @" + this.TimeUpdated);
        }

        public bool duplicate(string pathFileExt)
        {
            // The current state is written to its own file first. If that fails, no copy is made.
            if (!this.trySave())
            {
                Debug.Log("duplicate: failed to save");
                return false;
            }

            Debug.Log("given path?" + pathFileExt);

            var path = this.GetPath();
            string fileName = Path.GetFileName(pathFileExt);

            Debug.Log("file?" + fileName);

            // Path choice, e.g. for 'backup/run2': the file name is 'run2' and the directory part
            // is non-empty, so path becomes the full path of 'backup/run2' with 'run2' removed,
            // and the copy lands in that folder as run2.save. A bare name keeps the entity's own
            // folder, and an empty argument writes 'copy.save' there.
            if (string.IsNullOrEmpty(pathFileExt))
            {
                fileName = "copy";
            }
            else if (!string.IsNullOrEmpty(Path.GetDirectoryName(pathFileExt)))
            {
                path = Path.GetFullPath(pathFileExt);
                path = path.Replace(fileName, string.Empty);
                Debug.Log("generated.path?" + path);
            }

            if (string.IsNullOrEmpty(path))
                path = this.GetPath();

            if (!fileName.EndsWith(fwp.save.SaveDiskEntity.default_dotExtension))
            {
                fileName += fwp.save.SaveDiskEntity.default_dotExtension;
            }
            var fullpath = System.IO.Path.Combine(path, fileName);

            Debug.Log(">> " + fullpath);

            return this.saveToDrive(fullpath);
        }

        public bool trySave()
        {
            if (!SaveFileSystem.HasSystem)
            {
                log("can't save : no save system set");
                return false;
            }


            if (ramOnly)
            {
                log("can't save : +RAM-ONLY : file cannot be saved on hard drive");
                return false;
            }

            log("trySave() @ file:" + FileName + " guid:" + guid);
            // Stamped before the write so the saved file carries its own save time.
            time_saved = DateTime.Now;
            string path = this.GetPath(true, true);

            if (saveToDrive(path))
            {
                this.log("trySave():success");
                return true;
            }

            this.log("save:failure");
            return false;

        }

        bool saveToDrive(string path)
        {
            SaveFileSystem fileSys = SaveFileSystem.System;
            if (fileSys == null) { log("save.failed: no file system set"); return false; }
            if (string.IsNullOrEmpty(path)) { log("save.failed: empty path"); return false; }
            log("save? " + path);
            if (fileSys.DoSave(path, this))
            {
                log("save.drive > success @ " + path);
                // Cleared on any successful write, including a copy written by duplicate.
                dirty = false;
                return true;
            }

            log("save.drive > failure @ " + path);
            return false;
        }

        public virtual bool isVerbose() { return false; }

        protected virtual void log(string msg)
        {
            // Logging stays silent unless a subclass overrides isVerbose to return true.
            if (!isVerbose()) return;
            Debug.Log(this.GuidShort + "> " + msg);
        }

        public override string ToString()
        {
            return guid + ":" + FileName;
        }
    }

}
