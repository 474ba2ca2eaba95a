/*
 * Reads the file named by the first argument and builds a Compression whose keys are the remaining
 * arguments, in the order given. It compresses the bytes, decompresses the result with the same
 * object, and prints the three sizes and whether the round trip reproduced the input.
 */
using System;
using System.IO;
using System.Linq;

namespace RalneRex
{
    /// <summary>
    /// Compresses FILE against the given keys, decompresses it again and prints the sizes and
    /// whether the bytes came back equal.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- FILE KEY [KEY...]");
                // Exit code 2 marks wrong usage; a finished run returns 0 even when the bytes
                // differ.
                return 2;
            }

            var dictionary = new StringList {strings = args.Skip(1).ToList()};
            var compression = new Compression(dictionary);
            var input = new ByteArray {data = File.ReadAllBytes(args[0])};
            var compressed = compression.Compress(input);
            var decompressed = compression.Decompress(compressed);

            Console.WriteLine("input: " + input.data.Length + " bytes");
            Console.WriteLine("compressed: " + compressed.data.Length + " bytes");
            Console.WriteLine("decompressed: " + decompressed.data.Length + " bytes");
            Console.WriteLine("round trip: " + (input.data.SequenceEqual(decompressed.data) ? "equal" : "DIFFERENT"));
            return 0;
        }
    }
}
