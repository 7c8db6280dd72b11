/*
 * A character view that turns model events into animation, sound and movement. Each move event
 * stores a target, fires an Animator trigger, sets doSmth and schedules ToIdle. While doSmth
 * holds, Update moves the transform according to currentAction, and ToIdle then snaps exactly onto
 * the target so frame timing leaves no drift. A teleport runs as two timed phases chained through
 * ToIdle. GResetLevel cancels any pending ToIdle and places the character directly, and body
 * modules hidden at spawn are revealed by ID.
 */
using UnityEngine;
using GalbeVia;
using DefaultNamespace;
using System.Collections.Generic;
using System;

public class GRobot : GOAdapter
{
    /// <summary>
    /// Each value is both the rate Update uses and the delay before ToIdle, so a walk at 1 unit per
    /// second for 1 second covers about one cell before the snap.
    /// </summary>
    private readonly float walkingAnimationSpeed = 1f,
                            turningAnimationSpeed = 1.6f,
                            jumpUpAnimationSpeed = 0.8f,
                            teleportationSpeed = 0.4f;

    /// <summary>
    /// Serializable so the list can be filled in the inspector; Awake copies it into Modules, where
    /// IDs must be unique because Dictionary.Add throws on a repeated key.
    /// </summary>
    [Serializable]
    private class Module
    {

        public int ID;
        public GameObject moduleObject;
    }

    [SerializeField]
    private List<Module> modulesList = new List<Module>();

    [SerializeField]
    public Dictionary<int, GameObject> Modules = new Dictionary<int, GameObject>();

    private Animator animatorController;
    private AudioSource audioSource;

    #region Sound Effects
    /// <summary>
    /// Chooses the clip in PlayAudio; dying plays a chain of three clips and start plays one of
    /// three at random.
    /// </summary>
    public enum AudioType { damage, dying, start, finish, invalidCommand, activate }

    public AudioClip damageAudioClips;

    public AudioClip dyingAudioClips1;

    public AudioClip dyingAudioClips2;

    public AudioClip dyingAudioClips3;

    public AudioClip startAudioClips1;

    public AudioClip startAudioClips2;

    public AudioClip startAudioClips3;

    public AudioClip finishAudioClips;

    public AudioClip invalidCommandAudioClips;

    public AudioClip activateCommandAudioClips;
    #endregion

    private enum Actions { idle, walk, turnLeft, turnRight, jumpUp, jumpDown, teleportPart1, teleportPart2 };

    /// <summary>
    /// Read by Update to pick the motion and by ToIdle to pick the final snap.
    /// </summary>
    private Actions currentAction;

    private Vector3 destinationPoint;

    private Quaternion destinationRotation;

    /// <summary>
    /// Gates Update; ToIdle clears it except when it starts the second teleport phase.
    /// </summary>
    private bool doSmth;

    private Transform myTransform;

    public SkinnedMeshRenderer meshRenderDetails;
    /// <summary>
    /// Indexed by robotSet.skin in GetInstance.
    /// </summary>
    public Texture[] textures;
    Transform thisTransform;

    /// <summary>
    /// Spawns the prefab at the origin with no model, name or rotation set.
    /// </summary>
    public static GRobot GetInstance()
    {
        GRobot ret = null;
        Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
        Quaternion rot = Quaternion.identity;
        GameObject go = Instantiate(Resources.Load("RobotPrefub"), pos, rot) as GameObject;


        ret = go.GetComponent<GRobot>();
        return ret;
    }

    public void SetSkin()
    {
    }


