// Stand-in for the Android platform's resources: the app's Resource constants and its Resources/ files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content.Res;

namespace Android
{
    /// <summary>Maps the app's Resource constants to the names of its resource files, both ways.</summary>
    public static class ResourceTable
    {
        private static readonly Dictionary<int, (string Type, string Name)> names = new Dictionary<int, (string, string)>();
        private static readonly Dictionary<(string, string), int> ids = new Dictionary<(string, string), int>();
        private static readonly HashSet<Assembly> registered = new HashSet<Assembly>();

        public static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void Register(Assembly assembly)
        {
            lock (names)
            {
                if (!registered.Add(assembly)) return;
                var resource = assembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.DeclaringType == null);
                if (resource == null) return;
                foreach (var nested in resource.GetNestedTypes())
                {
                    var type = nested.Name.ToLowerInvariant();
                    foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral))
                    {
                        var id = (int)field.GetRawConstantValue();
                        names[id] = (type, field.Name);
                        ids[(type, field.Name)] = id;
                    }
                }
            }
        }

        public static (string Type, string Name) NameOf(int id) =>
            names.TryGetValue(id, out var name) ? name : throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));

        public static int IdOf(string type, string name) => ids.TryGetValue((type, name), out var id) ? id : 0;

        public static XDocument Layout(int id)
        {
            var (type, name) = NameOf(id);
            return XDocument.Load(Path.Combine(Folder, type, name + ".xml"));
        }

        /// <summary>The value of a resource of the values files (string, color).</summary>
        public static string Value(int id)
        {
            var (type, name) = NameOf(id);
            var value = Directory.GetFiles(Path.Combine(Folder, "values"), "*.xml")
                .SelectMany(f => XDocument.Load(f).Root.Elements(type))
                .FirstOrDefault(e => (string)e.Attribute("name") == name);
            if (value == null) throw new Resources.NotFoundException(type + "/" + name);
            return value.Value.Replace("\\'", "'").Replace("\\\"", "\"");
        }
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        /// <summary>
        /// Reads only the unqualified values folder, with no locale or configuration qualifiers as
        /// Android resolves them.
        /// </summary>
        public string GetString(int id) => ResourceTable.Value(id);

        /// <summary>
        /// defPackage is ignored, and a full "package:type/name" string is not parsed as Android's
        /// GetIdentifier accepts.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage) => ResourceTable.IdOf(defType, name);
    }
}
