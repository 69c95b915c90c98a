/*
 * Builds a ladder between markers at heights 1 and 2, runs it on the static Host, and checks that
 * it stays low for 4.9 seconds, is at 2 within 1.9 more, stays there 4.8 seconds, and is back at 1
 * within 2; tests run one at a time because they share that Host.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CoreTests
{
	[Fact]
	public void LadderMoveVerticalRisesAfterItsWaitAndFallsBack()
	{
		Host.Reset();
		LadderMoveVertical ladder = null;
		Host.Build(() =>
		{
			var go = new GameObject("Ladder");
			go.transform.position = new Vector3(0, 1, 0);
			ladder = go.AddComponent<LadderMoveVertical>();
			ladder.maxPos = new GameObject("Max").transform;
			ladder.maxPos.position = new Vector3(0, 2, 0);
			ladder.minPos = new GameObject("Min").transform;
			ladder.minPos.position = new Vector3(0, 1, 0);
		});
		Host.Run(4.9f);
		Assert.Equal(1, ladder.transform.position.y, 3);
		Host.Run(1.9f);
		Assert.True(ladder.transform.position.y >= 2);
		Host.Run(4.8f);
		Assert.True(ladder.transform.position.y >= 2);
		Host.Run(2);
		Assert.True(ladder.transform.position.y <= 1);
	}
}
