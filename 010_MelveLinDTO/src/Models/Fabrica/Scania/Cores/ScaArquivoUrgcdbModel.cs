/*
 * Holds Uuu, Unh, Bgm, a list of Rma segments, Unt and Unz for one file, and creates every member
 * up front.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoUrgcdbModel
    {
        public ScaSegmentoUuuModel SegmentoUuu { get; set; }
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        public List<ScaSegmentoRmaModel> ListaSegmentoRma { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }
        public ScaSegmentoUnzModel SegmentoUnz { get; set; }

        /// <summary>
        /// All six members are non-null after construction and the Rma list starts empty, so
        /// callers can set fields and add entries directly without null checks.
        /// </summary>
        public ScaArquivoUrgcdbModel()
        {
            SegmentoUuu = new ScaSegmentoUuuModel();
            SegmentoUnh = new ScaSegmentoUnhModel();
            SegmentoBgm = new ScaSegmentoBgmModel();
            ListaSegmentoRma = [];
            SegmentoUnt = new ScaSegmentoUntModel();
            SegmentoUnz = new ScaSegmentoUnzModel();

        }
    }
}
