/*
 * Checks Compression against exact expected byte layouts and round trips. The helpers build a
 * Compression from key strings, compress ASCII text, and put the expected body after a 64-byte
 * header that is zero except for a first byte of 1.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace RalneRex.Tests
{
    /// <summary>
    /// One class, so that the test capturing standard output never runs beside another that logs.
    /// </summary>
    public class CompressionTests
    {
        private static Compression Build(params string[] keys)
        {
            return new Compression(new StringList {strings = keys.ToList()});
        }

        private static byte[] Compress(Compression compression, string input)
        {
            return compression.Compress(new ByteArray {data = Encoding.ASCII.GetBytes(input)}).data;
        }

        private static byte[] WithHeader(params byte[] body)
        {
            var header = new byte[64];
            header[0] = 1;
            return header.Concat(body).ToArray();
        }

        [Fact]
        public void CompressWritesHeaderLiteralsKeyTokensAndEscapedZero()
        {
            // "dog" is key 1 once the keys are sorted.
            var output = Compress(Build("dog", "cat"), "xdog\0");

            // 'x' passes through as a literal, 0, 1, 0 is the token for key 1, and 0, 0xFF, 0xFF
            // is what the input's zero byte is expected to become.
            Assert.Equal(WithHeader((byte)'x', 0, 1, 0, 0, 0xFF, 0xFF), output);
        }

        [Fact]
        public void DecompressGivesBackTheInputAndLogsEachKeyCount()
        {
            // Holds two keys, a zero byte, a match that breaks off ("hel ") and one left open ("wor").
            const string input = "hello world\0hel hello wor";
            var compression = Build("world", "hello");
            var compressed = new ByteArray {data = Compress(compression, input)};

            var log = new StringWriter();
            var stdout = Console.Out;
            // Standard output is redirected so the counts Decompress logs can be read back, and
            // the finally block restores it even if Decompress throws.
            Console.SetOut(log);
            ByteArray output;
            try
            {
                output = compression.Decompress(compressed);
            }
            finally
            {
                Console.SetOut(stdout);
            }

            Assert.Equal(input, Encoding.ASCII.GetString(output.data));
            var lines = log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            // The lines are sorted before comparing, so the order of logging does not matter; the
            // broken-off "hel " and the open "wor" must not add to either count.
            Assert.Equal(new[] {"hello : 2", "world : 1"}, lines.OrderBy(l => l));
        }

        [Fact]
        public void MatcherStepsOnToTheNextSortedKeyAfterAMismatch()
        {
            // Once sorted, "abc" is key 0 and "abd" is key 1, so the expected token shows the
            // matcher moving on after the third byte fails.
            Assert.Equal(WithHeader(0, 1, 0), Compress(Build("abc", "abd"), "abd"));
        }

        [Fact]
        public void OneCharacterKeyGivesItsTokenAndRoundTrips()
        {
            var compression = Build("a", "hello");
            var compressed = Compress(compression, "a cat");

            // Both one-letter "a"s become 0, 0, 0, the token for key 0, and the other characters
            // pass through as literals.
            Assert.Equal(WithHeader(0, 0, 0, (byte)' ', (byte)'c', 0, 0, 0, (byte)'t'), compressed);
            var output = compression.Decompress(new ByteArray {data = compressed});
            Assert.Equal("a cat", Encoding.ASCII.GetString(output.data));
        }
    }
}