    public static GRobot GetInstance(ref TGameObject modelGO)
    {
        GRobot ret = null;


        TRobot modelGORobot = modelGO as TRobot;
        Directions dir = Directions.dirNull;
        int angleRot = 0;
        // Direction is stored as an integer string and cast to Directions; North gives yaw -90,
        // East 0, South 90, West 180, and any other value keeps 0.
        dir = (Directions)(int.Parse(modelGORobot.Properties["Direction"]));
        switch (dir)
        {
            case Directions.dirNorth:
                angleRot = -90;
                break;
            case Directions.dirEast:
                angleRot = 0;
                break;
            case Directions.dirSouth:
                angleRot = 90;
                break;
            case Directions.dirWest:
                angleRot = 180;
                break;
        }

        // Model y becomes x, model z minus 0.5 becomes the height, and model x becomes z: model
        // (1, 2, 3) lands at (2, 2.5, 1).
        Vector3 pos = new Vector3(modelGORobot.CurPosition.y, modelGORobot.CurPosition.z - 0.5f, modelGORobot.CurPosition.x);
        Quaternion rot = Quaternion.Euler(0.0f, angleRot, 0.0f);
        GameObject go = Instantiate(Resources.Load("RobotPrefub"), pos, rot) as GameObject;
        go.name = "Robot_" + modelGORobot.Name;
        ret = go.GetComponent<GRobot>();
        ret.isDirected = false;
        ret.modelGO = modelGO;

        // With a robot set, skin must be a valid index into textures; every module is hidden and
        // given the skin, to be shown later by GetAndSetActiveModuleByID. Each module object needs
        // a SkinnedMeshRenderer.
        if (modelGORobot.robotSet != null)
        {
            Texture skin = ret.textures[modelGORobot.robotSet.skin];

            foreach (Module module in ret.modulesList)
            {
                module.moduleObject.SetActive(false);
                module.moduleObject.GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTex", skin);
            }
        }
        return ret;
    }

    void dying1()
    {
        audioSource.PlayOneShot(dyingAudioClips1);
        // Each dying step schedules the next after its own clip's length, so the three clips play
        // back to back.
        Invoke("dying2", dyingAudioClips1.length);
    }

    void dying2()
    {
        audioSource.PlayOneShot(dyingAudioClips2);
        Invoke("dying3", dyingAudioClips2.length);
    }

    void dying3()
    {
        audioSource.PlayOneShot(dyingAudioClips3);
    }

