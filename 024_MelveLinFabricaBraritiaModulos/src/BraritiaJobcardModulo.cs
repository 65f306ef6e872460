using System;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Fabrica.Braritia;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System.Diagnostics;
using System.Globalization;

namespace MelveLin.Fabrica.Braritia.Modulos
{
    /// <summary>
    /// Exposes the endpoints of the Braritia jobcard integration. Several endpoints only echo their
    /// inputs back in the response fields. The page-count and sync endpoints run paged queries
    /// filtered by a date range built from "yyyyMMdd" text.
    /// </summary>
    public class BraritiaJobcardModulo : BaseModulo
    {
        #region Constantes

        /// <summary>
        /// Máscara de data usada nos endpoints da Braritia.
        /// </summary>
        private const string MASCARA_DATA = "yyyyMMdd";


        /// <summary>
        /// Critério de ordenação da Pagination em caso de os parâmetros de entradas estarem vazios na listagem de clientes.
        /// </summary>
        private const string ORDERBY_CUSTOMERS = "C.DTA_CADASTRO";

        /// <summary>
        /// Critério de ordenação da Pagination em caso de os parâmetros de entradas estarem vazios na listagem de veículos.
        /// </summary>
        private const string ORDERBY_VEHICLES = "V.DTA_ENTRADA";

        /// <summary>
        /// Critério de ordenação da Pagination em caso de os parâmetros de entradas estarem vazios na listagem de peças.
        /// </summary>
        private const string ORDERBY_PARTS = "P.DTA_DO_CADASTRO";

        /// <summary>
        /// Critério de ordenação da Pagination em caso de os parâmetros de entradas estarem vazios na listagem de operações.
        /// </summary>
        private const string ORDERBY_OPERATIONS = "O.DTA_EMISSAO";

        #endregion

        #region Construtor

        public BraritiaJobcardModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        #endregion

        #region Métodos públicos

        /// <summary>
        /// Obtém as informações detalhadas de um cliente.
        /// </summary>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="revenda">Código da revenda.</param>
        /// <param name="locationID">ID da concessionária (LocationID) da OS de Origem.</param>
        /// <param name="dealerManagementSystemID">ID da OS de origem.</param>
        /// <returns>Informações detalhadas de um cliente.</returns>
        public getCustomerResponseDto GetCustomer(int empresa, int revenda, string locationID, string dealerManagementSystemID)
        {
            // Echoes the received identifiers in code and description. No lookup is made.
            return new getCustomerResponseDto()
            {
                response = new responseBaseDto
                {
                    code = $"empresa: {empresa}, revenda: {revenda}",
                    description = "locationID: " + locationID + ", dealerManagementSystemID: " + dealerManagementSystemID
                }
            };
        }

        /// <summary>
        /// Obtém as informações detalhadas de um veículo.
        /// </summary>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="revenda">Código da revenda.</param>
        /// <param name="sapCode">Código SAP da OS de Garantia.</param>
        /// <param name="vehicleID">Código do veículo da OS de Origem.</param>
        /// <returns>Informações detalhadas de um veículo.</returns>
        public getVehicleResponseDto GetVehicle(int empresa, int revenda, string sapCode, string vehicleID)
        {
            // Echoes the received identifiers. No vehicle is read.
            return new getVehicleResponseDto()
            {
                response = new responseBaseDto
                {
                    code = $"empresa: {empresa}, revenda: {revenda}, sapCode: {sapCode}",
                    description = "vehicleID: " + vehicleID
                }
            };
        }

        /// <summary>
        /// Obtém as datas dos apontamentos de um colaborador.
        /// </summary>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="revenda">Código da revenda.</param>
        /// <param name="sapCode">Código SAP da OS de Garantia.</param>
        /// <param name="fromDate">Data inicial do período.</param>
        /// <param name="toDate">Data final do período.</param>
        /// <returns>Datas dos apontamentos de um colaborador.</returns>
        public getEmployeeDataResponseDto GetEmployeeData(int empresa, int revenda, string sapCode, string fromDate, string toDate)
        {
            // Echoes the company keys and the raw date strings. The dates are neither parsed nor
            // validated here.
            return new getEmployeeDataResponseDto()
            {
                response = new responseBaseDto
                {
                    code = $"empresa: {empresa}, revenda: {revenda}, sapCode: {sapCode}",
                    description = "fromDate: " + fromDate + ", toDate: " + toDate
                }
            };
        }

