/*
 * Finds windows by item type through one installed factory: a subclass assigned to Singleton
 * builds a finder per type, and Find runs one search with it and then disposes it. Until Singleton
 * is set, both static calls throw.
 */
using System;

namespace ObroVik.Extensions {
    internal class FindWindowFactory: IDisposable {
        // Find window with ItemType type
        public static IntPtr Find(ObdelixItemType ItemType, IntPtr HostHandle, FindWindowCondition condition) {
            // The using block disposes the finder even when Find throws.
            using (FindWindowObject findItemObj = CreateFindWindowObject(ItemType)) {
                return findItemObj.Find(HostHandle, condition);
            }
        }

        // Instansiates an object of a specific type
        public static FindWindowObject CreateFindWindowObject(ObdelixItemType ItemType) {
            if (singleton != null)
                return singleton.CreateSpecificFindWindowObject(ItemType);
            else
                throw new Exception("FindWindowFactory.GetFindWindowObject: Singleton is null.");
        }

        // Overidable Factory Method

        public virtual FindWindowObject CreateSpecificFindWindowObject(ObdelixItemType ItemType) {
            // The base factory supplies no finder; an installed subclass overrides this to return
            // one for ItemType.
            return null;
        }

        // Singleton
        private static FindWindowFactory singleton = null;
        public static FindWindowFactory Singleton {
            get { return singleton; }
            set {
                // A factory can be installed only while none is; to replace it, DisposeSingleton
                // must run first.
                if (singleton != null)
                    throw new Exception("The FindWindowFactory singleton already exists.");
                singleton = value;
            }
        }

        // Destroy singleton
        public static void DisposeSingleton() {
            if (singleton != null) {
                singleton.Dispose();
                singleton = null;
            }
        }

        #region IDisposable Members

        public virtual void Dispose() {
        }

        #endregion
    }
}
