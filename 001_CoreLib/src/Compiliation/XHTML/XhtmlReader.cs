using CoreLib.Io;
using System.Collections.Generic;
using System.Linq;

using CoreLib.Compiliation;

namespace CoreLib.Compiliation.XHTML
{
	public static class XhtmlReader
	{
		public static XhtmlDocument Read(string data)
		{
			TokenConstructor[] constructors = new TokenConstructor[]
			{
				new WhitespaceTokenConstructor(),
				new EmptyTokenConstructor(), 
				new ScriptTokenConstructor(),
				new XhtmlStringTokenConstructor()
			}; 
			//Setup the TokenData for tokenizing
			TokenizedData td = new TokenizedData(constructors, false, data);
			//Move all the tokens to a list
			List<IToken> tokens = td.ToList();
			//Add the tokens that make it a valid document
			tokens.Insert(0, new TagToken("root", true, false, new Dictionary<string, string>()));
			// The closing root pairs with the root inserted at index 0. Input with several
			// top-level elements, or none, still forms one tree.
			tokens.Add(new TagToken("root", false, true, new Dictionary<string, string>()));
			//Make the tag tree
			Element root = Element.Read(tokens);

			XhtmlDocument doc = new XhtmlDocument();
			// The synthetic root is discarded and only its children go into the document.
			doc.Children.AddRange(root.Children);
			return doc;
		}
		public static XhtmlDocument FromFile(string path)
		{
			return Read(File.ReadAllText(path));
		}


	}

}
