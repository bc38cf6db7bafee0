namespace BeltaVan.Operations
{
    /// <summary>
    /// The devices of one container: an EnumDevicesInformations whose group is the ContainerID.
    /// </summary>
    public class DeviceContainersInformations : EnumDevicesInformations
    {
        public string ContainerID
        {
            get { return this.EnumType; }
            set { this.EnumType = value; }
        }
    }
}
