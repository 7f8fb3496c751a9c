// Stand-in for the NSS library's file layout: one file holds the tree of storages and streams.
// Layout: "NSS1", then per storage its element count and, per element, a kind byte (0 storage, 1 stream),
// its name and time; a stream adds its flags, its property block (Int32 length, bytes) and its bytes
// (deflated when the stream was made with COMPRESS).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Perception.NSS
{
    internal static class NssFileFormat
    {
        private const string Magic = "NSS1";

        internal static void Write(string fileName, NssStorage root)
        {
            string temp = fileName + ".tmp";
            using (var writer = new BinaryWriter(File.Create(temp), Encoding.UTF8))
            {
                writer.Write(Magic);
                WriteStorage(writer, root);
            }
            if (File.Exists(fileName))
                File.Delete(fileName);
            File.Move(temp, fileName);
        }

        private static void WriteStorage(BinaryWriter writer, NssStorage storage)
        {
            writer.Write(storage.Elements.Count);
            foreach (var element in storage.Elements)
            {
                var stream = element.Value as NssStream;
                writer.Write((byte)(stream == null ? 0 : 1));
                writer.Write(element.Key);
                if (stream == null)
                {
                    writer.Write(((NssStorage)element.Value).Time);
                    WriteStorage(writer, (NssStorage)element.Value);
                    continue;
                }
                writer.Write(stream.Time);
                writer.Write((int)stream.Flags);
                writer.Write(stream.Properties.Length);
                writer.Write(stream.Properties);
                byte[] bytes = stream.ToArray();
                if ((stream.Flags & nssFlags.COMPRESS) != 0)
                    bytes = Deflate(bytes);
                writer.Write(bytes.Length);
                writer.Write(bytes);
            }
        }

        internal static NssStorage Read(string fileName)
        {
            using (var reader = new BinaryReader(File.OpenRead(fileName), Encoding.UTF8))
            {
                if (reader.BaseStream.Length < Magic.Length || reader.ReadString() != Magic)
                    return null;
                var root = new NssStorage(fileName);
                ReadStorage(reader, root, root);
                return root;
            }
        }

        private static void ReadStorage(BinaryReader reader, NssStorage storage, NssStorage root)
        {
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                byte kind = reader.ReadByte();
                string name = reader.ReadString();
                long time = reader.ReadInt64();
                if (kind == 0)
                {
                    var child = new NssStorage(root) { Time = time };
                    ReadStorage(reader, child, root);
                    storage.Elements.Add(new System.Collections.Generic.KeyValuePair<string, object>(name, child));
                    continue;
                }
                var flags = (nssFlags)reader.ReadInt32();
                byte[] properties = reader.ReadBytes(reader.ReadInt32());
                byte[] bytes = reader.ReadBytes(reader.ReadInt32());
                if ((flags & nssFlags.COMPRESS) != 0)
                    bytes = Inflate(bytes);
                storage.Elements.Add(new System.Collections.Generic.KeyValuePair<string, object>(name, new NssStream(flags, bytes, time) { Properties = properties }));
            }
        }

        private static byte[] Deflate(byte[] bytes)
        {
            var output = new MemoryStream();
            using (var deflate = new DeflateStream(output, CompressionMode.Compress, true))
                deflate.Write(bytes, 0, bytes.Length);
            return output.ToArray();
        }

        private static byte[] Inflate(byte[] bytes)
        {
            var output = new MemoryStream();
            using (var deflate = new DeflateStream(new MemoryStream(bytes), CompressionMode.Decompress))
                deflate.CopyTo(output);
            return output.ToArray();
        }
    }
}
