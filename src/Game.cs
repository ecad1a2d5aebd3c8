/*
 * Holds shared static tuning values and store and share strings, and routes start-up. Start picks
 * the intro scene until Flash stores its PlayerPrefs flag, then goes to Chapter. LoadSceneAsync is
 * a coroutine that other scripts, such as Flash, run to switch scenes.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class Game : MonoBehaviour
{

    public static float walk_speed = 4;
    public static float jump_speed = 14.5f;
    public static float playerGravity = 2.5f;
    public static bool showAd=true;
    public static bool  test;
    public static long app_no= 1234567890;


    static AsyncOperation async;
    // Use this for initialization
    void Start()
    {
        PlayerPrefs.SetInt("sound",1);
        // The key defaults to 0, so the first launch shows the intro.
        if (PlayerPrefs.GetInt("flash",0)==0) { StartCoroutine(LoadSceneAsync("Flash"));}
        else
            StartCoroutine(LoadSceneAsync("Chapter"));
    }
    /// <summary>
    /// 屏幕方向
    /// </summary>
    /// <param name="land">横屏</param>
    public static void screenDir(bool land = true)
    {
        // false locks portrait. true allows auto-rotation between the two landscape sides only.
        if (!land)
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }
        else
        {
             Screen.orientation = ScreenOrientation.AutoRotation;
            Screen.autorotateToLandscapeLeft = true;//自动横屏用左边
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
        }
    }

    public static IEnumerator LoadSceneAsync(string sceneName, int type=0)
    {
        // 0 replaces the current scenes. Any other value adds the scene to those already loaded.
        LoadSceneMode mode= type == 0 ? LoadSceneMode.Single : LoadSceneMode.Additive;
        async = SceneManager.LoadSceneAsync(sceneName, mode);
        // Polls once per frame until the load finishes. The static field holds only the latest
        // load.
        while (!async.isDone)
        {
            yield return 0;
        }
        //场景切换成功后的业务逻辑代码
        Debug.Log("load scene done");
    }

    public static void toReview()
    {
        Debug.Log("toReview");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
    }

    #region 分享
    public static string getAppUrl_str()
    {
        // Builds the store link from app_no.
        return "https://itunes.apple.com/cn/app/id" + app_no + "?ls=1&mt=8";
    }
    public static string getShare_text()
    {
        string text = "#蠢蠢神冒险#，阿三的开挂游戏来了！";
        text += getAppUrl_str();
        return text;
    }
    #endregion
}
