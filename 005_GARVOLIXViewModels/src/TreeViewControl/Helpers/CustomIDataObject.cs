/*
 * Carries tree-node drag data through WPF's IDataObject interface. NodeDataObject keeps a
 * hashtable from format name to payload. Its public SetData(object) wraps the payload in a
 * NodeDataContainer and registers it under every format that a WPF DataObject reports for that
 * payload. When the container is serialized, it pins a GCHandle to the payload and writes only the
 * handle value and the current AppDomain name. Deserializing in the same AppDomain recovers the
 * original object through that handle and frees it, so the payload itself never passes through the
 * stream.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows;

namespace GARVOLIX.ViewModels.TreeViewControl.Helpers
{
    [Serializable]// Allows drag n drop between AppDomains
    public class NodeDataContainer : ISerializable
    {
        public object Data { get; set; }
 
        public NodeDataContainer(object data)
        {
            Data = data;
        }
 
        // Deserialization constructor
        protected NodeDataContainer(SerializationInfo info, StreamingContext context)
        {
            // The AppDomain name is read first so the handle is resolved only in the domain that
            // allocated it; in any other domain Data is left null.
            string appDomainName = (string)info.GetValue("appDomainName", typeof(string));
            //if we are deserializing on the same AppDomain then do pointer magic and get the data directly
            if (appDomainName == AppDomain.CurrentDomain.FriendlyName)
            {
                IntPtr dataAddress = (IntPtr)info.GetValue("dataAddress", typeof(IntPtr));
                GCHandle objAddr = GCHandle.FromIntPtr(dataAddress);
                Data = objAddr.Target;
                // Releases the handle allocated in GetObjectData, so each recorded handle value is
                // good for a single deserialization.
                objAddr.Free();
            }
        }
 
        // Since an AppDomain is always on the
        // same machine we can do pointer magic to
        // get the raw object data
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // GCHandle.Alloc with the default Normal type keeps Data reachable until the matching
            // Free in the deserialization constructor.
            GCHandle handle = GCHandle.Alloc(Data);
            IntPtr addr = GCHandle.ToIntPtr(handle);
            info.AddValue("dataAddress", addr);
            info.AddValue("appDomainName", AppDomain.CurrentDomain.FriendlyName);
        }
    }
 
    public class NodeDataObject : IDataObject
    {
        private readonly Hashtable _data = new Hashtable();
 
        public NodeDataObject()
        {
        }

        public NodeDataObject(object data)
        {
            SetData(data);
        }

        public NodeDataObject(string format, object data)
        {
            SetData(format, data);
        }

        public object GetData(string format, bool autoConvert)
        {
            return _data[format];
        }
 
        public object GetData(string format)
        {
            return _data[format];
        }
 
        /// <summary>
        /// Type formats are keyed by the type's full name, so GetData(Type) finds data stored with
        /// SetData(Type) or with a string format equal to that name.
        /// </summary>
        public object GetData(Type format)
        {
            return _data[format.FullName];
        }

        public void SetData(string format, object data)
        {
            _data[format] = data;
        }
 
        public void SetData(Type format, object data)
        {
            _data[format.FullName] = data;
        }
 
        public void SetData(string format, object data, bool autoConvert)
        {
            _data[format] = data;
        }
 
        public bool GetDataPresent(string format)
        {
            return GetDataPresent(format, true);
        }
 
        public bool GetDataPresent(Type format)
        {
            return _data.ContainsKey(format.FullName);
        }
 
        public string[] GetFormats()
        {
            // Copies the keys into an array sized from the current count, so the caller gets a
            // snapshot rather than the live key collection.
            var formats = new string[_data.Keys.Count];
            _data.Keys.CopyTo(formats, 0); 
            return formats;
        }

        public string[] GetFormats(bool autoConvert)
        {
            return GetFormats();
        }

        private void SetData(object data, string format)
        {
            var container = new NodeDataContainer(data);
            // With no format given, the payload is stored under each format a WPF DataObject would
            // offer for it, and every one of those keys points to the same container instance.
            if (String.IsNullOrEmpty(format))
            {
                var realDataObject = new DataObject(data);
                foreach (var realFormat in realDataObject.GetFormats())
                    _data[realFormat] = container;
            }
            else
            {
                _data[format] = container;
            }
        }
 
        public void SetData(object data)
        {
            SetData(data, null);
        }
 
        public bool GetDataPresent(string format, bool autoConvert)
        {
            return _data.ContainsKey(format);
        }
    }
}
