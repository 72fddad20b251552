using UnityEngine;

namespace zaltanix.game.ui
{
    /// <summary>
    /// The full-screen splash of the start-up scene (build index 0). TaskShowWelcomeBackMenu fades
    /// its canvasGroup out and then unloads that scene.
    /// </summary>
    public class SplashScreen : MonoBehaviour
    {
        public CanvasGroup canvasGroup;
    }
}
