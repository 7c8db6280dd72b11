/*
 * Builds a level's Unity scene from grid data. Blocks and game objects are instantiated from
 * prefabs loaded through Resources, placed by swapping grid axes into Unity space, and parented
 * under a root GameObject named after the level, which is created on first use. CreateBlock places
 * static cubes. CreateObject dispatches on the object's type to pick prefab, height offset and
 * facing, names the instance with a per-type counter, and returns its adapter component after
 * giving it the object's index and initializing it with the shared buffer. The counters live on
 * the component, so numbering continues across calls.
 */
using GalbeVia;
using System.Collections.Generic;
using UnityEngine;

public class CreateMap : MonoBehaviour
{
    /// <summary>
    /// Per-type counters, incremented once per created instance; CreateObject appends them to
    /// instance names, so the third turret becomes Turret3. countBlock only counts, since block
    /// names come from coordinates.
    /// </summary>
    public int countBlock;
    public int countHuman;
    public int countPicker;
    public int countTeleporter;
    public int countSwitch;
    public int countLamp;
    public int countResources;
    public int countBarrier;
    public int countTurret;
    public int countScout;
    public int countEnergyBot;

    private Dictionary<string, Material> _materials;

    public CreateMap()
    {
        countBlock = 0;
        countHuman = 0;
        countPicker = 0;
        countTeleporter = 0;
        countSwitch = 0;
        countResources = 0;
        countBarrier = 0;
        countTurret = 0;
        countScout = 0;
        countEnergyBot = 0;
    }

    public void CreateBlock(string NameLevel, Position pos, Reliefs type, Materials mat,
        Directions rot = Directions.dirNull)
    {
        // GameObject.Find only sees active objects, so a missing or inactive root leads to a new
        // empty GameObject with that name; every cube and object is parented under whichever root
        // results.
        var main = GameObject.Find(NameLevel);
        if (main == null)
        {
            main = new GameObject();
            main.name = NameLevel;
        }

        // Grid axes map to Unity as (y, z, x), making grid z the height: a cell with x=3, y=1, z=2
        // lands at Vector3(1, 2, 3).
        var Level = Object.Instantiate(Resources.Load("GameCube"),
            new Vector3(pos.y, pos.z, pos.x),
            Quaternion.identity) as GameObject;

        // The material resource is named by the enum's numeric value, so a Materials member with
        // value 4 loads the resource "4"; sharedMaterial assigns the loaded asset itself rather
        // than a per-renderer copy.
        Level.GetComponent<Renderer>().sharedMaterial = Resources.Load(((int) mat).ToString()) as Material;

        countBlock += 1;
        // The name encodes the cell in the same Unity order, so the example cell is named 1_2_3.
        Level.name = string.Format("{0}_{1}_{2}", pos.y, pos.z, pos.x);
        Level.transform.parent = main.transform;
    }

