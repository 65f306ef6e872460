/*
 * Carries a single string, IdentificadorOrigemLancamentoCDT, and nothing else.
 */
namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class OrigemLancamentoCDTModel
    {
        public string IdentificadorOrigemLancamentoCDT { get; set; }
    }
}
