/*
 * Runs scripted waits and a tap through a fresh session and checks that the Intro level gives way
 * to Title by itself within nine seconds, or at once when tapped.
 */
using UnityEngine;
using Xunit;

public class IntroTests
{
	[Fact]
	public void IntroShowsItsBubbleThenLoadsTitleByItself()
	{
		Session.Start();
		Session.Run("wait 1");
		Assert.Equal("Intro", Engine.LoadedLevelName);
		Session.Run("wait 8");
		Assert.Equal("Title", Engine.LoadedLevelName);
	}

	[Fact]
	public void TapSkipsToTitleAtOnce()
	{
		Session.Start();
		Session.Run("wait 2", "tapat 512 384", "wait 0.2");
		Assert.Equal("Title", Engine.LoadedLevelName);
	}
}
