/*
 * Splits a line of text into words on a set of delimiter characters and reads them back as
 * strings, floats or integers. Parsing happens once, in the constructor, in two passes: the first
 * counts the words and the second fills an array of that size. A run of delimiters acts as one
 * separator, while a leading delimiter gives an empty first word, so " a" yields "" and "a".
 * Numeric reads use the culture in cf, or the current culture when cf is null, and return a fixed
 * value instead of throwing.
 */
using System;
using System.Globalization;

namespace VisimBox
{
	/// <summary>
	/// Advanced string lite class, for parsing text.
	/// </summary>
	public class StringParser
	{
		protected string BasicString; // Basic Input data string
		protected string[] _Words;	  // list of separeted words
		protected char[] Delimiter;  // list of used delimiters (default contains only space char ' ').
		/// <summary>
		/// Null unless the culture constructor sets it; null means the current culture is used.
		/// </summary>
		public CultureInfo cf;
		#region Properies & Operators

        public int WordCount { get { return _Words.Length; } }

        public string this[int index]
        {
            get
            {
                // An index past the end gives null rather than an exception, but a negative index
                // still throws.
                if (index >= _Words.Length) return null;
                else return _Words[index];
            }
        }

		#endregion

        /// <summary>
        /// Leaves the word array and delimiters null, so a derived class must set them before any
        /// member reads them.
        /// </summary>
        protected StringParser() { }

		/// <summary>
		/// Constructor: string with delimiter ' ' (space) is used.
		/// </summary>
		/// <param name="str"></param>
		public StringParser(string str, CultureInfo cff)
		{
			this.BasicString			= str;
			this.Delimiter				= new char[1];
			this.Delimiter[0]			= ' ';
			
			this.Parse();
			// The culture is stored after parsing, because parsing does not use it.
			this.cf = cff;
		}

        public StringParser(string str)
            : this(str, (CultureInfo)null) { }

		public StringParser(string str, char delimiter)
		{
			this.BasicString			= str;
			this.Delimiter				= new char[1];
			this.Delimiter[0]			= delimiter;
			
			this.Parse();
			this.cf = null;
		}

		public StringParser(string str, char[] delimiters)
		{
			this.BasicString			= str;
			this.Delimiter				= delimiters;

			this.Parse();
		}

		private bool IsDelimiter(char c)
		{
			for (int i = 0; i < this.Delimiter.Length; i++ )
			{
				if (this.Delimiter[i] == c) return true;
			}
			return false;
		}

		private void Parse()
		{
			int count = 0;
			string actStr = this.BasicString;		
			while(true)
			{
				// First pass: each delimiter run followed by more text adds one to count, and
				// trailing delimiters end the scan. For "a  b", the run at index 1 is skipped to
				// index 3, count becomes 1, and the scan stops on "b".
				int idx = actStr.IndexOfAny(this.Delimiter);  // find first occurence of the delimiter
				if (idx == -1)	 // no delimiters in string anymore
				{
					break;
				}
				if (idx == actStr.Length - 1)  // last char is delimiter
				{
					break;
				}

				while ((idx < actStr.Length)  &&  this.IsDelimiter(actStr[idx])) idx++;
				count++;
                if (idx > actStr.Length - 1)
                    break;
                
                actStr = actStr.Substring(idx);
			}

			// With no separating delimiter, the whole string, even an empty one, is the only word.
			if (count == 0)  // no delimiters detected
			{
				this._Words = new string[1];
				this._Words[0] = this.BasicString;
			}
			else
			{
				 count ++; // first string and all following
				_Words = new string[count];

				actStr = this.BasicString;
				// Second pass: cut each word at its first delimiter, skip the run, and continue
				// with the rest. The last word is whatever remains once no delimiter is left.
				for (int i = 0; i < _Words.Length; i++)
				{	
					int idx = actStr.IndexOfAny(this.Delimiter);  // find first occurence of the delimiter
					if (idx == -1)
					{
						this._Words[i] = actStr;
						return;
					}
					this._Words[i] = actStr.Substring(0,idx);
					while ((idx < actStr.Length)  &&  this.IsDelimiter(actStr[idx])) idx++;
					if (idx > actStr.Length - 1) return;
					actStr = actStr.Substring(idx);
				}
			}
		}

		public string GetWord(int idx)
		{
            return this[idx];
		}

        public bool IsFloat(int idx)
        {
			if (idx >= _Words.Length) return false;
			else
			{
				try 
                {
                    float f;
                    // The text is parsed as a double and then narrowed, so "1e39" still counts as
                    // a float, becoming infinity.
                    if (cf != null)
                        f = (float)Convert.ToDouble(_Words[idx], cf);
                    else
                        f = (float)Convert.ToDouble(_Words[idx]);
					return true;
				}
				catch
				{
					return false;
				}
			}
        }

        public bool IsInteger(int idx)
        {
			// Decimal text such as "3.5" is not an integer here, because Convert.ToInt32 rejects
			// it.
			if (idx >= _Words.Length) return false;
			else
			{
				try 
                {
                    int i;
                    if (cf != null)
                        i = Convert.ToInt32(_Words[idx], cf);
                    else
                        i = Convert.ToInt32(_Words[idx]);
					return true;
				}
				catch
				{
					return false;
				}
			}
        }

		public float GetFloat(int idx)
		{
			// NaN marks both a missing word and unparseable text.
			if (idx >= _Words.Length) return float.NaN;
			else
			{
				try 
                {
                    float f;
                    if (cf != null)
                        f = (float)Convert.ToDouble(_Words[idx], cf);
                    else
                        f = (float)Convert.ToDouble(_Words[idx]);
					return f;
				}
				catch
				{
					return float.NaN;
				}
			}
		}

		public int GetInteger(int idx)
		{
			// 0 is also returned for a missing or unparseable word, so IsInteger is needed to tell
			// those cases apart from a real 0.
			if (idx >= _Words.Length) return 0;
			else
			{
				try 
                {
                    int i;
                    if (cf != null)
                        i = Convert.ToInt32(_Words[idx], cf);
                    else
                        i = Convert.ToInt32(_Words[idx]);
					return i;
				}
				catch
				{
					return 0;
				}
			}
		}
	}
}
