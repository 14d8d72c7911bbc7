/*
 * Counts Update calls and every 20 calls logs a sock index and passes it to
 * GameManager.onEquipSocks. Call 20 gives index 1 and call 600 gives 30; at 620 the counter resets
 * to 0, which passes index 0, and the cycle repeats.
 */
using UnityEngine;

public class SprocketSockCycler : MonoBehaviour
{
    float interval = 20;
    float sockCounter = 0;

    // Update is called once per frame
    void Update()
    {
        sockCounter++;

        if(sockCounter == 31 * interval)
        {
            sockCounter = 0;
        }
        if(sockCounter / interval == Mathf.Floor(sockCounter / interval))
        {
            Debug.Log("New Socks: " + (sockCounter / interval));
            GameManager.onEquipSocks((int)Mathf.Floor(sockCounter / interval));
        }
    }
}
