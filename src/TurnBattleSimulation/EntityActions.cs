/*
 * Groups the actions emitted by one source entity, keeping at most one action per target when they
 * are obtained through GetOrCreateAction; entries added straight to Actions bypass that check.
 */
using System.Collections.Generic;

namespace TurnBattleSimulation
{
	public class EntityActions
	{
		private Entity source;
		private List< EntityAction > actions;
		
		
		public EntityActions( Entity source )
		{
			this.source = source;
			actions = new List< EntityAction >();
		}
		
		
		public Entity Source
		{ 
			get { return source; }
		}
		
		public List< EntityAction > Actions
		{
			get { return actions; }
		}
		
		public EntityAction GetAction( Entity target )
		{
			for ( int i = 0; i < actions.Count; ++i )
			{
				if ( actions[ i ].Target == target )
				{
					return actions[ i ];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Matches targets by reference; a miss appends a new action from this group's source, so
		/// later calls for the same target return that one.
		/// </summary>
		public EntityAction GetOrCreateAction( Entity target )
		{
			for ( int i = 0; i < actions.Count; ++i )
			{
				if ( actions[ i ].Target == target )
				{
					return actions[ i ];
				}
			}
			EntityAction action = new EntityAction( source, target );
			actions.Add( action );
			return action;
		}
		
		public override string ToString()
		{
			string str = string.Empty;
			if ( actions.Count > 0 )
			{
				// Each part begins with a space, and an empty group yields an empty string.
				str += " Actions:";
				for ( int i = 0; i < actions.Count; ++i )
				{
					str += " " + actions[ i ].ToString();
				}
			}
			return str;
		}
	}
}
