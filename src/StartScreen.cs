/*
 * An empty MonoBehaviour; Start and Update contain no code.
 */
using UnityEngine;

public class StartScreen : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
