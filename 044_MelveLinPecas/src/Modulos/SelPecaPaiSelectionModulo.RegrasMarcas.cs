/*
 * Builds one priced parts-selection record, checks brand-specific rules before a part is accepted,
 * and inserts selected rows into PEC_PECA_SELECAO. PreencheDadosDoRegistro fills the record from
 * stock and resale data, then computes taxes and profitability along one of two paths chosen by
 * usaRentabilidadeReal, logging values at three points. GravaRegistroPecaSelecionada writes such a
 * record to the database. ValidacaoRegrasEspeciaisParaMarcas runs checks that each throw
 * BeltaroParametrosRequestInvalidos to reject the item, or returns a substitute item code. The
 * flag helpers read one column and count a null as 'N', so a missing row never blocks.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Dapper;
using System.Globalization;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento;

namespace MelveLin.Pecas.Modulos
{
    public partial class SelPecaPaiSelectionModulo : BaseModulo, ISelPecaPaiSelectionModulo
    {
        //Metodo processamento do registro
        private SelPecaPaiSelectionModel PreencheDadosDoRegistro(SelPecaPaiDadosOrigemParaSelecao item, SelPecaPaiConfiguraOrigemModel dadosOrigem,
                                                                    int numeroDeOrdem, int contadorItem, ParametrosParaCalculoDeImpostosModel parametrosImposto,
                                                                    ParametrosRevendaParaCalculoCodigoTributacaoModel parametrosRevenda = null,
                                                                    ParametrosClienteParaCodigoTributacaoModel parametrosCliente = null,
                                                                    bool? alterouQuantidade = false,
                                                                    bool usaRentabilidadeReal = false,
                                                                    DbTransaction dbTransaction = null)
        {
            // Builds the selection record for one source item in a fixed order: base values, stock
            // and resale identification, taxes, then profitability. It returns the filled model
            // without saving it. The purchase-order fields are set here because Inicializa does
            // not receive them separately.
            var peca = new SelPecaPaiSelectionModel
            {
                CodigoItemPedidoCompra = item.CodigoItemPedidoCompra,
                OrdemCompraCliente = item.OrdemCompraCliente
            };

            peca.Inicializa(item, dadosOrigem, numeroDeOrdem, contadorItem, usaRentabilidadeReal);

            if (usaRentabilidadeReal)
            {
                // On the real-profitability path the discount percentage is truncated to 4 decimal
                // places, not rounded, before any later step reads it.
                peca.PercentualDesconto = peca.PercentualDesconto.Trunca(4);
            }

            PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo(DbContext);
            // Must run before CodigoPaf below, because the PAF code is built from
            // ItemEstoquePublico and the stock identification step fills that value.
            peca.PreencheDadosIdentificacaoEstoque(pecItemEstoqueModulo.ObtemDadosIdentificacaoDoItem(dadosOrigem.configuracaoOrigem.Empresa, item.ItemEstoque, dbTransaction));

            // The PAF code may be a zero-padded or cut version of the public item code. It is
            // computed once here and stored with the record.
            peca.ItemEstoquePaf = CodigoPaf(peca.Empresa, peca.Revenda, peca.ItemEstoquePublico);



            peca.PreencheDadosIdentificacaoRevenda(PecItemRevendaModulo.ObtemDadosIdentificacaoDoItem(dadosOrigem.configuracaoOrigem, item.ItemEstoque));
            //iNicio do processo de Gravação do Log 
            SisLogSingleton.GravarLogAsync(
                        new SisLogBaseModel
                        {
                            Descricao = "SPPS.PDR - Valores iniciais:" + JsonConvert.SerializeObject(
                                new
                                {
                                    peca.Empresa,
                                    peca.Revenda,
                                    dadosOrigem.parametrosSelecao.Contato,
                                    peca.ItemEstoque,
                                    peca.ContadorItem,
                                    peca.ValorUnitario,
                                    peca.Desconto,
                                    peca.DescontoBeltaroPromo,
                                    peca.Quantidade,
                                    peca.PermitirItemCoringa,
                                    peca.ItemCoringa,
                                    peca.ValorTotal,
                                    peca.PercentualDesconto,
                                    peca.PercentualDescontoBeltaroPromo,
                                    peca.PercentualDescontoTotal,
                                    peca.IndTot
                                }
                            ),
                            Processo = EnumListaProcessos.SelecaoDePecas,
                            Operacao = EnumListaOperacoes.Delecao
                        }, EnumListaSeveridades.Informacao
                    );

            // Net unit cost is unit price minus discount. It is truncated to 4 places except on
            // the real-profitability path. It is only used by the non-real branch at the end.
            var valorDeCusto = usaRentabilidadeReal ? peca.ValorUnitario - peca.Desconto : (peca.ValorUnitario - peca.Desconto).Trunca(4);
            // Taxes are computed on the combined discount, where a null promotional discount
            // counts as 0. The last argument is 1 only when IndTot is false and 0 otherwise.
            peca.Impostos = CalculaValorDeImpostosOtimizado(dadosOrigem.configuracaoOrigem, peca.ValorUnitario,
                                                            peca.Desconto + peca.DescontoBeltaroPromo.GetValueOrDefault(),
                                                            peca.Quantidade, 0, peca.ItemEstoque, dadosOrigem.parametrosSelecao.Contato,
                                                            parametrosImposto, parametrosRevenda, parametrosCliente, dbTransaction, alterouQuantidade,
                                                            peca.IndTot == false ? 1 : 0);

            SisLogSingleton.GravarLogAsync(
                        new SisLogBaseModel
                        {
                            Descricao = "SPPS.PDR - impostos: " + JsonConvert.SerializeObject(
                                new
                                {
                                    dadosOrigem.parametrosSelecao.Contato,
                                    peca.ItemEstoque,
                                    peca.ContadorItem,
                                    peca.Impostos.ValorImpostoGlobal,
                                    peca.Impostos.Icms,
                                    peca.Impostos.IcmsRetido,
                                    peca.Impostos.PisCofins,
                                    peca.Impostos.criterioBaseIPI,
                                    peca.Impostos.Ipi,
                                    peca.Impostos.ValorIcmsComoDesconto,
                                    peca.Impostos.ValorIcmsOperacaoPropria
                                }),
                            Processo = EnumListaProcessos.SelecaoDePecas,
                            Operacao = EnumListaOperacoes.Delecao

                        }
                        , EnumListaSeveridades.Informacao
                    );
            // The public price comes from the origin's cost calculation, using the department that
            // the origin resolves for the current contact. It feeds CalculaRentabilidade and the
            // final log.
            var precoPublico = SelPecaPaiOrigemModulo.CalculaValorDeCusto(dadosOrigem.configuracaoOrigem,
                                peca.ItemEstoque, SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem.configuracaoOrigem).DepartamentoOrigem(dadosOrigem.parametrosSelecao.Contato));

            // Runs before the profitability step, which reads peca.ValorIcmsRetido when calling
            // CalculaRentabilidades.
            peca.PreencheImpostos(peca.Impostos);

            if (usaRentabilidadeReal)
            {
                var codDepartamento = 0; int? codCliente = 0;
                string ufEmitente = null; string ufDest = null;
                string origem = null;
                // With a contact, the department, client, origin and delivery state come from that
                // contact's data. Without one, they come from the resale's own state, the origin's
                // default department, the client tied to the resale, and the origin enum's name.
                if (dadosOrigem.parametrosSelecao.Contato != null)
                {
                    var contato = new CacContatoModulo().DadosContato(peca.Empresa, peca.Revenda, dadosOrigem.parametrosSelecao.Contato ?? 0);
                    ufEmitente = new FatClienteModulo().ObterClienteSimplificado(contato.Cliente)?.UfEntrega;
                    codDepartamento = contato.Departamento;
                    codCliente = contato.Cliente;
                    origem = contato.Origem;
                }
                else
                {
                    ufEmitente = new GerRevendaModulo().ObterUf(peca.Empresa, peca.Revenda);
                    SelPecaPaiOrigemModulo origemModulo = SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem.configuracaoOrigem);
                    codDepartamento = origemModulo.DepartamentoOrigem(null);
                    codCliente = new GerRevendaModulo().ObterRevendaCliente(peca.Empresa, peca.Revenda);
                    origem = Enum.GetName(typeof(EnumListaOrigens), SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem.configuracaoOrigem).RetornaOrigem());
                }

                // Desconto is spread over the quantity here to get a per-unit effective price. For
                // example, a unit price of 100 with a discount of 30 on 3 units gives 100 - 10 =
                // 90.
                var precoEfetivo = (peca.ValorUnitario - (peca.Desconto / peca.Quantidade));
                
                var dadosRentabilidade = CalculaRentabilidades(peca.Empresa, peca.Revenda, peca.ItemEstoque,
                                                                codDepartamento, codCliente, dadosOrigem.parametrosSelecao.Contato,
                                                                ufEmitente, dadosOrigem.parametrosSelecao.TipoTransacao, origem, precoEfetivo, peca.Quantidade, "", 0, peca.ValorIcmsRetido, "", 0D, default, default, false, false, false, true, dbTransaction);
                // The expense figure from the profitability calculation is kept on the record and
                // later saved as VALOR_DESPESA.
                peca.Despesas = dadosRentabilidade.Despesas;
                if (peca.Desconto > 0)
                {
                    peca.RentabilidadePercentual = dadosRentabilidade.Rentabilidade;
                    // The right-hand side reads the freshly calculated
                    // dadosRentabilidade.Rentabilidade percentage. The net unit price is
                    // ValorUnitario minus the whole Desconto, and the result is rounded to 2
                    // places.
                    peca.Rentabilidade = (peca.ValorUnitario - peca.Desconto) >= 0.01 ? (Math.Round(((dadosRentabilidade.Rentabilidade / 100) * (peca.ValorUnitario - peca.Desconto)), 2)) : 0;
                }
                else
                {
                    peca.RentabilidadePercentual = dadosRentabilidade.Rentabilidade;
                    // Without a discount, the amount is the percentage applied to the line total
                    // and is not rounded. For example, 20% of a ValorTotal of 300 gives 60. A net
                    // unit price below 0.01 yields 0.
                    peca.Rentabilidade = (peca.ValorUnitario - peca.Desconto) >= 0.01 ? ((dadosRentabilidade.Rentabilidade / 100) * peca.ValorTotal) : 0;
                }
            }
            else
            {
                // The older path takes the profitability amount directly from cost, public price
                // and taxes. It then derives the percentage over the net unit price. For example,
                // an amount of 15 on a net price of 60 gives 25. A net price below 0.01 yields 0.
                peca.Rentabilidade = CalculaRentabilidade(valorDeCusto, precoPublico, peca.Impostos);

                peca.RentabilidadePercentual = (peca.ValorUnitario - peca.Desconto) >= 0.01 ?
                                                ((peca.Rentabilidade * 100) / (peca.ValorUnitario - peca.Desconto)).RoundToCNP(-2) : 0;
            }

            SisLogSingleton.GravarLogAsync(
                        new SisLogBaseModel
                        {
                            Descricao = "SPPS.PDR - final: " + JsonConvert.SerializeObject(
                                new
                                {
                                    dadosOrigem.parametrosSelecao.Contato,
                                    peca.ItemEstoque,
                                    peca.ContadorItem,
                                    impostos_Icms_Valor = peca.Impostos.Icms.Valor,
                                    impostos_IcmsRetido_Valor = peca.Impostos.IcmsRetido.Valor,
                                    impostos_PisCofins_Valor = peca.Impostos.PisCofins.Valor,
                                    impostos_Ipi_Valor = peca.Impostos.Ipi.Valor,
                                    precoPublico,
                                    peca.Rentabilidade,
                                    peca.RentabilidadePercentual
                                }
                            ),
                            Processo = EnumListaProcessos.SelecaoDePecas,
                            Operacao = EnumListaOperacoes.Delecao

                        }
                        , EnumListaSeveridades.Informacao
            );


            return peca;
        }

        //metodo que altera o código paf
        private string CodigoPaf(int empresa, int revenda, string itemEstoquePublico)
        {
            // Padding or cutting applies only when the resale has both USA_PAF_ECF and HOMOLOGACAO
            // set. Otherwise the public code is returned unchanged.
            if (GerRevendaModulo.VerificaConfiguracao(empresa, revenda, "USA_PAF_ECF")
                    && GerRevendaModulo.VerificaConfiguracao(empresa, revenda, "HOMOLOGACAO"))

            {
                // Normalises the code to exactly 14 characters. "12345" becomes nine zeros
                // followed by "12345", a 14-character code stays the same, and a longer one keeps
                // its first 14 characters.
                var tamanho = 14 - itemEstoquePublico.Length;

                if (tamanho > 0)
                    return new string('0', tamanho) + itemEstoquePublico;
                else
                    return itemEstoquePublico.Substring(0, 14);
            }
            else
                return itemEstoquePublico;
        }

        //metodo que recalcula o valor do ipi
        private ModeloDeImposto RecalculaValorIpi(double valorIPI, int criterioBaseIPI, double valorUnitario, double desconto, double valorDeCusto, double precoPublico, double freteUnitario = 0D)
        {
            // Builds an IPI tax model for one unit price. In criterion 0, valorIPI is used as an
            // amount. In every other criterion it is used as a rate that is multiplied by the
            // chosen base.
            var imposto = new ModeloDeImposto();
            imposto.Aliquota = valorIPI.Trunca(4);

            switch (criterioBaseIPI)
            {
                case 0:
                    imposto.Base = (valorUnitario + freteUnitario).Trunca(4);
                    // In this case the rate is worked back from the amount. For example, valorIPI
                    // 5 over a base of 100 gives a rate of 0.05 and a value of 5. A base of 0.01
                    // or less gives a rate of 0.
                    imposto.Aliquota = imposto.Base > 0.01 ? (valorIPI / imposto.Base).Trunca(4) : 0;
                    imposto.Valor = valorIPI.Trunca(4);
                    return imposto;
                case 1:
                    // The base is the discounted price plus freight. For example, a price of 100,
                    // a discount of 10, freight of 2 and a rate of 0.05 give a base of 92 and a
                    // value of 4.6.
                    imposto.Base = (valorUnitario - desconto + freteUnitario).Trunca(4);
                    break;
                case 2:
                    imposto.Base = (precoPublico + freteUnitario).Trunca(4);
                    break;
                case 3:
                    // The entry cost is used only when it is above 0.001. Otherwise the base falls
                    // back to the unit price, the same as the default case.
                    if (valorDeCusto > 0.001)
                        //utiliza o valor do preço que veio da nota de entrada
                    {
                        imposto.Base = (valorDeCusto + freteUnitario).Trunca(4);
                    }
                    else
                    {
                        imposto.Base = (valorUnitario + freteUnitario).Trunca(4);
                    }
                    break;
                default:
                    imposto.Base = (valorUnitario + freteUnitario).Trunca(4);

                    break;
            }

            // Both base and value are truncated to 4 places, so results never round up.
            imposto.Valor = (imposto.Base * imposto.Aliquota).Trunca(4);
            return imposto;
        }

        //metodo que traz o preço público
        private double PrecoPublico(int empresa, int codigoItemEstoque)
        {
            // Reads the current public price of one stock item. When there is no row or the column
            // is null, GetValueOrDefault returns 0.
            var sql = $@"SELECT PRECO_PUBLICO_ATUAL
                                FROM PEC_ITEM_ESTOQUE
                                WHERE EMPRESA = {empresa}
                                AND ITEM_ESTOQUE = {codigoItemEstoque}
                            ";

            return Conexao.GetInstance().GetScalar<double?>(sql, typeof(double)).GetValueOrDefault();
        }

        //metodo que grava o registro das peças selecionadas
        private void GravaRegistroPecaSelecionada(SelPecaPaiSelectionModel registro, DateTime? dataProcessamento, long? contato, DbTransaction dbTransaction = null)
        {
            // For a wildcard item that carries free text, that text replaces the stock
            // description, so the saved row shows what was actually requested.
            if (registro.PermitirItemCoringa && !string.IsNullOrWhiteSpace(registro.ItemCoringa))
            {
                registro.DescricaoItemEstoque = registro.ItemCoringa;
            }

            // The edit date goes into the SQL as a ready-made fragment, not as a bound parameter.
            var strSqlDtaEdicao = CNPUtils.PreparaSqlGravaData(dataProcessamento);

            // Text and key fields are bound as named parameters from the registro properties.
            // Numeric values are written inline with the invariant culture so the decimal
            // separator is always a dot: 3 places for quantities, 4 for money and 2 for the
            // percentage. NRO_SOLICITACAO and CONTATO are added to the column list and the value
            // list under the same conditions and in the same order, which keeps the two lists
            // aligned.
            var sql = $@"INSERT INTO PEC_PECA_SELECAO (
                            EMPRESA, 
                            REVENDA, 
                            ORIGEM, 
                            USUARIO, 
                            ORDEM, 
                            ITEM,
                            ITEM_ESTOQUE,
                            QUANTIDADE,
                            ORDEM_COMPRA_CLIENTE,
                            COD_ITEM_PEDIDO_COMPRA,
                            ITEM_ESTOQUE_PUB,
                            DES_ITEM_ESTOQUE,
                            LOCACAO,
                            ITEM_ESTOQUE_PUB_PAF,
                            VALOR_UNITARIO,
                            VALOR_DESCONTO,
                            VALOR_DESCONTO_BELTARO_PROMO,
                            VALOR_TOTAL,
                            PCT_DESCONTO,
                            QTD_DISPONIVEL,
                            QTD_PERTENCE_TERCEIROS,
                            VALOR_IPI,
                            VALOR_ICMS,
                            VALOR_PIS_COFINS,
                            VALOR_ICMS_RETIDO,
                            VALOR_ICMS_COMO_DESCONTO,
                            VALOR_RENTABILIDADE,
                            VALOR_DESPESA,
                            INDTOT,
                            LOTE_ECONOMICO,
                            FORNECEDOR,
                            DTA_EDICAO,
                            KIT,
                            APROVACAO
                            {(registro.NroSolicitacao.HasValue ? ",NRO_SOLICITACAO" : "")}
                            {(contato.HasValue ? ",CONTATO" : "")}
                        ) 
                        VALUES (
                            :Empresa,
                            :Revenda,
                            :Origem,
                            :Usuario,
                            :Ordem,
                            :ContadorItem,
                            :ItemEstoque,
                            {registro.Quantidade.ToString("F3", CultureInfo.InvariantCulture)},
                            :OrdemCompraCliente,
                            :CodigoItemPedidoCompra,
                            :ItemEstoquePublico,
                            :DescricaoItemEstoque,
                            :Localizacao,
                            :ItemEstoquePaf,
                            {registro.ValorUnitario.ToString("F4", CultureInfo.InvariantCulture)},
                            {registro.Desconto.ToString("F4", CultureInfo.InvariantCulture)},
                            {registro.DescontoBeltaroPromo.GetValueOrDefault(0).ToString("F4", CultureInfo.InvariantCulture)},
                            {registro.ValorTotal.ToString("F4", CultureInfo.InvariantCulture)},
                            {registro.PercentualDescontoTotal.GetValueOrDefault(0).ToString("F2", CultureInfo.InvariantCulture)},
                            {registro.QuantidadeDisponivel.ToString("F3", CultureInfo.InvariantCulture)},
                            {registro.QuantidadePertenceTerceiros.ToString("F3", CultureInfo.InvariantCulture)},
                            {registro.ValorIPI.ToString("F4", CultureInfo.InvariantCulture)},
                            {registro.ValorIcms.ToString("F4", CultureInfo.InvariantCulture)},
                            {registro.ValorPisCofins.ToString("F4", CultureInfo.InvariantCulture)},
                            {registro.ValorIcmsRetido.ToString("F4", CultureInfo.InvariantCulture)},
                            {registro.ValorIcmsComoDesconto.GetValueOrDefault(0).ToString("F4", CultureInfo.InvariantCulture)},
                            {registro.Rentabilidade.ToString("F4", CultureInfo.InvariantCulture)},
                            {registro.Despesas.GetValueOrDefault(0).ToString("F4", CultureInfo.InvariantCulture)},
                            {registro.GetIndTotAsInt()},
                            :LoteEconomico,
                            :Fornecedor,
                            {strSqlDtaEdicao},
                            :Kit,
                            :Aprovacao
                            {(registro.NroSolicitacao.HasValue ? $",{registro.NroSolicitacao}" : "")}
                            {(contato.HasValue ? $",{contato}" : "")}
                        )";

            // Runs inside the caller's transaction when one is passed, so the insert commits or
            // rolls back together with the rest of the selection.
            DbContext.Execute(sql, registro,dbTransaction,true,false);
        }

        //metodo que valida as regras especiais para as marcas
        public string ValidacaoRegrasEspeciaisParaMarcas(SelPecaPaiModel dadosPesquisaItem, int numeroDeOrdem, int? fornecedor, char? tipoPedidoSelrozo)
        {

            // Each check below throws BeltaroParametrosRequestInvalidos to block the item. The
            // order decides which message the user sees first.
            var configuracaoOrigem = VerificaDadosOrigemAtendimento(numeroDeOrdem);
            // The resale module supplies the brand and brand type that the following checks branch
            // on.
            var revMod = new GerRevendaModulo(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda);

            BloquearItemDrtEmAtendimentoBalcao(configuracaoOrigem, revMod.Marca, revMod.TipoMarca, dadosPesquisaItem.CodigoEstoque);

            ObterMostrarItensAlternativosRalretor(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, revMod.Marca, dadosPesquisaItem.QuantidadeDisponivel, dadosPesquisaItem.SubstituidoRalretor, dadosPesquisaItem.SubstituidoCitroenTordavik);

            //Exclusivo para pedidos de peças
            if (configuracaoOrigem.CodigoOrigem == (int)EnumListaOrigens.Origem_Pedido_Pecas)
            {
                VerificaBloqueioDeAtendimentoParaPedidoPecas(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, fornecedor, dadosPesquisaItem.GrupoDaMontadora, dadosPesquisaItem.CanceladoFabrica);
                VerificaBloqueioPecasIncorporadasParaPedidosSelrozoNaoVor(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, revMod.Marca, tipoPedidoSelrozo, dadosPesquisaItem.CodigoEstoque);
            }
            else
            {
                VerificaBloqueioDeAtendimentoParaPecasCanceladas(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, dadosPesquisaItem.CanceladoFabrica, dadosPesquisaItem.QuantidadeDisponivel);
            }
                
            // When the item has a substitute and a substitute code is found, that code is returned
            // at once. In that case the alternative-routing and Volvo checks further down do not
            // run.
            if (dadosPesquisaItem.ItemEstoqueSubstituto.GetValueOrDefault(0) > 0)
            {
                var codigoItemLista = this.AchaCodigoItemSubstituto(configuracaoOrigem.Empresa, dadosPesquisaItem.CodigoEstoque);
                if (!string.IsNullOrEmpty(codigoItemLista))
                {
                    return codigoItemLista;
                }
            }
            VerificaEncaminhamentoObrigatorioParaAlternativos(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda,
                                                                revMod.Marca, revMod.TipoMarca, dadosPesquisaItem.CodigoEstoque,
                                                                dadosPesquisaItem.QuantidadeDisponivel, dadosPesquisaItem.SubstituidoRalretor, dadosPesquisaItem.ItemEstoque);

            VerificaAlertaVolvoParaItensSubstituidos(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, revMod.Marca, revMod.TipoMarca,
                                                        dadosPesquisaItem.CodigoEstoque, dadosPesquisaItem.ItemEstoque);
            
            // An empty string means the item passed every check and no substitute code is being
            // returned.
            return "";
        }
        private void BloquearItemDrtEmAtendimentoBalcao(IdentificadorBaseAtendimentoModel configuracaoOrigem, string marca, string tipoMarca, int codigoEstoque)
        {
            // Blocks DRT items only for brand RENNOTIA with brand type A, and only in counter service,
            // so they can be sold only through the workshop.
            if (marca == "RENNOTIA" && tipoMarca == "A" && SelPecaPaiOrigemModulo.TestaOrigem(configuracaoOrigem).VerificaSeAtendimentoBalcao()
                && VerificaSeItemDrt(configuracaoOrigem.Empresa, codigoEstoque))
            {
                throw new BeltaroParametrosRequestInvalidos("Este item DRT é permitido apenas na Oficina");
            }
        }

        private bool VerificaSeItemDrt(int empresa, int codigoEstoque)
        {
            // A null column or a missing row counts as 'N', so such items are not treated as DRT.
            var sql = @"SELECT DRT_RENNOTIA FROM PEC_ITEM_ESTOQUE WHERE EMPRESA = :empresa AND ITEM_ESTOQUE = :codigoEstoque";

            var resultado = DbContext.ObterScalar<char?>(sql, new { Empresa = empresa, CodigoEstoque = codigoEstoque });
            return resultado.GetValueOrDefault('N') == 'S';
        }

        private void VerificaBloqueioPecasIncorporadasParaPedidosSelrozoNaoVor(int empresa, int revenda, string marca, char? tipoPedidoSelrozo,
                                                int codigoEstoque)
        {
            // For TOYO, only an order type of '1' skips the check. A null order type counts as a
            // space and is checked.
            if (marca == "TOYO")
            {
                if ((tipoPedidoSelrozo ?? ' ') != '1') //Selrozo Nao VOR
                {
                    if (ItemEstoqueIncorporadaSelrozo(empresa, revenda, codigoEstoque))
                    {
                        throw new BeltaroParametrosRequestInvalidos("Item incorporado NÃO pode ser incluido manualmente no pedido de compra");
                    }
                }
            }
        }

        /// <summary>
        /// Item marcado como incorporado na demanda semanal mais recente da Selrozo (TOY_DEMANDA_SEMANA.INCORPORADO).
        /// </summary>
        private bool ItemEstoqueIncorporadaSelrozo(int empresa, int revenda, int codigoEstoque)
        {
            // Asks the Selrozo weekly-demand module whether this stock item is marked as
            // incorporated for the given company and resale.
            return new MelveLin.Fabrica.Selrozo.Modulos.ToyDemandaSemanaModulo(empresa, revenda).ItemIncorporado(codigoEstoque);
        }

        private void ObterMostrarItensAlternativosRalretor(int empresa, int revenda, string marca, double? quantidadeDisponivel, string substituidoRalretor, string substituidoCitroenTordavik)
        {
            // Only the RALRETOR, CITR and PEUG brands are checked. For RALRETOR the Speeder flag
            // stays false, so only its own substitution flag can block.
            if (marca == "RALRETOR" || marca == "CITR" || marca == "PEUG")
            {
                bool temSpeedier = false;

                if (marca == "CITR")
                {
                    temSpeedier = VerificaParametroUtilizaSpeeder(empresa, revenda, "CIT_PARAMETRO");
                }
                else if (marca == "PEUG")
                {
                    temSpeedier = VerificaParametroUtilizaSpeeder(empresa, revenda, "PEU_PARAMETRO");
                }

                // Only items with zero, negative or unknown availability are blocked. For Citroën
                // and Tordavik the block also needs the Speeder parameter, while Ralretor blocks on the
                // VNR substitution flag alone.
                if ((double)(quantidadeDisponivel ?? 0) <= 0)
                {
                    if (substituidoRalretor == "S" || (substituidoCitroenTordavik == "S" & temSpeedier))
                    {
                        // The message gains a VNR suffix when the Ralretor substitution flag
                        // caused the block.
                        throw new BeltaroParametrosRequestInvalidos("Item com disponibilidade zerada. Verifique os itens alternativos"+(substituidoRalretor == "S"?" (Substituição tipo VNR)!":"!")+"");
                    }
                }
            }
        }

        private bool VerificaParametroUtilizaSpeeder(int empresa, int revenda, string tabela)
        {
            // The table name is joined into the SQL text, and callers pass the fixed names
            // CIT_PARAMETRO and PEU_PARAMETRO. A null value or a missing row means Speeder is not
            // used.
            var sql = "SELECT UTILIZA_SPEEDER FROM " + tabela + " WHERE EMPRESA = :empresa AND REVENDA = :revenda";

            var resultado = DbContext.ObterScalar<char?>(sql, new { Empresa = empresa, Revenda = revenda });
            return resultado.GetValueOrDefault('N') == 'S';
        }

        private void VerificaBloqueioDeAtendimentoParaPedidoPecas(int empresa, int revenda, int? fornecedor, string grupoDaMontadora, string canceladoFabrica)
        {
            // A missing supplier is rejected first. If the item is outside the manufacturer group,
            // a supplier whose TIPO_FONTE is 0 is rejected. A supplier with no TIPO_FONTE maps to
            // -1 and passes.
            if (fornecedor == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Código do fornecedor é parâmetro obrigatório na manutenção de pedidos");
            }
            else if (grupoDaMontadora != "S")
            {
                if ((this.ObterTipoFonte(fornecedor.Value) ?? -1) == 0)
                {
                    throw new BeltaroParametrosRequestInvalidos("Item não é da Montadora");
                }
            }

            // The cancelled-by-factory block applies only when the resale's
            // BLOQ_ITENS_CANCELADOS_PEDIDO parameter is 'S'.
            if (canceladoFabrica == "S" && ObterParametroBloqueioPecas(empresa, revenda, "BLOQ_ITENS_CANCELADOS_PEDIDO"))
            {
                throw new BeltaroParametrosRequestInvalidos("Item Cancelado pela fábrica não pode ser incluído no pedido/atendimento.");
            }
        }

        private bool ObterParametroBloqueioPecas(int empresa, int revenda, string coluna)
        {
            // The column name is joined into the SQL text. A null value or a missing PEC_PARAMETRO
            // row returns false.
            var sql = "SELECT " + coluna + " FROM PEC_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda";

            var resultado = DbContext.ObterScalar<char?>(sql, new { Empresa = empresa, Revenda = revenda });
            return resultado.GetValueOrDefault('N') == 'S';
        }

        private int? ObterTipoFonte(int fornecedor)
        {
            var sql = "SELECT TIPO_FONTE FROM FAT_FONTE WHERE CLIENTE = :fornecedor";

            // Returns null when the supplier has no FAT_FONTE row.
            return DbContext.ObterScalar<int?>(sql, new { Fornecedor = fornecedor });
        }
    }
}
