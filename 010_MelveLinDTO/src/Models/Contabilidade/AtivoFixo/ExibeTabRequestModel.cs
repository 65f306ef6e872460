/*
 * Adds a client number and a transaction type to the inherited Empresa and Revenda.
 */
namespace MelveLin.DTO.Models.Contabilidade.AtivoFixo
{
    public class ExibeTabRequestModel : BaseIntegracaoModel
    {
        public int Cliente { get; set; }
        public string? TipoTransacao { get; set; }
    }
}
