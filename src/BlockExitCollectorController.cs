/*
 * Stores a BlockController reference and receives 2D trigger entries with an empty handler.
 */
using UnityEngine;

public class BlockExitCollectorController : MonoBehaviour
{
    public BlockController blockController;

    private void OnTriggerEnter2D(Collider2D other)
    {
    }
}
