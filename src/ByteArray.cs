/*
 * Wraps a raw byte array passed into and returned by Compression.
 */
using UnityEngine;

namespace RalneRex
{
    public class ByteArray
    {
        public byte[] data;
    }
}
