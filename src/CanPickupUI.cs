/*
 * Displays pickup text through the shared Instance: ShowUI stops any running display coroutine
 * before starting another, so a new pickup within the three seconds replaces the text and restarts
 * the timer rather than being blanked early.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Shows a picked-up can's title and description for a few seconds.
/// </summary>
public class CanPickupUI : PrefabSingleton<CanPickupUI> {
    public Text title;
    public Text description;

    public static void ShowUI(string title, string description) {
        Instance.StopAllCoroutines();
        Instance.StartCoroutine(Instance.show(title, description));
    }

    IEnumerator show(string titleText, string descriptionText) {
        title.text = titleText;
        description.text = descriptionText;
        yield return new WaitForSeconds(3);
        title.text = string.Empty;
        description.text = string.Empty;
    }
}
