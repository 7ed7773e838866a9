/*
 * Drives a freshly built scene through frames, key presses, axis values, collision and trigger
 * messages and dialogue command strings. The tests then check the state the stubs record instead
 * of sound or pictures: play counters, animator states, active flags, fill amounts and transforms.
 * GameScene builds the scene and wraps input and timing, while Host.Frame advances single frames
 * directly. Parallel runs are turned off for the assembly because tests share static state such as
 * Host's object list and the stub PlayerPrefs store.
 */
using System.Linq;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Yarn.Unity;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from the example's scene, built anew into an emptied host.
public class GameTests
{
    const float step = GameScene.step;
    /// <summary>
    /// xUnit makes a new class instance per test, so this field gives each test its own scene.
    /// </summary>
    readonly GameScene s = GameScene.Build();

    /// <summary>
    /// Active ammo icons stand for rounds left in the clip, four when full.
    /// </summary>
    int Icons() => s.ui.ammoIcons.Count(icon => icon.activeSelf);

    /// <summary>
    /// Counts Play calls on the owner's AudioSource through the stub's counter.
    /// </summary>
    static int Played(Component owner) => owner.GetComponent<AudioSource>().timesPlayed;

    /// <summary>
    /// Starts the prefab at height 1 on the z axis; shots meant for the enemy start at 17 or 18,
    /// those aimed away at -29.
    /// </summary>
    static Projectile Launch(GameObject prefab, float z) => GameScene.Launch(prefab, new Vector3(0, 1, z));

    [Fact]
    public void MainFireShootsAtTheCrosshairWithRecoil()
    {
        GameScene.Press(KeyCode.Mouse0, step);
        Assert.Equal(3, Icons());
        Assert.Equal("Shoot", s.weapon.gunAnimator.playedState);
        Assert.Equal(1, Played(s.am.sfxFire));
        Assert.True(GameObject.Find("Projectile(Clone)").GetComponent<Rigidbody>().velocity.z > 260f);
        // Recoil gives the weapon's rigidbody a backward, negative-z velocity.
        Assert.True(s.weapon.rb.velocity.z < 0f);
    }

    [Fact]
    public void EmptyClipReloadsAfterReloadTimeAndRReloadsAnyTime()
    {
        // Holding fire for 3.25 seconds empties all four rounds, which starts the automatic
        // reload.
        GameScene.Press(KeyCode.Mouse0, 3.25f);
        Assert.Equal(0, Icons());
        GameScene.Run(s.weapon.reloadTime);
        Assert.Equal(4, Icons());
        GameScene.Press(KeyCode.R, step);
        // Two reload sounds: the automatic reload and R pressed on a full clip.
        Assert.Equal(2, Played(s.am.sfxReload));
    }

    [Fact]
    public void AltFireEmptiesTheNecroBarWhichRefillsOverAltFireRate()
    {
        GameScene.Press(KeyCode.Mouse1, step);
        Assert.Equal("Fireball", s.weapon.gunAnimator.playedState);
        Assert.Equal(0f, s.ui.necroBar.fillAmount);
        GameScene.Run(s.weapon.altFireRate);
        Assert.Equal(1f, s.ui.necroBar.fillAmount);
    }

    [Fact]
    public void ShotsWaitForFireRateReloadAndAltFireCooldown()
    {
        // Holding fire for exactly fireRate gives one shot; after the cooldown, R starts a reload
        // that blocks both the next primary and alternate press.
        GameScene.Press(KeyCode.Mouse0, s.weapon.fireRate);
        GameScene.Run(s.weapon.fireRate);
        GameScene.Press(KeyCode.R, step);
        GameScene.Press(KeyCode.Mouse0, step);
        GameScene.Press(KeyCode.Mouse1, step);
        Assert.Equal(1, Played(s.am.sfxFire) + Played(s.am.sfxFireball));
        GameScene.Run(s.weapon.reloadTime);
        GameScene.Press(KeyCode.Mouse1, step);
        // The second fireball press falls within altFireRate and fires nothing.
        GameScene.Press(KeyCode.Mouse1, step);
        Assert.Equal(1, Played(s.am.sfxFireball));
    }

    [Fact]
    public void ReticleMarksAnEnemyInTheCrosshairWithin35Units()
    {
        Assert.True(s.weapon.reticle.GetBool("enemyInRange"));
        Assert.Equal("4/4", s.weapon.ammoCount.text);
        // At z = 36 the enemy is just past 35 units, and one frame updates the reticle.
        s.enemy.transform.position = new Vector3(0, 1, 36);
        Host.Frame(step);
        Assert.False(s.weapon.reticle.GetBool("enemyInRange"));
    }

