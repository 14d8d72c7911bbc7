/*
 * When an Enemy enters, it sets every listed lift's power state straight to ON, without turnOn, so
 * the plate and panel are left unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class LiftTrigger : MonoBehaviour
{
    public List<LiftController> lifts;

    void OnTriggerEnter2D (Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            foreach (LiftController lift in lifts)
            {
                lift.status.currentPowerState = PowerState.ON;
            }
        }
    }
}
