/*
 * Applies a pending part from a workshop budget to stock and to the service order, and adds two
 * SQL helpers over OFI_ORCAMENTO. AtualizaItemOficina reads the order type and the commit
 * parameter, then splits the requested quantity into a committed part and an uncommitted
 * remainder. It posts stock movements through movimentaItemModulo, passes the remainder to
 * AtualizaItemOficinaAuxiliar and the committed part to AtualizaItemOficinaAuxiliarDois, and then
 * records the ORCADA movement and the pending-part providence. The same IDbTransaction is passed
 * to most writes, while a few lookups pass null instead. ListaOrcamentoSolicitacao and
 * AlteraSituacaoOrcamentoVendaPerdida stand on their own and share no state with the item flow.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Fabrica;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using System.Web;
using static MelveLin.Utils.CNPComponentes.CNPUtils;
using static MelveLin.Utils.CNPComponentes.StringExtensionMethods;


namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrcamentoModulo : BaseModulo
    {
        /// <summary>
        /// GravouRegistro starts true and turns false only when a stock movement returns a negative
        /// value. MensagemErro is set only when a type-0 order has nothing committed.
        /// moduloPecaParametro and moduloPecItem are dereferenced without a null check, so callers
        /// pass them even though they default to null.
        /// </summary>
        public RetornoAtualizaItemOficinaAux AtualizaItemOficina(PecasPendentesOrcamentoRetornoModel request, bool estoqueCerto, IPecParametroModulo moduloPecaParametro = null, IPecItemRevendaModulo moduloPecItem = null, IDbTransaction transaction = null)
        {
            var result = new RetornoAtualizaItemOficinaAux();
            double qtdAlteracao = 0;
            // Holds the committed quantity, which is posted as ORCADA and written to the solicited
            // and OS lines; it stays 0 unless the order type is 0.
            double qtdAtualizaComprometido = 0;
            // Holds the uncommitted remainder; only the partial-commit branch sets it above 0, and
            // that is what makes AtualizaItemOficinaAuxiliar act.
            double qtdAtualizaDisponivel = 0;
            result.GravouRegistro = true;

            char novaGarantiaParametro = renParametroModulo.RetornaNovaGarantiaJalberex(request.Empresa, request.Revenda);

            var tipoPedido = RetornaTipoPedidoRenaultEstoque(request.Empresa, request.Revenda, request.Contato, request.ItemEstoque, novaGarantiaParametro);

            bool comprometeItemPendente = moduloPecaParametro.RetornaComprometeItemPendente(request.Empresa, request.Revenda);

            // Other order types skip this block with both quantities at 0, so AuxiliarDois falls
            // back to request.Quantidade and the ORCADA movement is 0.
            if (tipoPedido.TipoPedidoRenault == 0)//comprometido
            {
                // Full commit happens when the parameter allows it and QtdComprometida is not
                // below Quantidade per CompareValue: the whole Quantidade leaves COMPROMETIDA as a
                // negative amount. Example: Quantidade 4 and QtdComprometida 4 give a -4 movement
                // and a committed quantity of 4.
                if (comprometeItemPendente && CompareValue((decimal)request.QtdComprometida, (decimal)request.Quantidade, 0.005) >= 0)
                {
                    // A negative return from MovimentaItem marks the write as failed, but
                    // processing continues and the flag is carried into the final result.
                    if (movimentaItemModulo.MovimentaItem(request.Empresa, request.Revenda, request.ItemEstoque, "COMPROMETIDA", "OFICINA", request.Quantidade * -1, null, transaction) < 0)
                        result.GravouRegistro = false;
                    qtdAtualizaComprometido = request.Quantidade;
                }
                else if (CompareValue((decimal)request.QtdComprometida, 0, 0.005) == 1)// maior
                {
                    qtdAtualizaComprometido = request.QtdComprometida;
                    qtdAtualizaDisponivel = request.Quantidade - request.QtdComprometida;
                    if (movimentaItemModulo.MovimentaItem(request.Empresa, request.Revenda, request.ItemEstoque, "COMPROMETIDA", "OFICINA", qtdAtualizaComprometido * -1, null, transaction) < 0)
                        result.GravouRegistro = false;
                }
                else
                {
                    // When nothing is committed, the method stops before any DISPONIVEL or ORCADA
                    // movement with GravouRegistro still true, so callers must check MensagemErro.
                    result.MensagemErro = $"A peça [{request.ItemEstoquePub}] não pode ser adicionada. Faça a devolução da peça.";

                    return result;
                }
            }

            // A DISPONIVEL movement of 0 is posted and its return value decides whether to go on;
            // the COMPROMETIDA movement above has already run and is not reversed here.
            qtdAlteracao = movimentaItemModulo.MovimentaItem(request.Empresa, request.Revenda, request.ItemEstoque, "DISPONIVEL", "OFICINA", 0, null, transaction);

            // Unless SemEstoque is 'S', a non-positive return ends the method silently: no message
            // is set, GravouRegistro is unchanged, and no solicited, OS or providence rows are
            // written.
            if (tipoPedido.SemEstoque != 'S' && qtdAlteracao <= 0)
                return result;

            // Does nothing when the remainder is not above 0, which covers the full-commit case
            // and every non-zero order type.
            AtualizaItemOficinaAuxiliar(request, qtdAtualizaDisponivel, transaction);

            AtualizaItemOficinaAuxiliarDois(request, qtdAtualizaComprometido, transaction);

            // This result is combined with GravouRegistro; earlier failures from lines 57
            // and 65 are carried over.
            result.GravouRegistro = RetornaGravouRegistroAux(request.Empresa, request.Revenda, request.ItemEstoque, tipoPedido.SemEstoque, qtdAtualizaComprometido, transaction) && result.GravouRegistro;

            // Updates the pending-part entry identified by Contador with status 7 and both dates
            // set to now; its Quantidade is the committed amount, which is 0 for non-zero order
            // types.
            AtualizaDataProvidenciaQuantidade data = new AtualizaDataProvidenciaQuantidade()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = request.Contato,
                ItemEstoque = request.ItemEstoque,
                Contador = request.Contador,
                DtaConclusao = DateTime.Now,
                DtaUltAlt = DateTime.Now,
                StatusProvidencia = 7,
                Quantidade = qtdAtualizaComprometido
            };
            new OfiPecaPendenteModulo().AtualizaDataEProvidencia(data, true, transaction);


            result.EstoqueCerto = RetornaEstoqueCerto(request.Empresa, request.Revenda, request.ItemEstoque, estoqueCerto, moduloPecItem);


            return result;
        }

        /// <summary>
        /// Because it is the left operand of &amp;&amp; at the call site, it runs and posts ORCADA
        /// even when an earlier movement already failed.
        /// </summary>
        private bool RetornaGravouRegistroAux(int empresa, int revenda, int itemEstoque, char? semEstoque, double qtdRequisitar, IDbTransaction transaction = null)
        {
            // A null semEstoque also differs from 'S', so the ORCADA movement is still posted;
            // only 'S' skips it and reports success.
            if (semEstoque != 'S')
            {
                if (movimentaItemModulo.MovimentaItem(empresa, revenda, itemEstoque, "ORCADA", "OFICINA", qtdRequisitar, null, transaction) < 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Can keep or clear the incoming flag but never sets it; a negative quantity lookup turns
        /// it false. The lookup gets null as its fourth argument, not the caller's transaction.
        /// </summary>
        private bool RetornaEstoqueCerto(int empresa, int revenda, int itemEstoque, bool estoqueCerto, IPecItemRevendaModulo modulo = null)
        {
            var result = estoqueCerto;
            if (modulo.SelecionaItemRevendaQuantidades(empresa, revenda, itemEstoque, null) < 0)
                result = false;

            return result;
        }

        /// <summary>
        /// Writes the committed quantity to the solicited-part line and copies it into
        /// service-order part lines. NroSolicitacao, NroLancamento and NroOs are read with .Value,
        /// so a null in any of them throws InvalidOperationException.
        /// </summary>
        private void AtualizaItemOficinaAuxiliarDois(PecasPendentesOrcamentoRetornoModel request, double qtdRequisitar, IDbTransaction transaction = null)
        {
            // A zero quantity, as sent for non-zero order types, falls back to the full
            // request.Quantidade. For example, Quantidade 3 writes QtdAlocada 3 and OS lines of 3.
            if (CompareValue((decimal)qtdRequisitar, 0, 0) == 0)
                qtdRequisitar = request.Quantidade;


            OfiPecaSolicitadaModulo modulo = new OfiPecaSolicitadaModulo();

            // Sets QtdAlocada and Quantidade to the same amount with Situacao 2.
            var auxiliarAtualiza = new AtualizaQuantidadesRequest()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = request.Contato,
                NroSolicitacao = request.NroSolicitacao.Value,
                NroLancamento = request.NroLancamento.Value,
                Situacao = 2,
                QtdAlocada = qtdRequisitar,
                Quantidade = qtdRequisitar
            };

            modulo.AtualizaQuantidades(auxiliarAtualiza, transaction);

            OfiAtendimentoModulo ModuloAtendimento = new OfiAtendimentoModulo();
            OfiSolicitacaoModulo ModuloSolicitacao = new OfiSolicitacaoModulo();
            OfiPecaOSModulo ModuloPecaOS = new OfiPecaOSModulo();

            var dadosAtendimento = ModuloAtendimento.ObterAtendimento(request.Empresa, request.Revenda, request.Contato, transaction);
            var tipoSolicitacao = ModuloSolicitacao.ObterTipoServico(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao.Value, transaction);
            var dados = modulo.ObtemOfiPecaSolicitadaPorNroLancamento(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao.Value, request.NroLancamento.Value, transaction);

            // OS lines are inserted only when the attendance, the service type and at least one
            // solicited row are all found; otherwise the method ends after the quantity update and
            // gives no signal.
            if (dadosAtendimento != null && tipoSolicitacao != null && dados.Count > 0)
            {
                foreach (var item in dados)
                {
                    // One OS line is built per solicited row, each with the same quantity and a
                    // new NroLancamento from BuscaProximoNumeroTran on OFI_PECA_OS keyed by the OS
                    // number. Discounts and unit value come from the row, with the unit value 0
                    // when it is null.
                    OfiPecaOSModel pecaOS = new OfiPecaOSModel()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        NroOS = request.NroOs.Value,
                        NroLancamento = funcoesGerais.BuscaProximoNumeroTran(request.Empresa, request.Revenda, "OFI_PECA_OS", request.NroOs.ToString(), 1, "", 0, transaction),
                        Contato = request.Contato,
                        NroSolicitacao = request.NroSolicitacao.Value,
                        NroLancamentoSOL = request.NroLancamento,
                        ItemEstoque = request.ItemEstoque,
                        Vendedor = dadosAtendimento.Vendedor.Value,
                        TipoServico = tipoSolicitacao,
                        Quantidade = Convert.ToDecimal(qtdRequisitar),
                        ValDesconto = item.ValDesconto,
                        PerDesconto = item.PerDesconto,
                        ValUnitario = item.ValUnitario.GetValueOrDefault(0),
                        TipoLancamento = 1,
                        TipoDesconto = item.TipoDesconto,
                        Situacao = "A"
                    };

                    ModuloPecaOS.InsertOfiPecaOS(pecaOS, transaction);
                }
            }
        }


        /// <summary>
        /// Both joins are LEFT, so a budget without solicitations still yields one row with null
        /// NroSolicitacao and NroLancamento. A solicitation with several services yields one row
        /// per service, and an unknown budget number gives an empty list.
        /// </summary>
        public List<ConsultaOrcamentoSolicitacaoModel> ListaOrcamentoSolicitacao(int empresa, int revenda, long nroOrcamento, IDbTransaction transaction = null)
        {
            var sql = @" SELECT OOR.EMPRESA Empresa,
								OOR.REVENDA Revenda,
								OOR.CONTATO Contato, 
								OOR.NRO_ORCAMENTO NroOrcamento, 
								OSL.NRO_SOLICITACAO NroSolicitacao, 
								OSS.NRO_LANCAMENTO NroLancamento
						FROM OFI_ORCAMENTO OOR 
						LEFT JOIN OFI_SOLICITACAO OSL ON (OSL.EMPRESA = OOR.EMPRESA 
														AND OSL.REVENDA = OOR.REVENDA 
														AND OSL.NRO_ORCAMENTO = OOR.NRO_ORCAMENTO) 
						LEFT JOIN OFI_SERVICO_SOLICITADO OSS ON (OSS.EMPRESA = OSL.EMPRESA 
																	AND OSS.REVENDA = OSL.REVENDA 
																	AND OSS.CONTATO = OSL.CONTATO 
																	AND OSS.NRO_SOLICITACAO = OSL.NRO_SOLICITACAO) 
						WHERE OOR.EMPRESA = :empresa
						  AND OOR.REVENDA = :revenda
						  AND OOR.NRO_ORCAMENTO = :nroOrcamento ";

            return DbContext.ObterLista<ConsultaOrcamentoSolicitacaoModel>(sql, new
            {
                empresa,
                revenda,
                nroOrcamento
            }, transaction);
        }

        public void AlteraSituacaoOrcamentoVendaPerdida(int empresa, int revenda, long contato, long nroOrcamento, int usuarioCancelou, int? motivoVendaPerdida = null, IDbTransaction transaction = null)
        {
            // The lifted comparison is false for null and for negative values, so in those cases
            // MOTIVO_VENDA_PERDIDA is left untouched; the appended fragment is fixed text and the
            // value is still bound as a parameter.
            string MotivoPerda = motivoVendaPerdida >= 0 ? " MOTIVO_VENDA_PERDIDA = :motivoVendaPerdida," : "";

            // Sets SITUACAO to 8 and records the cancelling user; the key includes CONTATO, so a
            // contact that does not match the budget updates no row.
            var sql = @"UPDATE OFI_ORCAMENTO SET 
							" + MotivoPerda + @"
							SITUACAO = 8,
							USUARIO_CANCELOU = :usuarioCancelou
						 WHERE EMPRESA = :empresa 
						   AND REVENDA = :revenda 
						   AND CONTATO = :contato 
						   AND NRO_ORCAMENTO = :nroOrcamento ";
            DbContext.Execute(sql, new
            {
                empresa,
                revenda,
                contato,
                nroOrcamento,
                usuarioCancelou,
                motivoVendaPerdida
            }, transaction);
        }

        /// <summary>
        /// Turns the uncommitted remainder into new records: an unallocated solicited-part line and
        /// a new pending-part counter. It runs only when the remainder compares above 0 and
        /// NroLancamento has a value. Example: a remainder of 3 inserts a line with Quantidade 3
        /// and QtdAlocada 0.
        /// </summary>
        private void AtualizaItemOficinaAuxiliar(PecasPendentesOrcamentoRetornoModel request, double qtdDiferenca, IDbTransaction transaction = null)
        {
            if (CompareValue((decimal)qtdDiferenca, 0, 0.005) == 1)
            {
                if (request.NroLancamento.HasValue)
                {
                    var lista = pecaSolicitadaModulo.ObtemOfiPecaSolicitadaPorNroLancamento(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao.Value, request.NroLancamento.Value, transaction);

                    if (lista != null)
                    {
                        foreach (var item in lista)
                        {
                            // The new line number comes from SelecionaNroLancamentoMaisUm, called
                            // with null as its last argument instead of the caller's transaction.
                            InsereQtdDiferencaAlocada inserir = new InsereQtdDiferencaAlocada()
                            {
                                Empresa = request.Empresa,
                                Revenda = request.Revenda,
                                Contato = request.Contato,
                                NroSolicitacao = request.NroSolicitacao.Value,
                                NroLancamento = pecaSolicitadaModulo.SelecionaNroLancamentoMaisUm(item.Empresa, item.Revenda, item.Contato, item.NroSolicitacao, null),
                                Quantidade = qtdDiferenca,
                                QtdAlocada = 0
                            };

                            pecaSolicitadaModulo.InsereQtdDiferencaAlocada(inserir, transaction);
                        }
                    }

                    // The pending-part rows for the request's Contador are inserted again under a
                    // new counter with status 3 and their own stored quantity, not the remainder;
                    // each counter is fetched inside the loop just before its insert.
                    var resultado = new OfiPecaPendenteModulo().SelecionaPecaPendente(request.Empresa, request.Revenda, request.Contato, request.ItemEstoque, request.Contador, transaction);

                    if (resultado != null)
                    {
                        foreach (var item in resultado)
                        {
                            InserePecaPendenteContador inserirContador = new InserePecaPendenteContador()
                            {
                                Empresa = item.Empresa,
                                Revenda = item.Revenda,
                                Contato = item.Contato,
                                ItemEstoque = item.ItemEstoque,
                                NroLancamento = item.NroLancamento.Value,
                                Contador = new OfiPecaPendenteModulo().SelecionaContadorMaisUm(item.Empresa, item.Revenda, item.Contato, item.ItemEstoque, transaction),
                                Quantidade = item.Quantidade.ToDouble(),
                                StatusProvidencia = 3,
                                DtaInclusao = DateTime.Now
                            };

                            new OfiPecaPendenteModulo().InsereContadorPecaPendente(inserirContador, transaction);
                        }
                    }
                }
            }
        }
    }
}
