/*
 * Tags a colored dot that a trail collects, with its id and type from the level data.
 */
using UnityEngine;

public class ColoredDotControler : MonoBehaviour
{
    public string coloredDotId;
    public ColoredDotType coloredDotType;
}
