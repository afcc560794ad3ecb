/*
 * Shows a localised "loading" label with animated dots while the game scene loads in the
 * background. Start launches the label animation, then yields on the asynchronous load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneManager : MonoBehaviour
{
    [SerializeField] UILabel loadingLable;

    int dots;

    IEnumerator Start()
    {
        dots = 0;
        StartCoroutine(ChangeLable());

        AsyncOperation async = SceneManager.LoadSceneAsync((int)Levels.Game);
        yield return async;
    }

    private IEnumerator ChangeLable()
    {
        // dots cycles 1, 2, 3, 4 and back to 0, never below, so the loop runs until the object
        // goes away. With 0.25 s steps, the label shows one, two and three dots and then plain
        // text, once per second.
        while (dots > -1)
        {
            dots++;
            switch (dots)
            {
                default:
                    loadingLable.text = Localization.Get("loading");
                    break;
                case 1:
                    loadingLable.text = Localization.Get("loading") + ".";
                    break;
                case 2:
                    loadingLable.text = Localization.Get("loading") + "..";
                    break;
                case 3:
                    loadingLable.text = Localization.Get("loading") + "...";
                    break;
            }
            if (dots > 3)
                dots = 0;

            yield return new WaitForSeconds(0.25f);
        }
    }
}
