/*
 * On Awake, loads the Map prefab asynchronously, instantiates it, then destroys this loader
 * object.
 */
using UnityEngine;

public class MapBodyLoader : MonoBehaviour
{
    void Awake()
    {
        ResourceLoader.LoadAsync<GameObject>("Map", g =>
        {
            g.Instantiate<GameObject>();
            Destroy(gameObject);
        }, ResourceLoader.DataFolder.MapUI);
    }
}
