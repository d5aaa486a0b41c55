/*
 * Builds the scene, then reads commands from standard input, one per line, until the input ends.
 * Move and mask change state directly; attack and ult press a key and run one frame so the press
 * is seen; wait runs frames for the given seconds; status prints the player, each live enemy, the
 * boss bar and the win overlay. Any other or malformed line prints the usage text.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.InputSystem;

// The start: loads the scene, then plays it from typed commands, one a line.
const string usage = "commands: move X Y | mask none|assassin|hunter | attack | ult | wait SECONDS | status";
var scene = GameScene.Build();
Console.WriteLine(usage);

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    float x = 0f, y = 0f;
    switch (words[0])
    {
        // The when guards send a wrong word count or a bad number to the default case, which
        // prints the usage text.
        case "move" when words.Length == 3 && Number(words[1], out x) && Number(words[2], out y):
            scene.player.transform.position = new Vector3(x, y, 0f);
            break;
        // Numeric text such as "7" also parses, so IsDefined keeps out values that are not named
        // masks. Case is ignored.
        case "mask" when words.Length == 2 && Enum.TryParse(words[1], true, out PlayerMaskType mask) && Enum.IsDefined(mask):
            scene.masks.currentMask = mask;
            break;
        case "attack" when words.Length == 1:
            // Press marks the key down for the next frame, which is this single frame.
            Keyboard.current.spaceKey.Press();
            World.Run(World.FrameLength);
            break;
        case "ult" when words.Length == 1:
            Keyboard.current.qKey.Press();
            World.Run(World.FrameLength);
            break;
        // Seconds are rounded to whole 0.02 s frames: 1 runs 50 frames, and 0.001 runs none.
        case "wait" when words.Length == 2 && Number(words[1], out x) && x >= 0f:
            World.Run(x);
            break;
        case "status" when words.Length == 1:
            Status();
            break;
        default:
            Console.WriteLine(usage);
            break;
    }
}

bool Number(string text, out float value) =>
    float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) && float.IsFinite(value);

void Status()
{
    var p = scene.playerHealth;
    Console.WriteLine($"player: hp {p.hp:0}/{p.maxHp:0} at {(Vector2)scene.player.transform.position}, mask {scene.masks.currentMask}{(scene.playerStun.IsStunned ? ", stunned" : "")}");
    foreach (var e in UnityEngine.Object.FindObjectsByType<EnemyAIController>(FindObjectsSortMode.None))
        Enemy(e, e.currentState.ToString());
    foreach (var e in UnityEngine.Object.FindObjectsByType<HunterEnemyAI>(FindObjectsSortMode.None))
        Enemy(e, e.currentState.ToString());
    var bar = scene.bossBar;
    Console.WriteLine(bar.bar.activeSelf ? $"boss bar: {bar.nameLabel.text}, {bar.fill.fillAmount:P0}" : "boss bar: hidden");
    Console.WriteLine($"win overlay: {(scene.winOverlay.activeSelf ? "shown" : "hidden")}");
}

void Enemy(Component enemy, string state)
{
    var h = enemy.GetComponent<Health>();
    Console.WriteLine($"{enemy.gameObject.name}: hp {h.hp:0}/{h.maxHp:0}, {state} at {(Vector2)enemy.transform.position}");
}
