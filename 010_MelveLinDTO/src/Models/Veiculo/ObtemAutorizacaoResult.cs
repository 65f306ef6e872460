/*
 * Two plain strings returned together, the last return value and a result.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ObtemAutorizacaoResult
    {
        public string UltimoRetorno { get; set; }
        public string Result { get; set; }
    }
}
