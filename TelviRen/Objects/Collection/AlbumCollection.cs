using System;
using System.Collections.Generic;
using TelviRen.Objects.Custom;

namespace TelviRen.Objects.Collection
{
    /// <summary>
    /// The groups the page starts from (all photos, then each album), each as the page's JSON
    /// object; on failure Success is false and ErrorMessage and Exception say why.
    /// </summary>
    public class AlbumCollection
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
        public Exception Exception { get; set; }
        public List<ZalmelixDictionary<string, object>> AlbumAssets { get; set; }
    }
}
