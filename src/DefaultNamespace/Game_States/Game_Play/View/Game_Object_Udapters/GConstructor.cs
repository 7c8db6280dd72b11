/*
 * Drives the scene object for a grid robot. Each public action method turns a model Position or
 * Direction into a Unity target, sets an Animator trigger and schedules ToIdle with Invoke after a
 * delay taken from the matching speed field. While inAction is true, Update moves or rotates the
 * transform toward that target each frame according to currentAction. ToIdle then snaps the object
 * exactly onto destinationPoint or destinationRotation, clears inAction and returns the Animator
 * to Idle. Model coordinates map to Unity as (y, z - 0.5, x), and facing maps North, East, South
 * and West to -90, 0, 90 and 180 degrees of yaw.
 */
using GalbeVia;
using UnityEngine;

namespace DefaultNamespace.Game_States.Game_Play.View.Game_Object_Udapters
{
    public class GConstructor: GOAdapter
    {
        /// <summary>
        /// Body, arms and legs are the four parts whose renderers receive the material chosen by
        /// ApplyMaterial.
        /// </summary>
        public GameObject Body;
        public GameObject LeftArm;
        public GameObject RightArm;
        public GameObject Legs;
        public Material MainMaterial;
        public Material EnemyMaterial;
        /// <summary>
        /// Each speed field is the delay in seconds before ToIdle runs, and for moves it also
        /// scales movement per frame in Update. With WalkingAnimationSpeed 1, a walk travels about
        /// 1 unit in its 1 second before ToIdle snaps it to the target.
        /// </summary>
        [Range(0, 2)]
        public float WalkingAnimationSpeed = 1;
        [Range(0, 2)]
        public float RunningAnimationSpeed = 1;
        [Range(0, 2)]
        public float TurningAnimationSpeed = 1;
        [Range(0, 2)]
        public float JumpUpAnimationSpeed = 0.8f;
        /// <summary>
        /// TeleportationSpeed sets the length of each teleport stage; the sink and rise in Update
        /// use fixed rates of 5 and 2.5 units per second.
        /// </summary>
        [Range(0, 2)]
        public float TeleportationSpeed = 0.4f;
        [Range(0, 2)]
        public float AttackAnimationSpeed = 1;
        [Range(0, 2)]
        public float RepairAnimationSpeed = 1;
        [Range(0, 2)]
        public float ChargeAnimationSpeed = 1;
        [Range(0, 2)]
        public float SelfChargeAnimationSpeed = 1;
        [Range(0, 2)]
        public float reloadAnimationSpeed = 1;

        public AudioClip dyingAudioClips1;
        public AudioClip dyingAudioClips2;
        public AudioClip dyingAudioClips3;
        public AudioClip finishAudioClips;
        public AudioClip invalidCommandAudioClips;
        public AudioClip startAudioClips1;
        public AudioClip startAudioClips2;
        public AudioClip startAudioClips3;
        public AudioClip damageAudioClip;
        public Animator animatorController;
        public AudioSource audioSource;
        /// <summary>
        /// currentAction selects the per-frame motion in Update and the final snap in ToIdle, and
        /// it keeps its last value after ToIdle.
        /// </summary>
        public Actions currentAction;
        /// <summary>
        /// The action methods write these targets before PlayAnimation. ToIdle snaps to them, so
        /// interpolation that depends on frame rate cannot leave the object off the grid.
        /// </summary>
        protected Quaternion destinationRotation;
        protected Vector3 destinationPoint;
        /// <summary>
        /// inAction gates Update. Only PlayAnimation and the teleport hand-off in ToIdle set it, so
        /// Activate, Repair, Charge and SelfCharge animate without moving.
        /// </summary>
        protected bool inAction = false;
        protected bool isEnemy = false;


        /// <summary>
        /// Puts the object back at a level start without animation. CancelInvoke drops any pending
        /// ToIdle, so an old callback cannot snap the object to a previous destination after the
        /// reset. For example, pos (2, 4, 1) gives (4, 0.5, 2). dirNull matches no case and keeps
        /// the identity rotation, which is the same yaw as East.
        /// </summary>
        public override void GResetLevel(Position pos, Directions dir = Directions.dirNull)
        {
            Vector3 v1 = new Vector3(pos.y, pos.z - 0.5f, pos.x);
            inAction = false;
            currentAction = Actions.idle;
            CancelInvoke("ToIdle");
            animatorController.SetBool("Die", false);
            SetIdleAnimation();
            Quaternion q = Quaternion.identity;
            transform.position = v1;
            switch (dir)
            {
                case Directions.dirNorth:
                    q = Quaternion.Euler(0, -90, 0);
                    break;
                case Directions.dirEast:
                    q = Quaternion.Euler(0, 0, 0);
                    break;
                case Directions.dirSouth:
                    q = Quaternion.Euler(0, 90, 0);
                    break;
                case Directions.dirWest:
                    q = Quaternion.Euler(0, 180, 0);
                    break;
            }

            transform.rotation = q;

        }

