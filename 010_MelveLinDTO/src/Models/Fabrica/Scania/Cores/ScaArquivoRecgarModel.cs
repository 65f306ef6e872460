/*
 * Groups one file's segments: Unh, Bgm, a list of Rc segments, single Rcl, Rcm and Rcn segments,
 * and Unt.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoRecgarModel
    {

        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        public List<ScaSegmentoRcModel> ListaSegmentoRc { get; set; }
        public ScaSegmentoRclModel SegmentoRcl { get; set; }
        public ScaSegmentoRcmModel SegmentoRcm { get; set; }
        public ScaSegmentoRcnModel SegmentoRcn { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }


        /// <summary>
        /// Creates Unh, Bgm, Unt and an empty Rc list so they can be filled at once; Rcl, Rcm and
        /// Rcn are not created here and stay null until assigned.
        /// </summary>
        public ScaArquivoRecgarModel()
        {
            SegmentoUnh = new ScaSegmentoUnhModel();
            SegmentoBgm = new ScaSegmentoBgmModel();
            ListaSegmentoRc = [];
            SegmentoUnt = new ScaSegmentoUntModel();

        }

    }
}
