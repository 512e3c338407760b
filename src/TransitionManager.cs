/*
 * Runs scene changes from one persistent instance. TransitionTo dims the music, shows a cover
 * animation and slogan, then loads the scene after one second. Unveil must be called afterwards to
 * hide the cover. Until then, hasTransition stays set and any further TransitionTo call is
 * ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TransitionManager: MonoBehaviour {
    private static TransitionManager _instance;

    public static TransitionManager Instance {
        get {
            if(_instance == null) {
                var obj = Instantiate(Resources.Load<GameObject>("Transition Manager"));
                DontDestroyOnLoad(obj);
                _instance = obj.GetComponent<TransitionManager>();
            }
            return _instance;
        }
    }

    public Animator animator;
    public Hypnotext text;
    public bool hasTransition;

    protected IEnumerator Transition(string scene, bool showSlogan) {
        hasTransition = true;
        SoundtrackManager.Smear();
        // dontSlogan must be set before RunSlogan reads it. It is reset afterwards so the next
        // transition shows a slogan by default.
        text.dontSlogan = !showSlogan;
        animator.SetTrigger("Show");
        text.RunSlogan();
        yield return new WaitForSeconds(1);
        // The load is started but not awaited, so this coroutine ends as soon as the load begins.
        SceneManager.LoadSceneAsync(scene);
        text.dontSlogan = false;
    }

    public static void Unveil() {
        Instance.StartCoroutine(Instance.unveil());
    }

    public IEnumerator unveil() {
        // Waits for the slogan to finish so the cover does not lift mid-sentence. When no slogan
        // ran, sloganDone is already true.
        yield return new WaitUntil(() => text.sloganDone);
        Instance.animator.SetTrigger("Hide");
        SoundtrackManager.Restore();
        Instance.text.Clear();
        hasTransition = false;
    }

    public static void TransitionTo(string scene, bool showSlogan = true) {
        if(Instance.hasTransition) return;
        Instance.StartCoroutine(Instance.Transition(scene, showSlogan));
    }
    
}