    public void PlayAudio(AudioType typeAudio)
    {
        // The setting is divided by 9, so 9 gives full volume 1.0 and 6 about 0.67.
        float vol = Configs.GetParametr<int>("soundVolumeSFX") / 9.0f;
        switch (typeAudio)
        {
            case AudioType.activate:
                audioSource.PlayOneShot(activateCommandAudioClips, vol);
                break;
            case AudioType.damage:
                audioSource.PlayOneShot(damageAudioClips, vol);
                break;
            case AudioType.dying:
                dying1();
                break;
            case AudioType.start:
                // Random.Range with integers excludes the upper bound, so this picks 0, 1 or 2.
                switch (UnityEngine.Random.Range(0, 3))
                {
                    case 0:
                        audioSource.PlayOneShot(startAudioClips1, vol);
                        break;
                    case 1:
                        audioSource.PlayOneShot(startAudioClips2, vol);
                        break;
                    case 2:
                        audioSource.PlayOneShot(startAudioClips3, vol);
                        break;
                }
                break;
            case AudioType.finish:
                audioSource.PlayOneShot(finishAudioClips, vol);
                break;
            case AudioType.invalidCommand:
                audioSource.PlayOneShot(invalidCommandAudioClips, vol);
                break;
        }
        // Also plays the clip assigned to the AudioSource itself, after whichever one-shot was
        // chosen.
        audioSource.Play();
    }
    /// <summary>
    /// Places an existing instance from a model that must be a THuman, using the same direction and
    /// position mapping as GetInstance, and renames its GameObject.
    /// </summary>
    public override void Initial(ref TGameObject modelGO)
    {
        THuman modelGORobot = modelGO as THuman;
        Directions dir = Directions.dirNull;
        int angleRot = 0;
        dir = (Directions)(int.Parse(modelGORobot.Properties["Direction"]));
        switch (dir)
        {
            case Directions.dirNorth:
                angleRot = -90;
                break;
            case Directions.dirEast:
                angleRot = 0;
                break;
            case Directions.dirSouth:
                angleRot = 90;
                break;
            case Directions.dirWest:
                angleRot = 180;
                break;
        }

        transform.position = new Vector3(modelGORobot.CurPosition.y, modelGORobot.CurPosition.z - 0.5f, modelGORobot.CurPosition.x);
        transform.rotation = Quaternion.Euler(0.0f, angleRot, 0.0f);
        name = "Human_" + modelGORobot.Name;
    }
    void on_Human_Event(object value)
    {
        Dictionary<string, object> ret = value as Dictionary<string, object>;
        // Handles only events whose id matches; move events carry a Position under "Position", and
        // turns carry the resulting facing under "Direction".
        if ((string)ret["id"] == idGameObject)
        {
            HumanKeyEvents eventRobot = (HumanKeyEvents)ret["key"];

            switch (eventRobot)
            {
                case HumanKeyEvents.on_Damage:
                        PlayAudio(AudioType.damage);
                        break;
                case HumanKeyEvents.on_Start:
                        PlayAudio(AudioType.start);
                        break;
                case HumanKeyEvents.on_Completed:
                        PlayAudio(AudioType.finish);
                        break;
                case HumanKeyEvents.on_Warning:
                        PlayAudio(AudioType.invalidCommand);
                        CreateExclamationPoint();
                        break;
                case HumanKeyEvents.on_ToIdle:
                        {
                            ToIdle();
                            break;
                        }
                case HumanKeyEvents.on_Walk:
                        {
                            Position pos = (Position)ret["Position"];
                            Walk(pos);
                            break;
                        }
                case HumanKeyEvents.on_TurnRight:
                        {
                            Directions dir = (Directions)ret["Direction"];
                            TurnRight(dir);
                            break;
                        }
                case HumanKeyEvents.on_TurnLeft:
                        {
                            Directions dir = (Directions)ret["Direction"];
                            TurnLeft(dir);
                            break;
                        }

                case HumanKeyEvents.on_JumpUp:
                        {
                            Position pos = (Position)ret["Position"];
                            JumpUp(pos);
                            break;
                        }
                case HumanKeyEvents.on_JumpDown:
                        {
                            Position pos = (Position)ret["Position"];
                            JumpDown(pos);
                            break;
                        }
                case HumanKeyEvents.on_Dying:
                        {
                            Dying();
                            break;
                        }
                case HumanKeyEvents.on_PullArmDown:
                        {
                            PlayAudio(AudioType.activate);
                            PullArmDown();
                            break;
                        }
                case HumanKeyEvents.on_Teleport:
                        {
                            PlayAudio(AudioType.activate);
                            Position pos = (Position)ret["Position"];
                            Teleport(pos);
                            break;
                        }

            }
        }
    }
    public override void InitialResorces(string name,
                                         Dictionary<string, GOAdapter> arrayAdapters,
                                        Dictionary<string, TGameObject> arrayObjects)
    {
        buffer.Subscribe(keyEvents.on_Human_Event, new MethodContainer(on_Human_Event));
    }
    void Awake()
    {
        // Awake runs inside Instantiate, so the components are cached and Modules is built before
        // GetInstance returns.
        audioSource = GetComponent<AudioSource>();
        animatorController = GetComponent<Animator>();
        myTransform = transform;
        foreach(var module in modulesList)
        {
            Modules.Add(module.ID, module.moduleObject);
        }
    }

