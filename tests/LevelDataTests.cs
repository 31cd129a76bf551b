/*
 * Solves every level LevelSerialization lists, all in one host run. Each level is loaded straight
 * onto GameBoard without the menus and checked unfinished. Its moves from Solutions are then fed
 * through HostRunner's Drag and Tap helpers, and the level is checked finished. A listed title
 * with no entry in Solutions fails on the dictionary lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelDataTests
{
	// Each level's solution: "a>b" drags the tile of cell a onto cell b, "c*n" taps cell c n times.
	static readonly Dictionary<string, string> Solutions = new Dictionary<string, string>
	{
		{ "1-1", "1*1 6*2" }, { "1-2", "0*2 4*1 5*1" }, { "1-3", "0*1 2*1 3*3" }, { "1-4", "2>6 0>5" },
		{ "1-5", "3*2 4*2 5*2" }, { "1-6", "1>5 4>6" }, { "1-7", "0>6 2*2 3*2 4*2" }, { "1-8", "1>2 4*3 5*5" },
		{ "1-9", "0*4 3*4 4*5 6*3" }, { "1-10", "0*1 1*2 5*1" }, { "1-11", "1>0 1*4 2*1 4*5" },
		{ "1-12", "6>3 13>4 2*3 5*4 6*5 9*5" }, { "2-1", "1*3 2*4 5*5 6*5" }, { "2-2", "1>5 6>3" },
		{ "2-3", "2>6 0>3 0*3 1*5 6*1" }, { "2-4", "1*3 3*5 4*1 6*3" }, { "2-5", "0*1 1*5 3*3 4*2 5*1" },
		{ "2-6", "4>5 1>6 2>0" }, { "2-7", "4>2 6>0 0*3 1*5 2*2 5*3" }, { "2-8", "5>4 3>6 0*1 4*4 5*2 6*4" },
		{ "2-9", "6>4 18>17 2*2 3*3 6*4 9*5" }, { "2-10", "2>16 0>18 1*2 3*2 5*3 7*2 8*3 9*1 10*1" },
		{ "2-11", "4>5 6>0 2*4 3*3" }, { "10-1", "6>4 2>5 0*4 5*2 6*2" }, { "10-2", "0*2 2*2 4*2" },
	};

	[Fact]
	public void EveryLevelFileIsSolvedByItsSolution()
	{
		using (var run = new HostRunner { SeedPrefs = () => PlayerPrefs.SetInt("policy_popup_shown_", 1) }.Begin("wait 1"))
		{
			// The game view is switched on by hand because the menus that would show it are
			// skipped.
			GameView.inst.gameObject.SetActive(true);
			foreach (var level in LevelSerialization.inst.AllLevelsList)
			{
				GameView.inst.currentLevel = level;
				GameView.inst.currentLevelInfo = LevelSerialization.inst.LoadFromFile(level.fileName);
				GameBoard.inst.InitBoard(GameView.inst.currentLevelInfo);
				Assert.False(GameBoard.inst.CheckForFinish(), level.title + " starts finished");
				foreach (var move in Solutions[level.title].Split(' '))
				{
					// The split works on either sign, so "2>6" gives 2 and 6 and "3*3" gives 3 and
					// 3.
					var n = move.Split('>', '*');
					if (move.Contains(">"))
					{
						run.Do(HostRunner.Drag(int.Parse(n[0]), int.Parse(n[1])));
					}
					else
					{
						run.Do(HostRunner.Tap(int.Parse(n[0]), int.Parse(n[1])));
					}
				}
				Assert.True(GameBoard.inst.CheckForFinish(), level.title + " not finished by its solution");
				// This lets the finish flow settle before the next level is loaded onto the same
				// board.
				run.Do("wait 2");
			}
			// Errors logged by any level fail the test only after every level has run.
			Assert.DoesNotContain("[exception]", run.Output);
			Assert.DoesNotContain("[error]", run.Output);
		}
	}
}
