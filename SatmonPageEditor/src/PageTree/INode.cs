/*
 * A tree node has a name, full name, icon and list of children, and can be ordered against other
 * nodes through IComparable.
 */
using System;
using System.Collections.Generic;

namespace SatmonPageEditor.PageTree {
    public interface INode:IComparable<INode> {
        string Name { get; }
        string FullName { get; }
        string Icon { get; }
        List<INode> Children { get; }
    }
}
