/*
 * Runs the player's gun each frame while the player is alive. It reads input, fires a primary
 * projectile limited by clip, reload and fire rate, and fires an alternate projectile on its own
 * cooldown. It also updates the ammo text and sets the reticle's enemy-in-range flag. Timing runs
 * through Invoke: each action clears a flag and schedules ResetShot, ResetAltShot or FinishReload
 * to restore it, so these flags and the pending invokes are the shared state. Respawn restores
 * full ammo and the ready flags and cancels every pending invoke.
 */
using UnityEngine;
using TMPro;

public class WeaponSystem : MonoBehaviour
{
    public KeyCode fireKey = KeyCode.Mouse0;
    public KeyCode reloadKey = KeyCode.R;
    public KeyCode altFireKey = KeyCode.Mouse1;

    bool readyToFire;
    bool isFiring;
    bool isAltFiring;
    int ammo;
    bool isReloading;

    public bool allowButtonHold = true;
    public bool allowInvoke = true;

    [Header("MainWeapon")]
    public int clipSize = 4;
    public float reloadTime = 1f;
    public float fireRate = .5f;
    public float fireForce = 270f;

    public float spread = 0f;
    public float fireForceUpward;
    public float recoil;

    [Header("References")]
    public Camera cam;
    public Rigidbody rb;
    public Transform bulletSpawnPoint;
    public GameObject projectile;
    public Animator gunAnimator;
    private int bulletsFired;
    private PlayerController pc;
    public UIManager UI;
    private AudioMananger am;
    public TextMeshProUGUI ammoCount;
    public Animator reticle;

    [Header("AltFire")]
    public float altFireRate = 5;
    public GameObject projectileAlt;
    private bool readyToFireAlt;
    public float fireForceAlt = 270f;
    public float spreadAlt = 0f;
    public float fireForceUpwardAlt;
    public float recoilAlt;

    void Start()
    {
        ammo = clipSize;
        readyToFire = true;
        readyToFireAlt = true;
        // Needs objects tagged MainCamera and Player and objects named PlayerAudio and Canvas; cam
        // and UI set in the inspector are replaced here.
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        rb = GetComponent<Rigidbody>();
        am = GameObject.Find("PlayerAudio").GetComponent<AudioMananger>();
        pc = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        UI = GameObject.Find("Canvas").GetComponent<UIManager>();
    }

    void Update()
    {
        if (pc.isDead)
        {
            return;
        }
        GetInput();
        CheckForEnemyInRange();
        if(ammoCount != null)
        {
            // Shown as remaining over clip size, e.g. 3/4 after one shot from a 4-round clip.
            ammoCount.SetText(ammo + "/" + clipSize);
        }
    }

    private void GetInput()
    {
        // With button hold, fire is requested every frame the key is down; otherwise only on the
        // frame it is pressed.
        if (allowButtonHold) { isFiring = Input.GetKey(fireKey); }
        else { isFiring = Input.GetKeyDown(fireKey); }

        isAltFiring = Input.GetKeyDown(altFireKey);
        if (pc.isDead)
        {
            return;
        }

        // Trying to fire with an empty clip starts a reload instead of a shot, and because Reload
        // sets isReloading, firing and alt fire stay blocked until FinishReload.
        if (Input.GetKeyDown(reloadKey) && !isReloading) { Reload(); }
        //Automatically reload when out of ammo
        if (readyToFire && isFiring && !isReloading && ammo <= 0) { Reload(); }

        //fire
        if (readyToFire && isFiring && !isReloading && ammo > 0)
        {
            bulletsFired = 0;
            Fire();
        }

        //altFire
        if (readyToFireAlt && isAltFiring && !isReloading && !isFiring) { AltFire(); }
    }

