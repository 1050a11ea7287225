using System.Text;

namespace CSPLibNET2
{
	using System;
	using System.Globalization;


	/// <summary>
	/// JsonPrinter
	/// 
	/// The nual way to internally generate JSON code.
	/// One need not to worry about the comma placement or quoted value
	/// encoding.
	/// </summary>
	public class JsonPrinter
	{
		/// <summary>
		/// Types implement this to write themselves through the printer passed in, typically by
		/// calling printField.
		/// </summary>
		public interface Printable
		{
			void printJson(JsonPrinter printer);
		}

		/// <summary>
		/// Nested printers write into this same builder, so all output ends up in one buffer.
		/// </summary>
		internal StringBuilder buf;

		/// <summary>
		/// This flag decides whether the next field needs a leading comma.
		/// </summary>
		internal bool isfirst;

		internal int level;

		internal string suffix;

		public JsonPrinter()
		{
			level = 0;
			isfirst = true;
			suffix = "";
			buf = new StringBuilder();
		}

		/// <summary>
		/// A child printer shares the parent's buffer. Its suffix is the bracket that closePrinter
		/// writes.
		/// </summary>
		protected internal JsonPrinter(StringBuilder buf, int level, string suffix)
		{
			isfirst = true;
			this.level = level;
			this.buf = buf;
			this.suffix = suffix;
		}

		public static string Print(Printable obj)
		{
			JsonPrinter printer = new JsonPrinter();
			printer.printValue(obj);
			return printer.ToString();
		}

		protected internal virtual void indent()
		{
			buf.Append('\n');
			for (int i = 0; i < level; ++i)
			{
				buf.Append("\t");
			}
		}

		public override string ToString()
		{
			return buf.ToString();
		}

		/// <returns> JsonPrinter </returns>
		public virtual JsonPrinter openArrayPrinter()
		{
			buf.Append("[");
			// The caller must call closePrinter on the returned printer, not on this one, or the
			// "]" is never written.
			return new JsonPrinter(buf, level + 1, "]");
		}

		/// <returns> JsonPrinter </returns>
		public JsonPrinter openObjectPrinter()
		{
			buf.Append("{");
			return new JsonPrinter(buf, level + 1, "}");
		}

		public void closePrinter()
		{
			// Level is lowered before the indent, so the closing bracket lines up with the
			// parent's fields.
			--level;
			indent();
			buf.Append(suffix);
		}

		public void startField(string name)
		{
			startField();
			if (name != null)
			{
				// The name is escaped and wrapped in quotes.
				buf.Append(JavaScriptStringEncode(name, true));
				buf.Append(": ");
			}
		}

		public void startField()
		{
			if (isfirst)
			{
				isfirst = false;
			}
			else
			{
				// The comma goes before the newline of every field except the first.
				buf.Append(",");
			}
			indent();
		}

		public void printValue(string value)
		{
			if (value == null)
			{
				buf.Append("null");
			}
			else
			{
				buf.Append(JavaScriptStringEncode(value, true));
			}
			// Only this overload marks a value as written. The int, bool and Printable overloads
			// leave isfirst alone.
			isfirst = false;
		}

		public void printValue(byte[] value)
		{
			printValue(B64.atos(value));
		}

		public void printValue(int value)
		{
			buf.Append(Convert.ToString(value));
		}

		public void printValue(bool value)
		{
			// JSON literals are lowercase.
			buf.Append(value ? "true" : "false");
		}

		public void printValue(Printable obj)
		{
			obj.printJson(this);
		}

		public void printField(string fieldName, string fieldValue)
		{
			// A null value leaves out the whole field. It does not print null.
			if (fieldValue != null)
			{
				startField(fieldName);
				printValue(fieldValue);
			}
		}

		public void printField(string fieldName, DateTimeOffset? fieldValue)
		{
			if (fieldValue != null)
			{
				startField(fieldName);
				// The text comes from DateTimeOffset's ToString under the current culture.
				printValue(fieldValue.ToString());
			}
		}

		public void printField(string fieldName, int fieldValue)
		{
			startField(fieldName);
			printValue(fieldValue);
		}

		public void printField(string fieldName, bool fieldValue)
		{
			startField(fieldName);
			printValue(fieldValue);
		}

		public void printField(string fieldName, byte[] fieldValue)
		{
			if (fieldValue != null)
			{
				startField(fieldName);
				printValue(fieldValue);
			}
		}

		public void printField(string fieldName, Printable fieldValue)
		{
			if (fieldValue != null)
			{
				startField(fieldName);
				printValue(fieldValue);
			}
		}

		public void printField(string fieldName, byte[][] fieldValue)
		{
			// A null or empty array leaves out the field entirely, so no "[]" is ever printed.
			if (fieldValue != null && fieldValue.Length != 0)
			{
				startField(fieldName);
				JsonPrinter array = openArrayPrinter();
				for (int i = 0; i < fieldValue.Length; ++i)
				{
					array.startField();
					array.printValue(fieldValue[i]);
				}
				array.closePrinter();
			}
		}