    void Update()
    {
        if (doSmth)
        {
            switch (currentAction)
            {
                case Actions.walk:
                    myTransform.Translate(UnityEngine.Vector3.forward * Time.deltaTime * walkingAnimationSpeed, Space.Self);
                    break;
                case Actions.turnLeft:
                case Actions.turnRight:
                    // Turning closes deltaTime*1.6 of the remaining rotation per frame; at 60 fps
                    // roughly 7% of the angle is still left when ToIdle snaps after 1.6 s.
                    myTransform.rotation = Quaternion.Lerp(myTransform.rotation, destinationRotation, Time.deltaTime * turningAnimationSpeed);
                    break;
                case Actions.jumpUp:
                    // The jump eases toward a point one unit above and one unit ahead of the
                    // target at rate 0.8; at 60 fps it covers only about half that gap in the 0.8
                    // s before ToIdle snaps onto destinationPoint.
                    myTransform.position = Vector3.Lerp(myTransform.position, destinationPoint + UnityEngine.Vector3.up + myTransform.forward, Time.deltaTime * jumpUpAnimationSpeed);
                    break;
                case Actions.jumpDown:
                    // Jumping down aims one unit below and 1.5 units ahead of the target, with the
                    // same rate and snap.
                    myTransform.position = Vector3.Lerp(myTransform.position, destinationPoint + UnityEngine.Vector3.down + myTransform.forward * 1.5f, Time.deltaTime * jumpUpAnimationSpeed);
                    break;
                case Actions.teleportPart1:
                    // The collider becomes a trigger so collisions do not stop the sink below the
                    // floor; it sinks about 1 unit during the 0.2 s phase.
                    GetComponent<CapsuleCollider>().isTrigger = true;
                    myTransform.Translate(UnityEngine.Vector3.down * Time.deltaTime * 5f, Space.Self);
                    break;
                case Actions.teleportPart2:
                    // Rises about 1 unit during the 0.4 s second phase; ToIdle then sets the exact
                    // height.
                    myTransform.Translate(UnityEngine.Vector3.up * Time.deltaTime * 2.5f, Space.Self);
                    break;

            }
        }
    }

    /// <summary>
    /// Snaps onto the exact target so frame-rate-dependent motion in Update leaves no error;
    /// currentAction chooses which snap is used.
    /// </summary>
    void ToIdle()
    {
        doSmth = false;
        switch (currentAction)
        {
            case Actions.turnLeft:
            case Actions.turnRight:
                myTransform.rotation = destinationRotation;
                break;
            case Actions.walk:
            case Actions.jumpUp:
            case Actions.jumpDown:
                myTransform.position = destinationPoint;
                break;
            // End of the first teleport phase: jump to the point under the new cell, then start
            // the rising phase with its own ToIdle.
            case Actions.teleportPart1:
                myTransform.position = destinationPoint;
                doSmth = true;
                currentAction = Actions.teleportPart2;
                Invoke("ToIdle", teleportationSpeed);
                break;
            case Actions.teleportPart2:
                // The final height is destinationPoint.y + 1, which equals pos.z - 0.5, the same
                // standing height as a walk: pos.z 2 gives 1.5.
                myTransform.position = new Vector3(destinationPoint.x, destinationPoint.y + 1, destinationPoint.z);
                GetComponent<CapsuleCollider>().isTrigger = false;
                break;
        }

        // Set after every phase, including the switch into the second teleport phase.
        animatorController.SetTrigger("Idle");
    }

    /// <summary>
    /// Motion follows the current facing, not pos; pos only sets the snap point, so if it is not
    /// one unit ahead, ToIdle closes the difference at once.
    /// </summary>
    public void Walk(Position pos)
    {
        destinationPoint = new Vector3(pos.y, pos.z - 0.5f, pos.x);
        doSmth = true;
        currentAction = Actions.walk;
        animatorController.SetTrigger("Walk");
        Invoke("ToIdle", walkingAnimationSpeed);
    }

