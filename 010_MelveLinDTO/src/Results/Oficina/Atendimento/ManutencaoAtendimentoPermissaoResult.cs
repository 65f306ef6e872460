/*
 * Two single-character permission flags returned for service-call maintenance.
 */
namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ManutencaoAtendimentoPermissaoResult
    {
        public char PermissaoFuncao927 { get; set; }
        public char AutoshopAprovacaoPeca { get; set; }
    }
}
