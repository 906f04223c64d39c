// Stand-in for the VolumetricLines renderer plug-in: the car's neon lines only set their colour,
// which is kept as a record (there is no renderer).
using UnityEngine;

namespace VolumetricLines
{
    public class VolumetricLineBehavior : MonoBehaviour
    {
        public Color LineColor;
    }
}
