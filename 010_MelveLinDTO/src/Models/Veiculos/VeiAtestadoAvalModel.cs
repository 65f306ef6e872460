/*
 * Adds the Atestado text to the Empresa and Codigo key it inherits.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiAtestadoAvalModel : VeiAtestadoAvalBaseModel
    {
        public string Atestado { get; set; }
        public int Codigo { get; set; }
        public int Empresa { get; set; }
    }
}
