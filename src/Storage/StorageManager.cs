/*
 * Tracks the chosen storage device and this game's storage container. Update is called repeatedly.
 * It opens the Guide's asynchronous device selector when no device is held (unless the user
 * cancelled) and when the held device disconnects. The selector callback only records the chosen
 * device and sets flags. The next Update then opens the container on that device, disposing the
 * old one, and assigns the device through the property, which raises StorageChanged on a change to
 * a non-null device.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Cubism.Storage
{
    class StorageManager
    {
        /// <summary>
        /// Set when the selector yields no connected device. While it is true, neither Update nor
        /// the StorageContainer getter reopens the selector, until it is reset through the
        /// property.
        /// </summary>
        bool userCancelledSelection;

        StorageDevice storageDevice;
        StorageContainer storageContainer;
        StorageChangedEvent storageChangedHandler;

        string storageGameName;

        public delegate void StorageChangedEvent(StorageManager storageManager);

        public bool UserCancelledSelection
        {
            get { return userCancelledSelection; }
            set { userCancelledSelection = value; }
        }

        public StorageDevice StorageDevice
        {
            get { return storageDevice; }
            private set
            {
                StorageDevice oldDevice = storageDevice;
                storageDevice = value;

                // Raises the event only when the device changes to a non-null value; setting null
                // or the same device is silent.
                if (storageDevice != oldDevice && storageDevice != null && storageChangedHandler != null)
                {
                    storageChangedHandler(this);
                }
            }
        }

        public StorageContainer StorageContainer
        {
            get
            {
                // Returns null whenever there is no container or its device is disconnected. As a
                // side effect, it opens the selector unless the user cancelled, so callers must
                // handle null and ask again later.
                if (storageContainer == null || !storageContainer.StorageDevice.IsConnected)
                {
                    if (userCancelledSelection == false)
                        ShowSelection();
                    else
                        storageContainer = null;

                    return null;
                }

                return storageContainer;
            }
        }      

        public event StorageChangedEvent StorageChanged
        {
            add { storageChangedHandler += value; }
            remove { storageChangedHandler -= value; }
        }

        volatile bool checkForNewStorage;
        bool lastConnected;
        volatile bool isStorageSelectorShown;
        StorageDevice storageDeviceToUse;

        public StorageManager(string storageGameName)
        {
            this.storageGameName = storageGameName;
        }

        public void ShowSelection()
        {
            // Prevents a second selector while one is already open or the Guide is visible.
            if (isStorageSelectorShown == false && Guide.IsVisible == false)
            {
                isStorageSelectorShown = true;
                Guide.BeginShowStorageDeviceSelector(new AsyncCallback(StorageDeviceSelectorCallback), null);
            }
        }

        public void Update(GameTime gameTime)
        {
            if (storageDevice != null)
            {
                // Reacts only to a connected-to-disconnected change. For example, with
                // lastConnected true and IsConnected now false, the device is dropped and the
                // selector is shown. The field is set directly, so StorageChanged is not raised.
                if (storageDevice.IsConnected != lastConnected && storageDevice.IsConnected == false)
                {
                    storageDevice = null;

                    ShowSelection();
                }
                else
                {
                    lastConnected = storageDevice.IsConnected;
                }
            }
            else
            {
                // Without a device, keeps prompting unless the user cancelled or a selector result
                // is waiting to be handled.
                if (userCancelledSelection == false && checkForNewStorage == false)
                    ShowSelection();
            }

            if (checkForNewStorage)
            {
                checkForNewStorage = false;
                StorageDevice newDevice = storageDeviceToUse;

                if (newDevice != null && newDevice.IsConnected)
                {
                    if (storageContainer != null && !storageContainer.IsDisposed)
                    {
                        storageContainer.Dispose();
                    }

                    try
                    {
                        storageContainer = newDevice.OpenContainer(storageGameName);
                    }
                    catch (Exception)
                    {
                        storageContainer = null;
                    }
                }
                else
                {
                    // A null or disconnected choice is treated as a cancel, which stops further
                    // automatic prompts.
                    userCancelledSelection = true;
                }

                // Assigned last, after the container has been opened, so StorageChanged handlers
                // already see the new container. If opening failed, they see a null container.
                StorageDevice = newDevice;
            }
        }

        public bool IsStorageSelectorShown { get { return isStorageSelectorShown; } }

        void StorageDeviceSelectorCallback(IAsyncResult result)
        {
            // checkForNewStorage is set before isStorageSelectorShown is cleared. That leaves no
            // moment when both flags are false, which would let Update open a second selector
            // before the result is handled.
            storageDeviceToUse = Guide.EndShowStorageDeviceSelector(result);
            checkForNewStorage = true;
            isStorageSelectorShown = false;
        }
    }
}
