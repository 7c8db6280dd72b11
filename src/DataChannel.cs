/*
 * Routes the game's client requests (connect, authorize, load competitions and tasks, send
 * solutions and ratings, log out) to an ISource picked by game mode, shows load-window progress
 * along the way, and reads the server host and port from a config file. The constructor subscribes
 * buffer events that chain the login flow. StartConnectionAndAuthorizationProcedure stores the
 * credentials and calls Connect, the connect-OK event calls Authorization with those credentials,
 * and the authorization-OK event saves the account and requests the competitions list.
 * SetTypeGameMode must run before any request, since every request goes through source. The static
 * config methods need LoadIpConfig first, because it sets the config path the others read.
 */
using UnityEngine;
using System;
using GalbeVia;
using GalbeVia.Utils;
using DefaultNamespace;
using System.IO;
using GalbeVia.Net;
using NLog;

public class DataChannel
{
    /// <summary>
    /// Owned by this channel, but passed by reference to source.Init, so the chosen source may
    /// replace this reference; the Buffer property returns whatever the field holds at that moment.
    /// </summary>
    private IBuffer buffer;

    /// <summary>
    /// Credentials from the last StartConnectionAndAuthorizationProcedure call; the connect-OK and
    /// authorization-OK handlers read them later, so they stay null until that procedure has run
    /// once.
    /// </summary>
    private UserData.DataAuthorization dataAuthorization;

    /// <summary>
    /// Устройство CurrentОтправки\\Получения даны с\\на сервер (FileManager\\NetworkManager)
    /// для различных типов запуска игры: online\\offline
    /// </summary>
    public ISource source;

    private const string DefaultConfigFileName = "IPConfig.cfg";

    /// <summary>
    /// Full path of the config file, set only by GetWortingDirectory; the static config methods
    /// read it, so LoadIpConfig must have run before them.
    /// </summary>
    private static string _configDirectory;

    public DataChannel()
    {
        // создание буффера
        buffer = new Buffer();
        // задать всем ивентам колбеки
        InitialEvents();
    }

    public TypeGameMode CurrentTypeGameMode { get; private set; }
    public IBuffer Buffer
    {
        get { return buffer; }
    }

