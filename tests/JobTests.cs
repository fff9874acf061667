/*
 * Drives TargetManager through Program's 1/60 s frame stepping and checks round flow, scoring,
 * misses, shot effects and the game-over restart. The constructor calls Program.Load, so each test
 * starts from a newly built scene and manager. Find and Count look up targets by tag in
 * polesArray, and Shoot aims at a middle position rather than at the target itself.
 */
using System;
using UnityEngine;
using Xunit;

public class JobTests
{
	TargetManager manager;

	public JobTests()
	{
		Program.Load();
		manager = Program.manager;
	}

	int Find(string tag)
	{
		// Returns the first matching index in polesArray, or -1 when no target has the tag.
		return Array.FindIndex(manager.polesArray, target => target.tag == tag);
	}

	int Count(string tag)
	{
		return Array.FindAll(manager.polesArray, target => target.tag == tag).Length;
	}

	void Shoot(int place)
	{
		Program.Aim(manager.midPositionsArray[place].transform.position);
		Program.Fire();
	}

	void AssertDisplaysOver(int friendly)
	{
		for (int i = 0; i < 3; i++)
		{
			// Display i must be shown exactly when i is the shot friendly or a target still tagged
			// Enemy. Passing -1 checks enemies only.
			Assert.Equal(i == friendly || manager.polesArray[i].tag == "Enemy", manager.displaysArray[i].activeSelf);
		}
	}

	[Fact]
	public void TheLaserStopsAtAShownFaceElseAtTheWall()
	{
		// At 2.9 s no face is shown yet, so the laser is expected to end on the Wall. After 0.2 s
		// more it ends on target 0's face, the first child of its board.
		Program.Wait(2.9f);
		Program.Aim(manager.midPositionsArray[0].transform.position);
		Assert.Equal("Wall", manager.obj.name);
		Program.Wait(0.2f);
		Assert.Same(manager.polesArray[0].transform.GetChild(0).GetChild(0).gameObject, manager.obj);
		Vector3 point = manager.lr.GetPosition(1);
		Assert.Equal(manager.muzzle.transform.position, manager.lr.GetPosition(0));
		// The face box is 0.1 deep, so with the target standing at z = 0 its near side, where the
		// laser ends, is at z = -0.05.
		Assert.Equal(-0.05f, point.z, 3);
		Assert.Equal(0.01f, Vector3.Distance(point, manager.laserDot.transform.position), 3);
	}

	[Fact]
	public void ARoundSlidesInCountsDownShowsAndSlidesOut()
	{
		Program.Wait(0.1f);
		// The counter shows the seconds left; 0.1 s into round 1 it must lie between 1.5 and 2.5.
		float time = float.Parse(manager.counterText.text);
		Assert.Equal("R=1", manager.round.text);
		Assert.InRange(time, 1.5f, 2.5f);
		Assert.True(manager.targetShowLoop.isPlaying);
		Assert.False(manager.polesArray[0].transform.GetChild(0).gameObject.activeSelf);
		Program.Wait(3.5f);
		Assert.Equal(manager.midPositionsArray[2].transform.position, manager.polesArray[2].transform.position);
		Assert.True(manager.polesArray[2].transform.GetChild(0).gameObject.activeSelf);
		Assert.True(manager.targetTurn.isPlaying);
		Assert.True(float.Parse(manager.counterText.text) < time);
		GameObject first = manager.polesArray[0];
		// Waiting the counter's time plus 3 s must outlast the shown phase: faces are hidden,
		// displays are off and the background is blue again.
		Program.Wait(time + 3);
		Assert.False(first.transform.GetChild(0).gameObject.activeSelf);
		Assert.DoesNotContain(manager.displaysArray, display => display.activeSelf);
		Assert.Same(manager.BackgroundBlue, manager.Background.material);
		Program.Wait(3);
		Assert.Equal("R=2", manager.round.text);
		// After the next round begins, slot 0 holds a different object.
		Assert.NotSame(first, manager.polesArray[0]);
	}

	[Fact]
	public void ARoundIsNeverThreeOfAKindNorShorterThanFourFifthsOfASecond()
	{
		// Even with waitTimePenalty at 2, each round's counter must come out at the 0.8 floor.
		manager.waitTimePenalty = 2;
		for (int i = 0; i < 100; i++)
		{
			manager.allowInstTargets = true;
			manager.InstTargets();
			// Each of 100 fresh rounds must hold one or two enemies among the three slots.
			Assert.InRange(Count("Enemy"), 1, 2);
		}
		Assert.Equal("0.8", manager.counterText.text);
	}

