/*
 * Reads and updates rows of OFI_CONTRATO_REVISAO_SERVICO, where each row ties a contracted
 * revision service and kit to a service request through its SERVICO_SOL_* columns. ExisteRegistro
 * checks for a row through the base class helper, and AlteraVinculo writes a status, a use date
 * and a request link. The two removal methods undo such links by setting STATUS back to 'AB' and
 * nulling the date and link columns. Every method passes its optional transaction on, letting a
 * check and the updates share one transaction.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Oficina.Modulo
{
    public class OfiContratoRevisaoServicoModulo : BaseModulo
    {
        public OfiContratoRevisaoServicoModulo()
            : this(null)
        { }

        public OfiContratoRevisaoServicoModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        { }

        /// <summary>
        /// The filter matches the row's own EMPRESA and REVENDA but the request's contato and
        /// number, so a row is found only once it has been linked to that request; all six values
        /// must match.
        /// </summary>
        public bool ExisteRegistro(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, int pServico, int pKit, IDbTransaction transaction = null)
        {
            return ExisteRegistro("OFI_CONTRATO_REVISAO_SERVICO",
@"EMPRESA = :Empresa 
                    and REVENDA = :Revenda 
                    and SERVICO = :Servico 
                    and SERVICO_SOL_CONTATO = :Contato 
                    and SERVICO_SOL_NRO_SOLICITACAO = :NroSolicitacao 
                    and KIT = :Kit",
            new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato, NroSolicitacao = pNroSolicitacao, Servico = pServico, Kit = pKit }, transaction);
        }

        /// <summary>
        /// registro supplies both the new link values and the match keys Contato and
        /// NroSolicitacao, which are compared against the current SERVICO_SOL_* columns; every row
        /// of that contato and request within the company and branch is updated, not a single kit.
        /// </summary>
        public void AlteraVinculo(OfiContratoRevisaoServicoAlteracaoModel registro, IDbTransaction transaction = null)
        {
            string sqlQuery =
@"Update OFI_CONTRATO_REVISAO_SERVICO Set
                                STATUS = :Status,
                                DTA_UTILIZACAO = :DtaUtilizacao,
                                SERVICO_SOL_EMPRESA = :ServicoSolEmpresa,
                                SERVICO_SOL_REVENDA = :ServicoSolRevenda,
                                SERVICO_SOL_CONTATO = :ServicoSolContato,
                                SERVICO_SOL_NRO_SOLICITACAO = :ServicoSolNroSolicitacao,
                                SERVICO_SOL_NRO_LANCAMENTO = :ServicoSolNroLancamento
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and SERVICO_SOL_CONTATO = :Contato
                                and SERVICO_SOL_NRO_SOLICITACAO = :NroSolicitacao";

            DbContext.Execute(sqlQuery, registro, transaction, true, false);
        }

        /// <summary>
        /// Clears the link only on rows of one kit, still selected by the row's own EMPRESA and
        /// REVENDA, so other kits of the same contato keep their request link.
        /// </summary>
        public void RemoverKitContratado(int empresa, int revenda, long contato, int kit, IDbTransaction transaction = null)
        {
            string sqlQuery =
@"Update OFI_CONTRATO_REVISAO_SERVICO
                            set STATUS = 'AB',
                                DTA_UTILIZACAO   = null,
                                SERVICO_SOL_EMPRESA = null,
                                SERVICO_SOL_REVENDA = null,
                                SERVICO_SOL_CONTATO = null,
                                SERVICO_SOL_NRO_SOLICITACAO = null,
                                SERVICO_SOL_NRO_LANCAMENTO = null
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and SERVICO_SOL_CONTATO = :contato
                            and KIT = :kit";

            DbContext.Execute(sqlQuery, new { empresa, revenda, contato, kit }, transaction, true, false);
        }

        /// <summary>
        /// Unlike RemoverKitContratado, rows are chosen by the linked request's company and branch
        /// (SERVICO_SOL_EMPRESA, SERVICO_SOL_REVENDA), and every kit and request of that contato is
        /// reset.
        /// </summary>
        public void RemoveVinculoContratoServico(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            string sqlQuery =
@" UPDATE 
                                   OFI_CONTRATO_REVISAO_SERVICO 
                                   SET 
                                   STATUS = 'AB', 
                                   DTA_UTILIZACAO = NULL, 
                                   SERVICO_SOL_EMPRESA = NULL, 
                                   SERVICO_SOL_REVENDA = NULL, 
                                   SERVICO_SOL_CONTATO = NULL, 
                                   SERVICO_SOL_NRO_SOLICITACAO = NULL, 
                                   SERVICO_SOL_NRO_LANCAMENTO = NULL 
                                   WHERE 
                                   SERVICO_SOL_EMPRESA = :empresa
                                   AND SERVICO_SOL_REVENDA = :revenda
                                   AND SERVICO_SOL_CONTATO = :contato ";

            DbContext.Execute(sqlQuery, new { empresa, revenda, contato }, transaction, true, false);
        }
    }
}
