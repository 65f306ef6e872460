/*
 * Groups one file's segments: Unh, Bgm, single Eta and Etb members typed as the Epa and Epb
 * segment models, a list of Etc segments, and Unt.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoEnvdseModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        public ScaSegmentoEpaModel SegmentoEta { get; set; }
        public ScaSegmentoEpbModel SegmentoEtb { get; set; }
        public List<ScaSegmentoEtcModel> ListaSegmentoEtc { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }

    }
}
