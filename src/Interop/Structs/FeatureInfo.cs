/*
 * Byte-packed native layout of fixed-size ANSI text buffers and 32-bit integers, marshaled in
 * declaration order. Under the default ANSI character set it spans 3381 bytes. Adding, removing or
 * reordering any field shifts every later offset and breaks the match with the native side.
 */
using System.Runtime.InteropServices;

namespace Interop.Structs
{
    /// <summary>
    /// Pack 1 removes padding, so odd-sized buffers such as 150 or 2001 leave later integers
    /// unaligned but at exact offsets.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct FeatureInfo
    {
        public int Id;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Name;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Author;

        public int Revision;
        public int Width;
        public int Height;
        public int Depth;
        public int Level;
        public int Group;
        public int Order;
        public int Status;
        public int Flags;
        public int Priority;
        public int Category;
        public int Tag;
        public int Owner;
        public int Source;
        public int Target;
        public int Mode;

        /// <summary>
        /// Comment starts at byte 196: 4 for Id, 64 each for Name and Author, and 64 for the
        /// sixteen integers Revision through Mode.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 150)]
        public string Comment;

        public int Offset;
        public int Scale;

        /// <summary>
        /// The largest buffer, running from offset 354 to 2355.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2001)]
        public string Notes;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 200)]
        public string Description;

        public int Color;
        public int Weight;
        public int Layer;
        public int Style;
        public int Pattern;
        public int Symbol;
        public int Index;
        public int Anchor;
        public int Margin;
        public int Padding;
        public int Align;
        public int Justify;
        public int Wrap;
        public int Clip;
        public int Visible;
        public int Locked;
        public int Selected;
        public int Hover;
        public int Focus;

        /// <summary>
        /// Path begins at 2631, after Description (200) and the nineteen integers Color through
        /// Focus (76).
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
        public string Path;

        public int Bounds;
        public uint Created;
        public uint Modified;
        public uint Accessed;
        public uint Expires;
        public int Rank;
        public int Score;
        public int Limit;
        public int Threshold;
        public int Bias;
        public int Ratio;
        public int Factor;
        public int Shift;
        public int Rotation;
        public int Spacing;
        public int Gap;
        public int Extent;
        public int Delay;
        public int Timeout;

        /// <summary>
        /// Data runs from 2957 to 3353; the seven reserved integers close the layout at 3381.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 396)]
        public string Data;

        public int Reserved1;
        public int Reserved2;
        public int Reserved3;
        public int Reserved4;
        public int Reserved5;
        public int Reserved6;
        public int Reserved7;
    }
}
