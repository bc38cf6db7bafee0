namespace BeltaVan.Operations
{
    /// <summary>
    /// A device found through the registry for a service: its instance id, its DeviceDesc (of the
    /// form "@oemNN.inf,%key%;Name"), its class and the service it uses.
    /// </summary>
    public class USBRegDevicesInformations
    {
        public string InstanceId { get; private set; }

        public string DeviceDesc { get; private set; }

        public string DeviceClass { get; private set; }

        public string ServiceName { get; private set; }

        /// <summary>
        /// The name after the last ';' of DeviceDesc, else the instance id.
        /// </summary>
        public string FriendlyName
        {
            get
            {
                if (string.IsNullOrEmpty(DeviceDesc))
                    return InstanceId;
                return DeviceDesc.Substring(DeviceDesc.LastIndexOf(';') + 1);
            }
        }

        public USBRegDevicesInformations(string strInstanceId, string strDeviceDesc, string strDeviceClass, string strServiceName)
        {
            InstanceId = strInstanceId;
            DeviceDesc = strDeviceDesc;
            DeviceClass = strDeviceClass;
            ServiceName = strServiceName;
        }

        /// <summary>
        /// Two entries for the same device instance are the same device.
        /// </summary>
        public override bool Equals(object obj)
        {
            USBRegDevicesInformations other = obj as USBRegDevicesInformations;
            return other != null && string.Equals(InstanceId, other.InstanceId);
        }

        public override int GetHashCode()
        {
            return InstanceId == null ? 0 : InstanceId.GetHashCode();
        }
    }
}
