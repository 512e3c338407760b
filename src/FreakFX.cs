/*
 * Shows a flashing coloured overlay with slogan words and a looping sound, all from one instance
 * loaded from a Resources prefab. A float, hard, controls the strength: it drives the alpha and
 * the audio volume, and it decays each frame unless dontDecay is set. Freak gives a quick burst
 * that fades out. Display keeps the overlay at full strength until StartDecay or Kill is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FreakFX: MonoBehaviour {
    public static FreakFX _instance;

    public static FreakFX Instance {
        get {
            if(_instance == null) {
                // The instance is created from the "FreakFX" prefab on first use. Unlike the other
                // managers, it is not marked DontDestroyOnLoad.
                _instance = Instantiate(Resources.Load<GameObject>("FreakFX")).GetComponent<FreakFX>();
            }
            return _instance;
        }
    }

    public Image[] Rectangles;
    public Text text;

    public string[] slogans = new string[] { "HYPREME IS LIFE", "SURRENDER YOUR BODY", "FUEL YOUR SOUL", "YOU ARE A HUSK, DELIVER YOURSELF TO HYPREME" };

    public float hardness;
    public Coroutine routine;
    public AudioSource source;
    public AudioClip clip;

    public bool toggle;
    public HSBColor color;

    public bool dontDecay;
    public float hard;

    public void freak(float hardness) {
        // Each burst picks a random hue at fixed saturation and brightness.
        color = new HSBColor(Random.value, 0.6f, 0.9f);
        hard = hardness;
        StartCoroutine(doSlogan());
    }

    public void Start() {
        source.clip = clip;
        source.loop = true;
        source.Play();
    }

    public static void Display(string customSlogan) {
        // Display stops any slogan already running so that only the custom text is written to the
        // label.
        Instance.StopAllCoroutines();
        Instance.hard = 1;
        Instance.dontDecay = true;
        Instance.StartCoroutine(Instance.doSlogan(customSlogan, true, () => { Instance.dontDecay = true; }));
    }

    public void StartDecay() {
        dontDecay = false;
    }

    public void Update() {
        // Decay is 0.99 per frame. From 1 it takes about 69 frames to fall below 0.5.
        if(!dontDecay) hard *= 0.99f;
        
        color.a = hard;
        // Brightness toggles each frame between 0.6 and 0.9, which gives the flicker.
        color.b = toggle ? 0.6f : 0.9f;

        source.volume = hard;

        toggle = !toggle;

        text.color = color.ToColor();
        foreach(var r in Rectangles) {
            r.color = color.ToColor();
        }
    }

    public static void Kill() {
        Instance.hard = 0;
        Instance.StopAllCoroutines();
    }

    /// <summary>
    /// Words appear one at a time with a 0.1 s blank between them. Timing uses unscaled time, so it
    /// still advances when timeScale is 0. A four-word slogan takes 4 × 0.35 = 1.4 s, or 4.4 s when
    /// slow.
    /// </summary>
    public IEnumerator doSlogan(string customSlogan = "", bool slow = false, System.Action callback = null) {
        // An empty custom slogan picks a random built-in one.
        var slogan = string.IsNullOrEmpty(customSlogan) ? slogans[Random.Range(0, slogans.Length)] : customSlogan;
        var words = slogan.Split(' ');
        for(int i = 0; i < words.Length; i++) {
            text.text = string.Empty;
            float progress = 0;
            float duration = 0.1f;
            while(progress < duration) {
                progress += Time.unscaledDeltaTime;
                yield return null;
            }
            
            text.text = words[i];
            progress = 0;
            duration = slow ? 1 : 0.25f;
            while(progress < duration) {
                progress += Time.unscaledDeltaTime;
                yield return null;
            }
        }

        if(callback != null) callback(); 
    }

    public static void Freak(float hardness) {
        Instance.freak(hardness);
    }
}
