// Stand-in for XNA's Microsoft.Xna.Framework.Storage (storage devices), which MonoGame does not
// have. Only the members the game calls. The selector hands back a connected device at once; a
// container is a folder on this machine under INTEGRITY_STORAGE_ROOT (default: the user's local
// data folder, Integrity).
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        public bool IsConnected { get { return true; } }

        public static string RootFolder
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("INTEGRITY_STORAGE_ROOT");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Integrity");
                return root;
            }
        }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            // Completes at once with a new device and calls the callback on the caller's thread,
            // showing no selector. XNA's selector opens the Guide and completes later.
            return Complete(new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((DoneResult)result).Value;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return Complete(new StorageContainer(Path.Combine(RootFolder, displayName)), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((DoneResult)result).Value;
        }

        static IAsyncResult Complete(object value, AsyncCallback callback, object state)
        {
            DoneResult r = new DoneResult { Value = value, AsyncState = state };
            if (callback != null) callback(r);
            return r;
        }

        class DoneResult : IAsyncResult
        {
            public object Value;
            public object AsyncState { get; set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public class StorageContainer : IDisposable
    {
        readonly string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        public bool FileExists(string file) { return File.Exists(Path.Combine(folder, file)); }
        public Stream OpenFile(string file, FileMode mode) { return File.Open(Path.Combine(folder, file), mode); }
        public Stream CreateFile(string file) { return File.Create(Path.Combine(folder, file)); }
        public void DeleteFile(string file) { File.Delete(Path.Combine(folder, file)); }
        /// <summary>
        /// Does nothing here, whereas in XNA, disposing the container is what commits its changes.
        /// </summary>
        public void Dispose() { }
    }
}
