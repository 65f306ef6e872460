/*
 * Builds, without running it, the text of one UPDATE statement for a single PEC_PECA_BALCAO row
 * from a PecPecaBalcaoModel. Most values are written straight into the text, with decimals
 * formatted in the invariant culture. Some columns instead get colon-prefixed named placeholders,
 * and which of these appear depends on the flags and on which fields are non-null, so whoever runs
 * the string must bind a parameter for each placeholder present. The SET list is a run of
 * comma-terminated fragments that is closed by the USUARIO fragment, after which every fragment
 * opens with a comma instead.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Globalization;
using static MelveLin.Utils.CNPComponentes.CNPUtils;
using System.Runtime.CompilerServices;
namespace MelveLin.Pecas.Modulos
{
    public partial class AtendimentoBalcaoModulo
    {
        #region SQL
        /// <summary>
        /// The three flags reshape the statement. abaImpostosDaDevolucao folds the IPI value into
        /// BASE_IPI and skips the whole quantity, price and flag block. usaMaisDeUmaTributacao adds
        /// the entry-invoice columns. atualizaDescontoPeca drops DESCRICAO and its :Descricao
        /// placeholder.
        /// </summary>
        private string SqlUpdatePecPecaBalcao(PecPecaBalcaoModel item, bool abaImpostosDaDevolucao = false, bool usaMaisDeUmaTributacao = false,bool atualizaDescontoPeca = false)
        {
            // The trailing space keeps the first column name from running into SET.
            string sql = "UPDATE PEC_PECA_BALCAO SET ";

            // A nullable column is appended only when it has a value, so a null leaves the stored
            // value as it is. "F2" with InvariantCulture always gives a dot and two decimals, so
            // 1234.5 becomes "1234.50" even when the process culture uses a decimal comma.
            if (item.BaseIcms != null) sql += " BASE_ICMS = " + item.BaseIcms.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            if (item.AliquotaIcms != null) sql += " ALIQUOTA_ICMS = " + item.AliquotaIcms.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            if (item.ValorIcms != null) sql += " VALOR_ICMS = " + item.ValorIcms.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            if (item.ValIsento != null) sql += " VAL_ISENTO = " + item.ValIsento.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            if (item.ValOutros != null) sql += " VAL_OUTROS = " + item.ValOutros.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            // Unlike the optional columns, the retained ICMS base and value are always written,
            // and a null is stored as 0.00 rather than left unchanged.
            sql += " BASE_ICMS_RETIDO = " + (item.BaseIcmsRetido ?? 0).ToString("F2", CultureInfo.InvariantCulture) + ", ";
            sql += " VALOR_ICMS_RETIDO = " + (item.ValorIcmsRetido ?? 0).ToString("F2", CultureInfo.InvariantCulture) + ", ";
            if (abaImpostosDaDevolucao)
            {
                // In devolução mode BASE_IPI carries base plus IPI value, for example base 100 and
                // IPI 10 give "110.00". VAL_IPI itself is not written in this mode, because it
                // sits inside the block skipped below.
                sql += " BASE_IPI = " + ((item.BaseIpi ?? 0) + (item.ValIpi ?? 0)).ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }
            else
            {
                // In the normal mode only the base goes in, defaulting to 0.00; the IPI value is
                // written on its own further down.
                sql += " BASE_IPI = " + (item.BaseIpi ?? 0).ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }
            if (item.BaseIcmsFsee != null) sql += " BASE_ICMS_FSEE = " + item.BaseIcmsFsee.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            if (item.ValIcmsFreteSeguro != null) sql += " VAL_ICMS_FRETE_SEGURO = " + item.ValIcmsFreteSeguro.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            if (item.ValIsentoFsee != null) sql += " VAL_ISENTO_FSEE = " + item.ValIsentoFsee.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            if (item.ValOutrosFsee != null) sql += " VAL_OUTROS_FSEE = " + item.ValOutrosFsee.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";

            // The ICMS "to be collected" base and value are each optional and written
            // independently of each other.
            if (item.BaseIcmsRetARecolher != null) sql += " BASE_ICMSRET_ARECOLHER = " + item.BaseIcmsRetARecolher.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            if (item.ValorIcmsRetARecolher != null)
                sql += " VALOR_ICMSRET_ARECOLHER = " + item.ValorIcmsRetARecolher.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";

            // The FCP base and rate are always written, with null becoming 0.00.
            sql += " VAL_BC_FCP = " + (item.ValBcFcp ?? 0).ToString("F2", CultureInfo.InvariantCulture) + ", ";
            sql += " ALIQ_ICMS_COMB_POBRE = " + (item.AliqIcmsCombPobre ?? 0).ToString("F2", CultureInfo.InvariantCulture) + ", ";
            if (item.ValIcmsCombPobreza != null) sql += " VAL_ICMS_COMB_POBREZA = " + item.ValIcmsCombPobreza.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            if (item.ValBcfcpSt != null) sql += " VAL_BCFCP_ST = " + item.ValBcfcpSt.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            if (item.AliqFcpSt != null) sql += " ALIQ_FCP_ST = " + item.AliqFcpSt.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            if (item.PctMargemLucroItem != null) sql += " PCT_MARGEM_LUCRO_ITEM = " + item.PctMargemLucroItem.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            if (item.AliqIcmsRetido != null) sql += " ALIQ_ICMS_RETIDO = " + item.AliqIcmsRetido.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";

            // These columns use named placeholders instead of literals, so the caller has to bind
            // :CodigoTributacao and :CodFiscalOperacao exactly when these fields are non-null.
            if (item.CodigoTributacao != null)
            {
                sql += " CODIGO_TRIBUTACAO = :CodigoTributacao, ";
            }
            if (item.CodFiscalOperacao != null)
            {
                sql += " CODFISCAL_OPERACAO = :CodFiscalOperacao, ";
            }
            if (item.ValFcpSt != null)
            {
                sql += " VAL_FCP_ST = " + item.ValFcpSt.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }
            // Only outside devolução mode: this block writes quantities, prices, status flags and
            // sale details. VAL_IPI uses four decimals ("F4") and the quantities use three ("F3").
            // QtdeDisponivel, Quantidade, ValDesconto, ValUnitario and ValTotal are formatted with
            // no null handling.
            if (abaImpostosDaDevolucao == false)
            {
                sql += " VAL_IPI = " + (item.ValIpi ?? 0).ToString("F4", CultureInfo.InvariantCulture) + ", ";
                sql += " QTDE_DISPONIVEL = " + item.QtdeDisponivel.ToString("F3", CultureInfo.InvariantCulture) + ", ";
                sql += " QUANTIDADE = " + item.Quantidade.ToString("F3", CultureInfo.InvariantCulture) + ", ";
                sql += " QTDE_ROMANEIO = " + (item.QtdeRomaneio ?? 0).ToString("F3", CultureInfo.InvariantCulture) + ", ";
                sql += " VAL_DESCONTO = " + item.ValDesconto.ToString("F2", CultureInfo.InvariantCulture) + ", ";
                sql += " VAL_UNITARIO = " + item.ValUnitario.ToString("F2", CultureInfo.InvariantCulture) + ", ";
                sql += " VAL_TOTAL = " + item.ValTotal.ToString("F2", CultureInfo.InvariantCulture) + ", ";

                // These placeholders are appended unconditionally within the block, so whenever
                // abaImpostosDaDevolucao is false the caller must bind :Autorizado, :CalculaIpi,
                // :TipoTransacao, :NroSolicitaCredito, :ValDespesas, :Solicitacao, :AliquotaIpi,
                // :ValIcmsComoDesconto and :ItemRecon.
                sql += " AUTORIZADO = :Autorizado, ";
                // Single-character flags are wrapped in quotes. A null SomaIcmsRetido or Situacao
                // is stored as 'N', and a null TipoVenda as 'V'.
                sql += $" SOMA_ICMS_RETIDO = '{(item.SomaIcmsRetido ?? 'N')}', ";
                if (item.Comprometido != null) sql += $" COMPROMETIDO = '{item.Comprometido.Value}', ";
                if (item.Romaneio != null) sql += $" ROMANEIO = '{item.Romaneio.Value}', ";
                sql += $" SITUACAO = '{(item.Situacao ?? 'N')}', ";
                sql += $" TIPO_VENDA = '{(item.TipoVenda ?? 'V')}', ";

                sql += " QTDE_COMPROMETIDA = " + (item.QtdeComprometida ?? 0).ToString("F3", CultureInfo.InvariantCulture) + ", ";
                sql += " CALCULA_IPI = :CalculaIpi, ";
                sql += " TIPO_TRANSACAO = :TipoTransacao, ";

                sql += " NRO_SOLICITA_CREDITO = :NroSolicitaCredito, ";
                sql += " VAL_CUSTO = " + (item.ValCusto ?? 0).ToString("F2", CultureInfo.InvariantCulture) + ", ";
                sql += " VAL_DESPESAS = :ValDespesas, ";
                sql += " RENTABILIDADE = " + (item.Rentabilidade ?? 0).ToString("F2", CultureInfo.InvariantCulture) + ", ";

                // OperacaoOriginal is placed between quotes exactly as its string form reads, with
                // nothing escaped.
                if (item.OperacaoOriginal != null) sql += $" OPERACAO_ORIGINAL = '{item.OperacaoOriginal}', ";

                sql += " SOLICITACAO = :Solicitacao, ";
                // Politica and the other bare fields interpolated below have no quotes and no
                // explicit format, so each is written in its default string form.
                if (item.Politica != null) sql += $" POLITICA = {item.Politica}, ";

                sql += " ALIQUOTA_IPI = :AliquotaIpi, ";
                // The null check already guarantees a value here, so the "?? 0" fallback never
                // takes effect.
                if (item.ValIcmsOperPropria != null)
                    sql += " VAL_ICMS_OPER_PROPRIA = " + (item.ValIcmsOperPropria ?? 0).ToString("F2", CultureInfo.InvariantCulture) + ", ";
                sql += " PER_DESCONTO = " + (item.PerDesconto ?? 0).ToString("F2", CultureInfo.InvariantCulture) + ", ";
                sql += " VAL_FRETE = " + (item.ValorFrete ?? 0).ToString("F2", CultureInfo.InvariantCulture) + ", ";
                sql += " VAL_TAXA = " + (item.ValorTaxa ?? 0).ToString("F2", CultureInfo.InvariantCulture) + ", ";
                if (item.UsuarioExpedicao != null) sql += " USUARIO_EXPEDICAO = " + item.UsuarioExpedicao + ", ";
                if (item.UsuarioExpAuto != null) sql += " USUARIO_EXP_AUTO = " + item.UsuarioExpAuto + ", ";
                if (item.QtdExpedicao != null) sql += " QTD_EXPEDICAO = " + item.QtdExpedicao.Value.ToString("F3", CultureInfo.InvariantCulture) + ", ";

                // Dates are turned into a literal by CNPUtils.DataPSql, which is given the result
                // of Conexao.BancoDados(), so the date syntax follows whatever that call returns.
                if (item.DtaExpedicao != null) sql += $" DTA_EXPEDICAO = {CNPUtils.DataPSql((DateTime)item.DtaExpedicao, MelveLin.Utils.Conexao.BancoDados())}, ";
                if (item.Motivo != null) sql += $" MOTIVO = {item.Motivo}, ";

                if (item.DtaValidadeAtendimento != null) sql += $" DTA_VALIDADE_ATENDIMENTO = {CNPUtils.DataPSql((DateTime)item.DtaValidadeAtendimento, MelveLin.Utils.Conexao.BancoDados())}, ";
                if (item.NroRomaneio != null) sql += $" NRO_ROMANEIO = {item.NroRomaneio}, ";

                // The four-decimal unit price is always written, with null becoming 0.0000.
                sql += " VAL_UNITARIO_4CASAS = " + (item.ValUnitario4Casas ?? 0).ToString("F4", CultureInfo.InvariantCulture) + ", ";
                sql += " VAL_ICMS_COMO_DESCONTO = :ValIcmsComoDesconto, ";
                // As with VAL_ICMS_OPER_PROPRIA, the null guard makes the "?? 0" fallback
                // unreachable for seguro, embalagem and encargos.
                if (item.ValorSeguro != null) sql += " VAL_SEGURO = " + (item.ValorSeguro ?? 0).ToString("F2", CultureInfo.InvariantCulture) + ", ";
                if (item.ValEmbalagem != null) sql += " VAL_EMBALAGEM = " + (item.ValEmbalagem ?? 0).ToString("F2", CultureInfo.InvariantCulture) + ", ";
                if (item.ValEncargosFinanceiros != null) sql += " VAL_ENCARGOS_FINANCEIROS = " + (item.ValEncargosFinanceiros ?? 0).ToString("F2", CultureInfo.InvariantCulture) + ", ";
                if (item.ValTotalOriginal != null) sql += " VAL_TOTAL_ORIGINAL = " + item.ValTotalOriginal.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";

                // These optional placeholders need a bound parameter only when their field is
                // non-null.
                if (item.MotivoVenda != null)
                {
                    sql += " MOTIVO_VENDA = :MotivoVenda, ";
                }
                if (item.CalcIcmRetidoSemSomarNF != null)
                {
                    sql += " CALC_ICMS_RETIDO_SEM_SOMARNF = :CalcIcmRetidoSemSomarNF, ";
                }
                if (item.OrdemCompraCliente != null)
                {
                    sql += " ORDEM_COMPRA_CLIENTE = :OrdemCompraCliente, ";
                }
                if (item.ValDescontoIrrf != null) sql += " VAL_DESCONTO_IRRF = " + item.ValDescontoIrrf.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
                if (item.ValBasePcc != null) sql += " VAL_BASE_PCC = " + item.ValBasePcc.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
                if (item.ValPisSt != null) sql += " VAL_PIS_ST = " + item.ValPisSt.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
                if (item.ValCofinsSt != null) sql += " VAL_COFINS_ST = " + item.ValCofinsSt.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
                if (item.ValCsll != null) sql += " VAL_CSLL = " + item.ValCsll.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
                if (item.ClienteAtendimento != null) sql += " CLIENTE_ATENDIMENTO = " + item.ClienteAtendimento + ", ";

                if (item.ItemEstoquePubPaf != null)
                {
                    sql += " ITEM_ESTOQUE_PUB_PAF = :ItemEstoquePubPaf, ";
                }

                if (item.CodItemPedidoCompra != null) sql += " COD_ITEM_PEDIDO_COMPRA = " + item.CodItemPedidoCompra + ", ";

                // CONTATO_BOUTIQUE is always written, and a null is stored as 'N'.
                sql += $" CONTATO_BOUTIQUE = '{item.ContatoBoutique ?? 'N'}', ";
                if (item.ValRetencaoPis != null) sql += " VAL_RETENCAO_PIS = " + item.ValRetencaoPis.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
                if (item.ValRetencaoCofins != null) sql += " VAL_RETENCAO_COFINS = " + item.ValRetencaoCofins.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
                if (item.Pedido != null) sql += " PEDIDO = :Pedido, ";
                if (item.ClienteArmazem != null) sql += " CLIENTE_ARMAZEM = " + item.ClienteArmazem + ", ";
                if (item.ValBasePisSt != null) sql += " VAL_BASE_PIS_ST = " + item.ValBasePisSt.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
                if (item.ValBaseCofinsSt != null) sql += " VAL_BASE_COFINS_ST = " + item.ValBaseCofinsSt.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
                if (item.DtaExpedicaoFim != null) sql += $" DTA_EXPEDICAO_FIM = {CNPUtils.DataPSql((DateTime)item.DtaExpedicaoFim, MelveLin.Utils.Conexao.BancoDados())}, ";
                if (item.IcmsDaNfEntrada != null) sql += $" ICMS_DA_NF_ENTRADA = '{item.IcmsDaNfEntrada.Value}', ";
                if (item.EncomendaVendaFutura != null) sql += $" ENCOMENDA_VENDA_FUTURA = '{item.EncomendaVendaFutura.Value}', ";
                // Both :ContatoNfSimplesFatSai and :PrioridadeItemOrdem depend on their fields
                // being non-null, just like :Pedido above.
                if (item.ContatoNfSimplesFatSai != null) sql += " CONTATO_NFSIMPLES_FAT_SAI = :ContatoNfSimplesFatSai, ";
                if (item.AtualizarPreco != null) sql += $" ATUALIZAR_PRECO = '{item.AtualizarPreco.Value}', ";
                if (item.PrioridadeItemOrdem != null) sql += " PRIORIDADE_ITEM_ORDEM = :PrioridadeItemOrdem, ";
                if (item.OrdemDevolucao != null) sql += " ORDEM_DEVOLUCAO = " + item.OrdemDevolucao + ", ";

                // The financial cost is always written, with a 0.00 default. Its percentage is
                // optional, and the third-party average cost uses three decimals.
                sql += " CUSTO_FIN = " + (item.CustoFin ?? 0).ToString("F2", CultureInfo.InvariantCulture) + ", ";
                if (item.PercCustoFin != null) sql += " PERC_CUSTO_FIN = " + item.PercCustoFin.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
                if (item.ValCustoMedioTerceiros != null) sql += " VAL_CUSTO_MEDIO_TERCEIROS = " + item.ValCustoMedioTerceiros.Value.ToString("F3", CultureInfo.InvariantCulture) + ", ";
                sql += " ITEM_RECON = :ItemRecon, ";
            }

            // USUARIO is written in every mode and is the one fragment with no trailing comma, so
            // it closes the list. For example, in devolução mode the SET list runs from the tax
            // columns straight into "USUARIO = …, INDTOT = …".
            sql += $" USUARIO = {item.Usuario} ";
            // INDTOT receives the Gratuidade field as it stands, with no quoting or format.
            sql += $", INDTOT = {item.Gratuidade}";
            // When atualizaDescontoPeca is true the description is left out entirely, so
            // :Descricao should only be bound when the flag is false.
            if (atualizaDescontoPeca == false)
                sql += ", DESCRICAO  = :Descricao ";
            // The entry-invoice columns are written only when usaMaisDeUmaTributacao is set. Each
            // is optional and begins with its own comma, so they can follow INDTOT or DESCRICAO in
            // any combination.
            if (usaMaisDeUmaTributacao)
            {
                
                if (item.EmpresaNotaFiscalEntrada != null) sql += $", EMPRESA_NOTA_FISCAL_E = {item.EmpresaNotaFiscalEntrada} ";
                if (item.RevendaNotaFiscalEntrada != null) sql += $", REVENDA_NOTA_FISCAL_E = {item.RevendaNotaFiscalEntrada} ";
                if (item.NumeroNotaFiscalEntrada != null) sql += $", NUMERO_NOTA_FISCAL_E = {item.NumeroNotaFiscalEntrada} ";

                // The series, transaction type and access key use placeholders, while the
                // remaining entry-invoice fields are interpolated bare.
                if (item.SerieNotaFiscalEntrada != null) sql += ", SERIE_NOTA_FISCAL_E = :SerieNotaFiscalEntrada ";

                if (item.TipoTransacaoNotaFiscalEntrada != null) sql += ", TIPO_TRANSACAO_E = :TipoTransacaoNotaFiscalEntrada ";
                if (item.ContadorNotaFiscalEntrada != null) sql += $", CONTADOR_E = {item.ContadorNotaFiscalEntrada} ";
                if (item.OrdemItemNf != null) sql += $", ORDEM_ITEM_NF_E = {item.OrdemItemNf}";

                if (item.NfeChaveAcessoEntrada != null) sql += ", NFE_CHAVE_ACESSO = :NfeChaveAcessoEntrada ";

                if (item.CodigoTributacaoItemEntrada != null) sql += $", CODTRIBUTACAO_ITEM_E = {item.CodigoTributacaoItemEntrada} ";
                if (item.CodFisOpeItemEntrada != null) sql += $", CODFISCAL_OPERACAO_E = {item.CodFisOpeItemEntrada} ";
            }

            // The row is identified by five columns: EMPRESA, REVENDA, ATENDE_BALCAO, ITEM_ESTOQUE
            // and ORDEM. The embedded "\n" and spaces only lay out the text. If no row matches all
            // five, the UPDATE changes nothing.
            sql += $" WHERE EMPRESA = {item.Empresa} \n" +
                    $"                    AND REVENDA = {item.Revenda} \n" +
                    $"                    AND ATENDE_BALCAO = {item.AtendeBalcao}\n" +
                    $"                    AND ITEM_ESTOQUE = {item.ItemEstoque}\n" +
                    $"                    AND ORDEM = {item.Ordem} ";

            // The method returns only the text, and the caller is responsible for running it and
            // binding every placeholder it contains.
            return sql;
        }
        #endregion
    }
}
