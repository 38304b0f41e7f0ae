// Stand-in for the RainMaker asset's 2D rain: a renderer effect, so it only keeps its intensity.
using UnityEngine;

namespace DigitalRuby.RainMaker
{
    public class RainScript2D : MonoBehaviour
    {
        public float RainIntensity;
    }
}
