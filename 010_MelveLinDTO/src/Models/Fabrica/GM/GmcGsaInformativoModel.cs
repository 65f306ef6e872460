/*
 * Adds CodigoGsa, Maodeobra and Tipo, and also carries Empresa and Informativo, for one
 * informativo row.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGsaInformativoModel : GmcGsaInformativoBaseModel
    {
        public int CodigoGsa { get; set; }
        public int Empresa { get; set; }
        public string Informativo { get; set; }
        public string Maodeobra { get; set; }
        public string Tipo { get; set; }
    }
}
