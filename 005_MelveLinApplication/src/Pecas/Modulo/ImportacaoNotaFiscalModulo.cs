/*
 * Copies items from an existing invoice into the current counter parts service, identified by
 * company, branch and contact. ImportaNotaFiscal only validates and writes nothing. For a
 * "Devolução" (subtype D) transaction it requires the invoice date, and the looked-up invoice's
 * transaction must be of type 'E'. It then requires that the invoice exists, that it is not
 * cancelled when the note type is 'E', and that it has items.
 * ImportaNotaFiscalComItensSelecionados loads the same invoice and its items and numbers each item
 * after the service's last order. It inserts only the items the user selected, through
 * InsereItemNotaFiscalEmPecPecaBalcao, and then records any packaging, insurance, freight or
 * financial charges. The insert method builds its column and value lists piece by piece, depending
 * on the note type and on the price mode. It also works out a fiscal operation, which decides how
 * the retained ICMS columns are filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

using MelveLin.CRM.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using System.Globalization;

namespace MelveLin.Application.Pecas.Modulo
{
    /// <summary>
    /// API referente a importação das notas fiscas para peça balcão
    /// </summary>
    public class ImportacaoNotaFiscalModulo : BaseModulo
    {
        /// <summary>
        /// Importa as notas fiscais que serão relacionadas com o atendimento atual.
        /// </summary>
        /// <param name="model">Parâmetros para a importação da nota fiscal.</param>
        public void ImportaNotaFiscal(DadosNFEntradaModel model)
        {
            // The transaction type of the current contact is looked up first, and its details
            // decide whether the return checks below apply.
            DTO.Models.Atendimentos.TipoTransacaoDetalhe parametros = AtendimentoBalcaoModulo.BuscaDadosTransacao(CacContatoModulo.ObterTipoTransacao(model.Empresa, 
                model.Revenda, 
                model.Contato));

            // The checks in this block run only for subtype 'D'; any other subtype goes straight
            // to the invoice lookup.
            if (parametros.SubTipoTransacao == 'D')
            {
                if (model.DataNotaFiscal == null)
                {
                    throw new BeltaroException("Para transação do tipo \"Devolução\" a data de entrada da nota fiscal deve ser informada.");
                }

                var nfTransacao = new NotaFiscalEntradaRequest
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    NumeroNotaFiscal = model.NumeroNotaFiscal,
                    SerieNotaFiscal = model.SerieNotaFiscal,
                    Cliente = model.FornecedorOuCliente,
                    DataNotaFiscal = model.DataNotaFiscal.Value,
                    TipoTransacaoModalNF = model.TipoTransacao
                };

                // The invoice is looked up by number, series, client and date, and its transaction
                // type is then expanded into details, which must show an entry ('E') transaction.
                DTO.Models.Atendimentos.TipoTransacaoDetalhe parametrosNfEntrada = AtendimentoBalcaoModulo.BuscaDadosTransacao(new AtendimentoBalcaoModulo().BuscaDadosNFEntrada(nfTransacao).TipoTransacao);

                if (parametrosNfEntrada.TipoTransacao != 'E')
                {
                    throw new BeltaroException("Para transação do tipo \"Devolução\" deve ser realizada a importação da nota fiscal de entrada.");
                }
            }

            DTO.Models.Pecas.NotaFiscalEntradaModel nf = new AtendimentoBalcaoModulo().BuscaDadosNotaFiscal(model);

            if (nf == null)
            {
                throw new BeltaroException("Nota fiscal não encontrada.");
            }

            // Verifica se a nota fiscal está cancelada, se não estiver permite inserir a nota
            if (nf.Status == 'C' && model.TipoNotaFiscal == 'E')
            {
                // This is reached only by cancelled invoices whose note type is 'E'; cancelled
                // invoices of any other type go on to the item check.
                throw new BeltaroException("Nota Fiscal cancelada.");
            }

            // Items are found by the invoice's own number, series, transaction type and counter.
            List<Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemModel> fatMovimentoItemLis = new FatMovimentoItemModulo().VerificaFatMovimentoItem(model.Empresa,
                                                                        model.Revenda,
                                                                        nf.NumeroNotaFiscal,
                                                                        nf.SerieNotaFiscal,
                                                                        nf.TipoTransacao,
                                                                        nf.Contador);

            // An invoice with no items is rejected even though the header was found.
            if (fatMovimentoItemLis.Count == 0)
            {
                throw new BeltaroException("Nota de Origem (informada) não foi localizada.");
            }
        }

        /// <summary>
        /// Realiza a importação das notas fiscais com os itens selecionados.
        /// </summary>
        /// <param name="model">Dados dos itens que serão importados para a nota.</param>
        public void ImportaNotaFiscalComItensSelecionados(ImportarDadosNFEntradaModel model)
        {
            // One module instance serves the invoice lookup, the order lookup and the final charge
            // insert.
            AtendimentoBalcaoModulo atendimentoModulo = new AtendimentoBalcaoModulo();
            DTO.Models.Pecas.NotaFiscalEntradaModel nf = atendimentoModulo.BuscaDadosNotaFiscal(model);

            List<Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemModel> fatMovimentoItemLis = new FatMovimentoItemModulo().VerificaFatMovimentoItem(model.Empresa,
                                                                        model.Revenda,
                                                                        nf.NumeroNotaFiscal,
                                                                        nf.SerieNotaFiscal,
                                                                        nf.TipoTransacao,
                                                                        nf.Contador);

            // The order counter goes up for every invoice item, selected or not. For example, if
            // the last order is 5 and only the third of three items is selected, that item is
            // inserted with order 8.
            int UltimaOrdem = atendimentoModulo.ObterUltimaOrdemPecPecaBalcao(model.Empresa, model.Revenda, model.Contato);

            foreach (Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemModel item in fatMovimentoItemLis)
            {
                UltimaOrdem += 1;

                // Selection keys have the form "ItemEstoque;Ordem", where Ordem is the item's
                // position on the invoice, for example "1234;2"; the new order number plays no
                // part in matching.
                if (model.SelecionadosSelMovimentaItem.Contains(item.ItemEstoque.ToString() + ";" + item.Ordem.ToString()))
                {
                    InsereItemNotaFiscalEmPecPecaBalcao(model, item, nf, UltimaOrdem);
                }
            }

            // Charges are written only when at least one of the four values is positive; the third
            // argument tells the module whether freight, in particular, is positive.
            if (nf != null)
            {
                // Insere a observação do frete no atendimento atual.
                if (nf.ValorEmbalagem > 0 || nf.ValorSeguro > 0 || nf.ValorFrete > 0 || nf.ValorEncFinanceiros > 0)
                {
                    atendimentoModulo.InsereValoresFatDadoAdicional(nf,
                                                             model.Contato,
                                                             nf.ValorFrete > 0);
                }
            }
        }

        /// <summary>
        /// Insere o itens da nota fiscal importada no atendimento de peça balcão.
        /// </summary>
        /// <param name="model">Dados do atendimento de peça balcão.</param>
        /// <param name="item">Dados do item da nota fiscal importada.</param>
        /// <param name="dadosNotaFiscal">Dados da nota fiscal importada</param>
        /// <param name="ultimaOrdem">Ordem a ser inserida no item da peça.</param>
        private void InsereItemNotaFiscalEmPecPecaBalcao(ImportarDadosNFEntradaModel model, Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemModel item, DTO.Models.Pecas.NotaFiscalEntradaModel dadosNotaFiscal, int ultimaOrdem)
        {
            AtendimentoBalcaoModulo atendimentoModulo = new AtendimentoBalcaoModulo();

            // The invoice's item code is matched to ITEM_PUBLICO in PEC_ITEM_RELACAO, and the
            // ITEM_ESTOQUE found there is the value that is inserted and used for the fiscal
            // lookups below.
            var itemRelacao = DbContext.ObterScalar<int>("select ITEM_ESTOQUE from PEC_ITEM_RELACAO where EMPRESA = :Empresa and ITEM_PUBLICO = :ItemEstoque", new { model.Empresa, ItemEstoque = item.ItemEstoque });


            // The column list and the value list are built separately, so each piece added below
            // must stay in the same order as these columns; for note type 'C' the
            // OPERACAO_ORIGINAL and PEDIDO columns are left out.
            string sql = "INSERT INTO PEC_PECA_BALCAO (EMPRESA, REVENDA, USUARIO, ATENDE_BALCAO, ITEM_ESTOQUE, QUANTIDADE, VAL_UNITARIO, VAL_UNITARIO_4CASAS,\n" +
                                               "                                   VAL_TOTAL, VAL_DESCONTO, VAL_IPI, BASE_IPI, ALIQUOTA_IPI, TIPO_TRANSACAO, ORDEM, ";

            if (model.TipoNotaFiscal == 'C')
            {
                sql += " CALCULA_IPI, BASE_ICMS_RETIDO, VALOR_ICMS_RETIDO, QTDE_DISPONIVEL,SOMA_ICMS_RETIDO,VAL_TOTAL_ORIGINAL) VALUES (";
            }
            else
            {
                sql += " OPERACAO_ORIGINAL,CALCULA_IPI, BASE_ICMS_RETIDO, VALOR_ICMS_RETIDO, QTDE_DISPONIVEL, SOMA_ICMS_RETIDO,VAL_TOTAL_ORIGINAL, PEDIDO) VALUES (";
            }

            // The service contact fills ATENDE_BALCAO, and the related stock item fills
            // ITEM_ESTOQUE.
            sql += " :Empresa, :Revenda, :Usuario, :Contato, :itemRelacao, :Quantidade,";

            // Price mode 1 divides the item's invoice total by its quantity, rounds the result
            // with RoundToCNP, and sets the line total to that unit price times the quantity minus
            // the discount. For example, a unit price of 33.33 with quantity 3 gives 99.99, and a
            // discount of 5 leaves 94.99.
            if (model.PrecoImportacao == 1)
            {
                decimal ValUnitario = Convert.ToDecimal(CNPUtils.RoundToCNP(Convert.ToDouble(item.ValTotalNotaItem) / item.Quantidade, -2));

                decimal calculoValTotal = ValUnitario * Convert.ToDecimal(item.Quantidade);

                calculoValTotal = calculoValTotal - (item.ValDesconto ?? 0);

                // These values are written into the SQL text as literals, formatted with the
                // invariant culture so the decimal separator is a dot. The same unit price fills
                // VAL_UNITARIO with 2 decimals and VAL_UNITARIO_4CASAS with 4, and VAL_IPI is
                // written as 0.
                sql += $" {ValUnitario.ToString("F2", CultureInfo.InvariantCulture)}, {ValUnitario.ToString("F4", CultureInfo.InvariantCulture)}, {calculoValTotal.ToString("F2", CultureInfo.InvariantCulture)}, :ValDesconto, 0,";
            }
            else
            {
                // Any other price mode takes the unit price from the average cost divided by the
                // quantity, and VAL_TOTAL receives the average cost itself.
                double ValUnitario = CNPUtils.RoundToCNP(Convert.ToDouble(item.ValCustoMedio) / item.Quantidade, -2);

                sql += $" {ValUnitario.ToString("F2", CultureInfo.InvariantCulture)}, {ValUnitario.ToString("F4", CultureInfo.InvariantCulture)}, :ValCustoMedio, :ValDesconto, 0,";
            }

            if (item.ValIpi > 0)
            {
                // A positive IPI on the item is added as an observation on the service's
                // additional data; this happens for each imported item, before the insert runs.
                atendimentoModulo.InsereObservacaoFatDadoAdicional(model.Empresa, model.Revenda, model.Contato, item.ValIpi.Value, "Valor IPI: ");
            }

            // BASE_IPI and ALIQUOTA_IPI are written as 0.
            sql += " 0, 0, :TipoTransacao, :ultimaOrdem, ";

            if (model.TipoNotaFiscal != 'C')
            {
                // OPERACAO_ORIGINAL receives the imported invoice's own fiscal operation, not the
                // one calculated below.
                sql += " :FatOperacao,";
            }
            // CALCULA_IPI is always written as 'N'.
            sql += " 'N',";

            DadosPecItemEstoque retorno = atendimentoModulo.GetDadosPecItemEstoque(model.Empresa, itemRelacao);

            int codigoTributacaoS = retorno.CodigoTributacaoS;

            int codigoCliente = AtendimentoBalcaoModulo.BuscaCodigoClientePeloContato(model.Empresa, 
                model.Revenda, 
                model.Contato);

            int indicadorDePresencaPAI = new SelPecaPaiSelectionModulo()
                .AchaIndicadorDePresenca(model.Empresa, 
                model.Revenda, 
                model.Contato);

            // The fiscal operation code is worked out from the client's state, the service's
            // transaction type, the item's tax code, its fiscal position (0 when null) and the
            // presence indicator; its only use here is to choose how the retained ICMS values are
            // filled.
            int fatOperacao = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(model.Empresa,
                                                                                   model.Revenda,
                                                                                   GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(codigoCliente),
                                                                                   model.TipoTransacao,
                                                                                   codigoCliente,
                                                                                   codigoTributacaoS,
                                                                                   "P",
                                                                                   "",
                                                                                   retorno.PosicaoFiscal.GetValueOrDefault(0),
                                                                                   indicadorDePresencaPAI,
                                                                                   null,
                                                                                   null);

            int TipoPecaIndicador = GerRetornaCodigoFiscalDeOperacao.AchaCodigoTributacao(model.Empresa,
                                                                                 model.Revenda, 
                                                                                 codigoCliente, 
                                                                                 codigoTributacaoS,
                                                                                 model.TipoTransacao,
                                                                                 indicadorDePresencaPAI,
                                                                                 retorno.PosicaoFiscal.GetValueOrDefault(0).ToString(),
                                                                                 null, null);

            // When a fiscal operation is found, the retained ICMS base and value are written only
            // if the item's base is positive, and otherwise as zeros.
            double ValBaseIcmRetido = Convert.ToDouble(item.ValBaseIcmRetido);
            char? somaIcmsRetido = null;

            // -1 means no fiscal operation was found; retained-ICMS values are then taken from the
            // item. Otherwise zeros are written when the item has no retained-ICMS base.
            if (fatOperacao != -1)
            {
                AuxiliarFatCodFiscalOperacaoModel infos = atendimentoModulo.FatCodFiscalOperacao(model.Empresa, model.Revenda, fatOperacao);

                // The sum-retained-ICMS flag comes from the fiscal operation when it has one;
                // otherwise it is 'S' only when the invoice uses the special ST regime, and it is
                // left null in every other case.
                if (infos.SomaIcmsRetidoNota != null)
                {
                    somaIcmsRetido = infos.SomaIcmsRetidoNota.Value;
                }
                else if (dadosNotaFiscal.RegimeEspecialSt.GetValueOrDefault('N') == 'S') { somaIcmsRetido = 'S'; }

                if (ValBaseIcmRetido > 0)
                {
                    sql += " :ValBaseIcmRetido, :ValIcmsRetido, ";
                }
                else
                {
                    sql += " 0, 0, ";
                }
            }
            else
            {
                sql += " :ValBaseIcmRetido, :ValIcmsRetido, ";
            }

            // QTDE_DISPONIVEL starts out equal to the imported quantity.
            sql += " :Quantidade,";

            if (somaIcmsRetido != null)
            {
                sql += " :somaIcmsRetido,";
            }
            else { sql += " null,"; }

            if (model.TipoNotaFiscal == 'C')
            {
                sql += " :ValTotalRealItem)";
            }
            else
            {
                // PEDIDO is written as SQL null when the item has no order text.
                sql += " :ValTotalRealItem," + (string.IsNullOrEmpty(item.Pedido) ? " null)" : " :Pedido)");
            }

            // The parameter names match the placeholders added above; company and branch are taken
            // from the invoice item rather than from the request model.
            DbContext.Execute(sql, new
            {
                item.Empresa,
                item.Revenda,
                Usuario = model.Usuario,
                Contato = model.Contato,
                itemRelacao = itemRelacao,
                item.Quantidade,
                item.ValDesconto,
                item.ValCustoMedio,
                model.TipoTransacao,
                ultimaOrdem = ultimaOrdem,
                FatOperacao = dadosNotaFiscal.FatOperacao,
                item.ValBaseIcmRetido,
                item.ValIcmsRetido,
                somaIcmsRetido,
                item.ValTotalRealItem,
                item.Pedido
            });
        }
    }
}
