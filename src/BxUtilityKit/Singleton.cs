namespace BxUtilityKit
{

    /// <summary>
    /// Singleton pattern to be used for classes which needs a common instance for them all.
    /// More information on: http://msdn.microsoft.com/en-us/library/ff650316.aspx
    /// </summary>
    public class Singleton
    {
        // ================================================================================
        // Definition ----------------------------
        // --------------------------------------------------------------------------------

        /// <summary>
        /// Protected constructor to avoid direct class instatiation.
        /// </summary>
        protected Singleton() { }

        /// <summary>
        /// Static instance property.
        /// </summary>
        public static Singleton Instance
        {
            get
            {
                // The unlocked check skips the lock once the instance exists. The second check
                // inside the lock stops two threads that both saw null from each creating one.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            // Always creates the base type, even when reached through a subclass
                            // name.
                            instance = new Singleton();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Volatile instance of the Singleton class.
        /// </summary>
        private static volatile Singleton instance;

        /// <summary>
        /// Synchronized root object used to lock instantiation check and creation.
        /// </summary>
        private static object syncRoot = new object();
    }
}