        /// <summary>
        /// Advances the current action by one frame, only while inAction is true. Walks and runs
        /// translate in local space, so Vector3.forward follows the facing. Turns, jumps and falls
        /// lerp with t = deltaTime × speed, which only approaches the target; ToIdle places the
        /// object exactly.
        /// </summary>
        void Update()
        {
            if (inAction)
            {
                switch (currentAction)
                {
                    case Actions.walkForward:
                        transform.Translate(Vector3.forward * Time.deltaTime * WalkingAnimationSpeed, Space.Self);
                        break;
                    case Actions.walkBackward:
                        transform.Translate(Vector3.back * Time.deltaTime * WalkingAnimationSpeed, Space.Self);
                        break;
                    case Actions.walkLeft:
                        transform.Translate(Vector3.left * Time.deltaTime * WalkingAnimationSpeed, Space.Self);
                        break;
                    case Actions.walkRight:
                        transform.Translate(Vector3.right * Time.deltaTime * WalkingAnimationSpeed, Space.Self);
                        break;
                    case Actions.runForward:
                        transform.Translate(Vector3.forward * Time.deltaTime * RunningAnimationSpeed, Space.Self);
                        break;
                    case Actions.runLeft:
                        transform.Translate(Vector3.left * Time.deltaTime * WalkingAnimationSpeed, Space.Self);
                        break;
                    case Actions.runRight:
                        transform.Translate(Vector3.right * Time.deltaTime * WalkingAnimationSpeed, Space.Self);
                        break;
                    case Actions.turnLeft:
                        transform.rotation = Quaternion.Lerp(transform.rotation, destinationRotation, Time.deltaTime * TurningAnimationSpeed);
                        break;
                    case Actions.turnRight:
                        transform.rotation = Quaternion.Lerp(transform.rotation, destinationRotation, Time.deltaTime * TurningAnimationSpeed);
                        break;
                    case Actions.jump:
                        // Jump aims one unit above and one unit ahead of the destination, and fall
                        // aims one unit below and 1.5 ahead. transform.forward is read again on
                        // every frame. These offset targets shape the path, and ToIdle then places
                        // the object on destinationPoint.
                        transform.position = Vector3.Lerp(transform.position, destinationPoint + Vector3.up + transform.forward, Time.deltaTime * JumpUpAnimationSpeed);
                        break;
                    case Actions.fall:
                        transform.position = Vector3.Lerp(transform.position, destinationPoint + Vector3.down + transform.forward * 1.5f, Time.deltaTime * JumpUpAnimationSpeed);
                        break;
                    case Actions.teleportPart1:
                        // A trigger collider does not physically collide, so the sink at 5 units
                        // per second is not blocked. The end of teleportPart2 in ToIdle makes the
                        // collider solid again.
                        GetComponent<CapsuleCollider>().isTrigger = true;
                        transform.Translate(Vector3.down * Time.deltaTime * 5, Space.Self);

                        break;
                    case Actions.teleportPart2:
                        transform.Translate(Vector3.up * Time.deltaTime * 2.5f, Space.Self);
                        break;
                    case Actions.idle:
                        break;
                    case Actions.activate:
                        break;
                    case Actions.charge:
                        break;
                    case Actions.selfCharge:
                        break;
                    case Actions.pick:
                        break;
                    case Actions.repair:
                        break;
                    case Actions.takeDamage:
                        break;
                    case Actions.die:
                        break;
                }
            }
        }

        /// <summary>
        /// Keeps an audio source assigned in the Inspector and otherwise takes one from this
        /// GameObject. The Animator is always taken from this GameObject, replacing any Inspector
        /// value.
        /// </summary>
        private void Awake()
        {
            audioSource = audioSource ?? GetComponent<AudioSource>();
            animatorController = GetComponent<Animator>();
        }

