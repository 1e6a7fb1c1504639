using System;
using System.Collections.Generic;

namespace CoreLib.Compiliation.Evoriend
{
	/// <summary>
	/// The base for a cell.
	/// </summary>
	public abstract class CellBase
	{
		#region Properties

		/// <summary>
		/// Gets the type of the cell.
		/// </summary>
		public CellType Type { get; private set; }

		/// <summary>
		/// Gets or sets the item's comment.
		/// </summary>
		public abstract string CommentString { get; set; }

		public abstract bool CommentIsNewLine { get; set; }

		/// <summary>Gets or sets the value of the cell (if set to a Leaf).</summary>
		public abstract string Value { get; set; }

		/// <summary>Gets or sets a list of values for the cell (if set to a Twig).</summary>
		public abstract List<string> Values { get; protected set; }

		/// <summary>Gets or sets a branch containing child cells (if set to a Branch).</summary>
		public abstract List<CellBase> Items { get; protected set; }

		#endregion //Properites

		#region Constructors

		/// <summary>
		/// Initializes a cell.
		/// </summary>
		/// <param name="type">The type of the cell.</param>
		protected CellBase(CellType type)
		{
			// Only the list matching the type is created; the other list properties stay unset.
			this.Type = type;

			// Subclasses whose list setters throw must not use the Branch or Twig types here.
			if (type == CellType.Branch)
				this.Items = new List<CellBase>();
			else if (type == CellType.Twig)
				this.Values = new List<string>();
		}

		#endregion //Constructors
	}
}
