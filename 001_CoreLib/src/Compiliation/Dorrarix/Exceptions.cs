/*
 * Exception types for failures while building and resolving parsed structures, each descending
 * from ParserException and recording diagnostics in its Data dictionary.
 * UndefinedStructureException also gathers up to twelve of the important tokens that follow the
 * failure position, so a report shows what was still left to parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CoreLib.Compiliation.Dorrarix
{
	public class StructureCreationException : ParserException
	{
		public StructureCreationException(string message)
			: base(message)
		{
		}
	}

	public class UndefinedStructureException : StructureCreationException
	{
		#region Constructors

		/// <summary>
		/// tokens and currentStructure must be non-null, since both are read here. A currentPos at
		/// or past the end of the tokens leaves CurrentTokens empty.
		/// </summary>
		public UndefinedStructureException(bool unimportantTokensKept, IEnumerable<IToken> tokens, Branch currentStructure, int currentPos)
			: base("An undefined structure was found")
		{
			this.UnimportantTokensKept = unimportantTokensKept;
			this.Tokens = tokens;
			this.CurrentStructure = currentStructure;

			this.Data["Unimportant tokens kept"] = unimportantTokensKept;

			this.AddTokenList(tokens);

			StringBuilder builder = new StringBuilder();
			currentStructure.GetDebugString(ref builder, 0);
			this.Data["Current structure"] = builder.ToString();

			List<IToken> currentTokens = new List<IToken>(12);
			int max = 0;
			List<IToken> tokensList = tokens.ToList();
			// Each pass skips unimportant tokens and then takes one. E.g. tokens [space, a, space,
			// b] from position 0 give [a, b]. A pass adds nothing only when the list is exhausted,
			// which also ends the loop, so at most twelve tokens are taken.
			while (max < 12)
			{
				while (currentPos < tokensList.Count)
				{
					if (tokensList[currentPos].IsImportant)
						break;
					currentPos++;
				}
				if (currentPos < tokensList.Count)
				{
					currentTokens.Add(tokensList[currentPos]);
					currentPos++;
				}

				++max;
				if (currentPos >= tokensList.Count)
					break;
			}

			for (int i = 0; i < currentTokens.Count; i++)
			{
				// Keys run from "To be parsed 0" upwards, one per collected token.
				this.Data["To be parsed " + i] = currentTokens[i].StringRepresentation;
			}

			this.CurrentTokens = currentTokens;
		}

		#endregion //Constructors

		#region Properties

		public bool UnimportantTokensKept { get; private set; }

		public IEnumerable<IToken> Tokens { get; private set; }

		public IEnumerable<IToken> CurrentTokens { get; private set; }

		public Branch CurrentStructure { get; private set; }

		#endregion //Properties
	}

	public class UnexpectedSymbolException : StructureCreationException
	{
		public UnexpectedSymbolException()
			: base("Error")
		{
		}
	}

	public class PostStructureCreationException : ParserException
	{
		public PostStructureCreationException(string message)
			: base(message)
		{
		}
	}

	public class StructureNotFoundException : ParserException
	{
		#region Constructors

		public StructureNotFoundException(Branch structure, Type searchedType, string searchName)
			: base("A structure was not found.")
		{
			this.Structure = structure;
			this.SearchedType = searchedType;
			this.SearchName = searchName;

			this.Data["Searched Type"] = searchedType.ToString();
			// Both ToString calls throw NullReferenceException when searchedType or searchName is
			// null.
			this.Data["Search Name"] = searchName.ToString();

			StringBuilder builder = new StringBuilder();
			structure.GetDebugString(ref builder, 0);
			// The builder itself is stored here, whereas UndefinedStructureException stores its
			// string.
			this.Data["Structure"] = builder;
		}

		#endregion //Constructors

		#region Properties

		public Branch Structure { get; private set; }

		public Type SearchedType { get; private set; }

		public string SearchName { get; private set; }

		#endregion //Properties
	}

	/// <summary>
	/// Raised when a pointer names a define that the source does not hold.
	/// </summary>
	public class PointerDestinationNotFoundException : ParserException
	{
		/// <summary>
		/// sourceText is only recorded in Data and is not kept as a property.
		/// </summary>
		public PointerDestinationNotFoundException(string name, string sourceText)
			: base("A pointer to an undefined name was found.")
		{
			this.Name = name;
			this.Data["Pointer name"] = name;
			this.Data["Source text"] = sourceText;
		}

		public string Name { get; private set; }
	}
}
