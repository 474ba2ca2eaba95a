/*
 * Shrinks byte data by replacing runs that equal dictionary strings with three-byte tokens, and
 * expands those tokens back. The constructor turns the dictionary into ASCII keys in sorted order.
 * Compress and Decompress both address tokens by that sorted position, so both sides must use the
 * same dictionary contents. Output begins with a 64-byte header made of a version int and fifteen
 * zero ints.
 */
using System;
using System.Collections.Generic;
using System.IO;
// ReSharper disable UnusedMember.Local
using UnityEngine;
using System.Linq;
using Encoding = System.Text.Encoding;

namespace RalneRex
{
    public class Compression
    {
        private const int VERSION = 1;

        public Compression(StringList dictionary)
        {
            _dict = dictionary;
            // Tokens store positions in this sorted list, so reordering the asset's list alone
            // leaves the encoding unchanged, but adding or removing strings shifts the positions.
            var sortedKeyList = dictionary.strings.OrderBy(k => k).ToList();
            for (var i = 0; i < sortedKeyList.Count; i++)
            {
                var str = sortedKeyList[i];
                _cache_keys.Add(Encoding.ASCII.GetBytes(str));
                // IndexOf returns the first occurrence, so duplicate strings all map to the same
                // original position.
                _cache_indexes.Add(dictionary.strings.IndexOf(str));
            }
            _cache_size = _cache_keys.Count;
        }
        
        public ByteArray Compress(ByteArray data)
        {
            var outMem = new MemoryStream();
            var outBin = new BinaryWriter(outMem);
            var inMem = new MemoryStream(data.data);
            BinaryReader reader = new BinaryReader(inMem);
            
            outBin.Write(VERSION);
            for (var i = 0; i < 15; i++) outBin.Write(0);
            
            // Holds the bytes consumed by the match in progress, so they can be written out
            // literally if the match fails.
            var cmpCache = new byte[1024];
            // cacheEmpty means no match is in progress, cacheCounter is the sorted index of the
            // candidate key, and index counts the bytes matched so far.
            var cacheEmpty = true;
            byte[] compareKey = null;
            var index = 0;
            var cacheCounter = 0;
            while (inMem.Position < inMem.Length)
            {
                var find = false;
                
                var b = reader.ReadByte();
                if (cacheEmpty)
                {
                    if (b == 0)
                    {
                        // A literal zero would be read as a token marker, so it is escaped as a
                        // zero followed by short -1, which takes three bytes.
                        outBin.Write((byte)0);
                        outBin.Write((short)-1);
                    }
                    else
                    {
                        // Takes the first key in sorted order that starts with b. With keys "ab"
                        // and "abc" and input "abc", 'a' picks "ab", 'b' completes it and emits
                        // its token, and 'c' is then written literally.
                        for (var i = 0; i < _cache_size; i++)
                        {
                            if (b != _cache_keys[i][0]) continue;
                            cacheEmpty = false;
                            cmpCache[0] = b;
                            cacheCounter = i;
                            index = 1;
                            find = true;
                            // A one-byte key is complete at once and is emitted as a token
                            // straight away.
                            if (index >= _cache_keys[i].Length)
                            {
                                outBin.Write((byte)0);
                                outBin.Write((short)cacheCounter);
                                cacheEmpty = true;
                            }
                            break;
                        }
                        
                        //not found
                        if (find) continue;
                        outBin.Write(b);
                    }
                }
                else
                {
                    compareKey = _cache_keys[cacheCounter];
                    cmpCache[index] = b;
                    if (b == compareKey[index])
                    {
                        // continue
                        index++;
                        if (index >= compareKey.Length)
                        {
                            cacheEmpty = true;
                            outBin.Write((byte)0);
                            // The zero marker is followed by the key's sorted index, written as a
                            // two-byte short.
                            outBin.Write((short)cacheCounter);
                        }
                    }
                    else
                    {
                        // search next cache

                        for (var i = cacheCounter + 1; i < _cache_size; i++)
                        {
                            var isMatching = true;
                            compareKey = _cache_keys[i];
                            // Compares the buffered bytes, including the current one at position
                            // index, against a later key. Only keys after the current candidate
                            // are tried.
                            for (var j = 0; j <= index; j++)
                            {
                                if (cmpCache[j] == compareKey[j]) continue;
                                isMatching = false;
                                break;
                            }

                            if (!isMatching) continue;

                            // find match
                            cacheCounter = i;
                            // The current byte has already been checked, so the match now covers
                            // index+1 bytes.
                            index++;
                            find = true;
                            if (index >= compareKey.Length)
                            {
                                outBin.Write((byte)0);
                                outBin.Write((short)cacheCounter);
                                cacheEmpty = true;
                            }
                            break;

                        }
                        
                        if (find) continue;
                        
                        // On failure the buffered prefix is written raw, and the current byte is
                        // written on its own instead of being tried as the start of a new match.
                        outBin.Write(cmpCache, 0, index);
                        if (b == 0)
                        {
                            outBin.Write((byte)0);
                            outBin.Write((short)-1);
                        }
                        else
                        {
                            outBin.Write(b);
                        }
                        cacheEmpty = true;
                    }
                }

            }

            // If the input ends mid-match, the buffered bytes are still pending, so they are
            // written raw.
            if (!cacheEmpty) outBin.Write(cmpCache, 0, index);
            
            outBin.Close();
            reader.Close();
            
            return new ByteArray {data = outMem.ToArray()};
        }

        public ByteArray Decompress(ByteArray data)
        {
            var outMem = new MemoryStream();
            var outBin = new BinaryWriter(outMem);
            var inMem = new MemoryStream(data.data);
            BinaryReader reader = new BinaryReader(inMem);
            
            var matched = new Dictionary<int, int>();
            
            var version = reader.ReadInt32();
            // Skips the fifteen reserved header ints. The version value plays no further part in
            // decoding.
            for (var i = 0; i < 15; i++) reader.ReadInt32();
            
            while (inMem.Position < inMem.Length)
            {
                var b = reader.ReadByte();
                // Any nonzero byte is literal, while a zero always starts a three-byte token.
                if (b != 0)
                {
                    outBin.Write(b);
                    continue;
                }

                var idx = reader.ReadInt16();
                // A value of -1 restores an escaped zero, and any other value indexes the sorted
                // key list.
                if (idx == -1)
                {
                    outBin.Write((byte)0);
                }
                else
                {
                    outBin.Write(_cache_keys[idx]);
                    // Counts how often each key was expanded. The counts are logged per key after
                    // decoding.
                    if (!matched.ContainsKey(idx)) matched.Add(idx, 1);
                    else matched[idx]++;
                }
            }

            outBin.Close();
            reader.Close();
            
            var output = new ByteArray {data = outMem.ToArray()};

            foreach (var pair in matched)
            {
                Debug.Log(Encoding.ASCII.GetString(_cache_keys[pair.Key]) + " : " + pair.Value);
            }
            
            return output;
        }

        private StringList _dict;
        /// <summary>
        /// Holds the ASCII bytes of each dictionary string in sorted order. A token's index refers
        /// to this list.
        /// </summary>
        private List<byte[]> _cache_keys = new List<byte[]>();
        private List<int> _cache_indexes = new List<int>();
        private int _cache_size;
        private System.Random _rnd = new System.Random();
    }
}
