using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Evvevo.POS.Core.Helpers
{
    public static class ListHelper
    {
        /// <summary>
        /// To add collection of item to observable collection
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="observableCollection"></param>
        /// <param name="enumerableList"></param>
        public static void AddRange<T>(this ObservableCollection<T> observableCollection, List<T> enumerableList)
        {
            // Replacing a null target only changes the local parameter. Items added then are lost
            // to the caller.
            if (observableCollection == null)
            {
                observableCollection = new ObservableCollection<T>();
            }

            if (enumerableList != null && enumerableList.Count > 0)
            {
                // Items are added one by one, so CollectionChanged fires once per item.
                enumerableList.ForEach(observableCollection.Add);
            }
        }

        /// <summary>
        /// To add collection of item to observable collection
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="observableCollection"></param>
        /// <param name="enumerableList"></param>
        public static void AddRange<T>(this ObservableCollection<T> observableCollection, IEnumerable<T> enumerableList)
        {
            if (observableCollection == null)
            {
                observableCollection = new ObservableCollection<T>();
            }

            if (enumerableList != null)
            {
                // The input is materialised first, so a lazy sequence is enumerated only once.
                List<T> collection = enumerableList.ToList();
                if (collection != null && collection.Count > 0)
                {
                    collection.ForEach(observableCollection.Add);
                }
            }
        }

        /// <summary>
        /// To Check Empty or Null for list (not nullable)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty<T>(this List<T> list)
        {
            if (list == null || list.Count == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// To Check Empty or Null for observable collection (not nullable)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty<T>(this ObservableCollection<T> list)
        {
            if (list == null || list.Count == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// To Check Empty or Null for IEnumerable (not nullable)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> list)
        {
            // Count() walks the entire sequence for non-collection inputs, and lazy sequences are
            // enumerated an extra time.
            if (list == null || list.Count() == 0)
            {
                return true;
            }

            return false;
        }
    }
}
