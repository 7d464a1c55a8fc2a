/*
 * Orders higher quality first, and within the same quality, higher level first.
 */
using System.Collections.Generic;

public class HeroDataQualityComparer : Comparer<HeroData>
{
	public override int Compare(HeroData x, HeroData y)
	{
		if (y.Quality != x.Quality)
		{
			return (int)y.Quality - (int)x.Quality;
		}
		return y.Level - x.Level;
	}
}
