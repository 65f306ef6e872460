/*
 * Builds five reference catalogs and sends each one to the BeltaroPromo catalog endpoint for one
 * company. The catalogs are sales channels, transaction types, stores, payment conditions and
 * payment types. Each public Exportar method first reads the company's BeltaroPromo parameter
 * record to get the remote CompanyId. It then loads its items, either through SQL on the shared
 * DbContext or from a fixed in-memory list, wraps them in a RequestBaseModel and passes that to
 * IntegracaoBeltaroPromoModulo. ExportarTodosCatalogos runs the five exports in a fixed order and
 * stops at the first response whose Status is not 200.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.BeltaroPromo;
using MelveLin.DTO.Models.BeltaroPromo.Catalogos;
using MelveLin.DTO.Models.BeltaroPromo.Request;
using MelveLin.DTO.Models.BeltaroPromo.Response;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Application.BeltaroPromo.Integracao.Catalogos
{
    /// <summary>
    /// Each catalog item carries Operation "IU". The items that come from company tables can put a
    /// company prefix in front of their code when the parameter table enables it.
    /// </summary>
    public class DiversoCatalogoModulo : BaseModulo
    {
        private readonly FatSegmentoModulo segmentoModulo;
        /// <summary>
        /// Reads the per-company BeltaroPromo parameters, which supply the CompanyId used in both
        /// the URL and the request body.
        /// </summary>
        private readonly GerParametroBeltaroPromoModulo promoParametrosModulo;

        /// <summary>
        /// Base path that every catalog URL is built from.
        /// </summary>
        private const string CATALOGO_URL = "/promo/api/rest";

        /// <summary>
        /// Passes a null context on to BaseModulo, so what DbContext holds in this case depends on
        /// BaseModulo.
        /// </summary>
        public DiversoCatalogoModulo() : this(null) { }

        public DiversoCatalogoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            this.segmentoModulo = new FatSegmentoModulo();
            // Built after base(dbContext) has run, so it gets the same DbContext that the SQL
            // queries in this class use.
            this.promoParametrosModulo = new GerParametroBeltaroPromoModulo(base.DbContext);
        }

        /// <summary>
        /// Returns one row per traffic origin of the company. The inner join with
        /// GER_PARAMETRO_BELTARO_PROMO means a company with no parameter row returns an empty list.
        /// </summary>
        private IList<CatalogChannelModel> _retornarListaCanais(int empresa)
        {
            // The code is the origin number, with the prefix + empresa + "-" in front only when
            // UTILIZA_PREFIXO_EMPRESA is 'S' and PREFIXO_EMPRESA is neither null nor empty. With
            // prefix "P", empresa 7 and origin 3 the code is "P7-3". With the flag off it is just
            // "3".
            string sql = @"select 'IU' operation,
                           case when GPLP.UTILIZA_PREFIXO_EMPRESA = 'S' and coalesce(GPLP.PREFIXO_EMPRESA, '') != '' 
                             then GPLP.PREFIXO_EMPRESA || cast(GPLP.EMPRESA as VARCHAR(6)) || '-' 
                             else '' 
                           end || cast(COT.ORIGEM_TRAFEGO as VARCHAR(4)) code, 
                           COT.DES_ORIGEM_TRAFEGO name 
                           from CAC_ORIGEM_TRAFEGO COT 
                           inner join GER_PARAMETRO_BELTARO_PROMO GPLP on (GPLP.EMPRESA = COT.EMPRESA) 
                           where GPLP.EMPRESA = :empresa";


            // The anonymous object binds the :empresa placeholder, so the company id is passed as
            // a parameter and not joined into the SQL text.
            return base.DbContext.ObterLista<CatalogChannelModel>(sql, new { empresa = empresa });
        }

        /// <summary>
        /// This query has no company filter, so every company exports the same transaction types,
        /// and their codes never get the company prefix.
        /// </summary>
        private IList<CatalogEventTransactionTypeModel> _retornarListaTipoTransacao()
        {
            string sql = @"select 'IU' operation, 
                                  TIPO_TRANSACAO code, 
                                  DES_TIPO_TRANSACAO name 
                           from FAT_TIPO_TRANSACAO ";


            // Passes null because the query has no placeholders.
            return base.DbContext.ObterLista<CatalogEventTransactionTypeModel>(sql, null);
        }

        /// <summary>
        /// A store code joins the optional prefix, the store's company, "." and the revenda number.
        /// Empresa 7 with revenda 2 gives "7.2", or "P7-7.2" with prefix "P", so the company number
        /// appears twice when the prefix is on.
        /// </summary>
        private IList<CatalogStoreModel> _retornarListaLojas(int empresa)
        {
            string sql = @"select 'IU' operation,  
                              case when GPLP.UTILIZA_PREFIXO_EMPRESA = 'S' and coalesce(GPLP.PREFIXO_EMPRESA, '') != ''  
                                 then GPLP.PREFIXO_EMPRESA || cast(GPLP.EMPRESA as VARCHAR(6)) || '-'  
                                 else ''  
                              end  
                              || cast(GR.EMPRESA as VARCHAR(6)) 
                              || '.' 
                              || cast(GR.REVENDA as VARCHAR(2)) code,   
                              RAZAO_SOCIAL name  
                           from GER_REVENDA GR  
                           inner join GER_PARAMETRO_BELTARO_PROMO GPLP on (GPLP.EMPRESA = GR.EMPRESA)  
                           where GPLP.EMPRESA = :empresa";


            return base.DbContext.ObterLista<CatalogStoreModel>(sql, new { empresa = empresa });
        }

        /// <summary>
        /// Payment conditions of the company, with their codes built by the same prefix rule as
        /// channels and stores.
        /// </summary>
        private IList<CatalogPaymentCodeModel> _retornarListaPagamentos(int empresa)
        {
            // DISTINCT drops rows whose operation, code and name are all the same, so each such
            // combination is sent only once.
            string sql = @"select DISTINCT 'IU' operation,
                           case when GPLP.UTILIZA_PREFIXO_EMPRESA = 'S' and coalesce(GPLP.PREFIXO_EMPRESA, '') != ''
                           then GPLP.PREFIXO_EMPRESA || cast(GPLP.EMPRESA as VARCHAR(6)) || '-'
                           else ''
                           end || cast(FCP.CONDICAO as VARCHAR(3)) as code,
                           FCP.DES_CONDICAO name
                           from FAT_CONDICAO_PAGAMENTO FCP
                           inner join GER_PARAMETRO_BELTARO_PROMO GPLP on (GPLP.EMPRESA = FCP.EMPRESA)
                           where GPLP.EMPRESA = :empresa";


            return base.DbContext.ObterLista<CatalogPaymentCodeModel>(sql, new { empresa = empresa });
        }

        /// <summary>
        /// Payment types come from a fixed list of fourteen single-letter codes and not from the
        /// database, so the same list goes out for every company.
        /// </summary>
        private IList<CatalogPaymentTypeModel> _retornarListaTipoPagamentos()
        {
            var lista = new List<CatalogPaymentTypeModel>() {
                new CatalogPaymentTypeModel(){ Code = "A", Name = "Adiantamento", Operation = "IU"  },
                new CatalogPaymentTypeModel(){ Code = "B", Name = "Adiantamento com Bloqueto" , Operation = "IU" },
                new CatalogPaymentTypeModel(){ Code = "C", Name = "Cheque" , Operation = "IU" },
                new CatalogPaymentTypeModel(){ Code = "D", Name = "Dinheiro" , Operation = "IU" },
                new CatalogPaymentTypeModel(){ Code = "F", Name = "Faturamento" , Operation = "IU" },
                new CatalogPaymentTypeModel(){ Code = "H", Name = "Adiantamento em Cheque" , Operation = "IU" },
                new CatalogPaymentTypeModel(){ Code = "I", Name = "F/I" , Operation = "IU" },
                new CatalogPaymentTypeModel(){ Code = "N", Name = "Financiar" , Operation = "IU" },
                new CatalogPaymentTypeModel(){ Code = "O", Name = "Outros" , Operation = "IU" },
                new CatalogPaymentTypeModel(){ Code = "P", Name = "Cheque Pré-datado" , Operation = "IU" },
                new CatalogPaymentTypeModel(){ Code = "R", Name = "Adiantamento em cartão" , Operation = "IU" },
                new CatalogPaymentTypeModel(){ Code = "T", Name = "Cartão" , Operation = "IU" },
                new CatalogPaymentTypeModel(){ Code = "V", Name = "Veículo" , Operation = "IU" },
                new CatalogPaymentTypeModel(){ Code = "Q", Name = "QR Beltaro" , Operation = "IU" }
        };

            return lista;
        }       

        /// <summary>
        /// Each Exportar method follows the same steps: make an integration object for the request,
        /// read the parameters, build the URL, load the items, wrap them and send.
        /// </summary>
        public BeltaroPromoResponseModel ExportarCanais(ExportacaoBaseRequest request)
        {

            var integracao = new IntegracaoBeltaroPromoModulo(request);
            // The result is used without a null check, so a parameter record must exist for
            // request.Empresa.
            var dados = promoParametrosModulo.ObterRegistro(request.Empresa, null);
            // With CompanyId 42 the path is
            // "/promo/api/rest/catalogs?companyId=42&catalog=catalogChannel". The catalog name in
            // the URL matches the Catalog property in the body.
            string path = CATALOGO_URL + "/catalogs?companyId=" + dados.CompanyId + "&catalog=catalogChannel";
            var items = _retornarListaCanais(request.Empresa);
            var requestModel = new RequestBaseModel<CatalogChannelModel>()
            {
                Catalog = "catalogChannel",
                CompanyId = dados.CompanyId,
                Parametros = new List<ParametrosRequest>()
                {
                    new ParametrosRequest()
                    {
                        // The flag is the string "true", not a boolean. It is set on every catalog
                        // this class sends, each of which carries its complete item list.
                        DeleteAllCollectionFirst = "true"
                    }
                },
                Items = items
            };

            // The original request goes along with the model and path.
            // IntegracaoBeltaroPromoModulo was also built from this request, and the response it
            // returns is passed back unchanged.
            return integracao.ExportarCatalogosBeltaroPromo<CatalogChannelModel>(requestModel, request, path);
        }

        public BeltaroPromoResponseModel ExportarTipoTransacoes(ExportacaoBaseRequest request)
        {

            var integracao = new IntegracaoBeltaroPromoModulo(request);
            var dados = promoParametrosModulo.ObterRegistro(request.Empresa, null);
            string path = CATALOGO_URL + "/catalogs?companyId=" + dados.CompanyId + "&catalog=catalogEventTransactionType";
            // Takes no company argument, because the transaction type query is not filtered by
            // company.
            var items = _retornarListaTipoTransacao();
            var requestModel = new RequestBaseModel<CatalogEventTransactionTypeModel>()
            {
                Catalog = "catalogEventTransactionType",
                CompanyId = dados.CompanyId,
                Parametros = new List<ParametrosRequest>()
                {
                    new ParametrosRequest()
                    {
                        DeleteAllCollectionFirst = "true"
                    }
                },
                Items = items
            };

            return integracao.ExportarCatalogosBeltaroPromo<CatalogEventTransactionTypeModel>(requestModel, request, path);
        }

        /// <summary>
        /// Sends the company's stores as catalogStore.
        /// </summary>
        public BeltaroPromoResponseModel ExportarLojas(ExportacaoBaseRequest request)
        {

            var integracao = new IntegracaoBeltaroPromoModulo(request);
            var dados = promoParametrosModulo.ObterRegistro(request.Empresa, null);
            string path = CATALOGO_URL + "/catalogs?companyId=" + dados.CompanyId + "&catalog=catalogStore";
            var items = _retornarListaLojas(request.Empresa);
            var requestModel = new RequestBaseModel<CatalogStoreModel>()
            {
                Catalog = "catalogStore",
                CompanyId = dados.CompanyId,
                Parametros = new List<ParametrosRequest>()
                {
                    new ParametrosRequest()
                    {
                        DeleteAllCollectionFirst = "true"
                    }
                },
                Items = items
            };

            return integracao.ExportarCatalogosBeltaroPromo<CatalogStoreModel>(requestModel, request, path);
        }

        /// <summary>
        /// Sends the company's payment conditions as catalogPaymentCode.
        /// </summary>
        public BeltaroPromoResponseModel ExportarPagamentos(ExportacaoBaseRequest request)
        {

            var integracao = new IntegracaoBeltaroPromoModulo(request);
            var dados = promoParametrosModulo.ObterRegistro(request.Empresa, null);
            string path = CATALOGO_URL + "/catalogs?companyId=" + dados.CompanyId + "&catalog=catalogPaymentCode";
            var items = _retornarListaPagamentos(request.Empresa);
            var requestModel = new RequestBaseModel<CatalogPaymentCodeModel>()
            {
                Catalog = "catalogPaymentCode",
                CompanyId = dados.CompanyId,
                Parametros = new List<ParametrosRequest>()
                {
                    new ParametrosRequest()
                    {
                        DeleteAllCollectionFirst = "true"
                    }
                },
                Items = items
            };

            return integracao.ExportarCatalogosBeltaroPromo<CatalogPaymentCodeModel>(requestModel, request, path);
        }

        /// <summary>
        /// Sends the fixed payment type list as catalogPaymentType. CompanyId is still taken from
        /// the parameter record.
        /// </summary>
        public BeltaroPromoResponseModel ExportarTipoPagamentos(ExportacaoBaseRequest request)
        {

            var integracao = new IntegracaoBeltaroPromoModulo(request);
            var dados = promoParametrosModulo.ObterRegistro(request.Empresa, null);
            string path = CATALOGO_URL + "/catalogs?companyId=" + dados.CompanyId + "&catalog=catalogPaymentType";
            var items = _retornarListaTipoPagamentos();
            var requestModel = new RequestBaseModel<CatalogPaymentTypeModel>()
            {
                Catalog = "catalogPaymentType",
                CompanyId = dados.CompanyId,
                Parametros = new List<ParametrosRequest>()
                {
                    new ParametrosRequest()
                    {
                        DeleteAllCollectionFirst = "true"
                    }
                },
                Items = items
            };

            return integracao.ExportarCatalogosBeltaroPromo<CatalogPaymentTypeModel>(requestModel, request, path);
        }

        /// <summary>
        /// Runs in this order: channels, transaction types, stores, payment types, then payment
        /// codes. If one returns a Status other than 200, that response is returned and the
        /// remaining catalogs are not sent. Catalogs already sent are left as they are.
        /// </summary>
        public BeltaroPromoResponseModel ExportarTodosCatalogos(ExportacaoBaseRequest request)
        {
            var responseCanais = ExportarCanais(request);

            if (responseCanais.Status != 200)
                return responseCanais;

            var responseTipoTransacoes = ExportarTipoTransacoes(request);

            if (responseTipoTransacoes.Status != 200)
                return responseTipoTransacoes;

            var responseLojas = ExportarLojas(request);

            if (responseLojas.Status != 200)
                return responseLojas;

            var responseTipoPagamentos = ExportarTipoPagamentos(request);

            if (responseTipoPagamentos.Status != 200)
                return responseTipoPagamentos;

            var responsePagamentos = ExportarPagamentos(request);

            // The last export's response is returned whatever its Status, so the caller must still
            // check it.
            return responsePagamentos;
        }


    }
}
