using PdfSharpCore.Fonts;
using PdfSharpCore.Utils;

namespace SQLDataDictionary.DictionaryWriters.PDF
{
    /// <summary>
    /// Resolves fonts from the installed ones; a family that is not installed (Verdana on most
    /// systems other than Windows) is drawn with a like sans-serif family instead.
    /// </summary>
    public class FallbackFontResolver : FontResolver
    {
        /// <summary>
        /// The family used in place of a missing one.
        /// </summary>
        public const string FallbackFamily = "DejaVu Sans";

        public FallbackFontResolver()
        {
            NullIfFontNotFound = true;
        }

        public override FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return base.ResolveTypeface(familyName, isBold, isItalic)
                ?? base.ResolveTypeface(FallbackFamily, isBold, isItalic);
        }
    }
}