    [Fact]
    public void DeadPlayerFiresNothingAndRespawnRefillsTheClip()
    {
        GameScene.Press(KeyCode.Mouse0, step);
        // Damage equal to current health kills the player, so the one-second hold adds no shot.
        s.pc.Damage(s.pc.health);
        GameScene.Press(KeyCode.Mouse0, 1f);
        Assert.Equal(1, Played(s.am.sfxFire));
        s.weapon.Respawn();
        Assert.Equal(4, Icons());
        // A respawn during a reload, then one within fireRate of a shot, blocks no later shot.
        s.pc.isDead = false;
        GameScene.Press(KeyCode.R, step);
        s.weapon.Respawn();
        GameScene.Press(KeyCode.Mouse0, step);
        s.weapon.Respawn();
        GameScene.Press(KeyCode.Mouse0, 1f);
        // The first shot and the one after the reload respawn make two; four needs two more in the
        // final one-second hold.
        Assert.Equal(4, Played(s.am.sfxFire));
    }

    [Fact]
    public void ProjectileBouncesWithASoundAndExplodesOnItsThirdContact()
    {
        Projectile p = Launch(s.projectile, -29);
        // The first two wall contacts bounce, each with a sound, and leave the trail at 5 seconds.
        GameScene.Hit(p, s.wall);
        GameScene.Hit(p, s.wall);
        Assert.Equal(2, p.aud.timesPlayed);
        Assert.Equal(5f, p.tr.time);
        // The third contact explodes it, and a second of frames lets it be destroyed.
        GameScene.Hit(p, s.wall);
        GameScene.Run(1f);
        Assert.True(p == null);
    }

    [Fact]
    public void ProjectileDamagesTheEnemyItHits()
    {
        GameScene.Hit(Launch(s.projectile, 18), s.enemy);
        // A 30-point hit takes the enemy's 100 health to 70.
        Assert.Equal(70f, s.enemy.GetComponent<EnemyHealth>().health);
    }

    [Fact]
    public void ExplosionDamagesTheEnemiesInRangeOnce()
    {
        GameScene.Hit(Launch(s.fireball, 17), s.enemy);
        // The explosion takes 30 points once, though the enemy is both struck and in range.
        Assert.Equal(70f, s.enemy.GetComponent<EnemyHealth>().health);
    }

    [Fact]
    public void OnlyEnemyProjectilesHurtThePlayerAndExplodeOnTouchOffBounces()
    {
        // The player's own shot and a shot with explodeOnTouch off only bounce with a sound, so
        // the enemy keeps 100.
        Projectile mine = Launch(s.projectile, 1);
        GameScene.Hit(mine, s.pc.gameObject);
        Projectile soft = Launch(s.projectile, 18);
        soft.explodeOnTouch = false;
        GameScene.Hit(soft, s.enemy);
        Assert.Equal(2, mine.aud.timesPlayed + soft.aud.timesPlayed);
        Assert.Equal(100f, s.enemy.GetComponent<EnemyHealth>().health);
        Projectile enemyShot = Launch(s.projectile, 1);
        enemyShot.enemyProjectile = true;
        GameScene.Hit(enemyShot, s.pc.gameObject);
        Assert.Equal(70, s.pc.health);
    }

    [Fact]
    public void ProjectileThatHitsNothingExplodesAtTheEndOfItsLifetime()
    {
        Projectile p = Launch(s.projectile, -29);
        GameScene.Run(p.lifetime);
        // A trail time of 0.1, not the 5 seen on bounces, marks the lifetime explosion.
        Assert.Equal(0.1f, p.tr.time);
    }

    [Fact]
    public void WeaponSwaysWithTheMouseAndEasesBack()
    {
        // A Mouse X value of 5 over a 0.02-second frame turns the local y rotation past 0.01.
        Host.SetAxis("Mouse X", 5f);
        Host.Frame(0.02f);
        Assert.True(s.sway.transform.localRotation.y > 0.01f);
        Host.SetAxis("Mouse X", 0f);
        Host.Frame(step);
        Assert.Equal(0f, s.sway.transform.localRotation.y, 3);
    }

    [Fact]
    public void RageBarrierOpensOnlyOnceFullyShrunk()
    {
        Host.Frame(step);
        // After one frame at the start state, emotionState 2 starts the shrink: one step halves
        // the x scale while the collider stays on.
        s.gm.emotionState = 2;
        Host.Frame(step);
        Assert.Equal(0.5f, s.barrier.children.transform.localScale.x);
        Assert.True(s.barrier.children.GetComponent<BoxCollider>().enabled);
        GameScene.Run(0.5f);
        Assert.False(s.barrier.children.GetComponent<BoxCollider>().enabled);
        Assert.True(s.barrier.GetComponent<NavMeshModifier>().enabled);
    }

