/*
 * Cancels a contact's open proposal by finding its highest open number, refusing when there is
 * none or its situation is "F", and working out the FI integration type. The rejection then runs
 * in its own transaction, committed on success or rolled back and rethrown on failure. The
 * lost-sale reason is written only after the commit, and the proposal number is returned.
 */
using System;
using System.Data;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Requests.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculo.Modulo;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    /// <summary>
    /// Cancels the open proposal of a contact (FAA, vehicle proposal screen and the Renault CRM
    /// lost-sale robot): the shared rejection cancels it and closes the contact as lost with the
    /// given reason; a Renault lost-sale reason is then written on the contact.
    /// </summary>
    public class CancelarPropostaModulo : BaseModulo
    {
        public CancelarPropostaModulo() : this(null)
        {
        }

        public CancelarPropostaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Returns the number of the cancelled proposal.
        /// </summary>
        public int CancelarProposta(CancelarPropostaRequest request)
        {
            int proposta = ObterPropostaAbertaContato(request.Empresa, request.Revenda, request.Contato);
            // Both 412 checks run before any transaction opens, so a refused call writes nothing.
            if (proposta == 0)
                throw new BeltaroException("Proposta não encontrada!", statusCode: 412);

            var veiPropostaModulo = new VeiPropostaModulo(DbContext);
            // A proposal in situation "F" must first be reproved on an approval screen before it
            // can be cancelled here.
            if (veiPropostaModulo.ObterSituacaoProposta(request.Empresa, request.Revenda, proposta) == "F")
                throw new BeltaroException($"Proposta com situação [{"Frente Caixa"}] não pode ser cancelada.\r\n\r\nSolicite ao responsável pela aprovação que reprove a solicitação para que seja possível o cancelamento da proposta.\r\n\r\nSe estiver com aprovação financeira no menu: [Veículos - Atendimento - Aprovação Financeira Propostas].\r\n\r\nSe estiver com aprovação gerencial no menu: [Veículos - Atendimento - Aprovação Gerencial Propostas].", statusCode: 412);

            var parametrosVeiculo = new VeiParametroModulo(DbContext).ObterVeiParametro(request.Empresa, request.Revenda);
            // The integration type comes from the dealership's ChaveFib and UsaIntegracaoAvonale
            // parameters and is read before the transaction starts.
            int tipoIntegracaoFi = new AprovacaoGerencialPropostaModulo(DbContext).ObterTipoIntegracaoFi(request.Empresa, parametrosVeiculo.ChaveFib, parametrosVeiculo.UsaIntegracaoAvonale);

            var transaction = DbContext.IniciaTransacao();
            try
            {
                new RejeitarPropostaModulo(DbContext).RejeitarProposta(new RejeitarPropostaRequest
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Proposta = proposta,
                    Usuario = request.Usuario,
                    IntegracaoFI = tipoIntegracaoFi,
                    Motivo = request.Motivo,
                    Concessionaria = request.Concessionaria,
                    FormaContato = null,
                    GerarProvidencia = true
                }, false, "", transaction);

                DbContext.FazCommit(transaction);
            }
            catch (Exception)
            {
                // Rolling back before the rethrow means no part of the rejection is kept; the
                // original exception reaches the caller.
                DbContext.FazRollback(transaction);
                throw;
            }

            // This runs after the commit and outside the transaction, so if it fails the proposal
            // stays cancelled while the exception still propagates.
            if (!string.IsNullOrEmpty(request.MotivoVendaPerdidaRennotia))
            {
                new CacContatoModulo(DbContext).AtualizarVendaPerdidaRennotia(request);
            }

            return proposta;
        }

        /// <summary>
        /// The latest proposal of the contact that is not invoiced or cancelled (situations 7, 8
        /// and 9), 0 when there is none.
        /// </summary>
        private int ObterPropostaAbertaContato(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // MAX picks the highest open number and COALESCE turns no match into 0. Example:
            // proposals 10 (situation 8) and 12 (situation 0) give 12.
            var query = @"SELECT COALESCE(MAX(PROPOSTA), 0)
                            FROM VEI_PROPOSTA
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND CONTATO = :contato
                             AND SITUACAO NOT IN ('7','8','9')";

            return DbContext.ObterScalar<int>(query, new { empresa, revenda, contato }, transaction);
        }
    }
}
