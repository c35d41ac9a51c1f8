/*
 * Declares empty Start and Update callbacks, so attaching it adds no behaviour.
 */
using UnityEngine;

public class UIButtonManager : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
