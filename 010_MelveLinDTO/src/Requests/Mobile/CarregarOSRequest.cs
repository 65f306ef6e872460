/*
 * Identifies one service order by its string code within a nested branch.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class CarregarOSRequest
    {
        public FilialRequest Filial { get; set; }
        public string CodigoOs { get; set; }
    }
}
