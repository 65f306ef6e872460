/*
 * Key of an informativo row: Empresa and the Informativo text.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGsaInformativoBaseModel
    {
        public int Empresa { get; set; }
        public string Informativo { get; set; }
    }
}
