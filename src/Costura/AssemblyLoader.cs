/*
 * Resolves assembly load requests the runtime cannot satisfy by serving assemblies embedded as
 * manifest resources of the executing assembly. Attach hooks ResolveAssembly into
 * AppDomain.AssemblyResolve. ResolveAssembly first reuses an already-loaded assembly with the same
 * name and culture. Failing that, it looks up a lowercased, culture-prefixed key in the maps
 * filled by the static constructor, inflating ".zip" resources and loading symbols too when a
 * symbol entry exists. Names that fail are recorded in nullCache so repeat requests return null at
 * once, and the three dictionaries are static state shared by every call with no locking.
 */
namespace Costura
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Reflection;
    static class AssemblyLoader
    {
        /// <summary>
        /// Full requested name strings that had no embedded resource; only key presence matters and
        /// the value is unused. Entries are never removed, so a name that fails once fails fast for
        /// the rest of the process.
        /// </summary>
        static readonly Dictionary<string, bool> nullCache = new Dictionary<string, bool>();

        /// <summary>
        /// Maps a lowercase simple name, prefixed with "culture." for satellite assemblies, to the
        /// manifest resource holding that assembly's image.
        /// </summary>
        static readonly Dictionary<string, string> assemblyNames = new Dictionary<string, string>();
        /// <summary>
        /// Uses the same keys as assemblyNames but for symbol resources; only some assemblies have
        /// one, and a missing entry just means loading without symbols.
        /// </summary>
        static readonly Dictionary<string, string> symbolNames = new Dictionary<string, string>();
        /// <summary>
        /// A null culture maps to an empty string so neutral assemblies compare equal whether their
        /// CultureInfo is null or invariant, whose Name is empty.
        /// </summary>
        static string CultureToString(CultureInfo culture)
        {
            if (culture == null)
            {
                return "";
            }
            return culture.Name;
        }

        /// <summary>
        /// Matches only by simple name and culture, case-insensitively, ignoring version and public
        /// key token, so a request for version 2 returns an already-loaded version 1; the first
        /// match in GetAssemblies order wins.
        /// </summary>
        static Assembly ReadExistingAssembly(AssemblyName name)
        {
            var currentDomain = AppDomain.CurrentDomain;
            var assemblies = currentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                var assemblyName = assembly.GetName();
                if (string.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase)
                    && string.Equals(CultureToString(assemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }

            return null;
        }
        static void CopyTo(Stream source, Stream destination)
        {
            var buffer = new byte[81920];
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Names ending in ".zip" hold raw Deflate data, which is inflated fully into a
        /// MemoryStream rewound to 0 so it stays readable and has a Length after the resource
        /// stream is disposed. Other names return the resource stream directly, or null if no such
        /// resource exists.
        /// </summary>
        static Stream LoadStream(string fullname)
        {
            var thisAssembly = Assembly.GetExecutingAssembly();
            if (fullname.EndsWith(".zip"))
            {
                using (var arch = thisAssembly.GetManifestResourceStream(fullname))
                using (var compr = new DeflateStream(arch, CompressionMode.Decompress))
                {
                    var memStream = new MemoryStream();
                    CopyTo(compr, memStream);
                    memStream.Position = 0;

                    return memStream;
                }

            }
            return thisAssembly.GetManifestResourceStream(fullname);
        }

        /// <summary>
        /// Returns null when the key is absent, which callers treat as not embedded.
        /// </summary>
        static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            string resourceName;

            if (resourceNames.TryGetValue(name, out resourceName))
            {
                return LoadStream(resourceName);
            }

            return null;
        }

        /// <summary>
        /// Sizes the buffer from stream.Length, so the stream must be seekable, as the MemoryStream
        /// from LoadStream is.
        /// </summary>
        static byte[] ReadStream(Stream stream)
        {
            var buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            return buffer;
        }


        /// <summary>
        /// Builds the lookup key: name "CommonLibrary" with culture "de" becomes
        /// "de.commonlibrary", and a neutral culture gives "commonlibrary".
        /// </summary>
        static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            var assemblyName = requestedAssemblyName.Name.ToLowerInvariant();
            if (requestedAssemblyName.CultureInfo != null && !string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                assemblyName = string.Format("{0}.{1}", requestedAssemblyName.CultureInfo.Name, assemblyName);
            }

            byte[] assemblyData;

            // A missing assembly resource returns null, which ResolveAssembly then records in
            // nullCache.
            using (var stream = LoadStream(assemblyNames, assemblyName))
            {
                if (stream == null)
                {
                    return null;
                }

                assemblyData = ReadStream(stream);
            }

            // Symbols are optional; when present they are passed to Assembly.Load with the image.
            using (var stream = LoadStream(symbolNames, assemblyName))
            {
                if (stream != null)
                {
                    var symbolData = ReadStream(stream);
                    return Assembly.Load(assemblyData, symbolData);
                }
            }

            return Assembly.Load(assemblyData);
        }


        /// <summary>
        /// Runs before any static member is used, so the maps are filled before ResolveAssembly
        /// first reads them. Keys must be lowercase to match the key built in
        /// ReadFromEmbeddedResources, and Add throws on a duplicate key.
        /// </summary>
        static AssemblyLoader()
        {
            assemblyNames.Add("commonlibrary", "costura.commonlibrary.dll.zip");
            symbolNames.Add("commonlibrary", "costura.commonlibrary.pdb.zip");
            assemblyNames.Add("dbscripter.data", "costura.dbscripter.data.dll.zip");
            symbolNames.Add("dbscripter.data", "costura.dbscripter.data.pdb.zip");
            assemblyNames.Add("dbscripter.domain", "costura.dbscripter.domain.dll.zip");
            symbolNames.Add("dbscripter.domain", "costura.dbscripter.domain.pdb.zip");
            assemblyNames.Add("dbscripter.service", "costura.dbscripter.service.dll.zip");
            symbolNames.Add("dbscripter.service", "costura.dbscripter.service.pdb.zip");
            assemblyNames.Add("microsoft.practices.unity.configuration", "costura.microsoft.practices.unity.configuration.dll.zip");
            assemblyNames.Add("microsoft.practices.unity", "costura.microsoft.practices.unity.dll.zip");
            assemblyNames.Add("microsoft.practices.unity.registrationbyconvention", "costura.microsoft.practices.unity.registrationbyconvention.dll.zip");
            assemblyNames.Add("microsoft.sqlserver.connectioninfo", "costura.microsoft.sqlserver.connectioninfo.dll.zip");
            assemblyNames.Add("microsoft.sqlserver.connectioninfoextended", "costura.microsoft.sqlserver.connectioninfoextended.dll.zip");
            assemblyNames.Add("microsoft.sqlserver.management.sdk.sfc", "costura.microsoft.sqlserver.management.sdk.sfc.dll.zip");
            assemblyNames.Add("microsoft.sqlserver.smo", "costura.microsoft.sqlserver.smo.dll.zip");
            assemblyNames.Add("microsoft.sqlserver.smoextended", "costura.microsoft.sqlserver.smoextended.dll.zip");
            assemblyNames.Add("microsoft.sqlserver.sqlclrprovider", "costura.microsoft.sqlserver.sqlclrprovider.dll.zip");
            assemblyNames.Add("microsoft.sqlserver.sqlenum", "costura.microsoft.sqlserver.sqlenum.dll.zip");
        }

        /// <summary>
        /// Held in a static field so the same delegate instance stays reachable and can be
        /// unhooked.
        /// </summary>
        static ResolveEventHandler handler;
        /// <summary>
        /// ModuleInitializer makes the runtime call Attach when this module loads, before its other
        /// code runs, so the handler is in place before any embedded dependency is needed.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        public static void Attach()
        {
            var currentDomain = AppDomain.CurrentDomain;

            handler = (sender, e) =>
                {
                    return ResolveAssembly(e.Name);
                };

            currentDomain.AssemblyResolve += handler;
        }
        /// <summary>
        /// Checks in order: the negative cache, already-loaded assemblies, then embedded resources.
        /// </summary>
        public static Assembly ResolveAssembly(string assemblyName)
        {
            if (nullCache.ContainsKey(assemblyName))
            {
                return null;
            }
            var requestedAssemblyName = new AssemblyName(assemblyName);
            var assembly = ReadExistingAssembly(requestedAssemblyName);
            if (assembly != null)
            {
                return assembly;
            }


            assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, requestedAssemblyName);
            if (assembly == null)
            {
                // Keyed on the full display string, so the same simple name with a different
                // version gets a separate entry.
                nullCache.Add(assemblyName, true);
                // Only when the flags equal exactly Retargetable does it fall back to a normal
                // load by name; otherwise null tells the runtime the lookup failed.
                if (requestedAssemblyName.Flags == AssemblyNameFlags.Retargetable)
                {
                    assembly = Assembly.Load(requestedAssemblyName);
                }
            }

            return assembly;
        }
    }
}
