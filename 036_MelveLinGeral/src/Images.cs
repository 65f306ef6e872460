using SkiaSharp;

namespace MelveLin.Geral
{
    /// <summary>
    /// Images the reports print in place of the ones a company has not registered.
    /// </summary>
    public static class Images
    {
        private static readonly byte[] logoEmBranco = CriaImagem(SKColors.White);
        private static readonly byte[] imagemTransparente = CriaImagem(SKColors.Transparent);

        /// <summary>
        /// A blank (white) PNG, printed where the company has no logo; the reports scale it to the
        /// logo's size.
        /// </summary>
        public static byte[] LogoEmBranco => logoEmBranco;

        /// <summary>
        /// A transparent PNG, printed where a missing picture lies over the text, so the text stays readable.
        /// </summary>
        public static byte[] ImagemTransparente => imagemTransparente;

        private static byte[] CriaImagem(SKColor cor)
        {
            using (var bitmap = new SKBitmap(1, 1))
            {
                bitmap.Erase(cor);
                using (var imagem = SKImage.FromBitmap(bitmap))
                using (var dados = imagem.Encode(SKEncodedImageFormat.Png, 100))
                {
                    return dados.ToArray();
                }
            }
        }
    }
}
