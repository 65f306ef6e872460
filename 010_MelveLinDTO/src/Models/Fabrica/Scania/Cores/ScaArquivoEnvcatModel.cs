/*
 * Groups one file's segments: Unh, Bgm, a list of Ewh segments and Unt, each null until the caller
 * assigns it.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoEnvcatModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        public List<ScaSegmentoEwhModel> ListaSegmentoEwh { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }


    }
}
