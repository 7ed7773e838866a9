/*
 * Builds a fresh test scene out of plain GameObjects and fills each game script's inspector fields
 * by hand. It also provides the helpers that drive the scene: fixed frames of step seconds, held
 * keys, spawned projectiles, direct collision messages and typed dialogue lines. Build must come
 * first, because it clears the host's objects, pending calls, input and PlayerPrefs before adding
 * its own. Host runs GameObjects in the order they are created here, so the order of creation also
 * sets the order of Start and Update calls. Prefabs stay inactive so frames skip them, and Launch
 * makes active copies of them.
 */
using System.Reflection;
using TMPro;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The host's part: the scene that Unity would load, with the game's objects set up as the inspector
// sets them, and the frames, contacts and prefabs that the engine would supply.
public class GameScene
{
    /// <summary>
    /// Layer number of the enemy; Prefab turns it into a bit mask for the projectiles.
    /// </summary>
    public const int enemyLayer = 9;
    /// <summary>
    /// Frame length in seconds for every helper. It is a power of two, so Run's float counter adds
    /// up exactly, e.g. Run(3f) gives 12 frames.
    /// </summary>
    public const float step = 0.25f;

    public PlayerController pc;
    public WeaponSystem weapon;
    public UIManager ui;
    public AudioMananger am;
    public GameManager gm;
    public GameObject enemy;
    public GameObject wall;
    public GameObject projectile;
    public GameObject fireball;
    public WeaponSway sway;
    public RageBarrier barrier;
    public TutorialText tutorial;
    public LevelExit levelExit;
    public SceneLoader sceneLoader;
    public CharacterAnimationStopper stopper;
    public NarrativeCharacterController skeleton;
    public NarrativeCharacterController slime;
    public VoiceTalker voice;

