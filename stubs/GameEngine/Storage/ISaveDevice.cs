// Stand-in for the maker's engine (GameEngine.Storage): a place to save files, and the save device's events.
using System;
using System.IO;

namespace GameEngine.Storage
{
    public delegate void SaveAction(StreamWriter writer);

    public delegate void LoadAction(StreamReader reader);

    public interface ISaveDevice
    {
        bool Save(string fileName, SaveAction saveAction);

        bool Load(string fileName, LoadAction loadAction);
    }

    public enum SaveDeviceEventResponse
    {
        Nothing,
        Force,
        Rebind
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }
}