        /// <summary>
        /// Obtém a disponibilidade de peças.
        /// </summary>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="revenda">Código da revenda.</param>
        /// <param name="sapCode">Código SAP da OS de Garantia.</param>
        /// <param name="parts">Peças.</param>
        /// <returns>Disponibilidade de peças.</returns>
        public getPartsAvailabilityResponseDto GetPartsAvailability(int empresa, int revenda, string sapCode, parts[] parts)
        {
            return new getPartsAvailabilityResponseDto()
            {
                response = new responseBaseDto
                {
                    code = $"empresa: {empresa}, revenda: {revenda}, sapCode: {sapCode}",
                    description = "partManufacturer: " + parts[0].partManufacturer + ", partCode: " + parts[0].partCode
                }
            };
        }

        /// <summary>
        /// Informa se um agendamento está em uso.
        /// </summary>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="revenda">Código da revenda.</param>
        /// <param name="booking">Objeto de agendamento.</param>
        /// <returns>true, caso o agendamento esteja em uso. Caso contrário, false.</returns>
        public isAppointmentInUseResponseDto IsAppointmentInUse(int empresa, int revenda, bookingDto booking)
        {
            // Echoes the booking identifiers together with the djcIdSpecified flag.
            return new isAppointmentInUseResponseDto()
            {
                response = new responseBaseDto
                {
                    code = $"empresa: {empresa}, revenda: {revenda}",
                    description = $"djcId: {booking.djcId}-{booking.djcIdSpecified}, dmsId: {booking.dmsId}"
                }
            };
        }

        /// <summary>
        /// Obtém a lista de turnos de trabalhos.
        /// </summary>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="revenda">Código da revenda.</param>
        /// <param name="sapCode">Código SAP da OS de Garantia.</param>
        /// <returns>Lista de turnos de trabalhos.</returns>
        public getShiftsResponseDto GetShifts(int empresa, int revenda, string sapCode)
        {
            // Only code is filled. The description stays unset.
            return new getShiftsResponseDto()
            {
                response = new responseBaseDto
                {
                    code = $"empresa: {empresa}, revenda: {revenda}, sapCode: {sapCode}"
                }
            };
        }

        /// <summary>
        /// Envia os dados da OS de Garantia.
        /// </summary>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="revenda">Código da revenda.</param>
        /// <param name="request">Objeto de envio dos dados da OS de Garantia.</param>
        /// <returns>Resposta do envio da OS de Garantia.</returns>
        public upsertOrderResponseDto UpsertOrder(int empresa, int revenda, UpsertOrderRequest request)
        {
            return new upsertOrderResponseDto()
            {
                response = new responseBaseDto
                {
                    code = $"empresa: {empresa}, revenda: {revenda}",
                    description = $"lineNumber: {request.Jobs[0].lineNumber}-{request.Jobs[0].lineNumberSpecified}, warrantyType: {request.Travels[0].warrantyType}"
                }
            };
        }

        /// <summary>
        /// Envia os códigos de status dos jobs.
        /// </summary>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="revenda">Código da revenda.</param>
        /// <param name="sapCode">Código SAP da OS de Garantia.</param>
        /// <param name="jobStatus">Dados do job.</param>
        /// <returns>Id da OS</returns>
        public jobStatusDto PostSpellTime(int empresa, int revenda, string sapCode, jobStatusDto jobStatus)
        {
            // The company keys and status code are returned inside djcId, the only field set on
            // the reply.
            return new jobStatusDto()
            {
                djcId = $"empresa: {empresa}, revenda: {revenda}, sapCode: {sapCode}, statusCode: {jobStatus.statusCode}"
            };
        }
        
        /// <summary>
        /// Sinaliza se o endpoint está Up.
        /// </summary>
        /// <returns>Up caso esteja online.</returns>
        public string IsAlive(int empresa, int revenda)
        {
            // Returns the fixed text "Up" whenever the call is reached. The company keys are not
            // checked.
            return "Up";
        }

