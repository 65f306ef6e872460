/*
 * Adjusts the per-item discounts of a workshop estimate, and can also check that approved items
 * have a fiscal operation code. The parts and services passes follow the same route. For each row
 * they reload the service-order type only when the request number changes, then ask LiberaDesconto
 * whether negotiation is allowed. Next they reload the stored row and check kit permission.
 * Finally they recompute the row's discount from either the estimate-wide discount or the row's
 * own percentage and persist it. When the melveLin flag is set, each pass ends by writing the
 * estimate's header discount fields through AlteraDescontoGeral.
 */
using MelveLin.Application.Veiculo.Modulo;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Compartilhado.Modulos;
using MelveLin.Geral.Compartilhado.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Extensions;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Seguranca;
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using Microsoft.AspNetCore.Http;
using System;
using System.Data.Common;
using System.Security.Cryptography.X509Certificates;
using MelveLin.Veiculo.Modulo;
using System.Transactions;
using System.Security.Cryptography;
using System.Web;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OfiOrcamentoServico : BaseModulo, IOfiOrcamentoServico
    {
        /// <summary>
        /// Throws "[Erro 2658]" at the first approved part or service whose tax code has no fiscal
        /// operation code for this company, dealer, client state, transaction type and client;
        /// unapproved items are never checked.
        /// </summary>
        private void VerificaReferenciaCruzada(GravarOrcamentoRequestModel parametros, int pNroSolicitacaoGuia)
        {
            // Client, state and transaction type are resolved once, before the loops, so every
            // item is checked against the same combination.
            int codigoCliente = new OfiAtendimentoModulo().ObterClienteEmissaoNotaFiscal(parametros.Empresa, parametros.Revenda, parametros.Contato);

            var uf = GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(codigoCliente);

            var tipoTransacao = new OfiOrcamentoModulo().ObterTipoTransacao(parametros.Empresa, parametros.Revenda, parametros.Contato,pNroSolicitacaoGuia);

            PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();

            foreach (PecaGravarOrcamentoRequestModel item in parametros.Pecas)
            {
                // Comparing with true also skips items whose Aprovado is null, if the property is
                // nullable.
                if (item.Aprovado == true)
                {
                    // Parts take their tax code from the stock item's outbound taxation, while
                    // services below use the service's own tax code.
                    int codigoTributacao = pecItemEstoqueModulo.ObterTributacaoSaida(parametros.Empresa, item.ItemEstoque).CodigoTributacaoS;

                    // A return of -1 means no fiscal code was found. The message names the item
                    // through ObtemItemEstoquePub so the user can tell which part is missing a
                    // mapping.
                    if (GerRetornaCodigoFiscalDeOperacao.RetornaCFO(parametros.Empresa, parametros.Revenda, uf, tipoTransacao, codigoCliente, codigoTributacao, "P", "", null) == -1)
                    {
                        throw new Exception(string.Format(
                            "[Erro 2658] O item [{0}] do Cód Tributação [{1}] não possui CFOP mapeado para esta Empresa [{2}] e Revenda [{3}], Transacao [{4}] e Cliente [{5}]. ",
                            pecItemEstoqueModulo.ObtemItemEstoquePub(parametros.Empresa, item.ItemEstoque, null), codigoTributacao, parametros.Empresa, parametros.Revenda, tipoTransacao, codigoCliente));
                    }
                }
            }

            OfiServicoModulo ofiServicoModulo = new OfiServicoModulo();

            foreach (ServicoGravarOrcamentoRequestModel item in parametros.Servicos)
            {
                if (item.Aprovado == true)
                {
                    int codigoTributacao = ofiServicoModulo.ObterCodigoTributacao(parametros.Empresa, item.Servico);

                    // Same lookup and error as for parts, but the item is described through
                    // BuscaMaoDeObra.
                    if (GerRetornaCodigoFiscalDeOperacao.RetornaCFO(parametros.Empresa, parametros.Revenda, uf, tipoTransacao, codigoCliente, codigoTributacao, "P", "", null) == -1)
                    {
                        throw new Exception(string.Format(
                            "[Erro 2658] O item [{0}] do Cód Tributação [{1}] não possui CFOP mapeado para esta Empresa [{2}] e Revenda [{3}], Transacao [{4}] e Cliente [{5}]. ",
                            ofiServicoModulo.BuscaMaoDeObra(parametros.Empresa, item.Servico, null), codigoTributacao , parametros.Empresa, parametros.Revenda, tipoTransacao, codigoCliente));
                    }
                }
            }


        }

        /// <summary>
        /// Recomputes each part's discount, but only for rows whose service-order type allows
        /// negotiation and whose stock item allows kit discount changes. Every recomputed row is
        /// saved through AlteraValoresDesconto.
        /// </summary>
        private void SincronizaPecas(OfiOrcamentoModel orcamento, ref OfiOrcamentoModulo ofiOrcamentoModulo, bool melveLin = false)
        {
            const int base100 = 100;
            // Starting at 0 forces a lookup on the first row, unless that row's NroSolicitacao is
            // itself 0. In that case tipoServicoOS stays null and the row is skipped.
            int NroOrcamentoAnterior = 0;
            TipoServicoOficinaEnum? tipoServicoOS = null;

            // Negotiation parameters are read once per call and reused for every row's
            // LiberaDesconto check.
            PermiteNegociacaoParametroModel permiteNegociacaoParametro = new OfiParametroModulo().ObterPermiteNegociacaoParametros(orcamento.Empresa, orcamento.Revenda);

            PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();

            OfiPecaSolicitadaModulo ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo();

            foreach (PecasOrcamentoModel oSolicitada in orcamento.Pecas)
            {
                // The type is reused while consecutive rows share a request number, so rows
                // grouped by request cost one lookup per group.
                if (NroOrcamentoAnterior != oSolicitada.NroSolicitacao)
                    tipoServicoOS = new OfiSolicitacaoModulo().ObterTipoServicoOs(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, oSolicitada.NroSolicitacao);

                if (tipoServicoOS.HasValue && ofiOrcamentoModulo.LiberaDesconto(orcamento.Empresa, orcamento.Revenda, tipoServicoOS.Value, permiteNegociacaoParametro))
                {
                    decimal pecaValorTotal = 0;

                    // The stored row, not the incoming one, supplies unit price, quantity, kit and
                    // current discount type. The incoming row only receives the new values.
                    OfiPecaSolicitadaModel pecaSolicitada = ofiPecaSolicitadaModulo.ObterOfiPecaSolicitada(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, oSolicitada.NroSolicitacao, oSolicitada.NroLancamento);

                    var permiteAlteracaoDescontosKit = pecItemEstoqueModulo.PermiteDescontoPeca(orcamento.Empresa, pecaSolicitada.ItemEstoque.Value, pecaSolicitada.Kit);

                    if (permiteAlteracaoDescontosKit)
                    {
                        // Missing price or quantity counts as zero, which yields a zero total and
                        // so a zero discount.
                        pecaValorTotal = (pecaSolicitada.ValUnitario ?? 0m) * (pecaSolicitada.Quantidade ?? 0m);

                        //se tipo desconto for geral ou nenhum, todos os descontos serão removidos
                        if (pecaSolicitada.TipoDesconto == "G" || pecaSolicitada.TipoDesconto == "N")
                        {
                            //Retorna desconto para ZERO
                            oSolicitada.PerDesconto = 0;
                            // Rows with a general ("G") or no ("N") discount are reset and rebuilt
                            // from the estimate-wide discount. Rows with any other type keep their
                            // own percentage.
                            oSolicitada.ValDesconto = 0;
                            oSolicitada.TipoDesconto = "N";

                            //Desconto em Valor
                            if (orcamento.ValorDescontoPeca > 0)
                            {
                                // A value discount is spread in proportion to the row's share of
                                // the parts total. Example: row 200, TotalPecas 1000,
                                // ValorDescontoPeca 50 gives 200 × 50 / 1000 = 10.
                                oSolicitada.ValDesconto = pecaValorTotal * orcamento.ValorDescontoPeca / orcamento.TotalPecas;
                            }
                            //Desconto em Percentual
                            else if (orcamento.PercentualDescontoPeca > 0)
                            {
                                oSolicitada.PerDesconto =  orcamento.PercentualDescontoPeca;
                                // Example: 10% on a row total of 200 gives ValDesconto 200 × 10 /
                                // 100 = 20.
                                oSolicitada.ValDesconto = (pecaValorTotal * oSolicitada.PerDesconto) / base100;
                            }

                            // The type stays "N" when neither estimate discount applies or the row
                            // total is zero.
                            if (oSolicitada.ValDesconto > 0) oSolicitada.TipoDesconto = "G";
                        }
                        else
                        {
                            // Only the value is refreshed from the row's own percentage, for
                            // instance after a price or quantity change. A zero percentage leaves
                            // the current value untouched.
                            if (oSolicitada.PerDesconto > 0)
                                oSolicitada.ValDesconto = (pecaValorTotal * oSolicitada.PerDesconto) / base100;
                        }

                        ofiPecaSolicitadaModulo.AlteraValoresDesconto(oSolicitada);
                    }
                }

                // Updated for every row, including skipped ones, so the next row's lookup decision
                // depends only on the previous row.
                NroOrcamentoAnterior = oSolicitada.NroSolicitacao;
            }

            // The header update runs after all rows, whether or not any row was changed.
            if (melveLin) 
            {
          
                AlteraDescontoGeral(orcamento);

            }
        }

        /// <summary>
        /// Services follow the parts logic, but a missing service-order type is an error here
        /// rather than a skip. The kit check goes through VerificaPermissaoDesconto, and values are
        /// computed as double.
        /// </summary>
        private void SincronizaServicos(OfiOrcamentoModel orcamento, ref OfiOrcamentoModulo ofiOrcamentoModulo, bool melveLin = false)
        {
            int NroOrcamentoAnterior = 0;

            TipoServicoOficinaEnum? tipoServicoOS = null;

            PermiteNegociacaoParametroModel permiteNegociacaoParametro = new OfiParametroModulo().ObterPermiteNegociacaoParametros(orcamento.Empresa, orcamento.Revenda);

            OfiServicoSolicitadoModulo ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo();

            PecKitModulo pecKitModulo = new PecKitModulo();


            foreach (ServicosOrcamentoModel osolicitada in orcamento.Servicos)
            {
                if (NroOrcamentoAnterior != osolicitada.NroSolicitacao)
                    tipoServicoOS = new OfiSolicitacaoModulo().ObterTipoServicoOs(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, osolicitada.NroSolicitacao);

                // With the counter starting at 0, a first row whose NroSolicitacao is 0 also ends
                // here, since no lookup was made.
                if (!tipoServicoOS.HasValue)
                    throw new BeltaroException("Valor do campo TIPO_SERVICO_OS incorreto.", "", null, 412);

                if (ofiOrcamentoModulo.LiberaDesconto(orcamento.Empresa, orcamento.Revenda, tipoServicoOS.Value, permiteNegociacaoParametro))
                {
                    decimal servicoValorTotal = 0;

                    OfiServicoSolicitadoModel pecaSolicitada = ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorNroSolicitacaoESituacao(
                                                                   orcamento.Empresa, orcamento.Revenda, orcamento.Contato,
                                                                   osolicitada.NroSolicitacao, osolicitada.NroLancamento);

                    // A null ACRESCIMO_DESCONTO is passed as a space. The flag argument is true
                    // only for 'D' or 'S'.
                    var permiteAlteracaoDescontosKit = VerificaPermissaoDesconto(ref pecKitModulo
                        , osolicitada.Empresa, osolicitada.Kit, (osolicitada.ACRESCIMO_DESCONTO ?? ' ')
                        , ((osolicitada.ACRESCIMO_DESCONTO ?? ' ') == 'D' || (osolicitada.ACRESCIMO_DESCONTO ?? ' ') == 'S')
                        );

                    if (permiteAlteracaoDescontosKit)
                    {
                        // The decimal total is turned into double for the value stored in
                        // ValDesconto.
                        servicoValorTotal = (decimal)((pecaSolicitada.ValUnitario ?? 0d) * pecaSolicitada.Quantidade);

                        if (pecaSolicitada.TipoDesconto == 'G' || pecaSolicitada.TipoDesconto == 'N')
                        {

                            //Retorna desconto para ZERO
                            osolicitada.PerDesconto = 0;
                            osolicitada.ValDesconto = 0;
                            osolicitada.TipoDesconto = 'N';

                            //Desconto em Valor
                            if (orcamento.ValorDescontoServico > 0)
                            {
                                // Proportional split as for parts. Example: row 300, TotalServicos
                                // 1200, ValorDescontoServico 60 gives 300 × 60 / 1200 = 15.
                                osolicitada.ValDesconto = (double)(servicoValorTotal * orcamento.ValorDescontoServico / orcamento.TotalServicos);
                            }
                            //Desconto em Percentual
                            else if (orcamento.PercentualDescontoServico > 0)
                            {
                                osolicitada.PerDesconto = (double)(orcamento.PercentualDescontoServico);
                                // Example: 5% on a row total of 300 gives 300 × 5 / 100 = 15.
                                osolicitada.ValDesconto = ((double)servicoValorTotal * osolicitada.PerDesconto) / 100;
                            }

                            if (osolicitada.ValDesconto > 0) osolicitada.TipoDesconto = 'G';
                        }
                        else
                        {
                            // As with parts, a zero own percentage leaves ValDesconto as it was.
                            if (osolicitada.PerDesconto > 0)
                                osolicitada.ValDesconto = ((double)servicoValorTotal * osolicitada.PerDesconto) / 100;
                        }

                        // The incoming row is saved with its new percentage, value and type.
                        ofiServicoSolicitadoModulo.AlteraValoresDesconto(osolicitada);
                    }
                }

                NroOrcamentoAnterior = osolicitada.NroSolicitacao;
            }

            // Writes the estimate-wide percentages and values into the header row once all service
            // rows are done.
            if (melveLin) 
            {

                AlteraDescontoGeral(orcamento);               
           }

        }

        /// <summary>
        /// Overwrites the four header discount columns of one estimate with the request's values,
        /// identified by company, dealer, contact and estimate number. If no row matches, the
        /// statement updates nothing.
        /// </summary>
        public void AlteraDescontoGeral(OfiOrcamentoModel request)
        {
            // Placeholders bind by property name of the anonymous object. That is why Orcamento is
            // renamed to NroOrcamento to match :NroOrcamento.
            DbContext.Execute(
                    @"UPDATE OFI_ORCAMENTO set PER_DESCONTO_PECA = :PercentualDescontoPeca,
                                                            VAL_DESCONTO_PECA = :ValorDescontoPeca,					                                            
								                            PER_DESCONTO_MO = :PercentualDescontoServico,
							                                VAL_DESCONTO_MO = :ValorDescontoServico
                                    Where EMPRESA = :Empresa
									and REVENDA = :Revenda
									and CONTATO = :Contato
									and NRO_ORCAMENTO = :NroOrcamento",
                    new
                    {
                        request.PercentualDescontoPeca,
                        request.ValorDescontoPeca,
                        request.PercentualDescontoServico,
                        request.ValorDescontoServico,
                        request.Empresa,
                        request.Revenda,
                        request.Contato,
                        NroOrcamento = request.Orcamento
                    });
        }

    }
}
