/*
 * Holds a resource body as a list of big-endian 16-bit values. The constructor reads Length / 2 of
 * them. MeasureLength resets Length to two bytes per value, and WriteDataInternal writes the
 * values back in the same order.
 */
using System.Collections.Generic;
using CoreLib.Io;

namespace CoreLib.Graphics.Photoshop {
  public sealed class GroupLayerInformation : Resource {
    public GroupLayerInformation(ByteReader stream)
      : base(stream) {
      // Integer division means a Length of 5 reads two values.
      int l = Length / 2;
      vals = new List<short>(l);
      for (int i = 0; i < l; i++) {
        vals.Add(stream.ReadInt16BigEndian());
      }
    }

    public override int MeasureLength() {
      return Length = (vals.Count * 2);
    }

    public override void WriteDataInternal(BinaryStream stream) {
      foreach (short v in vals)
        stream.WriteInt16BigEndian(v);
    }

    public override string ToString() {
      return "Group layer information";
    }

    public override short Id {
      get { return 0x0402; }
    }

    List<short> vals;
  }
}
