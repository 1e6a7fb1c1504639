/*
 * Cell kinds; CellBase creates Items for Branch and Values for Twig.
 */
namespace CoreLib.Compiliation.Evoriend
{
	public enum CellType
	{
		Leaf,
		Twig,
		Branch,
		Comment,
	}
}
