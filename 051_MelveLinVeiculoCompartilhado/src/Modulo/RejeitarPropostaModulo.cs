using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Requests.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculo.Modulo;
using MelveLin.VeiculoCompartilhado.Service;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    /// <summary>
    /// Rejection of a vehicle proposal, shared by the managerial approval and the cancellation of
    /// a proposal: the negotiations are rejected, the proposal is cancelled (situation '8') or,
    /// when the manager returns it to the seller, reopened (situation '0'), the vehicle reserved
    /// for the contact's client is released and, on request, the contact is closed as lost with
    /// its cancellation follow-up.
    /// </summary>
    public class RejeitarPropostaModulo : BaseModulo
    {
        private const string ACAO_REJEICAO_DEVOLVER = "DEVOLVER";

        public RejeitarPropostaModulo() : this(null)
        {
        }

        public RejeitarPropostaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// aprovacaoGerencial tells that the managerial approval calls it; only then acaoRejeicao
        /// "DEVOLVER" reopens the proposal instead of cancelling it. Returns the warning of the
        /// F&amp;I Brasil cancellation ("" when there is none), which, as in the approval, does not
        /// undo the local rejection.
        /// </summary>
        public string RejeitarProposta(RejeitarPropostaRequest request, bool aprovacaoGerencial = false, string acaoRejeicao = "", IDbTransaction transaction = null)
        {
            var veiPropostaModulo = new VeiPropostaModulo(DbContext);
            var veiProposta = veiPropostaModulo.GetVeiProposta(request.Empresa, request.Revenda, request.Proposta, transaction)
                ?? throw new BeltaroException("Proposta não encontrada!", statusCode: 412);

            var veiNegociacaoModulo = new VeiNegociacaoModulo(DbContext);
            foreach (var negociacao in ListarNegociacoes(request.Empresa, request.Revenda, request.Proposta, transaction))
            {
                veiNegociacaoModulo.RejeitarNegociacao(request.Empresa, request.Revenda, request.Proposta, negociacao, request.Usuario, transaction);
            }

            bool devolver = aprovacaoGerencial && acaoRejeicao == ACAO_REJEICAO_DEVOLVER;
            if (devolver)
            {
                veiPropostaModulo.AtualizarDadosNegociacaoReabrirProposta(request.Empresa, request.Revenda, request.Proposta, transaction);
                return "";
            }

            veiPropostaModulo.AtualizarDadosNegociacaoCancelarProposta(request.Empresa, request.Revenda, request.Proposta, transaction);

            var cacContatoModulo = new CacContatoModulo(DbContext);
            var dadosContato = cacContatoModulo.ObterDetalheCacContato(request.Empresa, request.Revenda, veiProposta.Contato, transaction);

            LiberarReservaVeiculo(request.Empresa, veiProposta.Veiculo, dadosContato?.Cliente, transaction);

            if (request.GerarProvidencia)
            {
                if (dadosContato == null)
                    throw new BeltaroException("Contato não encontrado!", statusCode: 412);

                FecharContato(request, veiProposta.Contato, dadosContato, cacContatoModulo, transaction);
            }

            if (request.IntegracaoFI == (int)TipoIntegracaoFiEnum.FiBrasil && veiProposta.PropostaFib.HasValue)
            {
                var cancelarVendaFibResult = new FibBrasilService().CancelarPedido(request.Empresa, request.Revenda, request.Proposta);
                if (!string.IsNullOrEmpty(cancelarVendaFibResult))
                {
                    return $"Não foi possível cancelar a proposta [{request.Proposta}] no F&I System.";
                }
            }

            return "";
        }

        private IEnumerable<int> ListarNegociacoes(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            var query = @"SELECT NEGOCIACAO
                            FROM VEI_NEGOCIACAO
                           WHERE EMPRESA  = :empresa
                             AND REVENDA  = :revenda
                             AND PROPOSTA = :proposta
                        ORDER BY NEGOCIACAO";

            return DbContext.ObterListaScalar<int>(query, new { empresa, revenda, proposta }, transaction);
        }

        /// <summary>
        /// As the cancellation of ManutencaoPropostaModulo: the reservation is removed only when it
        /// is held for the contact's client.
        /// </summary>
        private void LiberarReservaVeiculo(int empresa, string veiculo, int? cliente, IDbTransaction transaction = null)
        {
            if (string.IsNullOrEmpty(veiculo) || cliente == null)
                return;

            var veiVeiculo = new VeiVeiculoModulo(DbContext).ObterVeiculo(empresa, veiculo, transaction);
            if (veiVeiculo != null && veiVeiculo.ClienteReserva == cliente)
            {
                DbContext.Execute(@"UPDATE VEI_VEICULO
                                       SET CLIENTE_RESERVA = NULL,
                                           EMPRESA_VENDEDOR_RESERVA = NULL,
                                           REVENDA_VENDEDOR_RESERVA = NULL,
                                           VENDEDOR_RESERVA = NULL,
                                           DTA_RESERVA = NULL,
                                           DTA_FIM_RESERVA = NULL,
                                           OBSERVACAO_RESERVA = NULL,
                                           RESERVADO = 'N'
                                     WHERE EMPRESA = :empresa
                                       AND VEICULO = :veiculo", new { empresa, veiculo }, transaction);
            }
        }

        /// <summary>
        /// Closes the contact as lost (Renault leads with a status become lost leads) and writes
        /// the closed follow-up "CANCELAMENTO DA PROPOSTA", by the request's user, contact form,
        /// reason and dealership.
        /// </summary>
        private void FecharContato(RejeitarPropostaRequest request, long contato, CacContatoModel dadosContato, CacContatoModulo cacContatoModulo, IDbTransaction transaction = null)
        {
            var dadosMarca = new GerRevendaModulo(DbContext).ObterDadosMarca(request.Empresa, request.Revenda, transaction);
            var dtaFechamento = DateTime.Now;

            cacContatoModulo.AtualizarContatoAprovacaoGerencialProposta(new AtualizarContatoAprovacaoGerencialPropostaModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = contato,
                Situacao = "F",
                Resultado = "P",
                StatusLeads = (dadosMarca?.Marca == "RENA" && dadosContato.StatusLeads != null) ? (int)StatusLead.LeadPerdido : (int?)null,
                DtaFechamento = dtaFechamento
            }, transaction);

            var formaContato = request.FormaContato
                ?? new VeiParametroModulo(DbContext).ObterParametro<int>(request.Empresa, request.Revenda, "FORMA_CONTATO", transaction);

            new CacProvidenciaModulo(DbContext).CriaRegistroCacProvidencia(new CacProvidenciaCompletaModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = contato,
                Usuario = request.Usuario,
                FormaContato = formaContato,
                TipoProvidencia = (char)TipoProvidenciaEnum.Fechada,
                SubTipoProvidencia = TipoContato.Perdido,
                DtaProvidencia = dtaFechamento,
                DesProvidencia = $"CANCELAMENTO DA PROPOSTA NR.[{request.Proposta}]",
                AtivoPassivo = (char)AtivoPassivoEnum.Passivo,
                UsuarioEncaminhado = dadosContato.UsuarioEncaminhadoOriginal,
                Motivo = request.Motivo,
                Concessionaria = string.IsNullOrEmpty(request.Concessionaria) ? null : request.Concessionaria,
                AgendaTipoProv = AgendaTipoProv.Tarefa,
                PossibilidadeFechar = 0
            }, transaction);
        }
    }
}
