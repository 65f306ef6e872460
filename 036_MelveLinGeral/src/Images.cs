using SkiaSharp;

namespace MelveLin.Geral
{
    /// <summary>
    /// Images the reports print in place of the ones a company has not registered.
    /// </summary>
    public static class Images
    {
        private static readonly byte[] logoEmBranco = CriaImagemEmBranco();

        /// <summary>
        /// A blank (white) PNG, printed where the company has no logo; the reports scale it to the
        /// logo's size.
        /// </summary>
        public static byte[] LogoEmBranco => logoEmBranco;

        private static byte[] CriaImagemEmBranco()
        {
            using (var bitmap = new SKBitmap(1, 1))
            {
                bitmap.Erase(SKColors.White);
                using (var imagem = SKImage.FromBitmap(bitmap))
                using (var dados = imagem.Encode(SKEncodedImageFormat.Png, 100))
                {
                    return dados.ToArray();
                }
            }
        }
    }
}