        /// <summary>
        /// Ends the current action. PlayAnimation schedules it by name, and the subclasses'
        /// on_ToIdle events also call it. Moves and turns snap to their exact targets. A teleport
        /// runs in two stages: after part 1 the object jumps to destinationPoint, switches to part
        /// 2 and schedules itself again. After part 2 it is raised by 1 to standing height and its
        /// collider is solid again. Other actions only reset the animation.
        /// </summary>
        public void ToIdle()
        {
            inAction = false;
            switch (currentAction)
            {
                case Actions.turnLeft:
                case Actions.turnRight:
                    transform.rotation = destinationRotation;
                    break;

                case Actions.walkForward:
                case Actions.walkBackward:
                case Actions.walkLeft:
                case Actions.walkRight:
                case Actions.runForward:
                case Actions.runLeft:
                case Actions.runRight:
                case Actions.jump:
                case Actions.fall:
                    transform.position = destinationPoint;
                    break;
                case Actions.teleportPart1:
                    transform.position = destinationPoint;
                    // inAction is set again because it was cleared above. With TeleportationSpeed
                    // 0.4, the second stage rises 2.5 × 0.4 = 1 unit before the final snap.
                    inAction = true;
                    currentAction = Actions.teleportPart2;
                    Invoke("ToIdle", TeleportationSpeed);

                    break;
                case Actions.teleportPart2:
                    transform.position = new Vector3(destinationPoint.x, destinationPoint.y +1, destinationPoint.z) ;
                    GetComponent<CapsuleCollider>().isTrigger = false;
                    break;
                case Actions.activate:
                    break;
                case Actions.charge:
                    break;
                case Actions.selfCharge:
                    break;
                case Actions.pick:
                    break;
                case Actions.repair:
                    break;
                case Actions.attack:
                    break;
                case Actions.reload:
                    break;
                case Actions.takeDamage:
                    break;
                case Actions.die:
                    break;
            }
            SetIdleAnimation();

        }
        /// <summary>
        /// Update and ToIdle read these states. walkForward through fall and both teleport stages
        /// have motion or a snap; the rest only animate.
        /// </summary>
        public enum Actions
        {
            idle,
            walkForward,
            walkBackward,
            walkLeft,
            walkRight,
            runForward,
            runLeft,
            runRight,
            turnLeft,
            turnRight,
            jump,
            fall,
            teleportPart1,
            teleportPart2,
            activate,
            charge,
            selfCharge,
            pick,
            repair,
            attack,
            reload,
            takeDamage,
            die,
        }
        public void SetIdleAnimation()
        {
            animatorController.SetTrigger("Idle");
        }
        /// <summary>
        /// Every move converts its model target with the same (y, z - 0.5, x) mapping before
        /// starting. ToIdle later snaps to this destinationPoint.
        /// </summary>
        public void WalkForward(Position pos)
        {
            destinationPoint = new Vector3(pos.y, pos.z - 0.5f, pos.x);
            PlayAnimation(Actions.walkForward, "WalkForward", WalkingAnimationSpeed);
        }

        public void WalkRight(Position position)
        {
            destinationPoint = new Vector3(position.y, position.z - 0.5f, position.x);
            PlayAnimation(Actions.walkRight, "WalkRight", WalkingAnimationSpeed);
        }
        public void WalkLeft(Position position)
        {
            destinationPoint = new Vector3(position.y, position.z - 0.5f, position.x);
            PlayAnimation(Actions.walkLeft, "WalkLeft", WalkingAnimationSpeed);
        }
        public void WalkBack(Position position)
        {
            destinationPoint = new Vector3(position.y, position.z - 0.5f, position.x);
            PlayAnimation(Actions.walkBackward, "WalkBackward", WalkingAnimationSpeed);
        }

