/*
 * Two string lists, the parts and the services of a request, both null until assigned.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech
{
    public class BematechOrcamentoSolicitacaoPecasServicosModel
    {
        public List<string> PecasSolicitacao { get; set; }
        public List<string> ServicosSolicitacao { get; set; }
    }
}