    // Builds the scene into an empty host and runs its first frame, which calls every Start.
    public static GameScene Build()
    {
        Host.Clear();
        GameScene s = new();
        // The canvas comes first, so that the UI updates before the weapon in each frame.
        s.ui = new GameObject("Canvas").AddComponent<UIManager>();
        // Four icons. UpdateAmmoUI activates icon i only while i < ammo, so ammo 2 shows icons 0
        // and 1.
        s.ui.ammoIcons = new GameObject[4];
        for (int i = 0; i < s.ui.ammoIcons.Length; i++)
        {
            s.ui.ammoIcons[i] = new GameObject("AmmoIcon" + i);
        }
        // The bar starts full, since Image.fillAmount starts at 1, so UIManager.Update leaves it
        // alone until UpdateNecroBar empties it.
        s.ui.necroBar = new GameObject("NecroBar").AddComponent<Image>();

        s.am = new GameObject("PlayerAudio").AddComponent<AudioMananger>();
        // AudioMananger.Play sets this volume and picks a pitch between the last two values, e.g.
        // 0.9 to 1.1 for Fire.
        s.am.sfxFire = Sound("Fire", 0.8f, 0.9f, 1.1f);
        s.am.sfxFireball = Sound("Fireball", 1f, 0.8f, 1f);
        s.am.sfxReload = Sound("Reload", 0.6f, 1f, 1f);
        s.gm = new GameObject("GameManager").AddComponent<GameManager>();

        // Tagged MainCamera so tag lookups find it. It stands at (0, 1, 0), level with the enemy
        // at (0, 1, 20), which is then straight ahead along +z.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0, 1, 0);
        s.enemy = new GameObject("Enemy") { tag = "Enemy", layer = enemyLayer };
        s.enemy.transform.position = new Vector3(0, 1, 20);
        // Hit passes this sphere as the contact's collider when the enemy is the target.
        s.enemy.AddComponent<SphereCollider>().radius = 1f;
        s.enemy.AddComponent<EnemyHealth>();
        s.wall = new GameObject("Wall");
        s.wall.AddComponent<BoxCollider>();

        // One inactive explosion object is shared by both projectile prefabs.
        GameObject explosion = new("Explosion");
        explosion.SetActive(false);
        s.projectile = Prefab("Projectile", false, explosion);
        s.fireball = Prefab("Fireball", true, explosion);

        GameObject player = new("Player") { tag = "Player" };
        s.pc = player.AddComponent<PlayerController>();
        player.AddComponent<BoxCollider>();
        // No gravity, so Host.Frame moves the player only by a velocity that scripts set.
        player.AddComponent<Rigidbody>().useGravity = false;
        s.weapon = player.AddComponent<WeaponSystem>();
        // The scene has no hierarchy, so this spawn point keeps the fixed world position below and
        // does not follow the player.
        s.weapon.bulletSpawnPoint = new GameObject("BulletSpawnPoint").transform;
        s.weapon.bulletSpawnPoint.position = new Vector3(0.4f, 0.6f, 1f);
        s.weapon.projectile = s.projectile;
        s.weapon.projectileAlt = s.fireball;
        s.weapon.gunAnimator = new GameObject("Gun").AddComponent<Animator>();
        s.weapon.reticle = new GameObject("Reticle").AddComponent<Animator>();
        s.weapon.ammoCount = new GameObject("AmmoText").AddComponent<TextMeshProUGUI>();
        s.weapon.altFireRate = 2f;
        s.weapon.recoil = 1f;

        s.sway = new GameObject("Weapon").AddComponent<WeaponSway>();
        // smooth and swayMult are private, so they are set through reflection.
        SetField(s.sway, "smooth", 8f);
        SetField(s.sway, "swayMult", 2f);

        GameObject barrier = new("RageBarrier");
        barrier.AddComponent<NavMeshModifier>();
        s.barrier = barrier.AddComponent<RageBarrier>();
        // The barrier's wall is a separate object with its own BoxCollider; Program reads its
        // scale and whether that collider is enabled.
        s.barrier.children = new GameObject("BarrierWall");
        s.barrier.children.AddComponent<BoxCollider>();

        GameObject tutorial = new("Tutorial");
        tutorial.AddComponent<AudioSource>();
        s.tutorial = tutorial.AddComponent<TutorialText>();
        s.tutorial.closeObjects = new GameObject("TutorialClose");
        // Close objects start hidden and far ones shown.
        s.tutorial.closeObjects.SetActive(false);
        s.tutorial.farObjects = new GameObject("TutorialFar");
        s.tutorial.hideOnExit = true;

        GameObject exit = new("LevelExit");
        exit.AddComponent<MeshRenderer>();
        exit.AddComponent<AudioSource>();
        s.levelExit = exit.AddComponent<LevelExit>();
        s.levelExit.loopingAudio = new GameObject("ExitLoop");
        s.sceneLoader = new GameObject("SceneLoader").AddComponent<SceneLoader>();
        s.sceneLoader.nextScene = "Level2";

        // Tagged so that FindGameObjectWithTag("CharacterAnimationStopper") finds it among the
        // active objects.
        s.stopper = new GameObject("AnimationStopper") { tag = "CharacterAnimationStopper" }.AddComponent<CharacterAnimationStopper>();
        s.skeleton = Character("Skeleton");
        s.skeleton.spot0 = Spot(-10);
        s.skeleton.spot1 = Spot(-4);
        s.skeleton.spot2 = Spot(2);
        // The skeleton starts on spot0, at (-10, 0, 5).
        s.skeleton.transform.position = s.skeleton.spot0.position;
        s.skeleton.portal = new GameObject("Portal");
        s.skeleton.portal.AddComponent<AudioSource>();
        // The portal starts inactive, so GameObject.Find cannot find it by name until something
        // activates it.
        s.skeleton.portal.SetActive(false);
        // The slime gets no spots and no portal.
        s.slime = Character("Slime");

        GameObject voice = new("VoiceTalker");
        voice.AddComponent<AudioSource>();
        s.voice = voice.AddComponent<VoiceTalker>();
        s.voice.skeleSounds = Clips("Skele");
        s.voice.slimeSounds = Clips("Slime");
        s.voice.narratorSounds = Clips("Narrator");
        s.voice.darkOneSounds = Clips("DarkOne");
        s.voice.voiceSpeeds = new[] { 3, 2, 1, 2, 1 };

        // Update runs in this same frame right after the Starts, so each script has already had
        // one Update of step seconds when Build returns.
        Host.Frame(step);
        return s;
    }

    public static void Run(float seconds)
    {
        // Runs ceil(seconds / step) frames: Run(0.5f) runs 2, Run(0.3f) also runs 2 (t = 0 and
        // 0.25), and Run(0) or a negative value runs none.
        for (float t = 0f; t < seconds; t += step)
        {
            Host.Frame(step);
        }
    }

