// Stand-in for the CC_RadialBlur camera effect: it keeps the blur amount; nothing is drawn.
using UnityEngine;

public class CC_RadialBlur : MonoBehaviour
{
    public float amount;
}
