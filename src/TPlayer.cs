/*
 * Shared base for player-controlled objects. It holds command permissions, sensors, a countdown,
 * an energy tally and the carriage that runs the player's program, and it declares the damage and
 * notification hooks that subclasses fill in. InitialMemory builds the memory and a fresh carriage
 * from StartProperties, so StartProperties must be set before it runs. UpdateSenors refreshes the
 * sensors, CheckOutObjectCube vets moves, and reset restores position and properties from their
 * start values.
 */
using System;
using System.Collections.Generic;

using FullSerializer;

using GalbeVia;

using MemorySystem;


public abstract class TPlayer : TGameObject
{
    [fsIgnore]
    public Dictionary<Commands, bool> AccessCommand;//Доступные PICKY команды, команды которые нарисованы на UI интерфейсе       
    /// <summary>
    /// Countdown is the live counter and RCountDown its reload value; ResetCountDown copies the
    /// reload value back.
    /// </summary>
    [fsIgnore]
    public int Countdown;
    public bool isControl;//Отвечает за доступ управления через текстовый интепретатор
    public bool isEnemies;//Изначально было задумано что будет X компьютеровских PICKY и 1 управляемый PICKY, но потом эта фича отпала как не нужная. Остался только 1 PICKY.
    [fsIgnore]
    public Dictionary<TypeSensors, Sensor> ListSensors;//Список доступных сенсоров        
    [fsIgnore]
    public int RCountDown;
    [fsIgnore]
    public int SpentChargeAll;//Счетчик потраченной энергии.        
    [fsIgnore]
    public Carriage TransPlayer;//Движок PICKY, исполняющий команды.        

    /// <summary>
    /// Уменьшает показатель ХП
    /// </summary>
    /// <param name="_Damage"></param>
    public abstract void DamageHP(int _Damage);
    /// <summary>
    /// Уменьшает показатель заряда
    /// </summary>
    /// <param name="_Damage"></param>
    public abstract void DamageCharge(int _Damage);
    public abstract void EnergyChanged();
    public abstract void HPChanged();
    /// <summary>
    /// Создает пустую структуру
    /// </summary>
    protected TPlayer()
    {
    }

    /// <summary>
    /// Created by InitialMemory and linked to TransPlayer there.
    /// </summary>
    public Memory Memory { get; private set; }



    public virtual void NotifyCompleted()
    {
    }

    /// <summary>
    /// Replaces the sensor table with five shared sensors and drops anything added earlier, so
    /// subclass sensors must be added after this call.
    /// </summary>
    public void InitialSensors()
    {
        ListSensors = new Dictionary<TypeSensors, Sensor>();
        ListSensors.Add(TypeSensors.SCompas, new SCompas());
        ListSensors.Add(TypeSensors.SRangeFinder, new SRangeFinder());
        ListSensors.Add(TypeSensors.SRelativelyRangeFinder, new SRelativelyRangeFinder());
        ListSensors.Add(TypeSensors.SAtributeHealth, new SAtribute("HP"));
        ListSensors.Add(TypeSensors.SAtributeEnergy, new SAtribute("Charge"));
    }

    public void SetCountDown(int RCD)
    {
        RCountDown = RCD;
    }

    public void ResetCountDown()
    {
        Countdown = RCountDown;
    }

    /// <summary>
    /// Restores map placement, a copy of the start position, a fresh copy of StartProperties and
    /// the carriage position, and clears the energy tally.
    /// </summary>
    public override void ResetObject(TLevel level)
    {
        ResetPositionMap(level.map);
        CurPosition = new Position(StartPosition);
        Properties = new Dictionary<string, string>(StartProperties);
        TransPlayer.ResetPosition(true);
        SpentChargeAll = 0;
    }

    /// <summary>
    /// Проверяет куб куда должен идти объект и проверяет содержит ли он кого нибудь если да то возвращает значение false
    /// </summary>
    public bool CheckOutObjectCube(ref TCube CurCube, ref Dictionary<string, TGameObject> ArrayObject)
    {
        // Starts true and turns false for any player or active barrier on the cube. An empty cube
        // passes, and other object types never block.
        bool Del = true;
        foreach (string name in CurCube.MasNamebject)
        {
            if (ArrayObject[name] is TPlayer)
            {
                Del = false;
            }
            else
            {
                if (ArrayObject[name] is TBarrier &&
                    ArrayObject[name].active)
                {
                    Del = false;
                }
            }
        }
        return Del;
    }

    /// <summary>
    /// Интерпретирует входящие команды
    /// </summary>        
    public void NewCommand(string Com)
    {
        TransPlayer.Initial(Com);
    }

    /// <summary>
    /// Команда при взаимодействии с другими объектами
    /// </summary>
    public override void Action(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, Actions ActionObject)
    {
    }

    public void UpdateSenors(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject)
    {
        foreach (var itemSensor in ListSensors)
        {
            // Each sensor is updated with this player's Name from Properties.
            itemSensor.Value.Update(ref ArrayObject, ref Map, Properties["Name"]);
        }
    }


    public void InitialMemory()
    {
        // AccessMemoryCells sets the memory size and defaults to 1.
        int countCells = 1;
        string value;
        if (StartProperties.TryGetValue("AccessMemoryCells", out value))
        {
            countCells = int.Parse(value);
        }
        else
        {
            countCells = 1;
        }
        Memory = new Memory(countCells);


        // A fresh carriage replaces any existing TransPlayer, so a carriage passed to a
        // constructor is dropped once this runs.
        TransPlayer = new Carriage(0);
        // Start content comes from the first source present: a Program text loaded into the
        // carriage, else the comma-separated function numbers in BeginStaticFunctions, else
        // function 1 alone.
        if (StartProperties.TryGetValue("Program", out value))
        {
            TransPlayer.Initial(value);
            Memory.InitialStartState(TransPlayer.GetStateMemory());
        }
        else if (StartProperties.TryGetValue("BeginStaticFunctions", out value))
        {
            foreach (var item in StartProperties["BeginStaticFunctions"].Split(','))
            {
                Memory.AddFunctionInitial(int.Parse(item), false);
            }
        }
        else
        {
            Memory.AddFunctionInitial(1, true);
        }
        Memory.carriage = TransPlayer;
    }

    public int GetChangeRequiredCells()
    {
        int result = 0;
        if (StartProperties.ContainsKey("RequiredCells"))
        {
            int currentCapacity = Memory.MaxCells;
            int required = int.Parse(StartProperties["RequiredCells"]);
            // Counts the cells beyond the requirement. For example, 5 cells with RequiredCells 3
            // give 2, and 2 cells give -1; the result is 0 when no requirement is set.
            result = (currentCapacity - required);
        }
        return result;
    }

    public bool IsRequiredCells()
    {
        // True when no requirement is set or the memory has at least RequiredCells cells.
        bool result = true;
        if (StartProperties.ContainsKey("RequiredCells"))
        {
            int currentCapacity = Memory.MaxCells;
            int required = int.Parse(StartProperties["RequiredCells"]);
            result = (currentCapacity >= required);
        }
        return result;
    }

    public virtual void TeleportPlayer(Position tartgetPosition)
    {
        // Only the position field changes here; the map cube lists are not updated.
        CurPosition = tartgetPosition;
    }
}
