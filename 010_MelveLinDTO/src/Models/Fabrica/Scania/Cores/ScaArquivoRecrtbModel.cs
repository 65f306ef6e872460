/*
 * Groups one file's segments, Unh, Bgm, a list of Rqc segments and Unt, and creates all of them up
 * front.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoRecrtbModel
    {

        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        public List<ScaSegmentoRqcModel> ListaSegmentoRqc { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }


        /// <summary>
        /// Because every member is created here, callers can fill fields and call Add on the list
        /// without null checks; the list starts empty.
        /// </summary>
        public ScaArquivoRecrtbModel()
        {
            SegmentoUnh = new ScaSegmentoUnhModel();
            SegmentoBgm = new ScaSegmentoBgmModel();
            ListaSegmentoRqc = [];
            SegmentoUnt = new ScaSegmentoUntModel();

        }
    }
}
