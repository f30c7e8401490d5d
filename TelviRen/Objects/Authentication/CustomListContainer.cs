using System.Collections.Generic;

namespace TelviRen.Objects.Authentication
{
    /// <summary>
    /// The cookie jar in a form that can be stored as JSON.
    /// </summary>
    public class CustomListContainer
    {
        public List<CustomContainer> Cookies { get; set; } = new List<CustomContainer>();
    }

    /// <summary>
    /// One cookie; Domain is the host that set it.
    /// </summary>
    public class CustomContainer
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Domain { get; set; }
    }
}
