using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Downloads a manifest, then every dependency of BundleName, then the bundle itself, and puts the
/// first texture found onto img1.
/// </summary>
public class AssetBundlesLoader : MonoBehaviour {
    //Путь к AssetBundle на сервере
    public string BundleURL;
    //Имя лежащей на сервере платформы
    public string BundleName;
    //Тестовый образец кнопки, который мы будем менять на образец из бандла
    [SerializeField]
    private Image img1;
    [SerializeField]
    private Image img2;


    /// <summary>
    /// Runs as a coroutine; each yield waits for one download before the next starts, because the
    /// dependencies must be loaded before the main bundle's assets are read.
    /// </summary>
    IEnumerator Start()
    {
        //Строка для проверки целостности AssetBundle
        string manifestABPacth = BundleURL + "AssetBundles";

        //Создаем запрос
        WWW wwwManifest = new WWW(manifestABPacth);
        //Ждем пока данные с сервера придут
        yield return wwwManifest;
        //После того как они пришли загружаем Manifest для проверки целостности AssetBundle
        AssetBundle manifestBundle = wwwManifest.assetBundle;
        // The manifest is read before unloading its bundle; Unload(false) keeps this already
        // loaded object alive.
        AssetBundleManifest manifest = manifestBundle.LoadAsset("AssetBundleManifest") as AssetBundleManifest;
        //Так как весь смысл в том чтобы Manifest не храниля в памяти, а проверял AssetBundle, то
        //мы обязательно после операций выгружаем его
        manifestBundle.Unload(false);

        //Проверяем есть ли зависимости у нашего AssetBundle
        string[] dependentAssetBundles = manifest.GetAllDependencies(BundleName);
        //Создаем массив для загрузки кеша наших зависимостей
        AssetBundle[] assetBundles = new AssetBundle[dependentAssetBundles.Length];

        //Запускаем цикл по массиву зависимостей
        for (int i = 0; i < dependentAssetBundles.Length; i++)
        {
            //Создаем строку в которую сохраним путь к Зависимости на сервере
            string AssetBundlePatch = BundleURL + dependentAssetBundles[i];
            //Используем специальный инструмент по решению проблемы кеширования AssetBundle
            Hash128 hash = manifest.GetAssetBundleHash(dependentAssetBundles[i]);
            // Passing the manifest hash lets the cache serve an unchanged bundle and download
            // again only when the hash differs.
            WWW www = WWW.LoadFromCacheOrDownload(AssetBundlePatch, hash);
            //Ждем пока данные придут
            yield return www;
            //Как только данные придут загружаем их в память
            assetBundles[i] = www.assetBundle;
        }

        //Запускаем закрузку платформы
        WWW wwwObject = WWW.LoadFromCacheOrDownload(BundleURL + BundleName, manifest.GetAssetBundleHash(BundleName));
        //Ждем пока получим данные
        yield return wwwObject;
        //Как только данные пришли инициируем AssetBundle
        AssetBundle Bundle = wwwObject.assetBundle;

        //Получаем файл платфомы при помощи именами кнопок из тестового образца
        Texture2D[] textures = Bundle.LoadAllAssets<Texture2D>();
        // Assumes the bundle holds at least one texture; with none, textures[0] throws. The pivot
        // 0.5, 0.5 centres the sprite, and the rect covers the whole texture.
        img1.sprite = Sprite.Create(textures[0], new Rect(0, 0, textures[0].width, textures[0].height), new Vector2(0.5f, 0.5f));

        //Выгружаем из памяти AssetBund вместе с зависимостями
        for (int i = 0; i < dependentAssetBundles.Length; i++)
        {
            // Unload(false) frees the bundle data but keeps loaded assets, so the sprite on img1
            // stays valid.
            assetBundles[i].Unload(false);
        }
        Bundle.Unload(false);
    }
}
