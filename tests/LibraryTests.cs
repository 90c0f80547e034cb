// U1–U2: the alchemy classes and the data readers, which nothing in the game calls yet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LibraryTests : GameTest
{
	/// <summary>
	/// Adds an "elixir" recipe needing water "2" and herb "1" (null third argument) to the shared
	/// cookbook. It returns the entry the cookbook gives back for that id, so both potions in a
	/// test are built from the same looked-up recipe.
	/// </summary>
	static Recipe Elixir()
	{
		Alchemy.Cookbook.AddRecipe(new Recipe("elixir", new ArrayList { new BaseIngredient("water", "2"), new BaseIngredient("herb", "1") }, null));
		return Alchemy.Cookbook.GetRecipeById("elixir");
	}

	[Fact]
	public void U1_Alchemy_PotionsTakeIngredientsAndLeaveProductionWhenComplete()
	{
		Potion potion = new Potion(Elixir());
		Potion other = new Potion(Elixir());
		Alchemy.AddPotion(potion);
		Alchemy.AddPotion(other);

		// After this call, potion has herb 1 of 1 but water only 1 of 2. It is not complete, so
		// both potions stay in production in the order they were added.
		Alchemy.AddIngredients(potion.Id, new ArrayList { new BaseIngredient("water", "1"), new BaseIngredient("herb", "1") });
		Assert.Equal(new[] { potion, other }, Alchemy.ProductionList.Cast<Potion>());
		// Each potion in production gets one water. Potion reaches water 2 of 2, completes and
		// leaves the list; other still has no herb and stays.
		Alchemy.AddIngredientToAll(new BaseIngredient("water", "1"));

		Assert.True(potion.GetComplete());
		Assert.False(other.GetComplete());
		Assert.Equal(new[] { other }, Alchemy.ProductionList.Cast<Potion>());
	}

	[Fact]
	public void Potion_RefusesOtherIngredientsNeedsItsQuantityAndLeavesWhenDestroyed()
	{
		// A quantity of 2 doubles the recipe to water 4 and herb 2. AddIngredient returns true
		// only on the call that completes the potion.
		Potion potion = new Potion(Elixir(), 2);
		Potion other = new Potion(Elixir());
		Assert.NotEqual(potion.Id, other.Id);
		// An ingredient the recipe does not name is refused outright.
		Assert.False(potion.AddIngredient(new BaseIngredient("salt", "9")));
		Assert.False(potion.AddIngredient(new BaseIngredient("water", "2")));
		Assert.False(potion.AddIngredient(new BaseIngredient("herb", "1")));
		Assert.False(potion.AddIngredient(new BaseIngredient("water", "2")));
		// This is the second herb (2 of 2), after water 2+2=4, so it completes the potion.
		Assert.True(potion.AddIngredient(new BaseIngredient("herb", "1")));

		Alchemy.AddPotion(potion);
		Alchemy.AddPotion(other);
		// An already complete potion added to production does not stay in the list.
		Assert.Equal(new[] { other }, Alchemy.ProductionList.Cast<Potion>());
		Alchemy.DestroyPotionWithID(other.Id);
		// With production emptied by the destroy, adding to all has nothing to act on.
		Alchemy.AddIngredientToAll(new BaseIngredient("salt", "1"));
		Assert.Empty(Alchemy.ProductionList);
	}

	[Fact]
	public void U2_DataReaders_GiveTheValuesOfTheirFiles()
	{
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // a comma-decimal device reads the '.' decimals alike
		string file = Path.Combine(Path.GetTempPath(), "parser-" + Guid.NewGuid().ToString("N") + ".txt");
		// Each line is a key and a value separated by a space; '.' is the decimal mark.
		File.WriteAllLines(file, new[] { "name hero", "speed 2.5", "count 3", "ready true" });
		try
		{
			// The type of the default argument picks how the value is read: string, float, int or
			// bool.
			Assert.Equal("hero", Parser.LoadValue(file, "", "name"));
			Assert.Equal(2.5f, Parser.LoadValue(file, 0f, "speed"));
			Assert.Equal(3, Parser.LoadValue(file, 0, "count"));
			Assert.True(Parser.LoadValue(file, false, "ready"));
			Assert.True(Parser.TakeEffect(file, "count"));
		}
		finally
		{
			File.Delete(file);
		}

		// getSkillObject looks up the id in the XML/lab_skills resource.
		Skill skill = XmlLoader.getSkillObject("cdX2");
		Assert.Equal("cdX2", skill.id);
		Assert.Equal(3f, skill.skill_value);

		XMLHelper xml = new XMLHelper();
		xml.ReadXMLByHand("XML/lab_skills");
		Assert.Equal(6, xml.nodesCount);
		// Values come back as their raw attribute strings, so the number is "2" here.
		Assert.Equal("2", xml.FindItemWithValues("id", "timeShield").GetValue("skill_value"));
		Assert.Equal(3, xml.GetNodesWithParam("skill_value", "3").Length);
		// Replacing the resource changes the next lookup to 1.5, so the loader reads the asset
		// again on each call.
		Resources.Put("XML/lab_skills", new TextAsset("<skills><item id=\"cdX2\" skill_value=\"1.5\"/></skills>"));
		Assert.Equal(1.5f, XmlLoader.getSkillObject("cdX2").skill_value);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void U2_Parser_ChangesAScriptsPublicValuesInPlace()
	{
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		// A unique script name keeps runs from clashing over the same file in
		// Application.dataPath.
		string name = "Tuning" + Guid.NewGuid().ToString("N");
		string file = Path.Combine(Application.dataPath, name + ".cs");
		File.WriteAllLines(file, new[] { "public int count = 25; // 25 at first", "public float speed = 2.5f; // top speed" });
		try
		{
			Dictionary<string, float> floats = new Dictionary<string, float>();
			Dictionary<string, int> ints = new Dictionary<string, int>();
			// Each public field is sorted by its declared type into the float or int dictionary.
			Assert.True(Parser.LoadPublicValuesFromScript(name, ref floats, ref ints));
			Assert.Equal(new[] { 25 }, ints.Values);
			Assert.Equal(new[] { 2.5f }, floats.Values);
			// The keys are whatever names the parser gave the fields, so the single entry is
			// changed without naming it.
			ints[ints.Keys.Single()] = 30;
			floats[floats.Keys.Single()] = 3.5f;
			Parser.SavePublicValuesToScript(name, ref floats, ref ints);
			// Only the values after '=' are rewritten; each trailing comment stays, even "25 at
			// first", which names the old value.
			Assert.Equal(new[] { "public int count = 30; // 25 at first", "public float speed = 3.5f; // top speed" }, File.ReadAllLines(file));

			// A line the parser can't read leaves the whole script as it was.
			File.AppendAllLines(file, new[] { "public float limit; // limit = speed", "// end" });
			string[] script = File.ReadAllLines(file);
			Parser.SavePublicValuesToScript(name, ref floats, ref ints);
			Assert.Equal(script, File.ReadAllLines(file));
		}
		finally
		{
			File.Delete(file);
		}
	}

	[Fact]
	public void DataReaders_MissingFieldFileOrIdGiveTheirDefaults()
	{
		string file = Path.Combine(Path.GetTempPath(), "parser-" + Guid.NewGuid().ToString("N") + ".txt");
		File.WriteAllLines(file, new[] { "name hero" });
		try
		{
			// A missing string field gives null, not the "" default passed in.
			Assert.Null(Parser.LoadValue(file, "", "title"));
			// A missing int field gives the 0 default.
			Assert.Equal(0, Parser.LoadValue(file, 0, "count"));
			// A missing bool field throws instead of returning the default.
			Assert.Throws<Exception>(() => Parser.LoadValue(file, false, "ready"));
			Assert.False(Parser.TakeEffect(file, "count"));
		}
		finally
		{
			File.Delete(file);
		}
		// Once the file is deleted, the same reads give null and false.
		Assert.Null(Parser.LoadValue(file, "", "name"));
		Assert.False(Parser.TakeEffect(file, "name"));
		// An unknown id still yields a skill object, but one whose id is null.
		Assert.Null(XmlLoader.getSkillObject("unknown").id);
	}
}
