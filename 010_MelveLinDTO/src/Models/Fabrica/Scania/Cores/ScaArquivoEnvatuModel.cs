/*
 * Groups one file's segments: Unh, Bgm, a list of Esi segments and Unt, each null until the caller
 * assigns it.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoEnvatuModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        public List<ScaSegmentoEsiModel> ListaSegmentoEsi { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }

    }
}
