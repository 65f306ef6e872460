/*
 * Holds Empresa and Codigo, the key VeiAtestadoAvalEstruturaUpdateModel uses as
 * IdentificadorRegistro.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiAtestadoAvalBaseModel
    {
        public int Empresa { get; set; }
        public int Codigo { get; set; }
    }
}
