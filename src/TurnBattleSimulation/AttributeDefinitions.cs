/*
 * Describes battle attributes, each with an id and an allowed value range, and how modifiers
 * change them. AttributeDefinitions copies the given attributes and, while it is being built,
 * looks up each standard id by linear search and keeps the result for its properties. A missing id
 * logs an error and leaves that property null. AttributeModifier.Apply adds a flat amount or
 * scales by a percentage, then clamps the result to its attribute's range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TurnBattleSimulation
{
	/// <summary>
	/// Plain data; nothing checks that minValue is at most maxValue or that defaultValue lies
	/// between them.
	/// </summary>
	public class Attribute
	{
		public string id;
		public int minValue;
		public int maxValue;
		public int defaultValue;

		public Attribute(string id, int minValue, int maxValue, int defaultValue)
		{
			this.id = id;
			this.minValue = minValue;
			this.maxValue = maxValue;
			this.defaultValue = defaultValue;
		}
		
		/// <summary>
		/// Returns the id, so an attribute prints as its id in logs and string concatenation.
		/// </summary>
		public override string ToString ()
		{
			return id;
		}
	}

	public class AttributeDefinitions
	{
		/// <summary>
		/// GetAttribute compares ids with ordinal, case-sensitive ==, so these strings must match
		/// the supplied attribute ids exactly.
		/// </summary>
		public const string ATTRIBUTE_HEALTH = "health";
		public const string ATTRIBUTE_MAX_HEALTH = "maxHealth";
		public const string ATTRIBUTE_DAMAGE = "damage";
		public const string ATTRIBUTE_ACTION_POINTS = "actionPoints";
		public const string ATTRIBUTE_ACTION_POINTS_RECOVERY_PER_TURN = "actionPointsRecoveryPerTurn";
		public const string ATTRIBUTE_ACTION_POINTS_COST = "actionPointsCost";
		public const string ATTRIBUTE_COOLDOWN = "cooldown";
		public const string ATTRIBUTE_NUMBER_OF_ATTACKS = "numberOfAttacks";
		public const string ATTRIBUTE_DEFENSE = "defense";
		public const string ATTRIBUTE_REACTION_CHANCE = "reactionChance";
		public const string ATTRIBUTE_SILENCE = "silence";
		public const string ATTRIBUTE_CANNOT_HEAL = "cannotBeHealed";
		public const string ATTRIBUTE_SLEEP = "sleep";
		public const string ATTRIBUTE_TAUNT = "taunt";
		public const string ATTRIBUTE_STUN = "stun";
		public const string ATTRIBUTE_CRITICAL_CHANCE = "criticalChance";
		public const string ATTRIBUTE_CRITICAL_DAMAGE = "criticalDamage";

		
		/// <summary>
		/// Each field is set once in the constructor and is null if its id was missing.
		/// </summary>
		private Attribute healthAttribute;
		private Attribute maxHealthAttribute;
		private Attribute actionPointsAttribute;
		private Attribute actionPointsRecoveryPerTurnAttribute;
		private Attribute actionPointsCostAttribute;
		private Attribute cooldownAttribute;
		private Attribute damageAttribute;
		private Attribute numberOfAttacksAttribute;
		private Attribute defenseAttribute;
		private Attribute silenceAttribute;
		private Attribute cannotBeHealedAttribute;
		private Attribute sleepAttribute;
		private Attribute stunAttribute;
		private Attribute tauntAttribute;
		private Attribute criticalChanceAttribute;
		private Attribute criticalDamageAttribute;
		private Attribute reactionChanceAttribute;
		
		/// <summary>
		/// A private list; AddRange copies references, so later changes to the caller's list do not
		/// affect it, although the Attribute objects are shared.
		/// </summary>
		private List<Attribute> attributes = new List<Attribute>();
			
		public AttributeDefinitions (List<Attribute> attributes)
		{
			// Must be filled before the lookups below, because each one searches this list.
			this.attributes.AddRange(attributes);
			
			healthAttribute = GetAttribute(ATTRIBUTE_HEALTH);
			maxHealthAttribute = GetAttribute(ATTRIBUTE_MAX_HEALTH);
			actionPointsAttribute = GetAttribute(ATTRIBUTE_ACTION_POINTS);
			actionPointsRecoveryPerTurnAttribute = GetAttribute(ATTRIBUTE_ACTION_POINTS_RECOVERY_PER_TURN);
			actionPointsCostAttribute = GetAttribute(ATTRIBUTE_ACTION_POINTS_COST);
			cooldownAttribute = GetAttribute(ATTRIBUTE_COOLDOWN);
			damageAttribute = GetAttribute(ATTRIBUTE_DAMAGE);
			numberOfAttacksAttribute = GetAttribute(ATTRIBUTE_NUMBER_OF_ATTACKS);
			defenseAttribute = GetAttribute(ATTRIBUTE_DEFENSE);
			silenceAttribute = GetAttribute(ATTRIBUTE_SILENCE);
			cannotBeHealedAttribute = GetAttribute(ATTRIBUTE_CANNOT_HEAL);
			sleepAttribute = GetAttribute(ATTRIBUTE_SLEEP);
			criticalChanceAttribute = GetAttribute(ATTRIBUTE_CRITICAL_CHANCE);
			criticalDamageAttribute = GetAttribute(ATTRIBUTE_CRITICAL_DAMAGE);
			
			stunAttribute = GetAttribute(ATTRIBUTE_STUN);
			tauntAttribute = GetAttribute(ATTRIBUTE_TAUNT);
			
			reactionChanceAttribute = GetAttribute(ATTRIBUTE_REACTION_CHANCE);
		}
		
		/// <summary>
		/// Returns the internal list itself; adding to it affects later GetAttribute calls but not
		/// the properties cached at construction.
		/// </summary>
		public List<Attribute> Attributes {
			get {
				return attributes;
			}
		}
		
		public Attribute HealthAttribute {
			get {
				return healthAttribute;
			}
		}
		
		public Attribute MaxHealthAttribute {
			get {
				return maxHealthAttribute;
			}
		}
		
		public Attribute ActionPointsAttribute {
			get {
				return actionPointsAttribute;
			}
		}
		
		public Attribute ActionPointsRecoveryPerTurnAttribute {
			get {
				return actionPointsRecoveryPerTurnAttribute;
			}
		}
		
		public Attribute ActionPointsCostAttribute {
			get {
				return actionPointsCostAttribute;
			}
		}
		
		public Attribute CooldownAttribute {
			get {
				return cooldownAttribute;
			}
		}
		
		public Attribute DamageAttribute {
			get {
				return damageAttribute;
			}
		}
		
		public Attribute NumberOfAttacksAttribute {
			get {
				return numberOfAttacksAttribute;
			}
		}
		
		public Attribute DefenseAttribute {
			get {
				return defenseAttribute;
			}
		}
		
		public Attribute SilenceAttribute {
			get {
				return silenceAttribute;
			}
		}
		
		public Attribute SleepAttribute {
			get {
				return sleepAttribute;
			}
		}
		
		public Attribute StunAttribute {
			get {
				return stunAttribute;
			}
		}
		
		public Attribute CannotBeHealedAttribute {
			get {
				return cannotBeHealedAttribute;
			}
		}
		
		public Attribute CriticalChanceAttribute {
			get {
				return criticalChanceAttribute;
			}
		}
		
		public Attribute CriticalDamageAttribute {
			get {
				return criticalDamageAttribute;
			}
		}
		
		public Attribute TauntAttribute {
			get {
				return tauntAttribute;
			}
		}
		
		public Attribute ReactionChanceAttribute {
			get {
				return reactionChanceAttribute;
			}
		}

		/// <summary>
		/// Linear search where the first match wins, so with duplicate ids the earliest entry is
		/// used. A miss logs an error and returns null, so each absent standard id logs once when
		/// the object is built.
		/// </summary>
		public Attribute GetAttribute(string attributeId)
		{
			for(int i = 0; i < attributes.Count; ++i)
			{
				if(attributes[i].id == attributeId)
				{
					return attributes[i];
				}
			}
			
			Debug.LogError("Missing attribute: " + attributeId);
			return null;
		}
	}
	
	/// <summary>
	/// Pairs an attribute with an add or percentage change; its fields are fixed after
	/// construction.
	/// </summary>
	public class AttributeModifier 
	{
		private Attribute attribute;
		private AttributeModifierType type;
		private int amount;
		
		public AttributeModifier (Attribute attribute, AttributeModifierType type, int amount)
		{
			this.attribute = attribute;
			this.type = type;
			this.amount = amount;
		}
		
		public Attribute Attribute {
			get {
				return attribute;
			}
		}

		public AttributeModifierType Type {
			get {
				return type;
			}
		}

		public int Amount {
			get {
				return amount;
			}
		}
		
		/// <summary>
		/// The attribute must be non-null, because clamping reads its range.
		/// </summary>
		public int Apply(int value)
		{
            // Any type other than Add is treated as a percentage.
            if (type == AttributeModifierType.Add)
            {
                value += amount;
            }
            else
            {
                // Integer division truncates: value 150 at 120 percent gives 18000 / 100 = 180,
                // and value 7 at 50 percent gives 350 / 100 = 3.
                value = (value * amount) / 100;
            }
			
			// Conditions over attribute
			if(value < attribute.minValue)
			{
				value = attribute.minValue;
			}
			else if(value > attribute.maxValue)
			{
				value = attribute.maxValue;
			}
			
			return value;
        }
    }
}
