// Small working replacement for EZ Pooling (EZ_Pooling.EZ_PoolManager): Spawn reuses a despawned copy of the
// prefab or instantiates one, places and activates it and sends OnSpawned; Despawn sends OnDespawned and
// deactivates it. Despawning an object that is not spawned is ignored.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EZ_Pooling
{
    public static class EZ_PoolManager
    {
        static readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        static readonly HashSet<Transform> despawned = new HashSet<Transform>();

        internal static void Reset() { prefabOf.Clear(); despawned.Clear(); }

        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            var instance = despawned.FirstOrDefault(t => prefabOf[t] == prefab);
            if (instance == null) prefabOf[instance = Object.Instantiate(prefab)] = prefab;
            despawned.Remove(instance);
            instance.position = position;
            instance.rotation = rotation;
            instance.gameObject.SetActive(true);
            instance.gameObject.SendMessage("OnSpawned");
            return instance;
        }

        public static void Despawn(Transform instance)
        {
            if (!prefabOf.ContainsKey(instance) || !despawned.Add(instance)) return;
            instance.gameObject.SendMessage("OnDespawned");
            instance.gameObject.SetActive(false);
        }
    }
}
