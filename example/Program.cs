using System;
using UnityEngine;

// Plays what Unity would: the stage select, a click on stage 1, stage 1 cleared with its star, and
// the stage select again. PlayerPrefs are kept in PlayerPrefs.txt here unless PLAYERPREFS_FILE
// points elsewhere.
Host.NewScene("scMain");
PrintStages(Scenes.MainMenu());

Console.WriteLine("click stage 1");
var first = Host.frame;
UnityEngine.Object.FindObjectOfType<StageCard>().SendMessage("OnClick");
while (Application.loadedLevelName == "scMain") Host.Step();
Console.WriteLine($"loaded {Application.loadedLevelName} after {Host.frame - first} frames");

Scenes.Level(1);
var star = Scenes.Make("Star").AddComponent<Star>();
var player = PlayerController.instance;
Host.Step(1 / 60f, 90);
Console.WriteLine($"player at {player.transform.position}");
Host.SetAxis("Horizontal", 1);
Host.Step(1 / 60f, 60);
Host.SetAxis("Horizontal", 0);
Console.WriteLine($"after holding Horizontal at 1 for 60 frames: player at {player.transform.position}");

star.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
Console.WriteLine($"star found: {UnityEngine.Object.FindObjectOfType<EndPoint>().findStarCount}");
UnityEngine.Object.FindObjectOfType<EndPoint>().SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
first = Host.frame;
while (Application.loadedLevelName == "scLevel1") Host.Step();
Console.WriteLine($"loaded {Application.loadedLevelName} after {Host.frame - first} frames");

PrintStages(Scenes.MainMenu());

static void PrintStages(StageCard[] cards)
{
  Host.Step();
  foreach (var card in cards) Console.WriteLine($"stage {card.stageNumber}: {Scenes.Shown(card)}");
}
