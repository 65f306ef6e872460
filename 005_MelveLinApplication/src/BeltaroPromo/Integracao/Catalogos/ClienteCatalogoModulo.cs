/*
 * Reads customer, location and segment data from the database, builds fixed lists for gender,
 * identification type and customer type, and sends each one as a catalog request to the remote
 * platform. Each public export method loads the company settings by request.Empresa and builds a
 * URL from CATALOGO_URL and CompanyId. It then gets its items from a private query or list method,
 * wraps them in a RequestBaseModel and hands them to an integration module created from the
 * request. Cities, segment members and customers go out in concurrent pages of 1000, and their
 * results are reduced to the first failing response or a fixed success response.
 * ExportarTodosCatalogos runs every export in a fixed order and stops at the first response whose
 * Status is not 200.
 */
using MelveLin.Faturamento.Modulo;
using MelveLin.Application.BeltaroPromo.Integracao.Catalogos;
using MelveLin.DTO.Models.BeltaroPromo;
using MelveLin.DTO.Models.BeltaroPromo.Catalogos;
using MelveLin.DTO.Models.BeltaroPromo.Request;
using MelveLin.DTO.Models.BeltaroPromo.Response;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelveLin.DTO;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.BeltaroPromo.Integracao.Catalogos
{
    /// <summary>
    /// Only the two helper modules are kept between calls. Each export creates its own integration
    /// module from the request it receives.
    /// </summary>
    public class ClienteCatalogoModulo : BaseModulo
    {
        #region Campos
        /// <summary>
        /// Supplies the segment list read by _retornarListaSegmentos and ExportarSegmentos. It is
        /// created without the database context passed to this class.
        /// </summary>
        private readonly FatSegmentoModulo segmentoModulo;
        /// <summary>
        /// Looks up the per-company settings whose CompanyId goes into every request body and every
        /// catalog URL. It is given this module's DbContext.
        /// </summary>
        private readonly GerParametroBeltaroPromoModulo promoParametrosModulo;
        /// <summary>
        /// Path prefix for every URL built here. Catalog exports append /catalogs plus companyId
        /// and catalog query values, so companyId 42 gives
        /// /promo/api/rest/catalogs?companyId=42&amp;catalog=catalogCountry. Segment exports append
        /// only /segments.
        /// </summary>
        private const string CATALOGO_URL = "/promo/api/rest";
        #endregion

        #region Contrutores
        /// <summary>
        /// Chains to the context-taking constructor with null, so the base class decides what
        /// DbContext becomes when none is given.
        /// </summary>
        public ClienteCatalogoModulo() : this(null)
        {
        }

        public ClienteCatalogoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            this.segmentoModulo = new FatSegmentoModulo();
            this.promoParametrosModulo = new GerParametroBeltaroPromoModulo(this.DbContext);
        }
        #endregion

        #region Metodos Buscar Longa

        /// <summary>
        /// Returns one row per distinct code and name pair among customers that have both country
        /// fields set, so a code stored with two different names yields two rows. Every row carries
        /// the fixed operation 'IU', as the other lists here do.
        /// </summary>
        private IList<CatalogCountryModel> _retornarListaPaises()
        {
            #region SQL Complemento
            const string Complemento =
                @"SELECT 
                        DISTINCT 'IU' AS OPERATION, CODIGO_PAIS AS CODE, NOME_PAIS AS NAME 
                       FROM FAT_CLIENTE 
                        WHERE CODIGO_PAIS IS NOT NULL AND NOME_PAIS IS NOT NULL";
            #endregion

            return this.DbContext.ObterLista<CatalogCountryModel>(Complemento);
        }

        /// <summary>
        /// Combines two queries. The first takes every state except 'EX' and ties it to the fixed
        /// country 1058. The second pairs the 'EX' state with each customer country that is set and
        /// is not 1058. The second part joins GER_ESTADO and FAT_CLIENTE without a join condition,
        /// so it yields one 'EX' row per matching customer, and UNION collapses the duplicates. For
        /// example, 300 customers spread over two such countries leave two 'EX' rows, one per
        /// country.
        /// </summary>
        private IList<CatalogStateModel> _retornarListaEstados()
        {
            #region SQL Complemento
            const string Complemento =
                @"SELECT 'IU' AS OPERATION, 
                           UF AS CODE, 
                           NOME AS NAME, 
                           1058 AS COUNTRY 
                        FROM GER_ESTADO 
                            WHERE COD_UF IS NOT NULL 
                            AND UF != 'EX' 
                        UNION  
                        SELECT 'IU' AS OPERATION, 
                               GE.UF AS CODE, 
                               GE.NOME AS NAME, 
                               FC.CODIGO_PAIS AS COUNTRY 
                        FROM GER_ESTADO GE, FAT_CLIENTE FC 
                            WHERE GE.UF = 'EX' 
                            AND FC.CODIGO_PAIS IS NOT NULL 
                            AND FC.NOME_PAIS  IS NOT NULL 
                            AND FC.CODIGO_PAIS != 1058 ";
            #endregion

            return this.DbContext.ObterLista<CatalogStateModel>(Complemento);
        }

        /// <summary>
        /// City code and name are both the municipality text, each tied to its state. Delivery and
        /// billing addresses are read separately and UNION removes duplicates, so a city used for
        /// both appears once. Rows whose state is 'EX' are left out on both sides.
        /// </summary>
        private IList<CatalogCityModel> _retornarListaCidades()
        {
            #region SQL Complemento
            const string Complemento =
                @"SELECT
                            DISTINCT 'IU' AS OPERATION,
                            MUNICIPIO_ENTREGA CODE,
                            MUNICIPIO_ENTREGA NAME,
                            UF_ENTREGA STATE
                        FROM
                            FAT_CLIENTE
                        WHERE
                            (MUNICIPIO_ENTREGA IS NOT NULL
                            OR MUNICIPIO_ENTREGA != '')
                            AND (UF_ENTREGA IS NOT NULL
                            OR UF_ENTREGA != '')
                            AND UF_ENTREGA != 'EX'
                        UNION  
                         SELECT
                            DISTINCT 'IU' AS OPERATION,
                            MUNICIPIO_COBRANCA CODE,
                            MUNICIPIO_COBRANCA NAME,
                            UF_COBRANCA STATE
                        FROM
                            FAT_CLIENTE
                        WHERE
                            (MUNICIPIO_COBRANCA IS NOT NULL
                            OR MUNICIPIO_COBRANCA != '')
                            AND (UF_COBRANCA IS NOT NULL
                            OR UF_COBRANCA != '')
                            AND UF_COBRANCA != 'EX' ";
            #endregion

            return this.DbContext.ObterLista<CatalogCityModel>(Complemento);
        }

        /// <summary>
        /// Fixed gender catalog. The customer query sends 'O' for legal entities and for
        /// individuals with no stored gender, which matches the third entry here.
        /// </summary>
        private IList<CatalogGenderModel> _retornarListaGenero()
        {
            var lista = new List<CatalogGenderModel>()
            {
                new CatalogGenderModel()
                {
                    Code = "M",
                    Name = "Masculino",
                    Operation = "IU"
                },
                new CatalogGenderModel()
                {
                    Code = "F",
                    Name = "Feminino",
                    Operation = "IU"
                },
                new CatalogGenderModel()
                {
                    Code = "O",
                    Name = "Outro",
                    Operation = "IU"
                }
            };
            return lista;
        }

        /// <summary>
        /// Fixed identification types. The customer query itself only emits CPF or CNPJ, chosen by
        /// FISJUR.
        /// </summary>
        private IList<CatalogIdTypeModel> _retornarListaTipoIdentificacao()
        {
            var lista = new List<CatalogIdTypeModel>()
            {
                new CatalogIdTypeModel()
                {
                    Code = "CPF",
                    Name = "CPF",
                    Operation = "IU"
                },
                new CatalogIdTypeModel()
                {
                    Code = "CNPJ",
                    Name = "CNPJ",
                    Operation = "IU"
                },
                new CatalogIdTypeModel()
                {
                    Code = "OUTROS",
                    Name = "OUTROS",
                    Operation = "IU"
                }
            };
            return lista;
        }

        /// <summary>
        /// Fixed customer type catalog. Every code is text, the numeric ones included, and the
        /// customer query sends FC.TIPOCLI as CUSTOMERTYPE.
        /// </summary>
        private IList<CatalogCustomerTypeModel> _retornarListaTipoCliente()
        {
            var lista = new List<CatalogCustomerTypeModel>
            {
                new CatalogCustomerTypeModel
                {
                    Code = "1",
                    Name = "Ouro",
                    Operation = "IU"
                },
                new CatalogCustomerTypeModel
                {
                    Code = "2",
                    Name = "Prata",
                    Operation = "IU"
                },
                new CatalogCustomerTypeModel
                {
                    Code = "3",
                    Name = "Bronze",
                    Operation = "IU"
                },
                new CatalogCustomerTypeModel
                {
                    Code = "E",
                    Name = "Especial",
                    Operation = "IU"
                },
                new CatalogCustomerTypeModel
                {
                    Code = "L",
                    Name = "Lista Negra",
                    Operation = "IU"
                },
                new CatalogCustomerTypeModel
                {
                    Code = "N",
                    Name = "Normal",
                    Operation = "IU"
                },
                new CatalogCustomerTypeModel
                {
                    Code = "P",
                    Name = "Prospecção",
                    Operation = "IU"
                }
            };
            return lista;
        }

        /// <summary>
        /// Runs one query per segment returned by the segment module and concatenates the rows, so
        /// the result follows the order of that segment list. Rows identify customers by their
        /// customer code, whereas _retoranarListaClientesSegmento identifies them by tax document.
        /// </summary>
        private IList<SegmentsModel> _retornarListaSegmentos()
        {
            var lista = new List<SegmentsModel>();

            var fatSegmentoCatalogo = this.segmentoModulo.GetFatSegmento();

            foreach (var segmento in fatSegmentoCatalogo)
            {
                #region SQL

                const string Complemento = @"SELECT
	                            'IU' OPERATION,
	                            FC.CLIENTE CUSTOMER
                            FROM
	                            FAT_CLIENTE FC
                            WHERE
	                            FC.SEGMENTO = :seguimento ";

                #endregion

                // The property name seguimento matches the :seguimento placeholder in the query
                // text above.
                var light = new { seguimento = segmento.Segmento };
                var retorno = this.DbContext.ObterLista<SegmentsModel>(Complemento, light);

                lista.AddRange(retorno);
            }
            return lista;
        }
        /// <summary>
        /// Builds one export row per customer that has an individual or legal-entity record and a
        /// tax document for its FISJUR kind. Customers with any other FISJUR value, or without that
        /// document, are left out. Fixed values fill the columns the local data lacks: '.' for
        /// LASTNAME and NULL for expiration and nationality.
        /// </summary>
        private IList<CatalogCustomerModel> _retornarListaClientes()
        {
            #region SQL Complemento

            // For FISJUR 'J' the row gets CNPJ, the CGC value, no birth date and gender 'O'.
            // Otherwise it gets CPF cast to text and the stored gender, or 'O' when none is
            // stored. When ENDERECO_COBRANCA is 2, the billing street, state, city and ZIP are
            // sent; otherwise the delivery ones are. Email takes the home address first and falls
            // back to the work one, and a missing country becomes the text 1058. The phone joins
            // area code and number as text, so DDD 11 and 912345678 give 11912345678.
            const string Complemento =
                @"SELECT
	                        'IU' AS OPERATION,
	                        CAST(FC.CLIENTE AS VARCHAR(8)) AS CODE,
	                        FC.NOME AS Name,
	                        '.' AS LASTNAME,
                               CASE
	                        WHEN FC.FISJUR = 'J' 
                                  THEN 'O'
	                        ELSE COALESCE(FPF.SEXO,
	                        'O')
	                        END AS GENDER,
	                        CASE WHEN FC.FISJUR = 'J'
					          THEN NULL
					          ELSE FPF.DTA_NASCIMENTO
					       END AS BIRTHDATE,
	                        CASE
	                        WHEN FC.FISJUR = 'J' 
                                  THEN 'CNPJ'
	                        ELSE 'CPF'
	                        END AS IDENTIFICATIONTYPE,
	                        CASE
	                        WHEN FC.FISJUR = 'J' 
                                  THEN FPJ.CGC
	                        ELSE CAST(FPF.CPF AS VARCHAR(11))
	                        END AS IDENTIFIER,
	                        NULL IDENTIFICATIONEXPIRATION, 
                               NULL NACIONALITY,
	                        COALESCE(FC.E_MAIL_CASA,
	                        FC.E_MAIL_TRABALHO) EMAIL,
	                        FC.TIPOCLI AS CUSTOMERTYPE,
	                        CASE
	                        WHEN FC.ENDERECO_COBRANCA = 2 
                                  THEN FC.LOGRADOURO_COBRANCA
	                        ELSE FC.LOGRADOURO_ENTREGA
	                        END ADDRESS,
	                        CAST(COALESCE(FC.CODIGO_PAIS,
	                        1058) AS VARCHAR(4)) AS ADDRESSCOUNTRY,
	                        CASE
	                        WHEN FC.ENDERECO_COBRANCA = 2 
                                  THEN FC.UF_COBRANCA
	                        ELSE FC.UF_ENTREGA
	                        END ADDRESSSTATE,
	                        CASE
	                        WHEN FC.ENDERECO_COBRANCA = 2 
                                  THEN FC.MUNICIPIO_COBRANCA
	                        ELSE FC.MUNICIPIO_ENTREGA
	                        END ADDRESSCITY,
	                        CASE
	                        WHEN FC.ENDERECO_COBRANCA = 2 
                                 THEN CAST(FC.CEP_COBRANCA AS VARCHAR(8))
	                        ELSE CAST(FC.CEP_ENTREGA AS VARCHAR(8))
	                        END ZIPCODE,
	                        CASE
	                        WHEN FC.DDD_TELEFONE > 99 
                                 THEN CAST(FC.DDD_TELEFONE AS VARCHAR(3)) || CAST(FC.TELEFONE AS VARCHAR(10))
	                        ELSE CAST(FC.DDD_TELEFONE AS VARCHAR(2)) || CAST(FC.TELEFONE AS VARCHAR(10))
	                        END TELEFONE,
	                        CASE
	                        WHEN COALESCE(FC.INATIVO_CONSULTAS,
	                        'N') = 'N' 
                                  THEN 'TRUE'
	                        ELSE 'FALSE'
	                        END AS ISACTIVE,
	                        CAST(FS.SEGMENTO AS VARCHAR(4)) || '-' || FS.DES_SEGMENTO AS SEGMENTS
                        FROM
	                        FAT_CLIENTE FC
                        LEFT JOIN FAT_PESSOA_FISICA FPF ON
	                        (FPF.CLIENTE = FC.CLIENTE)
                        LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON
	                        (FPJ.CLIENTE = FC.CLIENTE)
                        LEFT JOIN FAT_SEGMENTO FS ON
	                        (FS.SEGMENTO = FC.SEGMENTO) 
                        WHERE (FPJ.CLIENTE > 0 OR FPF.CLIENTE > 0) AND
                        ((FC.FISJUR = 'J' AND FPJ.CGC IS NOT NULL) OR (FC.FISJUR = 'F' AND FPF.CPF IS NOT NULL)) ";

            #endregion

            // ISACTIVE is the text TRUE when INATIVO_CONSULTAS is empty or 'N'. SEGMENTS joins the
            // segment number and description with a hyphen, so segment 3 described as Atacado
            // gives 3-Atacado.
            return this.DbContext.ObterLista<CatalogCustomerModel>(Complemento);
        }
        
        /// <summary>
        /// Lists the tax document of each customer in the given segment: CNPJ for legal entities
        /// and CPF for individuals. A segment with no such customers returns an empty list, which
        /// ExportarSegmentos turns into zero pages.
        /// </summary>
        private IList<SegmentsModel> _retoranarListaClientesSegmento(int segmento)
        {
            #region SQL Complemento

            const string Complemento =
                @"SELECT
	                        'IU' Operation,
	                        CASE
		                        WHEN FC.FISJUR = 'J'
                        THEN FPJ.CGC
		                        ELSE CAST(FPF.CPF AS VARCHAR(11))
	                        END AS CUSTOMER
                        FROM
	                        FAT_CLIENTE FC
                        LEFT JOIN FAT_PESSOA_FISICA FPF ON
	                        (FPF.CLIENTE = FC.CLIENTE)
                        LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON
	                        (FPJ.CLIENTE = FC.CLIENTE)
                        WHERE
	                        ((FC.FISJUR = 'J'
		                        AND FPJ.CGC IS NOT NULL)
	                        OR (FC.FISJUR = 'F'
		                        AND FPF.CPF IS NOT NULL))
	                        AND FC.SEGMENTO = :segmento ";

            #endregion

            // The anonymous property segmento matches the :segmento placeholder in the query text.
            var light = new { segmento };

            return this.DbContext.ObterLista<SegmentsModel>(Complemento, light);
        }
        #endregion

        #region Exportar

        /// <summary>
        /// Sends the whole country list in a single request with DeleteAllCollectionFirst set to
        /// the string "true". The returned response is the integration module's, passed on
        /// unchanged.
        /// </summary>
        public BeltaroPromoResponseModel ExportarPaises(ExportacaoBaseRequest request)
        {
            // Each export builds its own integration module from the request rather than reusing
            // one across calls.
            IntegracaoBeltaroPromoModulo integracao = new IntegracaoBeltaroPromoModulo(request);
            // The company settings are looked up by request.Empresa. Their CompanyId appears both
            // in the URL query and in the request body.
            var parametros = this.promoParametrosModulo.ObterRegistro(request.Empresa);
            var url = CATALOGO_URL + "/catalogs?companyId=" + parametros.CompanyId + "&catalog=catalogCountry";
            var lista = _retornarListaPaises();

            var paises = new RequestBaseModel<CatalogCountryModel>()
            {
                Catalog = "catalogCountry",
                CompanyId = parametros.CompanyId,
                Parametros = new List<ParametrosRequest>()
                {
                    new ParametrosRequest()
                    {
                        DeleteAllCollectionFirst = "true"
                    }
                },
                Items = lista,
            };

            return integracao.ExportarCatalogosBeltaroPromo(paises, request, url);
        }

        /// <summary>
        /// Same flow as ExportarPaises for the state list, also with DeleteAllCollectionFirst set
        /// to "true". The local variable paises holds the state request.
        /// </summary>
        public BeltaroPromoResponseModel ExportarEstados(ExportacaoBaseRequest request)
        {
            IntegracaoBeltaroPromoModulo integracao = new IntegracaoBeltaroPromoModulo(request);
            var parametros = this.promoParametrosModulo.ObterRegistro(request.Empresa);
            var url = CATALOGO_URL + "/catalogs?companyId=" + parametros.CompanyId + "&catalog=catalogState";
            var lista = _retornarListaEstados();

            var paises = new RequestBaseModel<CatalogStateModel>()
            {
                Catalog = "catalogState",
                CompanyId = parametros.CompanyId,
                Parametros = new List<ParametrosRequest>()
                {
                    new ParametrosRequest()
                    {
                        DeleteAllCollectionFirst = "true"
                    }
                },
                Items = lista,
            };

            return integracao.ExportarCatalogosBeltaroPromo(paises, request, url);
        }

        /// <summary>
        /// Splits the city list into pages of 1000, sends them concurrently through one integration
        /// module, and reduces the page results to a single response.
        /// </summary>
        public async Task<BeltaroPromoResponseModel> ExportarCidade(ExportacaoBaseRequest request)
        {
            IntegracaoBeltaroPromoModulo integracao = new IntegracaoBeltaroPromoModulo(request);
            var parametros = this.promoParametrosModulo.ObterRegistro(request.Empresa);
            var url = CATALOGO_URL + "/catalogs?companyId=" + parametros.CompanyId + "&catalog=catalogCity";
            var listaCidades = _retornarListaCidades();

            // The page count is the ceiling of count divided by 1000. For example, 2500 cities
            // give 3 pages holding items 0-999, 1000-1999 and 2000-2499. With no cities, pages is
            // 0, no request is sent, and the method still returns the success response.
            int pages = (int)Math.Ceiling(listaCidades.Count() / 1000.0);

            // Every page is sent in parallel through the same integracao instance, so
            // ExportarCatalogosBeltaroPromo is called concurrently, and the pages can reach the
            // platform in any order.
            var tasks = Enumerable.Range(0, pages).Select(async i =>
            {
                // Task.Run moves each synchronous export call onto the thread pool so the pages
                // overlap. The Skip/Take slice is taken inside the task from the shared city list.
                return await Task.Run(() =>
                {
                    var cidades = new RequestBaseModel<CatalogCityModel>
                    {
                        Catalog = "catalogCity",
                        CompanyId = parametros.CompanyId,
                        Parametros = new List<ParametrosRequest>(),
                        Items = listaCidades.Skip(i * 1000).Take(1000).ToList(),
                    };

                    return integracao.ExportarCatalogosBeltaroPromo(cidades, request, url);
                });
            });

            // The individual batch responses are awaited and the first one whose Status is not 200
            // is returned; otherwise the fixed success message below is reported.
            var resultados = await Task.WhenAll(tasks);
            var falha = resultados.FirstOrDefault(r => r.Status != 200);
            if (falha != null)
                return falha;

            return new BeltaroPromoResponseModel()
            {
                Status = 200,
                Detail = new BeltaroPromoDetailResponseModel()
                {
                Detail = "O registro de importação foi gerado com sucesso. Você pode ver seu status correspondente no monitor de importação."
                }
            };
        }

        /// <summary>
        /// Sends the fixed three-item gender list in one request with an empty parameter list and
        /// returns the integration module's response as is.
        /// </summary>
        public BeltaroPromoResponseModel ExportarGenero(ExportacaoBaseRequest request)
        {
            IntegracaoBeltaroPromoModulo integracao = new IntegracaoBeltaroPromoModulo(request);
            var parametros = this.promoParametrosModulo.ObterRegistro(request.Empresa);
            var url = CATALOGO_URL + "/catalogs?companyId=" + parametros.CompanyId + "&catalog=catalogGender";
            var lista = _retornarListaGenero();

            var genero = new RequestBaseModel<CatalogGenderModel>()
            {
                Catalog = "catalogGender",
                CompanyId = parametros.CompanyId,
                Parametros = new List<ParametrosRequest>(),
                Items = lista
            };

            return integracao.ExportarCatalogosBeltaroPromo(genero, request, url);
        }

        /// <summary>
        /// Sends the fixed identification type list in one request. The variable listaIdType holds
        /// the request URL, not a list.
        /// </summary>
        public BeltaroPromoResponseModel ExportarTipoIdentificacao(ExportacaoBaseRequest request)
        {
            IntegracaoBeltaroPromoModulo integracao = new IntegracaoBeltaroPromoModulo(request);
            var parametros = this.promoParametrosModulo.ObterRegistro(request.Empresa);
            var listaIdType = CATALOGO_URL + "/catalogs?companyId=" + parametros.CompanyId + "&catalog=catalogIdType";
            var lista = _retornarListaTipoIdentificacao();

            var tipoindetificacao = new RequestBaseModel<CatalogIdTypeModel>()
            {
                Catalog = "catalogIdType",
                CompanyId = parametros.CompanyId,
                Parametros = new List<ParametrosRequest>(),
                Items = lista
            };

            return integracao.ExportarCatalogosBeltaroPromo(tipoindetificacao, request, listaIdType);
        }

        /// <summary>
        /// Sends the seven fixed customer types in one request with an empty parameter list.
        /// </summary>
        public BeltaroPromoResponseModel ExportarTipoCliente(ExportacaoBaseRequest request)
        {
            IntegracaoBeltaroPromoModulo integracao = new IntegracaoBeltaroPromoModulo(request);
            var parametros = this.promoParametrosModulo.ObterRegistro(request.Empresa);
            var url = CATALOGO_URL + "/catalogs?companyId=" + parametros.CompanyId + "&catalog=catalogCustomerType";
            var lista = _retornarListaTipoCliente();

            var tipocliente = new RequestBaseModel<CatalogCustomerTypeModel>()
            {
                Catalog = "catalogCustomerType",
                CompanyId = parametros.CompanyId,
                Parametros = new List<ParametrosRequest>(),
                Items = lista
            };

            return integracao.ExportarCatalogosBeltaroPromo(tipocliente, request, url);
        }

        /// <summary>
        /// Exports customer membership segment by segment. Each segment's documents are split into
        /// pages of 1000 that are sent concurrently, while the segments themselves are handled one
        /// after another.
        /// </summary>
        public async Task<BeltaroPromoResponseModel> ExportarSegmentos(ExportacaoBaseRequest request)
        {
            IntegracaoBeltaroPromoModulo integracao = new IntegracaoBeltaroPromoModulo(request);
            var parametros = this.promoParametrosModulo.ObterRegistro(request.Empresa);
            // Segment requests go to /segments with no companyId in the URL. The company travels
            // only in the body's CompanyId, and Catalog is left null.
            const string url = CATALOGO_URL + "/segments";

            // The segments are read once, and the loop sends them in the order this list gives.
            var fatSegmentoCatalogo = this.segmentoModulo.GetFatSegmento();

            foreach (var segmento in fatSegmentoCatalogo)
            {
                var lista = _retoranarListaClientesSegmento(segmento.Segmento);

                // A segment with 1500 documents gives 2 pages, of 1000 and 500. A segment with
                // none gives 0 pages, and the loop moves on to the next segment.
                int pages = (int)Math.Ceiling(lista.Count() / 1000.0);

                var tasks = Enumerable.Range(0, pages).Select(async i =>
                {
                    return await Task.Run(() =>
                    {
                        var cliente = new RequestBaseModel<SegmentsModel>
                        {
                            Catalog = null,
                            CompanyId = parametros.CompanyId,
                            Parametros = new List<ParametrosRequest>()
                            {
                                new ParametrosRequest
                                {
                                    // SegmentCode is the number, a spaced hyphen and the
                                    // description, so segment 3 described as Atacado gives "3 -
                                    // Atacado". The customer catalog writes the same pair as
                                    // 3-Atacado, without spaces. DeleteAllCollectionFirst is sent
                                    // as "false".
                                    SegmentCode = $"{segmento.Segmento} - {segmento.DesSegmento}",
                                    DeleteAllCollectionFirst = "false"
                                }
                            },
                            Items = lista.Skip(i * 1000).Take(1000).ToList(),
                        };

                        return integracao.ExportarCatalogosBeltaroPromo(cliente, request, url);
                    });
                });

                // A failing page ends the method, so the segments after it are not sent. The other
                // pages of the same segment have already finished by then, because WhenAll waits
                // for all of them.
                var resultados = await Task.WhenAll(tasks);
                var falha = resultados.FirstOrDefault(r => r.Status != 200);
                if (falha != null)
                    return falha;
            }

            // Reached when every page of every segment returned 200, or when the segment list was
            // empty.
            return new BeltaroPromoResponseModel()
            {
                Status = 200,
                Detail = new BeltaroPromoDetailResponseModel()
                {
                    Detail = "O registro de importação foi gerado com sucesso. Você pode ver seu status correspondente no monitor de importação."
                }
            };
        }

        /// <summary>
        /// Sends the customer catalog built by _retornarListaClientes in concurrent pages of 1000
        /// through one integration module.
        /// </summary>
        public async Task<BeltaroPromoResponseModel> ExportarClientes(ExportacaoBaseRequest request)
        {
            IntegracaoBeltaroPromoModulo integracao = new IntegracaoBeltaroPromoModulo(request);
            var parametros = this.promoParametrosModulo.ObterRegistro(request.Empresa);
            var url = CATALOGO_URL + "/catalogs?companyId=" + parametros.CompanyId + "&catalog=catalogCustomer";
            var lista = _retornarListaClientes();

            // Same batching as cities: 1000 customers per request, all sent at once, and the
            // first batch response whose Status is not 200 is returned instead of success.
            int pages = (int)Math.Ceiling(lista.Count() / 1000.0);

            var tasks = Enumerable.Range(0, pages).Select(async i =>
            {
                return await Task.Run(() =>
                {
                    var clientes = new RequestBaseModel<CatalogCustomerModel>
                    {
                        Catalog = "catalogCustomer",
                        CompanyId = parametros.CompanyId,
                        Parametros = new List<ParametrosRequest>(),
                        Items = lista.Skip(i * 1000).Take(1000).ToList(),
                    };

                    return integracao.ExportarCatalogosBeltaroPromo(clientes, request, url);
                });
            });

            var resultados = await Task.WhenAll(tasks);
            var falha = resultados.FirstOrDefault(r => r.Status != 200);
            if (falha != null)
                return falha;

            // Reached when every page returned 200, including the case of no customers at all,
            // where no request is sent.
            return new BeltaroPromoResponseModel()
            {
                Status = 200,
                Detail = new BeltaroPromoDetailResponseModel()
                {
                    Detail = "O registro de importação foi gerado com sucesso. Você pode ver seu status correspondente no monitor de importação."
                }
            };
        }

        /// <summary>
        /// Runs the eight exports in a fixed order: countries, states and cities, then the gender,
        /// identification type and customer type lists, then segments and customers. It returns the
        /// first response whose Status is not 200, and the exports after it are not sent.
        /// </summary>
        public BeltaroPromoResponseModel ExportarTodosCatalogos(ExportacaoBaseRequest request)
        {
            var resultado = ExportarPaises(request);
            if (resultado.Status != 200)
                return resultado;

            resultado = ExportarEstados(request);
            if (resultado.Status != 200)
                return resultado;

            // ExportarCidade, ExportarSegmentos and ExportarClientes return the first batch
            // response whose Status is not 200; an exception in a batch surfaces through .Result
            // as an AggregateException. Blocking on .Result here ties up the calling thread until
            // every batch has completed.
            resultado = ExportarCidade(request).Result;
            if (resultado.Status != 200)
                return resultado;

            resultado = ExportarGenero(request);
            if (resultado.Status != 200)
                return resultado;

            resultado = ExportarTipoIdentificacao(request);
            if (resultado.Status != 200)
                return resultado;

            resultado = ExportarTipoCliente(request);
            if (resultado.Status != 200)
                return resultado;

            resultado = ExportarSegmentos(request).Result;
            if (resultado.Status != 200)
                return resultado;

            resultado = ExportarClientes(request).Result;
            if (resultado.Status != 200)
                return resultado;

            // At this point resultado is the 200 response from ExportarClientes, returned
            // unchanged.
            return resultado;
        }
        #endregion
    }
}