    /// <summary>
    /// CurObject.Type must match one of the cases below; otherwise result stays null and the id
    /// assignment after the switch throws. buffer is handed on by reference to the adapter's
    /// InitialAdapter.
    /// </summary>
    public GOAdapter CreateObject(string NameLevel, TGameObject CurObject, ref IBuffer buffer)
    {
        GOAdapter result = null;

        var main = GameObject.Find(NameLevel);
        if (main == null)
        {
            main = new GameObject();
            main.name = NameLevel;
        }

        GameObject READYOBJECT = null;
        // drr and rotate_ are set only by the directional cases; the other types use a fixed
        // rotation.
        var drr = Directions.dirNull;
        var rotate_ = 0;

        switch (CurObject.Type)
        {
            case TypeGameObject.tgoHuman:
                // Direction is stored in Properties as an integer string, and int.Parse throws on
                // a non-numeric value. It maps to a yaw of North -90, East 0, South 90 and West
                // 180; any other value, such as dirNull, keeps 0. The picker, energy bot, scout
                // and turret repeat this mapping, and each needs CurObject to be a TPlayer so the
                // cast yields Properties.
                drr = (Directions) int.Parse((CurObject as TPlayer).Properties["Direction"]);
                switch (drr)
                {
                    case Directions.dirNorth:
                        rotate_ = -90;
                        break;
                    case Directions.dirEast:
                        rotate_ = 0;
                        break;
                    case Directions.dirSouth:
                        rotate_ = 90;
                        break;
                    case Directions.dirWest:
                        rotate_ = 180;
                        break;
                }
                // Most prefabs sit half a unit below the grid z, while scouts and barriers use z
                // unchanged. For CurPosition x=3, y=1, z=2 a human appears at Vector3(1, 1.5, 3).
                READYOBJECT = Object.Instantiate(Resources.Load("HumanPrefub"),
                    new Vector3(CurObject.CurPosition.y,
                        CurObject.CurPosition.z - 0.5f, CurObject.CurPosition.x), Quaternion.Euler(0, rotate_, 0)) as
                    GameObject;

                countHuman += 1;
                // Human and picker names use an underscore (Human_1); the other types append the
                // counter directly (Scout1).
                READYOBJECT.name = "Human_" + countHuman;
                result = READYOBJECT.GetComponent<GHuman>();

                break;

            case TypeGameObject.tgoPicker:
                drr = (Directions) int.Parse((CurObject as TPlayer).Properties["Direction"]);
                switch (drr)
                {
                    case Directions.dirNorth:
                        rotate_ = -90;
                        break;
                    case Directions.dirEast:
                        rotate_ = 0;
                        break;
                    case Directions.dirSouth:
                        rotate_ = 90;
                        break;
                    case Directions.dirWest:
                        rotate_ = 180;
                        break;
                }
                READYOBJECT = Object.Instantiate(Resources.Load("CollectorBotPrefab"),
                    new Vector3(CurObject.CurPosition.y,
                        CurObject.CurPosition.z - 0.5f, CurObject.CurPosition.x), Quaternion.Euler(0, rotate_, 0)) as
                    GameObject;
                // From here on, each case also stores the adapter on the model object through GA,
                // linking the model to its scene component.
                countPicker += 1;
                READYOBJECT.name = "Picker_" + countPicker;
                (CurObject as TPlayer).GA = READYOBJECT.GetComponent<GPiker>();
                result = READYOBJECT.GetComponent<GPiker>();
                break;

            case TypeGameObject.tgoEnergyBot:
                drr = (Directions) int.Parse((CurObject as TPlayer).Properties["Direction"]);
                switch (drr)
                {
                    case Directions.dirNorth:
                        rotate_ = -90;
                        break;
                    case Directions.dirEast:
                        rotate_ = 0;
                        break;
                    case Directions.dirSouth:
                        rotate_ = 90;
                        break;
                    case Directions.dirWest:
                        rotate_ = 180;
                        break;
                }
                READYOBJECT = Object.Instantiate(Resources.Load("EnergyBot"),
                    new Vector3(CurObject.CurPosition.y,
                        CurObject.CurPosition.z - 0.5f, CurObject.CurPosition.x), Quaternion.Euler(0, rotate_, 0)) as
                    GameObject;
                countEnergyBot += 1;
                (CurObject as TEnergyBot).GA = READYOBJECT.GetComponent<GEnergyBot>();
                result = READYOBJECT.GetComponent<GEnergyBot>();
                READYOBJECT.name = "EnergyBot" + countEnergyBot;
                break;

            case TypeGameObject.tgoScout:
                drr = (Directions) int.Parse((CurObject as TPlayer).Properties["Direction"]);
                switch (drr)
                {
                    case Directions.dirNorth:
                        rotate_ = -90;
                        break;
                    case Directions.dirEast:
                        rotate_ = 0;
                        break;
                    case Directions.dirSouth:
                        rotate_ = 90;
                        break;
                    case Directions.dirWest:
                        rotate_ = 180;
                        break;
                }
                // The scout keeps the grid z as its height, without the half-unit drop.
                READYOBJECT = Object.Instantiate(Resources.Load("Scout"),
                    new Vector3(CurObject.CurPosition.y, CurObject.CurPosition.z, CurObject.CurPosition.x),
                    Quaternion.Euler(0, rotate_, 0)) as GameObject;
                countScout += 1;
                (CurObject as TScout).GA = READYOBJECT.GetComponent<GScout>();
                result = READYOBJECT.GetComponent<GScout>();
                READYOBJECT.name = "Scout" + countScout;
                break;

            case TypeGameObject.tgoSwitch:
                READYOBJECT = Object.Instantiate(Resources.Load("Switch"),
                    new Vector3(CurObject.CurPosition.y,
                        CurObject.CurPosition.z - 0.5f, CurObject.CurPosition.x), Quaternion.Euler(0, 0, 0)) as
                    GameObject;

                countSwitch += 1;
                (CurObject as TSWitch).GA = READYOBJECT.GetComponent<GSwitch>();
                result = READYOBJECT.GetComponent<GSwitch>();
                READYOBJECT.name = "Switch" + countSwitch;
                break;

            case TypeGameObject.tgoResource:
                READYOBJECT = Object.Instantiate(Resources.Load("Crystals"),
                    new Vector3(CurObject.CurPosition.y,
                        CurObject.CurPosition.z - 0.5f, CurObject.CurPosition.x), Quaternion.Euler(0, 0, 0)) as
                    GameObject;

                countResources += 1;
                (CurObject as TResource).GA = READYOBJECT.GetComponent<GResource>();
                result = READYOBJECT.GetComponent<GResource>();
                READYOBJECT.name = "Resources" + countResources;
                break;

            case TypeGameObject.tgoBarrier:
                READYOBJECT = Object.Instantiate(Resources.Load("Barrier"),
                    new Vector3(CurObject.CurPosition.y,
                        CurObject.CurPosition.z, CurObject.CurPosition.x), Quaternion.Euler(0, 0, 0)) as GameObject;

                countBarrier += 1;
                (CurObject as TBarrier).GA = READYOBJECT.GetComponent<GBarrier>();
                result = READYOBJECT.GetComponent<GBarrier>();
                READYOBJECT.name = "Barrier" + countBarrier;
                break;

            case TypeGameObject.tgoTeleport:
                // The teleporter is tilted -90 degrees about X; it is the only prefab here rotated
                // off the vertical axis.
                READYOBJECT = Object.Instantiate(Resources.Load("Teleporter"),
                    new Vector3(CurObject.CurPosition.y,
                        CurObject.CurPosition.z - 0.5f, CurObject.CurPosition.x), Quaternion.Euler(-90, 0, 0)) as
                    GameObject;
                countTeleporter += 1;
                (CurObject as TTeleport).GA = READYOBJECT.GetComponent<GTeleport>();
                result = READYOBJECT.GetComponent<GTeleport>();
                READYOBJECT.name = "Teleport" + countTeleporter;
                break;

            case TypeGameObject.tgoTurret:
                // CurObject is cast to TPlayer for Direction and to TTurret for GA, so it must be
                // both for this case to work.
                drr = (Directions) int.Parse((CurObject as TPlayer).Properties["Direction"]);
                switch (drr)
                {
                    case Directions.dirNorth:
                        rotate_ = -90;
                        break;
                    case Directions.dirEast:
                        rotate_ = 0;
                        break;
                    case Directions.dirSouth:
                        rotate_ = 90;
                        break;
                    case Directions.dirWest:
                        rotate_ = 180;
                        break;
                }
                READYOBJECT = Object.Instantiate(Resources.Load("Turret"),
                    new Vector3(CurObject.CurPosition.y,
                        CurObject.CurPosition.z - 0.5f, CurObject.CurPosition.x), Quaternion.Euler(0, rotate_, 0)) as
                    GameObject;
                countTurret += 1;
                (CurObject as TTurret).GA = READYOBJECT.GetComponent<GTurret>();
                result = READYOBJECT.GetComponent<GTurret>();
                READYOBJECT.name = "Turret" + countTurret;
                break;

            case TypeGameObject.tgoLamp:
                READYOBJECT = Object.Instantiate(Resources.Load("Lamp"),
                    new Vector3(CurObject.CurPosition.y,
                        CurObject.CurPosition.z - 0.5f, CurObject.CurPosition.x), Quaternion.Euler(0, 0, 0)) as
                    GameObject;
                countLamp += 1;
                (CurObject as TLamp).GA = READYOBJECT.GetComponent<GLamp>();
                result = READYOBJECT.GetComponent<GLamp>();
                READYOBJECT.name = "Lamp" + countLamp;
                break;
        }

        // The adapter receives the model's IndexObject as its id before InitialAdapter runs with
        // the shared buffer.
        result.idGameObject = CurObject.IndexObject;

        result.InitialAdapter(ref buffer);

        // Parenting comes last; assigning transform.parent keeps the world position given at
        // instantiation.
        READYOBJECT.transform.parent = main.transform;

        return result;
    }
}
