/*
 * Runs the local player's HUD. On Start it fades a full-screen overlay out from black and
 * subscribes the health and hunger bar updaters to UpdateUI, which Update then calls every frame.
 * PlayerBase and InventoryBase also call this delegate, and InventoryUI adds itself to it. Besides
 * filling the bars, the updaters cap the player's stats, and when hunger is empty they drain
 * health through the synced setter. A synced overlay colour is serialized under dirty bit 1.
 */
using BattleRoyale;
using BattleRoyale.Management;
using DatabaseControl;
using BattleRoyale.Player;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

using Random = UnityEngine.Random;

public class UIBase : NetworkBehaviour
{
    private static readonly float IntroFadeRate = 2f;
    public delegate void UpdateUIDelegate();
    /// <summary>
    /// A public multicast delegate; callers check it for null before invoking it.
    /// </summary>
    public UpdateUIDelegate UpdateUI;

    private UIManager UserInterface;

    void Start()
    {
        // Return if not local player
        if (!isLocalPlayer) return;

        UserInterface = Singleton<UIManager>.Instance;
        StartCoroutine(ScreenFadeIn());
        SubscribeDelegates();

    }

    void SubscribeDelegates()
    {
        // Add methods to UpdateUI delegate
        UpdateUI += UpdateHealthBar;
        UpdateUI += UpdateHungerBar;
    }

    void Update()
    {
        // Return if not local player
        if (!isLocalPlayer) return;

        if (UpdateUI != null)
            UpdateUI();
    }

    IEnumerator ScreenFadeIn()
    {
        // Mathf.Lerp clamps t to 1, so alpha is 0.5 at half a second and 0 from one second on. The
        // loop still runs until IntroFadeRate seconds have passed, then the overlay object is
        // destroyed.
        for (float t = 0f; t < IntroFadeRate; t += Time.deltaTime)
        {
            UserInterface.GetScreenOverlay().color = new Color(0f, 0f, 0f, Mathf.Lerp(1f, 0f, t));
            yield return new WaitForEndOfFrame();
        }

        Destroy(UserInterface.GetScreenOverlay().gameObject);
    }

    public void UpdateHealthBar()
    {
        PlayerBase _player = GetComponent<PlayerBase>();

        // Health of exactly zero empties the bar. Negative health takes the else branch, where the
        // clamp writes it back as 0.
        if (_player.currentHealth == 0)
        {
            UserInterface.GetHealthBar().fillAmount = 0;
        }
        else
        {
            if (_player.currentHealth >= _player.MaxHealth)
            {
                _player.NetworkcurrentHealth = _player.MaxHealth;
            }

            // For example, 75 health out of 100 fills the bar to 0.75. The clamp below writes the
            // capped value back through the synced setter.
            float _fillAmount = _player.currentHealth / _player.MaxHealth;
            UserInterface.GetHealthBar().fillAmount = _fillAmount;
            _player.NetworkcurrentHealth = Mathf.Clamp(_player.currentHealth, 0, _player.MaxHealth);
        }
    }

    public void UpdateHungerBar()
    {
        PlayerBase _player = GetComponent<PlayerBase>();

        if (_player.currentHunger <= 0)
        {
            // Once hunger runs out, it stays pinned at 0 and health drops by 0.5 per second. A
            // full 100 health then lasts 200 seconds.
            _player.currentHunger = 0;
            UserInterface.GetHungerBar().fillAmount = 0;
            _player.NetworkcurrentHealth -= 0.5f * Time.deltaTime;
        }
        else
        {
            if (_player.currentHunger >= _player.MaxHunger)
            {
                // Food can push hunger past MaxHunger, so it is capped here before the bar fill is
                // computed.
                _player.currentHunger = _player.MaxHunger;
            }

            float _fillAmount = _player.currentHunger / _player.MaxHunger;
            UserInterface.GetHungerBar().fillAmount = _fillAmount;
        }
    }

    #region Updated UNET
    [SyncVar]
    public Color ScreenOverlayColor;
    private void UNetVersion()
    {

    }

    public Color NetworkScreenOverlayColor { get { return ScreenOverlayColor; } set { SetSyncVar(value, ref ScreenOverlayColor, 1U); } }

    /// <summary>
    /// Uses the same scheme as PlayerBase. A full sync writes the colour, while a delta writes the
    /// mask and then the colour if bit 1 is set, or only the mask otherwise.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(ScreenOverlayColor);
            return true;
        }
        bool flag = false;
        if ((base.syncVarDirtyBits & 1U) != 0U)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                flag = true;
            }
            writer.Write(ScreenOverlayColor);
        }
        if (!flag)
        {
            writer.WritePackedUInt32(base.syncVarDirtyBits);
        }
        return flag;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            ScreenOverlayColor = reader.ReadColor();
            return;
        }
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            ScreenOverlayColor = reader.ReadColor();
        }
    }
    #endregion
}
