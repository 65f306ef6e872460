/*
 * Groups one file's segments: Unh and Bgm, single Epa, Epb, Epc and Epe segments, a list of Epd
 * segments, and Unt.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoEnvarpModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        public ScaSegmentoEpaModel SegmentoEpa { get; set; }
        public ScaSegmentoEpbModel SegmentoEpb { get; set; }
        public ScaSegmentoEpcModel SegmentoEpc { get; set; }
        /// <summary>
        /// There is no constructor, so this list, like every other member, stays null until a
        /// caller assigns it.
        /// </summary>
        public List<ScaSegmentoEpdModel> ListaSegmentoEpd { get; set; }
        public ScaSegmentoEpeModel SegmentoEpe { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }



    }
}
