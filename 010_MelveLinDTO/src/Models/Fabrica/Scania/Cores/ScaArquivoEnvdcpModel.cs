/*
 * Groups one file's segments: Unh, Bgm, a list of Eyb segments and Unt, each null until the caller
 * assigns it.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoEnvdcpModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        public List<ScaSegmentoEybModel> ListaSegmentoEyb { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }

    }
}
