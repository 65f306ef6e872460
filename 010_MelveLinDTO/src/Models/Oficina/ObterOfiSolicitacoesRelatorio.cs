/*
 * Wraps one unvalidated string, DesSolicitacao, with no length limit.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ObterOfiSolicitacoesRelatorio
    {
        public string DesSolicitacao { get; set; }
    }
}
