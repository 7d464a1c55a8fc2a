/*
 * Masks listed words in chat text with asterisks, using a character trie loaded from the
 * word_filter text resource. Init splits the resource into lines and adds each line to the trie,
 * lowercased and with whitespace removed. Until Init runs the trie is empty, and Filter returns
 * the text unchanged. Filter walks the message and, at each non-whitespace position, asks the trie
 * for the longest listed word starting there, also skipping whitespace in the message. It then
 * replaces that whole span with the same number of asterisks.
 */
using UnityEngine;
using System.Collections.Generic;

class WorldFilterNode
{
	private const bool IGNORE_WHITESPACES = true;
	/// <summary>
	/// Child nodes keyed by lowercase character; null until a word passes through this node.
	/// </summary>
	Dictionary<char, WorldFilterNode> nodes;
	/// <summary>
	/// Set when a listed word ends at this node.
	/// </summary>
	bool isMatch;

	public WorldFilterNode()
	{
	}

	public void AddWord(string word, int offset = 0)
	{
		if (offset == word.Length)
		{
			isMatch = true;
			return;
		}

		char next = char.ToLower(word[offset]);

		// Whitespace in list entries is skipped, so "bad word" also matches "badword". An entry
		// that is all whitespace past this point ends at this node.
		while (char.IsWhiteSpace(next))
		{
			++offset;

			if (offset == word.Length)
			{
				isMatch = true;
				return;
			}

			next = char.ToLower(word[offset]);
		}

		if (nodes == null)
		{
			nodes = new Dictionary<char, WorldFilterNode>();
		}

		WorldFilterNode node;
		if (!nodes.TryGetValue(next, out node))
		{
			node = new WorldFilterNode();
			nodes.Add(next, node);
		}

		node.AddWord(word, offset + 1);
	}

	public bool HasWord(string str, int offset, out int offsetEnd)
	{
		Dictionary<char, WorldFilterNode> currentNodes = nodes;
		bool found = false;
		offsetEnd = 0;

		while (offset < str.Length && currentNodes != null)
		{
			char next = char.ToLower(str[offset]);

			// If the input ends in whitespace, next stays a whitespace character. No node has
			// whitespace as a key, so the lookup below stops the walk.
			while (char.IsWhiteSpace(next))
			{
				++offset;

				if (offset == str.Length)
				{
					break;
				}

				next = char.ToLower(str[offset]);
			}

			WorldFilterNode node;

			if (!currentNodes.TryGetValue(next, out node))
			{
				break;
			}
			else
			{
				// The walk continues after a match so the longest word wins. For example, with
				// "ab" and "abc" listed, "abcd" at offset 0 gives offsetEnd 3.
				if (node.isMatch)
				{
					found = true;
					offsetEnd = offset + 1;
				}

				++offset;
				currentNodes = node.nodes;
			}
		}

		return found;
	}
}
public class WorldFilter
{
	static WorldFilter instance;
	WorldFilterNode root = new WorldFilterNode();
	System.Text.StringBuilder sb = new System.Text.StringBuilder();

	public static WorldFilter Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new WorldFilter();
			}

			return instance;
		}
	}

	public void Init()
	{
		TextAsset wordFilterFile = Resources.Load<TextAsset>("word_filter");

		if (wordFilterFile != null)
		{
			char[] newLine = { '\n', '\r' };
			// Splitting on both '\n' and '\r' and removing empty entries handles CRLF line
			// endings.
			var words = wordFilterFile.text.Split(newLine, System.StringSplitOptions.RemoveEmptyEntries);

			for (int i = 0; i < words.Length; ++i)
			{
				root.AddWord(words[i]);
			}
		}
	}

	public string Filter(string message)
	{
		int messageLenght = message.Length;
		int i = 0;
		// The builder is shared by all calls and reset at the start of each one.
		sb.Length = 0;

		while(i < messageLenght)
		{
			int end;

			if (!char.IsWhiteSpace(message[i]) && root.HasWord(message, i, out end))
			{
				// The mask also covers whitespace skipped inside the match. For example, with "ab"
				// listed, "a b" becomes "***".
				sb.Append('*', end - i);
				i = end;
			}
			else
			{
				sb.Append(message[i]);
				++i;
			}
		}

		return sb.ToString();
	}
}
