// Stand-in for UnityEngine.Shader: shaders by name, global keywords and property ids (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> propertyIds_ = new Dictionary<string, int>();
        static readonly HashSet<string> globalKeywords_ = new HashSet<string>();

        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }

        public static void EnableKeyword(string keyword)
        {
            Debug.Log("Shader.EnableKeyword(" + keyword + ")");
            globalKeywords_.Add(keyword);
        }

        public static bool IsKeywordEnabled(string keyword)
        {
            return globalKeywords_.Contains(keyword);
        }

        // The same name always gives the same id.
        public static int PropertyToID(string name)
        {
            int id;
            if (!propertyIds_.TryGetValue(name, out id)) {
                id = propertyIds_.Count + 1;
                propertyIds_[name] = id;
            }
            return id;
        }
    }
}
