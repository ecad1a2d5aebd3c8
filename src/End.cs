/*
 * Plays the closing scene. Each dialogue child under "lau0" is shown in turn, fading in over 1 s,
 * staying visible and fading out over 1 s. After the total dialogue time plus 5 seconds, "thank"
 * fades in and all PlayerPrefs are deleted, which resets all saved progress. A sound plays at 0.1
 * s.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;

public class End : MonoBehaviour
{
    private float dialogShowTime = 1;//对话出现的时间
    private float singleLetterTime = 0.3f;//一个字母出现所需要的时间
    void Start()
    {
        Transform lau = GameObject.Find("lau0").transform;
        showSaid(lau, false);

        delay_do(delegate
        {
            GameObject.Find("thank").GetComponent<SpriteRenderer>().DOFade(1f, 2f).SetEase(Ease.Linear);
            PlayerPrefs.DeleteAll();
        }, getSaidTime(lau, -1)+5);

        delay_do(delegate
        {
            Sound.instance.soundAt(0, 0.5f);
        }, 0.1f);
    }

    public void delay_do(TweenCallback func, float de_time)
    {
        transform.DOMoveX(0, de_time, false).SetRelative().OnComplete(func);
    }

    public void smile(float de_time = 0)
    {
        Sound.instance.soundAt(27, 0.5f, 1);
    }

    /*
     *  获得说话时间,是指包括了显示和消失的时间
     */
    public float getSaidTime(Transform lau_par, int len = -1)
    {
        float sum_time = 0;
        // -1 means every child is counted.
        if (len == -1)
        {
            len = lau_par.childCount;
        }
        for (int i = 0; i < len; i++)
        {
            Transform said = lau_par.GetChild(i);
            sum_time = sum_time + getSaidTime_single(said);
        }
        return sum_time;
    }

    /*
     *  单句话的时间，包括显示和隐藏
     */
    private float getSaidTime_single(Transform tr)
    {
        // A line's time is its character count times 0.3 s plus 2 s of fading; 10 characters give
        // 3 + 2 = 5 s.
        int n = tr.GetChild(0).GetComponent<TextMesh>().text.Length;
        float show = n * singleLetterTime;
        return show + dialogShowTime * 2;
    }

    /// <summary>
    /// 显示对话
    /// </summary>
    /// <param name="isSaid">true表示有关卡王说话</param>
    public bool showSaid(Transform obj, bool isSaid = false)
    {
        StartCoroutine(showSaid_1(obj));
        return true;
    }

    IEnumerator showSaid_1(Transform lau_par)
    {
        int index = 0;
        int len = lau_par.childCount;
        while (index < len)
        {
            Transform tr = lau_par.GetChild(index);
            tr.gameObject.SetActive(true);
            float said_time = getSaidTime_single(tr);
            // The part left after fading in and out is the fully visible time, 3 s in the
            // 10-character example.
            float keep_time = said_time - 2 * dialogShowTime;

            Transform tex_tr = tr.GetChild(0);
            // Moves the text 0.4 and the second child 0.2 along negative z, so the text ends up in
            // front.
            tex_tr.Translate(0, 0, -0.4f);
            tr.GetChild(1).Translate(0, 0, -0.2f);
            TextMesh tex = tex_tr.GetComponent<TextMesh>();
            int end_index = tex.text.Length - 1;
            int nob = tex.text.LastIndexOf(" ");
            // True when the text ends with a space. Empty text also matches, because both sides
            // are -1.
            if (nob == end_index)
            {
                smile(nob * singleLetterTime);
            }

            foreach (Transform cld in tr)
            {
                cld.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
                cld.GetComponent<Renderer>().material.DOFade(1, dialogShowTime);
                // The fade-out ends at said_time, exactly when the wait below lets the next line
                // begin.
                cld.GetComponent<Renderer>().material.DOFade(0f, dialogShowTime).SetDelay(keep_time + dialogShowTime);
            }

            index++;
            yield return new WaitForSeconds(said_time);
        }
    }
}
