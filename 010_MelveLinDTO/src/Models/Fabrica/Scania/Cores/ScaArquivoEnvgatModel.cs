/*
 * Groups one file's segments: Unh, Bgm, eight Ef-series members and Unt, with no constructor, so
 * all of them start null.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaArquivoEnvgatModel
    {
        public ScaSegmentoUnhModel SegmentoUnh { get; set; }
        public ScaSegmentoBgmModel SegmentoBgm { get; set; }
        /// <summary>
        /// Despite the Lista prefix, Efj, Efk, Efl, Efm and Efr each hold a single segment object;
        /// only Efn, Efo and Efp are lists.
        /// </summary>
        public ScaSegmentoEfjModel ListaSegmentoEfj { get; set; }
        public ScaSegmentoEfkModel ListaSegmentoEfk { get; set; }
        public ScaSegmentoEflModel ListaSegmentoEfl { get; set; }
        public ScaSegmentoEfmModel ListaSegmentoEfm { get; set; }
        public List<ScaSegmentoEfnModel> ListaSegmentoEfn { get; set; }
        public List<ScaSegmentoEfoModel> ListaSegmentoEfo { get; set; }
        public List<ScaSegmentoEfpModel> ListaSegmentoEfp { get; set; }
        public ScaSegmentoEfrModel ListaSegmentoEfr { get; set; }
        public ScaSegmentoUntModel SegmentoUnt { get; set; }

    }
}
