// Stand-in for DevExpress XPO's XpoDefault, IDataLayer and SimpleDataLayer (DevExpress.Xpo): opening the
// XmlDataSet provider from a connection string and handing it to units of work.
using System;
using System.Linq;
using DevExpress.Xpo.DB;

namespace DevExpress.Xpo
{
    public static class XpoDefault
    {
        /// <summary>
        /// Opens the store named by "XpoProvider=XmlDataSet;Data Source=FILE": the objects kept in
        /// FILE are read when it exists. Other providers are not part of the stand-in.
        /// </summary>
        public static IDataStore GetConnectionProvider(string connectionString, AutoCreateOption autoCreateOption)
        {
            var parts = connectionString.Split(';')
                                        .Select(p => p.Split(new[] { '=' }, 2))
                                        .Where(p => p.Length == 2)
                                        .ToDictionary(p => p[0].Trim(), p => p[1].Trim(), StringComparer.OrdinalIgnoreCase);
            parts.TryGetValue("XpoProvider", out string provider);
            parts.TryGetValue("Data Source", out string dataSource);
            if (!string.Equals(provider, "XmlDataSet", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(dataSource))
            {
                throw new ArgumentException($"Only the XmlDataSet provider with a Data Source is available: {connectionString}");
            }

            return new XmlDataSetStore(dataSource, autoCreateOption);
        }
    }

    public interface IDataLayer
    {
    }

    /// <summary>A data layer over one store.</summary>
    public class SimpleDataLayer : IDataLayer
    {
        public SimpleDataLayer(IDataStore provider)
        {
            ConnectionProvider = provider ?? throw new ArgumentNullException(nameof(provider));
        }

        public IDataStore ConnectionProvider { get; }
    }
}
