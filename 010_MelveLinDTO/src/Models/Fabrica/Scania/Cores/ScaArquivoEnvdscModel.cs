/*
 * Groups one file's segments: Unh, Bgm, a list of Eya segments and Unt, each null until the caller
 * assigns it.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoEnvdscModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        public List<ScaSegmentoEyaModel> ListaSegmentoEya { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }

    }
}
