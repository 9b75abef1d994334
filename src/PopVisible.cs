/*
 * Animates its GameObject's scale up from zero and optionally back down with LeanTween, as a
 * reusable show/hide effect. Pop and popHide each cancel the pending tween and delayed call held
 * in ltScale and delayPop before starting new ones, and PopUpObject.Pop cancels them too. With
 * popOnStart, each enable hides the object and pops it after startDelay. Started components are
 * listed in the static instances.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopVisible : MonoBehaviour
{
    public  static List<PopVisible>     instances           =  new List<PopVisible>();

    public  Vector3                     fullScale           = new Vector3(1f, 1f, 1f);
    /// <summary>
    /// Seconds the object stays shown before it hides itself. Zero or dontHide keeps it shown.
    /// </summary>
    public  float                       visibleFor          = 3f;
    public  float                       popSpeed            = 0.25f;
    public  float                       hideSpeed           = 0.25f;
    public  LeanTweenType               leantWeenType       = LeanTweenType.easeInOutSine;
    public  bool                        popOnStart;
    public  float                       startDelay          = 1f;
    public  bool                        dontHide;
    public  bool                        flipX;
    public  bool                        disableOnHide;


    public  LTDescr                     delayPop;
    public  LTDescr                     ltScale;

    void OnEnable() {
        if(popOnStart) {
            transform.localScale        = new Vector3(0,0,0);
            if(delayPop != null) {
                LeanTween.cancel(delayPop.id);
            }
            delayPop = LeanTween.delayedCall(startDelay, ()=> { 
                Pop();
            });
        }
    }

    void OnDestroy()
    {
        // Removing the component from the list and cancelling the pending call stops that call
        // from running after destruction.
        instances.Remove(this);
        if(delayPop != null) {
            LeanTween.cancel(delayPop.id);
        }
    }

    void Start()
    {
        // Registration happens in Start, so a component destroyed before Start is never listed.
        if(!instances.Contains(this)) {
            instances.Add(this);
        }
    }

    public void Pop() {
        if(ltScale != null) {
            LeanTween.cancel(ltScale.id);
            ltScale = null;
        }
        if(delayPop != null) {
            LeanTween.cancel(delayPop.id);
            delayPop = null;
        }

        float popDelay = 0;

        if(popOnStart) {
            // Pop waits an extra half of startDelay here. With startDelay 1, OnEnable waits 1 s
            // and Pop waits 0.5 s, so scaling begins 1.5 s after enable.
            popDelay = startDelay / 2;
        }
        
        delayPop = LeanTween.delayedCall(popDelay, () => {
            int flipScale = 1;
            if(flipX) {
                flipScale = -1;
            }

            // flipX mirrors the x scale: fullScale (1,1,1) becomes (-1,1,1).
            ltScale = LeanTween.scale    (gameObject, new Vector3(fullScale.x * flipScale,   fullScale.y,    fullScale.z),   popSpeed).setEase(leantWeenType);
            if(visibleFor > 0 && !dontHide) {
                // delayPop now holds the hide call, so a later Pop or popHide cancels it.
                delayPop = LeanTween.delayedCall    (visibleFor, ()=> {
                    popHide();
                });
            }
        });
    }



    public void popHide() {
        if(ltScale != null) {
            LeanTween.cancel(ltScale.id);
            ltScale = null;
        }
        if(delayPop != null) {
            LeanTween.cancel(delayPop.id);
            delayPop = null;
        }
        if(disableOnHide) {
            ltScale = LeanTween.scale(gameObject,   Vector3.zero,       hideSpeed).setEase(leantWeenType).setOnComplete(() => {
                // Deactivating the object means the next activation runs OnEnable again, which
                // pops the object once more when popOnStart is set.
                gameObject.SetActive(false);
            });
        }
        else {
            ltScale = LeanTween.scale(gameObject,   Vector3.zero,       hideSpeed).setEase(leantWeenType);
        }
    }
}
