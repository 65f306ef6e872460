/*
 * Builds parts-catalog data for a company from database queries and fixed lists, and sends each
 * catalog to the remote promo API through IntegracaoBeltaroPromoModulo. Each public export reads
 * the company's parameter record for its CompanyId and builds a catalog URL. It then gathers items
 * from a private query or fixed list, wraps them in a RequestBaseModel and hands them to
 * ExportarCatalogosBeltaroPromo. The brand, family and category lists switch on columns of
 * GER_PARAMETRO_BELTARO_PROMO, and the item query builds its LEVEL and BRAND values with the same
 * CASE rules as those lists' codes. ExportarTodosCatalogos runs the exports in a fixed order and
 * stops at the first non-200 status, sending items last in parallel batches of 1000.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using MelveLin.DTO.Models.BeltaroPromo;
using MelveLin.DTO.Models.BeltaroPromo.Catalogos;
using MelveLin.DTO.Models.BeltaroPromo.Request;
using MelveLin.DTO.Models.BeltaroPromo.Response;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.BeltaroPromo.Integracao.Catalogos
{
    /// <summary>
    /// DbContext comes from BaseModulo through the constructor, and every private query in this
    /// class runs on it with the company passed as the :empresa bind parameter.
    /// </summary>
    public class PecaCatalogoModulo : BaseModulo
    {
        /// <summary>
        /// Used by every public export to load the company's parameter record, whose CompanyId goes
        /// into both the URL and the request body.
        /// </summary>
        private readonly GerParametroBeltaroPromoModulo promoParametrosModulo;
        /// <summary>
        /// Base path for every catalog URL. Each export appends /catalogs with companyId and the
        /// catalog name as query-string values.
        /// </summary>
        private const string CATALOGO_URL = "/promo/api/rest";

        /// <summary>
        /// SELECT-column fragment for items, with {0} filled by String.Format with the unit-price
        /// expression. Literal braces added here must be doubled. It ends with a comma, so the
        /// caller must append more columns. A prefix counts as absent when null or a single space.
        /// For example, UTILIZA_PREFIXO_EMPRESA 'S', PREFIXO_EMPRESA 'X', EMPRESA 12, PREFIXO_PECA
        /// 'P' and ITEM_ESTOQUE 345 give CODE 'X12-P-345'. LEVEL3 drops the company prefix when
        /// FAMILIA_PECA is IDENTIFICACAO_GRUPO, which matches the group codes built in
        /// _retornaListaPecGrupo.
        /// </summary>
        public const string SLQ_CAMPOS_ITEM_PECAS =
            " CASE WHEN GPLP.UTILIZA_PREFIXO_EMPRESA = 'S' AND COALESCE(GPLP.PREFIXO_EMPRESA, ' ') != ' '  \n" +
            "       \t                                                    THEN GPLP.PREFIXO_EMPRESA || CAST(GPLP.EMPRESA AS VARCHAR(6)) || '-'  \n" +
            "       \t                                                    ELSE ''  \n" +
            "                                                        END ||  \n" +
            "                                                        CASE WHEN COALESCE(GPLP.PREFIXO_PECA,' ') != ' '  \n" +
            "       \t                                                    THEN GPLP.PREFIXO_PECA || '-' || CASE WHEN GPLP.CAMPO_CODIGO_PECA = 'ITEM_ESTOQUE_PUB'  \n" +
            "       \t                                                                                        THEN PIE.ITEM_ESTOQUE_PUB  \n" +
            "       \t                                                                                        ELSE CAST(PIE.ITEM_ESTOQUE AS VARCHAR(8))  \n" +
            "       \t                                                                                    END  \n" +
            "       \t                                                    ELSE CASE WHEN GPLP.CAMPO_CODIGO_PECA = 'ITEM_ESTOQUE_PUB'  \n" +
            "       \t                                                            THEN PIE.ITEM_ESTOQUE_PUB  \n" +
            "       \t                                                            ELSE CAST(PIE.ITEM_ESTOQUE AS VARCHAR(8))  \n" +
            "       \t                                                        END  \n" +
            "                                                        END AS CODE,\n" +
            "                                                        {0} UNITPRICE,\n" +
            "                                                        'PEÇAS' LEVEL1,  \n" +
            "                                                        CASE WHEN COALESCE(GPLP.PREFIXO_PECA,' ') != ' '  \n" +
            "                                                            THEN CASE  \n" +
            "                                                                    WHEN GPLP.FAMILIA_PECA = 'IDENTIFICACAO' THEN GPLP.PREFIXO_PECA || '-' || PC.IDENTIFICACAO  \n" +
            "                                                                    WHEN GPLP.FAMILIA_PECA = 'TIPO_ITEM' THEN GPLP.PREFIXO_PECA || '-' || COALESCE(PC.TIPO_ITEM,'99')   \n" +
            "                                                                    WHEN GPLP.FAMILIA_PECA = 'CATEGORIA_CONTABIL' AND COALESCE(PC.CATEGORIA_CONTABIL,0) > 0 THEN GPLP.PREFIXO_PECA || '-' || CAST(PC.CATEGORIA_CONTABIL AS VARCHAR(3))  \n" +
            "                                                                    WHEN GPLP.FAMILIA_PECA = 'IDENTIFICACAO_GRUPO' THEN GPLP.PREFIXO_PECA || '-' || PG.IDENTIFICACAO_GRUPO  \n" +
            "                                                                    ELSE ''  \n" +
            "                                                                END  \n" +
            "                                                            ELSE CASE  \n" +
            "                                                                    WHEN GPLP.FAMILIA_PECA = 'IDENTIFICACAO' THEN PC.IDENTIFICACAO  \n" +
            "                                                                    WHEN GPLP.FAMILIA_PECA = 'TIPO_ITEM' THEN COALESCE(PC.TIPO_ITEM,'99')   \n" +
            "                                                                    WHEN GPLP.FAMILIA_PECA = 'CATEGORIA_CONTABIL' AND COALESCE(PC.CATEGORIA_CONTABIL,0) > 0 THEN CAST(PC.CATEGORIA_CONTABIL AS VARCHAR(3))  \n" +
            "                                                                    WHEN GPLP.FAMILIA_PECA = 'IDENTIFICACAO_GRUPO' THEN PG.IDENTIFICACAO_GRUPO  \n" +
            "                                                                    ELSE ''  \n" +
            "                                                                END  \n" +
            "                                                        END AS LEVEL2,  \n" +
            "                                                        CASE WHEN GPLP.UTILIZA_PREFIXO_EMPRESA = 'S' AND COALESCE(GPLP.PREFIXO_EMPRESA, ' ') != ' ' AND  GPLP.FAMILIA_PECA != 'IDENTIFICACAO_GRUPO'\n" +
            "       \t                                                    THEN GPLP.PREFIXO_EMPRESA || CAST(GPLP.EMPRESA AS VARCHAR(6)) || '-'  \n" +
            "       \t                                                    ELSE ''  \n" +
            "                                                        END ||  \n" +
            "                                                        CASE WHEN COALESCE(GPLP.PREFIXO_PECA,' ') != ' '  \n" +
            "       \t                                                    THEN CASE  \n" +
            "                                                                    WHEN GPLP.FAMILIA_PECA = 'IDENTIFICACAO_GRUPO' THEN GPLP.PREFIXO_PECA || '-' || PG.MARCA  || '-' || CAST(PG.GRUPO AS VARCHAR(3))\n" +
            "                                                                    ELSE GPLP.PREFIXO_PECA || '-' || CAST(PC.CATEGORIA AS VARCHAR(3))  \n" +
            "                                                                END  \n" +
            "       \t                                                    ELSE CASE  \n" +
            "                                                                    WHEN GPLP.FAMILIA_PECA = 'IDENTIFICACAO_GRUPO' THEN PG.MARCA  || '-' || CAST(PG.GRUPO AS VARCHAR(3))  \n" +
            "                                                                    ELSE CAST(PC.CATEGORIA AS VARCHAR(3))\n" +
            "                                                                END \n" +
            "                                                        END AS LEVEL3,\n" +
            "                                                        CASE WHEN COALESCE(GPLP.PREFIXO_PECA,' ') != ' '\n" +
            "       \t                                                    THEN GPLP.PREFIXO_PECA || '-' || PG.MARCA  || '-' || CAST(PG.GRUPO AS VARCHAR(3))\n" +
            "       \t                                                    ELSE PG.MARCA  || '-' || CAST(PG.GRUPO AS VARCHAR(3))\n" +
            "                                                        END AS LEVEL4,\n" +
            "                                                        PIF.CLIENTE SUPPLIER,  \n" +
            "                                                        CASE WHEN COALESCE(GPLP.PREFIXO_PECA,' ') != ' '  \n" +
            "                                                            THEN CASE  \n" +
            "                                                                    WHEN GPLP.MARCA_PECA = 'GER_MARCA' THEN GPLP.PREFIXO_PECA || '-' || PIE.MARCA  \n" +
            "                                                                    WHEN GPLP.MARCA_PECA = 'PEC_FABRICANTE' AND COALESCE(PIE.CODIGO_FABRICANTE,0) > 0 THEN GPLP.PREFIXO_PECA || '-' || CAST(PIE.CODIGO_FABRICANTE AS VARCHAR(7))  \n" +
            "                                                                    ELSE ''  \n" +
            "                                                                END  \n" +
            "                                                            ELSE CASE  \n" +
            "                                                                    WHEN GPLP.MARCA_PECA = 'GER_MARCA' THEN PIE.MARCA  \n" +
            "                                                                    WHEN GPLP.MARCA_PECA = 'PEC_FABRICANTE' AND COALESCE(PIE.CODIGO_FABRICANTE,0) > 0 THEN CAST(PIE.CODIGO_FABRICANTE AS VARCHAR(7))  \n" +
            "                                                                    ELSE ''  \n" +
            "                                                                END  \n" +
            "                                                        END AS BRAND, ";

        #region construtores

        /// <summary>
        /// Chains to the context constructor with null, so the parameter module is built from
        /// whatever DbContext the base exposes after receiving null.
        /// </summary>
        public PecaCatalogoModulo() : this(null) { }

        public PecaCatalogoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Built from this.DbContext after the base constructor has run, so both modules work
            // on the same context.
            this.promoParametrosModulo = new GerParametroBeltaroPromoModulo(this.DbContext);
        }

        #endregion

        #region metodos privados

        /// <summary>
        /// Returns one row per distinct stock item of the company that has a public code. The inner
        /// joins drop items that have no parameter row, no matching category or no matching group.
        /// The supplier subquery keeps max(FORNECEDOR) per item, so each item gets at most one
        /// supplier, and that supplier is null when the item has none.
        /// </summary>
        private IList<CatalogItemModel> _retornaListaPecas(int empresa)
        {
            // The shared fragment is filled with PIE.PRECO_PUBLICO_ATUAL as UNITPRICE. The name
            // column then uses ITEM_ESTOQUE_PUB or DES_ITEM_ESTOQUE depending on
            // CAMPO_DESCRICAO_PECA.
            var pSql = "select DISTINCT 'IU' operation,\n" +
                                $"{String.Format(SLQ_CAMPOS_ITEM_PECAS,"PIE.PRECO_PUBLICO_ATUAL")}\n" +
                                " CASE  \n" +
                                "    WHEN GPLP.CAMPO_DESCRICAO_PECA = 'ITEM_ESTOQUE_PUB' THEN PIE.ITEM_ESTOQUE_PUB   \n" +
                                "    ELSE PIE.DES_ITEM_ESTOQUE \n" +
                                "END AS name,  \n" +
								"				PIE.UTILIZACAO_ITEM detail,  \n" +
								"				PIE.DESCR_LONGA sublinea1  \n" +
								"			from PEC_ITEM_ESTOQUE PIE  \n" +
								"			inner join GER_PARAMETRO_BELTARO_PROMO GPLP on (GPLP.EMPRESA = PIE.EMPRESA)  \n" +
								"			inner join PEC_CATEGORIA PC on (PC.EMPRESA = PIE.EMPRESA and PC.CATEGORIA = PIE.CATEGORIA)  \n" +
							"		INNER JOIN PEC_GRUPO PG ON (PG.MARCA = PIE.MARCA AND PG.GRUPO = PIE.GRUPO)  \n" +
								"			left join (select max(PIF.FORNECEDOR) CLIENTE,  \n" +
								"								        PIF.EMPRESA,  \n" +
								"								        PIF.ITEM_ESTOQUE  \n" +
								"							from PEC_ITEM_FORNECEDOR PIF  \n" +
								"							group by PIF.EMPRESA, PIF.ITEM_ESTOQUE  \n" +
								"							) PIF on (PIF.EMPRESA = PIE.EMPRESA and PIF.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)  \n" +
								"			where PIE.EMPRESA = :empresa  \n" +
								"			and PIE.ITEM_ESTOQUE_PUB is not null ";

            // The anonymous object's empresa property supplies the :empresa bind parameter.
            return DbContext.ObterLista<CatalogItemModel>(pSql, new { empresa = empresa });
        }


        /// <summary>
        /// Fixed list of two departments. The item query always sets LEVEL1 to 'PEÇAS', which
        /// matches the first code here.
        /// </summary>
        private IList<CatalogDepartmentModel> _retornarListaDepartamentos()
        {
            return new List<CatalogDepartmentModel>() {
                new CatalogDepartmentModel() {
                    Code = "PEÇAS",
                    Name = "PEÇAS",
                    Operation = "IU"
                },
                new CatalogDepartmentModel() {
                    Code = "SERVIÇOS",
                    Name = "SERVIÇOS",
                    Operation = "IU"
                }
            };
        }

        /// <summary>
        /// Picks the brand source from MARCA_PECA. 'GER_MARCA' uses the brand table and
        /// 'PEC_FABRICANTE' the manufacturer table. Any other value, including null, leaves the
        /// list empty, and the empty list is still exported.
        /// </summary>
        private IList<CatalogBrandModel> _retornarListaMarcaPeca(int empresa)
        {
            var listaRetorno = new List<CatalogBrandModel>();

            var parametroMarca = obterParametroMarca(empresa);

            // A null string matches no case here, so it falls through to the empty list.
            switch (parametroMarca)
            {
                case "GER_MARCA":
                    listaRetorno = _retornarListaMarcas(empresa).ToList();
                    break;
                case "PEC_FABRICANTE":
                    listaRetorno = _retornaListaFabricantePeca(empresa).ToList();
                    break;
            }

            return listaRetorno;
        }

        /// <summary>
        /// Reads the company's MARCA_PECA setting. The item query's BRAND column switches on the
        /// same column, so brand codes and item brands follow one rule.
        /// </summary>
        private string obterParametroMarca(int empresa)
        {
            var pSql = "select MARCA_PECA                        \n" +
                       "from  GER_PARAMETRO_BELTARO_PROMO \n" +
                       "where EMPRESA = :empresa  ";

            return DbContext.ExecuteScalar<string>(pSql, new { empresa = empresa });
        }

        /// <summary>
        /// GER_MARCA is cross-joined with the company's parameter row, so every brand is listed
        /// whatever its company. For example, PREFIXO_PECA 'P' and MARCA 'ABC' give code 'P-ABC',
        /// the same form as BRAND in the item query.
        /// </summary>
        private IList<CatalogBrandModel> _retornarListaMarcas(int empresa)
        {
            var pSql = "select DISTINCT 'IU' operation, \n" +
                        $"case when coalesce(GPLP.PREFIXO_PECA,' ') <> ' ' \n" +
        	            $"then GPLP.PREFIXO_PECA || '-' || GM.MARCA\n" +
        	            $"else GM.MARCA end as code,\n" +
                        $"GM.NOME_MARCA description  \n" +
                        $"from GER_MARCA GM, GER_PARAMETRO_BELTARO_PROMO GPLP\n" +
                        $"where GPLP.EMPRESA = :empresa";

            return DbContext.ObterLista<CatalogBrandModel>(pSql, new { empresa = empresa });
        }

        /// <summary>
        /// Lists every manufacturer, cross-joined with the company's parameter row. For example,
        /// PREFIXO_PECA 'P' and code 42 give 'P-42'. The item query only fills BRAND from the
        /// manufacturer when CODIGO_FABRICANTE is above zero, so items with zero or null get an
        /// empty brand.
        /// </summary>
        private IList<CatalogBrandModel> _retornaListaFabricantePeca(int empresa)
        {
            var pSql = "select DISTINCT 'IU' operation, \n" +
                      $"case when COALESCE(GPLP.PREFIXO_PECA,' ') <> ' ' \n" +
        	          $"then GPLP.PREFIXO_PECA || '-' || cast(PF.CODIGO_FABRICANTE as VARCHAR(7)) \n" +
        	          $"else cast(PF.CODIGO_FABRICANTE as VARCHAR(7)) \n" +
                      $"end as code, \n" +
                      $"PF.NOME_FABRICANTE description \n" +
                      $"from PEC_FABRICANTE PF, GER_PARAMETRO_BELTARO_PROMO GPLP \n" +
                      $"where GPLP.EMPRESA = :empresa  ";

            return DbContext.ObterLista<CatalogBrandModel>(pSql, new { empresa = empresa });
        }

        /// <summary>
        /// Picks the family source from FAMILIA_PECA. Three values map to fixed lists, and
        /// everything else goes to the accounting-category query.
        /// </summary>
        private IList<CatalogFamilyModel> _retornarListaFamiliaPeca(int empresa)
        {
            var listaRetorno = new List<CatalogFamilyModel>();
            
            var parametroFamilia = obterParametroFamilia(empresa);

            switch (parametroFamilia)
            {
                case "IDENTIFICACAO":
                    listaRetorno = _retornarListaFamiliaPecaIdentificacao().ToList();
                    break;
                case "IDENTIFICACAO_GRUPO":
                    listaRetorno = _retornarListaFamiliaPecaIdentificacaoGrupo().ToList();
                    break;
                case "TIPO_ITEM":
                    listaRetorno = _retornarListaFamiliaPecaTipoItem().ToList();
                    break;
                default:
                    // Covers 'CATEGORIA_CONTABIL', null and any unlisted value alike.
                    listaRetorno = _retornaListaFamniliaPecaContabil(empresa).ToList();
                    break;
            }

            return listaRetorno;
        }

        private string obterParametroFamilia(int empresa)
        {
            var pSql = "select FAMILIA_PECA                        \n" +
                       "from  GER_PARAMETRO_BELTARO_PROMO \n" +
                       "where EMPRESA = :empresa  ";

            return DbContext.ExecuteScalar<string>(pSql, new { empresa = empresa });
        }
        /// <summary>
        /// Fixed family codes for the IDENTIFICACAO setting. The item and category queries take
        /// LEVEL2 and familyCode from PC.IDENTIFICACAO under that setting.
        /// </summary>
        private IList<CatalogFamilyModel> _retornarListaFamiliaPecaIdentificacao()
        {
            return new List<CatalogFamilyModel>() {
                new CatalogFamilyModel() {
                    Code = "P",
                    Name = "Peças",
                    Operation = "IU"
                },
                new CatalogFamilyModel() {
                    Code = "A",
                    Name = "Acessorios",
                    Operation = "IU"
                },
                new CatalogFamilyModel() {
                    Code = "L",
                    Name = "Lubrificantes",
                    Operation = "IU"
                },
                new CatalogFamilyModel() {
                    Code = "C",
                    Name = "Combustiveis",
                    Operation = "IU"
                },
                new CatalogFamilyModel() {
                    Code = "O",
                    Name = "Outros",
                    Operation = "IU"
                }
            };
        }

        /// <summary>
        /// Fixed family codes for the IDENTIFICACAO_GRUPO setting. The item and group queries read
        /// these from PG.IDENTIFICACAO_GRUPO, and this list has no "C" entry.
        /// </summary>
        private IList<CatalogFamilyModel> _retornarListaFamiliaPecaIdentificacaoGrupo()
        {
            return new List<CatalogFamilyModel>() {
                new CatalogFamilyModel() {
                    Code = "P",
                    Name = "Peças",
                    Operation = "IU"
                },
                new CatalogFamilyModel() {
                    Code = "A",
                    Name = "Acessorios",
                    Operation = "IU"
                },
                new CatalogFamilyModel() {
                    Code = "L",
                    Name = "Lubrificantes",
                    Operation = "IU"
                },
                new CatalogFamilyModel() {
                    Code = "O",
                    Name = "Outros",
                    Operation = "IU"
                }
            };
        }

        /// <summary>
        /// Fixed two-digit codes for the TIPO_ITEM setting. The "99" entry matches the
        /// COALESCE(PC.TIPO_ITEM,'99') used by the item and category queries, so a category with no
        /// type still maps to a listed family.
        /// </summary>
        private IList<CatalogFamilyModel> _retornarListaFamiliaPecaTipoItem()
        {
            return new List<CatalogFamilyModel>() {
                new CatalogFamilyModel() {
                    Code = "00",
                    Name = "MERCADORIA PARA REVENDA",
                    Operation = "IU"
                },
                new CatalogFamilyModel() {
                    Code = "01",
                    Name = "MATÉRIA-PRIMA",
                    Operation = "IU"
                },
                new CatalogFamilyModel() {
                    Code = "02",
                    Name = "EMBALAGEM",
                    Operation = "IU"
                },
                new CatalogFamilyModel() {
                    Code = "03",
                    Name = "PRODUTO EM PROCESSO",
                    Operation = "IU"
                },
                new CatalogFamilyModel() {
                    Code = "04",
                    Name = "PRODUTO ACABADO",
                    Operation = "IU"
                },
                new CatalogFamilyModel() {
                    Code = "05",
                    Name = "SUBPRODUTO",
                    Operation = "IU"
                },
                new CatalogFamilyModel() {
                    Code = "06",
                    Name = "PRODUTO INTERMEDIÁRIO",
                    Operation = "IU"
                },
                new CatalogFamilyModel() {
                    Code = "07",
                    Name = "MATERIAL DE USO E CONSUMO",
                    Operation = "IU"
                },
                new CatalogFamilyModel() {
                    Code = "08",
                    Name = "ATIVO IMOBILIZADO",
                    Operation = "IU"
                },
                new CatalogFamilyModel() {
                    Code = "09",
                    Name = "SERVICOS",
                    Operation = "IU"
                },
                new CatalogFamilyModel() {
                    Code = "10",
                    Name = "OUTROS INSUMOS",
                    Operation = "IU"
                },
                new CatalogFamilyModel() {
                    Code = "99",
                    Name = "OUTRAS",
                    Operation = "IU"
                }
            };
        }

        /// <summary>
        /// Returns the accounting categories of the given company only, with its prefixes.
        /// </summary>
        private IList<CatalogFamilyModel> _retornaListaFamniliaPecaContabil(int empresa)
        {
            // The inner join keeps rows only when the company has a parameter row. For example,
            // PREFIXO_PECA 'P' and CATEGORIA 7 give 'P-7'. Items take this code as LEVEL2 only
            // when CATEGORIA_CONTABIL is above zero, and otherwise get an empty LEVEL2.
            var pSql = "select DISTINCT 'IU' operation, \n" +
                      "case when COALESCE(GPLP.PREFIXO_PECA,' ') <> ' ' \n" +
        	          "then GPLP.PREFIXO_PECA || '-' || cast(CCC.CATEGORIA as VARCHAR(3)) \n" +
        	          "else cast(CCC.CATEGORIA as VARCHAR(3)) \n" +
                      "end as code, \n" +
                      "CCC.DES_CATEGORIA name\n" +
                      "from CTB_CATEGORIA_CONTABIL CCC\n" +
                      "inner join GER_PARAMETRO_BELTARO_PROMO GPLP on(GPLP.EMPRESA = CCC.EMPRESA)\n" +
                      "where CCC.EMPRESA = :empresa";

            return DbContext.ObterLista<CatalogFamilyModel>(pSql, new { empresa = empresa });
        }

        /// <summary>
        /// Sends brand groups as categories when the company's FAMILIA_PECA is IDENTIFICACAO_GRUPO,
        /// and part categories otherwise. This is the same condition the item query's LEVEL3
        /// switches on.
        /// </summary>
        private IList<CatalogCategoryModel> _retornaListaCategoria(int empresa)
        {
            var pSql = "SELECT count(0) FROM GER_PARAMETRO_BELTARO_PROMO GPLP WHERE GPLP.EMPRESA = :empresa AND  GPLP.FAMILIA_PECA = 'IDENTIFICACAO_GRUPO'";

            // Gives 0 when the company has no parameter row or uses another family setting, and
            // either case leads to the part-category list.
            var temEmpresaGroup = DbContext.ExecuteScalar<int>(pSql, new { empresa = empresa });
            if(temEmpresaGroup > 0)
            {
                return _retornaListaPecGrupo(empresa);
            }
            else
            {
                return _retornaListaPecCategoria(empresa);
            }

        }


        /// <summary>
        /// The code column follows the item query's LEVEL3 for the non-group case: the optional
        /// company prefix, the optional part prefix, then the category. For example, 'S', 'X', 12,
        /// 'P' and category 3 give 'X12-P-3'. familyCode follows LEVEL2, without the
        /// IDENTIFICACAO_GRUPO branch, because that setting is routed to the group list instead.
        /// </summary>
        private IList<CatalogCategoryModel> _retornaListaPecCategoria(int empresa)
        {
            var pSql = "select DISTINCT 'IU' operation, \n" +
                               "case when GPLP.UTILIZA_PREFIXO_EMPRESA = 'S' and coalesce(GPLP.PREFIXO_EMPRESA, '') != ' ' \n" +
        	                          "then GPLP.PREFIXO_EMPRESA || cast(GPLP.EMPRESA as VARCHAR(6)) || '-' \n" +
        	                          "else '' \n" +
                               "end || \n" +
                               "case when COALESCE(GPLP.PREFIXO_PECA,'') != ' ' \n" +
        	                          "then GPLP.PREFIXO_PECA || '-' || cast(PC.CATEGORIA as VARCHAR(3)) \n" +
        	                          "else cast(PC.CATEGORIA as VARCHAR(3)) \n" +
                               "end as code, \n" +
                               "PC.DES_CATEGORIA name, \n" +
                               "CASE WHEN COALESCE(GPLP.PREFIXO_PECA,' ') != ' '  \n" +
                                  "THEN CASE  \n" +
                                          "WHEN GPLP.FAMILIA_PECA = 'IDENTIFICACAO' THEN GPLP.PREFIXO_PECA || '-' || PC.IDENTIFICACAO  \n" +
                                          "WHEN GPLP.FAMILIA_PECA = 'TIPO_ITEM' THEN GPLP.PREFIXO_PECA || '-' || COALESCE(PC.TIPO_ITEM,'99')   \n" +
                                          "WHEN GPLP.FAMILIA_PECA = 'CATEGORIA_CONTABIL' AND COALESCE(PC.CATEGORIA_CONTABIL,0) > 0 THEN GPLP.PREFIXO_PECA || '-' || CAST(PC.CATEGORIA_CONTABIL AS VARCHAR(3))  \n" +
                                          "ELSE ''  \n" +
                                       "END  \n" +
                                  "ELSE CASE  \n" +
                                          "WHEN GPLP.FAMILIA_PECA = 'IDENTIFICACAO' THEN PC.IDENTIFICACAO  \n" +
                                          "WHEN GPLP.FAMILIA_PECA = 'TIPO_ITEM' THEN COALESCE(PC.TIPO_ITEM,'99')   \n" +
                                          "WHEN GPLP.FAMILIA_PECA = 'CATEGORIA_CONTABIL' AND COALESCE(PC.CATEGORIA_CONTABIL,0) > 0 THEN CAST(PC.CATEGORIA_CONTABIL AS VARCHAR(3))  \n" +
                                          "ELSE ''  \n" +
                                       "END  \n" +
                               "END AS familyCode \n" +
                        "from PEC_CATEGORIA PC \n" +
                        "inner join GER_PARAMETRO_BELTARO_PROMO GPLP on (GPLP.EMPRESA = PC.EMPRESA)\n" +
                        "where  PC.EMPRESA = :empresa";

            return DbContext.ObterLista<CatalogCategoryModel>(pSql, new { empresa = empresa });
        }

        /// <summary>
        /// The join condition only ties the parameter row to :empresa, so every PEC_GRUPO row is
        /// returned whatever its brand. For example, PREFIXO_PECA 'P', MARCA 'ABC' and GRUPO 5 give
        /// code 'P-ABC-5', matching LEVEL3 and LEVEL4 in the item query. familyCode is empty unless
        /// FAMILIA_PECA is IDENTIFICACAO_GRUPO.
        /// </summary>
        private IList<CatalogCategoryModel> _retornaListaPecGrupo(int empresa)
        {
            var pSql = "select DISTINCT 'IU' operation, \n" +
                               "CASE WHEN COALESCE(GPLP.PREFIXO_PECA,' ') != ' ' \n" +
        	                       "THEN GPLP.PREFIXO_PECA || '-' || PG.MARCA  || '-' || CAST(PG.GRUPO AS VARCHAR(3)) \n" +
        	                       "ELSE PG.MARCA  || '-' || CAST(PG.GRUPO AS VARCHAR(3)) \n" +
                               "END AS code, \n" +
                               "PG.DES_GRUPO name, \n" +
                               "CASE WHEN COALESCE(GPLP.PREFIXO_PECA,' ') != ' '  \n" +
                                  "THEN CASE  \n" +
                                          "WHEN GPLP.FAMILIA_PECA = 'IDENTIFICACAO_GRUPO' THEN GPLP.PREFIXO_PECA || '-' || PG.IDENTIFICACAO_GRUPO  \n" +
                                          "ELSE ''  \n" +
                                       "END  \n" +
                                  "ELSE CASE  \n" +
                                          "WHEN GPLP.FAMILIA_PECA = 'IDENTIFICACAO_GRUPO' THEN PG.IDENTIFICACAO_GRUPO    \n" +
                                          "ELSE ''  \n" +
                                       "END  \n" +
                               "END AS familyCode \n" +
                        "from PEC_GRUPO PG\n" +
                        "inner join GER_PARAMETRO_BELTARO_PROMO GPLP on (GPLP.EMPRESA = :empresa)";

            return DbContext.ObterLista<CatalogCategoryModel>(pSql, new { empresa = empresa });
        }

        /// <summary>
        /// Lists every customer referenced as a supplier in PEC_ITEM_FORNECEDOR, with no company
        /// filter and no bind parameter. DISTINCT removes duplicates for suppliers of many items.
        /// The code is the customer number cast to VARCHAR(8).
        /// </summary>
        private IList<CatalogSupplierModel> _retornaListaFornecedores()
        {
            var pSql = "select DISTINCT 'IU' operation, \n" +
                        "cast(FC.CLIENTE as VARCHAR(8)) as code, \n" +
                        "FC.NOME name\n" +
                        "from PEC_ITEM_FORNECEDOR PIF\n" +
                        "inner\n" +
                        "join FAT_CLIENTE FC on (FC.CLIENTE = PIF.FORNECEDOR)";

            return DbContext.ObterLista<CatalogSupplierModel>(pSql);
        }

        #endregion

        #region metodos publicos

        /// <summary>
        /// Every catalog export follows this pattern: load parameters, build the URL, collect
        /// items, wrap them and send. parametros.CompanyId is read without a null check, so
        /// ObterRegistro must return a record for request.Empresa.
        /// </summary>
        public BeltaroPromoResponseModel ExportarDepartamentos(ExportacaoBaseRequest request)
        {
            // A new integration module is built from the request for each export call.
            var integracao = new IntegracaoBeltaroPromoModulo(request);
            var parametros = this.promoParametrosModulo.ObterRegistro(request.Empresa);
            // For example, CompanyId 77 gives
            // "/promo/api/rest/catalogs?companyId=77&catalog=catalogDepartment".
            var url = $"{CATALOGO_URL}/catalogs?companyId={parametros.CompanyId}&catalog=catalogDepartment";

            var request_departamento = _retornarListaDepartamentos();

            var requestBase = new RequestBaseModel<CatalogDepartmentModel>() {
                Catalog = "catalogDepartment",
                CompanyId = parametros.CompanyId,
                Parametros = new List<ParametrosRequest>() { 
                    new ParametrosRequest()
                    {
                        // The flag is sent as the string "true". Item batches in ExportarPecas
                        // send an empty parameter list instead.
                        DeleteAllCollectionFirst = "true"
                    }
                },
                Items = request_departamento
            };
            return integracao.ExportarCatalogosBeltaroPromo<CatalogDepartmentModel>(requestBase, request, url);
        }

        /// <summary>
        /// Same flow as the department export. The items come from the brand source chosen by
        /// MARCA_PECA.
        /// </summary>
        public BeltaroPromoResponseModel ExportarMarcas(ExportacaoBaseRequest request)
        {
            var integracao = new IntegracaoBeltaroPromoModulo(request);
            var parametros = this.promoParametrosModulo.ObterRegistro(request.Empresa);
            var url = $"{CATALOGO_URL}/catalogs?companyId={parametros.CompanyId}&catalog=catalogBrand";

            // May be empty when MARCA_PECA matches neither source, and the request is sent anyway.
            var request_marcas = _retornarListaMarcaPeca(request.Empresa);

            var requestBase = new RequestBaseModel<CatalogBrandModel>()
            {
                Catalog = "catalogBrand",
                CompanyId = parametros.CompanyId,
                Parametros = new List<ParametrosRequest>()
                {
                    new ParametrosRequest()
                    {
                        DeleteAllCollectionFirst = "true"
                    }
                },
                Items = request_marcas
            };
            return integracao.ExportarCatalogosBeltaroPromo<CatalogBrandModel>(requestBase, request, url);
        }

        /// <summary>
        /// Same flow as the department export. The items come from the family source chosen by
        /// FAMILIA_PECA.
        /// </summary>
        public BeltaroPromoResponseModel ExportarFamilias(ExportacaoBaseRequest request)
        {
            var integracao = new IntegracaoBeltaroPromoModulo(request);
            var parametros = this.promoParametrosModulo.ObterRegistro(request.Empresa);
            var url = $"{CATALOGO_URL}/catalogs?companyId={parametros.CompanyId}&catalog=catalogFamily";

            var request_familias = _retornarListaFamiliaPeca(request.Empresa);

            var requestBase = new RequestBaseModel<CatalogFamilyModel>()
            {
                Catalog = "catalogFamily",
                CompanyId = parametros.CompanyId,
                Parametros = new List<ParametrosRequest>()
                {
                    new ParametrosRequest()
                    {
                        DeleteAllCollectionFirst = "true"
                    }
                },
                Items = request_familias
            };
            return integracao.ExportarCatalogosBeltaroPromo<CatalogFamilyModel>(requestBase, request, url);
        }

        /// <summary>
        /// Same flow as the department export. The items are groups or part categories, depending
        /// on FAMILIA_PECA.
        /// </summary>
        public BeltaroPromoResponseModel ExportarCategorias(ExportacaoBaseRequest request)
        {
            var integracao = new IntegracaoBeltaroPromoModulo(request);
            var parametros = this.promoParametrosModulo.ObterRegistro(request.Empresa);
            var url = $"{CATALOGO_URL}/catalogs?companyId={parametros.CompanyId}&catalog=catalogCategory";

            var request_categorias = _retornaListaCategoria(request.Empresa);

            var requestBase = new RequestBaseModel<CatalogCategoryModel>()
            {
                Catalog = "catalogCategory",
                CompanyId = parametros.CompanyId,
                Parametros = new List<ParametrosRequest>()
                {
                    new ParametrosRequest()
                    {
                        DeleteAllCollectionFirst = "true"
                    }
                },
                Items = request_categorias
            };
            return integracao.ExportarCatalogosBeltaroPromo<CatalogCategoryModel>(requestBase, request, url);
        }

        /// <summary>
        /// Same flow as the department export. The supplier list is not filtered by
        /// request.Empresa, and only the URL and CompanyId carry the company.
        /// </summary>
        public BeltaroPromoResponseModel ExportarFornecedores(ExportacaoBaseRequest request)
        {
            var integracao = new IntegracaoBeltaroPromoModulo(request);
            var parametros = this.promoParametrosModulo.ObterRegistro(request.Empresa);
            var url = $"{CATALOGO_URL}/catalogs?companyId={parametros.CompanyId}&catalog=catalogSupplier";

            var request_fornecedores = _retornaListaFornecedores();

            var requestBase = new RequestBaseModel<CatalogSupplierModel>()
            {
                Catalog = "catalogSupplier",
                CompanyId = parametros.CompanyId,
                Parametros = new List<ParametrosRequest>()
                {
                    new ParametrosRequest()
                    {
                        DeleteAllCollectionFirst = "true"
                    }
                },
                Items = request_fornecedores
            };
            return integracao.ExportarCatalogosBeltaroPromo<CatalogSupplierModel>(requestBase, request, url);
        }

        /// <summary>
        /// Loads all items once, then sends them in slices of up to 1000 per request.
        /// </summary>
        public async Task<BeltaroPromoResponseModel> ExportarPecas(ExportacaoBaseRequest request)
        {
            var integracao = new IntegracaoBeltaroPromoModulo(request);
            var parametros = this.promoParametrosModulo.ObterRegistro(request.Empresa);
            var url = $"{CATALOGO_URL}/catalogs?companyId={parametros.CompanyId}&catalog=catalogItem";

            var lista = _retornaListaPecas(request.Empresa);
            int c = 0;
            // Batch count is the ceiling of count / 1000. For example, 2500 items give 3 batches
            // of 1000, 1000 and 500. With zero items the count is 0, no request is sent, and the
            // method reports success.
            c = (int)Math.Ceiling((double)lista.Count() / 1000);
            // Each batch runs on the thread pool at the same time. All batches share one
            // integracao instance and the same item list, which they only read. Task.WhenAll
            // returns the responses in batch order, whatever order they finish in.
            var respostas = await Task.WhenAll(Enumerable.Range(0, c).Select(i =>
            Task.Run(() =>
            {
                var requestBase = new RequestBaseModel<CatalogItemModel>()
                {
                    Catalog = "catalogItem",
                    CompanyId = parametros.CompanyId,
                    Parametros = new List<ParametrosRequest>(),
                    Items = lista.Skip(i * 1000).Take(1000).ToList()
                };
                return integracao.ExportarCatalogosBeltaroPromo<CatalogItemModel>(requestBase, request, url);
            })));
            // A batch response whose status is not 200 is returned as is. Otherwise success is reported.
            var falha = respostas.FirstOrDefault(r => r.Status != 200);
            // Only the first failed response in batch order is returned. Other batches may already
            // have been accepted by then.
            if (falha != null)
            {
                return falha;
            }
            // The success response is built locally and not taken from any batch response.
            return new BeltaroPromoResponseModel()
            {
                Status = 200,
                Detail = new BeltaroPromoDetailResponseModel()
                {
                    Detail = "Exportação do catálogo de peças realizada com sucesso."
                }
            };
           
        }

        /// <summary>
        /// Runs the exports in a fixed order: departments, brands, families, categories, suppliers,
        /// then items. The first non-200 status is returned at once, and later catalogs are
        /// skipped.
        /// </summary>
        public BeltaroPromoResponseModel ExportarTodosCatalogos(ExportacaoBaseRequest request)
        {

            var retorno = ExportarDepartamentos(request);
            if (retorno.Status != 200)
            {
                return retorno;
            }
            retorno = ExportarMarcas(request);
            if (retorno.Status != 200)
            {
                return retorno;
            }
            retorno = ExportarFamilias(request);
            if (retorno.Status != 200)
            {
                return retorno;
            }
            retorno = ExportarCategorias(request);
            if (retorno.Status != 200)
            {
                return retorno;
            }
            retorno = ExportarFornecedores(request);
            if (retorno.Status != 200)
            {
                return retorno;
            }
            // An exception in any batch surfaces through .Result wrapped in an AggregateException.
            var pecas = ExportarPecas(request);
            //Will block the current thread until the task is completed.
            return pecas.Result;
        }

        #endregion
    }
}
