/*
 * Runs a Unity level editor scene. The user places relief cells and game objects into numbered
 * groups, edits their properties, and saves them as a serialized TLevel or a shared TMap. Almost
 * all state is static and is reached through the single instance that Initial sets, so Start must
 * run before any static method touches the UI. Loading goes through a scene reload: LoadMap,
 * LoadLevelFile or ClearAll set preLoadLevel and reload the active scene, and Loading then
 * rebuilds the groups from it. Placed objects live in allGroup, keyed by cell-centre positions in
 * a level frame that the world shows as (y, z, x).
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GalbeVia;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;

namespace Constructor
{
    public class MainControllerConstructor : MonoBehaviour
    {
        /// <summary>
        /// Holds messages gathered while a level or map is built. The list is static, so it
        /// outlives the editor instance, and CreateMap and CreateLevel clear it before each
        /// attempt.
        /// </summary>
        private static List<string> errorText = new List<string>();

        /// <summary>
        /// Id of the level last loaded, or -1 when none is loaded. CreateLevel reuses it so a
        /// loaded level is saved under its own id, and falls back to 201 while it is -1.
        /// </summary>
        private static int IdLevel = -1;

        /// <summary>
        /// Глобальная карта.
        /// </summary>
        public static bool IsGlobalMap = false;

        /// <summary>
        /// Успешность создания.
        /// </summary>
        public static bool IsCreateSuccess = false;
        /// <summary>
        /// Тип добавляемых элементов [Рельеф, объекты]
        /// </summary>
        public enum TypeAddMode
        {
            /// <summary>
            /// relief objects are written into the level's TMap, and objects are written into
            /// arrayObject; CreateMap and CreateLevel branch on an object's typeAdding with these
            /// values.
            /// </summary>
            relief,
            objects
        }

        public enum TypeElement
        {
            InputField,
            DropDown,
            Toggle,
            DropDownTypes
        }

        /// <summary>
        /// Appends without checking for repeats; the list is emptied only through ClearErrorText.
        /// </summary>
        public static void AddErrorText(string text)
        {
            errorText.Add(text);
        }

        /// <summary>
        /// Joins the collected messages with CRLF between neighbours, so "a" and "b" give "a\r\nb".
        /// An empty list gives an empty string.
        /// </summary>
        public static string GetErrorText()
        {
            string result = string.Empty;
            foreach (var item in errorText)
            {
                if (result != string.Empty)
                {
                    result += "\r\n";
                }
                result += item;
            }
            return result;
        }

        public static void ClearErrorText()
        {
            errorText.Clear();
        }

        /// <summary>
        /// Needs instance, so it works only after Start has run. It shows the text and schedules
        /// CloseMessagePanel five seconds later through Unity's Invoke. Invoke finds the method by
        /// its name string, so renaming CloseMessagePanel stops the panel from closing by itself.
        /// </summary>
        public static void ShowMessagePanel(string text)
        {
            instance.messagePanel.SetActive(true);
            instance.messagePanel_text.text = text;
            instance.Invoke("CloseMessagePanel", 5f);
        }

        /// <summary>
        /// Parses the comma-separated tool names in if_accessTools back into enum values. Each
        /// token must equal an enum name exactly, because nothing trims spaces or folds case. For
        /// example, ",none" splits into "" and "none"; the empty token matches nothing, so the
        /// result is [none]. Unknown names are dropped, and a name written twice gives two entries.
        /// </summary>
        public List<accessTools> getAccessToolsParams()
        {
            List<accessTools> listAccessTools = new List<accessTools>();
            string[] selected_tags = if_accessTools.text.Split(',');
            foreach (string tag in selected_tags)
            {
                foreach (accessTools access_tool in Enum.GetValues(typeof(accessTools)))
                {
                    if (access_tool.ToString() == tag)
                        listAccessTools.Add(access_tool);
                }
            }
            return listAccessTools;
        }

        /// <summary>
        /// The input field holds the chosen tools as comma-separated text. The dropdown below only
        /// supplies names that AddPropertyAccessTools appends to that text.
        /// </summary>
        public InputField if_accessTools;
        public Dropdown DD_SelectedAccessTools;

        public GameObject messagePanel;
        public Text messagePanel_text;

        public Toggle tgStaticCamera;

        /// <summary>
        /// Mirrors the static-camera toggle. CreateLevel stores it as 1 or 0, and Loading restores
        /// it from isStaticCamera == 1.
        /// </summary>
        public static bool isStaticCameraLevel = false;

        public VisibleGroupController visibleGroupController;

        public AnimationsController animationsController;

        public HelpSlidesController helpSlidesController;

        /// <summary>
        /// Level waiting to be shown after the next scene load. It is static so it survives
        /// RestartAll, and Loading sets it back to null once it has been applied.
        /// </summary>
        public static TLevel preLoadLevel;

        private static ControllerScripts controllerScriptsLevel = null;
        /// <summary>
        /// Set in Initial; every static method that touches the UI or the scene reaches it through
        /// this field.
        /// </summary>
        public static MainControllerConstructor instance;
        private static bool activeTargetCube;

        /// <summary>
        /// selectedObject is the unplaced preview in add mode and the fixed selection in edit mode.
        /// targetObject is the object owning the current trigger panel in remove and edit modes.
        /// targetPositionObject is the panel last passed to SetCurrentPosition.
        /// </summary>
        public static ConstructObject selectedObject;
        public static ConstructObject targetObject;
        public static TriggerPanelController targetPositionObject;


        /// <summary>
        /// Camera focus in world coordinates. Arrow keys step it by one unit, and CreateLevel saves
        /// it remapped into the level frame.
        /// </summary>
        public static Vector3 positionCamera;

        public ParametrsLevelController parametrsLevelController;

        private CameraConstructor cameraConstructor;

        public OpenFileDialogController openFileDialog;

        public static ControllerScripts helpScripts;
        public static ControllerScripts scenarioScripts;
        public static OptionsLevel optionsLevel;

        /// <summary>
        /// cubeTarget marks the cell of the preview or the selection, and cubeCameraTarget marks
        /// the camera focus; Initial creates both hidden.
        /// </summary>
        public static GameObject cubeTarget;
        public static GameObject cubeCameraTarget;

        /// <summary>
        /// Cached enum values. The access-tool dropdown is filled in this order, and
        /// AddPropertyAccessTools relies on that order to turn a dropdown index back into a value.
        /// </summary>
        private static Array valuesEnumAccessTools;

        /// <summary>
        /// Pool of free group indices. Initial pushes 99 down to 0, so the first Pop yields 0, and
        /// DeleteGroupObjects pushes a deleted index back.
        /// </summary>
        public static Stack<int> stackAccessIndexGroup;
        public static int currentIndexGroup;
        /// <summary>
        /// Maps a group index to that group's objects, keyed by cell-centre position. A position
        /// holds at most one object per group, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        public static Dictionary<int, Dictionary<Vector3, ConstructObject>> allGroup;

        public void RefreshStaticCamera()
        {
            isStaticCameraLevel = tgStaticCamera.isOn;
        }

        public void CloseMessagePanel()
        {
            messagePanel.SetActive(false);
        }

                

        /// <summary>
        /// Загрузка глобальной карты.
        /// </summary>
        /// <param name="file">Файл.</param>
        public static void LoadMap(FileInfo file)
        {
            // Builds a level shell with id 0, the name "map" and no objects; only its map is
            // filled from the file.
            TLevel levelInit = new TLevel()
            {
                id = 0,
                arrayObject = new Dictionary<string, TGameObject>(),
                nameLevel = "map"
            };
            using (var reader = new StreamReader(file.OpenRead()))
            {
                levelInit.map = SerializationAPI.Deserialize<TMap>(reader.ReadToEnd());
            }

            // Loading clears IsGlobalMap again after the reload, before it applies the pending
            // level.
            IsGlobalMap = true;
            IBuffer buffer = new Buffer();
            levelInit.Initialization(ref buffer);
            preLoadLevel = levelInit;
            // The reload is what applies preLoadLevel: Start schedules Loading, and Loading reads
            // it.
            RestartAll();
        }

        /// <summary>
        /// An empty file changes nothing. A level without its own map takes the shared _map.tmap
        /// from Levels/BuildLevel under Application.dataPath, which CreateMap writes, and is
        /// flagged as a global-map level.
        /// </summary>
        public static void LoadLevelFile(FileInfo file)
        {
            string text = string.Empty;

            using (StreamReader reader = new StreamReader(file.FullName))
            {
                text = reader.ReadToEnd();
            }
            if (text != string.Empty)
            {
                TLevel level = SerializationAPI.Deserialize<TLevel>(text);
                if (level.map == null)
                {
                    System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(Application.dataPath + "/Levels/BuildLevel/");
                    // The pattern has no wildcard, so at most one file matches. When none matches,
                    // level.map stays null.
                    System.IO.FileInfo[] fileInfo = directoryInfo.GetFiles("_map.tmap");
                    if (fileInfo.Length == 1)
                    {
                        using (System.IO.StreamReader reader = new System.IO.StreamReader(fileInfo[0].OpenRead()))
                        {
                            TMap map = SerializationAPI.Deserialize<TMap>(reader.ReadToEnd());
                            level.map = map;
                        }
                    }
                    IsGlobalMap = true;
                }
                else
                {
                    IsGlobalMap = false;
                }
                IBuffer buffer = new Buffer();
                level.Initialization(ref buffer);
                preLoadLevel = level;
                RestartAll();
            }
        }

        /// <summary>
        /// Перезапуск карты.
        /// </summary>
        public static void RestartAll()
        {
            // Reloading the active scene destroys this component and every placed object. Static
            // fields keep their values, which is how preLoadLevel reaches the next Loading call.
            // Initial then rebuilds allGroup and the pool of free group indices.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Удаление всех объектов.
        /// </summary>
        public void ClearAll()
        {
            // Clearing works by reloading the scene: with no pending preLoadLevel, Loading takes
            // its empty-scene branch.
            RestartAll();
        }

        /// <summary>
        /// Merges a saved level into the current scene instead of replacing it. Each group id in
        /// the file gets a fresh group from the free pool, so loaded objects never land in groups
        /// that already exist. Relief and objects are placed at their cell centre, the integer
        /// position plus 0.5 on every axis, and only objects get a hierarchy row.
        /// </summary>
        public static void AddInLevel(FileInfo file)
        {
            string text = string.Empty;
            using (StreamReader reader = new StreamReader(file.FullName))
            {
                text = reader.ReadToEnd();
            }

            if (text != string.Empty)
            {
                TLevel level = SerializationAPI.Deserialize<TLevel>(text);
                if (level.map == null)
                {
                    System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(Application.dataPath + "/Levels/BuildLevel/");
                    System.IO.FileInfo[] fileInfo = directoryInfo.GetFiles("_map.tmap");
                    if (fileInfo.Length == 1)
                    {
                        using (System.IO.StreamReader reader = new System.IO.StreamReader(fileInfo[0].OpenRead()))
                        {
                            TMap map = SerializationAPI.Deserialize<TMap>(reader.ReadToEnd());
                            level.map = map;
                        }
                    }
                    IsGlobalMap = false;
                }
                else
                {
                    IsGlobalMap = false;
                }
                IBuffer buffer = new Buffer();
                try
                {
                    level.Initialization(ref buffer);
                }
                catch (System.Exception)
                {
                }
                int levelIndex = 0;
                {
                    // Maps group ids from the file to groups created here, in order of first
                    // appearance. For example, if the pool yields 3 and then 4, file groups 0 and
                    // 7 met in that order become 3 and 4, and later cells of file group 7 reuse
                    // group 4.
                    Dictionary<int, int> dictionaryIds = new Dictionary<int, int>();
                    foreach (var item in level.map.Map)
                    {
                        levelIndex = item.Value.levelConstructObject;
                        if (!dictionaryIds.ContainsKey(item.Value.levelConstructObject))
                        {
                            // AddNewGroupObjects also makes the new group current.
                            AddNewGroupObjects();
                            dictionaryIds.Add(levelIndex, currentIndexGroup);
                            levelIndex = currentIndexGroup;
                        }
                        else
                        {
                            levelIndex = dictionaryIds[levelIndex];
                        }
                        TCube current = item.Value;
                        // A key of (2, 0, 5) gives (2.5, 0.5, 5.5), the cell-centre form used as
                        // the key in every group.
                        Vector3 position = new Vector3(item.Key.x + 0.5f, item.Key.y + 0.5f, item.Key.z + 0.5f);
                        // rlfNone yields a Wall only when the cell is a TWall; other empty cells
                        // are skipped. A cube with a material name becomes a Cube, and one with an
                        // empty material becomes a CubeVersatile.
                        switch (current.CurrentRelief)
                        {
                            case Reliefs.rlfNone:
                                if (item.Value is TWall)
                                {
                                    GetObjects(levelIndex).Add(position, Wall.Initial(instance.gameObject, position, item.Value));
                                }
                                break;
                            case Reliefs.rlfCube:

                                if (item.Value.CurMaterial != string.Empty)
                                {
                                    GetObjects(levelIndex).Add(position, Cube.Initial(instance.gameObject, position, item.Value));
                                }
                                else
                                {
                                    GetObjects(levelIndex).Add(position, CubeVersatile.Initial(instance.gameObject, position, item.Value));
                                }
                                break;
                            case Reliefs.rlfPrimitive:
                                GetObjects(levelIndex).Add(position, Primitive.Initial(instance.gameObject, position,
                                    item.Value.primitiveName, item.Value));
                                break;
                            case Reliefs.rlfPlane:
                                GetObjects(levelIndex).Add(position, FlatPlane.Initial(instance.gameObject, position,
                                    item.Value.primitiveName, item.Value));
                                break;
                        }
                    }
                    if (level.arrayObject != null)
                    {
                        foreach (var item in level.arrayObject)
                        {
                            levelIndex = item.Value.levelConstructObject;
                            if (!dictionaryIds.ContainsKey(item.Value.levelConstructObject))
                            {
                                AddNewGroupObjects();
                                dictionaryIds.Add(levelIndex, currentIndexGroup);
                                levelIndex = currentIndexGroup;
                            }
                            else
                            {
                                levelIndex = dictionaryIds[levelIndex];
                            }
                            TGameObject current = item.Value;
                            // Objects take their cell from StartPosition, not from the dictionary
                            // key.
                            Vector3 position = new Vector3(current.StartPosition.x + 0.5f, current.StartPosition.y + 0.5f, current.StartPosition.z + 0.5f);
                            switch (item.Value.Type)
                            {
                                case TypeGameObject.tgoTeleport:
                                    GetObjects(levelIndex).Add(position, Teleport.Initial(instance.gameObject, position, item.Value as TTeleport));
                                    break;
                                case TypeGameObject.tgoSwitch:
                                    GetObjects(levelIndex).Add(position, Switch.Initial(instance.gameObject, position, item.Value as TSWitch));
                                    break;
                                case TypeGameObject.tgoResource:
                                    GetObjects(levelIndex).Add(position, Crystals.Initial(instance.gameObject, position, item.Value as TResource));
                                    break;
                                case TypeGameObject.tgoBarrier:
                                    GetObjects(levelIndex).Add(position, Barrier.Initial(instance.gameObject, position, item.Value as TBarrier));
                                    break;
                                case TypeGameObject.tgoHuman:
                                    // viewModel picks the model, and only "human" and "Astronaut"
                                    // create an object.
                                    ConstructObject human = null;
                                    switch ((item.Value as THuman).viewModel)
                                    {
                                        case "human":                                            
                                            human = Human.Initial(instance.gameObject, position, item.Value as THuman);
                                            break;
                                        case "Astronaut":
                                            human = Astronaut.Initial(instance.gameObject, position, item.Value as THuman);
                                            break;
                                    }
                                    GetObjects(levelIndex).Add(position, human);
                                    break;
                                case TypeGameObject.tgoPicker:
                                    GetObjects(levelIndex).Add(position, Picker.Initial(instance.gameObject, position, item.Value as TPicker));
                                    break;
                                case TypeGameObject.tgoEnergyBot:
                                    GetObjects(levelIndex).Add(position, EnergyBot.Initial(instance.gameObject, position, item.Value as TEnergyBot));
                                    break;
                                case TypeGameObject.tgoScout:
                                    // Scout and None entries leave the loop iteration through
                                    // continue, so they get no hierarchy row either.
                                    continue;
                                case TypeGameObject.tgoTurret:
                                    GetObjects(levelIndex).Add(position, Turret.Initial(instance.gameObject, position, item.Value as TTurret));
                                    break;
                                case TypeGameObject.tgoLamp:
                                    GetObjects(levelIndex).Add(position, Parasite.Initial(instance.gameObject, position, item.Value as TLamp));
                                    break;
                                case TypeGameObject.tgoTrap:
                                    GetObjects(levelIndex).Add(position, Trap.Initial(instance.gameObject, position, item.Value as TTrap));
                                    break;
                                case TypeGameObject.tgoNone:
                                    continue;
                                case TypeGameObject.tgoWarrior:
                                    GetObjects(levelIndex).Add(position, Warrior.Initial(instance.gameObject, position, item.Value as TWarrior));
                                    break;
                                case TypeGameObject.tgoRepairer:
                                    GetObjects(levelIndex).Add(position, Repairer.Initial(instance.gameObject, position, item.Value as TRepairer));
                                    break;
                                case TypeGameObject.tgoDefender:
                                    GetObjects(levelIndex).Add(position, Defender.Initial(instance.gameObject, position, item.Value as TDefender));
                                    break;
                                default:
                                    break;
                            }
                            // Reads the object back from its group in order to register it in the
                            // hierarchy.
                            ConstructObject temp = GetObjects(levelIndex)[position];
                            AddTitleHierarchy(ref temp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the editor from a TLevel in the live scene. It assumes Initial has run and that
        /// map, arrayObject and victoryConditions are set. Unlike AddInLevel, objects go straight
        /// into the group ids stored in the level. GetObjects creates any group that does not exist
        /// yet and makes it current as a side effect.
        /// </summary>
        public static void LoadLevel(TLevel level)
        {
            IdLevel = level.id;
            controllerScriptsLevel = level.helpScripts;
            int cameraX = level.viewLevel.cameraX;
            int cameraY = level.viewLevel.cameraY;
            int cameraDistance = level.viewLevel.cameraDistance;

            instance.if_accessTools.text = string.Empty;
            int counter_list = 0;
            foreach (accessTools item in level.viewLevel.accessTools)
            {
                // Writes the tool names separated by commas with no leading comma; [none, none]
                // gives "none,none". getAccessToolsParams reads this text back.
                instance.if_accessTools.text += (counter_list++ == 0 ? string.Empty : ",") + item.ToString();
            }

            instance.cameraConstructor.SetPosition(cameraX, cameraY, cameraDistance);

            // Barrier and teleport colours are reset before any of those objects is created.
            ResetObjects();
            foreach (var item in level.map.Map)
            {
                TCube current = item.Value;
                // Relief cells here take their cell from the cube's CurPosition, plus 0.5 on each
                // axis.
                Vector3 position = new Vector3(current.CurPosition.x + 0.5f, current.CurPosition.y + 0.5f, current.CurPosition.z + 0.5f);
                switch (current.CurrentRelief)
                {
                    case Reliefs.rlfNone:
                        if (item.Value is TWall)
                        {
                            GetObjects(item.Value.levelConstructObject).Add(position, Wall.Initial(instance.gameObject, position, item.Value));
                        }
                        break;
                    case Reliefs.rlfCube:

                        if (item.Value.CurMaterial != string.Empty)
                        {
                            GetObjects(item.Value.levelConstructObject).Add(position, Cube.Initial(instance.gameObject, position, item.Value));
                        }
                        else
                        {
                            GetObjects(item.Value.levelConstructObject).Add(position, CubeVersatile.Initial(instance.gameObject, position, item.Value));
                        }
                        break;
                    case Reliefs.rlfPrimitive:
                        GetObjects(item.Value.levelConstructObject).Add(position, Primitive.Initial(instance.gameObject, position,
                            item.Value.primitiveName, item.Value));
                        break;
                    case Reliefs.rlfPlane:
                        GetObjects(item.Value.levelConstructObject).Add(position, FlatPlane.Initial(instance.gameObject, position,
                            item.Value.primitiveName, item.Value));
                        break;
                }
            }


            foreach (var item in level.arrayObject)
            {
                TGameObject current = item.Value;

                Vector3 position = new Vector3(current.StartPosition.x + 0.5f, current.StartPosition.y + 0.5f, current.StartPosition.z + 0.5f);
                switch (item.Value.Type)
                {
                    case TypeGameObject.tgoTeleport:
                        GetObjects(item.Value.levelConstructObject).Add(position, Teleport.Initial(instance.gameObject, position, item.Value as TTeleport));
                        break;
                    case TypeGameObject.tgoSwitch:
                        GetObjects(item.Value.levelConstructObject).Add(position, Switch.Initial(instance.gameObject, position, item.Value as TSWitch));
                        break;
                    case TypeGameObject.tgoResource:
                        GetObjects(item.Value.levelConstructObject).Add(position, Crystals.Initial(instance.gameObject, position, item.Value as TResource));
                        break;
                    case TypeGameObject.tgoBarrier:
                        GetObjects(item.Value.levelConstructObject).Add(position, Barrier.Initial(instance.gameObject, position, item.Value as TBarrier));
                        break;
                    case TypeGameObject.tgoHuman:
                        ConstructObject human = null;
                        switch ((item.Value as THuman).viewModel)
                        {
                            case "human":
                                human = Human.Initial(instance.gameObject, position, item.Value as THuman);
                                break;
                            case "Astronaut":
                                human = Astronaut.Initial(instance.gameObject, position, item.Value as THuman);
                                break;
                        }
                        
                        GetObjects(item.Value.levelConstructObject).Add(position, human);
                        break;
                    case TypeGameObject.tgoPicker:
                        GetObjects(item.Value.levelConstructObject).Add(position, Picker.Initial(instance.gameObject, position, item.Value as TPicker));
                        break;
                    case TypeGameObject.tgoEnergyBot:
                        GetObjects(item.Value.levelConstructObject).Add(position, EnergyBot.Initial(instance.gameObject, position, item.Value as TEnergyBot));
                        break;
                    case TypeGameObject.tgoScout:
                        continue;
                    case TypeGameObject.tgoTurret:
                        GetObjects(item.Value.levelConstructObject).Add(position, Turret.Initial(instance.gameObject, position, item.Value as TTurret));
                        break;
                    case TypeGameObject.tgoLamp:
                        GetObjects(item.Value.levelConstructObject).Add(position, Parasite.Initial(instance.gameObject, position, item.Value as TLamp));
                        break;
                    case TypeGameObject.tgoTrap:
                        GetObjects(item.Value.levelConstructObject).Add(position, Trap.Initial(instance.gameObject, position, item.Value as TTrap));
                        break;
                    case TypeGameObject.tgoNone:
                        continue;
                    case TypeGameObject.tgoRepairer:
                        GetObjects(item.Value.levelConstructObject).Add(position, Repairer.Initial(instance.gameObject, position, item.Value as TRepairer));
                        break;
                    case TypeGameObject.tgoDefender:
                        GetObjects(item.Value.levelConstructObject).Add(position, Defender.Initial(instance.gameObject, position, item.Value as TDefender));
                        break;
                    case TypeGameObject.tgoWarrior:
                        GetObjects(item.Value.levelConstructObject).Add(position, Warrior.Initial(instance.gameObject, position, item.Value as TWarrior));
                        break;
                    default:
                        break;
                }
                ConstructObject temp = GetObjects(item.Value.levelConstructObject)[position];
                AddTitleHierarchy(ref temp);
            }
            instance.ifNameLevel.text = level.nameLevel;

            // Each presence condition becomes TargetFinishObject markers in the current group, one
            // per cell of each Rect3D, and cells already taken are skipped. For example, a rect
            // with x 2, xh 2, y 0, yh 1, z 1, zh 1 gives markers at (2.5, 0.5, 1.5) and (3.5, 0.5,
            // 1.5).
            foreach (var item in level.victoryConditions)
            {
                if (item is VictoryConditionInPrecence)
                {
                    VictoryConditionInPrecence conditionPrecence = item as VictoryConditionInPrecence;
                    List<Rect3D> rec = conditionPrecence.GetRect;
                    for (int i = 0; i < rec.Count; i++)
                    {
                        for (int k = rec[i].z; k < rec[i].z + rec[i].zh; k++)
                        {
                            for (int j = rec[i].y; j < rec[i].y + rec[i].yh; j++)
                            {
                                for (int l = rec[i].x; l < rec[i].x + rec[i].xh; l++)
                                {
                                    Vector3 goalPosition = new Vector3(l + 0.5f, j + 0.5f, k + 0.5f);
                                    if (!GetObjects(-1).ContainsKey(goalPosition))
                                    {
                                        GetObjects(-1).Add(goalPosition, TargetFinishObject.Initial(instance.gameObject, goalPosition, false, new Color()));
                                    }
                                }
                            }
                        }

                    }
                }
            }

            // CreateLevel saves the focus as cameraTargetX = z, cameraTargetY = x and
            // cameraTargetZ = y, so building (Y, Z, X) restores it. For example, focus (3, 4, 5)
            // is saved as X 5, Y 3, Z 4 and loads back as (3, 4, 5).
            SetPositionTargetCamera(new Vector3(level.viewLevel.cameraTargetY, level.viewLevel.cameraTargetZ, level.viewLevel.cameraTargetX));
            ShowMessagePanel("Уровень успешно заружен");
            // Marks the editor as holding a valid level, which OpenLevelToTORVILORBot requires.
            IsCreateSuccess = true;
        }

        /// <summary>
        /// Установка текущей позиции.
        /// </summary>
        /// <param name="targetPositionObject">Панель позиции.</param>
        public static void SetCurrentPosition(TriggerPanelController targetPositionObject)
        {
            // The previous panel is closed before the new one is stored. What follows depends on
            // the mode: add creates or moves the preview, while remove and edit target the object
            // owning the panel, or clear the target when the panel has no parentGO.
            if (MainControllerConstructor.targetPositionObject != null)
            {
                MainControllerConstructor.targetPositionObject.Close();
            }
            MainControllerConstructor.targetPositionObject = targetPositionObject;
            switch (currentType)
            {
                case TypeEdit.add:
                    SetPositionCurrentObject();
                    break;
                case TypeEdit.remove:
                case TypeEdit.edit:
                    if (MainControllerConstructor.targetPositionObject.parentGO != null)
                    {
                        SetCurrentObject(MainControllerConstructor.targetPositionObject.parentGO);
                    }
                    else
                    {
                        targetObject = null;
                    }
                    break;
            }
        }

        /// <summary>
        /// When selectedObject is null, as after a placement, this creates a new preview of the
        /// chosen type and locks its triggers; otherwise it just moves the existing preview. The
        /// target cube follows in both cases.
        /// </summary>
        public static void SetPositionCurrentObject()
        {
            if (selectedObject == null)
            {
                CreateTargetObject();
                selectedObject.LockTriggers();
            }
            else
            {
                selectedObject.SetPosition(targetPositionObject.GetGoPosition);
            }
            SetPositionTargetCube(targetPositionObject.GetGoPosition);
        }

        public static void SetPositionTargetCube(Vector3 pos)
        {
            cubeTarget.SetActive(true);
            // Takes a level-frame position and shows it with axes swapped as (y, z, x); for
            // example, (1.5, 2.5, 0.5) appears at world (2.5, 0.5, 1.5).
            cubeTarget.transform.position = new Vector3(pos.y, pos.z, pos.x);
        }

        /// <summary>
        /// Takes a world position, unlike SetPositionTargetCube, and moves the stored focus, its
        /// marker and the camera target together.
        /// </summary>
        public static void SetPositionTargetCamera(Vector3 pos)
        {
            positionCamera = pos;
            cubeCameraTarget.SetActive(true);
            cubeCameraTarget.transform.position = pos;
            instance.cameraConstructor.SetTarget(pos);
        }

        public static void ResetObjects()
        {
            Barrier.ResetColors();
            Teleport.ResetColors();
        }

        /// <summary>
        /// Создание нового объекта выбранного типа.
        /// </summary>
        public static void CreateTargetObject()
        {
            // The object is built at the panel position with a null model. Only the enum that
            // matches typeAddMode is read.
            ConstructObject newObject = null;
            if (typeAddMode == TypeAddMode.objects)
            {
                switch (currentTypeObject)
                {
                    case TypeObject.human:
                        newObject = Human.Initial(instance.gameObject, targetPositionObject.GetGoPosition, null);
                        break;
                    case TypeObject.parasite:
                        newObject = Parasite.Initial(instance.gameObject, targetPositionObject.GetGoPosition, null);
                        break;
                    case TypeObject.picker:
                        newObject = Picker.Initial(instance.gameObject, targetPositionObject.GetGoPosition, null);
                        break;
                    case TypeObject.crystals:
                        newObject = Crystals.Initial(instance.gameObject, targetPositionObject.GetGoPosition, null);
                        break;
                    case TypeObject.energyBot:
                        newObject = EnergyBot.Initial(instance.gameObject, targetPositionObject.GetGoPosition, null);
                        break;
                    case TypeObject.barrier:
                        newObject = Barrier.Initial(instance.gameObject, targetPositionObject.GetGoPosition, null);
                        break;
                    case TypeObject.Switch:
                        newObject = Switch.Initial(instance.gameObject, targetPositionObject.GetGoPosition, null);
                        break;
                    case TypeObject.teleport:
                        newObject = Teleport.Initial(instance.gameObject, targetPositionObject.GetGoPosition, null);
                        break;
                    case TypeObject.targetFinish:
                        newObject = TargetFinishObject.Initial(instance.gameObject, targetPositionObject.GetGoPosition, false, new Color());
                        break;
                    case TypeObject.turret:
                        newObject = Turret.Initial(instance.gameObject, targetPositionObject.GetGoPosition, null);
                        break;
                    case TypeObject.targetFinishParametrs:
                        newObject = TargetFinishObjectParams.Initial(instance.gameObject, targetPositionObject.GetGoPosition, false, new Color());
                        break;
                    case TypeObject.targetStartPoint:
                        newObject = TargetStartPoint.Initial(instance.gameObject, targetPositionObject.GetGoPosition, false, new Color());
                        break;
                    case TypeObject.astronaut:
                        newObject = Astronaut.Initial(instance.gameObject, targetPositionObject.GetGoPosition, null);
                        break;
                    case TypeObject.trap:
                        newObject = Trap.Initial(instance.gameObject, targetPositionObject.GetGoPosition, null);
                        break;
                    case TypeObject.defender:
                        newObject = Defender.Initial(instance.gameObject, targetPositionObject.GetGoPosition, null);
                        break;
                    case TypeObject.warrior:
                        newObject = Warrior.Initial(instance.gameObject, targetPositionObject.GetGoPosition, null);
                        break;
                    case TypeObject.repairer:
                        newObject = Repairer.Initial(instance.gameObject, targetPositionObject.GetGoPosition, null);
                        break;
                }
            }
            else
            {
                switch (currentTypeRelief)
                {
                    case TypeRelief.cube:
                        newObject = Cube.Initial(instance.gameObject, targetPositionObject.GetGoPosition, null);
                        break;
                    case TypeRelief.cubeVersatile:
                        newObject = CubeVersatile.Initial(instance.gameObject, targetPositionObject.GetGoPosition, null);
                        break;
                    case TypeRelief.Wall:
                        newObject = Wall.Initial(instance.gameObject, targetPositionObject.GetGoPosition, null);
                        break;
                    case TypeRelief.Plane:
                        newObject = FlatPlane.Initial(instance.gameObject, targetPositionObject.GetGoPosition, "Plane", null);
                        break;
                    default:
                        // Every other relief type becomes a Primitive named after its enum value;
                        // TypeRelief.Slope, for example, passes "Slope".
                        newObject = Primitive.Initial(instance.gameObject, targetPositionObject.GetGoPosition, currentTypeRelief.ToString(), null);
                        break;
                }
            }
            // The new object becomes the preview, and the property panel is refilled from it.
            selectedObject = newObject;
            ShowPropetryTargetObject();
        }

        /// <summary>
        /// Clears the hover flag on the old target before setting it on the new one, so this method
        /// never leaves two objects flagged. constructObject must not be null.
        /// </summary>
        public static void SetCurrentObject(ConstructObject constructObject)
        {
            if (targetObject != null)
            {
                targetObject.isMoveEnter = false;
            }
            targetObject = constructObject;
            targetObject.isMoveEnter = true;
        }

        /// <summary>
        /// Фиксация выбранного объекта.
        /// </summary>
        public static void FixedSelectedObject()
        {
            // Acts only in remove or edit mode, and only when the target belongs to some group.
            // The target becomes the selection, the markers and property panel follow it, its
            // hierarchy row is selected, and its group becomes current.
            if (currentType != TypeEdit.add && targetObject != null)
            {
                foreach (var item in allGroup)
                {
                    if (item.Value.ContainsValue(targetObject))
                    {
                        selectedObject = targetObject;
                        SetPositionTargetMark(targetMark, selectedObject.transform.position);
                        SetPositionTargetCube(selectedObject.GetPosition);
                        ShowPropetryTargetObject();
                        ElementScrollHierachy.SelectedObject(selectedObject);
                        instance.propertyPanel.SetActive(true);
                        instance.buttonDelete.SetActive(true);
                        currentIndexGroup = item.Key;
                        GroupController.UpdateListGroup();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Searches only the current group. When several objects match, the last one enumerated
        /// wins, and null means nothing was found.
        /// </summary>
        public static ConstructObject GetObjectByName(string nameObject)
        {
            ConstructObject result = null;
            foreach (var item in GetObjects(-1))
            {
                if (item.Value.nameObject == nameObject)
                {
                    result = item.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Shows the marker and puts it on the selected object's world position.
        /// </summary>
        public static void SetPositionTargetMark(ConstructObject target, Vector3 pos)
        {
            target.gameObject.SetActive(true);
            target.transform.position = selectedObject.transform.position;
        }

        /// <summary>
        /// Отображение свойств выбранного объекта.
        /// </summary>
        public static void ShowPropetryTargetObject()
        {
            // Rebuilds the property list from scratch, one row per entry of selectedObject.array;
            // selectedObject must be set.
            ClearScrollView(instance.scroll);
            for (int i = 0; i < selectedObject.array.Count; i++)
            {
                ConstructObject.ElementDictionary element = selectedObject.array[i];
                AddPropertyToScroll(ref element);
            }
        }

        public void OnSwitchToTORVILORBot()
        {
            // An empty start name opens the other scene without a level. OpenLevelToTORVILORBot
            // passes the level name instead and only acts after a successful create or load.
            GameManager.loadLevelStartName = string.Empty;
            SceneManager.LoadScene("FirstScene");
        }

        public void OpenLevelToTORVILORBot()
        {
            if (IsCreateSuccess)
            {
                GameManager.loadLevelStartName = ifNameLevel.text;
                SceneManager.LoadScene("FirstScene");
            }
        }

        /// <summary>
        /// Initial comes first because it sets instance and the groups that the later calls use.
        /// Because Initial already set currentType to add, SetTypeEditMode(add) here only syncs the
        /// toggles. targetPositionObject must exist before RefreshTypeCreate creates the first
        /// preview at its position. Loading runs 0.01 s later through Invoke by name.
        /// </summary>
        private void Start()
        {
            Initial();
            openFileDialog.Initial();
            ResetObjects();
            SetTypeEditMode(TypeEdit.add);
            targetPositionObject = new TriggerPanelController();
            RefreshTypeCreate();
            ElementScrollHierachy.DeleteAll();
            Invoke("Loading", 0.01f);
            ModifyTargetGroupActive(false);
        }

        /// <summary>
        /// Applies a pending level, copies its controllers, scripts, static-camera flag and options
        /// into the editor, then consumes it so a later reload starts empty. With no pending level,
        /// the id and the success flag are reset and the help slides are initialised with null.
        /// </summary>
        public void Loading()
        {
            IsGlobalMap = false;
            if (preLoadLevel != null)
            {
                LoadLevel(preLoadLevel);
                // The level's controllers replace whatever objects these fields held before.
                visibleGroupController = preLoadLevel.viewLevel.visibleGroupController;
                animationsController = preLoadLevel.viewLevel.animationsController;
                helpScripts = preLoadLevel.helpScripts;
                scenarioScripts = preLoadLevel.scenarioScripts;

                isStaticCameraLevel = preLoadLevel.viewLevel.isStaticCamera == 1;
                tgStaticCamera.isOn = isStaticCameraLevel;

                parametrsLevelController.optionsLevel = optionsLevel = preLoadLevel.optionsLevel;
                preLoadLevel = null;
            }
            else
            {
                IdLevel = -1;
                IsCreateSuccess = false;
                helpSlidesController.Initial(null);
            }
            // The delete button stays hidden until something is selected.
            buttonDelete.SetActive(false);
        }

        /// <summary>
        /// Печйствия начального выполнения.
        /// </summary>
        private void Initial()
        {
            // Must run first, because every static helper below reaches the scene through
            // instance.
            instance = this;
            InitialAxes();

            activeTargetCube = false;

            // Both markers are loaded from Resources and stay hidden until they are first
            // positioned.
            cubeTarget = (GameObject)Instantiate(Resources.Load("targetConnect"), new Vector3(0, 0, 0), Quaternion.identity);
            cubeTarget.SetActive(false);

            cubeCameraTarget = (GameObject)Instantiate(Resources.Load("TargetCamera"), new Vector3(0, 0, 0), Quaternion.identity);
            cubeCameraTarget.SetActive(false);
            allGroup = new Dictionary<int, Dictionary<Vector3, ConstructObject>>();
            stackAccessIndexGroup = new Stack<int>();
            // Pushing 99 down to 0 leaves 0 on top, so the next call creates group 0 and makes it
            // current.
            for (int i = 99; i >= 0; i--)
            {
                stackAccessIndexGroup.Push(i);
            }

            AddNewGroupObjects();
            currentType = TypeEdit.add;

            // The selection marker is a TargetFinishObject created with its flag set to true. It
            // stays hidden until an object is fixed.
            targetMark = TargetFinishObject.Initial(this.gameObject, Vector3.zero, true, new Color());
            targetMark.gameObject.SetActive(false);
            cameraConstructor = CameraConstructor.Init();
            cameraConstructor.SetTarget(0, 0, 0);
            SetPositionTargetCamera(new Vector3(0, 0, 0));
            cameraConstructor.SetActive(true);
            // Sets the starting camera position and a distance range of 0 to 50; LoadLevel later
            // replaces the position.
            cameraConstructor.SetPosition(220, 330, 20);
            cameraConstructor.SetDistanceMinAndMax(0, 50);


            List<Dropdown.OptionData> AccessToolTemp = new List<Dropdown.OptionData>();
            if (valuesEnumAccessTools == null)
            {
                valuesEnumAccessTools = Enum.GetValues(typeof(accessTools));
            }
            foreach (var item in valuesEnumAccessTools)
            {
                AccessToolTemp.Add(new Dropdown.OptionData(item.ToString()));
            }
            DD_SelectedAccessTools.ClearOptions();
            DD_SelectedAccessTools.AddOptions(AccessToolTemp);
        }

        /// <summary>
        /// Turns the dropdown index into an enum value by walking valuesEnumAccessTools in the same
        /// order that filled the dropdown, so index 0 gives the first enum value. An index past the
        /// end leaves none. The name is appended after a comma, so an empty field becomes ",name",
        /// which getAccessToolsParams reads without the empty token.
        /// </summary>
        public void AddPropertyAccessTools()
        {
            accessTools selected = accessTools.none;
            {
                int counter = 0;
                foreach (accessTools item in valuesEnumAccessTools)
                {
                    if (counter == DD_SelectedAccessTools.value)
                    {
                        selected = item;
                    }
                    counter++;
                }
            }
            if_accessTools.lineType = InputField.LineType.MultiLineNewline;
            if_accessTools.text += "," + selected.ToString();
        }

        /// <summary>
        /// Добавление новой группы объектов.
        /// </summary>
        public static void AddNewGroupObjects()
        {
            // Takes the top free index. Pop throws InvalidOperationException once all 100 indices
            // are in use. An index already present in allGroup keeps its objects but still becomes
            // current.
            Dictionary<Vector3, ConstructObject> buffer = new Dictionary<Vector3, ConstructObject>();
            int index = stackAccessIndexGroup.Pop();
            if (!allGroup.ContainsKey(index))
                allGroup.Add(index, buffer);

            currentIndexGroup = index;
            GroupController.UpdateListGroup();
        }
        /// <summary>
        /// Добавление определенной группы объектов.
        /// </summary>
        public static void AddNewGroupObjects(int index)
        {
            // Claims a specific index: it rebuilds the free pool without that index, creates the
            // group if it is missing, and makes it current. The index need not have been free, or
            // even lie between 0 and 99.
            Dictionary<Vector3, ConstructObject> buffer = new Dictionary<Vector3, ConstructObject>();
            Stack<int> stackTemp = new Stack<int>();
            foreach (var item in stackAccessIndexGroup)
            {
                if (item != index)
                {
                    stackTemp.Push(item);
                }
            }
            stackAccessIndexGroup = stackTemp;
            int newIndex = index;
            {
                if (!allGroup.ContainsKey(newIndex))
                    allGroup.Add(newIndex, buffer);

                currentIndexGroup = newIndex;
                GroupController.UpdateListGroup();
            }
        }

        public static void DeleteGroupObjects(int indexDelete)
        {
            // Group 0 is never deleted. The group's objects leave the hierarchy and are destroyed,
            // the index goes back to the free pool, and group 0 becomes current.
            if (indexDelete != 0 && allGroup.ContainsKey(indexDelete))
            {
                foreach (var item in allGroup[indexDelete])
                {
                    ElementScrollHierachy.DeleteSelectedObject(item.Value);
                    item.Value.DestroyConstructObject();
                }
                allGroup.Remove(indexDelete);
                stackAccessIndexGroup.Push(indexDelete);
                currentIndexGroup = 0;
                GroupController.UpdateListGroup();
            }
        }

        private static int countXY = 0;
        private static int countXZ = 0;
        private static int countYZ = 0;


        /// <summary>
        /// Создание осей.
        /// </summary>
        private void InitialAxes()
        {
            // Builds the grid under an "Axis" object. The original line sits at 0, copies are
            // placed at x = -10..10 except 0, and rotated copies run along z = -10..10, giving 21
            // grey lines each way.
            GameObject grid = new GameObject("Axis");
            GameObject obj = (GameObject)Instantiate(Resources.Load("Axis"), new Vector3(0, 0, 0), Quaternion.identity);
            obj.transform.SetParent(grid.transform);
            obj.GetComponent<MeshRenderer>().material.color = Color.gray;
            int count_plane = 20;
            for (int i = -count_plane / 2; i < count_plane / 2 + 1; i++)
            {
                if (i == 0)
                {
                    continue;
                }
                GameObject new_obj = Instantiate(obj);
                new_obj.transform.SetParent(grid.transform);
                new_obj.transform.localPosition = new Vector3(i, 0, 0);
                new_obj.GetComponent<MeshRenderer>().material.color = Color.gray;
            }
            for (int i = -count_plane / 2; i < count_plane / 2 + 1; i++)
            {
                GameObject new_obj = Instantiate(obj);
                new_obj.transform.SetParent(grid.transform);
                new_obj.transform.localPosition = new Vector3(0, 0, i);
                new_obj.transform.localEulerAngles = new Vector3(0, 90, 0);
                new_obj.GetComponent<MeshRenderer>().material.color = Color.gray;
            }

            // Three longer coloured lines labelled through GUIname mark the axes: blue Z is turned
            // upright, and green Y and red X lie on the floor.
            GameObject obj_z = Instantiate(obj);
            obj_z.transform.SetParent(grid.transform);
            obj_z.transform.localPosition = new Vector3(0, 10, 0);
            obj_z.transform.localScale += new Vector3(0, 0.05f, 10);
            obj_z.transform.localEulerAngles = new Vector3(90, 0, 0);
            obj_z.GetComponent<MeshRenderer>().material.color = Color.blue;
            GUIname obj_nameZ = obj_z.AddComponent<GUIname>();
            obj_nameZ.objectName = "Z";

            GameObject obj_y = Instantiate(obj);
            obj_y.transform.SetParent(grid.transform);
            obj_y.transform.localPosition = new Vector3(0, 0, 15);
            obj_y.transform.localScale += new Vector3(0, 0.05f, 15);
            obj_y.transform.localEulerAngles = new Vector3(0, 0, 0);
            obj_y.GetComponent<MeshRenderer>().material.color = Color.green;
            GUIname obj_nameY = obj_y.AddComponent<GUIname>();
            obj_nameY.objectName = "Y";

            GameObject obj_x = Instantiate(obj);
            obj_x.transform.SetParent(grid.transform);
            obj_x.transform.localPosition = new Vector3(15, 0, 0);
            obj_x.transform.localScale += new Vector3(0, 0.05f, 15);
            obj_x.transform.localEulerAngles = new Vector3(0, 90, 0);
            obj_x.GetComponent<MeshRenderer>().material.color = Color.red;
            GUIname obj_nameX = obj_x.AddComponent<GUIname>();
            obj_nameX.objectName = "X";

            GameObject TriggerPanels = new GameObject("TriggerPanels");
            // Creates a 20 by 20 layer of trigger panels at world (i, 0.5, j) for i and j in
            // -10..9. The level-frame vector (j, i, 0.5) passed alongside is the same cell,
            // because the world shows level (x, y, z) at (y, z, x).
            for (int j = -count_plane / 2; j < count_plane / 2; j++)
            {
                for (int i = -count_plane / 2; i < count_plane / 2; i++)
                {
                    TriggerPanelController trigger = TriggerPanelController.GetInstance(TriggerPanels,
                        new Vector3(i, 0.5f, j),
                        new Vector3(0, 0, 90),
                        new Vector3(j, i, 0.5f), new Vector3(0.5f, 0.5f, 0),
                        null);

                }
            }

        }
        /// <summary>
        /// Проверка на наличие имен в группах.
        /// </summary>
        /// <param name="name">имя</param>
        /// <returns></returns>
        public static bool ContainsNameInAllGroup(string name)
        {
            // Scans every group; objects without a name never match.
            foreach (var item in allGroup)
            {
                foreach (var item_inner in item.Value)
                {
                    if (item_inner.Value.nameObject != null && item_inner.Value.nameObject.Equals(name))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// -1 selects the current group. Any other index returns that group and creates it on
        /// demand through AddNewGroupObjects(index). That call also makes the group current, so a
        /// plain lookup can change currentIndexGroup.
        /// </summary>
        public static Dictionary<Vector3, ConstructObject> GetObjects(int index = -1)
        {
            if (index != -1)
            {
                if (!allGroup.ContainsKey(index))
                {
                    AddNewGroupObjects(index);
                }
                return allGroup[index];
            }
            return allGroup[currentIndexGroup];
        }


        /// <summary>
        /// Тип редактирования [добавление, удаление, выбор]
        /// </summary>
        public enum TypeEdit
        {
            add,
            remove,
            edit
        }

        /// <summary>
        /// OnRefreshTypeObject casts the dropdown index straight to this enum, so the member order
        /// must match the object list built in RefreshTypeCreate. none has no entry in that list.
        /// </summary>
        public enum TypeObject
        {
            human,
            picker,
            energyBot,
            parasite,
            crystals,
            barrier,
            Switch,
            teleport,
            targetFinish,
            turret,
            targetFinishParametrs,
            targetStartPoint,
            astronaut,
            trap,
            defender,
            warrior,
            repairer,
            none
        }

        /// <summary>
        /// Cast from the relief dropdown index the same way. The 17 members line up with the 17
        /// relief options; for example, index 16 is Plane.
        /// </summary>
        public enum TypeRelief
        {
            cube,
            cubeVersatile,
            Wall,
            Slope,
            Pyramid,
            Ugol,
            Ramp,
            Cone,
            Ramp3,
            EngineNozzle,
            EngineNozzleActive,
            CliffA,
            CliffB,
            RiverA,
            RiverB,
            RiverC,
            Plane
        }

        /// <summary>
        /// Current edit mode. Initial sets it to add, and within this class only SetTypeEditMode
        /// changes it afterwards.
        /// </summary>
        public static TypeEdit currentType;

        public InputField ifNameLevel;

        public Text info_text;

        public Dropdown ddTypeEditMode;

        public Toggle ddTypeEditModeDelete;
        public Toggle ddTypeEditModeSelected;
        public Toggle ddTypeEditModeCreate;
        public ToggleGroup ddTypeEditModeToggleGroup;

        /// <summary>
        /// Изменение способа редактирования.
        /// </summary>
        public void OnRefreshTypeEditMode()
        {
            // Delete is tested before Selected, so edit wins if both toggles are on, and add
            // remains when neither is on.
            TypeEdit temp = TypeEdit.add;
            if (instance.ddTypeEditModeDelete.isOn)
            {
                temp = TypeEdit.remove;
            }
            if (instance.ddTypeEditModeSelected.isOn)
            {
                temp = TypeEdit.edit;
            }
            SetTypeEditMode(temp);
        }

        public static void SetTypeEditMode(TypeEdit newEditMode)
        {
            switch (newEditMode)
            {
                case TypeEdit.add:
                    // The toggles are set even when the mode does not change, so the UI always
                    // shows the argument's mode.
                    instance.ddTypeEditModeCreate.isOn = true;
                    break;
                case TypeEdit.remove:
                    instance.ddTypeEditModeDelete.isOn = true;
                    break;
                case TypeEdit.edit:
                    instance.ddTypeEditModeSelected.isOn = true;
                    break;
                default:
                    break;
            }

            if (newEditMode != currentType)
            {
                // Leaving edit drops the reference to the fixed selection first. The
                // DeleteNewTargetObject calls below destroy whatever selectedObject holds, so
                // without this step, switching from edit to remove would destroy the placed object
                // that was selected.
                if (currentType == TypeEdit.edit)
                {
                    selectedObject = null;
                }
                switch (newEditMode)
                {
                    case TypeEdit.add:
                        {
                            // Add mode starts without a preview; SetCurrentPosition then creates
                            // one at the last panel through SetPositionCurrentObject.
                            currentType = TypeEdit.add;
                            selectedObject = null;
                            SetCurrentPosition(targetPositionObject);

                            instance.propertyPanel.SetActive(true);
                            instance.typeSelectObjectPanel.SetActive(true);
                            targetMark.gameObject.SetActive(false);
                            instance.buttonDelete.SetActive(false);
                        }
                        break;
                    case TypeEdit.remove:
                        {
                            currentType = TypeEdit.remove;
                            if (currentType != TypeEdit.edit)
                            {
                                // Entering remove or edit destroys the unplaced preview, if there
                                // is one.
                                DeleteNewTargetObject();
                            }
                            instance.propertyPanel.SetActive(false);
                            instance.typeSelectObjectPanel.SetActive(false);
                            instance.buttonDelete.SetActive(true);
                        }
                        break;
                    case TypeEdit.edit:
                        {
                            currentType = TypeEdit.edit;
                            if (currentType != TypeEdit.remove)
                            {
                                DeleteNewTargetObject();
                            }
                            instance.propertyPanel.SetActive(true);
                            instance.typeSelectObjectPanel.SetActive(false);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        public GameObject typeSelectObjectPanel;
        public GameObject propertyPanel;

        public Dropdown ddTypeObject;

        public Canvas canvas;

        public GameObject cubePanel;

        /// <summary>
        /// Last choices from the type dropdown; CreateTargetObject reads only the one that matches
        /// typeAddMode.
        /// </summary>
        public static TypeObject currentTypeObject;
        public static TypeRelief currentTypeRelief;

        public ScrollRect scroll;
        public ScrollRect HierarchyScroll;

        /// <summary>
        /// targetMark highlights the fixed selection in edit mode.
        /// </summary>
        public static ConstructObject targetMark;
        public static ConstructObject targetMarkAssociated;

        public GameObject buttonDelete;

        public Toggle ReliefButton;
        public Toggle ObjectsButton;

        public static TypeAddMode typeAddMode;

        /// <summary>
        /// Создать карту.
        /// </summary>
        public void CreateMap()
        {
            // Saves only the relief objects of the current group, keyed by each cube's
            // CurPosition, to _map.tmap in Levels/BuildLevel. Other object kinds and other groups
            // are ignored. Two cubes with the same CurPosition make Add throw, and the catch
            // branch then reports the failure.
            ClearErrorText();
            try
            {
                TMap map = new TMap();
                foreach (var item in GetObjects(-1))
                {
                    if (item.Value.typeAdding == TypeAddMode.relief)
                    {
                        TCube tempCube = item.Value.GetObjectMap();
                        map.Map.Add(tempCube.CurPosition, tempCube);
                    }
                }
                string str2 = SerializationAPI.Serialize(map);

                using (StreamWriter outStream = new StreamWriter(Application.dataPath + "/Levels/BuildLevel/_map.tmap"))
                {
                    outStream.Write(str2);
                }
                info_text.text = "<color=green>УСПЕШНО</color>";
                controllerScriptsLevel = null;
                IsCreateSuccess = true;
            }
            catch (Exception)
            {
                IsCreateSuccess = false;
                ShowMessagePanel("<color=red>ОШИБКА: </color>" + GetErrorText());
                info_text.text = "<color=red>ОШИБКА</color>";
            }
        }

        /// <summary>
        /// Создать уровень.
        /// </summary>
        public void CreateLevel()
        {
            // Checks every group and writes the level to Levels/BuildLevel/<nameLevel>.txt under
            // Application.dataPath. Any broken rule throws, the catch shows the collected messages
            // plus the exception text, and IsCreateSuccess ends up false.
            ClearErrorText();
            IsGlobalMap = false;
            try
            {
                TLevel level = new TLevel();
                // A loaded level keeps its id, and a new level is saved with id 201.
                if (IdLevel != -1)
                {
                    level.id = IdLevel;
                }
                else
                {
                    level.id = 201;
                }
                level.helpScripts = helpScripts;
                level.scenarioScripts = scenarioScripts;

                level.optionsLevel = parametrsLevelController.optionsLevel;
                // The level name also becomes the file name below.
                level.nameLevel = instance.ifNameLevel.text;
                level.description = string.Empty;
                if (!IsGlobalMap)
                {
                    level.map = new TMap();
                    level.map.Map = new Dictionary<Position, TCube>();
                }
                level.arrayObject = new Dictionary<string, TGameObject>();

                // These flags record which kinds of object exist; after the scan they decide the
                // victory conditions.
                bool whereParasit_Enabled = false;
                bool whereCrystals_Enabled = false;
                bool whereTargetFinish_Enabled = false;
                bool whereHuman_Enabled = false;
                bool whereWarrior_Enabled = false;
                bool whereDefender_Enabled = false;
                bool whereRepairer_Enabled = false;
                bool wherePicker_Enabled = false;
                bool whereEnergyBot_Enabled = false;
                bool whereVictoryCondition_Enabled = false;
                bool whereEnemyBot_Enabled = false;

                // Counts objects that are both in presence and controlled; the count becomes the
                // number VictoryConditionInPrecence requires.
                int targetFinishCountPerson = 0;

                List<Rect3D> targetFinishLocal = new List<Rect3D>();

                level.tegs = new List<string>();
                string tegName = string.Empty;
                foreach (var item_main in allGroup)
                {
                    foreach (var item in item_main.Value)
                    {

                        // A single object that reports it is not full stops the whole save.
                        if (!item.Value.IsFull())
                        {
                            throw new Exception();
                        }
                        if (item.Value.typeAdding == TypeAddMode.relief)
                        {
                            if (!IsGlobalMap)
                            {
                                TCube tempCube = item.Value.GetObjectMap();
                                tempCube.levelConstructObject = item_main.Key;

                                // IsGlobalMap was cleared on entry, so the map is rebuilt here.
                                // Across all groups the first cube at a position wins. Holding
                                // LeftShift during the save lets later cubes overwrite it instead,
                                // in dictionary enumeration order.
                                if (!level.map.Map.ContainsKey(tempCube.CurPosition))
                                {
                                    level.map.Map.Add(tempCube.CurPosition, tempCube);
                                }
                                else
                                {
                                    if (Input.GetKey(KeyCode.LeftShift))
                                    {
                                        level.map.Map[tempCube.CurPosition] = tempCube;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Human and Astronaut share the humanoid flag and tag. Each tag is
                            // added only when absent, so tegs lists every name at most once.
                            if (item.Value is Human || item.Value is Astronaut)
                            {
                                if (item.Value.IsInPrecence() && item.Value.IsControl())
                                {
                                    targetFinishCountPerson++;
                                }
                                whereHuman_Enabled = true;
                                tegName = "Гуманоид";
                                if (!level.tegs.Contains(tegName))
                                {
                                    level.tegs.Add(tegName);
                                }
                            }
                            if (item.Value is Warrior)
                            {
                                if (item.Value.IsEnemies())
                                {
                                    whereEnemyBot_Enabled = true;
                                }

                                if (item.Value.IsInPrecence() && item.Value.IsControl())
                                {
                                    targetFinishCountPerson++;
                                }
                                whereWarrior_Enabled = true;
                                tegName = "Воин";
                                if (!level.tegs.Contains(tegName))
                                {
                                    level.tegs.Add(tegName);
                                }
                            }
                            if (item.Value is Defender)
                            {
                                if (item.Value.IsInPrecence() && item.Value.IsControl())
                                {
                                    targetFinishCountPerson++;
                                }
                                whereDefender_Enabled = true;
                                tegName = "Защитник";
                                if (!level.tegs.Contains(tegName))
                                {
                                    level.tegs.Add(tegName);
                                }
                            }
                            if (item.Value is Repairer)
                            {
                                if (item.Value.IsInPrecence() && item.Value.IsControl())
                                {
                                    targetFinishCountPerson++;
                                }
                                whereRepairer_Enabled = true;
                                tegName = "Ремонтник";
                                if (!level.tegs.Contains(tegName))
                                {
                                    level.tegs.Add(tegName);
                                }
                            }
                            if (item.Value is Picker)
                            {
                                if (item.Value.IsInPrecence() && item.Value.IsControl())
                                {
                                    targetFinishCountPerson++;
                                }
                                wherePicker_Enabled = true;
                                tegName = "Сборщик";
                                if (!level.tegs.Contains(tegName))
                                {
                                    level.tegs.Add(tegName);
                                }
                            }
                            if (item.Value is EnergyBot)
                            {
                                if (item.Value.IsInPrecence() && item.Value.IsControl())
                                {
                                    targetFinishCountPerson++;
                                }
                                whereEnergyBot_Enabled = true;
                                tegName = "Энергобот";
                                if (!level.tegs.Contains(tegName))
                                {
                                    level.tegs.Add(tegName);
                                }
                            }
                            if (item.Value is Parasite)
                            {
                                whereParasit_Enabled = true;
                                tegName = "Паразит";
                                if (!level.tegs.Contains(tegName))
                                {
                                    level.tegs.Add(tegName);
                                }
                            }
                            if (item.Value is Crystals)
                            {
                                whereCrystals_Enabled = true;
                                tegName = "Кристаллы";
                                if (!level.tegs.Contains(tegName))
                                {
                                    level.tegs.Add(tegName);
                                }
                            }
                            if (item.Value is Teleport)
                            {
                                tegName = "Телепорт";
                                if (!level.tegs.Contains(tegName))
                                {
                                    level.tegs.Add(tegName);
                                }
                            }
                            if (item.Value is Barrier)
                            {
                                tegName = "Барьер";
                                if (!level.tegs.Contains(tegName))
                                {
                                    level.tegs.Add(tegName);
                                }
                            }
                            if (item.Value is Switch)
                            {
                                tegName = "Переключатель";
                                if (!level.tegs.Contains(tegName))
                                {
                                    level.tegs.Add(tegName);
                                }
                            }
                            if (item.Value is Turret)
                            {
                                tegName = "Турель";
                                if (!level.tegs.Contains(tegName))
                                {
                                    level.tegs.Add(tegName);
                                }
                            }
                            // Exit markers are not saved as objects. Each becomes a one-cell
                            // Rect3D at its integer corner, where 2.5 becomes 2, collected for the
                            // presence condition.
                            if (item.Value is TargetFinishObject)
                            {
                                targetFinishLocal.Add(new Rect3D((int)(item.Value.GetPosition.x - 0.5f), 1, (int)(item.Value.GetPosition.y - 0.5f), 1, (int)(item.Value.GetPosition.z - 0.5f), 1));
                                whereTargetFinish_Enabled = true;
                                continue;
                            }
                            // Parameter exit points and start points are also left out of
                            // arrayObject.
                            if (item.Value is TargetFinishObjectParams || item.Value is TargetStartPoint)
                            {
                                continue;
                            }
                            TGameObject temp = item.Value.GetObject();
                            temp.levelConstructObject = item_main.Key;
                            // Objects are keyed by Name, and an object whose name is already
                            // present is dropped.
                            if (!level.arrayObject.ContainsKey(temp.Name))
                            {
                                level.arrayObject.Add(temp.Name, temp);
                            }
                        }
                    }
                }

                // Warriors that report IsEnemies add the destroy-enemies condition. Parasites need
                // a humanoid or the save fails. Crystals add the collect condition only when a
                // picker exists and otherwise add nothing. Exit markers need at least one robot
                // type. For example, crystals with no picker and nothing else leave no condition
                // and reach the final error.
                level.victoryConditions = new List<IVictoryCondition>();
                if (whereEnemyBot_Enabled)
                {
                    level.victoryConditions.Add(new VictoryConditionDestroyEnemies());
                    whereVictoryCondition_Enabled = true;
                    tegName = "Уничтожить вражеских роботов";
                    if (!level.tegs.Contains(tegName))
                    {
                        level.tegs.Add(tegName);
                    }
                }
                if (whereParasit_Enabled)
                {
                    if (whereHuman_Enabled)
                    {
                        level.victoryConditions.Add(new VictoryConditionActiveLamp());
                        whereVictoryCondition_Enabled = true;
                        tegName = "ДеактивироватьПаразитов";
                        if (!level.tegs.Contains(tegName))
                        {
                            level.tegs.Add(tegName);
                        }
                    }
                    else
                    {
                        errorText.Add("Необходимо поставить гуманоида.");
                        throw new Exception();
                    }
                }
                if (whereCrystals_Enabled)
                {
                    if (wherePicker_Enabled)
                    {
                        level.victoryConditions.Add(new VictoryConditionCollectResources());
                        tegName = "СобратьКристаллы";
                        if (!level.tegs.Contains(tegName))
                        {
                            level.tegs.Add(tegName);
                        }
                        whereVictoryCondition_Enabled = true;
                    }
                }

                if (whereTargetFinish_Enabled)
                {
                    if (wherePicker_Enabled || whereHuman_Enabled || whereEnergyBot_Enabled || whereDefender_Enabled || whereRepairer_Enabled || whereWarrior_Enabled)
                    {
                        level.victoryConditions.Add(new VictoryConditionInPrecence(targetFinishLocal, targetFinishCountPerson));
                        whereVictoryCondition_Enabled = true;
                    }
                    else
                    {
                        errorText.Add("Необходимо поставить робота.");
                        throw new Exception();
                    }
                }

                if (!whereVictoryCondition_Enabled)
                {
                    errorText.Add("Необходимо добавить объекты условий победы [Кристаллы, паразиты, точку выхода].");
                    throw new Exception();
                }

                level.viewLevel = new ViewLevel();
                // The camera distance is saved two units larger than the current one.
                level.viewLevel.cameraDistance = (int)cameraConstructor.distance + 2;
                level.viewLevel.cameraDistanceMin = (int)cameraConstructor.distanceMin;
                level.viewLevel.cameraDistanceMax = (int)cameraConstructor.distanceMax;
                level.viewLevel.cameraX = (int)cameraConstructor.x;
                level.viewLevel.cameraY = (int)cameraConstructor.y;
                // The focus is stored in the level frame, with X from world z, Y from world x and
                // Z from world y; LoadLevel reverses this.
                level.viewLevel.cameraTargetX = (int)positionCamera.z;
                level.viewLevel.cameraTargetY = (int)positionCamera.x;
                level.viewLevel.cameraTargetZ = (int)positionCamera.y;
                level.viewLevel.isStaticCamera = isStaticCameraLevel ? 1 : 0;
                level.viewLevel.visibleGroupController = visibleGroupController;
                level.viewLevel.animationsController = animationsController;

                // The tools come from the text field, not from the dropdown.
                level.viewLevel.accessTools = getAccessToolsParams();

                foreach (var item in level.tegs)
                {
                    print("teg: " + item);
                }
                string str = SerializationAPI.Serialize(level);

                using (StreamWriter outStream = new StreamWriter(Application.dataPath + "/Levels/BuildLevel/" + level.nameLevel + ".txt"))
                {
                    outStream.Write(str);
                }
                info_text.text = "<color=green>УСПЕШНО</color>";
                controllerScriptsLevel = null;
                IsCreateSuccess = true;
            }
            catch (Exception ee)
            {
                IsCreateSuccess = false;
                ShowMessagePanel("<color=red>ОШИБКА: </color>" + GetErrorText() + "\r\n" + ee.Message);
                info_text.text = "<color=red>ОШИБКА</color>";
            }
        }

        private void InitialInterface()
        {
        }

        /// <summary>
        /// При нажатии левой кнокпки мыши.
        /// </summary>
        private void OnClick()
        {
            // In add mode a right click places the preview, and the object in that cell is then
            // read back. If it is a game object other than an exit marker, new or already there
            // since AddObject skips an occupied cell, the mode switches to edit and it is selected
            // with its properties shown. Relief keeps add mode.
            switch (currentType)
            {
                case TypeEdit.add:
                    AddObject();
                    if (GetObjects(-1)[targetPositionObject.GetGoPosition].typeAdding == TypeAddMode.objects && !(GetObjects(-1)[targetPositionObject.GetGoPosition] is TargetFinishObject))
                    {
                        SetTypeEditMode(TypeEdit.edit);
                        
                        SetCurrentObject(GetObjects(-1)[targetPositionObject.GetGoPosition]);
                        FixedSelectedObject();
                    }
                    break;
                case TypeEdit.remove:
                    // Remove mode deletes the object owning the current panel.
                    DeleteCurrentTargetObject();
                    break;
                case TypeEdit.edit:                                     
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Добавление объекта в результирующий словарь.
        /// </summary>
        public static void AddObject()
        {
            // Places the preview only when its cell is free in the current group; otherwise
            // nothing changes and the preview stays. A placed object gets its triggers unlocked,
            // game objects get a hierarchy row, and clearing selectedObject makes the next panel
            // move create a new preview.
            if (!GetObjects(-1).ContainsKey(targetPositionObject.GetGoPosition))
            {
                GetObjects(-1).Add(targetPositionObject.GetGoPosition, selectedObject);
                selectedObject.UnLockTriggers();
                if (selectedObject.typeAdding == TypeAddMode.objects)
                {
                    AddTitleHierarchy(ref selectedObject);
                }
                selectedObject = null;
            }
        }

        /// <summary>
        /// Удаление выбранного объекта.
        /// </summary>
        public static void DeleteCurrentTargetObject()
        {
            DeleteObject(targetObject);
        }

        /// <summary>
        /// Удаление выбранного объекта.
        /// </summary>
        public void DeleteSelecteObject()
        {
            // Removes the fixed selection from the hierarchy and the scene, then hides the marker,
            // the property panel and the delete button.
            ElementScrollHierachy.DeleteSelectedObject(selectedObject);
            DeleteObject(selectedObject);
            targetMark.gameObject.SetActive(false);
            propertyPanel.SetActive(false);
            instance.buttonDelete.SetActive(false);
        }

        /// <summary>
        /// Удаление ShadowObject.
        /// </summary>
        /// <param name="go">удаляемый объект</param>
        public static void DeleteObject(ConstructObject go)
        {
            // Null does nothing. The current group is checked by position first. Otherwise all
            // groups are searched by reference, and the first match is destroyed and removed. The
            // method returns at once, because that dictionary has just changed under its
            // enumerator.
            if (go != null)
            {
                ElementScrollHierachy.DeleteSelectedObject(go);
                if (GetObjects(-1).ContainsKey(go.GetPosition))
                {
                    GetObjects(-1)[go.GetPosition].DestroyConstructObject();
                    GetObjects(-1).Remove(go.GetPosition);
                    go = null;
                }
                else
                {
                    foreach (var item_main in allGroup)
                    {
                        foreach (var item in item_main.Value)
                        {
                            if (item.Value == go)
                            {
                                item.Value.DestroyConstructObject();
                                item_main.Value.Remove(item.Key);
                                go = null;
                                return;
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Удаление созданного объекта.
        /// </summary>
        public static void DeleteNewTargetObject()
        {
            // Destroys whatever selectedObject holds, so callers must not leave a placed object
            // there. SetTypeEditMode ensures this by clearing it when leaving edit.
            if (selectedObject != null)
            {
                selectedObject.DestroyConstructObject();
                selectedObject = null;
            }
        }



        /// <summary>
        /// Удаление всех объектов из скролла.
        /// </summary>
        /// <param name="scrollrect">Скролл.</param>
        public static void ClearScrollView(ScrollRect scrollrect)
        {
            // Unity defers Destroy to the end of the frame, so the children remain until then.
            foreach (Transform go in scrollrect.content.transform)
            {
                Destroy(go.gameObject);
            }
        }
        public static void ClearElementScrollView(ScrollRect scrollrect, GameObject target)
        {
            // Destroys only the first child that is target.
            foreach (Transform go in scrollrect.content.transform)
            {
                if (go.gameObject == target)
                {
                    Destroy(go.gameObject);
                    break;
                }
            }
        }
        /// <summary>
        /// Добавление элемента в скролл.
        /// </summary>
        /// <param name="scroll">Скролл.</param>
        /// <param name="obj">Добавляемый объект.</param>
        /// <param name="elemWidth">Ширина.</param>
        /// <param name="elemHeight">Высота.</param>
        public static void AddElementInScrollView(ScrollRect scroll, GameObject obj, float elemWidth, float elemHeight)
        {
            // Element size is a fraction of the viewport's pixel rect. For example, a 400 by 600
            // px viewport with elemWidth 1 and elemHeight 0.065 gives 400 by 39 px, which a new
            // LayoutElement enforces.
            var viewport = scroll.viewport.GetComponent<RectTransform>();

            var pixelRect = RectTransformUtility.PixelAdjustRect(viewport, instance.canvas);

            var width = pixelRect.width * elemWidth;
            var height = pixelRect.height * elemHeight;

            obj.transform.SetParent(scroll.content);
            var le = obj.AddComponent<LayoutElement>();
            le.minWidth = le.preferredWidth = width;
            le.minHeight = le.preferredHeight = height;

            // Zero offsets make the rect fill its anchors.
            obj.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            obj.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);

        }





        /// <summary>
        /// Добавляет ссылку евые свойства.
        /// </summary>
        /// <param name="data">Структура со всеми свойствами объекта.</param>
        public static void AddPropertyToScroll(ref ConstructObject.ElementDictionary data)
        {
            // Each row is bound to its element by ref and made 6.5% of the viewport height.
            ElementScrollController controller = ElementScrollController.GetInstance();
            controller.SetModel(ref data);
            AddElementInScrollView(instance.scroll, controller.gameObject, 1, 0.065f);

        }

        /// <summary>
        /// Создание и установка текущего объекта.
        /// </summary>
        public static void SetTypeObject()
        {
            // Does the same as the first branch of SetPositionCurrentObject: it creates a preview
            // and locks its triggers.
            CreateTargetObject();
            selectedObject.LockTriggers();
        }
        /// <summary>
        /// Изменение текушего объекта [Мирные, Боевые..]
        /// </summary>
        public void OnRefreshTypeObject()
        {
            // Destroys the old preview and casts the dropdown index into the enum for the current
            // mode. It then creates a new preview and moves it to the current panel.
            DeleteNewTargetObject();
            if (typeAddMode == TypeAddMode.objects)
            {
                currentTypeObject = (TypeObject)ddTypeObject.value;
            }
            else
            {
                currentTypeRelief = (TypeRelief)ddTypeObject.value;
            }
            SetTypeObject();
            SetCurrentPosition(targetPositionObject);

        }

        /// <summary>
        /// Добавление записи в иерархию.
        /// </summary>
        /// <param name="model"></param>
        public static void AddTitleHierarchy(ref ConstructObject model)
        {
            // Hierarchy rows come from the ElementHierarchy resource and are 5% of the viewport
            // high.
            GameObject obj = (GameObject)Instantiate(Resources.Load("ElementHierarchy"), Vector3.zero, Quaternion.identity);
            obj.GetComponent<ElementScrollHierachy>().Initial(ref model);
            AddElementInScrollView(instance.HierarchyScroll, obj, 1, 0.05f);
        }

        public void OpenHelpPanel()
        {
            helpSlidesController.InitialHelp();
            helpSlidesController.Open();
        }

        public void OpenScenarioPanel()
        {
            helpSlidesController.InitialScenario();
            helpSlidesController.Open();
        }

        /// <summary>
        /// Обновление возможных типов.
        /// </summary>
        public void RefreshTypeCreate()
        {

            // The option lists must keep the order of TypeRelief and TypeObject, because
            // OnRefreshTypeObject casts the index; for example, "Точка выхода" is index 8,
            // TypeObject.targetFinish. The final call replaces the preview with the type now
            // selected.
            if (ReliefButton.isOn)
            {
                typeAddMode = TypeAddMode.relief;
                ddTypeObject.ClearOptions();
                List<Dropdown.OptionData> testData = new List<Dropdown.OptionData>();
                testData.Add(new Dropdown.OptionData("Куб"));
                testData.Add(new Dropdown.OptionData("Куб Разносторонний"));
                testData.Add(new Dropdown.OptionData("Wall"));
                testData.Add(new Dropdown.OptionData("Slope"));
                testData.Add(new Dropdown.OptionData("Pyramid"));
                testData.Add(new Dropdown.OptionData("Угол"));
                testData.Add(new Dropdown.OptionData("Ramp"));
                testData.Add(new Dropdown.OptionData("Cone"));
                testData.Add(new Dropdown.OptionData("Ramp3"));
                testData.Add(new Dropdown.OptionData("EngineNozzle"));
                testData.Add(new Dropdown.OptionData("EngineNozzleActive"));
                testData.Add(new Dropdown.OptionData("CliffA"));
                testData.Add(new Dropdown.OptionData("CliffB"));
                testData.Add(new Dropdown.OptionData("RiverA"));
                testData.Add(new Dropdown.OptionData("RiverB"));
                testData.Add(new Dropdown.OptionData("RiverC"));
                testData.Add(new Dropdown.OptionData("Plane"));
                ddTypeObject.AddOptions(testData);
            }
            else
            {
                typeAddMode = TypeAddMode.objects;
                ddTypeObject.ClearOptions();
                List<Dropdown.OptionData> testData = new List<Dropdown.OptionData>();
                testData.Add(new Dropdown.OptionData("Робот-Гуманоид"));
                testData.Add(new Dropdown.OptionData("Робот-Сборщик"));
                testData.Add(new Dropdown.OptionData("Робот-Энергобот"));
                testData.Add(new Dropdown.OptionData("Паразит"));
                testData.Add(new Dropdown.OptionData("Кристаллы"));
                testData.Add(new Dropdown.OptionData("Барьер"));
                testData.Add(new Dropdown.OptionData("Переключатель"));
                testData.Add(new Dropdown.OptionData("Телепорт"));
                testData.Add(new Dropdown.OptionData("Точка выхода"));
                testData.Add(new Dropdown.OptionData("Туррель"));
                testData.Add(new Dropdown.OptionData("Т. в. Параметр"));
                testData.Add(new Dropdown.OptionData("Точка старта"));
                testData.Add(new Dropdown.OptionData("Астронавт"));
                testData.Add(new Dropdown.OptionData("Мина"));
                testData.Add(new Dropdown.OptionData("Робот-Защитник"));
                testData.Add(new Dropdown.OptionData("Робот-Воин"));
                testData.Add(new Dropdown.OptionData("Робот-Ремонтник"));
                ddTypeObject.AddOptions(testData);

            }

            OnRefreshTypeObject();
        }

        /// <summary>
        /// Обновление отображения выделения.
        /// </summary>
        public static void RefreshViewGroup()
        {
            // Fits targetCubeGroup around the current group. It takes the minimum and maximum on
            // each level axis, derives a centre and size, and shows them with the (y, z, x) world
            // swap. The centre is kept in centerGroup for the rotations and the previous one in
            // oldCenterGroup; an empty group leaves the box where it was.
            float temp_x_max = float.MinValue;
            float temp_x_min = float.MaxValue;

            float temp_y_max = float.MinValue;
            float temp_y_min = float.MaxValue;

            float temp_z_max = float.MinValue;
            float temp_z_min = float.MaxValue;

            List<float> listXX = new List<float>();
            List<float> listYY = new List<float>();
            List<float> listZZ = new List<float>();
            Vector3 center_point = new Vector3(0, 0, 0);
            bool init = true;
            foreach (var item in GetObjects(-1))
            {
                Vector3 pos = item.Value.GetPosition;
                listXX.Add(pos.x);
                listYY.Add(pos.y);
                listZZ.Add(pos.z);
                if (init)
                {
                    temp_x_max = pos.x;
                    temp_x_min = pos.x;
                    temp_y_max = pos.y;
                    temp_y_min = pos.y;
                    temp_z_max = pos.z;
                    temp_z_min = pos.z;
                    // A single object keeps this centre, its own position swapped, and size 1 on
                    // each axis; (2.5, 3.5, 0.5) gives centre (3.5, 0.5, 2.5).
                    center_point = new Vector3(pos.y, pos.z, pos.x);
                    init = false;
                    continue;
                }
                if (pos.x < temp_x_min)
                    temp_x_min = pos.x;
                if (pos.x > temp_x_max)
                    temp_x_max = pos.x;

                if (pos.y < temp_y_min)
                    temp_y_min = pos.y;
                if (pos.y > temp_y_max)
                    temp_y_max = pos.y;

                if (pos.z < temp_z_min)
                    temp_z_min = pos.z;
                if (pos.z > temp_z_max)
                    temp_z_max = pos.z;
            }
            float x = 1 + Math.Abs(temp_x_max - temp_x_min);
            float y = 1 + Math.Abs(temp_y_max - temp_y_min);
            float z = 1 + Math.Abs(temp_z_max - temp_z_min);

            float x1 = (x / 2) + temp_x_min;
            float y1 = (y / 2) + temp_y_min;
            float z1 = (z / 2) + temp_z_min;

            // Trace with objects at (0.5, 0.5, 0.5) and (2.5, 0.5, 0.5). x spans 3, so x1 = 1.5 +
            // 0.5 - 0.5 = 1.5. y and z do not vary, so y1 = z1 = 0.5 and y = z = 1 + 0.5 = 1.5.
            // The result is centre (0.5, 0.5, 1.5) and scale (1.5, 1.5, 3).
            if (GetObjects(-1).Count > 1)
            {
                if (temp_x_max != temp_x_min)
                {
                    x1 = (x / 2) + temp_x_min;
                    if (listYY.Count > 1)
                    {
                        x1 -= 0.5f;
                    }
                }
                else
                {
                    x1 = temp_x_max;
                    x = 1;
                }
                if (temp_y_max != temp_y_min)
                {
                    y1 = (y / 2) + temp_y_min - 0.5f;
                }
                else
                {
                    y1 = temp_y_max;
                    y = 1 + temp_y_min;
                }

                if (temp_z_max != temp_z_min)
                {
                    z1 = (z / 2) + temp_z_min - 0.5f;
                }
                else
                {
                    z1 = temp_z_max;
                    z = 1 + temp_z_min;
                }
                center_point = new Vector3(y1, z1, x1);
            }
            if (GetObjects(-1).Count != 0)
            {
                instance.targetCubeGroup.transform.position = center_point;
                MainControllerConstructor.oldCenterGroup = MainControllerConstructor.centerGroup;
                MainControllerConstructor.centerGroup = center_point;
                instance.targetCubeGroup.transform.localScale = new Vector3(y, z, x);
            }
        }

        /// <summary>
        /// Space-separated group numbers that Update moves together in modify mode.
        /// </summary>
        [SerializeField]
        private InputField selectedGroupInput;

        /// <summary>
        /// Turns the current group a quarter turn about the pivot: relative (x, y) becomes (-y, x),
        /// so (1, 0) becomes (0, 1). Whole-number results are shifted to .5 so they stay cell
        /// centres. Then x and y are swapped and z gains 0.5 to form the new key. Replacing the
        /// allGroup entry leaves the dictionary being enumerated untouched. Two objects landing on
        /// one key make Add throw.
        /// </summary>
        private static void RotateGroupXY()
        {
            Dictionary<Vector3, ConstructObject> dictionary_objects = new Dictionary<Vector3, ConstructObject>();
            foreach (var item in GetObjects(-1))
            {
                // centerGroup is in the world frame, so its x and z are the box centre's level y
                // and x; 0.5 is taken off each to form the pivot.
                Vector3 centerGroupOrigin = new Vector3(centerGroup.x - 0.5f, centerGroup.z - 0.5f, 0);
                Vector3 positionObject = item.Value.GetRealPosition - centerGroupOrigin;
                float x = positionObject.x;
                positionObject.x = -positionObject.y;
                positionObject.y = x;
                positionObject += centerGroupOrigin;
                if (positionObject.x - (int)positionObject.x == 0)
                {
                    positionObject.x += 0.5f;
                }
                if (positionObject.y - (int)positionObject.y == 0)
                {
                    positionObject.y += 0.5f;
                }
                positionObject = new Vector3(positionObject.y, positionObject.x, positionObject.z + 0.5f);
                if (item.Value is Human ||
                    item.Value is EnergyBot ||
                    item.Value is Warrior ||
                    item.Value is Defender ||
                    item.Value is Repairer)
                {
                    // Robot facing steps down by one and wraps, with any value below 2 becoming 4:
                    // 3 becomes 2, 2 becomes 1, and 1 becomes 4.
                    ConstructObject.ElementDictionary direct_human = item.Value.GetElement("Direction");
                    if (direct_human.IndexValue < 2)
                    {
                        direct_human.IndexValue = 4;
                    }
                    else
                    {
                        direct_human.IndexValue -= 1;
                    }
                }
                if (item.Value is Primitive)
                {
                    // A primitive's Direction X cycles 2, 1, 0 and back to 2.
                    ConstructObject.ElementDictionary direct_turel = item.Value.GetElement("Direction X");
                    if (direct_turel.IndexValue < 1)
                    {
                        direct_turel.IndexValue = 2;
                    }
                    else
                    {
                        direct_turel.IndexValue -= 1;
                    }
                }
                if (item.Value is Wall)
                {
                    // All four wall sides are read before any is written, so E takes S, S takes W,
                    // W takes N and N takes E without overwriting a value still needed.
                    bool temp_N = (item.Value as Wall).N_Active;
                    bool temp_E = (item.Value as Wall).E_Active;
                    bool temp_S = (item.Value as Wall).S_Active;
                    bool temp_W = (item.Value as Wall).W_Active;
                    item.Value.GetElement("E").IsOn = temp_S;
                    item.Value.GetElement("S").IsOn = temp_W;
                    item.Value.GetElement("W").IsOn = temp_N;
                    item.Value.GetElement("N").IsOn = temp_E;
                    (item.Value as Wall).directions[Directions.dirNorth] = temp_N;
                    (item.Value as Wall).directions[Directions.dirEast] = temp_E;
                    (item.Value as Wall).directions[Directions.dirSouth] = temp_S;
                    (item.Value as Wall).directions[Directions.dirWest] = temp_W;
                }

                item.Value.SetPosition(positionObject);


                dictionary_objects.Add(positionObject, item.Value);
                allGroup[currentIndexGroup] = dictionary_objects;
            }
        }

        /// <summary>
        /// The same quarter turn in x and z: (x, z) becomes (-z, x) about the pivot. The result is
        /// reordered as (y, x, z) with 0.5 added to each part for the key. Facing properties are
        /// left unchanged.
        /// </summary>
        private static void RotateGroupXZ()
        {
            Dictionary<Vector3, ConstructObject> dictionary_objects = new Dictionary<Vector3, ConstructObject>();
            foreach (var item in GetObjects(-1))
            {
                Vector3 centerGroupOrigin = new Vector3(centerGroup.x - 0.5f, 0, centerGroup.y - 0.5f);
                Vector3 positionObject = item.Value.GetRealPosition - centerGroupOrigin;
                float x = positionObject.x;
                positionObject.x = -positionObject.z;
                positionObject.z = x;
                positionObject += centerGroupOrigin;
                positionObject = new Vector3(positionObject.y + 0.5f, positionObject.x + 0.5f, positionObject.z + 0.5f);
                item.Value.SetPosition(positionObject);
                dictionary_objects.Add(positionObject, item.Value);
                allGroup[currentIndexGroup] = dictionary_objects;
            }
        }

        /// <summary>
        /// (y, z) becomes (-z, y) about the pivot, followed by the same reordering and 0.5 offsets.
        /// Facing properties are left unchanged.
        /// </summary>
        private static void RotateGroupYZ()
        {
            Dictionary<Vector3, ConstructObject> dictionary_objects = new Dictionary<Vector3, ConstructObject>();
            foreach (var item in GetObjects(-1))
            {
                Vector3 centerGroupOrigin = new Vector3(0, centerGroup.z - 0.5f, centerGroup.y - 0.5f);
                Vector3 positionObject = item.Value.GetRealPosition - centerGroupOrigin;
                float x = positionObject.y;
                positionObject.y = -positionObject.z;
                positionObject.z = x;
                positionObject += centerGroupOrigin;
                positionObject
                  = new Vector3(positionObject.y + 0.5f, positionObject.x + 0.5f, positionObject.z + 0.5f);
                item.Value.SetPosition(positionObject);
                dictionary_objects.Add(positionObject, item.Value);
                allGroup[currentIndexGroup] = dictionary_objects;
            }
        }

        public static bool Modify_Active = false;

        /// <summary>
        /// Turning modify mode on shows the group box; Update then moves or rotates groups instead
        /// of the camera.
        /// </summary>
        public static void ModifyTargetGroupActive(bool active)
        {
            Modify_Active = active;
            instance.targetCubeGroup.SetActive(Modify_Active);

            RefreshViewGroup();
        }

        public GameObject targetCubeGroup;

        /// <summary>
        /// Group box centre in the world frame, set by RefreshViewGroup; the rotations pivot on it.
        /// </summary>
        private static Vector3 centerGroup;
        private static Vector3 oldCenterGroup;

        /// <summary>
        /// Обновление с новыми параметрами.
        /// </summary>
        void Update()
        {
            // The Delete key fires the delete button's onClick directly, whether or not the button
            // is active.
            if (Input.GetKeyDown(KeyCode.Delete))
            {
                buttonDelete.GetComponent<Button>().onClick.Invoke();

            }
            if (!Modify_Active)
            {

                // Outside modify mode the keys step the camera focus by one world unit: arrows on
                // x and z, PageUp and PageDown on y.
                if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    Vector3 temp_pos = positionCamera;
                    temp_pos = temp_pos + new Vector3(0, 0, 1);
                    SetPositionTargetCamera(temp_pos);
                }
                if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    Vector3 temp_pos = positionCamera;
                    temp_pos = temp_pos + new Vector3(0, 0, -1);
                    SetPositionTargetCamera(temp_pos);
                }
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    Vector3 temp_pos = positionCamera;
                    temp_pos = temp_pos + new Vector3(-1, 0, 0);
                    SetPositionTargetCamera(temp_pos);
                }
                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    Vector3 temp_pos = positionCamera;
                    temp_pos = temp_pos + new Vector3(1, 0, 0);
                    SetPositionTargetCamera(temp_pos);
                }
                if (Input.GetKeyDown(KeyCode.PageUp))
                {
                    Vector3 temp_pos = positionCamera;
                    temp_pos = temp_pos + new Vector3(0, 1, 0);
                    SetPositionTargetCamera(temp_pos);
                }
                if (Input.GetKeyDown(KeyCode.PageDown))
                {
                    Vector3 temp_pos = positionCamera;
                    temp_pos = temp_pos + new Vector3(0, -1, 0);
                    SetPositionTargetCamera(temp_pos);
                }

            }
            else
            {
                // LeftShift with Q, W or E rotates the current group on XY, XZ or YZ and returns,
                // so movement and the right click are skipped for that frame.
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    if (Input.GetKeyDown(KeyCode.Q))
                    {
                        RotateGroupXY();
                        RefreshViewGroup();
                    }
                    if (Input.GetKeyDown(KeyCode.W))
                    {
                        RotateGroupXZ();
                        RefreshViewGroup();
                    }
                    if (Input.GetKeyDown(KeyCode.E))
                    {
                        RotateGroupYZ();
                        RefreshViewGroup();
                    }
                    return;
                }
                // Arrows and PageUp/PageDown give a one-cell offset in the level frame: Up -x,
                // Down +x, Left +y, Right -y, PageUp +z, PageDown -z.
                Vector3 pos_to_right = Vector3.zero;
                if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    pos_to_right = pos_to_right + new Vector3(-1, 0, 0);
                }
                if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    pos_to_right = pos_to_right + new Vector3(1, 0, 0);
                }
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    pos_to_right = pos_to_right + new Vector3(0, 1, 0);
                }
                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    pos_to_right = pos_to_right + new Vector3(0, -1, 0);
                }
                if (Input.GetKeyDown(KeyCode.PageUp))
                {
                    pos_to_right = pos_to_right + new Vector3(0, 0, 1);
                }
                if (Input.GetKeyDown(KeyCode.PageDown))
                {
                    pos_to_right = pos_to_right + new Vector3(0, 0, -1);
                }
                if (pos_to_right != Vector3.zero)
                {
                    Dictionary<Vector3, ConstructObject> new_dictionary = new Dictionary<Vector3, ConstructObject>();
                    // A space-separated list of group numbers moves each listed group. int.Parse
                    // throws on any other token, including the empty token left by two spaces, and
                    // GetObjects creates a listed group that does not exist. With an empty field
                    // the current group moves and its box is refreshed.
                    if (selectedGroupInput.text != string.Empty)
                    {
                        string[] arr = selectedGroupInput.text.Split(" ".ToCharArray());
                        foreach (string s in arr)
                        {
                            new_dictionary = new Dictionary<Vector3, ConstructObject>();
                            int index_group = int.Parse(s);
                            foreach (var item in GetObjects(index_group))
                            {
                                // Keys and positions shift together, and the group's dictionary is
                                // replaced, because keys cannot change in place.
                                item.Value.SetPosition(item.Key + pos_to_right);
                                new_dictionary.Add(item.Key + pos_to_right, item.Value);
                            }
                            allGroup[index_group] = new_dictionary;
                        }
                    }
                    else
                    {
                        foreach (var item in GetObjects(-1))
                        {
                            item.Value.SetPosition(item.Key + pos_to_right);
                            new_dictionary.Add(item.Key + pos_to_right, item.Value);
                        }
                        allGroup[currentIndexGroup] = new_dictionary;
                        RefreshViewGroup();
                    }
                }

            }

            // The right mouse button (1) is the editor's place or delete click.
            if (Input.GetMouseButtonDown(1))
            {
                OnClick();
            }
        }

        /// <summary>
        /// Создание вертикальных стен.
        /// </summary>
        public static void CreateOfWallsInThePlane()
        {
            // Puts a Wall one cell above (z + 1) every Cube or CubeVersatile of the current group
            // that sits on the selected object's z level, wherever that cell is free.
            // selectedObject must be set.
            Vector3 temp_pos = selectedObject.GetPosition;
            float z_current = temp_pos.z;

            Vector3 temp_pos_new = default(Vector3);

            Wall temp_wall = null;
            Dictionary<Vector3, Wall> dictionary_wall = new Dictionary<Vector3, Wall>();
            Dictionary<Vector3, ConstructObject> dictionary_objects = GetObjects(-1);
            foreach (var item in dictionary_objects)
            {
                if (item.Value is Cube || item.Value is CubeVersatile)
                {
                    if (item.Value.GetPosition.z == z_current)
                    {
                        temp_pos_new = item.Value.GetPosition + new Vector3(0, 0, 1);
                        if (!dictionary_objects.ContainsKey(temp_pos_new))
                        {
                            temp_wall = Wall.Initial(instance.gameObject, temp_pos_new, null);
                            dictionary_wall.Add(temp_pos_new, temp_wall);
                        }
                    }
                }
            }
            // Each new wall starts with all four sides on, and a side turns off where another new
            // wall touches it: x + 1 clears W, x - 1 clears E, y + 1 clears N and y - 1 clears S.
            // Top and bottom are always off. In a row of three, for example, the middle wall keeps
            // only N and S.
            foreach (var item1 in dictionary_wall)
            {
                Vector3 pos0 = item1.Key;
                item1.Value.GetElement("W").IsOn = true;
                item1.Value.SetActiveWalls(Directions.dirWest, true);

                item1.Value.GetElement("E").IsOn = true;
                item1.Value.SetActiveWalls(Directions.dirEast, true);

                item1.Value.GetElement("N").IsOn = true;
                item1.Value.SetActiveWalls(Directions.dirNorth, true);

                item1.Value.GetElement("S").IsOn = true;
                item1.Value.SetActiveWalls(Directions.dirSouth, true);


                if (dictionary_wall.ContainsKey(new Vector3(pos0.x + 1, pos0.y, pos0.z)))
                {

                    item1.Value.GetElement("W").IsOn = false;
                    item1.Value.SetActiveWalls(Directions.dirWest, false);
                }
                if (dictionary_wall.ContainsKey(new Vector3(pos0.x - 1, pos0.y, pos0.z)))
                {

                    item1.Value.GetElement("E").IsOn = false;
                    item1.Value.SetActiveWalls(Directions.dirEast, false);
                }
                if (dictionary_wall.ContainsKey(new Vector3(pos0.x, pos0.y + 1, pos0.z)))
                {

                    item1.Value.GetElement("N").IsOn = false;
                    item1.Value.SetActiveWalls(Directions.dirNorth, false);
                }
                if (dictionary_wall.ContainsKey(new Vector3(pos0.x, pos0.y - 1, pos0.z)))
                {
                    item1.Value.SetActiveWalls(Directions.dirSouth, false);
                    item1.Value.GetElement("S").IsOn = false;
                }

                item1.Value.GetElement("U").IsOn = false;
                item1.Value.GetElement("D").IsOn = false;
                item1.Value.SetActiveWalls(Directions.dirTop, false);
                item1.Value.SetActiveWalls(Directions.dirBottom, false);
                // Walls with any side left are added to the group, and a wall boxed in on all four
                // sides is destroyed. Added walls get no hierarchy row.
                if (item1.Value.GetElement("N").IsOn ||
                    item1.Value.GetElement("S").IsOn ||
                    item1.Value.GetElement("E").IsOn ||
                    item1.Value.GetElement("W").IsOn)
                {
                    dictionary_objects.Add(pos0, item1.Value);
                }
                else
                {
                    item1.Value.DestroyConstructObject();
                }
            }

        }

        /// <summary>
        /// Создание копии всей группы.
        /// </summary>
        public static void CreateCopyGroup()
        {
            // Clones every object of the current group three cells higher in z and skips objects
            // whose clone is null. It then calls GroupController.instance.AddGroup() and adds the
            // clones to whichever group is current afterwards; game objects get hierarchy rows.
            Dictionary<Vector3, ConstructObject> dictionary_objects = GetObjects(-1);
            List<ConstructObject> listObjects = new List<ConstructObject>();
            foreach (var item in dictionary_objects)
            {
                ConstructObject temp_obj = item.Value.GetCloneObject(instance.gameObject);
                if (temp_obj != null)
                {
                    temp_obj.SetPosition(temp_obj.GetPosition + new Vector3(0, 0, 3));
                    listObjects.Add(temp_obj);
                }
            }
            GroupController.instance.AddGroup();
            for (int i = 0; i < listObjects.Count; i++)
            {

                ConstructObject temp_constr = listObjects[i];
                GetObjects(-1).Add(temp_constr.GetPosition, temp_constr);
                if (temp_constr.typeAdding == TypeAddMode.objects)
                {
                    AddTitleHierarchy(ref temp_constr);
                }
            }
            RefreshViewGroup();

        }

        /// <summary>
        /// Unlike the parameterless AddObject, this overload gives any object a hierarchy row and
        /// does not check the cell, so an occupied position makes Add throw.
        /// </summary>
        public static void AddObject(ConstructObject newObject)
        {
            GetObjects(-1).Add(newObject.GetPosition, newObject);
            AddTitleHierarchy(ref newObject);
        }
    }




}
