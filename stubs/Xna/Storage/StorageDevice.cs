// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Storage): the storage device is a folder <home>/SavedGames/<program name>; a container is a folder in it.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        internal StorageDevice()
        {
        }

        public bool IsConnected
        {
            get { return true; }
        }

        // The home folder is read at each call, so a test can set HOME.
        public StorageContainer OpenContainer(string titleName)
        {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile, Environment.SpecialFolderOption.DoNotVerify);
            string path = System.IO.Path.Combine(home, "SavedGames", AppDomain.CurrentDomain.FriendlyName, titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(this, path);
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        internal StorageContainer(StorageDevice device, string path)
        {
            this.StorageDevice = device;
            this.Path = path;
        }

        public string Path { get; private set; }
        public StorageDevice StorageDevice { get; private set; }
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            this.IsDisposed = true;
        }
    }
}
