/*
 * Groups one file's segments: Unh, Bgm, a list of Efq segments and Unt, each null until the caller
 * assigns it.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoEnvnatModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        public List<ScaSegmentoEfqModel> ListaSegmentoEfq { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }

    }
}
