// Stand-in for the NSS structured-storage library (Perception.NSS): NSSNode, one storage or stream
// of a storage file, held in memory. The file is written as a tree: "NSS1", then per node a storage
// flag, name, flags, time stamp and either its children or its property block and bytes.
using System;
using System.Collections.Generic;
using System.IO;

namespace Perception.NSS
{
    internal class NSSNode
    {
        private const string Magic = "NSS1";

        public NSSNode(string Name, bool IsStorage, nssFlags Flags)
        {
            this.Name = Name;
            this.IsStorage = IsStorage;
            this.Flags = Flags;
            TimeStamp = DateTime.UtcNow.Ticks;
        }

        public string Name { get; private set; }
        public bool IsStorage { get; private set; }
        public nssFlags Flags { get; private set; }
        public long TimeStamp { get; private set; }
        public NSSNode Parent { get; private set; }
        public string FileName { get; set; }
        public List<NSSNode> Children { get; } = new List<NSSNode>();
        public List<byte> Data { get; } = new List<byte>();
        public byte[] Properties { get; set; } = new byte[0];

        public NSSNode Find(string Name, bool IsStorage)
        {
            return Children.Find(c => c.IsStorage == IsStorage && c.Name == Name);
        }

        public NSSNode Add(string Name, bool IsStorage, nssFlags Flags)
        {
            NSSNode node = new NSSNode(Name, IsStorage, Flags) { Parent = this };
            Children.Add(node);
            return node;
        }

        public NSSNode Root
        {
            get { return Parent == null ? this : Parent.Root; }
        }

        public void Save()
        {
            NSSNode root = Root;
            using (BinaryWriter writer = new BinaryWriter(File.Create(root.FileName)))
            {
                writer.Write(Magic);
                root.Write(writer);
            }
        }

        /// <summary>Null when the file is missing or no storage file.</summary>
        public static NSSNode Load(string FileName)
        {
            if (!File.Exists(FileName))
                return null;
            try
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(FileName)))
                {
                    if (reader.ReadString() != Magic)
                        return null;
                    NSSNode root = Read(reader, null);
                    root.FileName = FileName;
                    return root;
                }
            }
            catch (EndOfStreamException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }
        }

        private void Write(BinaryWriter writer)
        {
            writer.Write(IsStorage);
            writer.Write(Name);
            writer.Write((int)Flags);
            writer.Write(TimeStamp);
            if (IsStorage)
            {
                writer.Write(Children.Count);
                foreach (NSSNode child in Children)
                    child.Write(writer);
            }
            else
            {
                writer.Write(Properties.Length);
                writer.Write(Properties);
                writer.Write(Data.Count);
                writer.Write(Data.ToArray());
            }
        }

        private static NSSNode Read(BinaryReader reader, NSSNode parent)
        {
            bool isStorage = reader.ReadBoolean();
            NSSNode node = new NSSNode(reader.ReadString(), isStorage, (nssFlags)reader.ReadInt32()) { Parent = parent };
            node.TimeStamp = reader.ReadInt64();
            if (isStorage)
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                    node.Children.Add(Read(reader, node));
            }
            else
            {
                node.Properties = reader.ReadBytes(reader.ReadInt32());
                node.Data.AddRange(reader.ReadBytes(reader.ReadInt32()));
            }
            return node;
        }
    }
}
