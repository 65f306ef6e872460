/*
 * Identifies one proposal by its string code within a nested branch.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class CarregarPropostasRequest
    {
        public FilialRequest Filial { get; set; }
        public string CodigoProposta { get; set; }
    }
}