    [Fact]
    public void TutorialShowsCloseObjectsWithASoundWhileThePlayerIsInside()
    {
        // Triggers are simulated by messages: entering hides the far objects with one sound, and
        // exiting hides the close objects.
        s.tutorial.gameObject.SendMessage("OnTriggerEnter", s.pc.GetComponent<Collider>());
        Assert.False(s.tutorial.farObjects.activeSelf);
        Assert.Equal(1, Played(s.tutorial));
        s.tutorial.gameObject.SendMessage("OnTriggerExit", s.pc.GetComponent<Collider>());
        Assert.False(s.tutorial.closeObjects.activeSelf);
    }

    [Fact]
    public void TutorialWithoutHideOnExitStaysShownAndIsSilentOnReentry()
    {
        s.tutorial.hideOnExit = false;
        foreach (string message in new[] { "OnTriggerEnter", "OnTriggerExit", "OnTriggerEnter" })
        {
            s.tutorial.gameObject.SendMessage(message, s.pc.GetComponent<Collider>());
        }
        Assert.True(s.tutorial.closeObjects.activeSelf);
        Assert.Equal(1, Played(s.tutorial));
    }

    [Fact]
    public void LevelExitHidesAndPlaysItsRewardWhenCollected()
    {
        s.levelExit.GetCollected();
        Assert.False(s.levelExit.loopingAudio.activeSelf);
        Assert.False(s.levelExit.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(1, Played(s.levelExit));
    }

    [Fact]
    public void SceneLoaderLoadsTheNextScene()
    {
        s.sceneLoader.LoadNewScene();
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DialogueCommandsReachTheCharacter()
    {
        // Each command is a name, a character and an argument; talk true then false leaves no ncc
        // but keeps the skeleton speaking.
        DialogueCommands.Run("talk Skeleton true");
        DialogueCommands.Run("talk Skeleton false");
        Assert.Null(s.stopper.ncc);
        Assert.Same(s.skeleton, s.stopper.currentSpeaker);
        DialogueCommands.Run("move Skeleton true");
        // Three seconds is enough for the move to reach spot2, and later to return to spot0.
        GameScene.Run(3f);
        Assert.Equal(s.skeleton.spot2.position, s.skeleton.transform.position);
        DialogueCommands.Run("move Skeleton false");
        GameScene.Run(3f);
        Assert.Equal(s.skeleton.spot0.position, s.skeleton.transform.position);
        DialogueCommands.Run("portal Skeleton true");
        Assert.Equal(1, Played(s.skeleton.portal.transform));
        DialogueCommands.Run("save Skeleton Bones");
        Assert.Equal("Bones", DialogueCommands.Run("load Skeleton"));
    }

    [Fact]
    public void CharacterWithoutSpotsStaysAndLoadWithoutSaveGivesSkeleton()
    {
        // The slime has no spots, so the move leaves it at the origin.
        DialogueCommands.Run("move Slime true");
        GameScene.Run(1f);
        Assert.Equal(Vector3.zero, s.slime.transform.position);
        Assert.Equal("Skeleton", DialogueCommands.Run("load Skeleton"));
    }

    [Fact]
    public void PickCharSetsTheVoiceThatTypedLettersSound()
    {
        DialogueCommands.Run("pickChar VoiceTalker 0");
        // Voice 0 sounds every third letter, with underscores for silent ones, and takes its clip
        // from skeleSounds.
        Assert.Equal("a__d__g", s.Type("abcdefg"));
        Assert.Contains(s.voice.aud.clip, s.voice.skeleSounds);
    }

    [Fact]
    public void VoiceSoundsEveryOtherLetterAtSpeed1AndKeepsItsSoundsPast3()
    {
        DialogueCommands.Run("pickChar VoiceTalker 1");
        DialogueCommands.Run("pickChar VoiceTalker 4");
        // Voice 1 sounds every other letter; picking 4 afterwards keeps the slime sounds chosen by
        // 1.
        Assert.Equal("a_c_e", s.Type("abcde"));
        Assert.Same(s.voice.slimeSounds, s.voice.voiceSounds);
    }

    [Fact]
    public void SfxPlaysAtItsVolumeAndAPitchInItsRange()
    {
        // Play leaves the fire sound at volume 0.8 with a pitch between 0.9 and 1.1.
        s.am.Play(s.am.sfxFire);
        AudioSource fire = s.am.sfxFire.GetComponent<AudioSource>();
        Assert.Equal(0.8f, fire.volume);
        Assert.InRange(fire.pitch, 0.9f, 1.1f);
    }
}
