/*
 * Holds four optional integer codes, each paired with a description string, for the Ext, Int, Rev
 * and Gar variants, plus one string flag. It carries data only, with no logic.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class AutoServiceVWModel
    {
        public int? FontePagadoraExt { get; set; }
        public string DescFontePagadoraExt { get; set; }
        public int? FontePagadoraInt { get; set; }
        public string DescFontePagadoraInt { get; set; }
        public int? FontePagadoraRev { get; set; }
        public string DescFontePagadoraRev { get; set; }
        public int? FontePagadoraGar { get; set; }
        public string DescFontePagadoraGar { get; set; }
        public string CertifUsadosVW { get; set; }
    }
}
