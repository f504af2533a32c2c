/*
 * xUnit tests that drive the example Game scene through the stub host and check what the player,
 * HUD, audio, inventory, crate, plane and FPS scripts do frame by frame. The constructor resets
 * the host's objects, coroutines, axes, log, network flags and cursor, then builds a fresh scene,
 * so no test sees another's objects. Tests run one at a time because that state is static and
 * shared.
 */
using System.Linq;
using BattleRoyale.Player;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's scene afresh; the frames it runs are the host's.
public class JobTests
{
    readonly Game game;
    readonly PlayerBase player;

    public JobTests()
    {
        Host.Clear();
        game = Game.Build();
        // Read before any frame has run, so Awake and Start have not yet run on any script.
        player = game.Player;
    }

    [Fact]
    public void AmbientSoundFadesInLoopingAtItsDrawnPitch()
    {
        Sound sound = game.Audio.Sounds[0];
        // At 2.5 s the volume is 0.4, half of the sound's 0.8, and it reaches 0.8 by 5 s, a rise
        // of 0.16 a second.
        game.Run(2.5f);
        Assert.Equal(0.4f, sound.source.volume, 2);
        game.Run(2.5f);
        Assert.Equal(0.8f, sound.source.volume, 2);
        Assert.True(sound.source.isPlaying && sound.source.loop);
        Assert.InRange(sound.source.pitch, 0.9f, 1.1f);
        // The source uses the pitch drawn into the Sound, which lies inside its 0.9 to 1.1 range.
        Assert.Equal(sound.pitch, sound.source.pitch);
    }

    [Fact]
    public void UnknownSoundWarnsAndPlaysNothing()
    {
        game.Run(5);
        game.Do("play Thunder");
        game.Run(0.1f);
        Assert.Contains("Warning: One or more of the sounds do not exist...", Debug.messages);
        Assert.Equal(0.8f, game.Audio.Sounds[0].source.volume, 2);
    }

    [Fact]
    public void AnimatorFollowsTheNormalisedAxesDamped()
    {
        Animator animator = player.GetComponent<Animator>();
        game.Do("axis Vertical 1");
        game.Do("axis Horizontal 1");
        // A single 0.02 s frame moves Forward only part of the way, because the Animator damps
        // each step.
        game.Run(0.02f);
        Assert.InRange(animator.GetFloat("Forward"), 0.01f, 0.2f);
        game.Run(1);
        // With both axes at 1 the input is normalised to length 1, so each part is 1/√2 ≈ 0.707.
        Assert.Equal(0.707f, animator.GetFloat("Forward"), 2);
        Assert.Equal(0.707f, animator.GetFloat("Strafe"), 2);
    }

    [Fact]
    public void RemotePlayerIsSetUpButLeavesAnimatorAndCursorAlone()
    {
        // Set to false before the first frame, so the scripts' Awake and Start already see a
        // remote player.
        player.GetComponent<NetworkIdentity>().isLocalPlayer = false;
        game.Do("axis Vertical 1");
        game.Run(1);
        Assert.Equal(0, player.GetComponent<Animator>().GetFloat("Forward"));
        Assert.True(Cursor.visible);
        Assert.Equal(100, player.currentHealth);
    }

    [Fact]
    public void SetupFillsTheMaximaRecordsComponentsReadsConfigAndLocksTheCursor()
    {
        game.Run(0.02f);
        Assert.Equal(100, player.currentHealth);
        // Hunger has had one frame to fall, so it is just under 100.
        Assert.InRange(player.currentHunger, 99.9f, 100);
        Assert.Equal(new[] { true }, player.WasEnabled);
        Assert.Equal(75, Camera.main.fieldOfView);
        Assert.Equal((false, CursorLockMode.Locked), (Cursor.visible, Cursor.lockState));
        player.SetCursor(true);
        Assert.Equal((true, CursorLockMode.None), (Cursor.visible, Cursor.lockState));
    }

    [Fact]
    public void HungerFallsIsCappedAndWhenEmptyDrainsHealth()
    {
        // Ten seconds take hunger from 100 to 95, a fall of 0.5 a second, and the bar shows 95/100
        // = 0.95.
        game.Run(10);
        Assert.Equal(95, player.currentHunger, 1);
        Assert.Equal(0.95f, game.Hud.HungerBar.fillAmount, 2);
        // Above the maximum, one frame is enough to bring hunger back to 100.
        player.currentHunger = 150;
        game.Run(0.02f);
        Assert.Equal(100, player.currentHunger);
        player.currentHunger = 0;
        // At zero hunger, two seconds cost one point of health, 0.5 a second.
        game.Run(2);
        Assert.Equal(99, player.currentHealth, 1);
        Assert.Equal(0, game.Hud.HungerBar.fillAmount);
    }

