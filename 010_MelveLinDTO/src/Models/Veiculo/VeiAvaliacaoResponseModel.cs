/*
 * Response text plus a nullable evaluation number, which is null when not set.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiAvaliacaoResponseModel
    {
        public string Resposta { get; set; }
        public int? NroAvaliacao { get; set; }
    }
}
