/*
 * Holds one static count shared by every instance; it survives scene loads.
 */
using UnityEngine;

public class ContainerDestination : MonoBehaviour
{
    public static int count;
}
