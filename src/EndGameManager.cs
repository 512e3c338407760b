/*
 * Runs the game-over sequence once through a lazily loaded singleton: only the player is drawn
 * over red, time slows almost to a stop, and after a hold everything is reset and the titles scene
 * loads.
 */
using System.Collections;
using UnityEngine;

public class EndGameManager : MonoBehaviour
{
    private static EndGameManager _instance;

    public bool gameEnded;

    public static EndGameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = ((GameObject) Instantiate(Resources.Load("EndGameManager"))).GetComponent<EndGameManager>();
            }

            return _instance;
        }
    }

    public IEnumerator endGameSequence()
    {
        Widescreen.Show();

        gameEnded = true;
        SoundtrackManager.Smear();
        var player = GameObject.FindGameObjectWithTag("Player");
        player.layer = LayerMask.NameToLayer("Isolated");
        var renderers = player.GetComponentsInChildren<Renderer>();
        foreach (var rend in renderers)
        {
            rend.transform.gameObject.layer = LayerMask.NameToLayer("Isolated");
        }
        Camera.main.backgroundColor = Color.red;
        // Together with the layer changes above, this culling mask leaves only the player's
        // objects visible.
        Camera.main.cullingMask = LayerMask.GetMask("Isolated");
        FreakFX.Display("NOTHING IS ENOUGH.");
        var progress = 0f;
        var duration = 0.5f;
        while (progress < duration)
        {
            // Unscaled time keeps the ramp at 0.5 real seconds even as timeScale drops; at
            // progress 0.25 the scale is 0.505.
            progress += Time.unscaledDeltaTime;
            Time.timeScale = Mathf.Lerp(1, 0.01f, progress/duration);
            yield return null;
        }
        progress = 0;
        duration = 5f;
        while (progress < duration)
        {
            progress += Time.unscaledDeltaTime;
            yield return null;
        }

        Time.timeScale = 1f;
        FreakFX.Kill();
        Widescreen.Hide();
        PlayerStatsManager.Restart();
        TransitionManager.TransitionTo("titles", false);
    }

    public static void EndGame()
    {
        if (Instance.gameEnded)
            return;
        // StartCoroutine runs the sequence up to its first yield at once, so gameEnded is already
        // true and repeated calls return early.
        Instance.StartCoroutine(Instance.endGameSequence());
    }
}
