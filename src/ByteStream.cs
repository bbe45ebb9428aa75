/*
 * Reads or writes floats, bools, ints, strings, vectors and quaternions in binary over a memory
 * stream. The empty constructor sets up only a writer and the byte-array one only a reader, so an
 * instance either writes or reads, and calling the other half throws a NullReferenceException.
 * Values must be read back in the same order and types they were written.
 */
using UnityEngine;
using System.IO;

public class ByteStream
{
    private const int kDefaultMemoryStreamSize = 256;
    private MemoryStream ms;
    private BinaryWriter bw;
    private BinaryReader br;

    public ByteStream()
    {
        ms = new MemoryStream(kDefaultMemoryStreamSize);
        bw = new BinaryWriter(ms);
    }

    public ByteStream(byte[] bytes)
    {
        ms = new MemoryStream(bytes);
        br = new BinaryReader(ms);
    }

    public byte[] Bytes
    {
        // Copies the bytes up to the stream's length, not its spare capacity.
        get { return ms.ToArray(); }
    }

    public void Serialize(float a)
    {
        bw.Write(a);
    }

    public void Deserialize(ref float a)
    {
        a = br.ReadSingle();
    }

    public void Serialize(bool a)
    {
        bw.Write(a);
    }

    public void Deserialize(ref bool a)
    {
        a = br.ReadBoolean();
    }

    public void Serialize(int a)
    {
        bw.Write(a);
    }

    public void Deserialize(ref int a)
    {
        a = br.ReadInt32();
    }


    /// <summary>
    /// Written as three four-byte floats, x then y then z, so 12 bytes in all.
    /// </summary>
    public void Serialize(Vector3 a)
    {
        bw.Write(a.x);
        bw.Write(a.y);
        bw.Write(a.z);
    }

    public void Deserialize(ref Vector3 a)
    {
        a.x = br.ReadSingle();
        a.y = br.ReadSingle();
        a.z = br.ReadSingle();
    }

    public void Serialize(Quaternion a)
    {
        bw.Write(a.x);
        bw.Write(a.y);
        bw.Write(a.z);
        bw.Write(a.w);
    }

    public void Deserialize(ref Quaternion a)
    {
        a.x = br.ReadSingle();
        a.y = br.ReadSingle();
        a.z = br.ReadSingle();
        a.w = br.ReadSingle();
    }

    public void Serialize(string a)
    {
        bw.Write(a);
    }

    public void Deserialize(ref string a)
    {
        a = br.ReadString();
    }
}
