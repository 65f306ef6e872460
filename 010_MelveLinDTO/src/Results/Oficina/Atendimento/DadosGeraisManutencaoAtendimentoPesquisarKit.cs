/*
 * Reuses SelKitProcurarRequest unchanged, with no added members, as the kit search input for
 * service-call maintenance.
 */
using MelveLin.DTO.Requests.Geral.Compartilhado.SelKit;

namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class DadosGeraisManutencaoAtendimentoPesquisarKit : SelKitProcurarRequest
    {
        
    }
}
