/*
 * These tests play level 2's match-3 board through the engine. Board starts the level, waits until
 * 40 balls are out and can recolour and mark them from row strings. The tests then drag between
 * cells with down, move and up commands and look at the result through point raycasts on the ball
 * layer, the score, the game state, on-screen texts and the log. Cells snapshots a board and
 * Removed diffs it, so each test can name exactly which cells a move cleared.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BoardTests : GameTest
{
	// No match and no move: colour (column + row) % 6.
	static readonly string[] Calm = { "R G B Y P O R G ", "G B Y P O R G B ", "B Y P O R G B Y ", "Y P O R G B Y P ", "P O R G B Y P O " };
	/// <summary>
	/// A letter's index picks goBalls[index]'s sprite in Board; Calm's (column + row) % 6 rule uses
	/// the same order, so cell (2,1) is index 3, 'Y'.
	/// </summary>
	const string Colours = "RGBYPO";
	match3 board;

	/// <summary>
	/// Row 0 is the top. For example, column 0 maps to x -3.5 and column 7 to x 3.5; row 0 maps to
	/// y 0.5 and row 4 to y -3.5, so Cell(2,0) is (-1.5, 0.5).
	/// </summary>
	static Vector2 Cell(int column, int row) { return new Vector2(column - 3.5f, 0.5f - row); }
	/// <summary>
	/// With a zero direction the raycast is a point query limited to layerBall; it gives null when
	/// no ball collider holds the cell centre.
	/// </summary>
	GameObject At(int column, int row) { RaycastHit2D hit = Physics2D.Raycast(Cell(column, row), Vector2.zero, 0, board.layerBall); return hit ? hit.transform.gameObject : null; }
	/// <summary>
	/// The down, move and up commands hit cell centres, and the commands' outputs are joined into
	/// the returned string.
	/// </summary>
	static string Drag(int c1, int r1, int c2, int r2) { return Run($"down {Cell(c1, r1).x} {Cell(c1, r1).y}", $"move {Cell(c2, r2).x} {Cell(c2, r2).y}", "up"); }
	string Grid() { return Scenes.Grid(board.layerBall, Scenes.Ball); }
	int Balls() { return board.goZonaBalls.GetComponentsInChildren<Transform>().Count(t => t.tag == "Ball"); }
	/// <summary>
	/// A snapshot of the object in each of the 40 cells, keyed by (column, row).
	/// </summary>
	Dictionary<(int, int), GameObject> Cells() { return (from c in Enumerable.Range(0, 8) from r in Enumerable.Range(0, 5) select (c, r)).ToDictionary(p => p, p => At(p.c, p.r)); }
	/// <summary>
	/// A cell counts as removed when its snapshot object now tests false, meaning null or
	/// destroyed. The cells come back sorted by column, then by row.
	/// </summary>
	static (int, int)[] Removed(Dictionary<(int, int), GameObject> before) { return before.Where(p => !p.Value).Select(p => p.Key).OrderBy(p => p).ToArray(); }

	// Level 2 with bonuses and hints off; once all 40 balls are out, they get the given colours and
	// bonus marks (top row first, a letter and a mark a cell) by the cell each falls into.
	void Board(string[] rows = null, bool bonuses = false)
	{
		Start(level: 2);
		board = GameObject.Find("match3").GetComponent<match3>();
		// The hint delay is set this high so no hint fires during a test; the hint test lowers it
		// to make one fire.
		board.timeHelpCpuMatch3 = 1000;
		// With all four bonus chances at zero the fill gives only plain balls, so the marks come
		// only from the row strings.
		if (!bonuses) board.ElectricRandom = board.bombRandom = board.ThunderRandom = board.WatchRandom = 0;
		while (Balls() < 40) Engine.Step();
		if (rows == null) return;
		// Grouping by x gathers each column, and taking its balls highest first makes the top ball
		// row 0.
		foreach (var column in board.goZonaBalls.GetComponentsInChildren<Transform>().Where(t => t.tag == "Ball").GroupBy(t => t.position.x))
		{
			int row = 0;
			foreach (Transform ball in column.OrderByDescending(t => t.position.y))
			{
				// Each cell is two characters: x -1.5 gives column 2, so the text is Substring(4,
				// 2).
				string cell = rows[row++].Substring((int)(column.Key + 3.5f) * 2, 2);
				ball.GetComponent<SpriteRenderer>().sprite = board.goBalls[Colours.IndexOf(cell[0])].GetComponent<SpriteRenderer>().sprite;
				// The second character picks the bonus name; a space or any other letter gives a
				// plain "ball".
				ball.name = cell[1] == 'w' ? "Watch" : cell[1] == 'b' ? "Bomb" : cell[1] == 't' ? "Thunder" : cell[1] == 'e' ? "Electric" : "ball";
			}
		}
		// The 2 s wait lets the recoloured board settle, so a match laid out in the rows is
		// already removed and scored when Board returns.
		Run("wait 2");
	}

	/// <summary>
	/// Calm is cloned so that changing one row never alters the shared array used by later tests.
	/// </summary>
	static string[] With(int row, string cells) { string[] rows = (string[])Calm.Clone(); rows[row] = cells; return rows; }

	// Steps until the next removal pass has scored.
	void Pass() { int score = board.iAllScore; for (int i = 0; i < 120 && board.iAllScore == score; i++) Engine.Step(); }

	[Fact]
	public void RoundStartLaysFloorAfterIdleStart()
	{
		// The first step leaves the board in state 3 with an empty floor count; the second step
		// reaches state 0, shows 120 and lays all 40 floor tiles.
		Start(level: 2);
		board = GameObject.Find("match3").GetComponent<match3>();
		Engine.Step();
		Assert.Equal(3, board.StateGame);
		Assert.Equal("", Text("FloorNum"));
		Engine.Step();
		Assert.Equal(0, board.StateGame);
		Assert.Equal("120", Text("FloorNum"));
		Assert.Equal(40, board.goZonaFloor.transform.childCount);
		Assert.DoesNotContain(".", Scenes.Grid(board.layerFloor, t => t.GetComponent<SpriteRenderer>().sprite.name));
	}

	[Fact]
	public void FillSettlesFortyBallsWithBonuses()
	{
		Board(bonuses: true);
		Run("wait 6");
		Assert.DoesNotContain(".", Grid());
		Assert.Equal(40, Balls());
		var balls = board.goZonaBalls.GetComponentsInChildren<Transform>().Where(t => t.tag == "Ball").ToList();
		Assert.Contains(balls, b => b.name == "Bomb" && b.GetComponentsInChildren<Transform>().Any(m => m.name == "Bomb" && m != b));
		Assert.Contains(balls, b => b.name == "Electric");
	}

	[Fact]
	public void SettledRowOfThreeIsRemovedReplacedAndScored()
	{
		// Three Rs in columns 0 to 2 of the top row give 30 points and one match sound during
		// Board's wait, before any input.
		Board(With(0, "R R R Y P O R G "));
		Assert.Equal(30, board.iAllScore);
		Assert.Equal(1, Count("sound match"));
		Run("wait 2");
		Assert.Equal("30", Text("Score"));
		Assert.DoesNotContain(".", Grid());
	}

	[Fact]
	public void SwapThatMatchesRemovesTheRun()
	{
		// Swapping columns 2 and 3 puts R in column 2, so R R R makes a run in columns 0 to 2, and
		// the G marked as a bomb moves to column 3.
		Board(With(0, "R R GbR P O R G "));
		((GameObject)Object.Instantiate(board.goPrefabBomb, Vector3.zero, Quaternion.identity)).transform.parent = At(2, 0).transform;
		var before = Cells();
		Drag(2, 0, 3, 0);
		Pass();
		Assert.Equal(new[] { (0, 0), (1, 0), (2, 0) }, Removed(before));
		Assert.Equal(30, board.iAllScore);
		Run("wait 1");
		Assert.Equal("Bomb", At(3, 0).name);
		Assert.Equal(new[] { "bubble", "bomb(Clone)" }, At(3, 0).transform.Cast<Transform>().Select(t => t.name));
	}

	[Fact]
	public void SwapWithoutMatchGoesBack()
	{
		Board(Calm);
		string before = Grid();
		// Swapping R and G in the top row of Calm makes no run; two animation objects exist while
		// the swap plays, and the grid is back to its old state after 1 s.
		Drag(0, 0, 1, 0);
		Assert.Equal(2, board.goZonaAnimate.transform.childCount);
		Run("wait 1");
		Assert.Equal(before, Grid());
		Assert.Equal(0, board.goZonaAnimate.transform.childCount);
		Assert.True(At(0, 0).GetComponent<SpriteRenderer>().enabled && At(1, 0).GetComponent<SpriteRenderer>().enabled);
	}

	[Fact]
	public void DiagonalAndElectricSwapsAreRefused()
	{
		// The diagonal drag to (3,1) is refused, and so is the drag onto the electric R, even
		// though R R R would match; nothing animates and the score stays 0.
		Board(With(0, "R R G ReP O R G "));
		string before = Grid();
		Drag(2, 0, 3, 1);
		Drag(2, 0, 3, 0);
		Assert.Equal(0, board.goZonaAnimate.transform.childCount);
		Run("wait 1");
		Assert.Equal(before, Grid());
		Assert.Equal(0, board.iAllScore);
	}

	[Fact]
	public void WatchAddsMinutesUpToNine()
	{
		// Swapping columns 2 and 3 makes R R R with two watches in it; starting from 8 minutes,
		// the result is expected to be 9.
		Board(With(0, "RwRwG R P O R G "));
		board.iTimeMinute = 8;
		board.iTimeSec = 30;
		Drag(2, 0, 3, 0);
		Pass();
		Assert.Equal(9, board.iTimeMinute);
	}

	[Fact]
	public void ThunderClearsRowOnEvenCountAndColumnOnOdd()
	{
		// The thunder R moves to column 2 and completes the run; the whole top row, all 8 cells,
		// is expected to go.
		Board(With(0, "R R G RtP O R G "));
		var before = Cells();
		Drag(2, 0, 3, 0);
		Pass();
		Assert.Equal(Enumerable.Range(0, 8).Select(c => (c, 0)), Removed(before));
		Assert.Equal(1, Count("sound thunder"));

		// Here the thunder ball stays in column 0; all of column 0 goes, along with the rest of
		// the run at (1,0) and (2,0).
		Board(With(0, "RtR G R P O R G "));
		before = Cells();
		Drag(2, 0, 3, 0);
		Pass();
		Assert.Equal(new[] { (0, 0), (0, 1), (0, 2), (0, 3), (0, 4), (1, 0), (2, 0) }, Removed(before));
	}

	[Fact]
	public void BombClearsItsEightNeighbours()
	{
		// Row 1 reads B, Bb, G, B; the swap makes B B B in columns 0 to 2, and the bomb at (1,1)
		// clears the 3×3 block of columns 0–2 and rows 0–2.
		Board(With(1, "B BbG B O R G B "));
		var before = Cells();
		Drag(2, 1, 3, 1);
		Pass();
		Assert.Equal(from c in Enumerable.Range(0, 3) from r in Enumerable.Range(0, 3) select (c, r), Removed(before));
		Assert.Equal(1, Count("sound bomb"));
	}

	[Fact]
	public void FloorStepsDownAndLastHitWins()
	{
		// One three-ball match brings the floor count from 120 to 117, and the tiles it hit change
		// sprite from floor1 to floor2.
		Board(With(0, "R R G R P O R G "));
		Drag(2, 0, 3, 0);
		Pass();
		Assert.Equal("117", Text("FloorNum"));
		Run("wait 1.5");
		Assert.StartsWith("floor1 floor1 floor1 floor2", Scenes.Grid(board.layerFloor, t => t.GetComponent<SpriteRenderer>().sprite.name + " "));

		Board(With(0, "R R G R P O R G "));
		// The private FloorNum is set to 3 by reflection, so this one match takes it to 0; the
		// game then goes to state 1 and refills all 40 balls.
		typeof(match3).GetField("FloorNum", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(board, 3);
		Drag(2, 0, 3, 0);
		Pass();
		Assert.Equal(1, board.StateGame);
		Run("wait 3");
		Assert.Equal(40, Balls());
		Assert.DoesNotContain(".", Grid());
	}

	[Fact]
	public void TimerCountsDownWarnsAndEndsRound()
	{
		Board();
		Assert.StartsWith("00:5", Text("Time"));
		// Setting 11 seconds left makes the warning sound play within 1.5 s; then 1 second left
		// ends the round within 2.5 s, with state 2 and "00:00" shown.
		board.iTimeSec = 11;
		Run("wait 1.5");
		Assert.Equal(1, Count("sound warning"));
		board.iTimeSec = 1;
		Run("wait 2.5");
		Assert.Equal(2, board.StateGame);
		Assert.Equal("00:00", Text("Time"));
	}

	[Fact]
	public void HintMarksAMoveOrRefillsABoardWithout()
	{
		// Moving the R in column 3 into column 2 would make a run.
		Board(With(0, "R R G R P O R G "));
		board.timeHelpCpuMatch3 = 0.5f;
		Run("wait 0.3");
		var marks = Engine.scene.Where(g => g.name == "help(Clone)").Select(g => (g.transform.position.x, g.transform.position.y)).OrderBy(p => p);
		// The x values -3.5, -2.5 and -0.5 are columns 0, 1 and 3 of row 0: the two Rs and the R
		// that would move.
		Assert.Equal(new[] { (-3.5f, 0.5f), (-2.5f, 0.5f), (-0.5f, 0.5f) }, marks);

		// Calm has no move, so once the hint fires the whole board is replaced (40 removed cells);
		// the delay is then raised again so no second hint follows.
		Board(Calm);
		var before = Cells();
		board.timeHelpCpuMatch3 = 0.5f;
		Run("wait 0.6");
		board.timeHelpCpuMatch3 = 1000;
		Run("wait 8");
		Assert.Equal(40, Removed(before).Length);
		Assert.DoesNotContain(".", Grid());
	}
}