        /// <summary>
        /// Only the target yaw comes from direction; the lerp in Update performs the turn. dirNull
        /// is treated as East here, while TurnLeft leaves destinationRotation unchanged for it.
        /// </summary>
        public void TurnRight(Directions direction)
        {
            switch (direction)
            {
                case Directions.dirNorth:
                    destinationRotation = Quaternion.Euler(0, -90, 0);
                    break;
                case Directions.dirNull:
                case Directions.dirEast:
                    destinationRotation = Quaternion.Euler(0, 0, 0);
                    break;
                case Directions.dirSouth:
                    destinationRotation = Quaternion.Euler(0, 90, 0);
                    break;
                case Directions.dirWest:
                    destinationRotation = Quaternion.Euler(0, 180, 0);
                    break;
                default:
                    break;
            }
            PlayAnimation(Actions.turnRight, "TurnRight", TurningAnimationSpeed);
        }
        public void TurnLeft(Directions direction)
        {
            switch (direction)
            {
                case Directions.dirNorth:
                    destinationRotation = Quaternion.Euler(0, -90, 0);
                    break;
                case Directions.dirEast:
                    destinationRotation = Quaternion.Euler(0, 0, 0);
                    break;
                case Directions.dirSouth:
                    destinationRotation = Quaternion.Euler(0, 90, 0);
                    break;
                case Directions.dirWest:
                    destinationRotation = Quaternion.Euler(0, 180, 0);
                    break;
                default:
                    break;
            }
            PlayAnimation(Actions.turnLeft, "TurnLeft", TurningAnimationSpeed);
        }
        public void JumpUp(Position pos)
        {
            destinationPoint = new Vector3(pos.y, pos.z - 0.5f, pos.x);
            PlayAnimation(Actions.jump, "Jump", JumpUpAnimationSpeed);
        }
        public void JumpDown(Position pos)
        {
            destinationPoint = new Vector3(pos.y, pos.z - 0.5f, pos.x);
            PlayAnimation(Actions.fall, "Fall", JumpUpAnimationSpeed);
        }
        /// <summary>
        /// Activate, Repair, Charge and SelfCharge only set a trigger and schedule ToIdle, leaving
        /// currentAction unchanged. ToIdle therefore handles whatever action came last; after a
        /// walk, it snaps to that walk's destinationPoint again. Activate always waits 1 second.
        /// </summary>
        public void Activate()
        {
            animatorController.SetTrigger("Activate");
            Invoke("ToIdle", 1);
        }
        public void Repair()
        {
            animatorController.SetTrigger("Repair");
            Invoke("ToIdle", RepairAnimationSpeed);
        }
        public void Pick()
        {
            PlayAnimation(Actions.pick, "Pick", 1);
        }
        /// <summary>
        /// The target is 1.5 below the model height instead of 0.5, one unit under standing height,
        /// because the second stage rises back by one unit. The animation reuses the Activate
        /// trigger.
        /// </summary>
        public void Teleport(Position pos)
        {
            destinationPoint = new Vector3(pos.y, pos.z - 1.5f, pos.x);
            PlayAnimation(Actions.teleportPart1, "Activate", TeleportationSpeed);
        }
        /// <summary>
        /// Reload is timed by AttackAnimationSpeed.
        /// </summary>
        public void Reload()
        {
            PlayAnimation(Actions.reload, "Reload", AttackAnimationSpeed);
        }
        public void Charge()
        {
            animatorController.SetTrigger("Charge");
            Invoke("ToIdle", ChargeAnimationSpeed);
        }
        public void SelfCharge()
        {
            animatorController.SetTrigger("SelfCharge");
            Invoke("ToIdle", SelfChargeAnimationSpeed);
        }
        /// <summary>
        /// Dying schedules no ToIdle and leaves inAction as it is; GResetLevel later clears the Die
        /// state.
        /// </summary>
        public void Dying()
        {
            animatorController.SetTrigger("Die");
        }
        /// <summary>
        /// Taking damage always lasts 0.5 seconds.
        /// </summary>
        public void TakeDamage()
        {
            PlayAnimation(Actions.takeDamage, "TakeDamage", 0.5f);
        }

        /// <summary>
        /// Common start for animated actions. It marks the object busy, records the action for
        /// Update and ToIdle, fires the Animator trigger and schedules ToIdle by name after
        /// animationSpeed seconds. A second call before the first ToIdle fires leaves both
        /// invocations pending.
        /// </summary>
        private void PlayAnimation(Actions action, string trigger, float animationSpeed)
        {
            inAction = true;
            currentAction = action;
            animatorController.SetTrigger(trigger);
            Invoke("ToIdle", animationSpeed);
        }

        public void PlayAudio(AudioClip audioClip)
        {
        }
        /// <summary>
        /// Syncs the transform again from the bound model. The Direction property is an integer
        /// string, and int.Parse throws on anything else; a value that matches no direction keeps
        /// yaw 0. Position is copied only when ExecutionController.isFastStart is set, while
        /// rotation is always applied.
        /// </summary>
        public override void UpdateAdapter()
        {
            var direction = Directions.dirNull;
            var valAngle = 0;
            direction = (Directions)int.Parse(modelGO.Properties["Direction"]);
            switch (direction)
            {
                case Directions.dirNorth:
                    valAngle = -90;
                    break;
                case Directions.dirEast:
                    valAngle = 0;
                    break;
                case Directions.dirSouth:
                    valAngle = 90;
                    break;
                case Directions.dirWest:
                    valAngle = 180;
                    break;
            }
            var v1 = new Vector3(modelGO.CurPosition.y, modelGO.CurPosition.z - 0.5f, modelGO.CurPosition.x);

            var newRotation = Quaternion.Euler(0, valAngle, 0);
            if (ExecutionController.isFastStart)
            {
                this.transform.position = v1;
            }
            this.transform.rotation = newRotation;
        }

        /// <summary>
        /// Static, so the subclasses' factory methods can call it on a new instance. It sets the
        /// same shared material on all four parts, with EnemyMaterial chosen for enemies.
        /// </summary>
        protected static void ApplyMaterial(GConstructor prefab)
        {
            var material = !prefab.isEnemy ? prefab.MainMaterial : prefab.EnemyMaterial;

            prefab.Body.GetComponent<Renderer>().sharedMaterial = material;
            prefab.LeftArm.GetComponent<Renderer>().sharedMaterial = material;
            prefab.RightArm.GetComponent<Renderer>().sharedMaterial = material;
            prefab.Legs.GetComponent<Renderer>().sharedMaterial = material;

        }
    }
}
