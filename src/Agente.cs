/*
 * Wraps a Clarion agent whose action-centered subsystem picks one of five external actions using
 * fixed rules alone. Each cycle the caller passes eight cell readings, which become one-hot
 * activations over one dimension per cell; the agent perceives them, and each rule's delegate
 * returns support 1.0 or 0.0 from those activations. The delegates also leave a target cell in
 * desPoss, or the free cells in possibleDest. NewCognitiveCicle resets both before each cycle, and
 * the caller reads them after it gets back the chosen action's label. EndAgent ends the agent.
 */
using System;
using System.Collections.Generic;
using Clarion.Framework;

namespace FixedRulesGUI
{
	public class Agente
	{
		//X primeiras colunas, para cada direção
		private enum Elements { Empty, Dirt, Fire, Wall, Window, Door, Family, Thief, Robot };
		/// <summary>
		/// Equals the number of Elements members (Empty through Robot), so dvMatrix has one row per
		/// element code.
		/// </summary>
		private const int numElementos = 9; 

		/// <summary>
		/// Cell index 0 to 7 that the chosen rule acts on. It is reset to 0 each cycle, and 0 is
		/// also a real cell, so it only means something when pourWater, clean, goAway or
		/// turnOnAlarm was chosen.
		/// </summary>
		public int desPoss;
		/// <summary>
		/// Filled only by the moveTo delegate; emptied at the start of every NewCognitiveCicle.
		/// </summary>
		public List<int> possibleDest;
		/// <summary>
		/// Set by the caller; that cell is left out of possibleDest.
		/// </summary>
		public int pastAgentPos;
		/****************************/
		/* CLARION RELATED VARIABLES/FUNCTIONS */
		/****************************/
		private Agent Andy;

		/// <summary>
		/// Indexed [element code, cell]; entry [j, i] is dimension "Cell" + i with value j, so each
		/// cell is one dimension whose values are element codes.
		/// </summary>
		private DimensionValuePair[,] dvMatrix;

		/* Define actions */
		ExternalActionChunk moveTo;
		ExternalActionChunk pourWater;
		ExternalActionChunk clean;
		ExternalActionChunk goAway;
		ExternalActionChunk turnOnAlarm;

		/****************************/
		/* DEFAULT CONSTRUCTOR */
		/****************************/
		public Agente()
		{
			// Must be built before SetupACS and before any cycle, because every delegate and
			// GetSensorInformation reads these same pair objects.
			dvMatrix = new DimensionValuePair[numElementos, 8];
			possibleDest = new List<int>();
			desPoss = 0; 
			pastAgentPos = 0;

			for (int i = 0; i < 8; i++)
            {
				for (int j = 0; j < numElementos; j++)
                {
					// Example: a Fire reading in cell 3 is the pair ("Cell3", 2), stored at
					// dvMatrix[2, 3].
					dvMatrix[j, i] = World.NewDimensionValuePair("Cell" + i, j);
                }
            }

			moveTo = World.NewExternalActionChunk("moveTo");
			pourWater = World.NewExternalActionChunk("pourWater");
			clean = World.NewExternalActionChunk("clean");
			goAway = World.NewExternalActionChunk("goAway");
			turnOnAlarm = World.NewExternalActionChunk("turnOnAlarm");

			// The action chunks are created before the agent, and the agent before SetupACS,
			// because each rule binds an action chunk and a delegate to this agent.
			Andy = World.NewAgent("Andy");

			SetupACS();
		}

