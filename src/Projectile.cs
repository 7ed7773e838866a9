/*
 * Drives a physics projectile: on start it builds its own bouncy physics material and starts a
 * lifetime timer. Each collision then does one of three things: it detonates on an enemy (or on
 * the player when enemyProjectile is set), counts a bounce, or detonates once the bounce limit is
 * reached. Explode is where collisions and the timer both end, and the isDead flag it sets makes
 * both ignore the projectile from then on. Explosive projectiles damage everything in a sphere,
 * other projectiles damage only what they struck, and scheduled Delay calls destroy the object.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public float damage = 30;
    public bool isExplosion;
    public float explosionRange = 1f;
    public float lifetime = 10;
    [Range(0, 1)]
    public float bounciness;
    public bool useGravity;
    public float maxCollisions = 3;
    public bool explodeOnTouch = true;
    public bool enemyProjectile;

    private Rigidbody rb;
    public GameObject explosion;
    public LayerMask groundLayer;
    public LayerMask enemyLayer;

    private int collisions;
    private PhysicMaterial physicsMat;
    private bool isDead;

    public TrailRenderer tr;
    public AudioSource aud;

    private void Start()
    {
        // rb must be assigned before Setup, which writes rb.useGravity.
        rb = GetComponent<Rigidbody>();
        // The coroutine's first step is a wait of lifetime seconds, so tr and aud are assigned
        // below before it can reach Explode.
        StartCoroutine(CallDelete());
        Setup();
        tr = GetComponent<TrailRenderer>();
        aud = GetComponent<AudioSource>();
    }

    private void Update()
    {
       
    }

    private void Explode()
    {
        // Set first so OnCollisionEnter and CallDelete ignore this projectile from now on.
        isDead = true;
        // Scales velocity to 0.5 percent, for example 20 m/s becomes 0.1 m/s, leaving the
        // projectile nearly still where it detonated.
        rb.velocity = new Vector3(rb.velocity.x * .005f, rb.velocity.y * .005f, rb.velocity.z * .005f);
        tr.time = .1f;
        GetComponent<SphereCollider>().material.bounciness = 0f;
        if (explosion != null)
        {
            Instantiate(explosion, transform.position, Quaternion.identity);
        }

        if (isExplosion)
        {
            // Shrunk almost to nothing instead of destroyed here; removal comes from the Delay
            // invokes below.
            transform.localScale = new Vector3(.001f, .001f, .001f);

            // Every collider on enemyLayer within explosionRange is checked for EnemyHealth first
            // and only then for PlayerController, whose damage is truncated to an int, e.g. 30.7
            // becomes 30.
            Collider[] enemies = Physics.OverlapSphere(transform.position, explosionRange, enemyLayer);
            for (int i = 0; i < enemies.Length; i++)
            {
                var enemy = enemies[i].GetComponent<EnemyHealth>();
                if (enemy != null)
                {
                    enemy.Damage(damage);
                } else
                {
                    var player = enemies[i].GetComponent<PlayerController>();
                    if (player != null)
                    {
                        player.Damage((int)damage);
                    }
                }
            }

            Invoke("Delay", 0.05f);

        }
        else
        {
            Invoke("Delay", 1.5f);
            gameObject.layer = 13;
        }
        Invoke("Delay", 1f);
    }

    private void Delay()
    {
        Destroy(gameObject);
    }

    private void Setup()
    {
        // Each instance gets a new material, so bounciness set here stays per projectile; friction
        // combines as the smaller and bounce as the larger of the two surfaces' values.
        physicsMat = new PhysicMaterial();
        physicsMat.bounciness = bounciness;
        physicsMat.frictionCombine = PhysicMaterialCombine.Minimum;
        physicsMat.bounceCombine = PhysicMaterialCombine.Maximum;
        GetComponent<SphereCollider>().material = physicsMat;
        rb.useGravity = useGravity;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (isDead) { return; }
        collisions++;
        Debug.Log("Projectile collided with: " + collision.gameObject);
        // Enemy-tagged colliders always qualify; Player-tagged ones only when enemyProjectile is
        // set. With explodeOnTouch off, such a hit falls through to the bounce count below.
        if (collision.collider.CompareTag("Enemy") || (enemyProjectile && collision.collider.CompareTag("Player")))
        {
            if (explodeOnTouch)
            {
                Explode();

                // Explosive projectiles already dealt damage through the overlap sphere in
                // Explode, so direct damage is applied only for plain projectiles, which are then
                // stopped, made weightless and hidden.
                if (!isExplosion)
                {
                    var enemy = collision.gameObject.GetComponent<EnemyHealth>();
                    if (enemy != null)
                    {
                        enemy.Damage(damage);
                    }
                    else
                    {
                        var player = collision.gameObject.GetComponent<PlayerController>();
                        if (player != null)
                        {
                            player.Damage((int)damage);
                        }
                    }
                    rb.velocity = Vector3.zero;
                    rb.useGravity = false;
                    transform.localScale = Vector3.zero;
                }
                return;
            }
        }

        // With maxCollisions 3, the first two bounces play the attached sound at a random pitch of
        // 0.9 to 1.1 and the third detonates.
        if (collisions >= maxCollisions)
        {
            Explode();
        } else
        {
            if (aud != null)
            {
                aud.pitch = Random.Range(0.9f, 1.1f);
                aud.Play();
            }
        }
    }

    private System.Collections.IEnumerator CallDelete()
    {
        yield return new WaitForSeconds(lifetime);
        // A projectile that already exploded from a collision is left to its scheduled Delay.
        if (isDead) { yield break; }
        Explode();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        // Shows the explosion radius in the editor while the object is selected.
        Gizmos.DrawWireSphere(transform.position, explosionRange);
    }
}