        /// <summary>
        /// Obtém o total de páginas de uma entidade no período.
        /// </summary>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="revenda">Código da revenda.</param>
        /// <param name="sapCode">Código SAP da OS de Garantia.</param>
        /// <param name="fromDate">Data inicial do período.</param>
        /// <param name="toDate">Data final do período.</param>
        /// <param name="type">Tipo de entidade (CUSTOMERS, VEHICLES, PARTS ou OPERATIONS).</param>
        /// <param name="limit">Itens por página da consulta.</param>
        /// <param name="limitSpecified">Indica se há valor de itens por página.</param>
        /// <returns>Total de páginas.</returns>
        public getPageNumberResponseDto GetPageNumber(int empresa, int revenda, string sapCode, string fromDate, string toDate, string type, int limit, bool limitSpecified)
        {
            // A page number of 1 is passed as specified, so page validation always passes. Only
            // the total page count from the query is used. The type text decides which query runs.
            var (dadosAdicionais, paginationBy, pagina, itensPorPagina) = ObterEValidarDadosAdicionais(empresa, revenda, sapCode, fromDate, toDate, 1, true, limit, limitSpecified, type);

            // The same request object serves all four queries. Each query reads the company, dates
            // and paging from DadosAdicionais.
            var requisicao = new SQLPaginacaoRequest<SQLPaginacaoFiltroModel, DadosAdicionaisBraritiaJobcard>() { DadosAdicionais = dadosAdicionais, Pagina = pagina, ItensPorPagina = itensPorPagina };

            // Stays 0 only if no branch below matches.
            int totalPaginas = 0;

            // Each branch must pair a query with its return type and default ordering. Mixing them
            // would map columns into the wrong record type.
            switch (paginationBy)
            {
                case PaginationBy.CUSTOMERS:
                    // The ordering constant is the default sort used when the paging parameters
                    // give none. A stable order keeps page boundaries consistent between calls.
                    totalPaginas = new SQLPaginacao().SQLPaginationExecute<SQLPaginacaoFiltroModel, DadosAdicionaisBraritiaJobcard, RetornoCliente>(requisicao, QUERY_CUSTOMERS, true, ORDERBY_CUSTOMERS, false, null).TotalPaginas;
                    break;
                case PaginationBy.VEHICLES:
                    totalPaginas = new SQLPaginacao().SQLPaginationExecute<SQLPaginacaoFiltroModel, DadosAdicionaisBraritiaJobcard, RetornoVeiculo>(requisicao, QUERY_VEHICLES, true, ORDERBY_VEHICLES, false, null).TotalPaginas;
                    break;
                case PaginationBy.PARTS:
                    totalPaginas = new SQLPaginacao().SQLPaginationExecute<SQLPaginacaoFiltroModel, DadosAdicionaisBraritiaJobcard, RetornoPeca>(requisicao, QUERY_PARTS, true, ORDERBY_PARTS, false, null).TotalPaginas;
                    break;
                case PaginationBy.OPERATIONS:
                    totalPaginas = new SQLPaginacao().SQLPaginationExecute<SQLPaginacaoFiltroModel, DadosAdicionaisBraritiaJobcard, RetornoOperacao>(requisicao, QUERY_OPERATIONS, true, ORDERBY_OPERATIONS, false, null).TotalPaginas;
                    break;
            }

            // pageNumberSpecified is set to true so the serializer emits pageNumber even when it
            // is 0.
            return new getPageNumberResponseDto() { pageNumber = totalPaginas, pageNumberSpecified = true };
        }

        /// <summary>
        /// Obtém a lista paginada de clientes cadastrados no período.
        /// </summary>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="revenda">Código da revenda.</param>
        /// <param name="sapCode">Código SAP da OS de Garantia.</param>
        /// <param name="fromDate">Data inicial do período.</param>
        /// <param name="toDate">Data final do período.</param>
        /// <param name="pageNumber">Página da consulta.</param>
        /// <param name="pageNumberSpecified">Indica se há valor de página.</param>
        /// <param name="limit">Itens por página da consulta.</param>
        /// <param name="limitSpecified">Indica se há valor de itens por página.</param>
        /// <returns>Lista de clientes.</returns>
        public getSyncCustomersResponseDto GetSyncCustomers(int empresa, int revenda, string sapCode, string fromDate, string toDate, int pageNumber, bool pageNumberSpecified, int limit, bool limitSpecified)
        {
            // The type is fixed to "CUSTOMERS". A bad page, limit, date or company key throws
            // before any query runs.
            var (dadosAdicionais, _, pagina, itensPorPagina) = ObterEValidarDadosAdicionais(empresa, revenda, sapCode, fromDate, toDate, pageNumber, pageNumberSpecified, limit, limitSpecified, "CUSTOMERS");

            var requisicao = new SQLPaginacaoRequest<SQLPaginacaoFiltroModel, DadosAdicionaisBraritiaJobcard>() { DadosAdicionais = dadosAdicionais, Pagina = pagina, ItensPorPagina = itensPorPagina };

            // The paged query and its ordering must stay in step with QUERY_CUSTOMERS.
            var resultado = new SQLPaginacao().SQLPaginationExecute<SQLPaginacaoFiltroModel, DadosAdicionaisBraritiaJobcard, RetornoCliente>(requisicao, QUERY_CUSTOMERS, true, ORDERBY_CUSTOMERS, false, null);

            // An empty page yields an empty array rather than null. documentDateTimeSpecified is
            // set so the date is serialized.
            return new getSyncCustomersResponseDto()
            {
                customers = resultado.Registros.Select(entrada => new customerInformationDto()
                {
                    customerInformationHeader = new customerInformationHeaderDto()
                    {
                        documentDateTime = entrada.Cadastro,
                        documentDateTimeSpecified = true,
                        documentIdentificationGroup = new documentIdentificationGroupDto()
                        {
                            documentIdentification = new documentIdentificationTypeDto() { documentID = entrada.Id.ToString() }
                        }
                    }
                }).ToArray()
            };
        }

