/*
 * Turns on physics simulation for every listed barrel body as soon as the component starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShuttlebayBarrelController : MonoBehaviour {

    public List<Rigidbody2D> barrels;  
    
    void Start() {

        foreach (Rigidbody2D rigidbody in barrels) {
            rigidbody.simulated = true;
        }
    }
}
