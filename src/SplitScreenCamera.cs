/*
 * Holds references to two Cinemachine cameras and has no behavior of its own.
 */
using Unity.Cinemachine;
using UnityEngine;

public class SplitScreenCamera : MonoBehaviour
{
    public CinemachineCamera Camera1;
    public CinemachineCamera Camera2;
}
