// The example host: plays Unity's part through the stand-in in stubs/. It builds the scene the scripts
// expect, runs its frames, reads the player's commands from standard input and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using BattleRoyale.Management;
using BattleRoyale.Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using static System.FormattableString;

// The scene's crate: counts the times Interact() ran.
public class Crate : Interactable
{
    /// <summary>
    /// Raised by one on each Interact call; Show prints it and the crate test reads it.
    /// </summary>
    public int Opened;

    public override void Interact()
    {
        Opened++;
    }
}

/// <summary>
/// Holds the scene objects that Show reads and Do drives; Build fills all six of them.
/// </summary>
public class Game
{
    public PlayerBase Player;
    public AudioManager Audio;
    public UIManager Hud;
    public InventorySlot[] Slots;
    public Crate Crate;
    public CargoPlane Plane;

    public static Game Build()
    {
        Game game = new Game();
        // The host is started first, so NetworkServer and NetworkClient are already active when
        // the scripts' Awake and Start run in the first frame.
        new GameObject("NetworkManager").AddComponent<NetworkManager>().StartHost();
        new GameObject("StartPosition").AddComponent<NetworkStartPosition>();
        new GameObject("Main Camera").AddComponent<Camera>();

        GameObject audio = new GameObject("Audio");
        game.Audio = audio.AddComponent<AudioManager>();
        game.Audio.Sounds.Add(new Sound { name = "AmbientNature", clip = new AudioClip(), volume = 0.8f, pitch = 1, randomPitch = true, minPitch = 0.9f, maxPitch = 1.1f });
        audio.AddComponent<AudioBase>();

        game.Hud = new GameObject("HUD").AddComponent<UIManager>();
        game.Hud.ScreenOverlay = Child<Image>("ScreenOverlay", game.Hud.transform);
        // The overlay starts fully black (alpha 1); the HUD test expects it near 0.5 after half a
        // second and destroyed soon after.
        game.Hud.ScreenOverlay.color = new Color(0, 0, 0, 1);
        game.Hud.HealthBar = Child<Image>("HealthBar", game.Hud.transform);
        game.Hud.HungerBar = Child<Image>("HungerBar", game.Hud.transform);

        // A RectTransform, so the inventory's drop check can measure it: centred at (640, 60) and
        // 500 by 100, it spans x 390 to 890 and y 10 to 110.
        RectTransform panel = (RectTransform)new GameObject("ItemsParent", typeof(RectTransform)).transform;
        panel.position = new Vector3(640, 60, 0);
        panel.sizeDelta = new Vector2(500, 100);
        new GameObject("InventoryUI").AddComponent<InventoryUI>().ItemsParent = panel;
        for (int i = 0; i < 5; i++)
        {
            InventorySlot slot = Child<InventorySlot>("Slot", panel);
            // Five slots at local x -200, -100, 0, 100 and 200, which is world x 440 to 840 under
            // the panel.
            slot.transform.localPosition = new Vector3(i * 100 - 200, 0, 0);
            slot.icon = Child<Image>("Icon", slot.transform);
            slot.RemoveButton = Child<Button>("RemoveButton", slot.transform);
            slot.ClearSlot();
        }
        // Read back after the loop in the order the slots were parented, so command slot n is
        // Slots[n - 1].
        game.Slots = panel.GetComponentsInChildren<InventorySlot>();

        GameObject player = new GameObject("Player");
        // Marks this as the local player; tests flip it to false to act as a remote one.
        player.AddComponent<NetworkIdentity>().isLocalPlayer = true;
        game.Player = player.AddComponent<PlayerBase>();
        player.AddComponent<UIBase>();
        // Only the animation script is listed; the death test expects it disabled while dead and
        // enabled again on respawn.
        game.Player.ActiveComponents = new Behaviour[] { player.AddComponent<PlayerAnimation>() };
        player.AddComponent<Animator>();
        player.AddComponent<InventoryBase>();
        // A child collider, so the player's GetComponentInChildren finds it; the death test checks
        // that it is switched off and back on.
        Child<Collider>("Body", player.transform);

        game.Plane = new GameObject("CargoPlane").AddComponent<CargoPlane>();
        new GameObject("FPSDisplay").AddComponent<FPSDisplay>();
        game.Crate = new GameObject("Crate").AddComponent<Crate>();
        // At x 3, a player at x 2.5 is 0.5 away and one at the origin is 3 away, the two distances
        // the crate test uses.
        game.Crate.transform.position = new Vector3(3, 0, 0);
        return game;
    }