        /// <summary>
        /// Obtém a lista paginada de veículos com entrada no período.
        /// </summary>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="revenda">Código da revenda.</param>
        /// <param name="sapCode">Código SAP da OS de Garantia.</param>
        /// <param name="fromDate">Data inicial do período.</param>
        /// <param name="toDate">Data final do período.</param>
        /// <param name="pageNumber">Página da consulta.</param>
        /// <param name="pageNumberSpecified">Indica se há valor de página.</param>
        /// <param name="limit">Itens por página da consulta.</param>
        /// <param name="limitSpecified">Indica se há valor de itens por página.</param>
        /// <returns>Lista de veículos.</returns>
        public getSyncVehiclesResponseDto GetSyncVehicles(int empresa, int revenda, string sapCode, string fromDate, string toDate, int pageNumber, bool pageNumberSpecified, int limit, bool limitSpecified)
        {
            // The type is fixed to "VEHICLES". Validation throws on any missing field.
            var (dadosAdicionais, _, pagina, itensPorPagina) = ObterEValidarDadosAdicionais(empresa, revenda, sapCode, fromDate, toDate, pageNumber, pageNumberSpecified, limit, limitSpecified, "VEHICLES");

            var requisicao = new SQLPaginacaoRequest<SQLPaginacaoFiltroModel, DadosAdicionaisBraritiaJobcard>() { DadosAdicionais = dadosAdicionais, Pagina = pagina, ItensPorPagina = itensPorPagina };

            var resultado = new SQLPaginacao().SQLPaginationExecute<SQLPaginacaoFiltroModel, DadosAdicionaisBraritiaJobcard, RetornoVeiculo>(requisicao, QUERY_VEHICLES, true, ORDERBY_VEHICLES, false, null);

            return new getSyncVehiclesResponseDto()
            {
                vehicles = resultado.Registros.Select(entrada => new vehicleDto() { vehicleID = entrada.Id, model = entrada.Chassi, vehicleInvoiceDate = entrada.Entrada }).ToArray()
            };
        }

        /// <summary>
        /// Obtém a lista paginada de peças cadastradas no período.
        /// </summary>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="revenda">Código da revenda.</param>
        /// <param name="sapCode">Código SAP da OS de Garantia.</param>
        /// <param name="fromDate">Data inicial do período.</param>
        /// <param name="toDate">Data final do período.</param>
        /// <param name="pageNumber">Página da consulta.</param>
        /// <param name="pageNumberSpecified">Indica se há valor de página.</param>
        /// <param name="limit">Itens por página da consulta.</param>
        /// <param name="limitSpecified">Indica se há valor de itens por página.</param>
        /// <returns>Lista de peças.</returns>
        public getPartsMasterResponseDto GetPartsMaster(int empresa, int revenda, string sapCode, string fromDate, string toDate, int pageNumber, bool pageNumberSpecified, int limit, bool limitSpecified)
        {
            // The type is fixed to "PARTS". Validation throws on any missing field.
            var (dadosAdicionais, _, pagina, itensPorPagina) = ObterEValidarDadosAdicionais(empresa, revenda, sapCode, fromDate, toDate, pageNumber, pageNumberSpecified, limit, limitSpecified, "PARTS");

            var requisicao = new SQLPaginacaoRequest<SQLPaginacaoFiltroModel, DadosAdicionaisBraritiaJobcard>() { DadosAdicionais = dadosAdicionais, Pagina = pagina, ItensPorPagina = itensPorPagina };

            var resultado = new SQLPaginacao().SQLPaginationExecute<SQLPaginacaoFiltroModel, DadosAdicionaisBraritiaJobcard, RetornoPeca>(requisicao, QUERY_PARTS, true, ORDERBY_PARTS, false, null);

            return new getPartsMasterResponseDto()
            {
                partMasterLine = resultado.Registros.Select(entrada => new partMasterLineDto() { brand = entrada.Id, alternateItemId = entrada.Cadastro.ToString() }).ToArray()
            };
        }

