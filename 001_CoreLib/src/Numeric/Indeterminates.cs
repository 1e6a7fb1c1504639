/*
 * Names the indeterminate numeric values, with each infinity carrying its sign as plus or minus
 * one.
 */
namespace CoreLib.Numeric
{
	public enum Indeterminates
	{
		NaN = 0,
		PositiveInfinity = 1,
		NegativeInfinity = -1
	}
}
