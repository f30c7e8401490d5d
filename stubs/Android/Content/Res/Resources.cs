// Stands in for android.content.res.Resources: an id of the app's Resource class is found by its field
// name, and its file in the Resources folder copied beside the app (values/*.xml, layout/NAME.xml,
// drawable/NAME.png).
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources
    {
        static Dictionary<int, (string Kind, string Name)> names;

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>
        /// The colour named like the id in values/*.xml, as ARGB.
        /// </summary>
        public int GetColor(int id)
        {
            string name = Names[id].Name;
            string hex = Directory.GetFiles(Path.Combine(Folder, "values"), "*.xml")
                .SelectMany(f => XDocument.Load(f).Root.Elements("color"))
                .First(c => (string)c.Attribute("name") == name).Value.Trim().TrimStart('#');
            return unchecked((int)Convert.ToUInt32(hex, 16) | (hex.Length == 6 ? (int)0xFF000000 : 0));
        }

        public Stream OpenRawResource(int id) => File.OpenRead(FilePath(id));

        static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// The file of a layout or drawable id: Resources/KIND/NAME.*
        /// </summary>
        internal static string FilePath(int id)
        {
            (string kind, string name) = Names[id];
            return Directory.GetFiles(Path.Combine(Folder, kind), name + ".*").First();
        }

        /// <summary>
        /// The id of a name such as "@+id/webView1".
        /// </summary>
        internal static int IdOf(string reference)
        {
            string[] parts = reference.TrimStart('@', '+').Split('/');
            return Names.First(n => n.Value.Kind == parts[0] && n.Value.Name == parts[1]).Key;
        }

        /// <summary>
        /// The app's designer class (ASSEMBLY.Resource, made by the Android build tasks): id to kind
        /// (its nested class, lower case) and name (its field).
        /// </summary>
        static Dictionary<int, (string Kind, string Name)> Names => names ??= AppDomain.CurrentDomain.GetAssemblies()
            .Select(a => a.GetType(a.GetName().Name + ".Resource"))
            .Where(t => t?.GetCustomAttribute<GeneratedCodeAttribute>()?.Tool == "Xamarin.Android.Build.Tasks")
            .SelectMany(t => t.GetNestedTypes()).SelectMany(k => k.GetFields().Where(f => f.IsLiteral)
                .Select(f => (Id: (int)f.GetRawConstantValue(), Kind: k.Name.ToLowerInvariant(), f.Name)))
            .GroupBy(r => r.Id).ToDictionary(g => g.Key, g => (g.First().Kind, g.First().Name));
    }
}