    /// <summary>
    /// dr is the facing after the turn, mapped as at spawn; dirNull counts as East here, while in
    /// TurnLeft it matches no case and keeps the previous destinationRotation.
    /// </summary>
    public void TurnRight(Directions dr)
    {
        doSmth = true;
        currentAction = Actions.turnRight;
        switch (dr)
        {
            case Directions.dirNorth:
                destinationRotation = Quaternion.Euler(0, -90, 0);
                break;
            case Directions.dirEast:
            case Directions.dirNull:
                destinationRotation = Quaternion.Euler(0, 0, 0);
                break;
            case Directions.dirSouth:
                destinationRotation = Quaternion.Euler(0, 90, 0);
                break;
            case Directions.dirWest:
                destinationRotation = Quaternion.Euler(0, 180, 0);
                break;
        }
        animatorController.SetTrigger("TurnRight");
        Invoke("ToIdle", turningAnimationSpeed);
    }

    public void TurnLeft(Directions dr)
    {
        doSmth = true;
        currentAction = Actions.turnLeft;
        switch (dr)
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
        }
        animatorController.SetTrigger("TurnLeft");
        Invoke("ToIdle", turningAnimationSpeed);
    }

    public void JumpUp(Position pos)
    {
        destinationPoint = new Vector3(pos.y, pos.z - 0.5f, pos.x);
        doSmth = true;
        currentAction = Actions.jumpUp;
        animatorController.SetTrigger("Jump");
        Invoke("ToIdle", jumpUpAnimationSpeed);
    }

    public void JumpDown(Position pos)
    {
        destinationPoint = new Vector3(pos.y, pos.z - 0.5f, pos.x);
        doSmth = true;
        currentAction = Actions.jumpDown;
        animatorController.SetTrigger("Fall");
        Invoke("ToIdle", jumpUpAnimationSpeed);
    }

    /// <summary>
    /// Schedules no ToIdle, so the death pose holds until GResetLevel.
    /// </summary>
    public void Dying()
    {
        animatorController.SetTrigger("Death");
        PlayAudio(AudioType.dying);
    }

    /// <summary>
    /// Moves nothing and leaves currentAction as it was, so ToIdle after 1 s re-applies the last
    /// move's snap, which leaves the robot where it stands.
    /// </summary>
    public void PullArmDown()
    {
        animatorController.SetTrigger("Activation");
        Invoke("ToIdle", 1f);
    }

    public void Teleport(Position pos)
    {
        // The target sits 1.5 below the cell, one unit under standing height, so the first phase
        // ends beneath the new cell.
        destinationPoint = new Vector3(pos.y, pos.z - 1.5f, pos.x);
        doSmth = true;
        currentAction = Actions.teleportPart1;
        Invoke("ToIdle", 0.2f);
    }

    public override void GResetLevel(Position pos, Directions dir)
    {
        Vector3 destPoint = new Vector3(pos.y, pos.z - 0.5f, pos.x);
        Quaternion tempRotation = Quaternion.identity;
        doSmth = false;
        currentAction = Actions.idle;
        // Cancels any queued ToIdle so an earlier snap or teleport phase cannot move the character
        // after the reset.
        CancelInvoke("ToIdle");
        animatorController.SetBool("Death", false);
        SetIdleAnimation();
        myTransform.position = destPoint;
        // Same facing mapping as at spawn; dirNull keeps the identity rotation, which matches
        // East.
        switch (dir)
        {
            case Directions.dirNorth:
                tempRotation = Quaternion.Euler(0, -90, 0);
                break;
            case Directions.dirEast:
                tempRotation = Quaternion.Euler(0, 0, 0);
                break;
            case Directions.dirSouth:
                tempRotation = Quaternion.Euler(0, 90, 0);
                break;
            case Directions.dirWest:
                tempRotation = Quaternion.Euler(0, 180, 0);
                break;
        }

        myTransform.rotation = tempRotation;

    }

    void SetIdleAnimation()
    {
        animatorController.SetTrigger("Idle");
    }

    public GameObject GetAndSetActiveModuleByID(int ID)
    {
        // Throws KeyNotFoundException for an ID not in Modules; otherwise shows the module hidden
        // at spawn.
        Modules[ID].SetActive(true);
        return Modules[ID];
    }
}
