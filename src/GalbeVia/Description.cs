/*
 * Declares the enumerations for windows, sensor kinds, player kinds, victory conditions and
 * operation categories; they hold no logic and no state.
 */
namespace GalbeVia {
    /// <summary>
    /// Each member has an explicit value from 0 to 6, so the values stay the same if members are
    /// reordered in the source.
    /// </summary>
    public enum Windows {
        winLogin = 0,
        winGame = 1,
        winLern = 2,
        winDownload = 3,
        winSelectEvents = 4,
        winSelectLevels = 5,
        winNone = 6
    }

    public enum TypeSensors {
        SNone,
        SCompas,
        SRangeFinder,
        SRelativelyRangeFinder,
        SAtributeHealth,
        SAtributeEnergy,
        SAtributePick,
        SDetector
    }

    public enum TypePlayer {
        none,
        Human,
        Picker,
        EnergyBot,
        ScoutBot
    }

    public enum VictoryConditions {
        vicNone,
        vicCollectAllResources, //собрать все ресурсы карты
        vicInPresence, //нахождение в области присутствия

        vicActiveLamp //активация маяка  
    }

    public enum selectedOperationType {
        typeConstruction,
        typeCommand,
        typeFunc
    }
}