		/// <summary>
		/// Commits one fixed rule per action, each with its own support delegate. The level
		/// measures then give the fixed-rule level weight 1.0 and the others 0.0, so the stochastic
		/// level choice always lands on the fixed rules.
		/// </summary>
		private void SetupACS()
		{
			SupportCalculator moveToDelegate = FixedRuleDelegateToMoveTo;
			FixedRule moveToRule = AgentInitializer.InitializeActionRule<FixedRule>(Andy, FixedRule.Factory, moveTo, moveToDelegate);
			Andy.Commit(moveToRule);

			SupportCalculator pourWaterDelegate = FixedRuleDelegateToPourWater;
			FixedRule pourWaterRule = AgentInitializer.InitializeActionRule<FixedRule>(Andy, FixedRule.Factory, pourWater, pourWaterDelegate);
			Andy.Commit(pourWaterRule);

			SupportCalculator cleanDelegate = FixedRuleDelegateToClean;
			FixedRule cleanRule = AgentInitializer.InitializeActionRule<FixedRule>(Andy, FixedRule.Factory, clean, cleanDelegate);
			Andy.Commit(cleanRule);

			SupportCalculator goAwayDelegate = FixedRuleDelegateToGoAway;
			FixedRule goAwayRule = AgentInitializer.InitializeActionRule<FixedRule>(Andy, FixedRule.Factory, goAway, goAwayDelegate);
			Andy.Commit(goAwayRule);

			SupportCalculator turnOnAlarmDelegate = FixedRuleDelegateToTurnOnAlarm;
			FixedRule turnOnAlarmRule = AgentInitializer.InitializeActionRule<FixedRule>(Andy, FixedRule.Factory, turnOnAlarm, turnOnAlarmDelegate);
			Andy.Commit(turnOnAlarmRule);

			Andy.ACS.Parameters.PERFORM_RER_REFINEMENT = false;

			/*************/
			/* Parameters */
			/*************/
			Andy.ACS.Parameters.LEVEL_SELECTION_METHOD = ActionCenteredSubsystem.LevelSelectionMethods.STOCHASTIC;
			Andy.ACS.Parameters.LEVEL_SELECTION_OPTION = ActionCenteredSubsystem.LevelSelectionOptions.FIXED;
			Andy.ACS.Parameters.FIXED_FR_LEVEL_SELECTION_MEASURE = 1.0;
			Andy.ACS.Parameters.FIXED_IRL_LEVEL_SELECTION_MEASURE = 0.0;
			Andy.ACS.Parameters.FIXED_BL_LEVEL_SELECTION_MEASURE = 0.0;
			Andy.ACS.Parameters.FIXED_RER_LEVEL_SELECTION_MEASURE = 0.0;
		}

		/// <summary>
		/// Requires at least eight readings, one per surrounding cell. For each cell it sets the
		/// matching element's pair to MAX_ACTIVATION and the other seven listed elements to
		/// MIN_ACTIVATION. A fresh SensoryInformation is made on every call.
		/// </summary>
		private SensoryInformation GetSensorInformation(int[] sensor_info)
        {
			/* Create sensory information */
			SensoryInformation toRet = World.NewSensoryInformation(Andy, World.SensoryInformationIncrementOptions.NEW);

			for (int i = 0; i < 8; i++)
			{
				// A reading with no case here, such as Robot (8), adds no pairs for that cell.
				// None of the delegates' full-activation checks then match it.
				switch (sensor_info[i])
				{
					case (int)Elements.Empty:
						toRet.Add(dvMatrix[(int)Elements.Empty, i], Andy.Parameters.MAX_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Dirt, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Fire, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Wall, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Window, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Door, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Family, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Thief, i], Andy.Parameters.MIN_ACTIVATION);
						break;

					case (int)Elements.Dirt:
						toRet.Add(dvMatrix[(int)Elements.Empty, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Dirt, i], Andy.Parameters.MAX_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Fire, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Wall, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Window, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Door, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Family, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Thief, i], Andy.Parameters.MIN_ACTIVATION);
						break;

					case (int)Elements.Fire:
						toRet.Add(dvMatrix[(int)Elements.Empty, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Dirt, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Fire, i], Andy.Parameters.MAX_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Wall, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Window, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Door, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Family, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Thief, i], Andy.Parameters.MIN_ACTIVATION);
						break;

