/*
 * Books POS terminal card charges into the ERP, and undoes them when the charge is refunded. Each
 * entry point opens a transaction through DbContext.IniciaTransacao. It then either commits, or
 * rolls back through the context and rethrows, and it disposes the transaction in both cases. A
 * counter or workshop payment writes four things together: an OFI_FORMA_PAGAMENTO row, an optional
 * workshop order entry, the FAT_MEIOSPAGAMENTO_TITULO record and the terminal item status. The
 * refund reads the keys kept on that record to delete the same rows. An advance goes through
 * operation numbering, the finance integration and accounting outside any transaction, and only
 * its record and item status share one.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Financeiro.Connect;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace MelveLin.Application.Financeiro.Modulo
{
    /// <summary>
    /// Books the payments and advances taken on the POS Connect terminals (Pagar.me), and undoes
    /// them when the gateway reports a refund.
    /// </summary>
    public class ConnectApplicationModulo : BaseModulo
    {
        public ConnectApplicationModulo() { }
        /// <summary>
        /// Every module created in the methods below receives this DbContext, so their writes can
        /// join the transaction opened here.
        /// </summary>
        public ConnectApplicationModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// A paid order of a counter or workshop attendance: the payment term goes into the
        /// attendance (OFI_FORMA_PAGAMENTO, parts origin), the workshop order gets its entry when one was prepared, the payment is
        /// recorded in FAT_MEIOSPAGAMENTO_TITULO and the terminal item takes its new status. All in
        /// one transaction.
        /// </summary>
        public void PagamentoEfetuado(PagamentoQRBeltaroItem item, DadosConfirmarPagamentosModel dadosConfirmarPagamentos, PecConsultaCondicoesPagamentoAtendimentoBalcaoModel consultaCondicoesPagamento, FatMeiosPagamentoTituloModel meioPagamentoTitulo, OfiFormaPagamentoOsModel? ofiFormaPagamentoOs)
        {
            // Every write below receives this transaction, so an exception in any of them undoes
            // all of them together.
            var transaction = (DbTransaction)DbContext.IniciaTransacao();
            try
            {
                var ofiFormaPagamentoModulo = new OfiFormaPagamentoModulo(DbContext);

                // The first free counter for this condition and day, kept on the payment record so
                // the refund finds the same row.
                int contador = ofiFormaPagamentoModulo.BuscaContador(0, consultaCondicoesPagamento.Empresa, consultaCondicoesPagamento.Revenda, consultaCondicoesPagamento.Contato, consultaCondicoesPagamento.Condicao, consultaCondicoesPagamento.NumeroDeDias, transaction);
                // The lookup runs on the same transaction as the insert that uses the counter.
                meioPagamentoTitulo.ContadorFormaDePagamento = contador;

                // The paid value as a share of what was left to pay on the attendance, rounded to
                // two places.
                double percentual = dadosConfirmarPagamentos.Diferenca != 0
                    ? Math.Round(consultaCondicoesPagamento.Valor / (double)dadosConfirmarPagamentos.Diferenca * 100d, 2)
                    : 100d;

                // The row key is empresa, revenda, contato, condição, número de dias and the
                // counter above, the same six columns PagamentoCancelado deletes by. For
                // Percentual, a Valor of 100 against a Diferenca of 300 gives 33.333…, rounded to
                // 33.33. A Diferenca of 0 takes 100 instead of dividing by zero.
                string resultado = ofiFormaPagamentoModulo.CriaRegistroOfiFormaPagamento(new DTO.Models.Oficina.OfiFormaPagamentoModel
                {
                    Empresa = consultaCondicoesPagamento.Empresa,
                    Revenda = consultaCondicoesPagamento.Revenda,
                    Contato = consultaCondicoesPagamento.Contato,
                    Contador = contador,
                    Condicao = consultaCondicoesPagamento.Condicao,
                    NroDias = consultaCondicoesPagamento.NumeroDeDias,
                    Valor = Math.Round((decimal)consultaCondicoesPagamento.Valor, 2),
                    Percentual = percentual,
                    Origem = 'N'
                }, transaction);

                // The insert reports a failure as its message instead of throwing.
                if (resultado != "Registro incluído com sucesso.")
                {
                    // The throw goes to the catch below, so nothing of this payment is committed
                    // when the payment term row wasn't created.
                    throw new BeltaroException(resultado);
                }

                // Null skips the OS entry. The refund removes an OS entry only when the payment
                // record carries NumeroOS.
                if (ofiFormaPagamentoOs != null)
                {
                    new OfiFormaPagamentoOsModulo(DbContext).CriaRegistroOfiFormaPagamentoOs(ofiFormaPagamentoOs, transaction);
                }

                // The payment record is written after the payment term rows, with
                // ContadorFormaDePagamento already set. The refund reads their keys back from this
                // record.
                new FatMeiosPagamentoTituloModulo(DbContext).Inserir(meioPagamentoTitulo, transaction);
                // The item status is written last, so a failure here also rolls back the payment
                // rows above.
                new MeioPagamentoQRBeltaroApplicationModulo(DbContext).AtualizaInfoPagamento(item, transaction);

                transaction.Commit();
            }
            catch (Exception)
            {
                // The original exception is rethrown with `throw;`, keeping its stack, after the
                // rollback goes through the context.
                DbContext.RollbackTransaction(transaction);
                throw;
            }
            finally
            {
                // Runs after commit and after rollback alike.
                transaction.Dispose();
            }
        }

        /// <summary>
        /// A paid advance: an operation is opened, the finance integration creates the advance
        /// title (AD) and the card title, accounting is posted and the titles are tagged with the
        /// charge id. The payment is recorded in FAT_MEIOSPAGAMENTO_TITULO, where a refund looks
        /// it up. A charge already booked is not booked again.
        /// </summary>
        public void AdiantamentoEfetuado(AdiantamentoConnectEfetuadoModel adiantamento)
        {
            // One instance serves the duplicate check, the title tagging and the final status
            // update.
            var meioPagamentoQRBeltaroModulo = new MeioPagamentoQRBeltaroApplicationModulo(DbContext);

            // The check runs before any number is taken or row written. A repeated notification of
            // the same empresa, revenda, cliente and charge identifier therefore returns with no
            // side effect.
            if (meioPagamentoQRBeltaroModulo.ExisteAdiantamentoQR(adiantamento.Empresa, adiantamento.Revenda, adiantamento.Cliente, adiantamento.Identificador))
            {
                return;
            }

            // The card reference's bank wins over the one on the advance.
            int banco = adiantamento.Item.Banco ?? adiantamento.Banco;

            // The operation is written apart from the transaction opened further down: with a null
            // transaction and a module created without this DbContext. That transaction's rollback
            // therefore does not cover it.
            var operacao = new GerOperacaoModel
            {
                Empresa = adiantamento.Empresa,
                Revenda = adiantamento.Revenda,
                Operacao = new FuncoesGerais(DbContext).BuscaProximoNumeroTran(adiantamento.Empresa, adiantamento.Revenda, "GER_OPERACAO", "OPERACAO", 1, "", 0),
                DtaOperacao = DateTime.Now,
                DesOperacao = "TITULO AD / CR POS CONNECT",
                Usuario = adiantamento.Usuario
            };
            new GerOperacaoModulo().CriaRegistroGerOperacao(operacao, null);

            // The number read back here is used as the advance's operation, as both operation
            // bounds in accounting, and for tagging the titles.
            int numeroOperacao = Convert.ToInt32(operacao.Operacao);

            // OrigemAdiantamento and OrigemCartao are read with .Value, so a null in either throws
            // InvalidOperationException. By then the operation is already recorded. PHistorico
            // joins payment type and NSU, and PBanco is the bank chosen above.
            var retorno = new ContabilidadeModulo().CriaAdiantamentoTEF(new AdiantamentoTefModel
            {
                PEmpresa = adiantamento.Empresa,
                PRevenda = adiantamento.Revenda,
                POperacao = numeroOperacao,
                PCliente = adiantamento.Cliente,
                PBanco = banco,
                PUsuario = adiantamento.Usuario,
                PNroLote = string.Empty,
                PParcelas = adiantamento.Parcelas,
                POrigem = adiantamento.OrigemAdiantamento.Value,
                PDepartamento = adiantamento.Departamento,
                PValor = Convert.ToDecimal(adiantamento.Valor),
                PHistorico = $"ADIANTAMENTO POS CONNECT {adiantamento.TipoPagamento} NSU {adiantamento.NSU}",
                PDataOperacao = adiantamento.DataPagamento,
                POrigemCartao = adiantamento.OrigemCartao.Value,
                PixStoneBanking = false,
                PCondPag = adiantamento.CondicaoPagamentoCartao,
                PTaxaAdmin = adiantamento.Item.TaxaAdministradora
            });

            // Status 0 is success. Any other status stops the flow with the integration's message
            // and HTTP 412.
            if (!retorno.Status.Equals(0))
            {
                throw new BeltaroException(retorno.Mensagem, null, System.Net.HttpStatusCode.PreconditionFailed);
            }

            // The && short-circuits: LancaContabilidade runs only when
            // RetornoQRBeltaroAdiantamentoChequeCartao returns true for this operation. When it
            // does run, a nonzero status is an error. The title number returned by the integration
            // is passed as text.
            if (meioPagamentoQRBeltaroModulo.RetornoQRBeltaroAdiantamentoChequeCartao(adiantamento.Empresa, adiantamento.Revenda, numeroOperacao)
                && new ContabilidadeModulo().LancaContabilidade(adiantamento.Empresa, adiantamento.Revenda, adiantamento.Usuario, numeroOperacao, numeroOperacao, "A", "null", 0, "", 0, retorno.pTitulo.ToString(), 0, adiantamento.DataPagamento).status != 0)
            {
                throw new BeltaroException($"Não foi possível contabilizar o adiantamento POS Connect da operação {numeroOperacao}.", null, System.Net.HttpStatusCode.PreconditionFailed);
            }

            // Tags the operation's titles with charge id, terminal id, transaction id and payment
            // method, still outside any transaction.
            meioPagamentoQRBeltaroModulo.RetornoQRBeltaroAlteraTitulo(new CriaAdiantRetornoQRBeltaroModel
            {
                Empresa = adiantamento.Empresa,
                Revenda = adiantamento.Revenda,
                Cliente = adiantamento.Cliente,
                PaymentId = adiantamento.Identificador,
                PosId = adiantamento.Item.PosId,
                TransactionId = adiantamento.Item.IdTransacao,
                PaymentMethod = adiantamento.TipoPagamento
            }, numeroOperacao);

            // Only the payment record and the item status share this transaction. The steps above
            // take no part in it.
            var transaction = (DbTransaction)DbContext.IniciaTransacao();
            try
            {
                // The record links the charge to its terminal item through the QRBeltaro key
                // fields. Unlike PagamentoEfetuado, it sets no payment term counter and no OS
                // fields.
                new FatMeiosPagamentoTituloModulo(DbContext).Inserir(new FatMeiosPagamentoTituloModel
                {
                    TipoPagamento = adiantamento.TipoPagamento,
                    QuantidadeParcelas = adiantamento.Parcelas,
                    Valor = Convert.ToDecimal(adiantamento.Valor),
                    DataAprovacao = adiantamento.DataPagamento,
                    Bandeira = adiantamento.Bandeira,
                    NSU = adiantamento.NSU,
                    CodigoAutorizacao = adiantamento.NumeroAutorizacaoCartao,
                    Identificador = adiantamento.Identificador,
                    EmpresaQRBeltaro = adiantamento.Item.Empresa,
                    RevendaQRBeltaro = adiantamento.Item.Revenda,
                    ContatoQRBeltaro = adiantamento.Item.Contato,
                    SequenciaQRBeltaro = adiantamento.Item.Sequencia,
                    EmpresaFormaDePagamento = adiantamento.Empresa,
                    RevendaFormaDePagamento = adiantamento.Revenda,
                    Banco = banco,
                    Cliente = adiantamento.Cliente
                }, transaction);

                meioPagamentoQRBeltaroModulo.AtualizaInfoPagamento(adiantamento.Item, transaction);

                transaction.Commit();
            }
            catch (Exception)
            {
                // Undoes only the record and the status written in this try.
                DbContext.RollbackTransaction(transaction);
                throw;
            }
            finally
            {
                transaction.Dispose();
            }
        }

        /// <summary>
        /// A refunded advance: the gateway has already cancelled the charge, so the terminal item
        /// of the order is marked as cancelled.
        /// </summary>
        public void CancelaPedido(PagamentoQRBeltaroItem item)
        {
            // Without Sequencia the terminal item can't be identified. The method throws a
            // BeltaroException with a message rather than reading a null value.
            if (item == null || !item.Sequencia.HasValue)
            {
                throw new BeltaroException("Não foi possível obter o pedido do POS Connect a cancelar.");
            }

            // No transaction is passed here, unlike the same call in PagamentoCancelado, so this
            // update stands on its own.
            new MeioPagamentoQRBeltaroApplicationModulo(DbContext).AtualizaStatusItemCancelado(item.Empresa, item.Revenda, item.Contato, item.Sequencia.Value);
        }

        /// <summary>
        /// A refunded payment: the payment term row it wrote in the attendance and its workshop
        /// order entry are removed, the payment record loses those links and the terminal item is marked as
        /// cancelled. All in one transaction.
        /// </summary>
        public void PagamentoCancelado(string identificador, FatMeiosPagamentoTituloModel meioPagamentoTitulo)
        {
            // The deletes, the clearing of links and the status change commit together or not at
            // all.
            var transaction = (DbTransaction)DbContext.IniciaTransacao();
            try
            {
                // NumeroOS decides whether this was a workshop payment, and the flag is also
                // passed to LimpaCamposFormPag.
                bool oficina = meioPagamentoTitulo.NumeroOS.HasValue;

                if (oficina)
                {
                    // The OS key values are read with .Value. If NumeroOS is set but empresa,
                    // revenda, condição or dias is missing, the read throws and the whole refund
                    // rolls back.
                    new OfiFormaPagamentoOsModulo(DbContext).DeletarRegistroOfiFormaPagamentoOsConnect(new PagamentoCartaoOS
                    {
                        Empresa = meioPagamentoTitulo.EmpresaFormaDePagamentoOS.Value,
                        Revenda = meioPagamentoTitulo.RevendaFormaDePagamentoOS.Value,
                        OS = meioPagamentoTitulo.NumeroOS.Value,
                        TipoServicoOS = meioPagamentoTitulo.TipoServicoOS,
                        Origem = meioPagamentoTitulo.OrigemOS.ToString(),
                        Condicao = meioPagamentoTitulo.CondicaoFormaDePagamentoOS.Value,
                        NroDias = meioPagamentoTitulo.NumeroDeDiasFormaDePagamentoOS.Value
                    }, transaction);
                }

                // The delete uses the six columns PagamentoEfetuado filled, CONTADOR included.
                // Only this payment's row goes, and other rows of the same condition and day stay.
                if (meioPagamentoTitulo.ContatoFormaDePagamento.HasValue && meioPagamentoTitulo.ContadorFormaDePagamento.HasValue)
                {
                    string query = @"DELETE FROM OFI_FORMA_PAGAMENTO
                                      WHERE EMPRESA = :empresa
                                        AND REVENDA = :revenda
                                        AND CONTATO = :contato
                                        AND CONDICAO = :condicao
                                        AND NRO_DIAS = :nroDias
                                        AND CONTADOR = :contador";

                    DbContext.Execute(query, new
                    {
                        empresa = meioPagamentoTitulo.EmpresaFormaDePagamento,
                        revenda = meioPagamentoTitulo.RevendaFormaDePagamento,
                        contato = meioPagamentoTitulo.ContatoFormaDePagamento,
                        condicao = meioPagamentoTitulo.CondicaoFormaDePagamento,
                        nroDias = meioPagamentoTitulo.NumeroDeDiasFormaDePagamento,
                        contador = meioPagamentoTitulo.ContadorFormaDePagamento
                    }, transaction);
                }

                // Runs whether or not either delete ran, and finds the record by identificador
                // rather than by the model's fields.
                new FatMeiosPagamentoTituloModulo(DbContext).LimpaCamposFormPag(identificador, transaction, oficina);

                // Only empresa and sequência are checked. Revenda and contato are read with .Value
                // and throw if absent, which rolls everything back.
                if (meioPagamentoTitulo.EmpresaQRBeltaro.HasValue && meioPagamentoTitulo.SequenciaQRBeltaro.HasValue)
                {
                    new MeioPagamentoQRBeltaroApplicationModulo(DbContext).AtualizaStatusItemCancelado(meioPagamentoTitulo.EmpresaQRBeltaro.Value, meioPagamentoTitulo.RevendaQRBeltaro.Value, meioPagamentoTitulo.ContatoQRBeltaro.Value, meioPagamentoTitulo.SequenciaQRBeltaro.Value, transaction);
                }

                transaction.Commit();
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(transaction);
                throw;
            }
            finally
            {
                transaction.Dispose();
            }
        }
    }
}
