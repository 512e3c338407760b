/*
 * Shows a random slogan word by word while a looping sound plays. The sloganDone flag lets others
 * wait for it to finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Hypnotext : MonoBehaviour {
    public AudioClip Hypnosound;
    public AudioSource source;
    public Text text;

    public bool sloganDone = true;
    public bool dontSlogan;

    string[] slogans = new string[] {
        "LOVE IS NOTHING, DESIRE IS EVERYTHING. DRINK HYPREME.",
        "YOU ARE A MEANINGLESS ARANGEMENT OF CARBON AND HYDROGEN. YOUR SOUL IS ETERNAL. GIVE IT WHAT IT WANTS."
    };


    public void RunSlogan() {
        // When the slogan is skipped, sloganDone keeps its old value. It starts as true, so
        // anything waiting on it does not block.
        if(dontSlogan) return;
        StartCoroutine(sloganRoutine());
    }

    IEnumerator sloganRoutine() {
        sloganDone = false;
        source.clip = Hypnosound;
        source.loop = true; 
        source.Play();

        var slogan = slogans[Random.Range(0, slogans.Length)];
        var words = slogan.Split(' ');
        for(int i = 0; i < words.Length; i++) {
            text.text = string.Empty;
            // WaitForSeconds uses scaled time, so each word takes 0.25 s of game time and pauses
            // if timeScale is 0.
            yield return new WaitForSeconds(0.1f);
            
            text.text = words[i];
            yield return new WaitForSeconds(0.15f);
        }
        // The sound keeps looping after the last word until Clear is called.
        sloganDone = true;
    }

    public void Clear() {
        text.text = string.Empty;
        source.Stop();
    }
}
