/*
 * A scene-wide singleton that holds the HUD's overlay, health-bar and hunger-bar images, which are
 * set from outside and returned unchanged by its three getters.
 */
using UnityEngine.UI;

namespace BattleRoyale.Management
{
    public class UIManager : Singleton<UIManager>
    {
        public Image ScreenOverlay;
        public Image HealthBar;
        public Image HungerBar;

        public Image GetScreenOverlay()
        {
            return ScreenOverlay;
        }

        public Image GetHealthBar()
        {
            return HealthBar;
        }

        public Image GetHungerBar()
        {
            return HungerBar;
        }
    }
}