    /// <summary>
    /// Creates a named GameObject under parent and returns the new T on it; its transform is a
    /// plain Transform, not a RectTransform.
    /// </summary>
    static T Child<T>(string name, Transform parent) where T : Component, new()
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent;
        return child.AddComponent<T>();
    }

    public void Run(float seconds, float fps = 50)
    {
        // Runs round(seconds × fps) frames of 1/fps each: Run(2.5f) is 125 frames of 0.02 s, while
        // Run(0.01f) gives 0.5, which Math.Round takes to the even 0, so no frame runs.
        for (int frame = (int)Math.Round(seconds * fps); frame > 0; frame--)
            Host.Frame(1 / fps);
    }

    /// <summary>
    /// Builds one line of the scene's state in invariant culture, so decimals always print with a
    /// dot.
    /// </summary>
    public string Show()
    {
        Vector3 at = Player.transform.position;
        Animator animator = Player.GetComponent<Animator>();
        AudioSource ambient = Audio.Sounds[0].source;
        // Once the HUD destroys its overlay, the Image compares equal to null even though the
        // field still holds it, and Show prints "gone".
        Image overlay = Hud.GetScreenOverlay();
        return Invariant($"t={Time.time:0.00} health={Player.currentHealth:0.0} hunger={Player.currentHunger:0.0} {(Player.IsDead ? "dead" : "alive")} at=({at.x:0.##} {at.y:0.##} {at.z:0.##}) ")
            + Invariant($"fov={Camera.main.fieldOfView} cursor={(Cursor.visible ? "shown" : "hidden")}/{Cursor.lockState} forward={animator.GetFloat("Forward"):0.00} strafe={animator.GetFloat("Strafe"):0.00} ")
            + Invariant($"bars={Hud.GetHealthBar().fillAmount:0.00}/{Hud.GetHungerBar().fillAmount:0.00} overlay={(overlay == null ? "gone" : overlay.color.a.ToString("0.00", CultureInfo.InvariantCulture))} ")
            + Invariant($"ambient={(ambient.isPlaying ? "playing" : "stopped")} volume={ambient.volume:0.00} pitch={ambient.pitch:0.00} loop={ambient.loop} plane.x={Plane.transform.position.x:0.0} ")
            + Invariant($"fps=\"{(GUI.labels.Count > 0 ? GUI.labels[0].text : "")}\" items={InventoryBase.Instance.Items.Count} slots=[{string.Join(",", Slots.Select(s => s.icon.enabled ? s.icon.sprite.name : "-"))}] crate.opened={Crate.Opened}");
    }

    // Carries out one command; answers what was mistyped, or null when it was done.
    public string Do(string line)
    {
        // Splits on spaces and tabs and drops the empty pieces, so "use   1" reads as two words.
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // A word that is not a number makes float.Parse throw FormatException, which the catch
        // below reports as mistyped.
        Func<int, float> number = i => float.Parse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture);
        // Slot numbers are 1-based and run from 1 to Slots.Length (5 here); any other number is
        // thrown as a FormatException, so it also counts as mistyped.
        Func<InventorySlot> slot = () =>
        {
            int n = int.Parse(words[1], CultureInfo.InvariantCulture);
            if (n < 1 || n > Slots.Length) throw new FormatException();
            return Slots[n - 1];
        };
        KeyCode key;
        try
        {
            // An empty word list becomes "", which no case matches, so it falls to default.
            switch (words.Length == 0 ? "" : words[0])
            {
                // "wait S" runs S seconds of frames at 50 fps; "wait S F" runs them at F fps
                // instead.
                case "wait" when words.Length == 2 || words.Length == 3:
                    Run(number(1), words.Length == 3 ? number(2) : 50);
                    break;
                case "axis" when words.Length == 3 && (words[1] == "Vertical" || words[1] == "Horizontal"):
                    Input.axes[words[1]] = number(2);
                    break;
                // Enum.TryParse also accepts a number, so "key 1" means K, while "None" or "0" is
                // refused.
                case "key" when words.Length == 2 && Enum.TryParse(words[1], out key) && key != KeyCode.None:
                    Input.Press(key);
                    // The key stays pressed for exactly this one frame, because Frame clears the
                    // pressed keys at its end.
                    Host.Frame(1 / 50f);
                    break;
                case "give" when words.Length == 2 || words.Length == 3:
                    // "give NAME" makes a plain item; a third word makes it consumable with that
                    // nourishment. The sprite takes the name so Show can list it.
                    Item item = new Item { name = words[1], icon = new Sprite { name = words[1] }, IsConsumable = words.Length == 3 };
                    item.Nourishment = item.IsConsumable ? number(2) : 0;
                    if (!InventoryBase.Instance.Add(item))
                        Console.WriteLine("the inventory is full");
                    break;
                case "use" when words.Length == 2:
                    slot().UseItem();
                    break;
                case "remove" when words.Length == 2:
                    InventorySlot remove = slot();
                    // Only a slot whose remove button is interactable is cleared, as a click on a
                    // disabled button would do nothing.
                    if (remove.RemoveButton.interactable)
                        remove.OnRemoveButton();
                    break;
                case "drag" when words.Length == 4:
                    InventorySlot dragged = slot();
                    Vector3 to = new Vector3(number(2), number(3), 0);
                    // Replays a whole drag inside this call with no frame between: begin, move the
                    // mouse to (X, Y), drag, end.
                    PointerEventData pointer = new PointerEventData();
                    ((IBeginDragHandler)dragged).OnBeginDrag(pointer);
                    Input.mousePosition = to;
                    ((IDragHandler)dragged).OnDrag(pointer);
                    dragged.OnEndDrag(pointer);
                    break;
                case "move" when words.Length == 4:
                    Player.transform.position = new Vector3(number(1), number(2), number(3));
                    break;
                case "interact" when words.Length == 1:
                    // Opened does not change during this call; the crate test sees it rise on a
                    // later frame, once the player is near.
                    Crate.OnInteract(Player);
                    break;
                case "play" when words.Length == 2:
                    Audio.PlaySound(words[1], false);
                    break;
                default:
                    return "mistyped: " + line;
            }
        }
        catch (FormatException)
        {
            return "mistyped: " + line;
        }
        // Null tells Main that the command ran, so it prints the new state instead.
        return null;
    }

    public static void Main()
    {
        Game game = Build();
        // One frame first, so Awake and Start have set up the scene before the first state line is
        // printed.
        Host.Frame(1 / 50f);
        Console.WriteLine(game.Show());
        // Reads commands until the end of input, skips blank lines and prints either the mistake
        // or the new state for each.
        for (string line; (line = Console.ReadLine()) != null;)
            if (line.Trim().Length > 0)
                Console.WriteLine(game.Do(line) ?? game.Show());
    }
}
