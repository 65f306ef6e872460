/*
 * Holds Unh, Bgm, a single Rja segment, a list of Rj segments and Unt for one file.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoUrgdsmModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        public ScaSegmentoRjaModel SegmentoRja { get; set; }
        public List<ScaSegmentoRjModel> ListaSegmentoRj { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }

        /// <summary>
        /// Creates every member, the single Rja segment included, so all are non-null after
        /// construction and the Rj list starts empty.
        /// </summary>
        public ScaArquivoUrgdsmModel()
        {
            SegmentoUnh = new ScaSegmentoUnhModel();
            SegmentoBgm = new ScaSegmentoBgmModel();
            SegmentoRja = new ScaSegmentoRjaModel();
            ListaSegmentoRj = [];
            SegmentoUnt = new ScaSegmentoUntModel();

        }
    }
}
