/*
 * Each test drives a fresh Agente through NewCognitiveCicle with eight cell codes, then checks the
 * returned action label and the field that names its target: desPoss for one cell, or possibleDest
 * for the cells a move may reach. xUnit builds a new class instance for every test, so
 * pastAgentPos set in one test never reaches another.
 */
using System;
using System.IO;
using FixedRulesGUI;
using Xunit;

namespace FixedRulesGUI.Tests
{
	public class AgenteTests
	{
		private readonly Agente agente = new Agente();

		[Fact]
		public void FireNextToTheRobotIsPutOutFirstAtTheLowestBurningCell()
		{
			// Cells 3 and 5 both hold code 2, and the lower index, 3, is the one expected.
			Assert.Equal("pourWater", agente.NewCognitiveCicle(new[] { 1, 6, 7, 2, 0, 2, 0, 0 }));
			Assert.Equal(3, agente.desPoss);
		}

		[Fact]
		public void DirtIsCleanedUnlessAThiefIsNear()
		{
			Assert.Equal("clean", agente.NewCognitiveCicle(new[] { 0, 0, 3, 0, 0, 0, 1, 0 }));
			Assert.Equal(6, agente.desPoss);

			Assert.Equal("turnOnAlarm", agente.NewCognitiveCicle(new[] { 1, 0, 0, 0, 0, 7, 0, 0 }));
			Assert.Equal(5, agente.desPoss);
		}

		[Fact]
		public void FamilyIsGivenRoom()
		{
			Assert.Equal("goAway", agente.NewCognitiveCicle(new[] { 0, 5, 1, 0, 6, 0, 0, 0 }));
			Assert.Equal(4, agente.desPoss);

			// With a thief beside the family either rule may win, and each keeps its own cell.
			for (int i = 0; i < 20; i++)
			{
				// Agent.Perceive picks at random among rules tied for the highest support, so
				// twenty runs give both outcomes a chance to appear.
				string action = agente.NewCognitiveCicle(new[] { 0, 0, 0, 0, 6, 0, 0, 7 });
				Assert.Equal(action == "goAway" ? 4 : 7, agente.desPoss);
			}
		}

		[Fact]
		public void AThiefTurnsOnTheAlarm()
		{
			Assert.Equal("turnOnAlarm", agente.NewCognitiveCicle(new[] { 3, 0, 0, 0, 0, 0, 0, 7 }));
			Assert.Equal(7, agente.desPoss);
		}

		[Fact]
		public void WithNothingAroundTheRobotMovesToAnEmptyCellItDidNotComeFrom()
		{
			agente.pastAgentPos = 5;
			Assert.Equal("moveTo", agente.NewCognitiveCicle(new[] { 0, 3, 4, 0, 0, 0, 5, 0 }));
			// Code 0 sits at cells 0, 3, 4, 5 and 7; cell 5 is dropped because the robot came from
			// it.
			Assert.Equal(new[] { 0, 3, 4, 7 }, agente.possibleDest);

			agente.pastAgentPos = 0;
			Assert.Equal("moveTo", agente.NewCognitiveCicle(new[] { 0, 3, 3, 3, 3, 3, 0, 3 }));
			Assert.Equal(new[] { 6 }, agente.possibleDest);
		}

		[Fact]
		public void ACellCodedRobotAddsNothing()
		{
			Assert.Equal("moveTo", agente.NewCognitiveCicle(new[] { 8, 8, 0, 8, 8, 8, 8, 8 }));
			// Cell 2 is the only cell holding 0.
			Assert.Equal(new[] { 2 }, agente.possibleDest);
		}

		[Fact]
		public void EndAgentKillsAndyAndSaysSo()
		{
			// The real writer is saved so the finally block can restore it even if EndAgent
			// throws.
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				agente.EndAgent();
			}
			finally
			{
				Console.SetOut(console);
			}

			Assert.Contains("Andy is Dead", output.ToString());
			Assert.Throws<InvalidOperationException>(() => agente.NewCognitiveCicle(new int[8]));
		}
	}
}
