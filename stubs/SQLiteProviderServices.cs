// Stand-in: Entity Framework 6 provider services for SQLite. It hands every call to the
// System.Data.SQLite.EF6 1.0.115.5 provider, but builds that provider's manifest itself, because
// the manifest's constructor calls an internal SQLiteConnection.ParseConnectionString form that
// System.Data.SQLite 2.0.4 no longer has (2.0.4 takes one more argument).
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.SQLite;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace Evsatia.Stubs
{
    public class SQLiteProviderServices : DbProviderServices
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
        private static readonly Assembly Provider = typeof(System.Data.SQLite.EF6.SQLiteProviderFactory).Assembly;
        private static readonly DbProviderServices Inner = (DbProviderServices)Provider.GetType("System.Data.SQLite.EF6.SQLiteProviderServices").GetField("Instance", Any).GetValue(null);

        public static readonly SQLiteProviderServices Instance = new SQLiteProviderServices();

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return Inner.CreateCommandDefinition(providerManifest, commandTree);
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return Inner.GetProviderManifestToken(connection);
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            var type = Provider.GetType("System.Data.SQLite.EF6.SQLiteProviderManifest");
            var manifest = FormatterServices.GetUninitializedObject(type);
            var xml = (XmlReader)type.GetMethod("GetProviderManifest", Any).Invoke(null, null);
            typeof(DbXmlEnabledProviderManifest).GetConstructor(Any, null, new[] { typeof(XmlReader) }, null).Invoke(manifest, new object[] { xml });
            var parse = typeof(SQLiteConnection).GetMethod("ParseConnectionString", Any, null, new[] { typeof(string), typeof(bool), typeof(bool), typeof(bool) }, null);
            var options = parse.Invoke(null, new object[] { manifestToken, false, true, false });
            type.GetMethod("SetFromOptions", Any).Invoke(manifest, new[] { options });
            return (DbProviderManifest)manifest;
        }
    }
}
