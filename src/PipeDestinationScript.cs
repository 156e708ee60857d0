/*
 * One static count for all instances, untouched by scene loads.
 */
using UnityEngine;

public class PipeDestinationScript : MonoBehaviour
{
    public static int count;
}
