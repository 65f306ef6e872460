/*
 * Queries and updates stock items, using SQL run through the shared DbContext, for tax lookups,
 * searches, e-commerce timestamps and repricing. Searches build their SQL text step by step:
 * optional filters are appended only when their input is present, and the price column comes from
 * FormataColunaPreco or a column name picked at run time. Several methods write back into the
 * request object they receive, trimming, wrapping or cutting its text, before binding that same
 * object as the query parameters. The repricing entry point runs its steps in one transaction that
 * it opens, commits or rolls back itself, while most other writes accept an optional transaction
 * from the caller.
 */
using MelveLin.DTO.Enums;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.DTO.Results.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using Fabrica = MelveLin.Fabrica;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : Infra.Modulos.BaseModulo, IPecItemEstoqueModulo
    {
        /// <summary>
        /// Módulo da classificação fiscal, no contexto deste módulo.
        /// </summary>
        private PecClassFiscalModulo pecClassFiscalModulo => new PecClassFiscalModulo { DbContext = DbContext };

        #region AtualizaImpostoNCM
        /// <summary>
        /// Both NCM and SegmentoNCM must be positive, or a 412 error is thrown. When no fiscal
        /// classification matches that pair, the response comes back as constructed, with none of
        /// the classification's fields copied in. When one matches, InicializaImpostoNcmResponse
        /// fills the response first, and then CEST and the entry and exit tax codes are copied from
        /// the classification.
        /// </summary>
        public AtualizaImpostoNcmResponseModel AtualizaImpostoNCM(AtualizaImpostoNcmRequestModel filtro)
        {
            AtualizaImpostoNcmResponseModel retorno = new AtualizaImpostoNcmResponseModel();

            if (filtro.NCM > 0 && filtro.SegmentoNCM > 0)
            {
                // The lookup key is the pair of NCM classification and NCM segment, both taken
                // unchanged from the request.
                PecClassFiscalModel _pecClassFiscalModel = pecClassFiscalModulo.ObterRegistroPecClassFiscal(new PecClassFiscalBaseModel
                {
                    Classificacao = filtro.NCM,
                    CodSegmentoNcm = filtro.SegmentoNCM
                });

                if (_pecClassFiscalModel != null)
                {
                    // The initializer runs before the CEST and tax-code assignments, so those
                    // three values override anything it set for them.
                    InicializaImpostoNcmResponse(retorno, filtro, _pecClassFiscalModel);

                    retorno.Cest = _pecClassFiscalModel.Cest;

                    if (_pecClassFiscalModel.CodigoTributacaoSaida.ToString() != "")
                    {
                        retorno.CodigoTributacaoS = ((int)_pecClassFiscalModel.CodigoTributacaoSaida);
                    }

                    if (_pecClassFiscalModel.CodigoTributacaoEntrada.ToString() != "")
                    {
                        retorno.CodigoTributacaoE = ((int)_pecClassFiscalModel.CodigoTributacaoEntrada);
                    }
                }
            }
            else
            {
                throw new BeltaroException("NCM(519) ou Segmento NCM não preenchidos.", null, 412);
            }

            return retorno;
        }
        #endregion
        #region VerificarMarcaUsoDrabetixRim
        /// <summary>
        /// Returns true only when the dealership's brand is exactly "NISS" and the Drabetix parameter
        /// is exactly "S". Any other brand, or any other parameter value, gives false.
        /// </summary>
        public bool UtilizaRimDrabetix(VerificarMarcaUsoDrabetixRimRequestModel filtro, IDbTransaction transaction = null)
        {
            bool retorno = false;
            var marca = moduloGerRevenda.ObterMarca(filtro.Empresa, filtro.Revenda, transaction);
            var moduloParametro = new NisParametroModulo();

            if (marca == "NISS")
            {
                // The Drabetix parameter is read only for the "NISS" brand, and without the
                // caller's transaction, unlike the brand lookup.
                var parametroUtilizaRim = moduloParametro.UtilizaRimDrabetix(filtro.Empresa, filtro.Revenda);
                if (parametroUtilizaRim == "S")
                {
                    retorno = true;
                }
            }
            return retorno;
        }
        #endregion

        #region CadastraItemEstoqueImportadorEcommerce
        /// <summary>
        /// Both arguments are rejected with a 412 error when zero. The INSERT lists no columns, so
        /// it depends on the table's column order, and it stores the item code in both the second
        /// and the third position, relating the item to itself.
        /// </summary>
        private void IncluirItemRelacao(int Empresa, int ItemEstoque, IDbTransaction transaction = null)
        {
            if (Empresa == 0)
                throw new BeltaroException(EMPRESA_NAO_INFORMADA, null, 412);

            if (ItemEstoque == 0)
                throw new BeltaroException("Nenhum código interno foi informado!", null, 412);

            string comandSql = @"INSERT INTO PEC_ITEM_RELACAO
                                    VALUES (:Empresa,
                                            :ItemEstoque,
                                            :ItemEstoque)";

            // A row count of zero or less is treated as failure and raised as a 412 error naming
            // the item.
            if (DbContext.ExecuteCommand(comandSql, new { Empresa, ItemEstoque }, transaction) <= 0)
                throw new BeltaroException(String.Format("Não foi possível incluir a relação do item {0}", ItemEstoque), null, 412);
        }
        #endregion

        #region SelCodigoATVW
        /// <summary>
        /// Builds a selection list from every row of the technical-assistance view, with the code
        /// and its description as the two columns. The caller's Selecionados are passed through to
        /// CriaSelRegistro, together with ChaveTipoString set to false.
        /// </summary>
        public SelRegistro SelCodigoATVW(BuscaSelRegistro selCodigoATVW)
        {
            string query = @"SELECT
	                                ASSIST_TECNICA AssistTecnica,
	                                DES_ASSIST_TECNICA desAssistTecnica
                                FROM
	                                VWB_MONTADORA_ASSIST_TECNICA";

            return pecItemEstoqueFuncoes.CriaSelRegistro(new SelRegistroParam { ChaveTipoString = false, CommandText = query, Selecionados = selCodigoATVW.Selecionados } , true);
        }
        #endregion

        #region AtualizaDadosEcommerce
        /// <summary>
        /// Stamps the item's e-commerce related dates in two tables: the stock and last-change
        /// dates on the item's row for the given dealership, then the e-commerce and
        /// e-commerce-price dates on the company-wide item row. The dates are written as SQL
        /// literals formatted by CNPUtils.DataHoraPSql for the current database, not as bound
        /// parameters. Each literal reads the clock separately.
        /// </summary>
        public void AtualizaDadosEcommerce(int Empresa, int Revenda, int ItemEstoque, IDbTransaction transaction = null)
        {
            string cmdSql = $@"UPDATE PEC_ITEM_REVENDA
	                                SET DTA_ESTOQUE_ALTERADO = {CNPUtils.DataHoraPSql(DateTime.Now, BancoDeDados)}
	                                ,DTA_ULT_ALTERACAO = {CNPUtils.DataHoraPSql(DateTime.Now, BancoDeDados)}
                                WHERE EMPRESA = :Empresa
	                                AND REVENDA = :Revenda AND ITEM_ESTOQUE = :ItemEstoque";

            // The dealership row is updated first, and the same optional transaction is used for
            // both statements, so a caller's transaction covers both.
            DbContext.ExecuteCommand(cmdSql, new { Empresa, Revenda, ItemEstoque }, transaction);

            cmdSql = $@"UPDATE PEC_ITEM_ESTOQUE
                                    SET DTA_ALTER_ECOMMERCE = {CNPUtils.DataHoraPSql(DateTime.Now, BancoDeDados)}
	                                    ,DTA_ALTER_PRECO_ECOMMERCE = {CNPUtils.DataHoraPSql(DateTime.Now, BancoDeDados)}
                                    WHERE EMPRESA = :Empresa
                                    AND ITEM_ESTOQUE = :ItemEstoque";

            DbContext.ExecuteCommand(cmdSql, new { Empresa, ItemEstoque }, transaction);
        }
        #endregion

        #region AtualizaECommerceData
        /// <summary>
        /// Only the e-commerce price date is touched here, and it is passed as a bound parameter
        /// rather than formatted into the SQL.
        /// </summary>
        public void AtualizaECommerceData(int empresa, int itemEstoque, IDbTransaction transaction = null)
        {
            var novaData = DateTime.Now;
            var comandSql = @"UPDATE PEC_ITEM_ESTOQUE 
                            SET DTA_ALTER_PRECO_ECOMMERCE = :dtaAlterPreco
                            WHERE EMPRESA = :empresa 
                            AND ITEM_ESTOQUE = :itemEstoque";

            DbContext.Execute(comandSql, new { dtaAlterPreco = novaData, empresa, itemEstoque }, transaction);
        }
        #endregion

        #region ObterDadosItemPromocao
        /// <summary>
        /// Reads price, IPI rate, substitute item, alternative price and exit tax code for one
        /// item. When codigoTributacaoS is given, for example "10,20", it goes through
        /// CNPUtils.SQLHigenizaInParametroInt and the result becomes an IN list, so the item is
        /// returned only when its exit tax code is in that list.
        /// </summary>
        public PecPromocaoItemReturnModel ObterDadosItemPromocao(int empresa, int itemEstoque, string codigoTributacaoS)
        {
            string sql = @"SELECT PRECO_PUBLICO_ATUAL AS PrecoPublicoAtual, 
                                               ALIQUOTA_IPI AS AliquotaIPI,
                                               ITEM_ESTOQUE_SUBSTITUTO AS ItemEstoqueSubstituto,
                                               PRECO_ALTERNATIVO AS PrecoAlternativo, 
                                               CODIGO_TRIBUTACAO_S AS CodigoTributacaoS 
                                        FROM PEC_ITEM_ESTOQUE 
                                        WHERE EMPRESA = :empresa 
                                        AND ITEM_ESTOQUE = :itemEstoque";

            if (!string.IsNullOrWhiteSpace(codigoTributacaoS))
                sql = sql + " AND CODIGO_TRIBUTACAO_S IN (" + CNPUtils.SQLHigenizaInParametroInt(codigoTributacaoS, "CodigoTributacaoS", ",", ",") + ")";

            return DbContext.Obter<PecPromocaoItemReturnModel>(sql, new { empresa, itemEstoque, codigoTributacaoS });
        }
        #endregion


        #region PlcPreco
        /// <summary>
        /// Returns the SQL expression for a price column. PIES is the substitute item and PIE the
        /// original, so the substitute's price is used whenever a substitute row exists. With
        /// markup, a positive PRECO_MARKUP wins, or a positive PRECO_ALTERNATIVO when the VW site
        /// price is also on, and otherwise the given table expression is used. Example: markup on,
        /// site price off, no substitute, PIE.PRECO_MARKUP = 0, which gives sqlColunaPrecoTabela.
        /// The caller's query must define the aliases PIE and PIES.
        /// </summary>
        public string FormataColunaPreco
            (bool usaPrecoMarkup, bool usaPrecoSiteVW,
            string sqlColunaPrecoTabelaSubstituido,
            string sqlColunaPrecoTabela)
        {
            string sqlColunaPreco;

            if (usaPrecoMarkup)
            {
                if (usaPrecoSiteVW)
                {
                    sqlColunaPreco = $@" Case when PIES.EMPRESA is not null
                                            then 
                                                case when PIES.PRECO_ALTERNATIVO > 0
                                                    then
                                                        PIES.PRECO_ALTERNATIVO
                                                    else
                                                        {sqlColunaPrecoTabelaSubstituido} 
                                                end
                                            else
                                                case when PIE.PRECO_ALTERNATIVO > 0
                                                    then
                                                        PIE.PRECO_ALTERNATIVO
                                                    else
                                                        {sqlColunaPrecoTabela}
                                                end
                                         end";
                }
                else
                {
                    sqlColunaPreco = $@" Case when PIES.EMPRESA is not null
                                            then 
                                                case when PIES.PRECO_MARKUP > 0
                                                    then
                                                        PIES.PRECO_MARKUP
                                                    else
                                                        {sqlColunaPrecoTabelaSubstituido} 
                                                end
                                            else
                                                case when PIE.PRECO_MARKUP > 0
                                                    then
                                                        PIE.PRECO_MARKUP
                                                    else
                                                        {sqlColunaPrecoTabela} 
                                                end
                                         end";
                }
            }
            else if (usaPrecoSiteVW)
            {
                // This branch ignores both expressions passed in. It looks up the price in the
                // dealership's current public price table and falls back to PRECO_ALTERNATIVO, so
                // the query must bind :Revenda.
                sqlColunaPreco = " Case when PIES.EMPRESA is not null\n" +
                                 "                                            then \n" +
                                 "                                                Coalesce((  Select PRECO\n" +
                                 "                                                            From PEC_TABELA_PRECO_ITEM PTPI \n" +
                                 "                                                                inner join PEC_PARAMETRO PP on \n" +
                                 "                                                                    (PP.EMPRESA = PTPI.EMPRESA \n" +
                                 "                                                                        and PP.REVENDA =  :Revenda \n" +
                                 "                                                                        and PP.PRECO_PUBLICO_ATUAL = PTPI.TABELA) \n" +
                                 "                                                            Where PTPI.EMPRESA = PIES.EMPRESA \n" +
                                 "                                                                and PTPI.ITEM_ESTOQUE = PIES.ITEM_ESTOQUE), PIES.PRECO_ALTERNATIVO) \n" +
                                 "                                            else\n" +
                                 "                                                Coalesce((  Select PRECO\n" +
                                 "                                                            From PEC_TABELA_PRECO_ITEM PTPI \n" +
                                 "                                                                inner join PEC_PARAMETRO PP on \n" +
                                 "                                                                    (PP.EMPRESA = PTPI.EMPRESA \n" +
                                 "                                                                        and PP.REVENDA =  :Revenda \n" +
                                 "                                                                        and PP.PRECO_PUBLICO_ATUAL = PTPI.TABELA) \n" +
                                 "                                                            Where PTPI.EMPRESA = PIE.EMPRESA \n" +
                                 "                                                                and PTPI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE), PIE.PRECO_ALTERNATIVO) \n" +
                                 "                                         end";
            }
            else
            {
                // With neither markup nor site price, the plain table expressions decide, choosing
                // between substitute and original.
                sqlColunaPreco = $@" Case when PIES.EMPRESA is not null
                                            then 
                                                {sqlColunaPrecoTabelaSubstituido} 
                                            else
                                                {sqlColunaPrecoTabela} 
                                         end";
            }

            return sqlColunaPreco;
        }
        #endregion
        #region ObterListaEstoqueSimples
        /// <summary>
        /// Searches stock items by code or description, or both. It picks the price rule from the
        /// contact's context and reports the price and available quantity, preferring the
        /// substitute item when one exists. The filter object is changed in place, because its
        /// search terms get wildcards, and it is then bound as the query's parameter set.
        /// </summary>
        public List<PecItemEstoqueSimplesModel> ObterListaEstoqueSimples(PecItemEstoqueFiltroSimplesModel filtro)
        {
            string DescricaoWhere = string.Empty,
                   ItemEstoquePubWhere = string.Empty;

            // Looks up the price from the price table set as current for the dealership in
            // PEC_PARAMETRO, and uses the item's PRECO_PUBLICO_ATUAL when that table has no row
            // for the item.
            string sqlColunaPrecoTabelaSubstituido = @"Coalesce((  Select PRECO
                                                                    From PEC_TABELA_PRECO_ITEM PTPI 
                                                                        inner join PEC_PARAMETRO PP on 
                                                                            (PP.EMPRESA = PTPI.EMPRESA 
                                                                                and PP.REVENDA =  :Revenda 
                                                                                and PP.PRECO_PUBLICO_ATUAL = PTPI.TABELA) 
                                                                    Where PTPI.EMPRESA = PIES.EMPRESA 
                                                                        and PTPI.ITEM_ESTOQUE = PIES.ITEM_ESTOQUE), PIES.PRECO_PUBLICO_ATUAL)";

            string sqlColunaPrecoTabela = @"Coalesce((  Select PRECO
                                                                    From PEC_TABELA_PRECO_ITEM PTPI 
                                                                        inner join PEC_PARAMETRO PP on 
                                                                            (PP.EMPRESA = PTPI.EMPRESA 
                                                                                and PP.REVENDA =  :Revenda 
                                                                                and PP.PRECO_PUBLICO_ATUAL = PTPI.TABELA) 
                                                                    Where PTPI.EMPRESA = PIE.EMPRESA 
                                                                        and PTPI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE), PIE.PRECO_PUBLICO_ATUAL)";
            // Both flags stay false unless a contact is given, and then the plain table price is
            // used.
            bool usaPrecoSiteVW = false;
            var usaPrecoMarkup = false;

            if (!string.IsNullOrEmpty(filtro.ItemEstoquePub))
            {
                ItemEstoquePubWhere = " and PIE.ITEM_ESTOQUE_PUB like :ItemEstoquePub ";
                // The term is wrapped for a contains search, so "123" becomes "%123%" in the
                // filter object itself.
                filtro.ItemEstoquePub = "%" + filtro.ItemEstoquePub + "%";
            }
            if (!string.IsNullOrEmpty(filtro.Descricao))
            {
                // The description term matches either the description or the public code.
                DescricaoWhere = " and (PIE.DES_ITEM_ESTOQUE like :Descricao or PIE.ITEM_ESTOQUE_PUB like :Descricao) ";
                filtro.Descricao = "%" + filtro.Descricao + "%";
            }

            // At least one of code or description must have been given. Otherwise the query would
            // list every item of the company, so a 412 error is raised instead.
            if (string.IsNullOrEmpty(DescricaoWhere) && string.IsNullOrEmpty(ItemEstoquePubWhere))
                throw new BeltaroException("Necessário enviar a descrição ou o código do item.", null, 412);
            if (filtro.Contato > 0)
            {
                // The contact's department is read before any price flag, because the markup
                // fallback below needs it.
                var tipoTransacao = new OfiAtendimentoModulo(DbContext)
                                                        .BuscaDepartamentoTiposTransacao(filtro.Empresa, filtro.Revenda, filtro.Contato.Value)
                                                        .Departamento;
                var marca = moduloGerRevenda.ObterMarca(filtro.Empresa, filtro.Revenda);

                // VW site pricing applies at once for a VW brand with PPS enabled. Otherwise the
                // decision falls to UtilizaPrecoSiteVW with the filter's PrecoSiteVW value.
                usaPrecoSiteVW = (marca.VerificaMarca("VW") && new GerParametroPPSModulo(DbContext).UtilizaPPS(filtro.Empresa, filtro.Revenda));
                if (!usaPrecoSiteVW)
                    usaPrecoSiteVW = new FuncoesGeraisOficinaModulo(DbContext)
                        .UtilizaPrecoSiteVW(filtro.Empresa, filtro.Revenda, filtro.PrecoSiteVW);

                var parametroMarkup = pecParametroModulo.ObterParametrosPrecoMarkup(filtro.Empresa, filtro.Revenda);
                // Markup pricing needs the dealership parameter and, for the current user, the
                // function permission 566.
                usaPrecoMarkup = parametroMarkup.UsaPrecoMarkup &&
                                 new FuncoesGerais(DbContext)
                                    .PermissaoFuncao(Convert.ToInt32(ContextRequest.ContextUser()), 566);

                // Without that permission, markup can still apply through the department list.
                // Example: DepartamentosComPrecoMarkup "1,3" and department 3 gives true.
                if (!usaPrecoMarkup && parametroMarkup.UsaPrecoMarkup &&
                    !string.IsNullOrEmpty(parametroMarkup.DepartamentosComPrecoMarkup) && tipoTransacao != null)
                {
                    usaPrecoMarkup = parametroMarkup.DepartamentosComPrecoMarkup.Split(',').Contains(Convert.ToString(tipoTransacao.Value));
                }
            }

            string sqlColunaPreco = FormataColunaPreco(usaPrecoMarkup,
                                                       usaPrecoSiteVW,
                                                       sqlColunaPrecoTabelaSubstituido,
                                                       sqlColunaPrecoTabela);

            // The left joins keep items that have no dealership row or no substitute. Available
            // quantity is the accounting quantity minus seven reserved quantities, with nulls
            // counted as 0. Example: accounting 10, allocated 2, quoted 1 gives 7. The description
            // and item code also prefer the substitute, and rows are ordered by description.
            string comandSQL = $@"Select  Coalesce(PIES.DES_ITEM_ESTOQUE, PIE.DES_ITEM_ESTOQUE) Descricao,
                                    {sqlColunaPreco} ValorUnitario,
                                    Case when PIES.EMPRESA is not null
                                        then
                                            (Coalesce(PIRS.QTD_CONTABIL, 0) -  
                                            Coalesce(PIRS.QTD_NEGOCIACAO, 0) - 
                                            Coalesce(PIRS.QTD_ALOCADA, 0) - 
                                            Coalesce(PIRS.QTD_ORCADA, 0) - 
                                            Coalesce(PIRS.QTD_LITIGIO, 0) - 
                                            Coalesce(PIRS.QTD_TERCEIROS, 0) - 
                                            Coalesce(PIRS.QTD_CONFERENCIA, 0) - 
                                            Coalesce(PIRS.QTD_COMPROMETIDA, 0))
                                        else
                                            (Coalesce(PIR.QTD_CONTABIL, 0) -  
                                            Coalesce(PIR.QTD_NEGOCIACAO, 0) - 
                                            Coalesce(PIR.QTD_ALOCADA, 0) - 
                                            Coalesce(PIR.QTD_ORCADA, 0) - 
                                            Coalesce(PIR.QTD_LITIGIO, 0) - 
                                            Coalesce(PIR.QTD_TERCEIROS, 0) - 
                                            Coalesce(PIR.QTD_CONFERENCIA, 0) - 
                                            Coalesce(PIR.QTD_COMPROMETIDA, 0))
                                    end QuantidadeDisponivel,
                                    PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                    Coalesce(PIES.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE) ItemEstoque
                            From PEC_ITEM_ESTOQUE PIE
                                Left outer join PEC_ITEM_REVENDA PIR on
                                    (PIE.EMPRESA = PIR.EMPRESA
                                        and PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                                        and PIR.REVENDA = :Revenda)
                                Left outer join PEC_ITEM_SUBSTITUIDO PIS on
                                    (PIE.EMPRESA = PIS.EMPRESA
                                        and PIE.ITEM_ESTOQUE = PIS.ITEM_ESTOQUE)
                                Left outer join PEC_ITEM_ESTOQUE PIES on
                                    (PIS.EMPRESA = PIES.EMPRESA
                                        and PIS.ITEM_ESTOQUE_PUB = PIES.ITEM_ESTOQUE_PUB)
                                Left outer join PEC_ITEM_REVENDA PIRS on
                                    (PIES.EMPRESA = PIRS.EMPRESA
                                        and PIES.ITEM_ESTOQUE = PIRS.ITEM_ESTOQUE
                                        and PIRS.REVENDA = :Revenda)
                            Where PIE.EMPRESA = :Empresa
                                {ItemEstoquePubWhere} 
                                {DescricaoWhere}
                            Order by 1";
            return DbContext.ObterLista<PecItemEstoqueSimplesModel>(comandSQL, filtro, null, true, 0);
        }
        #endregion

        #region ObterPecasCupomConcomitante
        /// <summary>
        /// Prepares the search input for the counter-coupon lookup and changes the object in place.
        /// A code or a description is required. Semicolons in the code become slashes when the
        /// TROCA_PONTOVIRGULA_BARRA parameter is on. When associated items are requested, the code
        /// is cut before its last slash. Example: "AB/12/3" becomes "AB/12", and a code without a
        /// slash stays as it is.
        /// </summary>
        public void AjustaParamItemEstoqueCupom(PecItemEstoqueCupomConcomitanteParametrosModel parametros)
        {
            // Trimming comes first, so input made only of spaces counts as empty in the check
            // below.
            parametros.ItemEstoquePub = parametros.ItemEstoquePub?.Trim();
            parametros.DesItemEstoque = parametros.DesItemEstoque?.Trim();

            if (string.IsNullOrEmpty(parametros.ItemEstoquePub) && (string.IsNullOrEmpty(parametros.DesItemEstoque)))
            {
                throw new BeltaroParametrosRequestInvalidos("Informe o código ou a descrição do item de estoque.");
            }

            if (pecParametroModulo.ObterParametro(parametros.Empresa, parametros.Revenda, "TROCA_PONTOVIRGULA_BARRA"))
                parametros.ItemEstoquePub = parametros.ItemEstoquePub?.Replace(";", "/");
            // The greedy pattern with a look-ahead matches everything up to the last slash. The
            // one-second timeout bounds the match time.
            Match ParteAntesBarrar = new Regex(@"^.*(?=[\/])", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1)).Match(parametros.ItemEstoquePub ?? "");
            if (parametros.BuscarItensAssociados && ParteAntesBarrar.Success)
                parametros.ItemEstoquePub = ParteAntesBarrar.Value;
        }

        /// <summary>
        /// Lists items for a counter coupon by code prefix and description prefix, compared without
        /// regard to case. The list can drop items whose counter and boutique balances are both
        /// zero, and it raises an error when nothing is left. Each price is then passed through the
        /// price policy and then the promotion lookup, and negative balances are shown as 0.
        /// </summary>
        public List<PecItemEstoqueCupomConcomitanteModel> ObterListaPecasCupomConcomitante(PecItemEstoqueCupomConcomitanteParametrosModel parametros)
        {
            AjustaParamItemEstoqueCupom(parametros);
                        
            var colunaPreco = "PRECO_A_VISTA";
            // In homologation the public price column is read instead of the cash price.
            if (moduloGerRevenda.Homologacao(parametros.Empresa, parametros.Revenda))
                colunaPreco = "PRECO_PUBLICO_ATUAL";

            var comandSql = $@"   SELECT
                                         PIE.ITEM_ESTOQUE ItemEstoque,
                                         PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                         PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                         PIE.ITEM_EDICAO ItemEdicao,
                                         PIE.{colunaPreco} PrecoPublico,
                                         0 Promocao,
                                         {FormulasGerais.FormulaDisponivelBalcao} DisponivelBalcao,
                                         {FormulasGerais.FormulaDisponivelBoutique} DisponivelBoutique
                                     FROM
                                         PEC_ITEM_ESTOQUE PIE,
                                         PEC_ITEM_REVENDA PIR
                                     WHERE
                                         PIE.EMPRESA = PIR.EMPRESA
                                         AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                                         AND PIR.EMPRESA = :Empresa
                                         AND PIR.REVENDA = :Revenda";

            if (!string.IsNullOrEmpty(parametros.ItemEstoquePub))
            {
                comandSql += " AND UPPER(PIE.ITEM_ESTOQUE_PUB) LIKE CONCAT(UPPER(:ItemEstoquePub), '%')";
            }

            if (!string.IsNullOrEmpty(parametros.DesItemEstoque))
            {
                comandSql += " AND UPPER(PIE.DES_ITEM_ESTOQUE) LIKE CONCAT(UPPER(:DesItemEstoque), '%')";
            }

            comandSql += " ORDER BY PIE.ITEM_ESTOQUE_PUB";

            var lista =  DbContext.ObterLista<PecItemEstoqueCupomConcomitanteModel>(comandSql, parametros);

            // Only rows where both balances are exactly zero are removed.
            if (parametros.ApenasItensSaldoMaiorZero)
                lista.RemoveAll(x => x.DisponivelBalcao == 0 && x.DisponivelBoutique == 0);

            // An empty result is reported as an invalid request, not returned as an empty list.
            if (!lista.Any())
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");

            // Both values start as null and are passed by ref, so ObterPoliticaPreco can set them.
            // politicaAtual then feeds every item's policy price.
            bool? migraPreco = null;
            int? politicaAtual = null;
            var departamentoUsuario = new FatVendedorModulo().ObterDepartamento(parametros.Empresa, parametros.Revenda, parametros.Usuario);
            var politicaPreco = pecParametroModulo.ObterPoliticaPreco(parametros.Empresa, parametros.Revenda, ref migraPreco, ref politicaAtual, parametros.Usuario);

            lista.ForEach(x =>
            {
                // A missing price counts as 0. The calculation runs in double and the result goes
                // back as decimal.
                var PrecoPublico = (double)(x.PrecoPublico ?? 0);
                var dblPrecoPolitica = CupomConcomitanteModulo.CalculaPrecoPolitica(parametros.Empresa, parametros.Revenda, parametros.Usuario, PrecoPublico, politicaPreco, politicaAtual);
                // The promotion lookup starts from the policy price and reports through
                // temPromocao whether a promotion applied. That sets Promocao to 1, and otherwise
                // it stays 0 from the query.
                PrecoPublico = CupomConcomitanteModulo.BuscaPrecoPromocao(parametros.Empresa, parametros.Revenda, parametros.Usuario, x.ItemEstoque, dblPrecoPolitica, out var temPromocao, departamentoUsuario);
                x.PrecoPublico = (decimal)PrecoPublico;

                if (temPromocao)
                    x.Promocao = 1;
                if (x.DisponivelBalcao < 0)
                    x.DisponivelBalcao = 0;
                if (x.DisponivelBoutique < 0)
                    x.DisponivelBoutique = 0;
            });

            return lista;
        }
        #endregion ObterPecasCupomConcomitante

        #region ExisteItemEstoquePub
        /// <summary>
        /// Reads one column of the item with the given public code. The text in campo goes into the
        /// SELECT as SQL text, so it must be a column expression valid for PEC_ITEM_ESTOQUE, while
        /// company and code are bound parameters.
        /// </summary>
        public T ObterCampo<T>(int empresa, string itemEstoquePub, string campo, IDbTransaction DbTransaction = null)
        {
            var command = @"   SELECT
	                                    " + campo + @"
                                    FROM
	                                    PEC_ITEM_ESTOQUE PIE
                                    WHERE
	                                    PIE.EMPRESA = :Empresa
	                                    AND PIE.ITEM_ESTOQUE_PUB = :ItemEstoquePub";

            return DbContext.ObterScalar<T>(command, new { empresa, itemEstoquePub }, DbTransaction);
        }

        public void ExisteItemEstoquePub(int empresa, string itemEstoquePub)
        {
            // The internal code is read as a nullable int, and a null result counts as the code
            // not being registered.
            var itemEstoque = ObterCampo<int?>(empresa, itemEstoquePub, ITEM_ESTOQUE);

            if (itemEstoque is null)
                throw new BeltaroParametrosRequestInvalidos(string.Format("[Erro 2400] Código [{0}] não cadastrado.", itemEstoquePub));
        }
        #endregion

        #region AtualizarDtaEcommerce
        /// <summary>
        /// Both e-commerce dates get the same given value, and no transaction is passed with the
        /// update.
        /// </summary>
        public void AtualizarDtaEcommerce(int empresa, int itemEstoque, DateTime dtaEcommerce)
        {
            var command = @"UPDATE
	                                PEC_ITEM_ESTOQUE
                                SET
	                                DTA_ALTER_ECOMMERCE = :DtaEcommerce,
	                                DTA_ALTER_PRECO_ECOMMERCE = :DtaEcommerce
                                WHERE
	                                EMPRESA = :Empresa
	                                AND ITEM_ESTOQUE = :ItemEstoque";

            DbContext.Execute(command, new { empresa, itemEstoque, dtaEcommerce});
        }

        /// <summary>
        /// A single timestamp is taken once and written to both the item row and the dealership
        /// item row, so the two records carry equal dates.
        /// </summary>
        public void AtualizarDatasEcommerce(int empresa, int revenda, int itemEstoque)
        {
            var dtaEcommerce = DateTime.Now;
            AtualizarDtaEcommerce(empresa, itemEstoque, dtaEcommerce);
            new PecItemRevendaModulo().AtualizarDtaEcommerce(empresa, revenda, itemEstoque, dtaEcommerce, null);
        }
        #endregion

        #region ObterItemEstoqueResumidoDesc
        /// <summary>
        /// Reads only the company, internal code, public code and description of one item, looked
        /// up by company and internal code.
        /// </summary>
        public PecItemEstoqueResumidoDescModel ObterItemEstoqueResumidoDesc(int empresa, int itemEstoque)
        {
            var command = @"SELECT
                                    EMPRESA Empresa,    
	                                ITEM_ESTOQUE ItemEstoque,
	                                ITEM_ESTOQUE_PUB ItemEstoquePub,
	                                DES_ITEM_ESTOQUE DesItemEstoque
                                FROM
	                                PEC_ITEM_ESTOQUE
                                WHERE
	                                EMPRESA = :Empresa
	                                AND ITEM_ESTOQUE = :ItemEstoque";

            return DbContext.Obter<PecItemEstoqueResumidoDescModel>(command, new { empresa, itemEstoque });
        }
        #endregion

        #region AtualizaPrecoPecItemEstoque
        /// <summary>
        /// Reprices stock items inside a transaction it owns. It can first copy and then delete the
        /// price table, after asking the user, and it returns a status message when it succeeds.
        /// </summary>
        public string AtualizaPrecoPecItemEstoque(AtualizaPrecoPecItemEstoqueRequest request)
        {
            // The SQL list is built before the transaction opens, so a failure here happens
            // outside the try block and there is nothing to roll back.
            var listaConsultasPecItemEstoque = MontaSqlAtualizaPecItemEstoque(request, "left");
            var trans = DbContext.BeginTrasaction();
            try
            {
                // Deleting the price table runs only for a positive table and when
                // AtualizarPrecoBeltaroComerce is explicitly false; null counts as true. An "N"
                // answer rolls back and returns a message without repricing.
                if (request.TabelaPreco > 0 && request.AtualizarPrecoBeltaroComerce.GetValueOrDefault(true) == false)
                {
                    if (PerguntaSimNaoExcluiTabelaPreco(request.Perguntas.PerguntaAutorizacaoExcluir, request) == "N")
                    {
                        DbContext.RollbackTransaction(trans);
                        return string.Format("Usuário respondeu Não para não recadastar os itens da tabela de preços.");
                    }

                    // The copy and the deletion receive the same transaction as the repricing, so
                    // a failure during repricing also undoes them.
                    CopiaExcluiTabelaPreco(request, trans);
                }

                CalculaPrecoPecItemEstoque(request, listaConsultasPecItemEstoque, trans);

                // The commit comes only after repricing has finished, so the deletion and the new
                // prices become visible together.
                DbContext.CommitTransaction(trans);
                return string.Format("Preços Reajustados.");
            }
            catch (Exception err)
            {
                // Every failure rolls back. BeltaroException is rethrown unchanged; other errors
                // are wrapped with a short message and the stack trace.
                DbContext.RollbackTransaction(trans);

                throw err is BeltaroException ? err : new BeltaroException(err, BeltaroException.MensagemResumida(err.ToString()), err.ToString(), new System.Diagnostics.StackTrace(true));
            }
        }
        #endregion
    }
}
