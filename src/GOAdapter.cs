using System;
using System.Collections.Generic;
using GalbeVia;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
/// <summary>
/// Базовый класс для всех адаптеров моделей
/// Наследуется от <see cref="MonoBehaviour" /> для связи с графикой
/// является абстрактным для того что бы запретить создавать чистые адаптеры
/// </summary>
public abstract class GOAdapter : MonoBehaviour
{
    protected IBuffer buffer;
    /// <summary>
    /// Shared by all adapters; it must be assigned before RefreshAllTargetMark is called.
    /// </summary>
    public static Dictionary<string, GOAdapter> arrayAdapters;
    public TargetMarkController targetMark;
    public Color BasicColor;
    public Color CurrentColor;
    public string idGameObject;
    public Vector3 DirectionObject;
    public bool activeСertainRelatedObjects;
    public TGameObject modelGO;
    /// <summary>
    /// Defaults to true; hover handlers act only while it is set, and robot factories clear it.
    /// </summary>
    protected bool isDirected = true;
    public GameObject targetConnect;
    private string Description;

    private bool showDescription;

    /// <summary>
    /// Rebuilds marks only for adapters currently hovered, by deactivating and then reactivating
    /// them so that new targets show.
    /// </summary>
    public static void RefreshAllTargetMark()
    {
        foreach (var teleportAdpter in arrayAdapters)
        {
            if (teleportAdpter.Value.activeСertainRelatedObjects)
            {
                teleportAdpter.Value.DeActivationСertainRelatedObjects();
                teleportAdpter.Value.ActivationСertainRelatedObjects();
            }
        }
    }

    /// <summary>
    /// Метод инициализации адаптера
    /// вызывается из ResourcesController
    /// содержит в себе бизнес логику для каждого типа адаптера
    /// </summary>
    /// <param name="model">Ссылка на соответсвующую модель</param>
    public virtual void Initial(ref TGameObject model)
    {
    }

    /// <summary>
    /// Метод обновления адаптера
    /// вызывается из ResourcesController
    /// содержит в себе определения событий для реализации бизнес логики
    /// </summary>
    public virtual void UpdateAdapter()
    {
    }


    /// <summary>
    /// Записать начальные координаты объекта чтобы потом вернуть к его первоначальному состоянию после
    /// сброса пользователем состояния уровня
    /// </summary>
    private Position posReset;

    private Directions dirReset;


    /// <summary>
    /// Метод кеширования начальной позиции объекта адаптера
    /// при входе на уровень вызывается из ресурс контроллера бд
    /// </summary>
    /// <param name="posReset">позиция которую записываем</param>
    /// <param name="dirReset"></param>
    public void InitialResetPosition(Position posReset, Directions dirReset = Directions.dirNull
    )
    {
        // Stored for on_View_ResetMap, which passes these values to GResetLevel every time the
        // level resets.
        this.posReset = posReset;
        this.dirReset = dirReset;
    }

    /// <summary>
    /// Метод инициализации адаптера
    /// вызывается при входе в уровень
    /// содержит ссылки на общую шину данных links
    /// </summary>
    /// <param name="buffer">ссылка на объект шины связи данных</param>
    public void InitialAdapter(ref IBuffer buffer)
    {
        this.buffer = buffer;

        // The mark controller is created before events subscribe, so ActiveTargetMark and
        // ResetTargetMark need InitialAdapter to have run.
        targetMark = TargetMarkController.CreateInstance(gameObject);

        buffer.Subscribe(keyEvents.on_GamePlay_View_ResetMap, new MethodContainer(on_View_ResetMap));
        // Hover is wired through UI event triggers, so it needs an EventSystem and a raycaster
        // that can hit this object.
        UIBuilder.AddTrigger(gameObject, EventTriggerType.PointerEnter, _ => OnMouseEnter());
        UIBuilder.AddTrigger(gameObject, EventTriggerType.PointerExit, _ => OnMouseExit());
    }

    protected void on_View_ResetMap(object value)
    {
        GResetLevel(posReset, dirReset);
    }

    /// <summary>
    /// Метод для сброса уровня
    /// относящиеся к конкретному адаптеру задачи по сбросу объекта при очерденом сбросе уровня
    /// </summary>
    public abstract void GResetLevel(
        Position pos,
        Directions dir = Directions.dirNull
    );

    /// <summary>
    /// Инициализация всех ресурсов для работы адаптера
    /// В основном это локальные шины данных в других адаптерах для связи между изменениями моделей
    /// </summary>
    public virtual void InitialResorces(
        string name,
        Dictionary<string, GOAdapter> arrayAdapters,
        Dictionary<string, TGameObject> arrayObjects
    )
    {
    }

    /// <summary>
    /// Установить базовый цвет объекта
    /// </summary>
    /// <param name="InputColor"></param>
    public virtual void SetBasicColor(Color InputColor)
    {
        BasicColor = InputColor;
        CurrentColor = BasicColor;
        // Needs a MeshRenderer on this object; .material makes a per-object copy of the material.
        GetComponent<MeshRenderer>().material.color = CurrentColor;
    }

    /// <summary>
    /// Метод созадния восклицательного знака игроку в случае ошибки выполнения программы
    /// </summary>
    public void CreateExclamationPoint()
    {
        var EXC_resourse = Resources.Load<GameObject>("ExclamationPoint");
        // Needs a child named "DiamondPoint"; the mark is parented so it follows the robot.
        var EXC = Instantiate(EXC_resourse, transform.Find("DiamondPoint").position, Quaternion.identity);
        EXC.transform.SetParent(transform);
        // The mark lasts one execution step.
        Destroy(EXC, ExecutionController.stepTime);
    }

