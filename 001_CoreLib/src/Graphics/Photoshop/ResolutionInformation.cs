/*
 * Reads and writes one fixed-layout resource holding horizontal and vertical resolution settings.
 * The constructor lets the base Resource read from the stream first, then reads two groups of
 * big-endian values: for each axis, a 32-bit resolution followed by two 16-bit codes cast to
 * enums. WriteDataInternal writes the same six values in the same order, so the two methods must
 * stay in step. MeasureLength reports the inherited Length rather than counting these fields.
 */
using CoreLib.Io;

namespace CoreLib.Graphics.Photoshop
{
    public sealed class ResolutionInformation : Resource
    {
        public int HorizontalResolution
        {
            get;
            private set;
        }

        public int VerticalResolution
        {
            get;
            private set;
        }

        public ResolutionMeasurement HorizontalResolutionMeasurement
        {
            get;
            private set;
        }

        public ResolutionMeasurement VerticalResolutionMeasurement
        {
            get;
            private set;
        }

        public MeasurementUnit WidthUnit
        {
            get;
            private set;
        }

        public MeasurementUnit HeightUnit
        {
            get;
            private set;
        }

        public override short Id
        {
            get
            {
                // The same fixed identifier is reported for every instance of this resource type.
                return 1005;
            }
        }

        public override string ToString()
        {
            return "Resolution Information";
        }

        /// <summary>
        /// Each axis takes 8 bytes (4 + 2 + 2), 16 in all; the enum casts keep any value, including
        /// ones with no named member.
        /// </summary>
        public ResolutionInformation(ByteReader stream)
            : base(stream)
        {
            HorizontalResolution = stream.ReadInt32BigEndian();
            HorizontalResolutionMeasurement = (ResolutionMeasurement)stream.ReadInt16BigEndian();
            WidthUnit = (MeasurementUnit)stream.ReadInt16BigEndian();

            VerticalResolution = stream.ReadInt32BigEndian();
            VerticalResolutionMeasurement = (ResolutionMeasurement)stream.ReadInt16BigEndian();
            HeightUnit = (MeasurementUnit)stream.ReadInt16BigEndian();
        }

        public override int MeasureLength()
        {
            return Length;
        }

        public override void WriteDataInternal(BinaryStream stream)
        {
            stream.WriteInt32BigEndian(HorizontalResolution);
            stream.WriteInt16BigEndian((short)HorizontalResolutionMeasurement);
            stream.WriteInt16BigEndian((short)WidthUnit);

            stream.WriteInt32BigEndian(VerticalResolution);
            stream.WriteInt16BigEndian((short)VerticalResolutionMeasurement);
            stream.WriteInt16BigEndian((short)HeightUnit);
        }
    }
}
