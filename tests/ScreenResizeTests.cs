/*
 * Checks that ScreenResizeManager calls each registered listener once for each change of screen
 * size and stops calling a removed one. The tests share the static Screen size, PlayerLoop and
 * Console output, so test parallelization is turned off for the assembly.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScreenResizeTests
{
	class Listener : MonoBehaviour, IScreenResizeListener
	{
		public int m_calls;
		public void ScreenDidResize() { m_calls++; }
	}

	[Fact]
	public void AResizeReachesEveryRegisteredListenerOnceAndARemovedOneNoMore()
	{
		PlayerLoop.Reset(750, 1334, 326f);
		ScreenResizeManager manager = new GameObject("Resize").AddComponent<ScreenResizeManager>();
		Listener first = new GameObject("First").AddComponent<Listener>();
		Listener second = new GameObject("Second").AddComponent<Listener>();
		manager.RegisterObjectForResizeAlert(first);
		manager.RegisterObjectForResizeAlert(second);

		PlayerLoop.RunFrame(0.016f);
		Assert.Equal(0, first.m_calls);

		// The new size is run for two frames, yet each listener is called only once.
		Screen.width = 1334;
		Screen.height = 750;
		PlayerLoop.RunFrame(0.016f);
		PlayerLoop.RunFrame(0.016f);
		Assert.Equal(1, first.m_calls);
		Assert.Equal(1, second.m_calls);

		manager.RemoveObjectForResizeAlert(second);
		Screen.width = 750;
		PlayerLoop.RunFrame(0.016f);
		Assert.Equal(2, first.m_calls);
		Assert.Equal(1, second.m_calls);
	}
}
