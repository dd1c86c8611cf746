using System;
using System.Linq;

namespace FixedRulesGUI
{
	/* Each argument is one cycle: eight digits, the codes of cells 0 to 7, and an optional ninth,
	   the cell the robot came from */
	public static class Program
	{
		public static void Main(string[] args)
		{
			Agente agente = new Agente();

			foreach (string cycle in args)
			{
				int[] codes = cycle.Select(digit => digit - '0').ToArray();
				if (codes.Length > 8)
				{
					agente.pastAgentPos = codes[8];
				}

				string action = agente.NewCognitiveCicle(codes);
				Console.WriteLine(action + " desPoss=" + agente.desPoss + " possibleDest=[" + string.Join(",", agente.possibleDest) + "]");
			}

			agente.EndAgent();
		}
	}
}