        /// <summary>
        /// Obtém a lista paginada de operações emitidas no período.
        /// </summary>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="revenda">Código da revenda.</param>
        /// <param name="sapCode">Código SAP da OS de Garantia.</param>
        /// <param name="fromDate">Data inicial do período.</param>
        /// <param name="toDate">Data final do período.</param>
        /// <param name="pageNumber">Página da consulta.</param>
        /// <param name="pageNumberSpecified">Indica se há valor de página.</param>
        /// <param name="limit">Itens por página da consulta.</param>
        /// <param name="limitSpecified">Indica se há valor de itens por página.</param>
        /// <returns>Lista de operações.</returns>
        public getOperationsMasterResponseDto GetOperationsMaster(int empresa, int revenda, string sapCode, string fromDate, string toDate, int pageNumber, bool pageNumberSpecified, int limit, bool limitSpecified)
        {
            // The type is fixed to "OPERATIONS". Validation throws on any missing field.
            var (dadosAdicionais, _, pagina, itensPorPagina) = ObterEValidarDadosAdicionais(empresa, revenda, sapCode, fromDate, toDate, pageNumber, pageNumberSpecified, limit, limitSpecified, "OPERATIONS");

            var requisicao = new SQLPaginacaoRequest<SQLPaginacaoFiltroModel, DadosAdicionaisBraritiaJobcard>() { DadosAdicionais = dadosAdicionais, Pagina = pagina, ItensPorPagina = itensPorPagina };

            var resultado = new SQLPaginacao().SQLPaginationExecute<SQLPaginacaoFiltroModel, DadosAdicionaisBraritiaJobcard, RetornoOperacao>(requisicao, QUERY_OPERATIONS, true, ORDERBY_OPERATIONS, false, null);

            return new getOperationsMasterResponseDto()
            {
                laborOperationsDetail = resultado.Registros.Select(entrada => new laborOperationsDetailDto() { laborOperationId = entrada.Id, componentId = entrada.Emissao.ToString() }).ToArray()
            };
        }
        #endregion

        #region Queries Paginadas

