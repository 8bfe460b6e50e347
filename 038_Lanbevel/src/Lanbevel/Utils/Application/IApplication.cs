using Autofac;

namespace Lanbevel.Utils.Application
{
    /// <summary>
    /// The application started by an <see cref="ApplicationHost"/>.
    /// </summary>
    public interface IApplication
    {
        void Register(ContainerBuilder builder);

        void Start();

        void Stop();

        void Update(string[] args);

        void ActivateMainWindow();
    }
}
