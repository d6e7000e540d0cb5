using System.Collections.Generic;
using Models;
using UnityEngine;

namespace Controllers
{
    /// <summary>
    /// Объекты в пуле.
    /// Класс для переиспользования объектов в режиме для оптимизации.
    /// </summary>
    public class ObjectPoolController : MonoBehaviour
    {
        /// <summary>
        /// Контейнер, куда помещаются кэшированные объекты.
        /// </summary>
        private GameObject _poolRoot;

        /// <summary>
        /// Объекты поделены по типу. На каждый тип отдельный стэк.
        /// </summary>
        private readonly Dictionary<string, List<IPoolObject>> _pool = new Dictionary<string, List<IPoolObject>>();

        public void Initialize()
        {
            _poolRoot = new GameObject();
            _poolRoot.name = "PoolRoot";
            _poolRoot.transform.parent = gameObject.transform;
            _poolRoot.transform.localPosition = Vector3.zero;
            _poolRoot.transform.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// Помещает объект в пул.
        /// </summary>
        /// <param name="key">TagPool object</param>
        /// <param name="obj">Object for pool</param>
        /// <param name="changeTransformParent">Change parent root pool container for object transform</param>
        public void Push(string key, IPoolObject obj, bool changeTransformParent = true)
        {
            // Pushing the same object twice adds it twice, and it can then be popped twice.
            if (!_pool.ContainsKey(key))
            {
                _pool.Add(key, new List<IPoolObject>());
            }

            _pool[key].Add(obj);

            if (changeTransformParent)
            {
                // Pooled objects are kept under the pool root so they stay out of the scene
                // hierarchy.
                obj.GetCachedTransform().SetParent(_poolRoot.transform);
            }

            // The object is deactivated after its return callback, so the callback still runs on
            // an active object.
            obj.OnObjectPulled();
            obj.GetCachedTransform().gameObject.SetActive(false);
        }

        /// <summary>
        /// Достает из пула объект определенного типа.
        /// </summary>
        /// <param name="key">TagPool object</param>
        public IPoolObject Pop(string key)
        {
            // Returns null for an unknown key or an empty list; the caller must create a new
            // object.
            if (_pool.ContainsKey(key))
            {
                List<IPoolObject> stackPool = _pool[key];
                if (stackPool != null && stackPool.Count > 0)
                {
                    // Taking from the end of the list avoids shifting the remaining entries.
                    var obj = stackPool[stackPool.Count - 1];
                    stackPool.RemoveAt(stackPool.Count - 1);

                    obj.OnObjectGetFromPull();
                    obj.GetCachedTransform().gameObject.SetActive(true);

                    return obj;
                }
            }

            return null;
        }

        /// <summary>
        /// Очищает все объекты.
        /// </summary>
        public void ClearAll()
        {
            if (_poolRoot != null)
            {
                var poolRootTr = _poolRoot.transform;
                // Iterates backwards because children are being destroyed while indexing.
                for (int i = poolRootTr.childCount - 1; i >= 0; i--)
                {
                    Destroy(poolRootTr.GetChild(i).gameObject);
                }
            }

            // Objects pushed without reparenting are not under the root and are only dropped from
            // the lists, not destroyed.
            _pool.Clear();
        }
    }
}
