/*
 * Groups one file's segments: Unh, Bgm, the Era through Erg members and Unt, with no constructor,
 * so all of them start null.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoEnvglaModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        /// <summary>
        /// The Er members reuse the Ep segment models: Era, Erb and Erc take Epa, Epb and Epc, Erd
        /// is a list of Epd, and Ere, Erf and Erg all take Epe.
        /// </summary>
        public ScaSegmentoEpaModel SegmentoEra { get; set; }
        public ScaSegmentoEpbModel SegmentoErb { get; set; }
        public ScaSegmentoEpcModel SegmentoErc { get; set; }
        public List<ScaSegmentoEpdModel> ListaSegmentoErd { get; set; }
        public ScaSegmentoEpeModel SegmentoEre { get; set; }
        public ScaSegmentoEpeModel SegmentoErf { get; set; }
        public ScaSegmentoEpeModel SegmentoErg { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }

    }
}
