// Stand-in for the MongoDB.Entities library, handing the real work on to MongoDB.Driver.
using System.Runtime.CompilerServices;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Conventions;

namespace MongoDB.Entities;

/// <summary>
/// Registers, once and before entity class maps are built, the driver convention this library
/// needs: Many&lt;,&gt; properties are links kept in join collections, never fields of the document.
/// It runs when this assembly is first used (module initializer), and again harmlessly from DB and
/// Entity.
/// </summary>
internal static class EntityConventions
{
    private static int _registered;

#pragma warning disable CA2255 // a library registering its serialization conventions on load is intended
    [ModuleInitializer]
#pragma warning restore CA2255
    internal static void OnLoad() => Register();

    internal static void Register()
    {
        if (Interlocked.Exchange(ref _registered, 1) == 1) return;
        var pack = new ConventionPack { new UnmapManyConvention() };
        ConventionRegistry.Register("MongoDB.Entities", pack, _ => true);
    }

    private sealed class UnmapManyConvention : ConventionBase, IPostProcessingConvention
    {
        public void PostProcess(BsonClassMap classMap)
        {
            foreach (var memberMap in classMap.DeclaredMemberMaps.ToList())
            {
                var type = memberMap.MemberType;
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Many<,>))
                    classMap.UnmapMember(memberMap.MemberInfo);
            }
        }
    }
}
