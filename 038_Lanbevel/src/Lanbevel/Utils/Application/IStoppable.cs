namespace Lanbevel.Utils.Application
{
    /// <summary>
    /// A component stopped when its lifetime scope is stopped.
    /// </summary>
    public interface IStoppable
    {
        bool IsStopped { get; }

        void Stop();
    }
}
