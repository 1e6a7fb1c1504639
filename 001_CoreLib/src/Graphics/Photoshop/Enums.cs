/*
 * Photoshop document enumerations. Each BlendMode member carries a four-character key in its
 * Keyword attribute; shorter keys such as "hue " are padded with a trailing space.
 */
namespace CoreLib.Graphics.Photoshop
{
	public enum BlendMode
	{
		[Keyword("norm")]
		Normal,

		[Keyword("dark")]
		Darken,

		[Keyword("lite")]
		Lighten,

		[Keyword("hue ")]
		Hue,

		[Keyword("sat ")]
		Saturation,

		[Keyword("colr")]
		Color,

		[Keyword("lum ")]
		Luminosity,

		[Keyword("mul ")]
		Multiply,

		[Keyword("scrn")]
		Screen,

		[Keyword("diss")]
		Dissolve,

		[Keyword("over")]
		Overlay,

		[Keyword("hLit")]
		HardLight,

		[Keyword("sLit")]
		SoftLight,

		[Keyword("diff")]
		Difference,
	}

	public enum ChannelType
	{
		Red,
		Green,
		Blue,

		/// <summary>
		/// Negative values mark special channels, set apart from the colour channels numbered from
		/// zero.
		/// </summary>
		TransparencyMask = -1,
		UserSupplied = -2,
	}

	public enum ClippingOption
	{
		Base = 0,
		NonBase = 1,
	}

	public enum ColorMode
	{
		Monochrome = 0,
		GrayScale = 1,
		IndexedColor = 2,
		RGB = 3,
		CMYK = 4,
		/// <summary>
		/// Values 5 and 6 are skipped, so casting them yields no named member.
		/// </summary>
		MultiChannel = 7,
		Duotone = 8,
		LabColor = 9
	}

	public enum ColorSpace
	{
		RGB,
		HSB,
		CMYK,
		PANTONE,
		FOCOLTONE,
		TRUMATCH,
		TOYO,
		Lab,
		Grayscale,
		/// <summary>
		/// HKS is fixed at 10, so no member has the value 9.
		/// </summary>
		HKS = 10,
	}

	/// <summary>
	/// The values are powers of two, so several can be combined with bitwise OR.
	/// </summary>
	public enum LayerMaskFlags
	{
		PosRelLayer = 1,
		LayerMaskDisbled = 2,
		InvertLayerMaskWhenBlending = 4,
	}

	public enum MeasurementUnit
	{
		Unknown,
		Inch,
		Centimeter,
		Points,
		Picas,
		Columns
	}

	public enum ResolutionMeasurement
	{
		Unknown,
		PixelsPerInch,
		PixelsPerCentimeter
	}
}
