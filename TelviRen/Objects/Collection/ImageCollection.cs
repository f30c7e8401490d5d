using System;
using System.Collections.Generic;
using TelviRen.Objects.Custom;

namespace TelviRen.Objects.Collection
{
    /// <summary>
    /// The images of one group, each as the page's JSON object; on failure Success is false and
    /// ErrorMessage and Exception say why.
    /// </summary>
    public class ImageCollection
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
        public Exception Exception { get; set; }
        public List<ZalmelixDictionary<string, object>> ImageList { get; set; }
    }
}