        /// <summary>
        /// Query para obter os dados de clientes.
        /// </summary>
        private string QUERY_CUSTOMERS
        {
            get
            {
                // The address columns pick delivery (1) or billing (2) fields by flag. The main
                // address checks ENDERECO_MALA first and falls back to ENDERECO_COBRANCA. The
                // billing address uses the reverse order. When neither flag is 1 or 2, the column
                // is NULL. Lines starting with -- are inside the SQL text, so they are sent as SQL
                // comments. This query filters only by date, not by company or dealer.
                return @$"   SELECT C.CLIENTE Id
	                                                ,C.NOME Nome
	                                                --,CASE C.FISJUR WHEN 'F' THEN {CastCpf} ELSE {CastCnpj()} END CpfCnpj
	                                                ,CASE WHEN C.ENDERECO_MALA = 1 THEN C.CEP_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.CEP_COBRANCA WHEN C.ENDERECO_COBRANCA = 1 THEN C.CEP_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.CEP_COBRANCA END Cep
	                                                ,CASE WHEN C.ENDERECO_MALA = 1 THEN C.TIPOVIA_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.TIPOVIA_COBRANCA WHEN C.ENDERECO_COBRANCA = 1 THEN C.TIPOVIA_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.TIPOVIA_COBRANCA END TipoLogradouro
	                                                ,CASE WHEN C.ENDERECO_MALA = 1 THEN C.LOGRADOURO_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.LOGRADOURO_COBRANCA WHEN C.ENDERECO_COBRANCA = 1 THEN C.LOGRADOURO_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.LOGRADOURO_COBRANCA END Logradouro
	                                                ,CASE WHEN C.ENDERECO_MALA = 1 THEN C.COMPLEMENTO_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.COMPLEMENTO_COBRANCA WHEN C.ENDERECO_COBRANCA = 1 THEN C.COMPLEMENTO_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.COMPLEMENTO_COBRANCA END Complemento
	                                                ,CASE WHEN C.ENDERECO_MALA = 1 THEN C.BAIRRO_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.BAIRRO_COBRANCA WHEN C.ENDERECO_COBRANCA = 1 THEN C.BAIRRO_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.BAIRRO_COBRANCA END Bairro
	                                                ,CASE WHEN C.ENDERECO_MALA = 1 THEN C.MUNICIPIO_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.MUNICIPIO_COBRANCA WHEN C.ENDERECO_COBRANCA = 1 THEN C.MUNICIPIO_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.MUNICIPIO_COBRANCA END Cidade
	                                                ,CASE WHEN C.ENDERECO_MALA = 1 THEN C.UF_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.UF_COBRANCA WHEN C.ENDERECO_COBRANCA = 1 THEN C.UF_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.UF_COBRANCA END Estado
	                                                ,CASE WHEN C.ENDERECO_COBRANCA = 1 THEN C.CEP_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.CEP_COBRANCA WHEN C.ENDERECO_MALA = 1 THEN C.CEP_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.CEP_COBRANCA END CepCobranca
	                                                ,CASE WHEN C.ENDERECO_COBRANCA = 1 THEN C.TIPOVIA_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.TIPOVIA_COBRANCA WHEN C.ENDERECO_MALA = 1 THEN C.TIPOVIA_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.TIPOVIA_COBRANCA END TipoLogradouroCobranca
	                                                ,CASE WHEN C.ENDERECO_COBRANCA = 1 THEN C.LOGRADOURO_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.LOGRADOURO_COBRANCA WHEN C.ENDERECO_MALA = 1 THEN C.LOGRADOURO_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.LOGRADOURO_COBRANCA END LogradouroCobranca
	                                                ,CASE WHEN C.ENDERECO_COBRANCA = 1 THEN C.COMPLEMENTO_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.COMPLEMENTO_COBRANCA WHEN C.ENDERECO_MALA = 1 THEN C.COMPLEMENTO_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.COMPLEMENTO_COBRANCA END ComplementoCobranca
	                                                ,CASE WHEN C.ENDERECO_COBRANCA = 1 THEN C.BAIRRO_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.BAIRRO_COBRANCA WHEN C.ENDERECO_MALA = 1 THEN C.BAIRRO_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.BAIRRO_COBRANCA END BairroCobranca
	                                                ,CASE WHEN C.ENDERECO_COBRANCA = 1 THEN C.MUNICIPIO_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.MUNICIPIO_COBRANCA WHEN C.ENDERECO_MALA = 1 THEN C.MUNICIPIO_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.MUNICIPIO_COBRANCA END CidadeCobranca
	                                                ,CASE WHEN C.ENDERECO_COBRANCA = 1 THEN C.UF_ENTREGA WHEN C.ENDERECO_COBRANCA = 2 THEN C.UF_COBRANCA WHEN C.ENDERECO_MALA = 1 THEN C.UF_ENTREGA WHEN C.ENDERECO_MALA = 2 THEN C.UF_COBRANCA END EstadoCobranca
	                                                --,CASE WHEN C.DDD_TELEFONE IS NOT NULL AND C.TELEFONE IS NOT NULL THEN '(' {ConcatDB()} C.DDD_TELEFONE {ConcatDB()} ') ' {ConcatDB()} C.TELEFONE END Telefone
	                                                --,CASE WHEN C.DDD_CELULAR IS NOT NULL AND C.CELULAR IS NOT NULL THEN '(' {ConcatDB()} C.DDD_CELULAR {ConcatDB()} ') ' {ConcatDB()} C.CELULAR END Celular
	                                                ,COALESCE ( C.E_MAIL_TRABALHO, C.E_MAIL_CASA ) Email
	                                                ,C.DTA_CADASTRO Cadastro
                                                FROM FAT_CLIENTE C
                                                    LEFT OUTER JOIN FAT_PESSOA_FISICA PF ON PF.CLIENTE = C.CLIENTE
                                                    LEFT OUTER JOIN FAT_PESSOA_JURIDICA PJ ON PJ.CLIENTE = C.CLIENTE
                                                WHERE C.DTA_CADASTRO BETWEEN :DataInicial AND :DataFinal ";
            }
        }

