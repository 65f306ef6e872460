/*
 * Groups one file's segments: Unh, Bgm, lists of E01 and E02 segments, and Unt.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    /// <summary>
    /// Declared internal, so only code in this assembly can use the type.
    /// </summary>
    internal class ScaArquivoEsppedModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        public List<ScaSegmentoE01Model> ListaSegmentoE01 { get; set; }
        public List<ScaSegmentoE02Model> ListaSegmentoE02 { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }
    }
}
