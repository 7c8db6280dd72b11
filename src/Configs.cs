/*
 * Keeps application settings in SPlayerPrefs, with in-memory dictionaries of per-type defaults
 * that reads fall back to when a key has not been stored. LoadsConfigs must run first. It rebuilds
 * the defaults and compares the stored version with versionApplication. On a mismatch it wipes
 * storage and rewrites it through Default, while carrying over the remembered login and password.
 * SetParametr chooses the storage call by the runtime type of the value and saves after every
 * write, and GetParametr chooses the read by the requested type.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Настройки приложения
/// </summary>
public static class Configs
{
    public static string versionApplication = "2.2.5a";
    public static string urlDownload = "http://vendor.example/site/download";

    // Начальные значения конфигураций
    static Dictionary<string, bool> defaultValueBoolean = new Dictionary<string, bool>();
    static Dictionary<string, int> defaultValueInteger = new Dictionary<string, int>();
    static Dictionary<string, string> defaultValueString = new Dictionary<string, string>();
    static Dictionary<string, float> defaultValueFloat = new Dictionary<string, float>();
    static Dictionary<string, double> defaultValueDouble = new Dictionary<string, double>();

    /// <summary>
    /// Задать значение параметра
    /// </summary>
    public static void SetParametr(string key, object newValue)
    {
        // At most one of these checks can match. A null or unsupported value writes nothing, yet
        // Save still runs below.
        if (newValue is int)
        {
            SPlayerPrefs.SetInt(key, (int)newValue);
        }
        if (newValue is bool)
        {
            // Booleans are stored as 1 or 0 in an int slot, and GetParametr reads them back
            // against a -1 sentinel.
            SPlayerPrefs.SetInt(key, (bool)newValue == true ? 1 : 0);
        }
        if (newValue is string)
        {
            SPlayerPrefs.SetString(key, (string)newValue);
        }
        if (newValue is float)
        {
            SPlayerPrefs.SetFloat(key, (float)newValue);
        }
        if (newValue is double)
        {
            // Doubles are narrowed to float for storage, so any precision beyond float is lost.
            SPlayerPrefs.SetFloat(key, (float)((double)newValue));
        }

        // Flushes after every single write, so a sequence such as Default issues one save per key.
        SPlayerPrefs.Save();
    }

    /// <summary>
    /// Полчуить текущие настройки
    /// </summary>
    public static type GetParametr<type>(string key)
    {
        // A requested type other than the five handled below returns default(type) unchanged.
        type result = default(type);

        object temp = result;

        if (typeof(type) == typeof(int))
        {
            // The key must exist in the defaults dictionary of the matching type, which
            // LoadsConfigs fills. Otherwise the indexer throws KeyNotFoundException, even when a
            // stored value exists.
            temp = SPlayerPrefs.GetInt(key, defaultValueInteger[key]);
        }
        if (typeof(type) == typeof(bool))
        {
            // -1 means nothing is stored, because SetParametr writes only 1 or 0 for booleans. Any
            // stored value other than 1 reads as false.
            temp = SPlayerPrefs.GetInt(key, -1);
            if ((int)temp == -1)
            {
                temp = defaultValueBoolean[key];
            }
            else
            {
                temp = ((int)temp == 1 ? true : false);
            }
        }
        if (typeof(type) == typeof(string))
        {
            temp = SPlayerPrefs.GetString(key, defaultValueString[key]);
        }
        if (typeof(type) == typeof(float))
        {
            temp = SPlayerPrefs.GetFloat(key, defaultValueFloat[key]);
        }
        if (typeof(type) == typeof(double))
        {
            temp = SPlayerPrefs.GetFloat(key, (float)defaultValueDouble[key]);
        }

        result = (type)temp;

        return result;
    }

    /// <summary>
    /// Загрузка конфигураций
    /// </summary>
    public static void LoadsConfigs()
    {
        // Начальная инициализация параметров

        defaultValueBoolean = new Dictionary<string, bool>();
        // Recreating the dictionaries lets LoadsConfigs run again without Add throwing on
        // duplicate keys.
        defaultValueInteger = new Dictionary<string, int>();
        defaultValueString = new Dictionary<string, string>();
        defaultValueFloat = new Dictionary<string, float>();
        defaultValueDouble = new Dictionary<string, double>();

        // Добавление параметров по умолчанию

        // Настройки интерфейса
        defaultValueInteger.Add("speedAnimation", 0);
        defaultValueInteger.Add("soundVolumeSFX", 0);
        defaultValueInteger.Add("soundVolumeMusic", 0);
        defaultValueString.Add("targetServer", "Основной");
        defaultValueBoolean.Add("firstSetupApplication", true);
        defaultValueBoolean.Add("warningWhenRemoving", false);

        defaultValueBoolean.Add("skyBoxActive", true);
        defaultValueBoolean.Add("isometricCameraActive", true);
        defaultValueBoolean.Add("rememberMeActive", true);

        defaultValueBoolean.Add("terrainActive", true);

        // Кэш
        defaultValueString.Add("loginRememberMeActive", string.Empty);
        defaultValueString.Add("passwordRememberMeActive", string.Empty);

        // Версия
        defaultValueString.Add("version", "0.0.0");

        defaultValueString.Add("details_Version", string.Empty);
        defaultValueString.Add("details_JSON", string.Empty);

        defaultValueString.Add("jsonLocalDataProbe", string.Empty);

        defaultValueBoolean.Add("DebugWindow", false);

        defaultValueString.Add("CodeLanguage", "Java");
        defaultValueBoolean.Add("isDebugVersion", false);
        defaultValueString.Add("hash_texture", "7cb978ef73ca35f15ad58d4207c9ae59");

        // Проверка версии запускаемого кода
        if (GetParametr<string>("version") != versionApplication)
        {
            // сбрасываем все настройки кроме логина и пароля 
            // для того чтобы корректно работало автоподключение
            string bufLog = GetParametr<string>("loginRememberMeActive");
            string bufPas = GetParametr<string>("passwordRememberMeActive");

            // Storage is wiped first and then Default runs, so every key that Default does not
            // write, such as terrainActive or details_JSON, reads back its dictionary default.
            SPlayerPrefs.DeleteAll();
            Default();

            // Default stores version "0.0.0", so the real version is written after it. The flag is
            // set false here so the first-setup block below does not wipe storage a second time.
            SetParametr("firstSetupApplication", false);
            SetParametr("version", versionApplication);

            // Example: a stored version of "2.2.4" differs from "2.2.5a", so both strings are read
            // before DeleteAll and written back here. On a fresh install they are the empty
            // defaults.
            SetParametr("loginRememberMeActive", bufLog);
            SetParametr("passwordRememberMeActive", bufPas);
        }

        // Дефолнтая настройка параметров
        if (GetParametr<bool>("firstSetupApplication"))
        {
            // Runs only when the flag is stored as true. After the version branch above it is
            // already false.
            SPlayerPrefs.DeleteAll();
            Default();
            SetParametr("firstSetupApplication", false);
        }

        // Отладка
        bool isDebug = false;
        var args = Environment.GetCommandLineArgs();
        foreach (var arg in args)
        {
            // Only an exact "-debug" argument matches.
            if (arg == "-debug")
            {
                isDebug = true;
            }
        }
        Configs.isDebug = isDebug;
    }
    /// <summary>
    /// LoadsConfigs overwrites this on every call; before that it is false.
    /// </summary>
    public static bool isDebug = false;

    /// <summary>
    /// Сбросить настройки
    /// </summary>
    static public void Default()
    {
        // Writes only a subset of keys. Login, password, firstSetupApplication and the others left
        // out keep whatever storage holds, or fall back to their dictionary defaults.
        SetParametr("speedAnimation", 0);
        SetParametr("soundVolumeSFX", 0);
        SetParametr("soundVolumeMusic", 0);
        SetParametr("targetServer", "Основной");
        SetParametr("warningWhenRemoving", false);
        SetParametr("skyBoxActive", true);
        SetParametr("isometricCameraActive", true);
        SetParametr("rememberMeActive", true);
        SetParametr("jsonLocalDataProbe", string.Empty);
        // Stores an empty string rather than the dictionary default, so after a reset reads return
        // the empty string.
        SetParametr("hash_texture", string.Empty);
        SetParametr("version", "0.0.0");
        
        SetParametr("DebugWindow", false);
        SetParametr("CodeLanguage", "Java");
        SetParametr("isDebugVersion", false);
    }

    /// <summary>
    /// Сохранить конфиги
    /// </summary>
    public static void SaveConfigs()
    {

    }
}
