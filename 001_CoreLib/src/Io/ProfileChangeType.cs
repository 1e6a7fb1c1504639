/*
 * Kinds of profile change: a rename, the read-only flag, a set value, a removed entry or section,
 * or anything else.
 */
namespace CoreLib.Io
{
	public enum ProfileChangeType
	{
		Name,
		ReadOnly,
		SetValue,
		RemoveEntry,
		RemoveSection,
		Other
	}
}
