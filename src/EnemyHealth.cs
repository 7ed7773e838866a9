/*
 * Lowers enemy health by each hit and destroys its GameObject once health reaches zero or below.
 */
using UnityEngine;

public class EnemyHealth : MonoBehaviour
{
    public float health = 100f;

    public void Damage(float damage)
    {
        health -= damage;
        if (health <= 0)
        {
            Destroy(gameObject);
        }
    }
}