        /// <summary>
        /// Query para obter os dados de veículos.
        /// </summary>
        private string QUERY_VEHICLES
        {
            get
            {
                // A vehicle is listed only if at least one proposal exists for it under the
                // requested company and dealer. EXISTS keeps each vehicle to one row even when it
                // has several proposals.
                return @"    SELECT V.VEICULO Id
                                                    ,V.CHASSI Chassi
                                                    ,V.DTA_ENTRADA Entrada
                                                FROM VEI_VEICULO V
                                                WHERE V.DTA_ENTRADA BETWEEN :DataInicial AND :DataFinal
	                                                AND EXISTS ( 	SELECT 1 
					                                                FROM VEI_PROPOSTA VP
					                                                WHERE VP.EMPRESA_VEICULO = V.EMPRESA 
						                                                AND VP.VEICULO = V.VEICULO
						                                                AND VP.EMPRESA = :Empresa
					                                                    AND VP.REVENDA = :Revenda  ) ";
            }
        }
        /// <summary>
        /// Query para obter os dados de peças.
        /// </summary>
        private string QUERY_PARTS
        {
            get
            {
                // This query filters only by registration date. Company and dealer do not restrict
                // the parts list.
                return @"       SELECT P.ITEM_ESTOQUE_PUB Id
	                                                ,P.DTA_DO_CADASTRO Cadastro
                                                FROM PEC_ITEM_ESTOQUE P
                                                WHERE P.DTA_DO_CADASTRO BETWEEN :DataInicial AND :DataFinal ";
            }
        }
        
        /// <summary>
        /// Query para obter os dados de operações.
        /// </summary>
        private string QUERY_OPERATIONS
        {
            get
            {
                // Service orders are filtered by company, dealer and issue date.
                return @"      SELECT O.NRO_OS Id
	                                                    ,O.DTA_EMISSAO Emissao
                                                    FROM OFI_ORDEM_SERVICO O
                                                    WHERE O.EMPRESA = :Empresa
	                                                    AND O.REVENDA = :Revenda
	                                                    AND O.DTA_EMISSAO BETWEEN :DataInicial AND :DataFinal ";
            }
        }
        #endregion

        #region Métodos Privados

        /// <summary>
        /// Obtém e valida os dados adicionais.
        /// </summary>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="revenda">Código da revenda.</param>
        /// <param name="sapCode">Código SAP da OS de Garantia.</param>
        /// <param name="fromDate">Data inicial do período.</param>
        /// <param name="toDate">Data final do período.</param>
        /// <param name="pageNumber">Página da consulta.</param>
        /// <param name="pageNumberSpecified">Indica se há valor de página.</param>
        /// <param name="limit">Itens por página da consulta.</param>
        /// <param name="limitSpecified">Indica se há valor de itens por página.</param>
        /// <param name="type">Tipo de entidade (CUSTOMERS, VEHICLES, PARTS ou OPERATIONS).</param>
        /// <returns>Os objetos obtidos.</returns>
        private static (DadosAdicionaisBraritiaJobcard dadosAdicionais, PaginationBy paginationBy, int pagina, int itensPorPagina) ObterEValidarDadosAdicionais(int empresa, int revenda, string sapCode, string fromDate, string toDate, int pageNumber, bool pageNumberSpecified, int limit, bool limitSpecified, string type)
        {
            // The start date is taken at 00:00:00 and the end date at 23:59:59 of its day. BETWEEN
            // therefore covers whole days on both ends.
            var dataInicial = ObterData(fromDate, MASCARA_DATA, true);
            var dataFinal = ObterData(toDate, MASCARA_DATA, false);

            // An unrecognized type yields null, which is reported below as a missing field.
            var paginationBy = ObterTipoRelatorio(type);
            // Zero or negative pages count as absent. So does an unset flag, even if a positive
            // number was sent.
            int? pagina = pageNumberSpecified && pageNumber > 0 ? pageNumber : null;
            // Zero or negative limits count as absent. So does an unset flag.
            int? itensPorPagina = limitSpecified && limit > 0 ? limit : null;

            // Each failing field adds one entry, and the valid ones add null and are dropped. For
            // example, revenda 0 and a bad fromDate give "revenda, fromDate deve ter a máscara
            // yyyyMMdd". The type entry lists the enum names as the accepted values.
            string resultado = string.Join(", ", new string[]
           {
                empresa > 0 ? null : nameof(empresa),
                revenda > 0 ? null : nameof(revenda),
                !string.IsNullOrWhiteSpace(sapCode) ? null : nameof(sapCode),
                dataInicial.HasValue ? null : $"{nameof(fromDate)} deve ter a máscara {MASCARA_DATA}",
                dataFinal.HasValue ? null : $"{nameof(toDate)} deve ter a máscara {MASCARA_DATA}",
                paginationBy.HasValue ? null : $"{nameof(type)} (valores possíveis: {string.Join(", ", Enum.GetNames(typeof(PaginationBy)))})",
                pagina.HasValue ? null : nameof(pageNumber),
                itensPorPagina.HasValue ? null : nameof(limit),

           }.Where(campo => campo != null));

            // All problems are collected before throwing, so a caller sees every invalid field in
            // one message.
            if (!string.IsNullOrEmpty(resultado))
            {
                // Status code 412 is passed with the message listing the fields.
                throw new BeltaroException($"Campos nulos: {resultado}.", new StackTrace(true), 412, "", null);
            }

            // The .Value reads below cannot fail, because every nullable was checked above and the
            // method throws if any was missing.
            var dadosAdicionais = new DadosAdicionaisBraritiaJobcard() { Empresa = empresa, Revenda = revenda, SapCode = sapCode, DataInicial = dataInicial.Value, DataFinal = dataFinal.Value, };

            return (dadosAdicionais, paginationBy.Value, pagina.Value, itensPorPagina.Value);
        }


