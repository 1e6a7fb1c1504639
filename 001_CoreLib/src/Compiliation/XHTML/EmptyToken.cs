/*
 * A token for "<!...>" markup that reports the common Comment type and is never important, so
 * skipping unimportant tokens passes over it.
 */
using System;

namespace CoreLib.Compiliation.XHTML
{
	public struct EmptyToken : CoreLib.Compiliation.IToken
	{
		#region Properties

		public string Data { get; private set; }

		#endregion //Properties

		#region Constructors

		public EmptyToken(string value)
			: this()
		{
			this.Data = value;
		}

		#endregion //Constructors

		#region Methods

		public override string ToString()
		{
			return StringRepresentation;
		}

		#endregion //Methods

		#region IToken Members

		public string StringRepresentation
		{
			get
			{
				// Rewraps the stored body, e.g. Data "DOCTYPE html" gives "<!DOCTYPE html>".
				return "<!" + Data + ">";
			}
		}

		public int Type
		{
			get
			{
				return CoreLib.Compiliation.CommonTokenTypes.Comment;
			}
		}

		public bool IsImportant
		{
			get
			{
				return false;
			}
		}

		public string ShortRepresentation
		{
			get
			{
				return Data;
			}
		}

		#endregion
	}
}
