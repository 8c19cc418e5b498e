/*
 * Empty component whose Start and Update methods contain no code.
 */
using UnityEngine;

public class UnlockZinArea : MonoBehaviour
{
    void Start()
    {
        
    }
    
    void Update()
    {
        
    }
}
