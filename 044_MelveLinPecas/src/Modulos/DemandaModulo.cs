/*
 * Searches, reads and updates stock item data for a parts module. Item searches join
 * PEC_ITEM_ESTOQUE to PEC_ITEM_RELACAO and share the column list from GetListModel, so every item
 * query fills DemandaModel through the same aliases. Per-dealer stock rows are read from
 * PEC_ITEM_REVENDA, and an item's SITUACAO is changed only after summing its book quantity across
 * dealers. Monthly demand rows in PEC_DEMANDA_HISTORICA are read, inserted, updated and deleted,
 * and one method turns them into a fixed twelve-month window that fills gaps with zero demand.
 * Most methods build SQL text by interpolation and run it through the Conexao singleton, while
 * ObtemDemandaMes goes through DbContext and the write methods bind named parameters from the
 * model.
 */
#region Using
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
#endregion

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data-access module built on BaseModulo; DbContext, read in ObtemDemandaMes, is not declared
    /// in this class and is reached through the base class, while the other methods go through
    /// Conexao.GetInstance().
    /// </summary>
    public class DemandaModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with null, so ObtemDemandaMes depends on how
        /// BaseModulo handles a missing context; methods that use Conexao do not touch the context.
        /// </summary>
        public DemandaModulo() : this(null)
        { }

        /// <summary>
        /// Hands the context to BaseModulo, which exposes it as DbContext for ObtemDemandaMes.
        /// </summary>
        public DemandaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        { }

        /// <summary>
        /// Applies one filter only, chosen in priority order: CodigoFabricante, then DescricaoItem,
        /// then the exact Codigo. For example, a filter with CodigoFabricante "AB" and
        /// DescricaoItem "FILTRO" runs only the prefix search ITEM_ESTOQUE_PUB LIKE 'AB%' and
        /// ignores the description. Each branch also sorts by the column it filters on.
        /// </summary>
        public DemandaModel[] PostProcurar(DemandaFiltroModel filtro)
        {
            // Placeholder value; each of the three branches below overwrites it.
            var query = string.Empty;

            // Prefix search on the public item code. Single quotes are doubled so that a value
            // such as O'X is written as the literal 'O''X%'.
            if (filtro.CodigoFabricante != null)
            {
                // The join keeps an item only when PEC_ITEM_RELACAO has a row whose ITEM_PUBLICO
                // equals its ITEM_ESTOQUE in the same company. An item with several relation rows
                // appears once per row.
                query = $@"select {GetListModel()}           
                            from PEC_ITEM_ESTOQUE PIE, PEC_ITEM_RELACAO PIR where PIE.EMPRESA = PIR.EMPRESA and PIE.ITEM_ESTOQUE = PIR.ITEM_PUBLICO and PIE.EMPRESA = {filtro.Empresa}
                            and PIE.ITEM_ESTOQUE_PUB LIKE '{filtro.CodigoFabricante.Replace("'", "''")}%' Order By PIE.ITEM_ESTOQUE_PUB";
            }
            else if (filtro.DescricaoItem != null)
            {
                // Description prefix search, used only when no manufacturer code was given; it
                // escapes quotes the same way as the code branch.
                query = $@"select {GetListModel()}  from PEC_ITEM_ESTOQUE PIE, PEC_ITEM_RELACAO PIR where PIE.EMPRESA = PIR.EMPRESA and PIE.ITEM_ESTOQUE = PIR.ITEM_PUBLICO and PIE.EMPRESA = {filtro.Empresa}
                            and PIE.DES_ITEM_ESTOQUE LIKE '{filtro.DescricaoItem.Replace("'", "''")}%' Order By PIE.DES_ITEM_ESTOQUE";
            }
            else
            {
                // Fallback exact match on the internal item number, used when neither text filter
                // is set.
                query = $@"select {GetListModel()}  from PEC_ITEM_ESTOQUE PIE, PEC_ITEM_RELACAO PIR where PIE.EMPRESA = PIR.EMPRESA and PIE.ITEM_ESTOQUE = PIR.ITEM_PUBLICO and PIE.EMPRESA = {filtro.Empresa}
                            and PIE.ITEM_ESTOQUE = {filtro.Codigo} Order By PIE.ITEM_ESTOQUE";
            }

            // Converts the list returned by ObterLista into an array; the false flag is passed
            // straight through to ObterLista.
            return Conexao.GetInstance().ObterLista<DemandaModel>(query, false).ToArray();
        }

        /// <summary>
        /// Centraliza query do modelo para ser reutilizada.
        /// </summary>
        public string GetListModel()
        {
            // Each alias matches the name of the DemandaModel property it fills, so renaming an
            // alias stops that property from being filled. The list refers to PIE and PIR, so any
            // caller's FROM clause must use those two table aliases, as PostProcurar and
            // GetListaAtualizada do.
            return @"PIE.EMPRESA AS Empresa,
                                PIE.ITEM_ESTOQUE AS ItemEstoque,
                                PIE.MARCA AS Marca,
                                PIE.Grupo AS Grupo,
                                PIE.GRUPO_DESCONTO AS GrupoDesconto,
                                PIE.ITEM_ESTOQUE_PUB AS ItemEstoquePub,
                                PIE.CODIGO_INVERTIDO AS CodigoInvertido,
                                PIE.DES_ITEM_ESTOQUE AS DesItemEstoque,
                                PIE.ALIQUOTA_IPI AS AliquotaIpi,
                                PIE.QTD_EMBALAGEM AS QtdEmbalagem,
                                PIE.PESO_ITEM AS PesoItem,
                                PIE.CODIGO_TRIBUTACAO_E AS CodigoTributacaoE,
                                PIE.CODIGO_TRIBUTACAO_S AS CodigoTributacaoS,
                                PIE.UNIDADE_MEDIDA AS UnidadeMedida,
                                PIE.CATEGORIA AS Categoria,
                                PIE.EXCECAO AS Excecao,
                                PIE.USUARIO_EXCECAO AS UsuarioExcecao,
                                PIE.UTILIZACAO_ITEM AS UtilizacaoItem,
                                PIE.DTA_PRECO_ATUAL AS DtaPrecoAtual,
                                PIE.CODIGO_ITEM_FILIAL AS CodigoItemFilial,
                                PIE.INDICE_DE_PRECO AS IndiceDePreco,
                                PIE.POSICAO_FISCAL AS PosicaoFiscal,
                                PIE.PESO_EMBALAGEM AS PesoEmbalagem,
                                PIE.BASE_PIS AS BasePis,
                                PIE.BASE_COFINS AS BaseCofins,
                                PIE.SIST_CODIFICACAO_MB AS SistCodificacaoMb,
                                PIE.SAZONAL AS Sazonal,
                                PIE.IPI_VENDA AS IpiVenda,
                                PIE.SITUACAO AS Situacao, 
                                PIE.CANCELADO_FABRICA AS CanceladoFabrica,
                                PIE.STATUS_GMB AS StatusGmb,
                                PIE.AUTOGIRO_GMB AS AutogiroGmb,
                                PIE.DEMANDA_DIARIA_GMB AS DemandaDiariaGmb,
                                PIE.ITEM_EDICAO AS ItemEdicao,
                                PIE.ITEM_ESTOQUE_ANTERIOR AS ItemEstoqueAnterior,
                                PIE.ITEM_ESTOQUE_SUBSTITUTO AS ItemEstoqueSubstituto,
                                PIE.ACRESCIMO_DESCONTO AS AcrescimoDesconto,                                
                                PIE.ITEM_DE_FABRICA AS ItemDeFabrica,
                                PIE.FORNECEDOR AS Fornecedor,
                                PIE.CODIGO_REFERENCIA_FABRICA AS CodigoReferenciaFabrica,
                                PIE.LOTE_ECONOMICO AS LoteEconomico,
                                PIE.PECA_DSH AS PecaDsh,
                                PIE.COD_REFERENCIA_RENNOTIA AS CodReferenciaRennotia,                                
                                PIE.CANCEL_DISTRIB AS CancelDistrib,
                                PIE.STATUS_IXVIVAN AS StatusIxvivan,
                                PIE.PCT_PIS_IMPORTA AS PctPisImporta,
                                PIE.PCT_COFINS_IMPORTA AS PctCofinsImporta,
                                PIE.COD_PRODUTO_ANP AS CodProdutoAnp,
                                PIE.COD_CARACTERISTICA_ANP AS CodCaracteristicaAnp,
                                PIE.COD_AFERICAO_ANP AS CodAfericaoAnp,
                                PIE.COD_UNID_MED_CARACT_ANP AS CodUnidMedCaractAnp,                                
                                PIE.MASSA_ESPECIFICA AS MassaEspecifica,
                                PIE.ARREDONDA_TRUNCA AS ArredondaTrunca,
                                PIE.MANUFATURA_PROPRIA_TERCEIROS AS ManufaturaPropriaTerceiros,
                                PIE.DEPOSITO_PREF_ATEND_FORD AS DepositoPrefAtendFord,
                                PIE.CLASSE_FABRICA AS ClasseFabrica,
                                PIE.COD_EAN_GTIN AS CodEanGtin,
                                PIE.COD_EAN_TRIB_GTIN AS CodEanTribGtin,
                                PIE.PECA_SPRINTER AS PecaSprinter,
                                PIE.ORIGEM_PECA AS OrigemPeca,
                                PIE.IMPOSTO_IMPORTACAO AS ImpostoImportacao,
                                PIE.ALIQ_MAJORACAO_COFINS AS AliqMajoracaoCofins,
                                PIE.TIPO_INDUSTRIALIZACAO AS TipoIndustrializacao,
                                PIE.ICMS_FIASA AS IcmsFiasa,
                                PIE.ICMS_CONCESS AS IcmsConcess,
                                PIE.PIS_COFINS_FIASA AS PisCofinsFiasa,
                                PIE.PIS_COFINS_CONCESS AS PisCofinsConcess,
                                PIE.SUBSTITUIDO_VNR_RALRETOR AS SubstituidoVnrRalretor,
                                PIE.DES_ITEM_ESTOQUE_ANP AS DesItemEstoqueAnp,
                                PIE.CODIGO_SPEEDER AS CodigoSpeeder,
                                PIE.SUBSTITUIDO_CITROEN_TORDAVIK AS SubstituidoCitroenTordavik,
                                PIE.CODIGO_EXTARIFARIO AS CodigoExtarifario,
                                PIE.CEST AS Cest,
                                PIE.UNIDADE_MEDIDA_CONVERSAO AS UnidadeMedidaConversao,
                                PIE.PRE_SEL_INVENTARIO AS PreSelInventario,
                                PIE.COD_MKT AS CodMkt,
                                PIE.ENVIADO_DATALAKE AS EnviadoDatalake,
                                PIE.QTDE_REPOS_AUTOPART_VW AS QtdeReposAutopartVw,
                                PIE.BASE_DA_TROCA AS BaseDaTroca,
                                PIE.CALCULA_PIS_COFINS_ST_MONOFASE AS calculaPisCofinsStMonofase,
                                PIE.COD_SEGMENTO_NCM AS CodSegmentoNcm,
                                PIE.ITEM_RAIZ_AGRUPADO AS ItemRaizAgrupado,
                                PIE.DTA_PRECO_ANTER AS DtaPrecoAnter,
                                PIE.PRECO_PUBLICO_ANTER AS PrecoPublicoAnter,
                                PIE.PRECO_PUBLICO_ATUAL AS PrecoPublicoAtual,
                                PIE.PRECO_GARANTIA AS PrecoGarantia,
                                PIE.PRECO_CUSTO AS PrecoCusto,
                                PIE.DTA_EXCECAO AS Dta_Excecao,
                                PIE.PRECO_ALTERNATIVO AS PrecoAlternativo,
                                PIE.PRECO_A_VISTA AS PrecoAVista,
                                PIE.DTA_DO_CADASTRO AS DtaCadastro,
                                PIE.PRECO_BASE_GARANTIA AS PrecoBaseGarantia,
                                PIE.PRECO_GARANTIA_BALCAO AS PrecoGarantiaBalcao,
                                PIE.DTA_CANCEL_DISTRIB AS DtaCancelDistrib,
                                PIE.PRECO_EMERGENCIAL_IXVIVAN  AS PrecoEmergencialIxvivan,
                                PIE.VAL_CARACTERISTICA_ANP AS ValCaracteristicaAnp,
                                PIE.PRECO_MARKUP AS PrecoMarkup,
                                PIE.DATA_PRECO_MARKUP AS DataPrecoMarkup, 
                                PIE.DTA_ENVIADO_DATALAKE AS DtaEnviadoDataLake,
                                PIR.ITEM_PUBLICO AS ItemPublico";
            }

        /// <summary>
        /// Reads the stock row for one company, dealer and item from PEC_ITEM_REVENDA. The list
        /// comes back empty when no such row exists.
        /// </summary>
        public List<DemandaHist> GetDemanda(int empresa, int revenda, int itemEstoque)
        {
            // Each column is aliased to the DemandaHist property it fills; TAXA_ESGOTAMENTO, for
            // example, lands in QtdReserva.
            var query = $@"select EMPRESA as Empresa,
                    REVENDA as Revenda,
                    ITEM_ESTOQUE as ItemEstoque,
                    CLASS_ABC as ClassAbc, 
                    CLASS_XYZ as ClassXyz, 
                    LOCACAO_ZONA as LocacaoZona, 
                    LOCACAO_RUA as LocacaoRua, 
                    LOCACAO_ESTANTE as LocacaoEstante, 
                    LOCACAO_PRATELEIRA as LocacaoPrateleira, 
                    LOCACAO_NUMERO as LocacaoNumero, 
                    QTD_ULT_ENTRADA as QtdUltEntrada, 
                    QTD_ULT_COMPRA as QtdUltCompra, 
                    DEMANDA_MES as DemandaMes, 
                    DEMANDA_MEDIA as DemandaMedia, 
                    DEMANDA_AJUSTADA as DemandaAjustada, 
                    DEMANDA_BALCAO as DemandaBalcao, 
                    DEMANDA_OFICINA as DemandaOficina,
                    DEMANDA_TELEMARK as DemandaTelemark, 
                    OCORRENCIA_VENDAS as OcorrenciaVendas, 
                    QTD_CONTABIL as QtdContabil, 
                    QTD_PEDIDA as QtdPedida, 
                    QTD_RES_OFICINA as QtdResOficina, 
                    QTD_NEGOCIACAO as QtdNegociacao, 
                    QTD_ALOCADA as QtdAlocada, 
                    QTD_ORCADA as QtdOrcada, 
                    QTD_LITIGIO as QtdLitigio, 
                    QTD_TRANSITO as QtdTransito, 
                    QTD_TERCEIROS as QtdTerceiros,
                    QTD_CONFERENCIA as QtdConferencia, 
                    QTD_COMPROMETIDA as QtdComprometida, 
                    QTD_FABRICACAO as QtdFabricacao,  
                    TIPO_PRIM_ENTRADA as TipoPrimEntrada, 
                    TIPO_FABRICACAO as TipoFabricacao, 
                    ORDEM_TRANSACAO as OrdemTransacao,
                    TAXA_ESGOTAMENTO as QtdReserva,
                    PONTO_REPOSICAO as PontoReposicao,
                    ESTOQUE_MEDIO as EstoqueMedio, 
                    ESTOQUE_MAXIMO as EstoqueMaximo,
                    LOCACAO_ZONA_A as LocacaoZonaA, 
                    LOCACAO_RUA_A as LocacaoRuaA, 
                    LOCACAO_ESTANTE_A as LocacaoEstanteA, 
                    LOCACAO_PRATELEIRA_A as LocacaoPrateleiraA, 
                    LOCACAO_NUMERO_A as LocacaoNumeroA,
                    PCT_MARGEM_LUCRO as PctMargemLucro,
                    COD_ITEM_TRANSFERENCIA as CodItemTransferencia,
                    CODIGO_FCI as CodigoFci, 
                    PRC_IMPORTACAO_CI as PrcImportacaoCi, 
                    QTD_PERTENCE_TERCEIROS as QtdPertenceTerceiros, 
                    QTD_BOUTIQUE as QtdBoutique,
                    QTD_NEGOCIACAO_BOUTIQUE as QtdNegociacaoBoutique, 
                    QTD_ENTREGA_FUTURA as QtdEntregaFutura, 
                    QTD_VENDA_FUTURA as QtdVendaFutura, 
                    QTD_ORDEM as QtdOrdem, 
                    ENVIADO_DATALAKE as EnviadoDatalake, 
                    QTDE_REPOS_ATUAL_AUTOPART_VW as QtdeReposAtualAutopartVw from PEC_ITEM_REVENDA where EMPRESA = {empresa} and REVENDA = {revenda} and ITEM_ESTOQUE = {itemEstoque}";
            // Returns the list from ObterLista as is, with no conversion to an array.
            return Conexao.GetInstance().ObterLista<DemandaHist>(query, false);
        }

        /// <summary>
        /// Sets SITUACAO on an item and returns an empty string on success, or a message when the
        /// change is refused. The decision rests on IsEqual() applied to the summed QTD_CONTABIL.
        /// When IsEqual() is false, situacao 'E' is refused and any other code is written. When it
        /// is true, 'E' also sets ARREDONDA_TRUNCA and MANUFATURA_PROPRIA_TERCEIROS to 'T'.
        /// </summary>
        public string PutDemanda(int empresa, int itemEstoque, char situacao, string itemEstoquePub)
        {
            // The sum has no REVENDA filter, so it covers the item's book quantity across every
            // dealer of the company.
            var query = $@"select sum(QTD_CONTABIL) QTD_CONTABIL from PEC_ITEM_REVENDA where EMPRESA = {empresa} and ITEM_ESTOQUE = {itemEstoque}";

            // IsEqual comes from MelveLin.Utils.Extensions; this branch covers the case where it
            // returns false for the summed quantity.
            if (!Conexao.GetInstance().GetScalar<double>(query).IsEqual())
            {
                // Returns before any update runs, so the item keeps its current SITUACAO; the
                // message shows itemEstoquePub, the public code, rather than the internal number.
                if (situacao == 'E')
                {
                    // This text goes back to the caller in place of the empty success string.
                    return string.Format("Quantidade em Estoque do Item [{0}] não permite Cancelamento/Exclusão.", itemEstoquePub);
                }

                // The status character is written inside quotes because SITUACAO is compared as
                // text elsewhere in this class.
                query = $@"update PEC_ITEM_ESTOQUE set SITUACAO = '{situacao}'
                             where EMPRESA = {empresa} and ITEM_ESTOQUE = {itemEstoque}";

                // The update goes through ManipulasiData, while the parameterized writes further
                // down use Execute.
                Conexao.GetInstance().ManipulasiData(query);
                // An empty string tells the caller the update went through.
                return string.Empty;
            }
            else
            {
                // Branch for the case where IsEqual() is true for the summed quantity.
                if (situacao == 'E')
                {
                    // For 'E' this branch writes two more columns in the same statement, so all
                    // three values change together.
                    query = $@"update PEC_ITEM_ESTOQUE set SITUACAO = '{situacao}', ARREDONDA_TRUNCA  = 'T', MANUFATURA_PROPRIA_TERCEIROS = 'T'
                             where EMPRESA = {empresa} and ITEM_ESTOQUE = {itemEstoque}";

                    Conexao.GetInstance().ManipulasiData(query);
                    return string.Empty;
                }
                else
                {
                    // Same update as the one in the first branch, so a code other than 'E' is
                    // written the same way whatever the sum is.
                    query = $@"update PEC_ITEM_ESTOQUE set SITUACAO = '{situacao}'
                             where EMPRESA = {empresa} and ITEM_ESTOQUE = {itemEstoque}";

                    Conexao.GetInstance().ManipulasiData(query);
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Unlike PostProcurar, this method combines its filters with AND, so a row must match the
        /// public-code prefix and the exact item number. A null ItemEstoquePub gives null from ?.,
        /// which interpolates as nothing, so the clause becomes LIKE '%' and matches any non-null
        /// ITEM_ESTOQUE_PUB.
        /// </summary>
        public List<DemandaModel> GetListaAtualizada(int Empresa, int ItemEstoque, string DesItemEstoque, string ItemEstoquePub)
        {
            var query = $@"select {GetListModel()}           
            from PEC_ITEM_ESTOQUE PIE, PEC_ITEM_RELACAO PIR where PIE.EMPRESA = PIR.EMPRESA and PIE.ITEM_ESTOQUE = PIR.ITEM_PUBLICO and PIE.EMPRESA = {Empresa}
            and PIE.ITEM_ESTOQUE_PUB LIKE '{ItemEstoquePub?.Replace("'", "''")}%' and PIE.ITEM_ESTOQUE = {ItemEstoque} ";

            // A null DesItemEstoque is not equal to string.Empty, so the clause is still appended.
            // Concatenating the null result adds nothing, giving LIKE '%'. Only an exact
            // string.Empty skips the clause.
            if (DesItemEstoque != string.Empty)
            {
                query += " and PIE.DES_ITEM_ESTOQUE LIKE '" + DesItemEstoque?.Replace("'", "''") + "%' ";
            }


            // Appended after the optional description clause because ORDER BY must follow the
            // whole WHERE.
            query += " order By PIE.ITEM_ESTOQUE_PUB";

            // Passes true where the other lookups pass false; the flag is interpreted by
            // ObterLista.
            return Conexao.GetInstance().ObterLista<DemandaModel>(query, true);
        }

        /// <summary>
        /// Reads one month of demand for one item and dealer through DbContext with bind
        /// parameters. DemandaTotal adds the counter, workshop and telemarketing demand columns in
        /// SQL. Under standard SQL, a NULL in any of the three makes the total NULL.
        /// </summary>
        public PecDemandaHistoricoMensalModel ObtemDemandaMes(int empresa, int revenda, int itemEstoque, int ano, int mes)
        {
            var queryMesAnterior = @" SELECT REVENDA AS Revenda,
                                    ANO  AS Ano,
                                    MES AS Mes,
                                    (DEMANDABALCAO + DEMANDAOFICINA + DEMANDATELEMARK) AS DemandaTotal
                             FROM PEC_DEMANDA_HISTORICA 
                             WHERE EMPRESA = :empresa 
                               AND REVENDA = :revenda 
                               AND ANO = :ano
                               AND MES = :mes
                               AND ITEM_ESTOQUE = :itemEstoque
                             Order By ANO Desc, MES Desc, REVENDA Asc";

            // The anonymous object's property names must match the :empresa, :revenda,
            // :itemEstoque, :ano and :mes placeholders; renaming a method parameter would break
            // the binding.
            return DbContext.Obter<PecDemandaHistoricoMensalModel>(queryMesAnterior, new {empresa, revenda, itemEstoque, ano, mes});
        }

        /// <summary>
        /// Builds exactly twelve rows, ending in the month before dataProcessamento, or before the
        /// current month when it has no value, and returns them oldest first. For a processing
        /// month of March of year Y, the loop collects Fev/Y back to Mar/(Y-1); after the reverse
        /// the list runs Mar/(Y-1) to Fev/Y.
        /// </summary>
        public List<PecDemandaHistoricoMensalModel> ObtemDemandaUltimosDozeMeses(int empresa, int revenda, int itemEstoque, DateTime? dataProcessamento)
        {
            // Labels are indexed by month minus one, so month 1 maps to "Jan" and month 12 to
            // "Dez".
            var meses = new[] { "Jan", "Fev", "Mar", "Abr", "Mai", "Jun", "Jul", "Ago", "Set", "Out", "Nov", "Dez" };

            // DemandaTotal is summed in SQL, so the C# side never adds the three demand columns
            // itself.
            var query = $@"select REVENDA AS Revenda,
                                   ANO  AS Ano,
                                   MES AS Mes,
                                   (DEMANDABALCAO + DEMANDAOFICINA + DEMANDATELEMARK) AS DemandaTotal
                          from PEC_DEMANDA_HISTORICA where EMPRESA = {empresa} AND REVENDA = {revenda} AND ITEM_ESTOQUE = {itemEstoque} 
                          Order By ANO Desc, MES Desc, REVENDA Asc";

            // Loads every history row of the item for this dealer with no date limit; the twelve
            // months are then picked in memory.
            var dados = Conexao.GetInstance().ObterLista<PecDemandaHistoricoMensalModel>(query);

            // AddMonths(-1) rolls January back to December of the previous year, so the year has
            // to be taken from the shifted date as well.
            var anoInicial = DateTime.Now.AddMonths(-1).Year;
            var mesInicial = DateTime.Now.AddMonths(-1).Month;

            // A supplied processing date replaces the current date as the anchor of the window.
            if (dataProcessamento.HasValue)
            {
                anoInicial = dataProcessamento.Value.AddMonths(-1).Year;
                mesInicial = dataProcessamento.Value.AddMonths(-1).Month;
            }

            var result = new List<PecDemandaHistoricoMensalModel>();

            for (var i = 0; i < 12; i++)
            {
                // Builds the display label, such as "Fev/" followed by the year, before the month
                // counters are stepped back.
                var mesDescr = meses[mesInicial-1] + "/" + anoInicial;

                // Find returns null when no history row exists for this year and month.
                var linha = dados.Find(item => item.Ano == anoInicial && item.Mes == mesInicial);
                if (linha == null)
                {
                    // A filler row with zero demand keeps the window at twelve entries, so callers
                    // can rely on a fixed count.
                    var result1 = new PecDemandaHistoricoMensalModel();
                    result1.Ano = anoInicial;
                    result1.DemandaTotal = 0;
                    result1.Mes = mesInicial;
                    result1.MesAno = mesDescr;
                    result1.Revenda = revenda;
                    result.Add(result1);
                }
                else
                {
                    // The row loaded from the database is labelled and added itself, not a copy,
                    // so the same object carries MesAno.
                    linha.MesAno = mesDescr;
                    result.Add(linha);
                }

                // Steps back one month; at zero it wraps to December and decrements the year, so
                // January Y is followed by December Y-1.
                mesInicial--;
                if (mesInicial == 0)
                {
                    mesInicial = 12;
                    anoInicial--;
                }
            }

            // Months were collected newest first; reversing puts them in chronological order.
            result.Reverse();

            return result;
        }

        /// <summary>
        /// Reads the full demand history of an item. A null revenda drops the dealer filter and
        /// returns every dealer's rows, sorted newest month first and by dealer within each month.
        /// </summary>
        public List<PecDemandaHistoricaInfoGerencialModel> GetDemandaHistoricaInfoGerencial(int empresa, int? revenda, int itemEstoque)
        {
            
            // The dealer clause is built as text and placed between the company and item
            // conditions, so it must keep its leading AND.
            var strRevenda = revenda != null ? @" AND REVENDA = " + revenda + @" " : "";
            var query = $@"select EMPRESA AS Empresa,
                                   REVENDA AS Revenda,
                                   ITEM_ESTOQUE AS ItemEstoque,
                                   ANO  AS Ano,
                                   MES AS Mes,
                                   DEMANDABALCAO AS DemandaBalcao,
                                   DEMANDAOFICINA AS DemandaOficina,
                                   DEMANDATELEMARK AS DemandaTelemark,
                                   OCORRENCIAVENDAS AS OcorrenciaVendas,
                                   (DEMANDABALCAO + DEMANDAOFICINA + DEMANDATELEMARK) AS DemandaTotal,
                                   CLASS_ABC AS ClassAbc,
                                   CLASS_XYZ AS ClassXyz,
                                   TAXA_ESGOTAMENTO TaxaEsgotamento
                          from PEC_DEMANDA_HISTORICA where EMPRESA = {empresa} {strRevenda} and ITEM_ESTOQUE = {itemEstoque} 
                          Order By ANO Desc, MES Desc, REVENDA Asc";
            
            // The list from ObterLista is returned without further processing.
            var lstPecDemandaHistorica = Conexao.GetInstance().ObterLista<PecDemandaHistoricaInfoGerencialModel>(query);

            return lstPecDemandaHistorica;
        }

        /// <summary>
        /// Same history read as the method above, but it needs a dealer and does not compute
        /// DemandaTotal.
        /// </summary>
        public List<PecDemandaHistoricaModel> GetDemandaHistorica(int empresa, int revenda, int itemEstoque)
        {
            var query = $@"select EMPRESA AS Empresa,
                                   REVENDA AS Revenda,
                                   ITEM_ESTOQUE AS ItemEstoque,
                                   ANO  AS Ano,
                                   MES AS Mes,
                                   DEMANDABALCAO AS DemandaBalcao,
                                   DEMANDAOFICINA AS DemandaOficina,
                                   DEMANDATELEMARK AS DemandaTelemark,
                                   OCORRENCIAVENDAS AS OcorrenciaVendas,
                                   CLASS_ABC AS ClassAbc,
                                   CLASS_XYZ AS ClassXyz,
                                   TAXA_ESGOTAMENTO TaxaEsgotamento
                          from PEC_DEMANDA_HISTORICA where EMPRESA = {empresa} and REVENDA = {revenda} and ITEM_ESTOQUE = {itemEstoque} Order By ANO Desc, MES Desc";
            // Passes false to ObterLista, as PostProcurar and GetDemanda do.
            return Conexao.GetInstance().ObterLista<PecDemandaHistoricaModel>(query, false);
        }

        /// <summary>
        /// Inserts one history row; each :Name placeholder is bound from the model property of the
        /// same name. TAXA_ESGOTAMENTO is read by the history queries but not written here.
        /// </summary>
        public void PostDemandaHistorica(PecDemandaHistoricaModel demandaHistorica)
        {
            var insert = @"insert into PEC_DEMANDA_HISTORICA (EMPRESA, REVENDA, ITEM_ESTOQUE, ANO, MES, DEMANDABALCAO, DEMANDAOFICINA, DEMANDATELEMARK, OCORRENCIAVENDAS, CLASS_ABC, CLASS_XYZ) values
                                                             (:Empresa, :Revenda, :ItemEstoque, :Ano, :Mes, :DemandaBalcao, :DemandaOficina, :DemandaTelemark, :OcorrenciaVendas, :ClassAbc, :ClassXyz)";

            Conexao.GetInstance().Execute(insert, demandaHistorica);
        }

        /// <summary>
        /// Checks PEC_ITEM_REVENDA, not the history table, for a stock row with the model's
        /// company, dealer and item. It returns true whenever Obter yields a non-null result.
        /// </summary>
        public bool VerificaPostDemandaHistorica(PecDemandaHistoricaModel demandaHistorica)
        {
            var query = $@"select ITEM_ESTOQUE as ItemEstoque from PEC_ITEM_REVENDA where EMPRESA = {demandaHistorica.Empresa} and REVENDA = {demandaHistorica.Revenda} and ITEM_ESTOQUE = {demandaHistorica.ItemEstoque}";

            var peca = Conexao.GetInstance().Obter<PecDemandaItem>(query);
            if (peca != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// anoAntigo and mesAntigo locate the existing row, because ANO and MES are among the
        /// columns being rewritten. For example, moving a row from month 3 to month 4 takes
        /// mesAntigo 3 and a model whose Mes is 4. The old key is interpolated into the text while
        /// the new values are bound from the model.
        /// </summary>
        public void PutDemandaHistorica(PecDemandaHistoricaModel demandaHistorica, int anoAntigo, int mesAntigo)
        {
            var update = $@"update PEC_DEMANDA_HISTORICA set                                                         
                                                            ANO = :Ano,
                                                            MES = :Mes,
                                                            DEMANDABALCAO = :DemandaBalcao,
                                                            DEMANDAOFICINA = :DemandaOficina,
                                                            DEMANDATELEMARK = :DemandaTelemark,
                                                            OCORRENCIAVENDAS = :OcorrenciaVendas,
                                                            CLASS_ABC = :ClassAbc,
                                                            CLASS_XYZ = :ClassXyz where  EMPRESA = :Empresa and REVENDA = :Revenda and ITEM_ESTOQUE = :ItemEstoque and ANO = {anoAntigo} and MES = {mesAntigo}";


            // Execute binds the model's properties to the :Name placeholders; the old year and
            // month are already part of the SQL text.
            Conexao.GetInstance().Execute(update, demandaHistorica);
        }

        /// <summary>
        /// Deletes the history row matching the model's five key values: company, dealer, item,
        /// year and month.
        /// </summary>
        public void DeleteDemandaHistorica(PecDemandaHistoricaModel demandaHistorica)
        {
            var delete = @"delete from PEC_DEMANDA_HISTORICA where EMPRESA = :Empresa and REVENDA = :Revenda and ITEM_ESTOQUE = :ItemEstoque and ANO = :Ano and MES = :Mes";

            Conexao.GetInstance().Execute(delete, demandaHistorica);
        }

    }
}
