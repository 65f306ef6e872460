/*
 * Builds the management view of a stock item by combining PEC_ITEM_REVENDA rows with per-row
 * values from MovimentaItem and CustoReposicao. SelectQuantidadesFiliais holds a shared column
 * list; the two quantity queries each append one column plus their own FROM and WHERE, then fill
 * every row in a loop. ObtemInfoOrdemCompra reads the item's purchase figures first, then its
 * replenishment model, whose table depends on the purchase-order parameter. BuscaMovItem resolves
 * the public code first, then runs three reads that share one parameter object. The caller's
 * optional transaction is passed down to the reads.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Informações gerenciais do item para a seleção de peças: quantidades nas filiais e nas
    /// empresas, dados de ordem de compra e a análise de movimentação da boutique.
    /// </summary>
    public partial class PecItemRevendaModulo
    {
        /// <summary>
        /// This is a column list only, with no FROM. Callers concatenate a string that starts with
        /// a comma, one more column, and the FROM/WHERE. Null quantities and null average demand
        /// come back as 0. CustoMedio divides stock value by accounting quantity only when that
        /// quantity is positive, so zero or negative gives 0 instead of a division error; for
        /// example, VAL_ESTOQUE 150 and QTD_CONTABIL 4 give 37.50.
        /// </summary>
        private const string SelectQuantidadesFiliais = @"SELECT PIR.EMPRESA Empresa,
                                        PIR.REVENDA Revenda,
                                        PIR.ITEM_ESTOQUE CodigoEstoque,
                                        COALESCE(PIR.QTD_CONTABIL, 0) QuantidadeContabil,
                                        COALESCE(PIR.QTD_PEDIDA, 0) QuantidadePedida,
                                        COALESCE(PIR.DEMANDA_MEDIA, 0) DemandaMedia,
                                        PIR.CLASS_ABC ClassificacaoABC,
                                        PIR.CLASS_XYZ Classificacao123,
                                        PIE.CODIGO_REFERENCIA_FABRICA CodigoReferenciaFabrica,
                                        CASE WHEN PIR.QTD_CONTABIL > 0
                                             THEN CAST((PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL) AS NUMERIC(11,2))
                                             ELSE 0 END CustoMedio";

        /// <summary>
        /// Quantidades do item em cada revenda (filial) da empresa da origem, com o disponível no
        /// balcão, o custo de reposição, o custo médio e os dias sem saída até a data de
        /// processamento (hoje quando não informada). Sem saída registrada, DataUltimaSaida fica
        /// DateTime.MinValue e os dias sem movimento 0.
        /// </summary>
        public List<PecItemRevendaQuantidadesFiliaisModel> ObtemQuantidadesFiliais(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem, DateTime? dataProcessamento,
                                                                                    IDbTransaction transaction = null)
        {
            // Both operands are const, so the statement is a compile-time constant. The filter is
            // company plus item code only, which gives one row per revenda, ordered by revenda.
            const string sql = SelectQuantidadesFiliais + @",
                                        PIR.DTA_SAIDA DataUltimaSaida
                                   FROM PEC_ITEM_REVENDA PIR
                                  INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PIR.EMPRESA AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                                  WHERE PIR.EMPRESA = :Empresa
                                    AND PIR.ITEM_ESTOQUE = :ItemEstoque
                                  ORDER BY PIR.REVENDA";

            var lista = DbContext.ObterLista<PecItemRevendaQuantidadesFiliaisModel>(sql, new { dadosOrigem.Empresa, ItemEstoque = codigoItem }, transaction);
            // This is the reference day for the idle count, with the time stripped. MovimentaItem
            // below still receives the raw dataProcessamento, which may be null.
            DateTime referencia = (dataProcessamento ?? DateTime.Today).Date;

            // Each row triggers two more lookups, so the cost grows with the number of revendas
            // that carry the item.
            foreach (var filial in lista)
            {
                filial.QuantidadeDisponivel = MovimentaItem(filial.Empresa, filial.Revenda, filial.CodigoEstoque, "DISPONIVEL", "BALCAO", 0, dataProcessamento, transaction);
                filial.CustoReposicao = CustoReposicao(filial.Empresa, filial.Revenda, filial.CodigoEstoque, transaction);
                // Both sides are reduced to dates before subtracting, so the count is in whole
                // days. An exit 10 days before the reference gives 10; an exit dated after the
                // reference gives a negative span, which Math.Max turns into 0.
                filial.NumeroDiasSemMovimento = filial.DataUltimaSaida == DateTime.MinValue
                    ? 0
                    : Math.Max(0, (referencia - filial.DataUltimaSaida.Date).Days);
            }

            return lista;
        }

        /// <summary>
        /// Quantidades do item, pelo código público, em cada empresa/revenda que o tem
        /// cadastrado, com o nome fantasia da revenda, o disponível no balcão e o custo de
        /// reposição.
        /// </summary>
        public List<PecItemRevendaQuantidadesEmpresasModel> ObtemQuantidadesEmpresas(PecQuantidadeEstoqueRequest request, IDbTransaction transaction = null)
        {
            // The search is by public code across every empresa, with no company filter, and joins
            // GER_REVENDA for the trade name. Because the join is inner, a revenda without a
            // GER_REVENDA row drops out.
            const string sql = SelectQuantidadesFiliais + @",
                                        GR.NOME_FANTASIA NomeFantasia
                                   FROM PEC_ITEM_REVENDA PIR
                                  INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PIR.EMPRESA AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                                  INNER JOIN GER_REVENDA GR ON (GR.EMPRESA = PIR.EMPRESA AND GR.REVENDA = PIR.REVENDA)
                                  WHERE PIE.ITEM_ESTOQUE_PUB = :ItemEstoquePub
                                  ORDER BY PIR.EMPRESA, PIR.REVENDA";

            // The public code is trimmed before binding. A null code stays null, and under SQL
            // equality it matches no row.
            var lista = DbContext.ObterLista<PecItemRevendaQuantidadesEmpresasModel>(sql, new { ItemEstoquePub = request.ItemEstoquePublico?.Trim() }, transaction);

            foreach (var empresa in lista)
            {
                // This passes null as the processing date, whereas ObtemQuantidadesFiliais
                // forwards the caller's date.
                empresa.QuantidadeDisponivel = MovimentaItem(empresa.Empresa, empresa.Revenda, empresa.CodigoEstoque, "DISPONIVEL", "BALCAO", 0, null, transaction);
                empresa.CustoReposicao = CustoReposicao(empresa.Empresa, empresa.Revenda, empresa.CodigoEstoque, transaction);
            }

            return lista;
        }

        /// <summary>
        /// Dados de compra do item na revenda (taxa de esgotamento, reserva, ponto de reposição,
        /// estoques médio e máximo, classificações) com o prazo de entrega e o giro ideal do
        /// modelo de reposição da classificação do item (por marca/grupo quando o parâmetro de
        /// ordem de compra assim indica). Null quando o item não tem registro na revenda.
        /// </summary>
        public PecItemRevendaInfoOrdemCompra ObtemInfoOrdemCompra(int empresa, int revenda, int itemEstoque, int usuario, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT PIR.TAXA_ESGOTAMENTO TaxaEsgotamento,
                                        PIR.QTD_RESERVA QuantidadeReserva,
                                        PIR.PONTO_REPOSICAO PontoReposicao,
                                        PIR.ESTOQUE_MEDIO EstoqueMedio,
                                        PIR.ESTOQUE_MAXIMO EstoqueMaximo,
                                        PIR.CLASS_ABC ClassificacaoABC,
                                        PIR.CLASS_XYZ Classificacao123
                                   FROM PEC_ITEM_REVENDA PIR
                                  WHERE PIR.EMPRESA = :Empresa
                                    AND PIR.REVENDA = :Revenda
                                    AND PIR.ITEM_ESTOQUE = :ItemEstoque";

            // The first read gets the item's own purchase figures. A missing row ends the method
            // with null before the parameter and model reads run.
            var info = DbContext.Obter<PecItemRevendaInfoOrdemCompra>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque }, transaction);
            if (info == null)
            {
                return null;
            }

            // A missing parameter record yields null through ?., which is not equal to 'S'. In
            // that case the plain PEC_MODELO_REPOSICAO table is used.
            bool reposicaoMarcaGrupo = new PecParametroModulo(DbContext).RetornaParametrosOrdemCompra(empresa, revenda)?.ReposicaoMarcaGrupo == 'S';

            // Only one of two fixed table names is concatenated, chosen by the boolean. The model
            // row is matched to the item through its ABC and XYZ classes within the same empresa
            // and revenda.
            string sqlModelo = @"SELECT PMR.PRAZO_ENTREGA PrazoEntrega,
                                        PMR.GIRO_IDEAL Giro
                                   FROM " + (reposicaoMarcaGrupo ? "PEC_MODELO_REPOSICAO_GRUPO" : "PEC_MODELO_REPOSICAO") + @" PMR
                                  INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PMR.EMPRESA
                                                                  AND PIR.REVENDA = PMR.REVENDA
                                                                  AND PIR.CLASS_ABC = PMR.CLASS_ABC
                                                                  AND PIR.CLASS_XYZ = PMR.CLASS_XYZ)";
            // In brand/group mode, the model row must also match the item's MARCA and GRUPO from
            // PEC_ITEM_ESTOQUE. An item whose brand/group pair has no model row therefore gets no
            // model.
            if (reposicaoMarcaGrupo)
            {
                sqlModelo += @"
                                  INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PIR.EMPRESA
                                                                  AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                                                                  AND PIE.MARCA = PMR.MARCA
                                                                  AND PIE.GRUPO = PMR.GRUPO)";
            }
            sqlModelo += @"
                                  WHERE PMR.EMPRESA = :Empresa
                                    AND PMR.REVENDA = :Revenda
                                    AND PIR.ITEM_ESTOQUE = :ItemEstoque";

            // The result is mapped into the same type only to pick up PrazoEntrega and Giro.
            var modelo = DbContext.Obter<PecItemRevendaInfoOrdemCompra>(sqlModelo, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque }, transaction);
            // Without a matching model, those two fields keep their default values, and the rest
            // of info is still returned.
            if (modelo != null)
            {
                info.PrazoEntrega = modelo.PrazoEntrega;
                info.Giro = modelo.Giro;
            }

            return info;
        }

        /// <summary>
        /// Análise da movimentação do item (pelo código público) na revenda: as quantidades
        /// atuais de balcão e boutique, as linhas dos documentos de transferência da boutique e as
        /// movimentações fiscais faturadas do item. Null quando o item não tem registro na revenda.
        /// </summary>
        public ResponseAnalizeMovimentacao BuscaMovItem(int empresa, int revenda, string itemEstoquePub, IDbTransaction transaction = null)
        {
            // The public-code lookup returns null when the item has no row in this revenda, and
            // the whole analysis is then skipped.
            DesItemEstoqueModel item = ObtemItemEstoqueRevenda(empresa, revenda, itemEstoquePub, transaction);
            if (item == null)
            {
                return null;
            }

            // One anonymous object serves all three queries; item.ItemEstoque binds to
            // :ItemEstoque by its member name.
            var parametros = new { Empresa = empresa, Revenda = revenda, item.ItemEstoque };

            // WhereChave is appended as the key filter for this item row, and the COALESCEs turn
            // null quantities into 0.
            const string sqlQuantidades = @"SELECT ITEM_ESTOQUE ItemEstoque,
                                                   COALESCE(QTD_CONTABIL, 0) QtdContabil,
                                                   COALESCE(QTD_BOUTIQUE, 0) QtdBoutique,
                                                   COALESCE(QTD_NEGOCIACAO_BOUTIQUE, 0) QtdNegoBoutique,
                                                   COALESCE(QTD_NEGOCIACAO, 0) QtdNegociacao
                                              FROM PEC_ITEM_REVENDA" + WhereChave;

            // If the row read returns nothing, a fresh model holding only the item code is used.
            // Its counts stay at their defaults, and the available quantities below can still be
            // set on it.
            var quantidades = DbContext.Obter<QuantidadesItensModel>(sqlQuantidades, parametros, transaction) ?? new QuantidadesItensModel { ItemEstoque = item.ItemEstoque };
            // The available quantities for the BALCAO and BOUTIQUE stocks come from MovimentaItem,
            // with no processing date.
            quantidades.QtdDispBalcao = MovimentaItem(empresa, revenda, item.ItemEstoque, "DISPONIVEL", "BALCAO", 0, null, transaction);
            quantidades.QtdDispBoutique = MovimentaItem(empresa, revenda, item.ItemEstoque, "DISPONIVEL", "BOUTIQUE", 0, null, transaction);

            const string sqlDocumentos = @"SELECT PBI.DOCUMENTO Documento,
                                                  PBI.SEQUENCIA Sequencia,
                                                  PBI.QUANTIDADE Quantidade,
                                                  PBC.ENTRADA_SAIDA Operacao,
                                                  PBC.DATA_EMISSAO DtaEmissao
                                             FROM PEC_BOUTIQUE_ITEM PBI
                                            INNER JOIN PEC_BOUTIQUE_CAPA PBC ON (PBC.EMPRESA = PBI.EMPRESA
                                                                             AND PBC.REVENDA = PBI.REVENDA
                                                                             AND PBC.DOCUMENTO = PBI.DOCUMENTO)
                                            WHERE PBI.EMPRESA = :Empresa
                                              AND PBI.REVENDA = :Revenda
                                              AND PBI.ITEM_ESTOQUE = :ItemEstoque
                                            ORDER BY PBC.DATA_EMISSAO, PBI.DOCUMENTO, PBI.SEQUENCIA";

            // Only invoices whose header STATUS is 'F' are listed. Item lines join their header on
            // the full note key (number, series, transaction type and counter). Results are
            // ordered by entry/exit date, then by transaction order.
            const string sqlMovimentos = @"SELECT FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida,
                                                  FMI.ORDEM_TRANSACAO OrdemTransacao,
                                                  FMI.QUANTIDADE Quantidade,
                                                  FMI.TIPO_TRANSACAO TipoTransacao,
                                                  FMI.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                                  FMI.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                                  FMI.CONTADOR Contador
                                             FROM FAT_MOVIMENTO_ITEM FMI
                                            INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FMI.EMPRESA = FMC.EMPRESA
                                                                              AND FMI.REVENDA = FMC.REVENDA
                                                                              AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                                              AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                                              AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                                              AND FMI.CONTADOR = FMC.CONTADOR)
                                            WHERE FMI.EMPRESA = :Empresa
                                              AND FMI.REVENDA = :Revenda
                                              AND FMI.ITEM_ESTOQUE = :ItemEstoque
                                              AND FMC.STATUS = 'F'
                                            ORDER BY FMC.DTA_ENTRADA_SAIDA, FMI.ORDEM_TRANSACAO";

            // The document list and the fiscal list are read while the response is built, after
            // the quantities.
            return new ResponseAnalizeMovimentacao
            {
                QtdsItens = quantidades,
                DocumentoItem = DbContext.ObterLista<ItemDocumentoModel>(sqlDocumentos, parametros, transaction),
                MovimentacoesFiscaisItem = DbContext.ObterLista<MovimentacaoFiscalItem>(sqlMovimentos, parametros, transaction)
            };
        }
    }
}