    /// <summary>
    /// Активация объекта
    /// </summary>
    private void OnMouseEnter()
    {
        // Figures with isDirected cleared ignore hover entirely.
        if (isDirected)
        {
            activeСertainRelatedObjects = true;
            ActivationСertainRelatedObjects();
        }
    }

    /// <summary>
    /// Лтключение объекта
    /// </summary>
    private void OnMouseExit()
    {
        if (isDirected)
        {
            activeСertainRelatedObjects = false;
            DeActivationСertainRelatedObjects();
        }
    }

    /// <summary>
    /// Runs every GUI pass. The style changes go to the shared GUI skin, so they affect every box
    /// drawn after this one, not only this tooltip.
    /// </summary>
    private void OnGUI()
    {
        var DO = DirectionObject;
        // An unset DirectionObject is replaced by a point 1000 units away on each axis, moving the
        // teleport's link target off screen.
        if (DO == Vector3.zero) DO = Vector3.one * 1000;
        GUI.skin.box.wordWrap = true;
        if (showDescription)
        {
            GUI.skin.box.alignment = TextAnchor.UpperLeft;
            GUI.skin.box.fontStyle = FontStyle.Bold;

            // The description is chosen once, from the first matching component type, and then
            // cached; types not listed leave it empty.
            if (string.IsNullOrEmpty(Description))
                if (GetComponent<GBarrier>())
                    Description =
                        "Силовой барьер. Через него нельзя пройти, если он включен. Обычно включается/выключается переключателем.";
                else if (GetComponent<GEnergyBot>())
                    Description =
                        "Энергобот. Умеет подзаряжать себя и других роботов. Умеет использовать телепорт.";
                else if (GetComponent<GHuman>())
                    Description =
                        "Робот гуманоид. Умеет ходить, прыгать, активировать объекты.";
                else if (GetComponent<GLamp>())
                    Description =
                        "Энергетический паразит. Занимает место на котором могли бы расти кристаллы. Их умеет убирать робот гуманоид.";
                else if (GetComponent<GPiker>())
                    Description =
                        "Робот сборщик. Умеет собирать кристаллы. Не умеет поворачиваться, может ходить боком и спиной вперед, умеет использовать телепорт.";
                else if (GetComponent<GResource>())
                    Description =
                        "Кристаллы которые выращивают на космических платформах. Их может собирать только сборщик ресурсов.";
                else if (GetComponent<GScout>())
                    Description =
                        "Робот разведчик. Умеет летать, смотреть вверх и вниз. Не воздействует на объекты.";
                else if (GetComponent<GSwitch>())
                    Description =
                        "Переключатель. Может быть связан почти с любым объектом в игре. Изменяет его состояния, подробности смотрите справочнике. Назначение переключателя определяется по его цвету и пиктограмме.";
                else if (GetComponent<GTeleport>())
                {
                    Description =
                        "Телепорт. Переносит объект из одной точки пространства в другую.";
                    // Runs only while the description is still empty, so the teleport link target
                    // moves on the first hover only.
                    targetConnect.transform.position = DO;
                }
                else if (GetComponent<GTurret>())
                    Description =
                        "Турель. Охранное устройство, которое наносит урон лазером.";
            var m_mouse_pos = Input.mousePosition;
            // Mouse y is flipped because GUI coordinates start at the top; the box covers one
            // fifth of the screen in each dimension, 30 px right of the cursor.
            GUI.Box(
                new Rect(m_mouse_pos.x + 30, Screen.height - Input.mousePosition.y, Screen.width / 5,
                    Screen.height / 5), Description);
        }
        else
        {
            GUI.skin.box.fontStyle = FontStyle.Normal;
            GUI.skin.box.alignment = TextAnchor.UpperCenter;
        }
    }

    /// <summary>
    /// Метод для активации объекта в места задачи цели объекта
    /// Например кад объект находится в разрушенном состоянии и наклони на
    /// кристалл то в место кристалла будет видна иконка склеивания, при заранее разрушенном кристалле
    /// Или для строителя будет видна иконка строительства
    /// </summary>
    /// <param name="color">Цвет для цели</param>
    /// <param name="typeMark">Форм цели: Ромб, Масштаб, Окружность</param>
    /// <param name="scale">Множитель скейла цели</param>
    public virtual void ActiveTargetMark(Color color, TargetMarkController.TypeMark typeMark = TargetMarkController.TypeMark.romb, float scale = 1f)
    {
        targetMark.SetActiveMark(typeMark, color, scale);
    }

    /// <summary>
    /// Метод сброса цели объекта
    /// для временного деактивирования объекта
    /// Например когда нужно временно не показывать цель метки
    /// </summary>
    public virtual void ResetTargetMark()
    {
        targetMark.ResetActiveMark();
    }

    /// <summary>
    /// Активация цели объекта при наведениях курсором на объект
    /// </summary>
    public virtual void ActivationСertainRelatedObjects()
    {
    }

    /// <summary>
    /// Деактивация цели объекта при снятии наведение
    /// </summary>

    public virtual void DeActivationСertainRelatedObjects()
    {
    }
    

    protected void PlayAudioAtPoint(AudioClip clip)
    {
        var volume = Configs.GetParametr<int>("soundVolumeSFX");
        // The setting is a percentage; for example 75 becomes a volume of 0.75.
        var vSFX = volume / 100f;
        // Plays through a temporary source at the figure's position, so the sound still finishes
        // if this object is destroyed.
        AudioSource.PlayClipAtPoint(
           clip, transform.position,
            vSFX);
    }
}
