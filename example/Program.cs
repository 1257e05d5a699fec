using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>The start: does the host's part (scenes, prefabs, assets), then runs the frame loop on the commands read from standard input.</summary>
public static partial class Program
{
    public static int Main()
    {
        Start();
        Host.Run(Console.In, Console.Out);
        return 0;
    }

    public static void Start()
    {
        Engine.Reset();
        Application.productName = "Belmera's Pizza Story";
        SceneManager.RegisterScene("Main", MainScene.Build);
        RegisterRestaurants();
        SceneManager.LoadSceneAsync("Main");
    }

    /// <summary>The restaurant scenes "Restaurant1" to "Restaurant4" (RestaurantScene.cs).</summary>
    static partial void RegisterRestaurants();
}
