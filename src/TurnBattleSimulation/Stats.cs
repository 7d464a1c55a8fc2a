/*
 * Keeps named integer stats in a list where Add merges into an existing id by summing, so ids stay
 * unique unless Values is changed directly. Lookups scan the list in order, GetValue logs and
 * returns 0 for a missing id, and FromString builds a set from semicolon-separated id:value pairs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TurnBattleSimulation
{
	public class Stat
	{
		public string statId;
		public int value;

		public Stat( string statId, int value )
		{
			this.statId = statId;
			this.value = value;
		}
		
		public Stat Clone()
		{
			return new Stat( statId, value );
		}
	}

	public class Stats
	{
		private ScriptStats scriptStats;

		private List< Stat > values = new List< Stat >();


		public Stats()
		{
		}


		public List< Stat > Values
		{
			get { return values; }
		}
		
		/// <summary>
		/// Created on first access and reused after that.
		/// </summary>
		public ScriptStats ScriptStats
		{
			get
			{
				if ( scriptStats == null )
				{
					scriptStats = new ScriptStats( this );
				}
				return scriptStats;
			}
		}

		public bool IsEmpty
		{
			get { return values.Count == 0; }
		}

		public void Add( Stat value )
		{
			Add( value.statId, value.value );
		}

		public void Add( string statId, int value )
		{
			bool found = false;
			for ( int i = 0; i < values.Count; ++i )
			{
				if ( values[ i ].statId == statId )
				{
					values[ i ].value += value;
					found = true;
					break;
				}
			}

			if ( !found )
			{
				Stat stat = new Stat( statId, value );
				values.Add( stat );
			}
		}

		public int GetValueOptional( string statId, int defaultValue )
		{
			for ( int i = 0; i < values.Count; ++i )
			{
				if ( values[ i ].statId == statId )
				{
					return values[ i ].value;
				}
			}

			return defaultValue;
		}

		public int GetValue( string statId )
		{
			for ( int i = 0; i < values.Count; ++i )
			{
				if ( values[ i ].statId == statId )
				{
					return values[ i ].value;
				}
			}

			// A missing stat is logged as an error but still reads as 0; GetValueOptional avoids
			// the log.
			Debug.LogError( "Missing stat " + statId + ", returning 0" );
			return 0;
		}

		public bool HasStat( string statId )
		{
			for ( int i = 0; i < values.Count; ++i )
			{
				if ( values[ i ].statId == statId )
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Each Stat is cloned, so changing values in the copy does not touch this set; the script
		/// wrapper is not carried over.
		/// </summary>
		public Stats Clone()
		{
			Stats stats = new Stats();
			for ( int i = 0; i < values.Count; ++i )
			{
				stats.values.Add( values[ i ].Clone() );
			}
			return stats;
		}

		public static Stats FromString( string str )
		{
			Stats stats = new Stats();
			// "atk: 5; def:3;atk:2" gives atk 7 and def 3, since repeated ids are summed by Add.
			// Segments without exactly one colon, including the single empty segment of an empty
			// string, are skipped; a non-numeric value makes Convert.ToInt32 throw.
			string[ ] combination = str.Split( new char[ ] { ';' } );
			for ( int i = 0; i < combination.Length; ++i )
			{
				string[ ] pair = combination[ i ].Split( new char[ ] { ':' } );
				if ( pair.Length == 2 )
				{
					string statId = pair[ 0 ].Trim();
					int statValue = System.Convert.ToInt32( pair[ 1 ].Trim() );

					stats.Add( statId, statValue );
				}
			}
			return stats;
		}
	}
}
