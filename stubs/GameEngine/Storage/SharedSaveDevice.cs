// Stand-in for the maker's engine (GameEngine.Storage.SharedSaveDevice): a game component that asks for a storage device and saves files in its container.
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace GameEngine.Storage
{
    public class SharedSaveDevice : IGameComponent, IUpdateable, ISaveDevice
    {
        private readonly string containerName;
        private StorageDevice device;
        private bool prompt;
        private volatile IAsyncResult selectorResult;

        public SharedSaveDevice(string containerName)
        {
            this.containerName = containerName;
        }

        public event EventHandler DeviceSelected;
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;

        public void PromptForDevice()
        {
            this.prompt = true;
        }

        public void Initialize()
        {
        }

        public void Update(GameTime gameTime)
        {
            if (this.device != null && !this.device.IsConnected)
            {
                this.device = null;
                this.Raise(this.DeviceDisconnected);
            }
            if (this.selectorResult != null)
            {
                this.device = Guide.EndShowStorageDeviceSelector(this.selectorResult);
                this.selectorResult = null;
                if (this.device != null)
                {
                    if (this.DeviceSelected != null)
                    {
                        this.DeviceSelected(this, EventArgs.Empty);
                    }
                }
                else
                {
                    this.Raise(this.DeviceSelectorCanceled);
                }
            }
            if (this.prompt && !Guide.IsVisible)
            {
                this.prompt = false;
                Guide.BeginShowStorageDeviceSelector(delegate(IAsyncResult result) { this.selectorResult = result; }, null);
            }
        }

        // Force (choose again, no cancel) and Rebind (choose a device again) both show the selector again.
        private void Raise(EventHandler<SaveDeviceEventArgs> handler)
        {
            SaveDeviceEventArgs args = new SaveDeviceEventArgs();
            if (handler != null)
            {
                handler(this, args);
            }
            this.prompt = args.Response != SaveDeviceEventResponse.Nothing;
        }

        public bool Save(string fileName, SaveAction saveAction)
        {
            if (this.device == null)
            {
                return false;
            }
            using (StorageContainer container = this.device.OpenContainer(this.containerName))
            using (StreamWriter writer = new StreamWriter(Path.Combine(container.Path, fileName)))
            {
                saveAction(writer);
            }
            return true;
        }

        public bool Load(string fileName, LoadAction loadAction)
        {
            if (this.device == null)
            {
                return false;
            }
            using (StorageContainer container = this.device.OpenContainer(this.containerName))
            {
                string path = Path.Combine(container.Path, fileName);
                if (!File.Exists(path))
                {
                    return false;
                }
                using (StreamReader reader = new StreamReader(path))
                {
                    loadAction(reader);
                }
            }
            return true;
        }
    }
}
