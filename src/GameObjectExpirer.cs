using UnityEngine;

/// <summary>
/// Destroys its GameObject once Time.time passes the expiration time.
/// </summary>
public class GameObjectExpirer : MonoBehaviour
{
	private float expirationTime = float.MaxValue;

	public void SetExpirationTime(float absTime)
	{
		expirationTime = absTime;
	}

	void Update()
	{
		if (Time.time > expirationTime)
		{
			Destroy(gameObject);
		}
	}
}
