namespace Scan {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Kept in the repository rather than generated at build time, since the WPF markup pass
    // compiles the pages before generated classes exist. Edit Resource.resx and this file together.
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Resource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Scan.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  is still running.
        /// </summary>
        internal static string IsStillRunningText {
            get {
                return ResourceManager.GetString("IsStillRunningText");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PC IP address.
        /// </summary>
        internal static string IPText {
            get {
                return ResourceManager.GetString("IPText");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No scanners found.
        /// </summary>
        internal static string NoScannersFoundText {
            get {
                return ResourceManager.GetString("NoScannersFoundText");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available scanners.
        /// </summary>
        internal static string AvailableScannersText {
            get {
                return ResourceManager.GetString("AvailableScannersText");
            }
        }
    }
}