		public void printField(string fieldName, string[] fieldValue)
		{
			if (fieldValue != null && fieldValue.Length != 0)
			{
				startField(fieldName);
				JsonPrinter array = openArrayPrinter();
				for (int i = 0; i < fieldValue.Length; ++i)
				{
					array.startField();
					array.printValue(fieldValue[i]);
				}
				array.closePrinter();
			}
		}

		public void printField(string fieldName, Printable[] fieldValue)
		{
			if (fieldValue != null && fieldValue.Length != 0)
			{
				startField(fieldName);
				JsonPrinter array = openArrayPrinter();
				for (int i = 0; i < fieldValue.Length; ++i)
				{
					array.startField();
					array.printValue(fieldValue[i]);
				}
				array.closePrinter();
			}
		}

		/// <summary>
		/// Encodes the characters in string so that they are compatible
		/// and can be encoded in JavaScript.
		/// </summary>
		/// <param name="value">
		/// The value that is to be encoded.
		/// </param>
		/// <returns>
		/// The encoded string.
		/// </returns>
		private static string JavaScriptStringEncode(string value)
		{
			return JavaScriptStringEncode(value, false);
		}

		/// <summary>
		/// Encodes the characters in string so that they are compatible
		/// and can be encoded in JavaScript.
		/// </summary>
		/// <param name="value">
		/// The value that is to be encoded.
		/// </param>
		/// <param name="addDoubleQuotes">
		/// To specify whether the string should be enclosed with double quotes.
		/// </param>
		/// <returns>
		/// The encoded string.
		/// </returns>
		private static string JavaScriptStringEncode(string value, bool addDoubleQuotes)
		{
			string encodedValue = JavaScriptStringEncodeInternal(value);
			return addDoubleQuotes ? '\"' + encodedValue + '\"' : encodedValue;
		}

		/// <summary>
		/// Performs the actual encoding of a string to be compatible and
		/// able to represent as a JavaScript string.
		/// </summary>
		/// <param name="value">
		/// The value that is to be encoded.
		/// </param>
		/// <returns>
		/// The encoded string.
		/// </returns>
		private static string JavaScriptStringEncodeInternal(string value)
		{
			// An empty string encodes to empty. printValue then wraps it, giving "".
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			StringBuilder b = null;

			int startIndex = 0;
			int count = 0;
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];

				if (CharRequiresJavaScriptEncoding(c))
				{
					if (b == null)
					{
						// The builder is created only at the first character that needs escaping.
						// Strings that need none are returned as the same instance.
						b = new StringBuilder(value.Length + 5);
					}

					if (count > 0)
					{
						b.Append(value, startIndex, count);
					}

					// The pending unescaped run is copied before the escape, so the output keeps
					// the original order.
					startIndex = i + 1;
					count = 0;
				}

				switch (c)
				{
					case '\b':
						b.Append("\\b");
						break;
					case '\t':
						b.Append("\\t");
						break;
					case '\n':
						b.Append("\\n");
						break;
					case '\f':
						b.Append("\\f");
						break;
					case '\r':
						b.Append("\\r");
						break;
					case '\"':
						b.Append("\\\"");
						break;
					case '\\':
						b.Append("\\\\");
						break;
					default:
						if (CharRequiresJavaScriptEncoding(c))
						{
							AppendCharAsUnicodeJavaScript(b, c);
						}
						else
						{
							count++;
						}
					break;
				}
			}

			if (b == null)
			{
				return value;
			}

			if (count > 0)
			{
				b.Append(value, startIndex, count);
			}

			return b.ToString();
		}

		/// <summary>
		/// Determines whether the character needs to be encoded.
		/// </summary>
		/// <param name="c">
		/// The character to check.
		/// </param>
		/// <returns>
		/// True if the character needs to be encoded; false otherwise.
		/// </returns>
		private static bool CharRequiresJavaScriptEncoding(char c)
		{
			// Besides the JSON-required escapes, this also escapes characters that are significant
			// to HTML and to JavaScript line parsing.
			return c < 0x20        // Control chars
							|| c == '\"'      // Quote
							|| c == '\\'      // Backslash
							|| c == '\''      // Apostrophe
							|| c == '<'       // To prevent </script>
							|| c == '>'       // To be on the safe side
							|| c == '&'       // Per HTML 3.2
							|| c == '\x85'    // New line
							|| c == '\x2028'  // Line separator
							|| c == '\x2029'; // Paragraph separator
		}

		/// <summary>
		/// Appends a character by unicode encoding format.
		/// </summary>
		/// <param name="builder">
		/// The <see cref="StringBuilder"/> to append to.
		/// </param>
		/// <param name="c">
		/// The character to append.
		/// </param>
		private static void AppendCharAsUnicodeJavaScript(StringBuilder builder, char c)
		{
			builder.Append("\\u");
			builder.Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
		}
	}
}
