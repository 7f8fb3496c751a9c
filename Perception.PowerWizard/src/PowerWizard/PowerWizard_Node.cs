/*
 * Models a tree of named nodes and the tags that tie each node to a typed row. A Node is
 * identified by Name plus ParentName and sorts by Name. A RowTag pairs a RowType with a Node and
 * copies that node's ParentName and Level, and two tags match only when the type, the copied
 * values and the node all agree.
 */
using System;
using System.Collections.Generic;

namespace Perception.PowerWizard
{
    internal class RowTag
    {
        public RowTag(RowType type, Node node)
        {
            Type = type;
            // A null node becomes a fresh Node with Level -1 and no names, so the constructor
            // never leaves Node null.
            Node = node ?? new Node();
            // ParentName and Level are copied once here, so later changes to the node do not reach
            // the tag.
            ParentName = Node.ParentName;
            Level = Node.Level;
        }

        public RowType Type { get; set; }

        public string ParentName { get; set; }
        public int Level { get; set; }

        public Node Node { get; set; }

        public override bool Equals(object obj)
        {
            var compare = obj as RowTag;
            if (compare == null)
            {
                // A null argument or any other type throws rather than returning false.
                throw new ArgumentException("obj must be of type RowTag");
            }

            if (Type.Equals(compare.Type) && string.Equals(ParentName, compare.ParentName) && Level.Equals(compare.Level))
            {
                return Node.Equals(compare.Node);
            }

            return false;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = Type.GetHashCode();
                // Unchecked lets the multiply-by-31 sum wrap on overflow, and it hashes the same
                // fields that Equals compares.
                hash = hash * 31 + (ParentName?.GetHashCode() ?? 0);
                hash = hash * 31 + Level;
                hash = hash * 31 + (Node?.GetHashCode() ?? 0);
                return hash;
            }
        }
    }

    internal class Node : IComparable
    {
        public int Level { get; set; } = -1;
        public List<Node> Children { get; set; } = new List<Node>();
        public bool Visible { get; set; } = true;

        public Node()
        {
        }

        public string Name { get; set; }

        public string ParentName { get; set; }

        public string UserName { get; set; }

        public bool Collapsed { get; set; }

        public bool RemoveMe { get; set; }

        public int CompareTo(object obj)
        {
            var compare = obj as Node;
            if (compare == null)
            {
                throw new ArgumentException("obj must be of type Node");
            }

            // The comparison is culture-sensitive and uses Name only, and a null Name sorts first.
            return string.Compare(Name, compare.Name);
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            var compare = obj as Node;
            if (compare == null)
            {
                throw new ArgumentException("obj must be of type Node");
            }

            return string.Equals(Name, compare.Name) && string.Equals(ParentName, compare.ParentName);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // This uses the same two fields as Equals, so equal nodes hash alike.
                return (Name?.GetHashCode() ?? 0) * 31 + (ParentName?.GetHashCode() ?? 0);
            }
        }
    }
}
