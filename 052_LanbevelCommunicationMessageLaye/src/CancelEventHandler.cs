namespace Lanbevel.Communication.MessageLayer 
{
    /// <summary>
    /// Handler without arguments for cancel notifications.
    /// </summary>
    public delegate void CancelEventHandler();
}
