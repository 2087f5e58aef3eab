// The start: builds the arena's scene on the stand-in for Unity, then reads host actions from
// standard input, one a line, and prints one screen line after each.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;

CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
var scene = new ArenaScene();
string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    string argument = words.ElementAtOrDefault(1);
    switch (words[0])
    {
        case "wait":
            Host.Run(float.Parse(argument));
            break;
        case "press":
            Input.PressButton(argument);
            Host.Frame();
            break;
        case "axis":
            Input.SetAxis(argument, float.Parse(words[2]));
            break;
        case "mouse":
            Input.mousePosition = new Vector3(float.Parse(argument), float.Parse(words[2]), 0);
            break;
        case "mousedown":
        case "mouseup":
            Input.SetMouseButton(words[0] == "mousedown");
            break;
        case "click":
            if (!scene.Click(argument))
            {
                Console.WriteLine($"no visible button {argument}");
            }
            break;
        case "type":
            TMP_InputValidator validator = argument == "digits" ? new TMP_DigitValidator() : new TMP_PhoneNumberValidator();
            Console.WriteLine(ArenaScene.Type(validator, string.Join(" ", words.Skip(2))));
            break;
        case "show":
            foreach (GameObject o in UnityEngine.Object.FindObjectsOfType<GameObject>())
            {
                Console.WriteLine($"  {o.name} {o.tag} {ArenaScene.Place(o.transform)}");
            }
            break;
        case "seed":
            UnityEngine.Random.InitState(int.Parse(argument));
            break;
        default:
            Console.WriteLine($"unknown command: {words[0]}");
            continue;
    }
    Console.WriteLine(scene.Screen());
}
