// Stands in for android.view.LayoutInflater: a layout file (Resources/layout/NAME.xml) becomes views by
// tag (a full class name such as android.webkit.WebView, or a short one looked up as Android does), with
// the ids named in android:id.
using System;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        readonly Context context;

        LayoutInflater(Context context)
        {
            this.context = context;
        }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view = Create(XDocument.Load(Resources.FilePath(resource)).Root);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        View Create(XElement element)
        {
            string tag = element.Name.LocalName;
            string[] names = tag.Contains('.')
                ? new[] { string.Join(".", tag.Split('.').Select(s => char.ToUpperInvariant(s[0]) + s.Substring(1))) }
                : new[] { "Android.Widget.", "Android.Webkit.", "Android.Views." }.Select(p => p + tag).ToArray();
            // A tag that names no stub type becomes a plain ViewGroup if it has children, else a
            // plain View, unlike Android, which throws an InflateException.
            Type type = names.Select(n => typeof(View).Assembly.GetType(n)).FirstOrDefault(t => t != null)
                ?? (element.HasElements ? typeof(ViewGroup) : typeof(View));
            var view = (View)Activator.CreateInstance(type, context);
            string id = (string)element.Attribute(android + "id");
            if (id != null)
            {
                view.Id = Resources.IdOf(id);
            }
            foreach (XElement child in element.Elements())
            {
                ((ViewGroup)view).AddView(Create(child));
            }
            return view;
        }
    }
}