    public void Fire()
    {
        readyToFire = false;

        // Aims from the screen centre: the target is the first surface hit, or a point 75 units
        // down the ray when nothing is hit, and the shot leaves bulletSpawnPoint toward it.
        Ray ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
        Vector3 targetPoint;

        float distanceFromNewPoint = 1f;
        if (Physics.Raycast(ray, out RaycastHit hit)){
            targetPoint = hit.point;
            distanceFromNewPoint = Vector3.Distance(hit.point, bulletSpawnPoint.position);
        } else {
            targetPoint = ray.GetPoint(75);
            distanceFromNewPoint = 75;
        }

        Vector3 directionWithoutSpread = targetPoint - bulletSpawnPoint.position;


        // The random offsets are divided by the target distance before being added to the
        // unnormalized direction; with spread 2 and a target 10 units away, each offset is at most
        // 0.2 on x and y.
        float x = Random.Range(-spread, spread);
        float y = Random.Range(-spread, spread);
        Vector3 directionWithSpread = directionWithoutSpread + new Vector3(x, y, 0) / distanceFromNewPoint;

        GameObject currentBullet = Instantiate(projectile, bulletSpawnPoint.position, Quaternion.identity);
        currentBullet.transform.forward = directionWithSpread.normalized;

        gunAnimator.Play("Shoot");
        am.Play(am.sfxFire);

        currentBullet.GetComponent<Rigidbody>().AddForce(directionWithSpread.normalized * fireForce, ForceMode.Impulse);
        // A second impulse along the camera's up axis adds an upward push of fireForceUpward.
        currentBullet.GetComponent<Rigidbody>().AddForce(cam.transform.up * fireForceUpward, ForceMode.Impulse);

        ammo --;
        UI.UpdateAmmoUI(ammo);
        bulletsFired ++;

        // allowInvoke keeps only one ResetShot pending at a time, and recoil is applied only with
        // it; after fireRate seconds ResetShot restores both readyToFire and allowInvoke.
        if(allowInvoke)
        {
            Invoke("ResetShot", fireRate);
            allowInvoke = false;

            rb.AddForce(-directionWithSpread.normalized * recoil, ForceMode.Impulse);
        }
    }

    private void ResetShot()
    {
        readyToFire = true;
        allowInvoke = true;
    }

    private void AltFire()
    {
        readyToFireAlt = false;
        Ray ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
        Vector3 targetPoint;

        //Check if ray hit something
        if (Physics.Raycast(ray, out RaycastHit hit))
        {
            targetPoint = hit.point;
        }
        else
        {
            targetPoint = ray.GetPoint(75);
        }


        // Here spreadAlt is added to the direction as an absolute offset, without dividing by
        // distance.
        Vector3 directionWithoutSpread = targetPoint - bulletSpawnPoint.position;

        //spreadweapon
        float x = Random.Range(-spreadAlt, spreadAlt);
        float y = Random.Range(-spreadAlt, spreadAlt);

        //new direction with spread
        Vector3 directionWithSpread = directionWithoutSpread + new Vector3(x, y, 0);

        GameObject currentBullet = Instantiate(projectileAlt, bulletSpawnPoint.position, Quaternion.identity);
        currentBullet.transform.forward = directionWithSpread.normalized;

        //animations and soundfx
        gunAnimator.Play("Fireball");
        am.Play(am.sfxFireball);

        currentBullet.GetComponent<Rigidbody>().AddForce(directionWithSpread.normalized * fireForceAlt, ForceMode.Impulse);
        currentBullet.GetComponent<Rigidbody>().AddForce(cam.transform.up * fireForceUpwardAlt, ForceMode.Impulse);

        //update necrolytic ammo ui
        UI.UpdateNecroBar(altFireRate);

        // The same altFireRate value goes to the necro bar and sets the delay before ResetAltShot;
        // alt fire spends no ammo.
        Invoke("ResetAltShot", altFireRate);

        // Alt recoil is applied on every alt shot, with no allowInvoke gate.
        rb.AddForce(-directionWithSpread.normalized * recoilAlt, ForceMode.Impulse);


    }

    private void ResetAltShot()
    {
        readyToFireAlt = true;
    }

    private void Reload()
    {
        // isReloading blocks manual reload, firing and alt fire until FinishReload refills the
        // clip after reloadTime seconds.
        isReloading = true;
        gunAnimator.Play("Reload");
        am.Play(am.sfxReload);
        Invoke("FinishReload", reloadTime);
    }

    private void CheckForEnemyInRange()
    {
        Ray ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
        // The reticle flag is set only when the centre ray's first hit is an Enemy-tagged collider
        // whose object is under 35 units from this weapon; every other case clears it.
        if (Physics.Raycast(ray, out RaycastHit hit))
        {
            if (hit.collider.gameObject.CompareTag("Enemy"))
            {
                if(Vector3.Distance(hit.transform.position, transform.position) < 35)
                {
                    reticle.SetBool("enemyInRange", true);
                } else
                {
                    reticle.SetBool("enemyInRange", false);
                }

            } else
            {
                reticle.SetBool("enemyInRange", false);
            }
        }
        else
        {
            reticle.SetBool("enemyInRange", false);
        }

    }

    private void FinishReload()
    {
        ammo = clipSize;
        UI.UpdateAmmoUI(ammo);
        isReloading = false;
    }

    public void Respawn()
    {
        ammo = clipSize;
        UI.UpdateAmmoUI(ammo);
        readyToFire = true;
        readyToFireAlt = true;
        allowInvoke = true;
        isReloading = false;
        // Cancels every pending invoke on this component, including ResetShot, ResetAltShot and
        // FinishReload, so timers started before respawn do not run afterwards.
        CancelInvoke();
    }
}
