/*
 * Undoes a financial renegotiation in two stages. First, checks run outside any transaction: the
 * accounting diary, the reconciliation, the renegotiation record, and the renegotiated titles,
 * none of which may have status PT, PP or CA. Then one transaction reverses the PT/PP payments,
 * cancels the titles still in EM and adjusts the accounting entries. After commit, accounting
 * entries are posted and deleted and the renegotiation record is removed. If that later stage
 * fails, statuses and operations are written back from values loaded earlier.
 * AtualizaOperacaoTitulo and CancelaTitulo are the SQL helpers the flow uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using System.Data;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.Utils;
using MelveLin.Contabilidade.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.IntegracaoContabil;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Financeiro.Models;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using Microsoft.VisualBasic;
using MelveLin.Financeiro.Responses;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils.Geral;
using DocumentFormat.OpenXml.Office.CoverPageProps;
using MelveLin.DTO.Results.Financeiro;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.Faturamento.Modulos;

namespace MelveLin.Financeiro.Modulos
{
    public partial class FinTituloModulo : BaseModulo
    {
		/// <summary>
		/// Returns without changes when no renegotiation record exists or when no PT/PP payment is
		/// found for it. In that second case no title is canceled either, because the return comes
		/// before the transaction.
		/// </summary>
		public void DesfazRenegociacao(DesfazRenegociacaoRequest Payload)
		{
			ContabilidadeModulo Contabilidade = new ContabilidadeModulo();
            FinTituloPagamentoModulo tituloPagamentoModulo = new FinTituloPagamentoModulo(DbContext);
            CtbLancamentoModulo ctbLancamentoModulo = new CtbLancamentoModulo();


			var Revenda = MelveLin.Geral.Modulos.GerRevendaModulo.BuscaDadosRevenda(Payload.Empresa, Payload.Revenda);
            FatNumeracaoLivrosModulo fatNumeracaoLivrosModulo = new FatNumeracaoLivrosModulo();
            // One operation number is generated up front and shared by every payment reversal
            // (NovaOperacao), the "EP" accounting post and the compensating DesfazPagamentoTitulo
            // calls, tying them together.
            int vOperacao = GeraOperacao(Payload.Empresa, Payload.Usuario, Payload.Revenda);

            // The diary check uses the revenue's integration revenda when it has one and falls
            // back to the request's revenda, at the cancellation date.
            fatNumeracaoLivrosModulo.VerificaDiarioEmitido(Payload.Empresa, Revenda.RevendaIntegracaoContabil ?? Payload.Revenda, Payload.DataCancelamento);

            ctbLancamentoModulo.VerificaConciliado(Payload.Empresa, Payload.Revenda, Payload.Titulo, Payload.Operacao, "RL");

            var vBuscaRenegociacao = new FinTituloRenegociadoModulo(DbContext).ObterRegistroFinTituloRenegociado(new DTO.Requests.Financeiro.ConsultaTituloRequest
            {
                Empresa = Payload.Empresa,
                Revenda = Payload.Revenda,
                Titulo = Payload.Titulo,
                Cliente = Payload.Cliente,
                Operacao = Payload.Operacao
            });

            // The renegotiation record is only used as an existence check here; its contents are
            // not read.
            if (vBuscaRenegociacao == null)
            {
                return;
            }

            var vConsultaTitulo = ConsultaTitulo(new DTO.Requests.Financeiro.ConsultaTituloRequest
            {
                Empresa = Payload.Empresa,
                Revenda = Payload.Revenda,
                Titulo = Payload.Titulo,
                Cliente = Payload.Cliente,
                Tipo = Payload.Tipo,
                Operacao = Payload.Operacao
            }, false);

            // For any status other than EM, the title whose duplicata matches the request is
            // dropped from the list before the paid check. Leading zeros are stripped only on the
            // stored side, e.g. "00012" matches a Payload.Duplicata of "12" but not "012". If
            // nothing matches, Remove receives null and the list is left unchanged.
            if(Payload.Status != "EM")
            {
                vConsultaTitulo.Remove(vConsultaTitulo.Find(x => x.Duplicata.TrimStart('0') == Payload.Duplicata));

            }

            // This blocks the whole undo with HTTP 412 if any remaining title has status PT, PP or
            // CA; those payments must be reversed first.
            if (vConsultaTitulo.Find(x => x.Status == "PT" || x.Status == "PP" || x.Status == "CA") != null)
            {
                throw new BeltaroException("Titulo da Renegociação Financeira: Existe(m) duplicata(s) paga(s), para cancelamento será necessário estornar o(s) pagamento(s).", httpCode: 412);
            }

            // The status filter is passed as one comma-separated string, "PT,PP".
            var vTituloPagRenegociado = tituloPagamentoModulo.ObterListaFinTituloPagamentosRenegociados(Payload.Empresa, null, Payload.Revenda, Payload.Operacao, Payload.Titulo, "PT,PP");

            if (vTituloPagRenegociado.Count <= 0)
            {
                return;
            }

            // The transaction covers only the payment reversals, the title cancellations and the
            // entry adjustment. The accounting calls further down run after commit.
            var transaction = DbContext.IniciaTransacao();

            try
            {
                foreach (var vParcelaPaga in vTituloPagRenegociado)
                {
                    // Finds the paid installment's title with status PT inside the transaction.
                    // When none is found, the conciliation check gets operation 0 and the
                    // cross-reference lookup and reversal get a null Origem.
                    var vRenegociacao = ConsultaTitulo(new DTO.Requests.Financeiro.ConsultaTituloRequest
                    {
                        Empresa = vParcelaPaga.Empresa,
                        Revenda = vParcelaPaga.Revenda,
                        Titulo = vParcelaPaga.Titulo,
                        Cliente = vParcelaPaga.Cliente,
                        Tipo = vParcelaPaga.Tipo,
                        Duplicata = vParcelaPaga.Duplicata,
                        Status = "PT"
                    }, true, transaction).FirstOrDefault();

                    ctbLancamentoModulo.VerificaConciliado(vParcelaPaga.Empresa, vParcelaPaga.Revenda, vParcelaPaga.Titulo, vRenegociacao?.Operacao ?? 0, "RL");

                    // The amounts are negated in place so the reversal records opposite values,
                    // e.g. a ValPagamento of 150.00 is sent as -150.00. These objects are reused
                    // later, but only their key fields, Operacao and Status are read afterwards.
                    vParcelaPaga.ValPagamento = vParcelaPaga.ValPagamento * -1;
                    vParcelaPaga.ValDesconto = vParcelaPaga.ValDesconto * -1;
                    vParcelaPaga.ValAcrescimo = vParcelaPaga.ValAcrescimo * -1;

                    var buscaRefCruzada = new ContabilidadeModulo().BuscaCruzada(
                        vParcelaPaga.Empresa,
                        vParcelaPaga.Revenda,
                        vParcelaPaga.Caixa,
                        vParcelaPaga.Banco,
                        vRenegociacao?.Origem,
                        vParcelaPaga.Tipo,
                        "ES",
                        vParcelaPaga.TipoCobranca,
                        "R",
                        Payload.Usuario);

                    // A value of -1 signals that the lookup failed; its own message is used when
                    // present, otherwise a generic one.
                    var refCruzada = buscaRefCruzada.refCruzada;

                    if (refCruzada.Equals((long)-1))
                    {
                        throw new BeltaroException(!string.IsNullOrEmpty(buscaRefCruzada.vMensagemErro) ? buscaRefCruzada.vMensagemErro : "Erro ao buscar referência cruzada", httpCode: 412);
                    }
                    // Payment and client fields for the reversal come from the request rather than
                    // from the original payment, and both dates are the cancellation date.
                    tituloPagamentoModulo.EstornaPagamento(new DTO.Models.Financeiro.FinTituloPagamentoModel
                    {
                        Empresa = vParcelaPaga.Empresa,
                        Revenda = vParcelaPaga.Revenda,
                        Titulo = vParcelaPaga.Titulo,
                        Cliente = vParcelaPaga.Cliente,
                        Tipo = vParcelaPaga.Tipo,
                        Duplicata = vParcelaPaga.Duplicata,
                        Caixa = vParcelaPaga.Caixa,
                        Banco = vParcelaPaga.Banco,
                        Usuario = Payload.Usuario,
                        Status = "PT",
                        ClientePgto = Payload.Cliente,
                        Departamento = vParcelaPaga.Departamento,
                        Grupo = vParcelaPaga.Grupo,
                        DataContabil = Payload.DataCancelamento,
                        DataPagamento = Payload.DataCancelamento,
                        DuplicataPgto = vParcelaPaga.DuplicataPgto,
                        EmpresaPgto = vParcelaPaga.EmpresaPgto,
                        NroPagamento = vParcelaPaga.NroPagamento,
                        NroPagamentoPgto = vParcelaPaga.NroPagamentoPgto,
                        Operacao = vParcelaPaga.Operacao,
                        RefCruzada = buscaRefCruzada.refCruzada,
                        RevendaIntegracao = vParcelaPaga.RevendaIntegracao,
                        RevendaPagamento = Payload.Revenda,
                        RevendaPgto = Payload.Revenda,
                        TipoCobranca = vParcelaPaga.TipoCobranca,
                        TipoPgto = vParcelaPaga.TipoPgto,
                        TipoTransacao = vParcelaPaga.TipoTransacao,
                        TituloPgto = vParcelaPaga.TituloPgto,
                        Transacao = vParcelaPaga.Transacao,
                        ValAcrescimo = vParcelaPaga.ValAcrescimo,
                        ValBonus = vParcelaPaga.ValBonus,
                        ValContribuicao = vParcelaPaga.ValContribuicao,
                        ValDesconto = vParcelaPaga.ValDesconto,
                        ValFloorPlan = vParcelaPaga.ValFloorPlan,
                        ValHoldBack = vParcelaPaga.ValHoldBack,
                        ValMulta = vParcelaPaga.ValMulta,
                        ValPagamento = vParcelaPaga.ValPagamento,
                        NovaOperacao = vOperacao,
                        Origem = vRenegociacao?.Origem
                    }, transaction);
                }
                // Once the check above has passed, only titles still in EM are canceled;
                // CancelaTitulo sets them to CA and cancels their Stone boletos.
                foreach (var vTituloRenegociado in vConsultaTitulo.Where(t => t.Status == "EM"))
                {
                    CancelaTitulo(vTituloRenegociado, Payload.DataCancelamento, Payload.Usuario, transaction);
                }
                // The title number is narrowed to int for this call.
                ctbLancamentoModulo.AjustaLcoOrigemRecebimentoRenegociacao(Payload.Empresa, Payload.Revenda, Payload.Tipo, Payload.Operacao, (int)Payload.Titulo, transaction);
                DbContext.CommitTransaction(transaction);
            }
            catch (Exception)
            {
                // The rollback comes before rethrowing, so no partial reversal stays in the
                // database; the bare throw keeps the original stack trace.
                DbContext.RollbackTransaction(transaction);
                throw;
            }
            // Everything below runs after commit, so a failure here cannot be rolled back. The
            // catch block restores state by hand instead.
            try
            {
                // Indexing element 0 is safe because the list was checked for being non-empty. Its
                // operation, or -1 when null, is paired with the new operation for the "EP" post.
                var retornoLctoConhecimento = Contabilidade.LancaContabilidade(Payload.Empresa, Payload.Revenda, Payload.Usuario, vOperacao, vTituloPagRenegociado[0].Operacao.GetValueOrDefault(-1), "EP", "null", 0, string.Empty, 0, string.Empty);

                if (retornoLctoConhecimento.status != 0)
                {
                    throw new BeltaroException("Erro ao realizar integração contabil de estorno de pagamentos - " + retornoLctoConhecimento.mensagem, httpCode: 412);
                }

                foreach (var vTitulo in vConsultaTitulo)
                {

                    // Each title of the renegotiation gets an "E" call, keyed by its own operation
                    // (or -1), duplicata and cross reference.
                    var retornoExcluir = Contabilidade.LancaContabilidade(vTitulo.Empresa, vTitulo.Revenda, Payload.Usuario, vTitulo.Operacao ?? -1, vTitulo.Operacao ?? -1, "E", "", 0, vTitulo.Duplicata, vTitulo.RefCruzada, vTitulo.Titulo.ToString());

                    if (retornoExcluir.status != 0)
                    {
                        throw new BeltaroException($"Erro ao realizar exclusão de lançamento contábil. título {Payload.Titulo} - {Payload.Duplicata} - " + retornoExcluir.mensagem, httpCode: 412);
                    }
                }

                // The renegotiation record is deleted with a null transaction, outside the
                // committed one.
                new FinTituloRenegociadoModulo(DbContext).ExcluirRenegociacao(Payload.Empresa, Payload.Revenda, Payload.Operacao, Payload.Titulo, Payload.Cliente, Payload.Usuario, null);
                Contabilidade.LancaContabilidade(Payload.Empresa, Payload.Revenda, -1, -1, -1, "L");
            }
            catch (Exception ex)
            {
                // Compensation: it removes the payments created under the new operation, then
                // writes back the operation and status each payment's title had when loaded before
                // the transaction.
                foreach (var vPagamentoTitulo in vTituloPagRenegociado)
                {
                    tituloPagamentoModulo.DesfazPagamentoTitulo(vPagamentoTitulo.Empresa, vPagamentoTitulo.Revenda, vOperacao);
                    AtualizaOperacaoTitulo(new DTO.Models.Financeiro.FinTituloChaveModel
                    {
                        Empresa = vPagamentoTitulo.Empresa,
                        Revenda = vPagamentoTitulo.Revenda,
                        Cliente = vPagamentoTitulo.Cliente,
                        Duplicata = vPagamentoTitulo.Duplicata,
                        Tipo = vPagamentoTitulo.Tipo,
                        Titulo = vPagamentoTitulo.Titulo
                    }, vPagamentoTitulo.Operacao);

                    AtualizaStatusTitulo(new DTO.Models.Financeiro.FinTituloChaveModel
                    {
                        Empresa = vPagamentoTitulo.Empresa,
                        Revenda = vPagamentoTitulo.Revenda,
                        Cliente = vPagamentoTitulo.Cliente,
                        Duplicata = vPagamentoTitulo.Duplicata,
                        Tipo = vPagamentoTitulo.Tipo,
                        Titulo = vPagamentoTitulo.Titulo
                    }, vPagamentoTitulo.Status);
                }

                // This puts back the status and operation read at the start, so titles set to CA
                // by CancelaTitulo return to EM. None of these updates pass a transaction.
                foreach (var vTituloRenegociado in vConsultaTitulo)
                {
                    AtualizaStatusTitulo(new DTO.Models.Financeiro.FinTituloChaveModel
                    {
                        Empresa = vTituloRenegociado.Empresa,
                        Revenda = vTituloRenegociado.Revenda,
                        Cliente = vTituloRenegociado.CodigoCliente,
                        Duplicata = vTituloRenegociado.Duplicata,
                        Tipo = vTituloRenegociado.Tipo,
                        Titulo = vTituloRenegociado.Titulo
                    }, vTituloRenegociado.Status);

                    AtualizaOperacaoTitulo(new DTO.Models.Financeiro.FinTituloChaveModel
                    {
                        Empresa = vTituloRenegociado.Empresa,
                        Revenda = vTituloRenegociado.Revenda,
                        Cliente = vTituloRenegociado.CodigoCliente,
                        Duplicata = vTituloRenegociado.Duplicata,
                        Tipo = vTituloRenegociado.Tipo,
                        Titulo = vTituloRenegociado.Titulo
                    }, vTituloRenegociado.Operacao);
                }

                // Only the original exception's message is kept in the new exception.
                throw new BeltaroException("Não foi possível estornar renegociação. - "+ex.Message, httpCode: 412);
            }
        }

        /// <summary>
        /// Sets Operacao on the single FIN_TITULO row matched by all six key columns. Dapper binds
        /// the anonymous object's property names to the :named parameters.
        /// </summary>
        public void AtualizaOperacaoTitulo(FinTituloChaveModel Titulo, int? Operacao, IDbTransaction Transacao = null)
        {
            var Sql = @"UPDATE FIN_TITULO SET Operacao = :Operacao
                            WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND TITULO = :Titulo
                            AND CLIENTE = :Cliente
                            AND TIPO = :Tipo
                            AND DUPLICATA = :Duplicata";

            DbContext.Execute(Sql, new
            {
                Titulo.Empresa,
                Titulo.Revenda,
                Titulo.Titulo,
                Titulo.Cliente,
                Titulo.Tipo,
                Titulo.Duplicata,
                Operacao
            }, Transacao);
        }

        /// <summary>
        /// First sets status CA, then stamps the cancellation date, the last-change time and the
        /// user, and finally cancels the title's Stone boletos. The two updates take the caller's
        /// transaction, but the boleto calls do not.
        /// </summary>
        public void CancelaTitulo(ConsultaTituloResult Model, DateTime DataCancelamento, int Usuario, IDbTransaction transaction = null)
		{
			FinBoletoStoneModulo finBoletoStoneModulo = new FinBoletoStoneModulo();

            AtualizaStatusTitulo(new FinTituloChaveModel
            {
                Titulo = Model.Titulo,
                Cliente = Model.CodigoCliente,
                Empresa = Model.Empresa,
                Revenda = Model.Revenda,
                Duplicata = Model.Duplicata,
                Tipo = Model.Tipo
            }, "CA", transaction);

            // This update filters by empresa, revenda, titulo, duplicata and cliente; tipo is not
            // part of its WHERE clause.
            var sql = @"UPDATE FIN_TITULO SET
                            DTA_CANCELAMENTO = :DtaCancelamento, DTA_ULTIMA_ALTERACAO = :DtaUltimaAlteracao, USUARIO_OPERACAO = :UsuarioOperacao
                            WHERE EMPRESA = :Empresa 
                            AND REVENDA = :Revenda
                            AND TITULO = :Titulo
                            AND DUPLICATA = :Duplicata
                            AND CLIENTE = :Cliente";

            DbContext.Execute(sql, new
            {
                DtaCancelamento = DataCancelamento,
                DtaUltimaAlteracao = DateTime.Now,
                UsuarioOperacao = Usuario,
                Model.Empresa,
                Model.Revenda,
                Titulo = Model.Titulo,
                Duplicata = Model.Duplicata,
                Cliente = Model.CodigoCliente
            }, transaction);

            FinTituloChaveModel _Model = new FinTituloChaveModel();
            _Model.Empresa = Model.Empresa;
            _Model.Revenda = Model.Revenda;
            _Model.Cliente = Model.CodigoCliente;
            _Model.Duplicata = Model.Duplicata;
            _Model.Tipo = Model.Tipo;
            _Model.Titulo = Model.Titulo;

            // The boletos are looked up by the title's key. Cancelling them calls the external
            // API, which a later database rollback does not undo.
            var todosBoletoStone = finBoletoStoneModulo.SelecionaTodosRegistros(_Model);

            foreach (var vBoletoStone in todosBoletoStone)
            {
                // Boletos already marked EXPIRED are skipped. Each other boleto is cancelled
                // remotely and then set to CA locally; if the remote call throws, the exception
                // reaches the caller's catch and its transaction is rolled back.
                if (vBoletoStone.StatusBoletoStone != "EXPIRED")
                {
                    new StoneOpenBankingModulo().CancelarBoleto(vBoletoStone.IdBoletoStone);
                    SetStatusBoletoStone(vBoletoStone.IdBoletoStone, "CA");
                }
            }
		}
    }
}
