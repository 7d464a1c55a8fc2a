/*
 * Records one source-to-target action as per-attribute value deltas, effects to add and remove,
 * flags, and an optional reaction produced from it. AddDelta accumulates and SetDelta overwrites,
 * so the two keep one delta per attribute as long as nothing is appended to Deltas directly.
 * CreateReaction builds its reaction through Clone, and the static helpers read totals and flags
 * across a list of actions.
 */
using System.Collections.Generic;

namespace TurnBattleSimulation
{
	public class EntityAction
	{
		private Entity source;
		private Entity target;
		/// <summary>
		/// Built once, in the constructor, and bound to this instance.
		/// </summary>
		private ScriptEntityAction scriptEntityAction;
		private EntityAction targetReaction;
		private List< AttributeValueDelta > deltas = new List< AttributeValueDelta >();
		private List< EntityEffect > effectsToAdd = new List< EntityEffect >();
		private List< EntityEffect > effectsToRemove = new List< EntityEffect >();
		private EntityActionFlags flags;
		
		
		public EntityAction( Entity source, Entity target )
		{
			this.source = source;
			this.target = target;
			this.scriptEntityAction = new ScriptEntityAction( this );
		}
		
		
		public Entity Source
		{ 
			get { return source; }
		}
		
		public Entity Target
		{ 
			get { return target; }
		}
		
		public ScriptEntityAction ScriptEntityAction
		{
			get { return scriptEntityAction; }
		}
		
		public EntityAction TargetReaction
		{
			get { return targetReaction; }
		}

		public List< AttributeValueDelta > Deltas
		{
			get { return deltas; }
		}

		public List< EntityEffect > EffectsToAdd
		{
			get { return effectsToAdd; }
		}

		public List< EntityEffect > EffectsToRemove
		{
			get { return effectsToRemove; }
		}
		
		public EntityActionFlags Flags
		{
			get { return flags; }
		}
		
		/// <summary>
		/// Adds to an existing entry for the same attribute (reference comparison) instead of
		/// appending; e.g. AddDelta(a, 5) then AddDelta(a, -2) leaves a single entry of 3.
		/// </summary>
		public void AddDelta( Attribute attribute, int delta )
		{
			bool found = false;
			for ( int i = 0; i < deltas.Count; ++i )
			{
				if ( deltas[ i ].Attribute == attribute )
				{
					deltas[ i ].SetAmount( deltas[ i ].Amount + delta );
					found = true;
					break;
				}
			}
			if ( !found )
			{
				deltas.Add( new AttributeValueDelta( attribute, delta ) );
			}
		}

		/// <summary>
		/// Returns the first matching entry's amount, or 0 when the attribute has no delta, so an
		/// absent delta and a zero delta read the same.
		/// </summary>
		public int GetDelta( Attribute attribute )
		{
			for ( int i = 0; i < deltas.Count; ++i )
			{
				if ( deltas[ i ].Attribute == attribute )
				{
					return deltas[ i ].Amount;
				}
			}
			return 0;
		}

		public void SetDelta( Attribute attribute, int delta )
		{
			bool found = false;
			for ( int i = 0; i < deltas.Count; ++i )
			{
				if ( deltas[ i ].Attribute == attribute )
				{
					deltas[ i ].SetAmount( delta );
					found = true;
					break;
				}
			}
			if ( !found )
			{
				deltas.Add( new AttributeValueDelta( attribute, delta ) );
			}
		}

		/// <summary>
		/// The reaction is a full clone kept in TargetReaction, replacing any earlier one, with the
		/// Counterattack bit cleared on the clone only.
		/// </summary>
		public EntityAction CreateReaction( Entity target )
		{
			targetReaction = Clone();
			targetReaction.flags &= ~EntityActionFlags.Counterattack;
			return targetReaction;
		}

		/// <summary>
		/// Deltas are rebuilt as new objects, so SetAmount on the clone leaves this action
		/// untouched, while the effect lists are new lists holding the same EntityEffect instances.
		/// </summary>
		public EntityAction Clone()
		{
			EntityAction clone = new EntityAction( source, target );
			for ( int i = 0; i < deltas.Count; ++i )
			{
				clone.deltas.Add( new AttributeValueDelta( deltas[ i ].Attribute, deltas[ i ].Amount ) );
			}
			clone.effectsToAdd.AddRange( effectsToAdd );
			clone.effectsToRemove.AddRange( effectsToRemove );
			clone.flags = flags;
			return clone;
		}
		
		public void SetFlag( EntityActionFlags flag )
		{
			flags |= flag;
		}

		public override string ToString()
		{
			string str = string.Empty;
			str += "Source: " + source.Team + "-" + source.Id;
			str += " Target: " + target.Team + "-" + target.Id;
			if ( deltas.Count > 0 )
			{
				str += " Deltas:";
				for ( int i = 0; i < deltas.Count; ++i )
				{
					// Non-negative amounts get an explicit plus sign: 5 prints as " +5", -3 as "
					// -3".
					str += " " + deltas[ i ].Attribute.id + ( deltas[ i ].Amount >= 0 ? " +" : " " ) + deltas[ i ].Amount;
				}
			}
			if ( effectsToAdd.Count > 0 )
			{
				str += " Add Effects:";
				for ( int i = 0; i < effectsToAdd.Count; ++i )
				{
					str += " " + effectsToAdd[ i ].Id;
				}
			}
			if ( effectsToRemove.Count > 0 )
			{
				str += " Remove Effects:";
				for ( int i = 0; i < effectsToRemove.Count; ++i )
				{
					str += " " + effectsToRemove[ i ].Id;
				}
			}
			if ( targetReaction != null )
			{
				// Recurses into the reaction's own ToString, which includes that reaction's
				// reaction if it has one.
				str += " Target Reaction: " + targetReaction.ToString();
			}
			return str;
		}
		
		
		/// <summary>
		/// Matches by attribute id string rather than by Attribute reference and sums over every
		/// action; an empty list gives 0.
		/// </summary>
		public static int GetDeltaSum( List< EntityAction > actions, string attributeId )
		{
			int sum = 0;
			for ( int i = 0; i < actions.Count; ++i )
			{
				EntityAction action = actions[ i ];
				for ( int j = 0; j < action.deltas.Count; ++j )
				{
					if ( action.deltas[ j ].Attribute.id == attributeId )
					{
						sum += action.deltas[ j ].Amount;
					}
				}
			}
			return sum;
		}
		
		public static bool GetIsFlagSet( List< EntityAction > actions, EntityActionFlags flags )
		{
			for ( int i = 0; i < actions.Count; ++i )
			{
				// True if any action has any of the requested bits; passing no bits (0) always
				// yields false.
				if ( ( actions[ i ].Flags & flags ) != 0 )
				{
					return true;
				}
			}
			return false;
		}
	}
}