	[Fact]
	public void AnEnemyShotScoresSpinsAndIsNoMissWhenTimeRunsOut()
	{
		Program.Wait(3.2f);
		int enemy = Find("Enemy");
		Transform board = manager.polesArray[enemy].transform.GetChild(0);
		Program.Aim(board.position);
		// The expected points are the remaining timer × 10, rounded, read just before firing. For
		// example, 1.26 s left gives 13, shown as 000013.
		int points = Mathf.RoundToInt(manager.timer * 10);
		Program.Fire();
		Assert.Equal(points.ToString("D6"), manager.score.text);
		Assert.Equal("EnemyHit", manager.polesArray[enemy].tag);
		Assert.True(manager.TargetRotate.isPlaying);
		Assert.Equal(0.1f, manager.waitTimePenalty);
		Program.Wait(1.3f);
		Assert.False(manager.TargetRotate.isPlaying);
		Assert.Equal(1, Math.Abs(board.rotation.y), 3);
		Program.Wait(2);
		// Only the enemies still tagged Enemy at time-out count as misses; the shot one is
		// EnemyHit.
		Assert.Equal(Count("Enemy"), manager.missCount);
	}

	[Fact]
	public void AFriendlyShotMissesItAndEachEnemyLeftAndStopsTheRound()
	{
		Program.Wait(3.2f);
		int friendly = Find("Friendly");
		Shoot(friendly);
		// One miss counts for the friendly, plus one for each enemy left.
		int misses = 1 + Count("Enemy");
		string counter = manager.counterText.text;
		Assert.Equal("Miss=" + misses, manager.miss.text);
		AssertDisplaysOver(friendly);
		Assert.True(manager.Miss.isPlaying);
		Assert.Same(manager.ceilingRedMat, manager.ceilingRend.material);
		Assert.Same(manager.BackgroundRed, manager.Background.material);
		// The penalty is -0.1 per miss, so three misses give -0.3.
		Assert.Equal(-0.1f * misses, manager.waitTimePenalty, 3);
		// A second shot after the round has stopped must change neither the misses nor the
		// counter.
		Shoot(friendly);
		Assert.Equal(misses, manager.missCount);
		Assert.Equal(counter, manager.counterText.text);
	}

	[Fact]
	public void EachEnemyLeftWhenTimeRunsOutIsAMiss()
	{
		// By 5.6 s the first round has timed out with no shot fired.
		Program.Wait(5.6f);
		int misses = Count("Enemy");
		Assert.Equal(misses, manager.missCount);
		AssertDisplaysOver(-1);
		Assert.True(manager.Miss.isPlaying);
		Assert.Same(manager.UpperBarRed, manager.UpperBar.material);
		int enemy = Find("Enemy");
		Shoot(enemy);
		Assert.Equal(misses, manager.missCount);
		Assert.Equal("Enemy", manager.polesArray[enemy].tag);
	}

	[Fact]
	public void EveryShotFlashesAndSoundsButOneAtTheWallCountsNothing()
	{
		Program.Wait(3.2f);
		Program.Aim(new Vector3(5, 0, 0));
		Program.Fire();
		Assert.Equal("Wall", manager.obj.name);
		// The camera culls everything during the flash and goes back to -1 within 0.1 s.
		Assert.Equal(0, manager.cam.cullingMask);
		Assert.True(manager.anim.GetBool("TriggerPressed"));
		Assert.True(manager.Shot.isPlaying);
		Assert.Equal("Miss=0 000000", manager.miss.text + " " + manager.score.text);
		Program.Wait(0.1f);
		Assert.Equal(-1, manager.cam.cullingMask);
		Assert.False(manager.anim.GetBool("TriggerPressed"));
	}

	[Fact]
	public void TenMissesCountDownToAFreshScene()
	{
		// Steps one frame at a time to stop on the frame where the tenth miss lands.
		while (manager.missCount < 10)
		{
			Program.Wait(1 / 60f);
		}
		string round = manager.round.text;
		Program.Wait(1 / 60f);
		Assert.True(manager.gameOver.activeSelf);
		Assert.Equal("restart in 10 sec", manager.gemeOverText.text);
		// During the countdown the round text stays the same.
		Program.Wait(9.9f);
		Assert.Equal("restart in 0 sec", manager.gemeOverText.text);
		Assert.Equal(round, manager.round.text);
		Program.Wait(0.2f);
		// After the countdown, Build runs again and Program.manager becomes a new manager at R=1
		// with no misses.
		Assert.NotSame(manager, Program.manager);
		Assert.Equal("R=1", Program.manager.round.text);
		Assert.Equal("Miss=0", Program.manager.miss.text);
	}
}
