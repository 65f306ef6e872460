/*
 * Groups one file's segments: Unh, Bgm, a list of Eba segments and Unt, each null until the caller
 * assigns it.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoEnvmodModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        public List<ScaSegmentoEbaModel> ListaSegmentoEba { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }

    }
}
