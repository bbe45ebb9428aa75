using System;
using UnityEngine;
using B = Build;

/// <summary>
/// The Intro level: its camera, the rider swinging across the screen (IntroManager moves it), the
/// speech bubble and the manager that fades in, shows the bubble and loads Title (or loads it at
/// once on a tap).
/// </summary>
public static class IntroLevel
{
	public static void Build()
	{
		Camera main = B.Cam("Main Camera", null, new Vector3(0, 1, -10), "MainCamera", ~(1 << B.UILayer), 0);
		main.gameObject.AddComponent<AudioListener>();
		B.UICamera();

		GameObject motorcycle = B.Obj("Intro Motorcycle", null, new Vector3(5, 1, 0));
		B.Rend(motorcycle);

		// The bubble pops in over the rider; its text stands for the bubble's picture.
		GameObject bubble = B.Obj("Intro Bubble", null, new Vector3(1.5f, 1.5f, 0));
		bubble.layer = B.UILayer;
		B.Rend(bubble);
		bubble.AddComponent<IntroBubbleUI>();
		B.Text("Intro Bubble Text", bubble.transform, "Let's ride!", new Vector3(0, 0, -0.05f));

		IntroManager manager = B.Obj<IntroManager>("Intro Manager");
		manager.motorcycleTransform = motorcycle.transform;
		manager.introCrumb = B.Crumb("Intro", 3);
	}
}
