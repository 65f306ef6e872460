/*
 * Builds lookup lists and filtered searches over the PEC_ITEM_ESTOQUE item table for one empresa.
 * The selection methods wrap fixed queries in SelRegistro objects. BuscarItemEstoque assembles a
 * base select, from and where, then passes them to MontaSelectItemEstoque, which appends filter
 * clauses (first through InicializaWhere) and a sort. The filter object is also the query's
 * parameter source, so its properties fill :Empresa, :Revenda and the rest. Several filter
 * properties are changed along the way, such as a "%" appended or a flag switched, so a reused
 * filter instance carries those changes into the next call. BuscarItemEstoqueCSV feeds
 * manufacturer codes read from a CSV into that search and logs the codes it cannot match.
 */
using Dapper;
using MelveLin.DTO;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {
        #region Construtores e módulos usados

        /// <summary>
        /// Builds SelRegistro lists and reads the CSV. Unlike the other collaborators, it is
        /// created without the db context (see the constructor).
        /// </summary>
        private readonly PecItemEstoqueFuncoesModulo pecItemEstoqueFuncoes;
        private readonly PecParametroModulo pecParametroModulo;
        private readonly PecTabelaPrecoItemModulo pecTabelaPrecoItemModulo;
        private readonly PecEstoqueInicialModulo pecEstoqueInicialModulo;
        private readonly PecPrecoHistoricoModulo pecPrecoHistoricoModulo;
        private readonly GerAlertaProdutoModulo gerAlertaProdutoModulo;
        private readonly PecGrupoDescontoModulo _pecGrupoDescontoModulo;
        private readonly PecItemRevendaModulo moduloItemRevenda;
        private readonly MelveLin.Fabrica.Ford.Modulo.ForParametroModulo _forParametroModulo;
        private readonly MelveLin.Fabrica.Citroen.Modulo.CitParametroModulo citParametroModulo;
        private readonly MelveLin.Fabrica.Tordavik.Modulo.PeuParametroModulo peuParametroModulo;
        private readonly GerRevendaModulo moduloGerRevenda;
        private readonly FuncoesGerais funcoesGerais;
        private const string ITEM_ESTOQUE = "ITEM_ESTOQUE";
        private const string PEC_ITEM_ESTOQUE = "PEC_ITEM_ESTOQUE";
        private const string OP_CONF = "Operação necessita de confirmação";
        private const string OFI_PECA_OS = "OFI_PECA_OS";

        public PecItemEstoqueModulo() : this(null)
        {
        }

        /// <summary>
        /// Os módulos usados pelo cadastro do item compartilham o contexto (e a transação) deste
        /// módulo; sem contexto, cada um obtém o seu.
        /// </summary>
        public PecItemEstoqueModulo(MelveLin.Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Shares this module's context. BuscarItemEstoque, however, checks function 988
            // through a separate FuncoesGerais created without a context, not through this field.
            funcoesGerais = new FuncoesGerais(dbContext);
            pecItemEstoqueFuncoes = new PecItemEstoqueFuncoesModulo();
            pecParametroModulo = new PecParametroModulo(dbContext);
            pecTabelaPrecoItemModulo = new PecTabelaPrecoItemModulo(dbContext);
            pecEstoqueInicialModulo = new PecEstoqueInicialModulo(dbContext);
            pecPrecoHistoricoModulo = new PecPrecoHistoricoModulo(dbContext);
            gerAlertaProdutoModulo = new GerAlertaProdutoModulo(dbContext);
            _pecGrupoDescontoModulo = new PecGrupoDescontoModulo(dbContext);
            moduloItemRevenda = new PecItemRevendaModulo(dbContext);
            _forParametroModulo = new MelveLin.Fabrica.Ford.Modulo.ForParametroModulo(dbContext);
            citParametroModulo = new MelveLin.Fabrica.Citroen.Modulo.CitParametroModulo(dbContext);
            peuParametroModulo = new MelveLin.Fabrica.Tordavik.Modulo.PeuParametroModulo(dbContext);
            moduloGerRevenda = new GerRevendaModulo(dbContext);
        }

        #endregion

        /// <summary>
        /// Lists the distinct positive fiscal positions in use by the empresa's items. empresa is
        /// an int, so it goes into the query text as a number instead of being bound as a
        /// parameter. fSelecionados carries keys the caller already chose, so they can be flagged
        /// in the list.
        /// </summary>
        public SelRegistro SelClassFiscaisPecas(SelPecUnidadeMedidaModel fSelecionados, int empresa)
        {
            var retorno = pecItemEstoqueFuncoes.CriaSelRegistro(new SelRegistroParam
            {
                CampoChave = "Posições Fiscais",
                SeparadorRegistro = "  ",
                Colunas = new string[] { "Posições Fiscais" },
                CommandText = $@"select distinct POSICAO_FISCAL
                                                FROM PEC_ITEM_ESTOQUE where EMPRESA = {empresa} 
                                                     and POSICAO_FISCAL IS NOT NULL
                                                     and POSICAO_FISCAL > 0
                                                order by POSICAO_FISCAL",
                Selecionados = fSelecionados.Selecionados
            }, false);

            return retorno;
        }

        /// <summary>
        /// Classes de fábrica usadas nos itens da empresa (filtro de classe de fábrica da ordem de
        /// compra).
        /// </summary>
        public SelRegistro SelClasseFabrica(SelPecCategoriaModel filtro, bool multiplaEscolha = false)
        {
            // Built directly instead of through CriaSelRegistro. The key is a string, parts of a
            // key are split by "." and keys are split by ",". The anonymous Parameters object
            // binds :Empresa from filtro.Empresa.
            var selRegistro = new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Classe Fábrica",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Classe Fábrica" },
                fCommandText = @"select distinct CLASSE_FABRICA
                                   from PEC_ITEM_ESTOQUE
                                  where EMPRESA = :Empresa
                                    and CLASSE_FABRICA is not null
                                  order by CLASSE_FABRICA",
                Parameters = new { filtro.Empresa },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = filtro.Selecionados
            };
            // The object is executed before it is returned, so the caller gets it already run
            // against fCommandText.
            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// The UNIDADE_MEDIDA &lt;= 'zz' condition keeps only codes that sort at or below 'zz'
        /// under the database's string ordering. Codes above that bound never reach the list.
        /// </summary>
        public SelRegistro SelPecUnidadeMedida(SelPecUnidadeMedidaModel selUnidadeMedida)
        {
            var retorno = pecItemEstoqueFuncoes.CriaSelRegistro(new SelRegistroParam
            {
                CampoChave = "Unidade",                                           
                ChaveTipoString = false,                                         
                Colunas = new string[] {"Unidade", "Descricao"},
                CommandText = "select UNIDADE_MEDIDA as Unidade, DES_UNIDADE_MEDIDA as Descricao from PEC_UNIDADE_MEDIDA where UNIDADE_MEDIDA <= 'zz' order by UNIDADE_MEDIDA",
                MultiplaEscolha = false,
                Selecionados = selUnidadeMedida.Selecionados
            }, true);

            return retorno;
        }

        public SelRegistro SelPecCodigoTributacao(SelPecCodigoTributacaoModel selCodigoTributacao)
        {
            // The user must hold function 377. Without it the method throws before any query is
            // built, so no data is read.
            var acessoFuncionalidade = funcoesGerais.PermissaoFuncao(selCodigoTributacao.Usuario, 377, null);

            if (!acessoFuncionalidade)
                throw new BeltaroException("Você não tem a função n°377 para consultar essa informação.", string.Empty);

            // No CampoChave or Colunas is given here, unlike the other lists. The empresa number
            // is written into the query text directly.
            var retorno = pecItemEstoqueFuncoes.CriaSelRegistro(new SelRegistroParam
            {
                ChaveTipoString = false,
                CommandText = $@"select CODIGO_TRIBUTACAO as Codigo, DES_CODIGO_TRIBUTACAO as Descricao from GER_CODIGO_TRIBUTACAO where EMPRESA = {selCodigoTributacao.Empresa} order by CODIGO_TRIBUTACAO",
                MultiplaEscolha = false,
                Selecionados = selCodigoTributacao.Selecionados
            }, true);

            return retorno;
        }

        /// <summary>
        /// Reads manufacturer codes from a base64 CSV and searches for them as an exact list. It
        /// logs the codes that have no item and returns the items found. At least one code must
        /// match, or the method throws.
        /// </summary>
        public PecItemEstoqueCsvModel BuscarItemEstoqueCSV(FiltroItemCsvModel filtro)
        {
            string codigoFabricante = string.Empty;
            var lstCodigoFabricanteCsv = new List<string>();
            var lstItensPlanilhaVerif = new List<string>();
            string strItensAusentesPecItemEstoque = string.Empty;
            PecItemEstoqueCsvModel response = new PecItemEstoqueCsvModel();
            int iItensAusentesPecItemEstoque = 0;

            if (string.IsNullOrEmpty(filtro.SBase64ArquivoCsv))
                throw new BeltaroException("Arquivo CSV não enviado.", (StackTrace)null);

            // Only zero is rejected here. The column index is not otherwise range-checked at this
            // point.
            if (filtro.IndiceColunaCsv == 0)
                throw new BeltaroException("A coluna no Csv do Código no Itens deve ser maior que zero.", (StackTrace)null);

            // LerCsv fills lstCodigoFabricanteCsv with the codes from the CSV. It also returns the
            // string that becomes the CodigoFabricante filter below.
            codigoFabricante = pecItemEstoqueFuncoes.LerCsv(filtro, lstCodigoFabricanteCsv);

            // With FiltrarItemPlanilha true, InicializaWhere turns CodigoFabricante into an IN
            // list instead of a prefix LIKE. BuscarItemEstoque also skips its empty-result
            // exception, so this method can report the missing codes itself. With an NCM range of
            // Min = 0, the range clause is not added and the "Classificação - Fim" check does not
            // fire.
            var itens = BuscarItemEstoque(new FiltroItemModel
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                IntervaloNcm = new FiltroItemModel.Range
                {
                    Min = 0,
                    Max = 0
                },
                CodigoFabricante = codigoFabricante,
                FiltrarItemPlanilha = true
            });

            // Matches each CSV code by exact equality with CodigoFabricante. If codes "A" and "B"
            // are missing, the counter ends at 2 and the text is "A,B". A code that repeats in the
            // CSV is counted, or its item added, once per occurrence.
            lstCodigoFabricanteCsv.ForEach(item =>
            {
                var itemPlanilha = itens.Find(x => x.CodigoFabricante == item);

                if (itemPlanilha == null)
                {
                    iItensAusentesPecItemEstoque++;

                    if (string.IsNullOrEmpty(strItensAusentesPecItemEstoque))
                        strItensAusentesPecItemEstoque += item;
                    else
                        strItensAusentesPecItemEstoque += "," + item;

                }
                else
                {
                    // Keeps the internal item code, as text, for the per-revenda check below.
                    lstItensPlanilhaVerif.Add(itemPlanilha.CodigoInterno.ToString());
                }
            });


            // A log entry is written only when at least one CSV code had no item. The full list of
            // missing codes goes into the detailed description.
            if (!string.IsNullOrEmpty(strItensAusentesPecItemEstoque))
            {
                string descricao = $@"Existem {iItensAusentesPecItemEstoque} itens presentes no arquivo CSV importado 
                                    e ausentes no cadastro de itens do MelveLin.";

                string descricaoDetalhada = $"Relação dos itens: " + strItensAusentesPecItemEstoque;


                SisLogSingleton.GravarLogDetalhesAsync(new SisLogBaseModel()
                {
                    Descricao = descricao,
                    Empresa = filtro.Empresa,
                    Revenda = filtro.Revenda,
                    Usuario = filtro.Usuario,
                    Processo = EnumListaProcessos.Pecas,
                    Operacao = 1
                }, EnumListaSeveridades.Informacao, descricaoDetalhada);

            }


            // Runs before the empty check below, so it also runs when no code matched. It receives
            // only the internal codes that were found, plus the caller's flag on logging absent
            // items.
            VerificaItensAusentePecItemRevenda(filtro.Empresa, filtro.Revenda, filtro.Usuario, filtro.BlnGerarLogAusente, lstItensPlanilhaVerif);

            // The list is created at the start of the method, so this throws exactly when no CSV
            // code matched an item.
            if (lstItensPlanilhaVerif is null || lstItensPlanilhaVerif.Count == 0)
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", string.Empty);

            // Returns the full search result, not only the items matched one-to-one against CSV
            // lines.
            response.LstResultItemEstoque = itens;

            return response;
        }

        /// <summary>
        /// Appends clauses to where and chooses sort. A later branch overwrites the sort set by an
        /// earlier one. Only the first of the manufacturer code, description, item code and NCM
        /// range branches is applied, in that priority.
        /// </summary>
        public void InicializaWhere(FiltroItemModel filtro, ref string where, ref string sort)
        {

            if (filtro.IntegraBeltaroCommerce)
            {
                // Changes the caller's filter. BuscarItemEstoque has already chosen its from and
                // where by this point, so the change only affects later use of the same filter
                // instance.
                filtro.ApenasItensMovimentados = true;

                where += " and PIR.INTEGRA_ECOMMERCE = 'S'";
                sort = "order by IE.CEST";

                // When an interval is given, the ordering switches to the item code. The filter
                // must supply the two interval parameters named in the clause.
                if (filtro.IntervaloBeltaroCommerce != null)
                {
                    where += @" and IE.INDICE_LINXCOMMERCE between :IntervaloBeltaroCommerceMin  
                                 and :IntervaloBeltaroCommerceMax";
                    sort = "order by IE.ITEM_ESTOQUE";
                }
            }

            if (filtro.FiltrarCest)
            {
                where += " and IE.CEST is null";
                sort = "order by IE.CEST";
            }

            if (filtro.ListarRecon)
            {
                where += " and IE.ITEM_RECON = 'S'";
            }

            if (!string.IsNullOrEmpty(filtro.CodigoFabricante))
            {
                // CSV mode: the comma-separated codes become an exact IN condition built by
                // CNPUtils.
                if (filtro.FiltrarItemPlanilha)
                {
                    where += " and " + CNPUtils.AjustaInSelect("IE.ITEM_ESTOQUE_PUB", CNPUtils.RetornaFiltroStringParaIn(filtro.CodigoFabricante), "in", 900);
                }
                else
                {
                    // Makes a prefix search. For example, "ABC" becomes "ABC%" on the filter
                    // itself; a second call on the same filter gives "ABC%%", which still matches
                    // the same prefix.
                    filtro.CodigoFabricante += "%";
                    where += " and IE.ITEM_ESTOQUE_PUB LIKE :CodigoFabricante";
                }


                sort = "order by IE.ITEM_ESTOQUE_PUB";
            }
            else if (!string.IsNullOrEmpty(filtro.DescricaoItem))
            {
                // Same prefix treatment for the description, also written back into the filter.
                filtro.DescricaoItem += "%";
                where += " and IE.DES_ITEM_ESTOQUE LIKE :DescricaoItem";
                sort = "order by IE.DES_ITEM_ESTOQUE";
            }
            else if (filtro.CodigoItem.GetValueOrDefault() > 0)
            {
                where += " and IE.ITEM_ESTOQUE = :CodigoItem ";
                sort = "order by IE.ITEM_ESTOQUE";
            }
            else if (filtro.IntervaloNcm is not null && filtro.IntervaloNcm.Min > 0)
            {
                // Turns FiltrarNcm off so that MontaSelectItemEstoque does not also add
                // "POSICAO_FISCAL is null", which would contradict the range. For that reason
                // InicializaWhere must run before the FiltrarNcm check.
                filtro.FiltrarNcm = false;
                where += " and POSICAO_FISCAL between :IntervaloNcmMin and :IntervaloNcmMax";
                sort = "order by IE.ITEM_ESTOQUE";
            }
        }

        /// <summary>
        /// Combines the base pieces with every filter clause and returns the final command text in
        /// the order select, from, where, sort. It does not run the query.
        /// </summary>
        public string MontaSelectItemEstoque(FiltroItemModel filtro, string selectBase, string fromBase, string whereBase)
        {
            string where = whereBase;
            string sort = string.Empty;

            string select = selectBase;

            InicializaWhere(filtro, ref where, ref sort);

            // Only takes effect when no NCM range was applied, because InicializaWhere clears
            // FiltrarNcm in that case.
            if (filtro.FiltrarNcm)
            {
                where += " and IE.POSICAO_FISCAL is null";
                sort = "order by IE.ITEM_ESTOQUE";

            }

            // Applied only for one to three values; an empty list or more than three adds no
            // condition. Each enum value is cast to int and quoted. For example, two values with
            // numbers 1 and 2 give "'1','2'", which is stored on the filter as the value of
            // :IndustrializacaoString.
            if (filtro.Industrializacao != null && filtro.Industrializacao.Count > 0 && filtro.Industrializacao.Count <= 3)
            {
                filtro.IndustrializacaoString = string.Join(",", filtro.Industrializacao.Select(t => $"'{((int)t)}'").ToArray());
                where += " and IE.TIPO_INDUSTRIALIZACAO in ( :IndustrializacaoString )";
            }


            // A start without an end is rejected. The range clause was already added, but the
            // exception is thrown before any query runs.
            if (filtro.IntervaloNcm is not null && filtro.IntervaloNcm.Min > 0 && filtro.IntervaloNcm.Max == 0)
            {
                throw new BeltaroParametrosRequestInvalidos(string.Format("Campo requerido não informado. {0}",
                        "Classificação - Fim"));
            }



            // The group filter is a composite key over GRUPO and MARCA, with "." inside a key and
            // "," between keys.
            if (!string.IsNullOrEmpty(filtro.Grupo))
            {
                where += " and " + CNPUtils.SQLChaveCompostaCNPUtils(filtro.Grupo, "IE.GRUPO;IE.MARCA", ".", ",", "N;S");

            }


            if (!string.IsNullOrEmpty(filtro.SubGrupo))
            {
                where += " and " + CNPUtils.SQLChaveCompostaCNPUtils(filtro.SubGrupo, "IE.SUB_GRUPO", ".", ",", "S");
            }

            // Treats both null and empty as having no prefix. The next flag does the same for the
            // part number, and both sort by the public item code.
            if (filtro.FiltrarListarItensSemPrefixoVolvo)
            {
                where += " and ((IE.PREFIXO_VOLVO is null) or (IE.PREFIXO_VOLVO = ''))";
                sort = "order By IE.ITEM_ESTOQUE_PUB";
            }

            if (filtro.FiltrarListarItensSemPartNumberVolvo)
            {
                where += " and ((IE.PARTNUMBER_VOLVO is null) or (IE.PARTNUMBER_VOLVO = ''))";
                sort = "order By IE.ITEM_ESTOQUE_PUB";
            }

            if (!string.IsNullOrWhiteSpace(filtro.CodigoReferenciaFabrica))
            {
                // Prefix search on the factory reference code. The "%" is appended to the filter's
                // own property.
                filtro.CodigoReferenciaFabrica += "%";
                where += @" AND IE.CODIGO_REFERENCIA_FABRICA LIKE :CodigoReferenciaFabrica";
            }

            var comandoSql = $@"{select} {fromBase} {where} {sort}";

            return comandoSql;

        }

        /// <summary>
        /// Searches items of filtro.Empresa with their taxation descriptions, price, location in
        /// the revenda and optional replacement cost. It throws when nothing is found, unless the
        /// call comes from the CSV search.
        /// </summary>
        public List<PecItemEstoqueResumidoModel> BuscarItemEstoque(FiltroItemModel filtro)
        {
            string where;
            // With ApenasItensMovimentados, PEC_ITEM_REVENDA is inner-joined here, so only items
            // that have a row for :Revenda are returned. Otherwise it is left-joined in the from
            // clause, and items without such a row come back with null location fields.
            if (filtro.ApenasItensMovimentados)
            {
                where = @"where 
                            IE.EMPRESA = IR.EMPRESA
	                        and IE.ITEM_ESTOQUE = IR.ITEM_PUBLICO 
	                        and IE.EMPRESA = PIR.EMPRESA 
                            and IE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                            and PIR.REVENDA = :Revenda
                            and IE.EMPRESA = CTE.EMPRESA 
	                        and IE.CODIGO_TRIBUTACAO_E = CTE.CODIGO_TRIBUTACAO 
	                        and IE.EMPRESA = CTS.EMPRESA 
	                        and IE.CODIGO_TRIBUTACAO_S = CTS.CODIGO_TRIBUTACAO 
	                        and IE.EMPRESA = :Empresa";
            }
            else
            {
                where = @"where 
                            IE.EMPRESA = IR.EMPRESA
	                        and IE.ITEM_ESTOQUE = IR.ITEM_PUBLICO 
	                        and IE.EMPRESA = CTE.EMPRESA 
	                        and IE.CODIGO_TRIBUTACAO_E = CTE.CODIGO_TRIBUTACAO 
	                        and IE.EMPRESA = CTS.EMPRESA 
	                        and IE.CODIGO_TRIBUTACAO_S = CTS.CODIGO_TRIBUTACAO 
	                        and IE.EMPRESA = :Empresa";
            }

            string from;

            if (filtro.ApenasItensMovimentados)
            {
                // Both shapes inner-join PEC_ITEM_RELACAO and both taxation codes. An item lacking
                // either the relation row or the entry or exit taxation code is therefore left
                // out. The bonus taxation code is left-joined and may be null.
                from = @"from PEC_ITEM_ESTOQUE IE
                                  left join GER_CODIGO_TRIBUTACAO CTB on (IE.CODIGO_TRIBUTACAO_BONIF = CTB.CODIGO_TRIBUTACAO and IE.EMPRESA = CTB.EMPRESA), 
                                PEC_ITEM_RELACAO IR, 
                                PEC_ITEM_REVENDA PIR,
                                GER_CODIGO_TRIBUTACAO CTE, 
                                GER_CODIGO_TRIBUTACAO CTS";
            }
            else
            {
                from = @"from PEC_ITEM_ESTOQUE IE
                         left join GER_CODIGO_TRIBUTACAO CTB on (IE.CODIGO_TRIBUTACAO_BONIF = CTB.CODIGO_TRIBUTACAO and IE.EMPRESA = CTB.EMPRESA)
                         left JOIN PEC_ITEM_REVENDA PIR ON (IE.EMPRESA = PIR.EMPRESA AND PIR.REVENDA = :Revenda AND IE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE), 
                                PEC_ITEM_RELACAO IR, 
                                GER_CODIGO_TRIBUTACAO CTE, 
                                GER_CODIGO_TRIBUTACAO CTS";
            }

            // PrecoPublico takes the price from the table that PEC_PARAMETRO names for the
            // revenda, and falls back to the item's own PRECO_PUBLICO_ATUAL when there is no such
            // row. INTEGRA_ECOMMERCE is null when the item has no revenda row; otherwise it is the
            // stored value, with null read as 'N'.
            var select = $@"SELECT DISTINCT 
                                 IE.EMPRESA Empresa
                                 ,IE.ITEM_ESTOQUE_PUB CodigoFabricante
	                            ,IE.DES_ITEM_ESTOQUE Descricao
	                            ,IE.CEST Cest
	                            ,IE.ITEM_ESTOQUE CodigoInterno
	                            ,coalesce((
			                            SELECT PRECO
			                            FROM PEC_TABELA_PRECO_ITEM ZZY
			                            INNER JOIN PEC_PARAMETRO PPZ ON (
					                            PPZ.EMPRESA = ZZY.EMPRESA
					                            AND PPZ.REVENDA = :Revenda
					                            AND PPZ.PRECO_PUBLICO_ATUAL = ZZY.TABELA
					                            )
			                            WHERE ZZY.EMPRESA = IE.EMPRESA
				                            AND ZZY.ITEM_ESTOQUE = IE.ITEM_ESTOQUE
			                            ), IE.PRECO_PUBLICO_ATUAL) PrecoPublico
	                            ,IE.ITEM_ESTOQUE_SUBSTITUTO
	                            ,IE.BASE_PIS BasePis
	                            ,IE.BASE_COFINS BaseCofins
	                            ,IE.CODIGO_TRIBUTACAO_E TributacaoEntrada
	                            ,IE.GRUPO Grupo
	                            ,IE.SUB_GRUPO
	                            ,IE.CATEGORIA Categoria
	                            ,IE.SUB_CATEGORIA SubCategoria
	                            ,IE.MARCA Marca
	                            ,CASE 
		                            WHEN (
				                            SELECT count(1)
				                            FROM PEC_ITEM_REVENDA PIR
				                            WHERE PIR.EMPRESA = IE.EMPRESA
					                            AND PIR.REVENDA = :Revenda
					                            AND PIR.ITEM_ESTOQUE = IE.ITEM_ESTOQUE
				                            ) = 0
			                            THEN NULL
		                            ELSE (
				                            SELECT coalesce(PIR.INTEGRA_ECOMMERCE, 'N')
				                            FROM PEC_ITEM_REVENDA PIR
				                            WHERE PIR.EMPRESA = IE.EMPRESA
					                            AND PIR.REVENDA = :Revenda
					                            AND PIR.ITEM_ESTOQUE = IE.ITEM_ESTOQUE
				                            )
		                            END INTEGRA_ECOMMERCE
	                            ,IE.ALTURA_ITEM
	                            ,IE.LARGURA_ITEM
	                            ,IE.COMPRIMENTO_ITEM
	                            ,IE.PESO_ITEM
	                            ,IE.POSICAO_FISCAL Ncm
	                            ,IE.PCT_PIS_IMPORTA PisImp
	                            ,IE.PCT_COFINS_IMPORTA CofinsImp
	                            ,IE.IMPOSTO_IMPORTACAO ImpostoImportacao
	                            ,IE.ALIQUOTA_IPI AliquotaIpi
	                            ,CTE.DES_CODIGO_TRIBUTACAO CodigoTributacaoEntrada
	                            ,IE.CODIGO_TRIBUTACAO_S TributacaoSaida
                                ,IE.CODIGO_TRIBUTACAO_BONIF TributacaoBonif
	                            ,CTS.DES_CODIGO_TRIBUTACAO CodigoTributacaoSaida
                                ,CTB.DES_CODIGO_TRIBUTACAO CodigoTributacaoBonif
	                            ,IR.ITEM_ESTOQUE ATUAL
	                            ,IR.ITEM_PUBLICO
                                ,IE.CODIGO_REFERENCIA_FABRICA CodigoReferenciaFabrica
                                ,PIR.LOCACAO_RUA Rua
                                ,PIR.LOCACAO_ESTANTE Estante
                                ,PIR.LOCACAO_PRATELEIRA Prateleira
                                ,PIR.LOCACAO_NUMERO Numero
                                ,PIR.LOCACAO_ZONA Zona
                                ,PIR.LOCACAO_RUA Rua
                                ,PIR.LOCACAO_ESTANTE Estante
                                ,PIR.LOCACAO_PRATELEIRA Prateleira
                                ,PIR.LOCACAO_NUMERO NumeroAlternativo
                                ,PIR.LOCACAO_ZONA ZonaAlternativa
                                ,PIR.LOCACAO_RUA RuaAlternativa
                                ,PIR.LOCACAO_ESTANTE EstanteAlternativa
                                ,PIR.LOCACAO_PRATELEIRA PrateleiraAlternativa
                                ,PIR.LOCACAO_NUMERO NumeroAlternativo
	                            ,IE.INDICE_LINXCOMMERCE IndiceBeltaroEcommerce";

            // The replacement cost stays null unless the user holds function 988. With it, the
            // CUSTO_REPOS database function is called, null is turned into 0 and the result is
            // cast to numeric(11,2). On SQL Server the function is called with the dbo schema
            // prefix.
            var custoReposicao = " ,null CustoReposicao";

            if (new FuncoesGerais().PermissaoFuncao(filtro.Usuario, 988, null))
            {
                if (DbContext.IsSqlServer())
                {
                    custoReposicao = " ,cast (coalesce(dbo.CUSTO_REPOS(IE.EMPRESA, :Revenda, IE.ITEM_ESTOQUE), 0) as numeric (11,2)) CustoReposicao ";
                }
                else
                {
                    custoReposicao = " ,cast (coalesce(CUSTO_REPOS(IE.EMPRESA, :Revenda, IE.ITEM_ESTOQUE),  0) as numeric (11,2)) CustoReposicao ";
                }
            }

            select = select + custoReposicao;

            // Filter clauses are added on top of the join conditions already in where. Any
            // parameter they reference must exist as a property on filtro.
            var comandSql = this.MontaSelectItemEstoque(filtro, select, from, where);

            // The filter itself is the parameter object, so properties changed above, such as an
            // appended "%", are the values actually bound.
            var lista = base.DbContext.ObterLista<PecItemEstoqueResumidoModel>(comandSql, filtro);

            if (where.Length == 0)
                throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.", string.Empty);

            // An empty result is an error for screen searches. In CSV mode the caller reports the
            // unmatched codes instead.
            if ((lista is null || lista.Count == 0) && !filtro.FiltrarItemPlanilha)
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", string.Empty);


            return lista;
        }

    }
}
