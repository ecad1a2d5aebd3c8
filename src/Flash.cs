/*
 * Plays a one-time intro: characters' dialogue lines fade in and out while a monk moves, and the
 * scene ends by loading the main scene. Start records that the intro has run, then startAn0 chains
 * every step through nested delay_do timers whose waits come from getSaidTime and monkMove. The
 * dialogue length drives the whole schedule. The two timing fields are shared state: startAn0
 * changes them between stages, and both the timing sums and showSaid_1 read them.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class Flash : MonoBehaviour {
    public Transform pic;
    /// <summary>
    /// Seconds each vertical monk move lasts; monkMove adds it to its returned time.
    /// </summary>
    float move_time = 2f;
    /// <summary>
    /// Seconds a line takes to fade in, and again to fade out.
    /// </summary>
    float dialogShowTime = 1;
    /// <summary>
    /// Seconds a line stays fully visible per character of its text.
    /// </summary>
    float singleLetterTime = 0.5f;
    void Start() {

        startAn0();
        // Game.Start plays this scene only while this key is 0, so the intro runs once.
        PlayerPrefs.SetInt("flash", 1);
        Camera.main.backgroundColor = Chapter.cam_col;
    }
    void startAn0()
    {
        Transform lau = GameObject.Find("lau0").transform;
        Transform lau1 = GameObject.Find("lau1").transform;
        Transform lau2 = GameObject.Find("lau2").transform;
        Transform lau3 = GameObject.Find("lau3").transform;
        Transform lau4 = GameObject.Find("lau4").transform;
        Transform monk = GameObject.Find("monk").transform;
        Transform ding = GameObject.Find("ding").transform;

        delay_do(() =>
        {
            Sound.instance.sound_bc(7, false);
        }, .5f);
        showSaid(lau,false);
        float dur = 1;
        // Three relative shifts of 19 units pan the picture 57 units in all. Each shift starts
        // half a second before line i of lau begins, because getSaidTime(lau, i) sums the lines
        // before it.
        for (int i = 0; i < 3; i++)
        {
            pic.DOMoveX(19, dur).SetDelay(getSaidTime(lau,i) - 0.5f).SetRelative().SetEase(Ease.Linear);
        }
        // Runs once every lau line has finished. The faster timings set first apply to all later
        // lines and sums.
        delay_do(() =>
        {
            dialogShowTime = 1f;
            singleLetterTime = 0.15f;
            float now_time = monkMove(lau1,1);
            delay_do(() =>
            {
                float now_time2 = monkMove(lau2, -1);
                delay_do(() =>
                {
                    monk.GetChild(0).DOScale(1f, 1).SetLoops(2,LoopType.Yoyo);
                    Sound.instance.soundAt(0, 0.5f);
                }, now_time2);
                delay_do(() =>
                {
                    float now_time3 = monkMove(lau3, 1);
                    delay_do(() =>
                    {
                        float now_time4 = monkMove(lau4, -1);
                        // Starts one second before the fourth monk move ends, since now_time4
                        // includes the 2-second move.
                        delay_do(() =>
                        {
                            Sound.instance.soundAt(6, 0.5f, 1);
                            ding.DOMoveX(- 7.5f, 0.3f).SetEase(Ease.Linear);
                        }, now_time4-1);
                        delay_do(() => {
                            Sound.instance.soundAt(1,.5f,1);
                            Sound.instance.soundAt(2, 0.5f);
                            monk.FindChild("eye").DOScale(new Vector2(1, 1), 3).SetEase(Ease.OutElastic);
                            monk.DOMoveY(4, .3f).OnComplete(() =>
                            {
                                Sound.instance.soundAt(3, 0.5f,1);
                                Camera.main.DOShakePosition(0.3f, 0.6f, 10, 90, true);
                                monk.DOMoveY(2, .5f).OnComplete(() => {
                                    monk.DOShakePosition(1f, 1, 10, 90,false,true);
                                    toothDown();
                                    delay_do(() =>
                                    {
                                        dialogShowTime = 0.5f;
                                        singleLetterTime = 0.15f;
                                        Transform lau5=GameObject.Find("lau5").transform;
                                        showSaid(lau5, false);
                                        delay_do(()=> {
                                            Sound.instance.soundAt(4, 0.5f);
                                            delay_do(() =>
                                            {
                                                Main.start_an = true;
                                                StartCoroutine(Game.LoadSceneAsync("Main",0));
                                            }, 1f);
                                        }, getSaidTime(lau5)-1f);
                                    }, 3);
                                });
                            });
                        }, now_time4);
                    }, now_time3);
                }, now_time2 + 1);
            }, now_time);
        }, getSaidTime(lau));
    }
    void toothDown()
    {

        Transform monk = GameObject.Find("monk").transform;
        Transform tooth = monk.FindChild("tooth");
        float dis = 3;

        tooth.gameObject.SetActive(true);

        tooth.DOMoveY(-5.5f, 0.3f).SetEase(Ease.InSine).OnComplete(() => {
            tooth.DOMoveY(dis, 0.2f).SetRelative().OnComplete(() => {
                tooth.DOMoveY(-dis, 1f).SetRelative().SetEase(Ease.OutBounce);
            });
            Sound.instance.soundAt(8, 0.5f);

        });
    }
    /// <summary>
    /// Shows the lines under lau, then moves the monk 7 units up (type 1) or down (type -1) after
    /// they finish. It returns seconds until the move ends, for example 7 + 2 = 9 for 7 seconds of
    /// dialogue.
    /// </summary>
    float monkMove(Transform lau, int type)
    {
        Transform monk = pic.FindChild("monk");
        showSaid(lau,false);
        float now_time = getSaidTime(lau);
        delay_do(() =>
        {
            monk.DOMoveY(type * 7, move_time).SetRelative();
        }, now_time);
        return now_time + move_time;
    }
    /// <summary>
    /// Acts as a timer: a zero-distance relative tween on this object finishes after de_time, then
    /// calls func.
    /// </summary>
    public void delay_do(TweenCallback func, float de_time)
    {
        transform.DOMoveX(0,de_time).SetRelative().OnComplete(func);
    }
    public void smile(float de_time=0f)
    {
        Sound.instance.soundAt(27, 0.5f,1);
    }
    /// <summary>
    /// 获取对话总时间
    /// </summary>
    /// <param name="lau_par"></param>
    /// <param name="len">对话几个</param>
    /// <returns></returns>
    public float getSaidTime(Transform lau_par, int len = -1)
    {
        float now_time = 0;
        if (len == -1) len = lau_par.childCount;
        for (int i=0;i<len;i++)
        {
            Transform tr = lau_par.GetChild(i);
            now_time += getSaidTime_single(tr);
        }
        return now_time;
    }
    float getSaidTime_single(Transform tr)
    {
        // Child 0 of a line must carry the TextMesh. For example, 10 characters at 0.5 s each plus
        // two 1 s fades give 7 s.
        int len = tr.GetChild(0).GetComponent<TextMesh>().text.Length;
        float time = len * singleLetterTime;
        return time + dialogShowTime * 2;
    }
    //在一坨中循环
    public bool showSaid(Transform obj, bool isSaid = false)
    {
        StartCoroutine(showSaid_1(obj));
        return true;
    }
    /// <summary>
    /// Shows the children of lau_par one after another, waiting each line's full duration before
    /// the next. Timings are read again for each line, so changes to the fields take effect at the
    /// next line.
    /// </summary>
    IEnumerator showSaid_1(Transform lau_par)
    {
        int index = 0;
        int len = lau_par.childCount;
        while (index < len)
        {
            Transform tr = lau_par.GetChild(index);
            tr.gameObject.SetActive(true);
            float said_time = getSaidTime_single(tr);
            float keep_time = said_time - 2 * dialogShowTime;
            Vector2 bc_pt = tr.GetChild(1).localPosition;

            Transform tex_tr = tr.GetChild(0);
            // Pushes the text and child 1 apart along negative z, text twice as far, so the two
            // keep a fixed depth order.
            tex_tr.Translate(0, 0, -0.4f);

            tr.GetChild(1).Translate(0, 0, -0.2f);

            TextMesh tex = tex_tr.GetComponent<TextMesh>();

            int end_index = tex.text.Length - 1;
            int nob = tex.text.LastIndexOf(" ");
            // True when the text ends in a space. Empty text also matches, since both values are
            // -1.
            if (nob == end_index)
            {

                smile(nob * singleLetterTime);
            }
            // Every child starts transparent, fades in, then fades out after keep_time of full
            // visibility.
            foreach (Transform childs in tr)
            {

                //显示
                childs.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
                childs.GetComponent<Renderer>().material.DOFade(1, dialogShowTime);
                //隐藏
                childs.GetComponent<Renderer>().material.DOFade(0, dialogShowTime).SetDelay(keep_time + dialogShowTime);
            }
            index++;
            yield return new WaitForSeconds(said_time);
        }
    }
}
