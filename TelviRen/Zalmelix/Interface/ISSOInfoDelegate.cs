using System.Collections.Generic;

namespace Zalmelix.Interface
{
    /// <summary>
    /// Interface to provide authanication to java script calls
    /// </summary>
    public interface ISSOInfoDelegate
    {
        /// <summary>
        /// ProductPageController returns an empty dictionary here.
        /// </summary>
        Dictionary<string, string> SSOInfoGetSSOAuthInfo();
    }
}
