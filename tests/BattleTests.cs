// Win and lose rules of each battle and mini-game in the example's GamePage. A battle starts as
// BBStoryLinkAction starts it (startCombat sent to the tagged object); a spinner reports its
// wheel's value as it does when its spin ends (didPick).
using System.Linq;
using UnityEngine;
using Xunit;
using static World;

public class BattleTests
{
	static BBCharacter Hero(params object[] stats)
	{
		Page(1);
		BBCharacter c = BBGameController.instance.character;
		for (int i = 0; i < stats.Length; i += 2) c.pickupItemWithID((string)stats[i], (int)stats[i + 1]);
		c.refreshStats();
		return c;
	}

	static T Start<T>(string tag, string gameID, string enemy = "Rat") where T : Component
	{
		GameObject battle = GameObject.FindGameObjectWithTag(tag);
		battle.SendMessage("startCombat", new BBCombatLink(Hash("link", "Go", "gameID", gameID, "enemies", enemy)));
		EngineHost.Advance(0.5f);
		return battle.GetComponent<T>();
	}

	static void Pick(BBCloneRandomNumberAction spinner, params int[] values)
	{
		foreach (int v in values)
		{
			spinner.wheel.myValue = v;
			spinner.didPick();
		}
	}

	static BBCloneRandomNumberAction[] Spinners(Component battle) => battle.GetComponentsInChildren<BBCloneRandomNumberAction>(true);

	static string Outcome(string gameID) => string.Join(" ", new[] { "WIN", "LOSE", "1" }
		.Where(r => BBGameController.instance.character.carryingItem(gameID + r)));

	[Fact]
	public void FightAlternatesStrikesUntilOneSideFalls()
	{
		BBCharacter c = Hero("health", 12, "fighting", 3, "Axe", 1, "Wits", 1, "Grenade", 1);
		BBConfigManager.instance.addTempConfigEntries(Hash("caterpiller jesus combat", "YES"));
		BBCloneBattle fight = Start<BBCloneBattle>("combatController", "wolf", "Wolf");
		Assert.Equal("7", fight.playerSkillLabel.text);
		Pick(fight.playerRandom, 2);
		Pick(fight.enemyRandom, 1);
		// The hit (1 + 1) can be undone for one Wits, through the popup's first button.
		Assert.True(fight.caterpillerJesusButton.activeSelf);
		fight.avoidDamage();
		EngineHost.Advance(0.5f);
		Player.Tap(BBUIPopupPanel.sharedPopupPanel.buttons[0].gameObject);
		fight.useGrenade();
		Pick(fight.playerRandom, 0);
		Pick(fight.enemyRandom, 0);
		Assert.Equal("", Outcome("wolf"));
		// Wolf: 26 - 9 - 3 (grenade) - 7 - 8 falls below 0; the Axe sets fighting to 7.
		Pick(fight.playerRandom, 1);
		Assert.Equal("WIN", Outcome("wolf"));
		fight.closeDown();
		Assert.Equal("11 0 0 2", Q(c, "health", "Wits", "Grenade") + " " + c.inventoryItem("Axe").charges);

		fight = Start<BBCloneBattle>("combatController", "ogre", "Ogre");
		Pick(fight.playerRandom, 3);
		Pick(fight.enemyRandom, 3);
		Assert.Equal("LOSE", Outcome("ogre"));
	}

	[Fact]
	public void BattleOfWitsNeedsTheBestRollAboveTheEnemy()
	{
		Hero("Wits", 4);
		BBCloneBattleOfWits wits = Start<BBCloneBattleOfWits>("battleOfWits", "w1");
		// Rat defends 6: 2 + 4 ties, which is no win, and the third pick ends it.
		Pick(wits.random1, 2);
		Pick(wits.random2, 1);
		Assert.Equal("", Outcome("w1"));
		Pick(wits.random3, 0);
		Assert.Equal("LOSE", Outcome("w1"));

		BBConfigManager.instance.addTempConfigEntries(Hash("clone combat roll bonus", 1));
		wits = Start<BBCloneBattleOfWits>("battleOfWits", "w2");
		Pick(wits.random1, 2);
		Assert.Equal("WIN", Outcome("w2"));

		// Without a Wits item the player's skill is 0.
		Hero();
		Assert.Equal("0", Start<BBCloneBattleOfWits>("battleOfWits", "w3").playerSkillLabel.text);
	}

