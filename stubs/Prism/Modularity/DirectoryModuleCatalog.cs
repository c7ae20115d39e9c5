// Stand-in for the Prism library (only the members this program calls).
using System.IO;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Runtime.Loader;

namespace Prism.Modularity;

/// <summary>
/// A catalog of every non-abstract <see cref="IModule"/> class found in the *.dll files of
/// <see cref="ModulePath"/>. A relative path is taken from the current working directory, and
/// back slashes count as folder separators on every OS (so @".\" is the working directory).
/// Only assemblies that reference this Prism assembly are loaded; the others are left alone.
/// </summary>
public class DirectoryModuleCatalog : ModuleCatalog
{
    private static readonly HashSet<string> ProbedDirectories = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>The folder to search for module assemblies.</summary>
    public string ModulePath { get; set; }

    /// <inheritdoc />
    protected override void InnerLoad()
    {
        if (string.IsNullOrWhiteSpace(ModulePath))
            throw new InvalidOperationException("DirectoryModuleCatalog.ModulePath is not set.");

        var directory = FullDirectory(ModulePath);
        if (!Directory.Exists(directory))
            throw new InvalidOperationException($"The module directory '{directory}' does not exist.");

        AddProbingDirectory(directory);

        var prismName = typeof(IModule).Assembly.GetName().Name!;
        var files = Directory.GetFiles(directory, "*.dll").OrderBy(f => f, StringComparer.OrdinalIgnoreCase);
        var found = new List<Type>();
        foreach (var file in files)
        {
            if (!ReferencesAssembly(file, prismName)) continue;
            var assembly = LoadAssembly(file);
            if (assembly == null) continue;
            found.AddRange(LoadableTypes(assembly).Where(IsModuleClass).OrderBy(t => t.FullName, StringComparer.Ordinal));
        }

        foreach (var type in found.Distinct())
        {
            if (Modules.OfType<ModuleInfo>().Any(m => m.ModuleClass == type)) continue;
            // Two module classes of the same name in different namespaces keep distinct names.
            var name = Modules.Any(m => m.ModuleName == type.Name) ? type.FullName! : type.Name;
            AddModule(new ModuleInfo(name, type));
        }
    }

    private static string FullDirectory(string path)
    {
        if (Path.DirectorySeparatorChar != '\\')
            path = path.Replace('\\', Path.DirectorySeparatorChar);
        return Path.GetFullPath(path, Directory.GetCurrentDirectory());
    }

    private static bool IsModuleClass(Type type)
        => type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && typeof(IModule).IsAssignableFrom(type);

    // Reads the file's metadata without loading it: native DLLs and assemblies that do not
    // reference Prism cannot hold a module.
    private static bool ReferencesAssembly(string file, string assemblyName)
    {
        try
        {
            using var stream = File.OpenRead(file);
            using var pe = new PEReader(stream);
            if (!pe.HasMetadata) return false;
            var reader = pe.GetMetadataReader();
            if (!reader.IsAssembly) return false;
            foreach (var handle in reader.AssemblyReferences)
            {
                var reference = reader.GetAssemblyReference(handle);
                if (reader.StringComparer.Equals(reference.Name, assemblyName, ignoreCase: true)) return true;
            }
            return false;
        }
        catch (Exception ex) when (ex is BadImageFormatException or IOException or UnauthorizedAccessException)
        {
            return false;
        }
    }

    private static Assembly? LoadAssembly(string file)
    {
        AssemblyName name;
        try
        {
            name = AssemblyName.GetAssemblyName(file);
        }
        catch (Exception ex) when (ex is BadImageFormatException or IOException)
        {
            return null;
        }

        var loaded = AppDomain.CurrentDomain.GetAssemblies()
            .FirstOrDefault(a => string.Equals(a.GetName().Name, name.Name, StringComparison.OrdinalIgnoreCase));
        if (loaded != null) return loaded;

        try
        {
            // An assembly the application already depends on comes from its usual place.
            return AssemblyLoadContext.Default.LoadFromAssemblyName(name);
        }
        catch (FileNotFoundException)
        {
        }
        return AssemblyLoadContext.Default.LoadFromAssemblyPath(Path.GetFullPath(file));
    }

    private static IEnumerable<Type> LoadableTypes(Assembly assembly)
    {
        try
        {
            return assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException ex)
        {
            return ex.Types.Where(t => t != null)!;
        }
    }

    // A module assembly loaded from the module folder finds its own dependencies there too.
    private static void AddProbingDirectory(string directory)
    {
        lock (ProbedDirectories)
        {
            if (!ProbedDirectories.Add(directory)) return;
        }
        AssemblyLoadContext.Default.Resolving += (context, name) =>
        {
            var candidate = Path.Combine(directory, name.Name + ".dll");
            return File.Exists(candidate) ? context.LoadFromAssemblyPath(candidate) : null;
        };
    }
}
