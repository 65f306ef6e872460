/*
 * Groups one file's segments: Unh, Bgm, three separate lists of Exa, Exb and Exc segments, and
 * Unt, all null until assigned.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoEnvtmoModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        public List<ScaSegmentoExaModel> ListaSegmentoExa { get; set; }
        public List<ScaSegmentoExbModel> ListaSegmentoExb { get; set; }
        public List<ScaSegmentoExcModel> ListaSegmentoExc { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }

    }
}
