// Stand-in for UnityEngine.SerializeField: marks a non-public field that Unity serialises.
using System;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {

    }
}
