/*
 * A single static count, shared across instances and kept across scene loads.
 */
using UnityEngine;

public class DumbTruckScript : MonoBehaviour
{
    public static int count;
}
