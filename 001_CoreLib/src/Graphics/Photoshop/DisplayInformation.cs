/*
 * Reads and writes a fixed-layout display resource. The constructor reads a big-endian color
 * space, four shorts, an opacity, a kind byte and one skipped byte from a ByteReader.
 * WriteDataInternal writes the same fields in the same order.
 */
using CoreLib.Io;
 
 namespace CoreLib.Graphics.Photoshop
 {
     public sealed class DisplayInformation : Resource
     {
         public ColorSpace ColorSpace;
         public override short Id
         {
             get { return 1007; }
         }
 
         public override string ToString()
         {
             return "Display Information";
         }
 
        public short[] Data = new short[4];
         public short Opacity;
         public byte Kind;

         public DisplayInformation(ByteReader stream)
             : base(stream)
         {
             //  Offset Length  Description
             //     0      2   Color space, if any (see Image Modes).
             ColorSpace = (ColorSpace)stream.ReadInt16BigEndian();

             for (int i = 0; i < 4; i++)
                 Data[i] = stream.ReadInt16BigEndian();

             Opacity = stream.ReadInt16BigEndian();
             Kind = stream.ReadByte();
             // Skips one byte after Kind, so the record spans 2+8+2+1+1 = 14 bytes.
             stream.Position += 1;
         }
         public override int MeasureLength()
         {
             return Length;
         }
         public override void WriteDataInternal(BinaryStream stream)
         {
             stream.WriteInt16BigEndian((short)ColorSpace);
             for (int i = 0; i < 4; i++)
                 stream.WriteInt16BigEndian(Data[i]);
             stream.WriteInt16BigEndian(Opacity);
             stream.WriteByte(Kind);
             // Writes one byte in place of the byte skipped on read, which keeps the size and
             // order matched to the constructor.
             stream.WriteByte();
         }
     }
 }
