using UnityEngine;
using System.Collections;

/// <summary>
/// The crash and boost sounds every motorcycle shares; each bike reads them in Start.
/// </summary>
public class MotorcycleManager : SingletonScript<MotorcycleManager>
{
	public AudioCrumb[] carHitCrumbs;
	public AudioCrumb[] constructionHitCrumbs;
	public AudioClip boostClip;
	public AudioClip boostEndClip;
}
