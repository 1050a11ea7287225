/*
 * Console debugging helpers that write arrays as hex, with one overload per element type and
 * range. Each prints a name, a count in brackets, and space-separated values without zero padding.
 */
using System;

namespace CSPLibNET2
{
	public class PrintUtils
	{
		public static void print(String name, byte[] arr)
		{
			System.Console.Write(name + "[" + arr.Length + "] = {");
			for (int i = 0; i < arr.Length; i++)
				System.Console.Write(arr[i].ToString("x") + " ");
			System.Console.WriteLine("}");
		}
		public static void print(String name, uint[] arr)
		{
			System.Console.Write(name + "[" + arr.Length + "] = {");
			for (int i = 0; i < arr.Length; i++)
				System.Console.Write(arr[i].ToString("x") + " ");
			System.Console.WriteLine("}");
		}
		/// <summary>
		/// The count printed is length, not arr.Length, and the offset overloads start reading at
		/// arr[offset].
		/// </summary>
		public static void print(String name, uint[] arr, int length)
		{
			System.Console.Write(name + "[" + length + "] = {");
			for (int i = 0; i < length; i++)
				System.Console.Write(arr[i].ToString("x") + " ");
			System.Console.WriteLine("}");
		}
		public static void print(String name, uint[] arr, int offset, int length)
		{
			System.Console.Write(name + "[" + length + "] = {");
			for (int i = 0; i < length; i++)
				System.Console.Write(arr[i + offset].ToString("x") + " ");
			System.Console.WriteLine("}");
		}
		public static void print(String name, byte[] arr, int offset, int length)
		{
			System.Console.Write(name + "[" + length + "] = {");
			// This byte overload prints upper-case digits, unlike the whole-array byte overload.
			for (int i = 0; i < length; i++)
				System.Console.Write(arr[i + offset].ToString("X") + " ");
			System.Console.WriteLine("}");
		}
		/// <summary>
		/// Prints from the highest index down with no separators or padding, so {0x1, 0xAB} prints
		/// "AB1".
		/// </summary>
		public static void printBuf(String name, uint[] arr, int length)
		{
			System.Console.Write(name + " = ");
			for (int i = length - 1; i >= 0; i--)
				System.Console.Write(arr[i].ToString("X"));
			System.Console.WriteLine("");
		}
	}
}
