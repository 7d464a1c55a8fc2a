/*
 * Checks that the game's data classes read the JSON shapes of master data and server replies,
 * through MiniJSON's decoder and the Hashtable getters. One helper loads the skill and avatar
 * lists, and both the master list test and the player data test load them again. Several tests
 * write into singletons (the master lists, GameData's player), so the class joins the Engine
 * collection.
 */
using System.Collections;
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
	// The master lists, the player and GameServer are statics and engine objects: one test at a time.
	[Collection("Engine")]
	public class DataTests
	{
		/// <summary>
		/// Decodes a JSON array literal into the ArrayList of row Hashtables that InitFromJson
		/// takes; any other JSON fails the cast.
		/// </summary>
		static ArrayList Rows(string json) => (ArrayList)MiniJSON.jsonDecode(json);

		/// <summary>
		/// Skills are loaded before avatars so that the avatar rows can find their skill ids when
		/// they initialize. paladin names one skill that exists, one that does not (gone) and a
		/// leader skill. The bare generic-blue row is the fallback the player data test expects.
		/// </summary>
		static void LoadAvatarsAndSkills()
		{
			MasterList<SkillMasterList, SkillEntry>.Instance.InitFromJson(Rows(
				"[{\"Id\":\"slash\",\"ScriptId\":\"basic\",\"MaxLevel\":1},{\"Id\":\"rally\",\"SkillType\":2}]"));
			MasterList<AvatarMasterList, AvatarEntry>.Instance.InitFromJson(Rows(
				"[{\"Id\":\"paladin\",\"FactionType\":\"light\",\"Skill1Id\":\"slash\",\"Skill2Id\":\"gone\",\"LeaderSkillId\":\"rally\",\"Health\":120,\"Enabled\":true}," +
				"{\"Id\":\"generic-blue\"}]"));
		}

		[Fact]
		public void MasterListRowsAreReadByTheirEntriesAndLinkedInOnInit()
		{
			LoadAvatarsAndSkills();
			AvatarEntry paladin = MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById("paladin");
			SkillEntry slash = MasterList<SkillMasterList, SkillEntry>.Instance.GetEntryById("slash");

			Assert.Equal(120, paladin.Health);
			Assert.True(paladin.Enabled);
			// The unknown skill is left out; the leader skill comes last in AllSkills.
			Assert.Equal(new[] { slash }, paladin.ActiveSkills);
			Assert.Equal("rally", paladin.LeaderSkill.Id);
			Assert.Equal(new[] { "slash", "rally" }, paladin.AllSkills.ConvertAll(x => x.Id));
			Assert.Null(MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById("nobody"));
			// The concrete list's own Instance reaches the same entries as the generic accessor,
			// exactly the two rows just loaded.
			Assert.Equal(2, AvatarMasterList.Instance.Entries.Count);
		}

		[Fact]
		public void PlayerDataReadsHeroesRunesAndInventory()
		{
			LoadAvatarsAndSkills();
			// One hero is a known paladin with a rune in slot 1 and a skill level, and the other
			// names an avatar the list lacks.
			string json = "{\"playerId\":\"p1\",\"gold\":1500,\"level\":3,\"finishedTutorialIds\":[\"TutorialStart\"]," +
				"\"inventory\":{\"Resources\":[{\"Id\":\"shard\",\"Amount\":4}],\"Scrolls\":[{\"Id\":\"common\",\"Amount\":2}]}," +
				"\"squadData\":{\"name\":\"Crew\",\"heroes\":[" +
				"{\"id\":1,\"avatarId\":\"paladin\",\"level\":7,\"quality\":2,\"equippedRunes\":[{\"slot\":1,\"runeId\":9}],\"skillLevels\":[{\"skillId\":\"slash\",\"level\":1}]}," +
				"{\"id\":2,\"avatarId\":\"removed\",\"level\":1}]," +
				"\"runes\":[{\"Id\":9,\"Slot\":1,\"RuneSet\":\"fury\",\"Level\":3,\"RuneStats\":[{\"Type\":0,\"EntryId\":\"atk\",\"BasePercentageValue\":100}]}]}}";

			PlayerData player = PlayerData.FromJson(MiniJSON.jsonDecode(json));

			Assert.Equal(1500, player.Gold);
			Assert.True(player.IsTutorialFinished("TutorialStart"));
			Assert.Equal(4, player.Inventory.GetResourcesAmount("shard"));
			Assert.Equal(2, player.Inventory.GetScrollsAmount("common"));
			// The squad takes its PlayerId from the top-level playerId, and each hero links back
			// to the squad object itself.
			Assert.Equal("p1", player.SquadData.PlayerId);
			HeroData hero = player.SquadData.Heroes[0];
			Assert.Equal(7, hero.Level);
			Assert.Equal(HeroQuality.Quality3, hero.Quality);
			Assert.Same(player.SquadData, hero.Squad);
			// The slot holds only a rune id, 9, which is looked up in the squad's runes list to
			// reach the rune's set and level.
			RuneData rune = player.SquadData.GetRuneById(hero.GetEquippedRuneAtSlot(1).runeId);
			Assert.Equal("fury", rune.runeSet);
			Assert.Equal(3, rune.level);
			// A hero whose avatar is not in the list falls back to the generic avatar.
			Assert.Equal("generic-blue", player.SquadData.Heroes[1].AvatarId);
		}

		/// <summary>
		/// Encoding the heroes built from the text must give back the same text, and an empty text
		/// must give back an empty one.
		/// </summary>
		[Theory]
		[InlineData("paladin_0:1;paladin_1:1;warlock_2:12")]
		[InlineData("")]
		public void KeyValueCollectionTextGoesBothWays(string text)
		{
			HeroData[] heroes = HeroData.BuildHeroesTemplate(KeyValueCollection.FromString(text));
			Assert.Equal(text, HeroData.EncodeHeroesToKeyValueCollection(heroes).ToString());
		}

		[Fact]
		public void KeyValueCollectionKeepsRepeatedKeysAndReadsJsonObjects()
		{
			// Spaces around keys and values are trimmed, and a repeated key keeps both of its
			// pairs in order. The part with no colon, bad, is dropped.
			KeyValueCollection kv = KeyValueCollection.FromString("paladin:0;paladin:2; warlock : 1 ;bad");
			Assert.Equal(new[] { "paladin", "paladin", "warlock" }, kv.Values.ConvertAll(x => x.Key));
			Assert.Equal(new[] { 0, 2, 1 }, kv.Values.ConvertAll(x => x.Value));
			Assert.Equal(5, KeyValueCollection.FromString("{\"a\":5}").Values[0].Value);
		}

		[Fact]
		public void BatchRequestAndReplyGoThroughMiniJson()
		{
			GameServerCommand command = new GameServerCommand("shop_buy") { Id = 7 };
			command.Parameters.Add("shopId", "gold_pack");
			command.Parameters.Add("amount", 2);
			command.Parameters.Add("useGems", true);
			command.Parameters.Add("serverTime", 1700000000L);
			GameServerBatchCommands batch = new GameServerBatchCommands { cookie = "c", playerId = "p1", commands = new[] { command } };

			// The batch goes through encode and then decode, so the assertions see the types
			// MiniJSON gives back rather than those put in.
			Hashtable sent = (Hashtable)MiniJSON.jsonDecode(MiniJSON.jsonEncode(batch.ToJson()));
			Hashtable sentCommand = (Hashtable)((ArrayList)sent["commands"])[0];
			Hashtable parameters = sentCommand.GetJson("parameters", null);
			Assert.Equal("c", sent.GetString("cookie", null));
			Assert.Equal(7, sentCommand.GetInt32("id"));
			Assert.Equal("shop_buy", sentCommand.GetString("name", null));
			Assert.Equal("gold_pack", parameters.GetString("shopId", null));
			// The int 2 comes back as the double 2.0; the typed getters convert it, as GetInt64
			// does for the long.
			Assert.Equal(2.0, parameters["amount"]);
			Assert.True(parameters.GetBool("useGems"));
			Assert.Equal(1700000000L, parameters.GetInt64("serverTime", 0));

			// A status of 1 in the response is read as Error, and prize is a JSON string inside
			// the parameters that is decoded a second time below.
			string reply = "{\"status\":0,\"time\":1700000001,\"cpuTime\":3,\"responses\":[{\"id\":7,\"status\":1," +
				"\"parameters\":{\"error_description\":\"no gold\",\"prize\":\"{\\\"PrizeType\\\":1,\\\"PrizeAmount\\\":50}\"}}]}";
			GameServerBatchCommandsResponse response = GameServerBatchCommandsResponse.FromJson(MiniJSON.jsonDecode(reply));
			Assert.Equal(1700000001, response.time);
			Assert.Equal(7, response.responses[0].Id);
			Assert.Equal(GameServerCommandResponseStatus.Error, response.responses[0].Status);
			Hashtable prize = (Hashtable)MiniJSON.jsonDecode((string)response.responses[0].Parameters["prize"]);
			Assert.Equal(50, prize.GetInt32("PrizeAmount"));

			// A reply cut short is no reply.
			Assert.Null(MiniJSON.jsonDecode(reply.Substring(0, reply.Length - 1)));
			Assert.Null(GameServerBatchCommandsResponse.FromJson(MiniJSON.jsonDecode("{\"status\":0}")));
		}

		[Fact]
		public void MiniJsonGettersTakeAnyNumberFormAndDefaults()
		{
			Hashtable ht = (Hashtable)MiniJSON.jsonDecode("{\"d\":3.0,\"s\":\"12\",\"n\":null,\"list\":[1,2],\"csv\":\"4,5\",\"b\":1}");
			ht["i"] = 5;
			ht["l"] = 6L;
			// GetInt32 takes a double, a numeric string, an int or a long. A null value and a
			// missing key both give the default, here -1.
			Assert.Equal(new[] { 3, 12, 5, 6, -1, -1 }, new[] { ht.GetInt32("d"), ht.GetInt32("s"), ht.GetInt32("i"), ht.GetInt32("l"), ht.GetInt32("n", -1), ht.GetInt32("missing", -1) });
			Assert.Equal("x", ht.GetString("n", "x"));
			Assert.True(ht.GetBool("b"));
			Assert.Equal(new List<int> { 1, 2 }, ht.GetListInt32("list", null));
			Assert.Equal(new List<int> { 4, 5 }, ht.GetListInt32("csv", null));
			Assert.Null(ht.GetJson("missing", null));
		}

		[Fact]
		public void MissionProgressesFromItsStartAndIsClaimedOnce()
		{
			// Missions read their counter from GameData's player, so the player is set first:
			// level 5, with ws at 4.
			GameData.Instance.PlayerData = PlayerData.FromJson(MiniJSON.jsonDecode("{\"level\":5,\"stats\":{\"ws\":4}}"));
			MissionMasterList missions = MissionMasterList.Instance;
			missions.InitFromJson(Rows(
				"[{\"Id\":\"win2\",\"MissionType\":0,\"RequirementType\":401,\"RequirementAmount\":2}," +
				"{\"Id\":\"win10\",\"MissionType\":1,\"RequirementType\":401,\"RequirementAmount\":10,\"UnlockMissionId\":\"win2\"}," +
				"{\"Id\":\"late\",\"MissionType\":0,\"RequirementType\":401,\"RequirementAmount\":1,\"UnlockLevel\":9}]"));
			MissionEntry win2 = missions.GetEntryById("win2");
			MissionEntry win10 = missions.GetEntryById("win10");

			// win10 waits on win2, and late needs level 9 against the player's 5, so only win2 is
			// open.
			Assert.Equal(new[] { win2 }, missions.GetUnlockedMissions());
			win2.Start();
			Assert.Equal(4, win2.StartingValue);
			Assert.True(win2.InProgress);
			Assert.False(win2.CanBeClaimed);

			GameData.Instance.PlayerData.Stats.ws += 3;
			// ws goes from 4 to 7, a gain of 3, yet progress is expected as 2, held at the
			// RequirementAmount.
			Assert.Equal(2, win2.RequirementProgress);
			Assert.True(win2.CanBeClaimed);

			new CmdClaimMission(win2, 0);
			Assert.True(win2.IsClaimed);
			Assert.False(win2.InProgress);
			Assert.False(win2.CanBeClaimed);
			// Claiming unlocks the next mission, which counts the whole counter.
			Assert.Equal(new[] { win10 }, missions.GetUnlockedMissions());
			win10.Start();
			// win10 shows the whole counter, 7, against its amount of 10, even though it was
			// started after the gain.
			Assert.Equal(7, win10.RequirementProgress);
		}
	}
}
