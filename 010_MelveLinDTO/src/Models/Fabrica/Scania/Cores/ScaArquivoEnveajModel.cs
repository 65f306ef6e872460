/*
 * Groups one file's segments: Unh, Bgm, a list of Eaj segments and Unt, each null until the caller
 * assigns it.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoEnveajModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        public List<ScaSegmentoEajModel> ListaSegmentoEaj { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }
    }
}
