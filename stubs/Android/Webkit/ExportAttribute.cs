// Stands in for Java.Interop.ExportAttribute: the Java name under which a method is exposed
// (here the name the page calls on an object given to AddJavascriptInterface).
namespace Java.Interop
{
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class ExportAttribute : System.Attribute
    {
        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
