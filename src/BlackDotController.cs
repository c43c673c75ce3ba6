/*
 * Tags a GameObject as a black dot, which fails any trail that touches it.
 */
using UnityEngine;

public class BlackDotController : MonoBehaviour
{
    public string blackDotId;
}
