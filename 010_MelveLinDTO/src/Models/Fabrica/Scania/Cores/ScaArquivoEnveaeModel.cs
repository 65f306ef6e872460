/*
 * Groups one file's segments: Unh, Bgm, a list of Eae segments and Unt, each null until the caller
 * assigns it.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoEnveaeModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        public List<ScaSegmentoEaeModel> ListaSegmentoEae { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }

    }
}
