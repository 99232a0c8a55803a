using System;
using System.Drawing;
using System.Globalization;

namespace ValroVex
{
    /// <summary>
    /// Formati di testo di un colore
    /// </summary>
    public enum ColorFormat
    {
        /// <summary>"#RRGGBB" per i colori opachi, "#AARRGGBB" per gli altri</summary>
        HexAuto,
        /// <summary>"#RRGGBB" (la trasparenza viene persa)</summary>
        HexRgb,
        /// <summary>"#AARRGGBB"</summary>
        HexArgb,
        /// <summary>"R, G, B" per i colori opachi, "A, R, G, B" per gli altri, con il separatore di lista della cultura</summary>
        Decimal,
    }

    /// <summary>
    /// Estensioni per la classe <see cref="Color"/>
    /// </summary>
    static class ColorExtensions
    {
        /// <summary>
        /// Interpreta un colore scritto in uno dei formati di <see cref="ColorFormat"/> oppure per nome
        /// </summary>
        /// <param name="text">Testo ("#RGB", "#RRGGBB", "#AARRGGBB", "0x..", "R, G, B", "A, R, G, B" o nome)</param>
        /// <param name="provider">Cultura per il separatore di lista o null (corrente)</param>
        /// <returns>Il colore, oppure <see cref="Color.Empty"/> se il testo non è valido</returns>
        public static Color TryParse(string text, IFormatProvider provider)
        {
            text = text?.Trim();
            if (string.IsNullOrEmpty(text))
                return Color.Empty;

            try
            {
                // Hexadecimal forms: the digit count tells which channels are present.
                string hex = null;
                if (text[0] == '#')
                    hex = text.Substring(1);
                else if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                    hex = text.Substring(2);
                if (hex != null)
                {
                    if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out var argb))
                        return Color.Empty;
                    switch (hex.Length)
                    {
                        case 3:
                            // "#RGB" doubles each digit, as in CSS: "#f80" is "#ff8800".
                            return Color.FromArgb(
                                (int)((argb >> 8) & 0xF) * 17,
                                (int)((argb >> 4) & 0xF) * 17,
                                (int)(argb & 0xF) * 17);
                        case 6:
                            return Color.FromArgb(unchecked((int)(argb | 0xFF000000)));
                        case 8:
                            return Color.FromArgb(unchecked((int)argb));
                        default:
                            return Color.Empty;
                    }
                }

                // Decimal channels, separated by the list separator of the culture or by commas.
                var separators = new[] { ',', ';' };
                var culture = provider as CultureInfo ?? (provider?.GetFormat(typeof(CultureInfo)) as CultureInfo) ?? CultureInfo.CurrentCulture;
                var listSeparator = culture.TextInfo.ListSeparator;
                if (text.IndexOfAny(separators) >= 0 || (listSeparator.Length > 0 && text.Contains(listSeparator)))
                {
                    var parts = text.Split(new[] { listSeparator, ",", ";" }, StringSplitOptions.None);
                    if (parts.Length != 3 && parts.Length != 4)
                        return Color.Empty;
                    var values = new int[parts.Length];
                    for (int i = 0; i < parts.Length; i++)
                    {
                        if (!int.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out values[i]) ||
                            values[i] < 0 || values[i] > 255)
                            return Color.Empty;
                    }
                    return values.Length == 3
                        ? Color.FromArgb(values[0], values[1], values[2])
                        : Color.FromArgb(values[0], values[1], values[2], values[3]);
                }

                // A plain number is the ARGB value, as ObjectExtensions converts Color to int.
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value))
                    return Color.FromArgb(value);

                // Known names only: FromName gives a transparent black for unknown names.
                var named = Color.FromName(text);
                return named.IsKnownColor ? named : Color.Empty;
            }
            catch (Exception)
            {
                return Color.Empty;
            }
        }

        /// <summary>
        /// Converte il colore in testo nel formato specificato
        /// </summary>
        /// <param name="color">Colore</param>
        /// <param name="format">Formato</param>
        /// <param name="provider">Cultura per il separatore di lista o null (corrente)</param>
        /// <returns>Il testo, vuoto per <see cref="Color.Empty"/></returns>
        public static string ToString(this Color color, ColorFormat format, IFormatProvider provider)
        {
            if (color.IsEmpty)
                return string.Empty;

            bool opaque = color.A == 255;
            switch (format)
            {
                case ColorFormat.HexRgb:
                    return string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
                case ColorFormat.HexArgb:
                    return string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B);
                case ColorFormat.Decimal:
                    {
                        var culture = provider as CultureInfo ?? (provider?.GetFormat(typeof(CultureInfo)) as CultureInfo) ?? CultureInfo.CurrentCulture;
                        var separator = culture.TextInfo.ListSeparator + " ";
                        return opaque
                            ? string.Join(separator, color.R, color.G, color.B)
                            : string.Join(separator, color.A, color.R, color.G, color.B);
                    }
                default:
                    return opaque
                        ? color.ToString(ColorFormat.HexRgb, provider)
                        : color.ToString(ColorFormat.HexArgb, provider);
            }
        }

        /// <summary>
        /// Converte il colore nel formato HTML/CSS "#RRGGBB"
        /// </summary>
        /// <param name="color">Colore</param>
        /// <returns>Il testo, vuoto per <see cref="Color.Empty"/></returns>
        public static string ToHtml(this Color color)
        {
            // CSS colours carry no alpha in this form, so the channel is dropped.
            return color.ToString(ColorFormat.HexRgb, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Mescola il colore con un altro
        /// </summary>
        /// <param name="color">Colore di partenza</param>
        /// <param name="other">Colore con cui mescolare</param>
        /// <param name="percent">Da 0 (colore di partenza) a 200 (l'altro colore); 100 è la media dei due</param>
        /// <returns>Il colore risultante</returns>
        public static Color BlendWith(this Color color, Color other, int percent)
        {
            // The scale is 0..200, as ThemeInterface.To documents; values outside it are clamped.
            if (percent < 0) percent = 0;
            if (percent > 200) percent = 200;

            int _mix(int from, int to) => (from * (200 - percent) + to * percent + 100) / 200;

            return Color.FromArgb(
                _mix(color.A, other.A),
                _mix(color.R, other.R),
                _mix(color.G, other.G),
                _mix(color.B, other.B));
        }
    }
}
