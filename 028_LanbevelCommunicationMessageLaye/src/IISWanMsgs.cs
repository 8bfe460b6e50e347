using Lanbevel.Common.DataTypes;


namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface der MessageLayer (AddIn-Interface) für die Backoffice IS (Restart).
    /// </summary>
    public interface IISWanMsgs : IAddInBaseISEvents, IAddInBase, IMessageGroup, IPasswordCheck
    {
        /// <summary>
        /// Wan region is available.
        /// </summary>
        event WanRegionEventHandler OnWanRegion;

        /// <summary>
        /// Wan region is not available any more.
        /// </summary>
        event WanRegionEventHandler OnWanRegionDisconnected;

        /// <summary>
        /// Execs get wan region table.
        /// </summary>
        void ExecGetWANRegions();

        /// <summary>
        /// Execs connect to the given wan region.
        /// </summary>
        void ExecConnectToRegion(IWANRegion wanRegion);
    }
}
