/*
 * Declares a callback that takes a char block, start index and count, and returns an int.
 */
using System.Runtime.CompilerServices;


namespace QUT.GplexBuffers
{
public delegate int BlockReader(char[] block, int index, int number);
}
