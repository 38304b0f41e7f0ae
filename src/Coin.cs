using UnityEngine;

/// <summary>
/// A coin in the field. Touching it adds one coin through its CoinManager and removes it.
/// </summary>
public class Coin : MonoBehaviour
{
    public CoinManager coinManager;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("PlayerWrapper"))
        {
            coinManager.IncreaseCoin();
            Destroy(gameObject);
        }
    }
}
