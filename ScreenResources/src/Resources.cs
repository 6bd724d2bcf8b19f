/*
 * Finds resources embedded in this assembly by a path-like name and returns them as a stream, text
 * or bytes. The manifest names are listed once, on first use, with the
 * assembly-name-plus-"Resources." prefix removed, and each lookup normalizes its path before
 * matching against that list. GetString, GetStringAsync and GetBytes all go through GetStream, so
 * they share its not-found rule: throw by default, or return null when throwIfNotFound is false.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

#nullable enable

namespace ScreenResources
{
    public static class Resources
    {
        private static readonly Assembly Assembly = typeof(Resources).GetTypeInfo().Assembly;
        private static readonly string AssemblyName = Assembly.GetName().Name;
        private static string EmbeddedPrefix = AssemblyName + ".Resources.";

        /// <summary>
        /// Lazy defers the reflection call to the first access and then reuses the same array for
        /// every lookup.
        /// </summary>
        private static Lazy<string[]> _containedResources = new Lazy<string[]>(GetResourceList);

        public static string[] ContainedResources { get { return _containedResources.Value; } }

        static string[] GetResourceList()
        {
            // Replace removes the prefix wherever it occurs in a name, not only at its start.
            return Assembly.GetManifestResourceNames().Select(r => r.Replace(EmbeddedPrefix, "")).ToArray();
        }

        //Static members

        public static System.Collections.Generic.IEnumerable<string> GetResourceEntries(string path)
        {
            // For example, "\Images\Logo.PNG" becomes "images.logo.png"; trimming comes after
            // backslashes become slashes, so outer backslashes are trimmed too.
            path = path.ToLowerInvariant().Replace('\\', '/').Trim('/').Replace('/', '.');
            foreach (var n in _containedResources.Value)
            {
                // Entries are yielded as stored in the list, with their original casing.
                if (n.StartsWith(path, StringComparison.OrdinalIgnoreCase))
                    yield return n;
            }
        }

        public static Stream? GetStream(string path, bool throwIfNotFound = true)
        {
            path = path.ToLowerInvariant().Replace('\\', '/').Trim('/').Replace('/', '.');
            foreach (var n in _containedResources.Value)
            {
                if (path.Equals(n, StringComparison.OrdinalIgnoreCase))
                {
                    // The prefix is added back because the cached list holds stripped names.
                    Stream? stream = Assembly.GetManifestResourceStream(EmbeddedPrefix + n);
                    if (stream == null && throwIfNotFound)
                        throw new Exception("Resource not found for: " + path);

                    return stream;
                }
            }
            if (throwIfNotFound)
                throw new Exception("Resource not found for: " + path);
            return null;            
        }

        public static string? GetString(string path, bool throwIfNotFound = true)
        {
            // GetStream returns null here only when throwIfNotFound is false.
            using (var stream = GetStream(path, throwIfNotFound))
            {
                if (stream == null)
                    return null;

                using (var reader = new StreamReader(stream))
                    return reader.ReadToEnd();

            }
        }

        public static Task<string>? GetStringAsync(string path, bool throwIfNotFound = true)
        {
            var stream = GetStream(path, throwIfNotFound);
            if (stream == null)
                return null;

            // The reader, and the stream with it, is disposed only when the read has finished.
            var reader = new StreamReader(stream);
            // Unwrap turns the continuation's nested task into a Task<string>, so a failed read
            // still faults the returned task.
            return reader.ReadToEndAsync().ContinueWith(read => { reader.Dispose(); return read; }, TaskScheduler.Default).Unwrap();
        }

        public static byte[]? GetBytes(string path, bool throwIfNotFound = true)
        {
            using (var stream = GetStream(path, throwIfNotFound))
            {
                if (stream == null)
                    return null;

                using (var reader = new BinaryReader(stream))
                    return reader.ReadBytes((int)stream.Length);
            }
        }
    }
}