					case (int)Elements.Wall:
						toRet.Add(dvMatrix[(int)Elements.Empty, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Dirt, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Fire, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Wall, i], Andy.Parameters.MAX_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Window, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Door, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Family, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Thief, i], Andy.Parameters.MIN_ACTIVATION);
						break;
					case (int)Elements.Window:
						toRet.Add(dvMatrix[(int)Elements.Empty, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Dirt, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Fire, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Wall, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Window, i], Andy.Parameters.MAX_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Door, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Family, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Thief, i], Andy.Parameters.MIN_ACTIVATION);
						break;
					case (int)Elements.Door:
						toRet.Add(dvMatrix[(int)Elements.Empty, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Dirt, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Fire, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Wall, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Window, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Door, i], Andy.Parameters.MAX_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Family, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Thief, i], Andy.Parameters.MIN_ACTIVATION);
						break;
					case (int)Elements.Family:
						toRet.Add(dvMatrix[(int)Elements.Empty, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Dirt, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Fire, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Wall, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Window, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Door, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Family, i], Andy.Parameters.MAX_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Thief, i], Andy.Parameters.MIN_ACTIVATION);
						break;
					case (int)Elements.Thief:
						toRet.Add(dvMatrix[(int)Elements.Empty, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Dirt, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Fire, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Wall, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Window, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Door, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Family, i], Andy.Parameters.MIN_ACTIVATION);
						toRet.Add(dvMatrix[(int)Elements.Thief, i], Andy.Parameters.MAX_ACTIVATION);
						break;
				}
			}

			return toRet;
		}

		/* Tell agent to move to another cell */
		private double FixedRuleDelegateToMoveTo(ActivationCollection currentInput, Rule target)
		{
			/* Se ha algo em volta, nao sera efetuado esta acao */
			for(int c = 0; c < 8; c++)
            {
				// Any dirt, fire, family or thief in any cell vetoes moving. With valid readings
				// at least one rule always returns 1.0: fire gives pourWater, family gives goAway,
				// thief gives turnOnAlarm, dirt alone gives clean, and otherwise moveTo.
				if(currentInput.Contains(dvMatrix[(int)Elements.Dirt, c], Andy.Parameters.MAX_ACTIVATION) || 
					currentInput.Contains(dvMatrix[(int)Elements.Fire, c], Andy.Parameters.MAX_ACTIVATION)
					|| currentInput.Contains(dvMatrix[(int)Elements.Family, c], Andy.Parameters.MAX_ACTIVATION) 
					|| currentInput.Contains(dvMatrix[(int)Elements.Thief, c], Andy.Parameters.MAX_ACTIVATION))
				{
					return 0.0;
				}
			}

			/* Se a celula for empty, é possivel */
			for (int c = 0; c < 8; c++)
			{
				// Example: walls in cells 1 and 5, pastAgentPos = 3, and the rest empty, gives
				// possibleDest {0, 2, 4, 6, 7}.
				if(currentInput.Contains(dvMatrix[(int)Elements.Empty, c], Andy.Parameters.MAX_ACTIVATION) && c != pastAgentPos)
                {
					possibleDest.Add(c);
                }
			}

			// Support stays 1.0 even when no cell qualifies, so possibleDest can be empty when
			// moveTo is chosen.
			return 1.0;
		}

		/* Tell agent to put out fire in a cell */
		private double FixedRuleDelegateToPourWater(ActivationCollection currentInput, Rule target)
		{
			/* Se a celula for fogo, tem de ir apagar */
			for (int c = 0; c < 8; c++)
			{
				// Fire is never vetoed here. Every other rule returns 0.0 when any cell is on
				// fire, so fire leaves pourWater as the only rule with support. The first burning
				// cell in index order becomes the target.
				if (currentInput.Contains(dvMatrix[(int)Elements.Fire, c], Andy.Parameters.MAX_ACTIVATION))
				{
					// desPoss is shared by four rules. Only goAway and turnOnAlarm can match
					// together, and NewCognitiveCicle then keeps the cell of the chosen one.
					desPoss = c;
					return 1.0;
				}
			}

			return 0.0;
		}

		/* Tell agent to clean dirt from a cell */
		private double FixedRuleDelegateToClean(ActivationCollection currentInput, Rule target)
		{
			/* Se ha algo em volta, nao sera efetuado esta acao */
			for (int c = 0; c < 8; c++)
			{
				// Fire, thief or family anywhere takes priority over cleaning.
				if (currentInput.Contains(dvMatrix[(int)Elements.Fire, c], Andy.Parameters.MAX_ACTIVATION) ||
					currentInput.Contains(dvMatrix[(int)Elements.Thief, c], Andy.Parameters.MAX_ACTIVATION)
					|| currentInput.Contains(dvMatrix[(int)Elements.Family, c], Andy.Parameters.MAX_ACTIVATION))
				{
					return 0.0;
				}
			}

			/* Se a celula tiver dirt, é necessario que o agent vá limpar */
			for (int c = 0; c < 8; c++)
			{
				// Only the lowest-indexed dirty cell is kept. Example: dirt in cells 2 and 6 gives
				// desPoss = 2.
				if (currentInput.Contains(dvMatrix[(int)Elements.Dirt, c], Andy.Parameters.MAX_ACTIVATION))
				{
					desPoss = c;
					return 1.0;
				}
			}

			return 0.0;
		}

		/* Tell agent to go away from pessoas */
		private double FixedRuleDelegateToGoAway(ActivationCollection currentInput, Rule target)
		{
			/* Se ha algo em volta, nao sera efetuado esta acao */
			for (int c = 0; c < 8; c++)
			{
				// Fire wins over family, but dirt does not block this rule.
				if (currentInput.Contains(dvMatrix[(int)Elements.Fire, c], Andy.Parameters.MAX_ACTIVATION))
				{
					return 0.0;
				}
			}

			/* Se a celula tiver familia, é necessario que o agent se afaste */
			for (int c = 0; c < 8; c++)
			{
				// The lowest-indexed family cell becomes desPoss. NewCognitiveCicle reruns this
				// delegate to restore that value.
				if (currentInput.Contains(dvMatrix[(int)Elements.Family, c], Andy.Parameters.MAX_ACTIVATION))
				{
					desPoss = c;
					return 1.0;
				}
			}

			return 0.0;
		}

		/* Tell agent to turn on alarm */
		private double FixedRuleDelegateToTurnOnAlarm(ActivationCollection currentInput, Rule target)
		{
			/* Se ha algo em volta, nao sera efetuado esta acao */
			for (int c = 0; c < 8; c++)
			{
				// Fire wins over the thief. The alarm can still match in the same cycle as goAway.
				if (currentInput.Contains(dvMatrix[(int)Elements.Fire, c], Andy.Parameters.MAX_ACTIVATION))
				{
					return 0.0;
				}
			}

			/* Se a celula tiver ladrão, deve-se tocar a alarm */
			for (int c = 0; c < 8; c++)
			{
				// Writes the lowest-indexed thief cell, overwriting any family cell left in
				// desPoss.
				if (currentInput.Contains(dvMatrix[(int)Elements.Thief, c], Andy.Parameters.MAX_ACTIVATION))
				{
					desPoss = c;
					return 1.0;
				}
			}

			return 0.0;
		}

		/* Run a single cognitive cycle  */
		public string NewCognitiveCicle(int[] sensor_info)
		{
			// Both outputs are cleared first so values from the previous cycle cannot leak into
			// this one.
			possibleDest.Clear();
			desPoss = 0;

			SensoryInformation si = GetSensorInformation(sensor_info);

			// Perception must happen before the agent is asked for an action, since the rule
			// delegates read these activations.
			Andy.Perceive(si);

			ExternalActionChunk chosenAction = Andy.GetChosenExternalAction(si);

			// The alarm's rule runs after goAway's and leaves the thief's cell in desPoss, so when
			// goAway wins its rule runs again to give back the family's cell.
			if (chosenAction == goAway)
			{
				// The SensoryInformation is passed as the delegate's ActivationCollection. The
				// null target is never read by the delegate.
				FixedRuleDelegateToGoAway(si, null);
			}

			// Returns the label the chunk was created with, for example "clean". The caller then
			// reads desPoss or possibleDest to know where to act.
			return chosenAction.LabelAsIComparable.ToString();
		}

		/// <summary>
		/// Afterwards this instance has no live agent and should not be used for more cycles.
		/// </summary>
		public void EndAgent()
        {
			/* Kill Agent */
			Andy.Die();
			Console.WriteLine("\nAndy is Dead");
        }
    }

}
