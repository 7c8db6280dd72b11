using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FirstSceneLoad : MonoBehaviour
{
    public static FirstSceneLoad instance;
    /// <summary>
    /// Канавас
    /// </summary>
    public Canvas canvas;
    /// <summary>
    /// Индикатор загрузки
    /// </summary>
    public GameObject indicator;
    // шаг загрузки
    float loadStep;
    /// <summary>
    /// Информация о текущем этапе загрузки
    /// </summary>
    public Text textInfo;

    // Use this for initialization
    void Start ()
    {
        instance = this;
        Application.targetFrameRate = 30;
        // Methods invoked by name after a delay; these take no parameters and return void.
        Invoke("FirstStep", 0.5f);
        Invoke("StartLoad", 1.2f);
    }
    /// <summary>
    /// instance is set in Start, so calls made earlier throw; textInfo must be assigned, while
    /// indicator may be null.
    /// </summary>
    public static void SetStepLoad(float step, string text = "")
    {
        instance.textInfo.text = text;
        instance.loadStep = step;
        if (instance.indicator != null)
        {
            instance.indicator.GetComponent<Image>().fillAmount = step;
        }
    }
    void FirstStep()
    {
        SetStepLoad(0.075f, "Первичная инициализация параметров");
    }
    public static void Close()
    {
        instance.gameObject.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {
    
    }
    void StartLoad()
    {
        // Additive loading keeps this loading screen in place alongside mainScene until Close
        // hides it.
        SceneManager.LoadScene("mainScene",LoadSceneMode.Additive);
    }
}