    [Fact]
    public void KeyKKillsThePlayerWhoRespawnsThreeSecondsLaterAtTheStart()
    {
        game.Run(0.02f);
        // Moved off the start, so the respawn's return to x 0 can be seen.
        game.Do("move 5 0 0");
        game.Do("key K");
        Collider body = player.GetComponentInChildren<Collider>();
        Assert.Equal((true, 0f, false, false), (player.IsDead, player.currentHealth, player.ActiveComponents[0].enabled, body.enabled));
        // The key frame plus 2.9 s is 146 frames, just short of three seconds; 0.1 s more makes
        // 151 frames and completes the respawn.
        game.Run(2.9f);
        Assert.True(player.IsDead);
        game.Run(0.1f);
        Assert.Equal((false, 100f, true, true, 0f), (player.IsDead, player.currentHealth, player.ActiveComponents[0].enabled, body.enabled, player.transform.position.x));
    }

    [Fact]
    public void DamageThatIsNaNInfiniteOrNegativeIsRefused()
    {
        game.Run(0.02f);
        player.CallCmdTakeDamage(float.NaN);
        player.CallCmdTakeDamage(float.PositiveInfinity);
        player.CallCmdTakeDamage(-1);
        Assert.Equal(100, player.currentHealth);
    }

    [Fact]
    public void CommandWithNoActiveClientLogsItsErrorAndDoesNothing()
    {
        game.Run(0.02f);
        // With no active client the command is refused and an error is logged, so health stays
        // full.
        NetworkClient.active = false;
        player.CallCmdTakeDamage(50);
        Assert.Contains("Error: Command function CmdTakeDamage called on server.", Debug.messages);
        Assert.Equal(100, player.currentHealth);
    }

    /// <summary>
    /// Copies state from one behaviour to another through a writer and reader, as a sync message
    /// would carry it.
    /// </summary>
    static void Sync(NetworkBehaviour from, NetworkBehaviour to, bool initialState)
    {
        NetworkWriter writer = new NetworkWriter();
        from.OnSerialize(writer, initialState);
        to.OnDeserialize(new NetworkReader(writer.ToArray()), initialState);
    }

    [Fact]
    public void PlayerStateSyncsInFull()
    {
        game.Run(0.02f);
        player.Networkkills = 3;
        player.Networkdeaths = 2;
        game.Do("key K");
        // This player never runs a frame, so it holds only what Sync writes into it.
        PlayerBase other = new GameObject("Other").AddComponent<PlayerBase>();
        Sync(player, other, true);
        Assert.Equal((true, 3, 2, 0f), (other.IsDead, other.kills, other.deaths, other.currentHealth));
    }

    [Fact]
    public void DirtyBitsSyncCarriesOnlyWhatChanged()
    {
        PlayerBase other = new GameObject("Other").AddComponent<PlayerBase>();
        other.kills = 7;
        player.Networkkills = 1;
        // Kills were set and then cleared, so only the health change is dirty and the other player
        // keeps its 7 kills.
        player.ClearAllDirtyBits();
        player.NetworkcurrentHealth = 40;
        Sync(player, other, false);
        Assert.Equal((7, 40f), (other.kills, other.currentHealth));
        UIBase hud = player.GetComponent<UIBase>(), otherHud = other.gameObject.AddComponent<UIBase>();
        hud.NetworkScreenOverlayColor = new Color(0.1f, 0.2f, 0.3f, 0.4f);
        Sync(hud, otherHud, false);
        Assert.Equal(hud.ScreenOverlayColor, otherHud.ScreenOverlayColor);
    }

    [Fact]
    public void HudOverlayFadesAndGoesWhileTheBarsFollowThePlayer()
    {
        // Half a second in, the overlay's alpha is down to about 0.5.
        game.Run(0.5f);
        Assert.Equal(0.5f, game.Hud.ScreenOverlay.color.a, 1);
        player.NetworkcurrentHealth = 50;
        player.currentHunger = 25;
        game.Run(0.02f);
        // Hunger is rounded because it keeps falling during the frame.
        Assert.Equal((0.5f, 0.25f), (game.Hud.HealthBar.fillAmount, (float)System.Math.Round(game.Hud.HungerBar.fillAmount, 2)));
        game.Run(1.38f);
        Assert.True(game.Hud.ScreenOverlay != null);
        game.Run(0.2f);
        // The overlay is still there 1.9 s in and gone by 2.1 s, after which it compares equal to
        // null.
        Assert.True(game.Hud.ScreenOverlay == null);
    }

