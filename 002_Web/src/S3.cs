/*
 * Provides one persistent GameObject named S3 that carries an S3 component, found or created on
 * the first call and kept across scene loads.
 */
using UnityEngine;

public class S3 : MonoBehaviour
{
    private const string ObjectName = "S3";

    public static S3 CreateOrGet()
    {
        if (instatnce_ == null)
        {
            var gameObject = GameObject.Find(ObjectName);
            if (gameObject == null)
            {
                gameObject = new GameObject(ObjectName, typeof(S3));
            }
            // An object found by name is also kept across loads, and gets the component if it
            // lacks one.
            GameObject.DontDestroyOnLoad(gameObject);
            instatnce_ = gameObject.GetComponent<S3>();
            if (instatnce_ == null)
            {
                instatnce_ = gameObject.AddComponent<S3>();
            }
        }

        return instatnce_;
    }

    static private S3 instatnce_ = null;
}