        /// <summary>
        /// Obtém a concatenação do SQL.
        /// </summary>
        /// <returns>Concatenação do SQL conforme DataBase.</returns>
        private string ConcatDB()
        {
            // Oracle concatenates text with ||. Other databases get +.
            return !DbContext.IsOracle() ? "+" : "||";
        }

        /// <summary>
        /// Obtém o CNPJ.
        /// </summary>
        /// <returns>CNPJ conforme DataBase.</returns>
        private string CastCnpj()
        {
            // Left-pads the CNPJ with zeros to 14 characters. For example, 123 becomes
            // "00000000000123".
            return !DbContext.IsOracle() ? "RIGHT ( REPLICATE ( '0', 14 ) + CAST ( PJ.CGC AS VARCHAR(14) ), 14 )" : $"LPAD ( CAST ( PJ.CGC AS VARCHAR(14) ), 14, '0' )";
        }

        /// <summary>
        /// Obtém o CPF.
        /// </summary>
        /// <returns>CPF conforme DataBase.</returns>
        private string CastCpf()
        {
            // Left-pads the CPF with zeros to 11 characters. For example, 456 becomes
            // "00000000456".
            return !DbContext.IsOracle() ? "RIGHT ( REPLICATE ( '0', 11 ) + CAST ( PF.CPF AS VARCHAR(11) ), 11 )" : $"LPAD ( CAST ( PF.CPF AS VARCHAR(11) ), 11, '0' )";
        }

        /// <summary>
        /// Conversor de data de string para DateTime.
        /// </summary>
        /// <param name="dataEntrada">Data de entrada no formato informado em "formato".</param>
        /// <param name="formato">Mascara de data.</param>
        /// <param name="inicioDia">Indica se quer do começo do dia ou do fim.</param>
        /// <returns>Data convertida para DateTime.</returns>
        private static DateTime? ObterData(string dataEntrada, string formato, bool inicioDia)
        {
            // The text must match the mask exactly, using the invariant culture. A parse that
            // lands on DateTime.MinValue is rejected as if missing.
            if (!String.IsNullOrWhiteSpace(dataEntrada) && DateTime.TryParseExact(dataEntrada, formato, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime resultado) && resultado != DateTime.MinValue)
            {
                // With inicioDia false, the time is set to 23:59:59 of the same day. Fractions of
                // a second after that are not covered.
                return inicioDia ? resultado.Date : resultado.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
            }

            return null;
        }

        /// <summary>
        /// Obtém o tipo do relatório a partir do texto.
        /// </summary>
        /// <param name="type">Tipo do relatório em texto.</param>
        /// <returns>Tipo do relatório.</returns>
        private static PaginationBy? ObterTipoRelatorio(string type)
        {
            // The match ignores case, so "customers" and "CUSTOMERS" both parse. Numeric text is
            // also accepted by Enum.TryParse.
            if (Enum.TryParse(type, true, out PaginationBy resultado))
            {
                return resultado;
            }

            return null;
        }
        #endregion
    }
}
