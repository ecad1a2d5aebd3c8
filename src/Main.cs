/*
 * Runs a title screen. On Start it stores itself as the shared instance, shows the sound toggle
 * from saved prefs and, after a short delay, plays an intro that brings the title, two brain
 * images, the sound and rate buttons and the play button into place. The static start_an flag
 * chooses between a staged animation and an immediate layout. All pauses go through delay_do.
 * buttonDown handles the rate, play and sound buttons, and a lock counter counted down in
 * FixedUpdate ignores presses that come too soon.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Main :MonoBehaviour{
    public static Main instance=null;
    public Transform cav;
    public static bool start_an;
    
    private float lockTime;
    // Use this for initialization
    void Start (){
        instance=this;
        setSound();

        delay_do(()=>{
            startAn();
        },0.2f);

        if(Game.test){
            cav.FindChild("ver").gameObject.SetActive(false);
        }

        Camera.main.backgroundColor=Chapter.cam_col;
    }

    void setSound(){
        // The child overlay is shown when the stored "sound" value is 0; buttonDown treats an
        // active overlay as sound being stopped.
        cav.FindChild("sound").GetChild(0).gameObject.SetActive(PlayerPrefs.GetInt("sound")==0);
    }
    
    void setPositionX(Transform tr,float x){
        tr.localPosition=new Vector2(x,tr.localPosition.y);
    }

    void setPositionY(Transform tr,float y){
        tr.localPosition=new Vector2(tr.localPosition.x,y);
    }

    void setFade(Transform tr,float a){
        Color c=tr.GetComponent<Image>().color;
        tr.GetComponent<Image>().color=new Color(c.r,c.g,c.b,a);     
    }

    void startAn(){
        // Target alpha for the faded brain images, about 0.059.
        float fade_a=1.5f/25.5f;

        Sound.instance.sound_bc(0,false);

        Transform title=cav.FindChild("title");
        Transform brain_l=cav.FindChild("brain_l");
        Transform brain_r=cav.FindChild("brain_r");
        Transform play=cav.FindChild("play");
        Transform sound=cav.FindChild("sound");
        Transform rate=cav.FindChild("rate");

        Transform man=cav.FindChild("man");
        Transform ver=cav.FindChild("ver");

        man.GetComponent<Graphic>().DOFade(0f,2f);

        delay_do(()=>{
            // Without the flag, elements snap to their final positions; only ver fades and play
            // scales up from zero.
            if(!start_an){
                setPositionX(title,0);
                setPositionX(brain_l,0);
                setPositionX(brain_r,0);
                setPositionX(play,0);       

                setPositionY(sound,-195);
                setPositionY(rate,-195);

                setFade(brain_l,fade_a);
                setFade(brain_r,fade_a);

                ver.GetComponent<Graphic>().DOFade(1f,0.3f);

                play.localScale=Vector2.zero;
                play.DOScale(new Vector2(0.3f,0.3f),1f).SetEase(Ease.OutBack);   
                Sound.instance.soundAt(4,0.5f);

                return;
            }else{
                // Cleared here, so later runs of the intro take the snap path. Staged timing: the
                // title slides at 2 s, brains and ver at 4 s, then the brains fade and, 2 s later,
                // sound and rate slide in; play pops 1.5 s after that.
                start_an=false;
                int x=0;

                title.DOLocalMoveX(x,1f).SetEase(Ease.OutBack);
                delay_do(()=>{
                    ver.GetComponent<Graphic>().DOFade(1f,1f);
                    brain_l.DOLocalMoveX(x,1f).SetEase(Ease.OutElastic);
                    brain_r.DOLocalMoveX(x,1f).SetEase(Ease.OutElastic).OnComplete(()=>{
                            brain_l.GetComponent<Graphic>().DOFade(fade_a,1f);
                            brain_r.GetComponent<Graphic>().DOFade(fade_a,1f);

                            delay_do(()=>{
                                Sound.instance.soundAt(3,1f);
                                sound.DOLocalMoveY(-195,0.5f);
                                rate.DOLocalMoveY(-195,0.5f);
                                
                                delay_do(()=>{
                                    Sound.instance.soundAt(4,0.5f);
                                    play.DOScale(new Vector2(0.3f,0.3f),1f).SetEase(Ease.OutBack).OnComplete(()=>{
                                        
                                    });   
                                },1.5f);
                            },2f);     
                    });

                    delay_do(()=>{
                        Sound.instance.soundAt(2,1);
                    },0.5f);
                },2f);
            }

            
        },2f);    
    }

    public void delay_do(TweenCallback func,float de_time=1){
        // A relative move of 0 leaves x unchanged, so the tween only acts as a timer that calls
        // func after de_time seconds.
        transform.DOMoveX(0,de_time).SetRelative().OnComplete(func);
    }

    public void buttonDown(GameObject obj){
        // Presses during the lock period are dropped.
        if(lockTime>0)return;
        
        switch(obj.name){
            case "rate":       
                Game.toReview();
                setLockTime(0.5f);
                break;
            case "play":               
                Sound.instance.stopSound_bc();
                Sound.instance.soundAt(6,0.5f);

                // The button moves to y 0 in half the duration while the brains slide 600 units
                // apart; after the 2 s scale-up the Chapter scene loads, and the lock spans the
                // whole transition.
                float dur=2f,scale=2f,dx=600f;
                obj.transform.GetChild(0).gameObject.SetActive(false);
                obj.transform.DOLocalMoveY(0,dur/2f);
                Transform bl=cav.FindChild("brain_l"),br=cav.FindChild("brain_r");
                bl.DOLocalMoveX(-dx,dur);
                br.DOLocalMoveX(dx,dur);
             
                obj.transform.DOScale(new Vector2(scale,scale),dur).OnComplete(()=>{
                    StartCoroutine(Game.LoadSceneAsync("Chapter"));                    
                });

                setLockTime(dur);                
                break;
                
            case "sound":             
                var bg=obj.transform.GetChild(0).gameObject;
                
                // An inactive overlay means sound is on: showing it stops all sound, while hiding
                // it reopens sound and restarts background track 0.
                if(!bg.activeSelf){
                    bg.SetActive(true);
                    Sound.instance.stopAllSound();                 
                }else{
                    bg.SetActive(false);

                    Sound.instance.openSound();
                    Sound.instance.sound_bc(0,false);                 
                }

                setLockTime(0.5f);
                break;
        }
    }

    public void setLockTime(float sec){        
        // Converts seconds into fixed steps of 0.02 s, Unity's default fixed timestep, so 0.5 s
        // gives 25 steps.
        lockTime=sec/0.02f;
    }

    void FixedUpdate(){
        // Counts down one step per physics tick until presses are accepted again.
        if(lockTime>0)lockTime--;
    }
}
