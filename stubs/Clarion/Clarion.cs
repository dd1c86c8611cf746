// Stand-in for the CLARION cognitive architecture's library for .NET (namespace Clarion.Framework),
// which no package registry serves. It holds only the members that src/Agente.cs calls, written from
// those calls: fixed rules whose support is computed on the perceived input, and the action of the
// best-supported rule chosen. No learning and no other levels.
using System;
using System.Collections.Generic;

namespace Clarion.Framework
{
	public static class World
	{
		public enum SensoryInformationIncrementOptions { NEW };

		public static DimensionValuePair NewDimensionValuePair(string dimension, int value)
		{
			return new DimensionValuePair(dimension, value);
		}

		public static ExternalActionChunk NewExternalActionChunk(string label)
		{
			return new ExternalActionChunk(label);
		}

		public static Agent NewAgent(string name)
		{
			return new Agent(name);
		}

		public static SensoryInformation NewSensoryInformation(Agent agent, SensoryInformationIncrementOptions option)
		{
			return new SensoryInformation();
		}
	}

	/* A dimension and one of its values; two pairs with the same of both are equal */
	public record DimensionValuePair(string Dimension, int Value);

	public class ExternalActionChunk
	{
		public IComparable LabelAsIComparable { get; }

		public ExternalActionChunk(string label)
		{
			LabelAsIComparable = label;
		}
	}

	public class ActivationCollection
	{
		protected readonly Dictionary<DimensionValuePair, double> activations = new Dictionary<DimensionValuePair, double>();

		/* True only when the pair is held at exactly that activation */
		public bool Contains(DimensionValuePair pair, double activation)
		{
			return activations.TryGetValue(pair, out double held) && held == activation;
		}
	}

	public class SensoryInformation : ActivationCollection
	{
		public void Add(DimensionValuePair pair, double activation)
		{
			activations[pair] = activation;
		}
	}

	public delegate double SupportCalculator(ActivationCollection currentInput, Rule target);

	public class Rule
	{
		public ExternalActionChunk Action;
		public SupportCalculator SupportCalculator;
	}

	public class FixedRule : Rule
	{
		public static readonly Func<FixedRule> Factory = () => new FixedRule();
	}

	public static class AgentInitializer
	{
		public static T InitializeActionRule<T>(Agent agent, Func<T> factory, ExternalActionChunk action, SupportCalculator supportCalculator) where T : Rule
		{
			T rule = factory();
			rule.Action = action;
			rule.SupportCalculator = supportCalculator;
			return rule;
		}
	}

	public class ActionCenteredSubsystem
	{
		public enum LevelSelectionMethods { STOCHASTIC };
		public enum LevelSelectionOptions { FIXED };

		public class ACSParameters
		{
			public bool PERFORM_RER_REFINEMENT;
			public LevelSelectionMethods LEVEL_SELECTION_METHOD;
			public LevelSelectionOptions LEVEL_SELECTION_OPTION;
			public double FIXED_FR_LEVEL_SELECTION_MEASURE;
			public double FIXED_IRL_LEVEL_SELECTION_MEASURE;
			public double FIXED_BL_LEVEL_SELECTION_MEASURE;
			public double FIXED_RER_LEVEL_SELECTION_MEASURE;
		}

		public ACSParameters Parameters { get; } = new ACSParameters();
	}

	public class Agent
	{
		public class AgentParameters
		{
			public double MAX_ACTIVATION = 1.0;
			public double MIN_ACTIVATION = 0.0;
		}

		public AgentParameters Parameters { get; } = new AgentParameters();
		public ActionCenteredSubsystem ACS { get; } = new ActionCenteredSubsystem();

		private readonly string name;
		private readonly List<Rule> rules = new List<Rule>();
		private readonly Random random = new Random();
		private bool dead;
		private SensoryInformation perceived;
		private ExternalActionChunk chosenAction;

		public Agent(string name)
		{
			this.name = name;
		}

		public void Commit(Rule rule)
		{
			rules.Add(rule);
		}

		/* Runs each committed rule's support once, in commit order, and chooses the action of the
		   best-supported rule, one of them at random where several share the highest support */
		public void Perceive(SensoryInformation si)
		{
			if (dead)
			{
				throw new InvalidOperationException(name + " is dead");
			}

			double best = double.NegativeInfinity;
			List<Rule> bestRules = new List<Rule>();
			foreach (Rule rule in rules)
			{
				double support = rule.SupportCalculator(si, rule);
				if (support > best)
				{
					best = support;
					bestRules.Clear();
				}
				if (support == best)
				{
					bestRules.Add(rule);
				}
			}

			perceived = si;
			chosenAction = bestRules[random.Next(bestRules.Count)].Action;
		}

		public ExternalActionChunk GetChosenExternalAction(SensoryInformation si)
		{
			if (si != perceived)
			{
				throw new InvalidOperationException(name + " has not perceived this input");
			}
			return chosenAction;
		}

		public void Die()
		{
			dead = true;
		}
	}
}
