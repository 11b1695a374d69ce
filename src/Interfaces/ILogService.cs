using System.Reflection;

namespace ZalvoNia.Interfaces
{
    /// <summary>
    /// The service for managing the log files
    /// </summary>
    public interface ILogService
    {
        /// <summary>
        /// Initializes and configures the log service
        /// </summary>
        void Initialize(Assembly assembly, string assemblyName);
    }
}
