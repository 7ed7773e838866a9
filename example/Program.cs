/*
 * Drives one scene built by GameScene through nine numbered checks and prints what each check
 * finds. All checks share that scene, so each starts from what the one before left behind: the
 * enemy is put back at z 20 after the reticle check, health stays lowered by earlier hits, and the
 * player is killed and then respawned. Input goes through Host key and axis state, contacts
 * through GameScene.Hit, and dialogue through DialogueCommands.Run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Yarn.Unity;

// Plays the host: builds the scene, drives each job frame by frame and prints what the scripts made
// of it.
GameScene scene = GameScene.Build();
WeaponSystem weapon = scene.weapon;
Animator gun = weapon.gunAnimator;
AudioSource fireSound = scene.am.sfxFire.GetComponent<AudioSource>();
// Counts icons whose GameObject is active; UpdateAmmoUI keeps that count equal to the shots left,
// up to the four icons.
int Icons() => scene.ui.ammoIcons.Count(icon => icon.activeSelf);
void Say(string line) => System.Console.WriteLine(line);

Say("1. Main fire");
// One frame with the left mouse button newly down, the only frame in which GetKeyDown reports it.
GameScene.Press(KeyCode.Mouse0, GameScene.step);
// GameObject.Find returns the first active object of that name, i.e. the first copy made from the
// Projectile prefab.
Say($"ammo {weapon.ammoCount.text}, icons {Icons()}, projectile towards {GameObject.Find("Projectile(Clone)").transform.forward}, gun {gun.playedState}");
Say($"fire sound at volume {fireSound.volume}, pitch {fireSound.pitch:F2}; recoil {weapon.rb.velocity}");
// Held for 12 frames of 0.25 s; GetKey stays true after the first frame while GetKeyDown does not.
GameScene.Press(KeyCode.Mouse0, 3f);
// Friction stops the recoil; the stand-in does not simulate it.
weapon.rb.velocity = Vector3.zero;
Say($"clip emptied after {fireSound.timesPlayed} shots; automatic reload: gun {gun.playedState}, icons {Icons()}");
// Run rounds reloadTime up to whole 0.25 s frames.
GameScene.Run(weapon.reloadTime);
Say($"after reloadTime: icons {Icons()}");
GameScene.Press(KeyCode.R, GameScene.step);
Say($"manual reload with R: gun {gun.playedState}, reload sounds {scene.am.sfxReload.GetComponent<AudioSource>().timesPlayed}");
GameScene.Run(weapon.reloadTime);

Say("2. Alt fire");
GameScene.Press(KeyCode.Mouse1, GameScene.step);
// Find gives null when no active Fireball(Clone) exists.
Say($"fireball {GameObject.Find("Fireball(Clone)") != null}, gun {gun.playedState}, necro bar {scene.ui.necroBar.fillAmount}");
GameScene.Run(weapon.altFireRate);
Say($"after altFireRate: necro bar {scene.ui.necroBar.fillAmount}");

Say("3. Reticle");
Say($"enemy 20 units ahead: in range {weapon.reticle.GetBool("enemyInRange")}, ammo text {weapon.ammoCount.text}");
// Moved 50 units ahead for one frame, then back to 20, where the fireball check below needs it.
scene.enemy.transform.position = new Vector3(0, 1, 50);
Host.Frame(GameScene.step);
Say($"enemy 50 units ahead: in range {weapon.reticle.GetBool("enemyInRange")}");
scene.enemy.transform.position = new Vector3(0, 1, 20);

Say("4. Weapon sway");
// For a turn about y alone, the quaternion's y is sin(angle / 2), so angle = 2 * asin(y). For
// example, y = 0.0872 gives 10.00 degrees.
double Degrees() => 2 * System.Math.Asin(scene.sway.transform.localRotation.y) * 180 / System.Math.PI;
Host.SetAxis("Mouse X", 5f);
// A short 0.02 s frame with Mouse X at 5, then a 0.1 s frame with it back at 0.
Host.Frame(0.02f);
Say($"mouse moved: turned {Degrees():F2} degrees");
Host.SetAxis("Mouse X", 0f);
Host.Frame(0.1f);
Say($"mouse still: {Degrees():F2} degrees");

Say("5. Projectiles");
// Launched 29 units behind the camera, away from the enemy; the three wall contacts are then sent
// directly with Hit.
Projectile bouncer = GameScene.Launch(scene.projectile, new Vector3(0, 1, -29));
GameScene.Hit(bouncer, scene.wall);
GameScene.Hit(bouncer, scene.wall);
Say($"two bounces: sounds {bouncer.aud.timesPlayed}, trail {bouncer.tr.time}");
GameScene.Hit(bouncer, scene.wall);
// Four frames after the third contact.
GameScene.Run(1f);
Say($"third contact: trail {bouncer.tr.time}, destroyed {bouncer == null}");
EnemyHealth enemyHealth = scene.enemy.GetComponent<EnemyHealth>();
// Launched 2 units in front of the enemy and hit directly.
GameScene.Hit(GameScene.Launch(scene.projectile, new Vector3(0, 1, 18)), scene.enemy);
Say($"enemy hit: health {enemyHealth.health}");
// The fireball starts at z 17, 3 units from the enemy at z 20, which equals explosionRange. Frames
// then run for its lifetime, rounded up to whole steps.
GameScene.Run(GameScene.Launch(scene.fireball, new Vector3(0, 1, 17)).lifetime);
Say($"fireball exploding 3 units away at the end of its lifetime: health {enemyHealth.health}");
GameScene.Press(KeyCode.Mouse0, GameScene.step);
int hits = 0;
// Each pass launches a fresh projectile 1 unit ahead, marks it as the enemy's after Launch's frame
// has already run its Start, and sends the player one contact. The loop ends only once
// PlayerController.Damage sets isDead.
while (!scene.pc.isDead)
{
    Projectile enemyShot = GameScene.Launch(scene.projectile, new Vector3(0, 1, 1));
    enemyShot.enemyProjectile = true;
    GameScene.Hit(enemyShot, scene.pc.gameObject);
    hits++;
}
// Play count before firing while dead, so the difference counts only those shots.
int shots = fireSound.timesPlayed;
GameScene.Press(KeyCode.Mouse0, 1f);
Say($"player dead after {hits} enemy hits; shots while dead {fireSound.timesPlayed - shots}, icons {Icons()}");
weapon.Respawn();
Say($"respawn: icons {Icons()}");

Say("6. Rage barrier");
// Prints the wall's x scale and the enabled flags of its BoxCollider and of the NavMeshModifier on
// the barrier object.
void Barrier(string when) => Say($"{when}: scale {scene.barrier.children.transform.localScale.x}, "
    + $"collider {scene.barrier.children.GetComponent<BoxCollider>().enabled}, "
    + $"NavMeshModifier {scene.barrier.GetComponent<Unity.AI.Navigation.NavMeshModifier>().enabled}");
Barrier("emotionState 0");
scene.gm.emotionState = 2;
// One frame after the change shows the barrier mid-shrink; the two frames of Run(0.5f) show where
// it ends up.
Host.Frame(GameScene.step);
Barrier("emotionState 2, shrinking");
GameScene.Run(0.5f);
Barrier("emotionState 2, shrunk");
scene.gm.emotionState = 0;
GameScene.Run(0.5f);
Barrier("emotionState 0 again");

Say("7. Tutorial trigger");
GameObject tutorial = scene.tutorial.gameObject;
// Trigger messages carry the player's BoxCollider, found as its first Collider.
tutorial.SendMessage("OnTriggerEnter", scene.pc.GetComponent<Collider>());
Say($"entered: close {scene.tutorial.closeObjects.activeSelf}, far {scene.tutorial.farObjects.activeSelf}, sounds {tutorial.GetComponent<AudioSource>().timesPlayed}");
tutorial.SendMessage("OnTriggerExit", scene.pc.GetComponent<Collider>());
Say($"left: close {scene.tutorial.closeObjects.activeSelf}, far {scene.tutorial.farObjects.activeSelf}");

Say("8. Level exit and scene loader");
scene.levelExit.GetCollected();
Say($"collected: looping audio {scene.levelExit.loopingAudio.activeSelf}, reward sounds {scene.levelExit.GetComponent<AudioSource>().timesPlayed}, "
    + $"renderer {scene.levelExit.GetComponent<MeshRenderer>().enabled}");
// The SceneManager here only records the name passed to LoadScene, so the active scene's name
// reads straight back.
scene.sceneLoader.LoadNewScene();
Say($"scene loaded: {SceneManager.GetActiveScene().name}");

Say("9. Dialogue");
NarrativeCharacterController skeleton = scene.skeleton;
// Targets the active GameObject named VoiceTalker, with "2" converted to the parameter type of its
// pickChar command.
DialogueCommands.Run("pickChar VoiceTalker 2");
Say($"pickChar 2: sounds {scene.voice.voiceSounds[0].name}, lettersBetweenSound {scene.voice.lettersBetweenSound}");
DialogueCommands.Run("talk Skeleton true");
Say($"talk on: talking {skeleton.anim.GetBool("talking")}, ncc {scene.stopper.ncc.gameObject}, speaker {scene.stopper.currentSpeaker.gameObject}");
DialogueCommands.Run("talk Skeleton false");
// ncc is null once nobody talks, so the ?. chain prints "none".
Say($"talk off: talking {skeleton.anim.GetBool("talking")}, ncc {scene.stopper.ncc?.gameObject.name ?? "none"}, speaker {scene.stopper.currentSpeaker.gameObject}");
DialogueCommands.Run("move Skeleton true");
// Twelve frames of 0.25 s for the move.
GameScene.Run(3f);
// Exact comparison: == here needs all three components to be equal, which MoveTowards gives once
// it returns the target itself.
Say($"move in: at spot2 {skeleton.transform.position == skeleton.spot2.position}");
DialogueCommands.Run("move Skeleton false");
GameScene.Run(3f);
Say($"move out: at spot0 {skeleton.transform.position == skeleton.spot0.position}");
DialogueCommands.Run("portal Skeleton true");
Say($"portal: active {skeleton.portal.activeSelf}, sounds {skeleton.portal.GetComponent<AudioSource>().timesPlayed}");
DialogueCommands.Run("save Skeleton Bones");
// Run hands back whatever the load command returns, and it is printed as is.
Say($"save Bones, then load: {DialogueCommands.Run("load Skeleton")}");
Say($"typed \"Hello there\", letters that sounded: {scene.Type("Hello there")}");
