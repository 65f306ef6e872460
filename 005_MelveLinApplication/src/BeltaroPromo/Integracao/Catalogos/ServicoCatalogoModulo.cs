/*
 * Exports one company's workshop catalog to the promotions platform as five catalogs: service
 * items, categories, families, brands and vehicle models. Each catalog is read with its own SQL
 * query, and each export method then posts it to the platform's catalogs endpoint through
 * IntegracaoBeltaroPromoModulo. Every export first reads the company's parameter record to get
 * CompanyId, which goes into both the URL and the request body. Service items and models are sent
 * in parallel batches of 1000. Categories, families and brands go in one request that sets
 * DeleteAllCollectionFirst. ExportarTodosCatalogos runs all five in a fixed order and returns the
 * first response whose status is not 200.
 */
using MelveLin.DTO.Models.BeltaroPromo.Catalogos;
using MelveLin.DTO.Models.BeltaroPromo.Request;
using MelveLin.DTO.Models.BeltaroPromo.Response;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Modulos;
using System.Net.Http;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.BeltaroPromo;
using System;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using MelveLin.Infra.Enum;
using System.Text.Json;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils;

namespace MelveLin.Application.BeltaroPromo.Integracao.Catalogos
{
    /// <summary>
    /// Exports one company's workshop catalog to the promotions platform. Every query keys on the
    /// company's GER_PARAMETRO_BELTARO_PROMO row through an inner join, so a company without that
    /// row yields empty lists.
    /// </summary>
    public class ServicoCatalogoModulo : BaseModulo
    {
        #region Atributos e Construtor
        private readonly FatSegmentoModulo segmentoModulo;
        /// <summary>
        /// Source of the per-company parameter record whose CompanyId every export puts into its
        /// URL and request body.
        /// </summary>
        private readonly GerParametroBeltaroPromoModulo promoParametrosModulo;