	[Fact]
	public void WitsAndCharismaMustBothBeatTheEnemy()
	{
		Hero("Wits", 4, "Charisma", 2);
		// Rat: wits 5, charisma 4.
		BBCloneBattleOfWitsAndCharisma both = Start<BBCloneBattleOfWitsAndCharisma>("battleOfWitsAndCharisma", "b1");
		BBCloneRandomNumberAction[] s = Spinners(both);
		Pick(s[0], 2);
		Assert.Equal("", Outcome("b1"));
		Pick(s[3], 3);
		Assert.Equal("WIN", Outcome("b1"));

		// A failed Charisma side loses only once Wits has had its three picks.
		both = Start<BBCloneBattleOfWitsAndCharisma>("battleOfWitsAndCharisma", "b2");
		Pick(s[3], 1);
		Pick(s[4], 0);
		Pick(s[5], 2);
		Pick(s[0], 2);
		Pick(s[1], 0);
		Assert.Equal("", Outcome("b2"));
		Pick(s[2], 0);
		Assert.Equal("LOSE", Outcome("b2"));

		// A failed Wits side loses on its third pick, though Charisma has won.
		both = Start<BBCloneBattleOfWitsAndCharisma>("battleOfWitsAndCharisma", "b3");
		Pick(s[0], 1);
		Pick(s[1], 0);
		Pick(s[3], 3);
		Assert.Equal("", Outcome("b3"));
		Pick(s[2], 1);
		Assert.Equal("LOSE", Outcome("b3"));

		// Without Wits and Charisma items both skills are 0.
		Hero();
		both = Start<BBCloneBattleOfWitsAndCharisma>("battleOfWitsAndCharisma", "b4");
		Assert.Equal("0 0", both.playerSkillLabel.text + " " + both.charismaPlayerSkillLabel.text);
	}

	[Fact]
	public void RandomNumberGamesKeepTheirRolls()
	{
		BBCharacter c = Hero("health", 10, "Wits", 4);
		BBCloneOneRandomNumber one = Start<BBCloneOneRandomNumber>("oneRandomNumber", "one");
		Pick(one.randomSpinner, 3);
		Assert.Equal("1", Outcome("one"));
		Assert.Equal("3 10", Q(c, "randomNumber", "health"));
		BBConfigManager.instance.addTempConfigEntries(Hash("special random number health loss", "YES"));
		one = Start<BBCloneOneRandomNumber>("oneRandomNumber", "one2");
		Pick(one.randomSpinner, 2);
		Assert.Equal("3 8", Q(c, "randomNumber", "health"));

		BBCloneTwoRandomNumbers two = Start<BBCloneTwoRandomNumbers>("twoRandomNumbers", "two");
		Pick(two.randomSpinner2, 1);
		Assert.Equal("", Outcome("two"));
		Pick(two.randomSpinner1, 3);
		Assert.Equal("1 3 1", Outcome("two") + " " + Q(c, "randomNumberA", "randomNumberB"));

		BBCloneShroomer shroomer = Start<BBCloneShroomer>("shroomer", "shroom");
		Pick(shroomer.randomSpinnerWits, 1);
		Assert.Equal("", Outcome("shroom"));
		Pick(shroomer.randomSpinnerFighting, 2);
		Assert.Equal("1 -3 +3", Outcome("shroom") + " " + shroomer.bonusWits.text + " " + shroomer.bonusFighting.text);
		Assert.Equal("1 1", Q(c, "ShroomingWitsMinus3", "ShroomingFightingPlus3"));

		// Spins change a copy of Wits until a 0 ends the game: +2, -2, +2. The mushrooms' -3 stays a
		// bonus: Wits shows 1 of its base 4, and the game moves the base by its +2.
		shroomer.closeDown();
		BBCloneWitsGame game = Start<BBCloneWitsGame>("witsGame", "wg");
		Pick(game.randomSpinner, 1, 3, 2);
		Assert.Equal("1 3", c.inventoryItemQuantity("Wits") + " " + game.witsValue.text);
		Pick(game.randomSpinner, 0);
		game.closeDown();
		Assert.Equal("3 6 1 2", Q(c, "Wits") + " " + c.inventoryItem("Wits").preBonusQuantity + " " + Q(c, "wg", "wgWITS"));
	}

	[Fact]
	public void SquareTestIsWonByHoldingTheWinningSquareWhenTimeRunsOut()
	{
		BBCharacter c = Hero();
		BBCloneSquareTest squares = Start<BBCloneSquareTest>("squareTest", "sq");
		squares.startTest();
		Input.SetMousePosition(Player.ScreenPoint(squares.winningSquare.gameObject));
		Input.SetMouseButton(0, true);
		EngineHost.Advance(30);
		Assert.Equal("", Outcome("sq"));
		EngineHost.Advance(2);
		Assert.Equal("WIN", Outcome("sq"));
		Assert.True(c.carryingItem("passedthesquarestest"));

		Input.SetMouseButton(0, false);
		squares = Start<BBCloneSquareTest>("squareTest", "sq2");
		squares.startTest();
		EngineHost.Advance(32);
		Assert.Equal("LOSE", Outcome("sq2"));
	}
}
