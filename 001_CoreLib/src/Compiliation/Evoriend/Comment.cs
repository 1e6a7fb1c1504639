/*
 * A cell that carries only comment text and its new-line flag; reading or writing Items, Value or
 * Values throws NotSupportedException.
 */
using System;
using System.Collections.Generic;

namespace CoreLib.Compiliation.Evoriend
{
	public sealed class Comment : CellBase
	{
		#region Properties

		/// <summary>
		/// The base constructor sets neither Items nor Values for CellType.Comment, so constructing
		/// a Comment never reaches these throwing setters.
		/// </summary>
		public override List<CellBase> Items
		{
			get
			{
				throw new NotSupportedException();
			}
			protected set
			{
				throw new NotSupportedException();
			}
		}

		public override string CommentString { get; set; }

		public override bool CommentIsNewLine { get; set; }

		public override string Value
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public override List<string> Values
		{
			get
			{
				throw new NotSupportedException();
			}
			protected set
			{
				throw new NotSupportedException();
			}
		}

		#endregion //Properties

		#region Constructors

		public Comment(string comment)
			: base(CellType.Comment)
		{
			this.CommentString = comment;
		}

		#endregion //Constructors
	}
}