        /// <summary>
        /// Base path shared by every export; each method appends /catalogs plus the companyId and
        /// catalog query values.
        /// </summary>
        private const string CATALOGO_URL = "/promo/api/rest";
        public ServicoCatalogoModulo() : this(null) { }
        public ServicoCatalogoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            segmentoModulo = new FatSegmentoModulo();
            // Uses this.DbContext, which is already set by the base constructor, so the parameter
            // reads and the catalog queries share one context.
            promoParametrosModulo = new GerParametroBeltaroPromoModulo(this.DbContext);
        }
        /// <summary>
        /// Service item codes are built from an optional company prefix, an optional service
        /// prefix, the service model and the service number. Example: UTILIZA_PREFIXO_EMPRESA 'S',
        /// PREFIXO_EMPRESA 'AB', EMPRESA 12, PREFIXO_SERVICO 'SV', MODELO_SERVICO 'M01' and SERVICO
        /// 345 give 'AB12-SV-M01-345'. With both prefixes blank the code is 'M01-345'.
        /// </summary>
        private IList<CatalogItemModel> _retornaServicos(int empresa)
        {
            // level2 uses the same formula as the family code, and level3 the same as the category
            // code, so each item points at rows from the other exports. unitprice falls back from
            // the service price to OFI_PARAMETRO.VAL_TEMPOS, then to 0. The inner joins on
            // OFI_PARAMETRO (REVENDA = 1 only), OFI_MAODEOBRA and the category drop services that
            // lack any of those rows. brand is null when the left-joined model, family or brand is
            // missing.
            var sql = $@"   select DISTINCT 'IU' operation, 
                           case when GPLP.UTILIZA_PREFIXO_EMPRESA = 'S' and coalesce(GPLP.PREFIXO_EMPRESA, ' ') != ' '
                                 then GPLP.PREFIXO_EMPRESA || cast(GPLP.EMPRESA as VARCHAR(6)) || '-'
                                 else ''
                           end ||
                           case when COALESCE(GPLP.PREFIXO_SERVICO,' ') != ' '
                                 then GPLP.PREFIXO_SERVICO || '-'
                                 else ''
                           end ||
                           OS.MODELO_SERVICO || '-' ||
                           cast(OS.SERVICO as VARCHAR(7)) as code, 
                           CASE WHEN GPLP.CAMPO_DESCRICAO_SERVICO = 'DES_RESUMIDA'
                              THEN OM.DES_RESUMIDA
                              ELSE OM.MAODEOBRA
                           END AS name,
                           COALESCE(OS.VAL_SERVICO_UNITARIO, COALESCE(OP.VAL_TEMPOS, 0)) as unitprice, 
                           'SERVIÇOS' as level1, --departamento
                           case when COALESCE(GPLP.PREFIXO_SERVICO,' ') != ' '
                                 then GPLP.PREFIXO_SERVICO || '-' || COALESCE(OCS.IDENTIFICACAO, 'Indefinido')
                                 else COALESCE(OCS.IDENTIFICACAO, 'Indefinido')
                           end as level2, 
                           case when GPLP.UTILIZA_PREFIXO_EMPRESA = 'S' and coalesce(GPLP.PREFIXO_EMPRESA, ' ') != ' '
                                 then GPLP.PREFIXO_EMPRESA || cast(GPLP.EMPRESA as VARCHAR(6)) || '-'
                                 else ''
                           end ||
                           case when COALESCE(GPLP.PREFIXO_SERVICO,' ') != ' '
                                 then GPLP.PREFIXO_SERVICO || '-' || cast(OCS.CATEGORIA_SERVICO as VARCHAR(2))
                                 else cast(OCS.CATEGORIA_SERVICO as VARCHAR(2))
                           end as level3, 
                           '' level4, 
                           '' supplier, 
                           case when COALESCE(GPLP.PREFIXO_SERVICO,' ') != ' ' AND COALESCE(GM.MARCA, ' ') != ' '
                                 then GPLP.PREFIXO_SERVICO || '-' || GM.MARCA
                                 else GM.MARCA
                           end as brand, 
                           OM.DES_MAODEOBRA detail
                      from OFI_SERVICO OS
                      inner join OFI_CATEGORIA_SERVICO OCS on (OCS.EMPRESA = OS.EMPRESA and OCS.CATEGORIA_SERVICO = OS.CATEGORIA_SERVICO) 
                      LEFT join VEI_MODELO VM on(VM.EMPRESA = OS.EMPRESA and VM.MODELO = OS.MODELO_SERVICO)
                      LEFT join VEI_FAMILIA VF on(VF.EMPRESA = OS.EMPRESA and VF.FAMILIA = VM.FAMILIA)
                      inner join GER_PARAMETRO_BELTARO_PROMO GPLP on(GPLP.EMPRESA = OS.EMPRESA)
                      inner join OFI_PARAMETRO OP on(OP.EMPRESA = OS.EMPRESA and OP.REVENDA = 1)
                      inner join OFI_MAODEOBRA OM on(OM.EMPRESA = OS.EMPRESA and OM.MAODEOBRA = OS.MAODEOBRA)
                      LEFT join GER_MARCA GM on(GM.MARCA = VF.MARCA)
                      where GPLP.EMPRESA = :empresa";
            // The company number is bound as the :empresa parameter; the interpolated string
            // contains no holes, so nothing is spliced into the SQL text.
            var serv = DbContext.ObterLista<CatalogItemModel>(sql,new { empresa });
            return serv;
        }
        private IList<CatalogCategoryModel> _retornaCategoria(int empresa)
        {
            // The code matches level3 of the service items, with the company prefix only when
            // UTILIZA_PREFIXO_EMPRESA is 'S'. familyCode matches the family export's code.
            // DISTINCT collapses rows that end up identical.
            var sql = $@"select DISTINCT 'IU' operation, 
                               case when GPLP.UTILIZA_PREFIXO_EMPRESA = 'S' and coalesce(GPLP.PREFIXO_EMPRESA, ' ') != ' ' 
       	                          then GPLP.PREFIXO_EMPRESA || cast(GPLP.EMPRESA as VARCHAR(6)) || '-' 
       	                          else '' 
                               end || 
                               case when COALESCE(GPLP.PREFIXO_SERVICO,' ') != ' ' 
       	                          then GPLP.PREFIXO_SERVICO || '-' || cast(OCS.CATEGORIA_SERVICO as VARCHAR(2)) 
       	                          else cast(OCS.CATEGORIA_SERVICO as VARCHAR(2)) 
                               end as code, 
                               OCS.DES_CATEGORIA name, 
                               case when COALESCE(GPLP.PREFIXO_SERVICO,' ') != ' ' 
       	                          then GPLP.PREFIXO_SERVICO || '-' || COALESCE(OCS.IDENTIFICACAO, 'Indefinido') 
       	                          else COALESCE(OCS.IDENTIFICACAO, 'Indefinido') 
                               end as familyCode 
                        from OFI_CATEGORIA_SERVICO OCS 
                        inner join GER_PARAMETRO_BELTARO_PROMO GPLP on (GPLP.EMPRESA = OCS.EMPRESA) 
                        where GPLP.EMPRESA = :empresa ";
            // Returns an empty list when the company has no parameter row, because of the inner
            // join.
            var serv = DbContext.ObterLista<CatalogCategoryModel>(sql, new { empresa });
            return serv;
        }
        private IList<CatalogFamilyModel> _retornaFamilia(int empresa)
        {
            // The code is the optional service prefix plus the IDENTIFICACAO letter, or
            // 'Indefinido' when the letter is null. Example: prefix 'SV' and letter 'M' give code
            // 'SV-M' and name 'Mecânica'. A non-null letter missing from the CASE gets a null
            // name, because the CASE has no ELSE.
            var sql = $@"select DISTINCT 'IU' operation, 
                               case when COALESCE(GPLP.PREFIXO_SERVICO,' ') != ' ' 
       	                          then GPLP.PREFIXO_SERVICO || '-' || COALESCE(OCS.IDENTIFICACAO, 'Indefinido') 
       	                          else COALESCE(OCS.IDENTIFICACAO, 'Indefinido') 
                               end as code, 
                               case  
                                  when OCS.IDENTIFICACAO = 'S' then 'Acessórios' 
                                  when OCS.IDENTIFICACAO = 'N' then 'Alinhamento/Balanceamento' 
                                  when OCS.IDENTIFICACAO = 'C' then 'Combustível' 
                                  when OCS.IDENTIFICACAO = 'D' then 'Diagnóstico' 
                                  when OCS.IDENTIFICACAO = 'E' then 'Elétrica' 
                                  when OCS.IDENTIFICACAO = 'F' then 'Funilaria' 
                                  when OCS.IDENTIFICACAO = 'I' then 'Geometria' 
                                  when OCS.IDENTIFICACAO = 'L' then 'Lavagem' 
                                  when OCS.IDENTIFICACAO = 'B' then 'Lubrificação' 
                                  when OCS.IDENTIFICACAO = 'M' then 'Mecânica' 
                                  when OCS.IDENTIFICACAO = 'O' then 'Outras' 
                                  when OCS.IDENTIFICACAO = 'P' then 'Pintura' 
                                  when OCS.IDENTIFICACAO = 'A' then 'Preparação de Entrega' 
                                  when OCS.IDENTIFICACAO = 'U' then 'Preparação de Pintura' 
                                  when OCS.IDENTIFICACAO = 'V' then 'Revisão' 
                                  when OCS.IDENTIFICACAO = 'G' then 'Revisão Gratuita' 
                                  when OCS.IDENTIFICACAO = 'R' then 'Serviço Rápido' 
                                  when OCS.IDENTIFICACAO = 'Z' then 'Tapeçaria' 
                                  when OCS.IDENTIFICACAO = 'T' then 'Teste' 
                                  when COALESCE(OCS.IDENTIFICACAO, 'Indefinido') = 'Indefinido' then 'Indefinido' 
                               end as name 
                        from OFI_CATEGORIA_SERVICO OCS 
                        inner join GER_PARAMETRO_BELTARO_PROMO GPLP on (GPLP.EMPRESA = OCS.EMPRESA) 
                        where GPLP.EMPRESA = :empresa ";
            // One row per distinct code and name pair; several categories sharing a letter
            // collapse into one family.
            var serv = DbContext.ObterLista<CatalogFamilyModel>(sql, new { empresa });
            return serv;
        }
        private IList<CatalogBrandModel> _retornarListaMarcas(int empresa)
        {
            // GER_MARCA is cross-joined with the company's parameter row and has no company
            // filter, so every brand in the table is exported with that company's service prefix.
            // Example: prefix 'SV' and MARCA 'X' give code 'SV-X'. With no parameter row the
            // result is empty.
            var sql = $@"select DISTINCT 'IU' operation, 
                               case when COALESCE(GPLP.PREFIXO_SERVICO,' ') != ' ' 
       	                          then GPLP.PREFIXO_SERVICO || '-' || GM.MARCA 
       	                          else GM.MARCA 
                               end as code, 
                               GM.NOME_MARCA description 
                        from GER_MARCA GM, GER_PARAMETRO_BELTARO_PROMO GPLP 
                        where GPLP.EMPRESA = :empresa ";
            var serv = DbContext.ObterLista<CatalogBrandModel>(sql, new { empresa });
            return serv;
        }
        private IList<CatalogModel> _retornarListaModelos(int empresa)
        {
            // Active models, where a null INATIVO counts as 'N', are sent with operation 'IU'; any
            // other INATIVO value sends 'R'. The code takes only the company prefix, not the
            // service prefix, before VM.MODELO.
            var sql = $@"select DISTINCT CASE when coalesce(VM.INATIVO, 'N') = 'N' then 'IU' else 'R' end operation, 
                               case when GPLP.UTILIZA_PREFIXO_EMPRESA = 'S' and coalesce(GPLP.PREFIXO_EMPRESA, ' ') != ' ' 
       	                          then GPLP.PREFIXO_EMPRESA || cast(GPLP.EMPRESA as VARCHAR(6)) || '-' 
       	                          else '' 
                               end || VM.MODELO as code, 
                               VM.DES_MODELO name 
                        from VEI_MODELO VM 
                        inner join GER_PARAMETRO_BELTARO_PROMO GPLP on (GPLP.EMPRESA = VM.EMPRESA) 
                        where GPLP.EMPRESA = :empresa";
            var serv = DbContext.ObterLista<CatalogModel>(sql, new { empresa });
            return serv;
        }
        #endregion

