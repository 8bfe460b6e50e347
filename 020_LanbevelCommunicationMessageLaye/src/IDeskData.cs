namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that represents subscribers (desk) information, including volume and desk connection data.
    /// </summary>
    public interface IDeskData : ISubscriberData, IClientData
    {
        /// <summary>
        /// The raw volume bytes, one per volume index; GetVolume reads one of them.
        /// </summary>
        byte[] Volumes { get; set; }

        /// <summary>
        /// This reads one entry of Volumes by its index.
        /// </summary>
        byte GetVolume(int index);

        /// <summary>
        /// This is the raw array behind GetVolumeEx.
        /// </summary>
        byte[] VolumesEx { get; set; }

        /// <summary>
        /// This reads one entry of VolumesEx by its index.
        /// </summary>
        byte GetVolumeEx(int index);

        IVolumeInfo HeadsetVolume { get; set; }
    }
}