    /// <summary>
    /// Chooses the source for the mode and then initializes it with the buffer; with
    /// TypeGameMode.none the source keeps its previous value and Init is still called on it. Call
    /// this again to switch modes, since every request method goes through source.
    /// </summary>
    public void SetTypeGameMode(TypeGameMode typeGameMode)
    {
        CurrentTypeGameMode = typeGameMode;

        switch (CurrentTypeGameMode)
        {
            case TypeGameMode.none:
                break;
            case TypeGameMode.Online:
                source = GameManager.NetworkManager;
                break;
            // In offline mode, holding LeftShift at the moment this runs selects
            // GameManager.FileManager; otherwise the FileResourceManager source is used.
            case TypeGameMode.Offline:
                //--------------зашито для разработки уровней
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    Debug.Log("FileManager is here! click");
                    source = GameManager.FileManager;
                }
                else
                {
                    source = GameManager.FileResourceManager;
                }

                break;
            case TypeGameMode.Championship:
                source = GameManager.NetworkManager;
                break;
            case TypeGameMode.Recovered:
                source = GameManager.RecoveredSessionManager;
                break;
        }
        source.Init(ref buffer);
    }

    /// <summary>
    /// Задать всем ивентам колбеки.
    /// </summary>
    private void InitialEvents()
    {
        // Событие, срабатывающее после того как программа установит соеденинение с сервером
        MethodContainer func_1 = delegate (object data)
        {
            // текущие данные пользователя для авторизации
            var login = dataAuthorization.Login;
            var password = dataAuthorization.Password;
            Authorization(login, password);
        };
        // Fires once the source has connected; it authorizes with the stored credentials,
        // continuing the procedure started by StartConnectionAndAuthorizationProcedure.
        Buffer.Subscribe(keyEvents.on_Connect_OK, func_1);

        MethodContainer func_2 = delegate (object data)
        {
            UIGlobal.SetActiveLoadWindow(false, 0.7f, true);
        };
        // Both failure events only hide the load window; no retry is made here.
        Buffer.Subscribe(keyEvents.on_Connect_FAIL, func_2);

        MethodContainer func = delegate (object data)
        {
            GameManager.UserDataRepository.SetAccount(dataAuthorization.Login, dataAuthorization.Password);
            GetCompetitionsList();
        };
        // On success the account is saved in the user data repository and the competitions list is
        // requested, which is the last automatic step of the login chain.
        Buffer.Subscribe(keyEvents.on_Authorization_OK, func);

        MethodContainer func_4 = delegate (object data)
        {
            UIGlobal.SetActiveLoadWindow(false, 0.7f, true);
        };
        Buffer.Subscribe(keyEvents.on_Authorization_FAIL, func_4);
    }

    /// <summary>
    /// Бросок для соединения
    /// </summary>
    /// <param name="serverIp"></param>
    /// <param name="serverPort"></param>
    /// <param name="login"></param>
    /// <param name="password"></param>
    public void StartConnectionAndAuthorizationProcedure(string serverIp, int serverPort, string login, string password)
    {
        // Clears the no-connection notice flag so a failure during this attempt is reported again,
        // then stores the credentials before Connect, because the connect-OK handler reads them
        // when the event fires.
        GalbeVia.NetworkManager.IsNoConnectionNotified = false;

        // схранение данных текущей авторизации
        dataAuthorization = new UserData.DataAuthorization(login, password);


        UIGlobal.SetActiveLoadWindow(true);
        UIGlobal.SetTextLoadWindow("Соединение с сервером...");

        // проверка, если приложение ещ небыли подключены к серверу
        // если уже соеденились, то просто повторно даются данные для авторизации.
        if (!source.IsConnected())
        {
            this.Connect(serverIp, serverPort);

            // Если авторизации происходит удачно, то событие on_Authorization_OK
        }
        else
        {
            // Already connected: only authorization is repeated, and its OK event still leads to
            // the competitions list.
            this.Authorization(login, password);
        }
    }   
    
    public void StartConnectionAndAuthorizationProcedure(string serverIp, int serverPort, string promocode)
    {
        GalbeVia.NetworkManager.IsNoConnectionNotified = false;

        // A promocode is kept as the login with an empty password, so the authorization-OK handler
        // saves the promocode as the account login.
        dataAuthorization = new UserData.DataAuthorization(promocode, string.Empty);

        UIGlobal.SetActiveLoadWindow(true);
        UIGlobal.SetTextLoadWindow("Соединение с сервером...");

        // проверка, если приложение ещ небыли подключены к серверу
        // если уже соеденились, то просто повторно даются данные для авторизации.
        if (!source.IsConnected())
        {
            this.Connect(serverIp, serverPort);

            // Если авторизации происходит удачно, то событие on_Authorization_OK
        }
        else
        {
            this.Authorization(promocode, string.Empty);
        }
    }

    /// <summary>
    /// //подключение на сервак по порту и ip
    /// </summary>
    public void Connect(string serverIp = "", int serverPort = -1)
    {
        // Throws when no mode has set a source; the empty host and -1 port defaults are handed on
        // unchanged for the source to interpret.
        if (source == null)
        {
            throw new Exception("DataChannel: Инициализация канала связи не была произведена.");
        }
        else
        {
            source.Connect(serverIp, serverPort);
        }
    }

    /// <summary>
    /// Separate authorization
    /// </summary>
    /// <param name="login"></param>
    /// <param name="password"></param>
    public void Authorization(string login = "", string password = "")
    {
        if (source == null)
        {
            throw new Exception("DataChannel: Инициализация канала связи не была произведена.");
        }
        else
        {
            UIGlobal.SetActiveLoadWindow(true);
            UIGlobal.SetTextLoadWindow("Авторизация...", true, 0.25f);

            source.Authorization(login, password);
        }
    }

    public void GetCompetitionsList()
    {
        if (source == null)
        {
            throw new Exception("DataChannel: Инициализация канала связи не была произведена.");
        }
        else
        {
            UIGlobal.SetActiveLoadWindow(true);
            UIGlobal.SetTextLoadWindow("Загрузка списка соревнований...", true, 0.5f);
            // The reply arrives through the source and buffer, not as a return value; this method
            // only issues the request.
            source.GetCompetitionsList();
        }
    }

    public void ChoseCompetition(int competitionId)
    {
        if (source == null)
        {
            throw new Exception("DataChannel: Инициализация канала связи не была произведена.");
        }
        else
        {
            UIGlobal.SetActiveLoadWindow(true);
            UIGlobal.SetTextLoadWindow("Загрузка списка уровней...", true, -1);
            source.ChoseCompetition(competitionId);
        }
    }

    public void GetTaskset()
    {
        if (source == null)
        {
            throw new Exception("DataChannel: Инициализация канала связи не была произведена.");
        }
        else
        {
            // Unlike the other requests, this one leaves the load window as it is.
            source.GetTaskset();
        }
    }

    public string GetPromocode()
    {
        return GameManager.UserDataRepository.Promocode;
    }

    /// <summary>
    /// Sends an intermediate attempt only through a GalbeVia.NetworkManager source; for any other
    /// source the cast yields null, the call throws and the catch ignores it, so the local degree
    /// of success is updated only after a send call that returns.
    /// </summary>
    public void SendAttemptTask(int id, string solve, int quants, int energy, double percent)
    {
        var control = UnityEngine.Random.Range(0, Int32.MaxValue);
        try
        {
            (source as GalbeVia.NetworkManager).SendAttempt(id, solve, quants, energy, percent);
            GameManager.UserDataRepository.GetCurrentCompetition().GetTaskById(id).SetDegreeOfSuccess(percent);
        }
        catch (Exception)
        {
            
        }
    }

    /// <summary>
    /// Отправка ответа экзамена серверу
    /// </summary>
    /// <param name="id"></param>
    /// <param name="solve"></param>
    /// <param name="quants"></param>
    /// <param name="energy"></param>
    /// <param name="percent"></param>      
    public void SendSolveForTask(int id, string solve, int quants, int energy, double percent, string statusPlayer = "", int nextLevelId = -1, string dataLevel = "")
    {
        var control = UnityEngine.Random.Range(0, Int32.MaxValue);
        try
        {
            UIGlobal.SetActiveLoadWindow(true);
            UIGlobal.SetTextLoadWindow("Идёт отправка решения на сервер...", true, -1);
            // The task is marked solved and its degree of success stored locally before the send,
            // so these stay set even if sending then fails.
            var task = GameManager.UserDataRepository.GetCurrentCompetition().GetTaskById(id);
            task.SetSolved(true);
            task.SetDegreeOfSuccess(percent);
            source.SendSolveForTask(id, solve, quants, energy, percent, statusPlayer, nextLevelId, dataLevel);
        }
        catch (Exception)
        {
            // Any failure, including a missing current competition or task, hides the load window;
            // the exception is not passed on.
            UIGlobal.SetActiveLoadWindow(false, 0.7f, true);
        }
    }

    public void SetRateTask(int rate)
    {
        // Updates the current task's rate locally, then sends it under CurrentTaskId.
        GameManager.UserDataRepository.GetCurrentTask().Rate = rate;
        int id = GameManager.UserDataRepository.CurrentTaskId;
        source.SetRateTask(id, rate);
    }

    public void LogoutAndCloseConnection()
    {
        try
        {
            // Errors from the source, including a missing one, are ignored, so logout never throws
            // to the caller.
            source.LogoutAndCloseConnection();
        }
        catch (Exception)
        {
        }
    }

    public static void LoadIpConfig()
    {
        // Reads the bundled text first; when no config file exists at the platform path, that text
        // is copied there, otherwise the existing file is read.
        var str = GetStringFromResources();
        GetWortingDirectory();
        if (!SystemFileManager.GetInstance().ExistFile(_configDirectory))
        {
            WriteConfigFromResourcesToData(str);
        }
        else
        {
            GetConnectionStringFromFile();
        }
    }

    private static void WriteConfigFromResourcesToData(string str)
    {
        SystemFileManager.GetInstance().WriteFile(_configDirectory, str);
    }

    private static string GetStringFromResources()
    {
        var str = Resources.Load<TextAsset>(Path.Combine("Text/Config", "ConfigIP")).text;
        return str;
    }

    private static void GetWortingDirectory()
    {
        // Android and the macOS player keep the file under persistentDataPath; all other platforms
        // use Application.dataPath.
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.OSXPlayer)
            _configDirectory = Path.Combine(Application.dataPath, DefaultConfigFileName);
        else
            _configDirectory = Path.Combine(Application.persistentDataPath, DefaultConfigFileName);
    }

    public static ServerConnectionData GetServerConnectionData()
    {
        // Expects host:port; for example "name:5000" gives Ip "name" and Port 5000. A string
        // without a colon throws IndexOutOfRangeException, and a non-numeric port throws from
        // int.Parse.
        var ss = GetConnectionStringFromFile().Split(':');
        return new ServerConnectionData(ss[0], int.Parse(ss[1]));
    }

    public static string GetConnectionStringFromFile()
    {
        // On the macOS player the built-in connection string is returned without reading any file.
        if (Application.platform == RuntimePlatform.OSXPlayer)
            return "game-server.example:24300";
        string data = string.Empty;
        var SM = SystemFileManager.GetInstance();
        // Prefers the config file, then the bundled resource, then the built-in string when both
        // give null or empty text.
        if (SM.ExistFile(_configDirectory))
        {
            data = SM.ReadFile(_configDirectory);
        }
        else
        {
            data = GetStringFromResources();
        }
        if (string.IsNullOrEmpty(data))
        {
            data = "game-server.example:24300";
        }
        return data;
    }


}

/// <summary>
/// Plain holder for the host and port parsed by GetServerConnectionData.
/// </summary>
public class ServerConnectionData
{
    public string Ip;
    public int Port;

    public ServerConnectionData(string ip, int port)
    {
        Ip = ip;
        Port = port;
    }
}