        #region Exportações
        /// <summary>
        /// Splits the service items into batches of 1000 and posts each one on the thread pool.
        /// Example: 2500 rows give Math.Ceiling(2.5) = 3 batches, covering rows 0–999, 1000–1999
        /// and 2000–2499. With zero rows nothing is sent and the 200 success response is still
        /// returned.
        /// </summary>
        public async Task<BeltaroPromoResponseModel> ExportarServicos(ExportacaoBaseRequest request)
        {
            var integracao = new IntegracaoBeltaroPromoModulo(request);
            var parametros = promoParametrosModulo.ObterRegistro(request.Empresa);
            var url = $"{CATALOGO_URL}/catalogs?companyId={parametros.CompanyId}&catalog=catalogItem";
            var lista = _retornaServicos(request.Empresa);
            // Dividing by 1000.00 makes the division floating point, so a partial last batch
            // rounds up instead of being truncated away.
            var count = (int)Math.Ceiling(lista.Count() / 1000.00);
            // All batches run concurrently and share the same integracao instance and the same
            // source list, which is only read through Skip/Take.
            var resultadosServicos = await Task.WhenAll(Enumerable.Range(0, count)
                .Select(i => Task.Run(() =>
                {
                    // Batch requests carry an empty Parametros list, unlike the single-request
                    // exports that set DeleteAllCollectionFirst.
                    var requestBody = new RequestBaseModel<CatalogItemModel>()
                    {
                        Catalog = "catalogItem",
                        CompanyId = parametros.CompanyId,
                        Parametros = new List<ParametrosRequest>(),
                        Items = lista.Skip(i * 1000).Take(1000).ToList()
                    };
                    return integracao.ExportarCatalogosBeltaroPromo(requestBody, request, url);
                })));
            // Returns the first failing response in batch order. By this point every batch has
            // already been sent, so earlier and later batches may have been accepted.
            var falhaServicos = resultadosServicos.FirstOrDefault(r => r.Status != 200);
            if (falhaServicos != null)
                return falhaServicos;
            // The status is 200 once all batches finish and every batch returned 200.
            var response =  new BeltaroPromoResponseModel()
            {
                Status = 200,
                Detail = new BeltaroPromoDetailResponseModel { Detail = "O registro de importação foi gerado com sucesso. Você pode ver seu status correspondente no monitor de importação." }
            };
            return response;
        }
        /// <summary>
        /// Sends all categories in one request with no batching and returns the integration call's
        /// response unchanged.
        /// </summary>
        public BeltaroPromoResponseModel ExportarCategorias(ExportacaoBaseRequest request)
        {
            var integracao = new IntegracaoBeltaroPromoModulo(request);
            var parametros = promoParametrosModulo.ObterRegistro(request.Empresa);
            var url = $"{CATALOGO_URL}/catalogs?companyId={parametros.CompanyId}&catalog=catalogCategory";
            var lista = _retornaCategoria(request.Empresa);

            // DeleteAllCollectionFirst is sent as the string "true" in the only Parametros entry.
            var requestBody = new RequestBaseModel<CatalogCategoryModel>()
            {
                Catalog = "catalogCategory",
                CompanyId = parametros.CompanyId,
                Parametros = new List<ParametrosRequest>()
                {
                    new ParametrosRequest(){DeleteAllCollectionFirst = "true"}
                },
                Items = lista
            };
            return integracao.ExportarCatalogosBeltaroPromo(requestBody, request, url);
        }
        /// <summary>
        /// Same single-request pattern as categories, applied to the family list with catalog name
        /// catalogFamily.
        /// </summary>
        public BeltaroPromoResponseModel ExportarFamilias(ExportacaoBaseRequest request)
        {
            var integracao = new IntegracaoBeltaroPromoModulo(request);
            var parametros = promoParametrosModulo.ObterRegistro(request.Empresa);
            var url = $"{CATALOGO_URL}/catalogs?companyId={parametros.CompanyId}&catalog=catalogFamily";
            var lista = _retornaFamilia(request.Empresa);

            var requestBody = new RequestBaseModel<CatalogFamilyModel>()
            {
                Catalog = "catalogFamily",
                CompanyId = parametros.CompanyId,
                Parametros = new List<ParametrosRequest>()
                {
                    new ParametrosRequest(){DeleteAllCollectionFirst = "true"}
                },
                Items = lista
            };
            return integracao.ExportarCatalogosBeltaroPromo(requestBody, request, url);
        }
        /// <summary>
        /// Same single-request pattern, applied to the brand list from the cross join, with catalog
        /// name catalogBrand.
        /// </summary>
        public BeltaroPromoResponseModel ExportarMarcas(ExportacaoBaseRequest request)
        {
            var integracao = new IntegracaoBeltaroPromoModulo(request);
            var parametros = promoParametrosModulo.ObterRegistro(request.Empresa);
            var url = $"{CATALOGO_URL}/catalogs?companyId={parametros.CompanyId}&catalog=catalogBrand";
            var lista = _retornarListaMarcas(request.Empresa);

            var requestBody = new RequestBaseModel<CatalogBrandModel>()
            {
                Catalog = "catalogBrand",
                CompanyId = parametros.CompanyId,
                Parametros = new List<ParametrosRequest>()
                {
                    new ParametrosRequest(){DeleteAllCollectionFirst = "true"}
                },
                Items = lista
            };
            return integracao.ExportarCatalogosBeltaroPromo(requestBody, request, url);
        }
        /// <summary>
        /// Same batching as ExportarServicos, but the catalog name is the lowercase "catalogmodel"
        /// in both the URL and the body. With no models it returns its own success message without
        /// sending anything.
        /// </summary>
        public async Task<BeltaroPromoResponseModel> ExportarModelos(ExportacaoBaseRequest request)
        {
            var integracao = new IntegracaoBeltaroPromoModulo(request);
            var parametros = promoParametrosModulo.ObterRegistro(request.Empresa);
            var url = $"{CATALOGO_URL}/catalogs?companyId={parametros.CompanyId}&catalog=catalogmodel";
            var listaModelos = _retornarListaModelos(request.Empresa);
            // Example: 1000 models give exactly 1 batch, and 1001 give 2, the second holding one
            // model.
            var count = (int)Math.Ceiling(listaModelos.Count() / 1000.00);
            var resultadosModelos = await Task.WhenAll(Enumerable.Range(0, count)
                .Select(i => Task.Run(() =>
                {
                    var requestBody = new RequestBaseModel<CatalogModel>()
                    {
                        Catalog = "catalogmodel",
                        CompanyId = parametros.CompanyId,
                        Parametros = new List<ParametrosRequest>(),
                        Items = listaModelos.Skip(i * 1000).Take(1000).ToList()
                    };
                    return integracao.ExportarCatalogosBeltaroPromo(requestBody, request, url);
                })));
            // The first non-200 batch response, in batch order, is returned as is, after all
            // batches have completed.
            var falhaModelos = resultadosModelos.FirstOrDefault(r => r.Status != 200);
            if (falhaModelos != null)
                return falhaModelos;
            // Returns 200 after all batches finish and every batch returned 200.
            var response =  new BeltaroPromoResponseModel()
            {
                Status = 200,
                Detail = new BeltaroPromoDetailResponseModel { Detail = "Exportação do Modelos de serviços realizada com sucesso." }
            };
            return response;
        }
        /// <summary>
        /// Runs the exports in a fixed order: services, categories, families, brands, then models.
        /// It blocks on the two async exports with .Result and stops at the first status other than
        /// 200. The models response is returned as is, whatever its status.
        /// </summary>
        public BeltaroPromoResponseModel ExportarTodosCatalogos(ExportacaoBaseRequest request)
        {
            // On failure the caller gets the failing export's own response model, so it cannot
            // tell which catalog failed except from that response's content.
            var response = ExportarServicos(request).Result;
            if (response.Status != 200)
                return response;
            response = ExportarCategorias(request);
            if (response.Status != 200)
                return response;
            response = ExportarFamilias(request);
            if (response.Status != 200)
                return response;
            response = ExportarMarcas(request);
            if (response.Status != 200)
                return response;
            response = ExportarModelos(request).Result;
            return response;
        }
        #endregion
    }
}