    // A remote player, spawned with its own HUD and inventory, as a client sees the host's.
    static InventoryBase Remote()
    {
        GameObject remote = new GameObject("Remote");
        remote.AddComponent<NetworkIdentity>();
        // An empty list, because no other behaviour of this player needs switching.
        remote.AddComponent<PlayerBase>().ActiveComponents = new Behaviour[0];
        remote.AddComponent<UIBase>();
        return remote.AddComponent<InventoryBase>();
    }

    [Fact]
    public void InventoryKeepsTwentyItemsStoresNoDefaultItemAndStaysSingle()
    {
        InventoryBase second = new GameObject("Second").AddComponent<InventoryBase>(), remote = Remote();
        game.Run(0.02f);
        // An extra inventory on a non-player object is gone after the first frame, while the
        // remote player's is kept.
        Assert.True(second == null && remote != null);
        Assert.Contains("Warning: Hello", Debug.messages);
        InventoryBase inventory = InventoryBase.Instance;
        Assert.Equal(player, inventory.GetComponent<PlayerBase>());
        // A default item is accepted, so Add returns true, but it is not stored.
        Assert.True(inventory.Add(new Item { IsDefaultItem = true }));
        Assert.Empty(inventory.Items);
        // Twenty items fill the inventory and the twenty-first is refused.
        for (int i = 0; i < 20; i++)
            Assert.True(inventory.Add(new Item()));
        Assert.False(inventory.Add(new Item()));
        Assert.Equal(20, inventory.Items.Count);
    }

    [Fact]
    public void InventoryScreenShowsItemsAndUsesRemovesAndDragsThemOut()
    {
        Host.Clear();
        // This test builds its own scene with the remote player created first, so a search of the
        // host's objects meets the remote inventory before the local one.
        Remote();
        Game game = Game.Build();
        PlayerBase player = game.Player;
        game.Run(0.04f);
        game.Do("give Apple 20");
        game.Do("give Stone");
        game.Do("give Rock");
        Assert.Equal(("Apple", true, true), (game.Slots[0].icon.sprite.name, game.Slots[0].icon.enabled, game.Slots[0].RemoveButton.interactable));
        Assert.Equal((false, false), (game.Slots[3].icon.enabled, game.Slots[3].RemoveButton.interactable));
        player.currentHunger = 50;
        // The apple's nourishment of 20 takes hunger from 50 to 70.
        game.Do("use 1");
        Assert.Equal(70, player.currentHunger);
        game.Run(0.02f);
        game.Do("remove 1");
        game.Do("drag 1 10 10");
        // Three items went in and none are left, so the apple's use, the remove and the drag to
        // (10, 10), which lies outside the panel's x range of 390 to 890, each took one.
        Assert.Empty(InventoryBase.Instance.Items);
    }

    [Fact]
    public void UsingANonConsumableOrDroppingInsideThePanelKeepsTheItem()
    {
        game.Run(0.04f);
        game.Do("give Stone");
        game.Do("use 1");
        // (700, 80) is inside the panel's x range of 390 to 890 and y range of 10 to 110, so the
        // drop keeps the stone.
        game.Do("drag 1 700 80");
        Assert.Single(InventoryBase.Instance.Items);
        Assert.True(game.Slots[0].icon.enabled);
    }

    [Fact]
    public void CrateInteractsOnlyOnceInteractedWithAndWithinOneUnit()
    {
        // At x 2.5 the player is 0.5 from the crate but has not yet interacted.
        game.Do("move 2.5 0 0");
        game.Run(0.1f);
        Assert.Equal(0, game.Crate.Opened);
        // From the origin the crate is 3 units away, outside the one-unit reach.
        game.Do("move 0 0 0");
        game.Do("interact");
        game.Run(0.1f);
        Assert.Equal(0, game.Crate.Opened);
        game.Do("move 2.5 0 0");
        game.Run(0.1f);
        Assert.Equal(1, game.Crate.Opened);
    }

    [Fact]
    public void CargoPlaneMovesAlongXAtItsSpeed()
    {
        // One second moves the plane 10 units, so it flies at 10 units a second.
        game.Run(1);
        Assert.Equal(10, game.Plane.transform.position.x, 3);
    }

    [Fact]
    public void FpsDisplayLabelsTheSmoothedFrameTimeTopLeft()
    {
        // After two seconds of 20 ms frames the smoothed time has settled at 20 ms, which is 50
        // fps, and only the FPS display has drawn a label.
        game.Run(2);
        var label = GUI.labels.Single();
        Assert.Equal(("20.0 ms (50 fps)", 0f, 0f, 14, TextAnchor.UpperLeft), (label.text, label.position.x, label.position.y, label.style.fontSize, label.style.alignment));
    }
}
