/*
 * Lowers player health on damage and sets isDead once health reaches zero or below.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public int health = 100;
    public bool isDead;

    public void Damage(int damage)
    {
        health -= damage;
        if (health <= 0)
        {
            isDead = true;
        }
    }
}
