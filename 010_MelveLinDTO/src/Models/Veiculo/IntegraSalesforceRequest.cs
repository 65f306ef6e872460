/*
 * Extends ObterInputVisiveisMntVeiculosRequest with one extra single-character field, Reservado.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class IntegraSalesforceRequest : ObterInputVisiveisMntVeiculosRequest
    {
        public char Reservado { get; set; }
    }
}