    // Holds key down for seconds of frames.
    public static void Press(KeyCode key, float seconds)
    {
        // Host marks the key as going down in the next frame, so Input.GetKeyDown is true only in
        // the first frame of Run, while GetKey is true in all of them. A key that is already held
        // keeps its earlier frame.
        Host.SetKey(key, true);
        Run(seconds);
        // Released after the last frame, so a later Press sees a fresh key-down.
        Host.SetKey(key, false);
    }

    // A copy of a projectile prefab at position, after the frame that starts it.
    public static Projectile Launch(GameObject prefab, Vector3 position)
    {
        // Instantiate gives an active copy named with "(Clone)" even though the prefab is
        // inactive, so the following frame runs the copy's Start and Update.
        Projectile launched = Object.Instantiate(prefab, position, Quaternion.identity).GetComponent<Projectile>();
        Host.Frame(step);
        return launched;
    }

    // The contact that the physics would report when projectile touches target.
    public static void Hit(Projectile projectile, GameObject target)
    {
        // Bypasses the physics. Only collider is set in the Collision, taken as the target's first
        // Collider, and SendMessage calls OnCollisionEnter on each component of the projectile
        // that has it, private ones included.
        projectile.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = target.GetComponent<Collider>() });
    }

    // Types line through the line view's onCharacterTyped event; the letters that sounded stay, the
    // others become '_'.
    public string Type(string line)
    {
        // A fresh event on each call, so voice.PlaySound is its only listener.
        UnityEvent onCharacterTyped = new();
        onCharacterTyped.AddListener(voice.PlaySound);
        string sounded = "";
        foreach (char letter in line)
        {
            // A letter counts as sounded when the talker's AudioSource play count rose during that
            // one invoke. For example, if only every second letter plays, "Hello" comes back as
            // "H_l_o".
            int before = voice.aud.timesPlayed;
            onCharacterTyped.Invoke();
            sounded += voice.aud.timesPlayed > before ? letter : '_';
        }
        return sounded;
    }

    static void SetField(object target, string name, object value)
    {
        // Only non-public instance fields are found. A misspelt or public name makes GetField
        // return null and SetValue throw a NullReferenceException.
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static SoundParameters Sound(string name, float volume, float lowPitch, float highPitch)
    {
        GameObject sound = new("Sfx" + name);
        sound.AddComponent<AudioSource>().clip = new AudioClip { name = name };
        SoundParameters parameters = sound.AddComponent<SoundParameters>();
        parameters.volume = volume;
        parameters.lowPitch = lowPitch;
        parameters.highPitch = highPitch;
        return parameters;
    }

    static GameObject Prefab(string name, bool isExplosion, GameObject explosion)
    {
        GameObject prefab = new(name);
        // Kept inactive so Host.Frame neither starts, updates nor moves the prefab itself; only
        // the copies that Instantiate makes take part in frames.
        prefab.SetActive(false);
        prefab.AddComponent<Rigidbody>();
        prefab.AddComponent<SphereCollider>().radius = 0.2f;
        prefab.AddComponent<TrailRenderer>();
        prefab.AddComponent<AudioSource>();
        Projectile projectile = prefab.AddComponent<Projectile>();
        // isExplosion is false for Projectile and true for Fireball; everything else is the same
        // for both prefabs.
        projectile.isExplosion = isExplosion;
        projectile.explosionRange = 3f;
        projectile.bounciness = 0.6f;
        projectile.explosion = explosion;
        // A layer mask, not a layer number: 1 << 9 = 512, which has only bit 9 set.
        projectile.enemyLayer = 1 << enemyLayer;
        return prefab;
    }

    static NarrativeCharacterController Character(string name)
    {
        GameObject character = new(name);
        character.AddComponent<Animator>();
        return character.AddComponent<NarrativeCharacterController>();
    }

    static Transform Spot(float x)
    {
        Transform spot = new GameObject("Spot").transform;
        // Spots lie on the line y 0, z 5 and differ only in x.
        spot.position = new Vector3(x, 0, 5);
        return spot;
    }

    static AudioClip[] Clips(string name)
    {
        // Two clips per voice, named e.g. "Skele1" and "Skele2".
        return new[] { new AudioClip { name = name + "1" }, new AudioClip { name = name + "2" } };
    }
}
