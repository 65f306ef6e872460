/*
 * Groups one file's segments: Unh, Bgm, a list of Efi segments and Unt, each null until the caller
 * assigns it.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoEnvgavModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        public List<ScaSegmentoEfiModel> ListaSegmentoEfi { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }

    }
}
