/*
 * Records a rejected workshop item in one transaction: type "P" logs the excluded part and removes
 * it from the televendas attendance, and type "S" does the same for a service in the workshop
 * attendance.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Application.Oficina.Modulo.ItensRejeitados
{
    public class ItensRejeitadosModulo : BaseModulo
    {
        public void GravaItensRejeitados(GravarItensRejeitadosRequest request)
        {
            // Each module receives this transaction, so the exclusion record and the removal
            // commit or roll back together.
            var transacao = this.DbContext.BeginTrasaction();

            try
            {
                if (request.Tipo == "P")
                {
                    var modulo = new OfiPecaSolicitadaExclModulo(this.DbContext);
                    modulo.InserePecaExcluida(request, transacao);

                    var moduloAts = new Application.Televendas.Modulos.TelAtendimentoModulo(this.DbContext);
                    moduloAts.AtendimentoOficinaExcluirPeca(request.Peca, transacao);
                }
                    
                if (request.Tipo == "S")
                {
                    var modulo = new OfiServicoSolicitadoExclModulo(this.DbContext);
                    modulo.InsereServicoExcluido(request, transacao);
                    new AtendimentoOficinaModulo(this.DbContext).ExcluirServico(request.Servico, transacao);
                }

                // Any other Tipo reaches here with no writes, so an empty transaction is
                // committed.
                transacao.Commit();
            }
            catch
            {
                transacao.Rollback();
                // Rethrowing after the rollback passes the original failure on to the caller.
                throw;
            }
        }
    }
}
