/*
 * Holds size settings for generated ground, plus a generic change tracker: Refresh keeps one
 * result asset per parent and reports whether new info differs from what it last stored.
 */
using UnityEngine;

namespace SA1
{
    [System.Serializable]
    public class GroundGeneratorInfo
	{
		public float width;
		public float height;

		public bool Equals(GroundGeneratorInfo other)
		{
			if (other == null) 
			{
				return false;
			}

			return other.width == width && other.height == height;
		}

		public GroundGeneratorInfo Clone()
		{
			return ( GroundGeneratorInfo ) this.MemberwiseClone ();
		}
	}

	public class Regenerator< T >: ScriptableObject
	{
		public Object Parent;

		public virtual bool UpdateResult( T info )
		{
			return false;
		}

		public static bool Refresh< C >( Object parent, ref C lastResult, T newInfo ) where C: Regenerator< T >
		{
			// A result made for another parent is replaced rather than reused.
			if ( lastResult == null || lastResult.Parent != parent ) 
			{
				lastResult = ScriptableObject.CreateInstance< C >();
				lastResult.Parent = parent;
			}

			return lastResult.UpdateResult( newInfo );
		}
	}

	public class GroundGeneratorResult: Regenerator< GroundGeneratorInfo >
	{
		[SerializeField]
		private GroundGeneratorInfo Result;

		public override bool UpdateResult( GroundGeneratorInfo info )
		{
			if ( !info.Equals( Result ) )
			{
				// A copy is stored so that later edits to the caller's info register as a change;
				// the first call, with Result null, returns true.
				Result = info.Clone();
				return true;
			}

			return false;
		}
	}
}
