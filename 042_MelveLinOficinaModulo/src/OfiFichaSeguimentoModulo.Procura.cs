/*
 * Reads vehicle records from the OFI_FICHA_SEGUIMENTO table, either one full row by exact chassis
 * or lists filtered by chassis, plate, model, years, color, type, fuel, sale dates and owning
 * client. The single-record path runs one fixed query with the chassis bound as a parameter and
 * can replace the color code with its description. Each of the three search entry points goes
 * through SqlProcurarFichaSeguimento, which builds a WHERE clause from the non-empty request
 * fields and rewrites some of those fields (wildcards, upper case) on the request object itself.
 * That same object is then handed to the data context as the parameter source, so the SQL must be
 * built before the query runs, and from the very object that gets bound. Searches reject a request
 * with no usable filter and leave out rows flagged as deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Geral;
using Dapper;
using MelveLin.Utils;
using System.Collections;
using System.Data.Common;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Model;
using MelveLin.DTO.Enums;
using MelveLin.DTO;
using MelveLin.DTO.Interfaces;
using Newtonsoft.Json;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Faturamento;
using CNPComponentes = MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiFichaSeguimentoModulo : BaseModulo, IOfiFichaSeguimentoModulo
    {
        public OfiFichaSeguimentoModulo() : this(null) { }
        public OfiFichaSeguimentoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Convenience overload for callers that only have the chassis: it runs without a
        /// transaction, and the stored color code is returned unchanged.
        /// </summary>
        public DTO.Models.Oficina.OfiFichaSeguimento ObterFichaSeguimento(string chassi)
        {
            ObterFichaSeguimentoRequest request = new ObterFichaSeguimentoRequest { Chassi = chassi };
            return this.ObterFichaSeguimento(request);
        }

        /// <summary>
        /// Loads the full record for one chassis, optionally inside the caller's transaction, and
        /// with usaVeiCor optionally turns the color code into its description.
        /// </summary>
        public DTO.Models.Oficina.OfiFichaSeguimento ObterFichaSeguimento(ObterFichaSeguimentoRequest request, DbTransaction transaction = null,
            bool usaVeiCor = false)
        {
            string chassi = request.Chassi;

            // A null, empty or blank chassis is rejected before any SQL runs, so the query never
            // executes with an empty key.
            if (string.IsNullOrWhiteSpace(chassi))
                throw new BeltaroParametrosRequestInvalidos();

            #region Select
            // Each column is aliased to the matching property name so the data context can map the
            // row onto OfiFichaSeguimento by name; a new column needs both a SELECT entry and an
            // alias. The chassis is matched exactly here, unlike the searches below, which wrap it
            // in wildcards.
            string sql = @"SELECT FichaSeguimento.CHASSI Chassi
                                , FichaSeguimento.PLACA Placa
                                , FichaSeguimento.MODELO Modelo
                                , FichaSeguimento.ANO_FABRICACAO AnoFabricacao
                                , FichaSeguimento.ANO_MODELO AnoModelo
                                , FichaSeguimento.COR Cor
                                , FichaSeguimento.TIPO_VEICULO TipoVeiculo
                                , FichaSeguimento.COMBUSTIVEL Combustivel
                                , FichaSeguimento.KM_MEDIA KmMedia
                                , FichaSeguimento.CATEGORIA Categoria
                                , FichaSeguimento.EMPRESA Empresa
                                , FichaSeguimento.REVENDA Revenda
                                , FichaSeguimento.CEP_PLACA CepPlaca
                                , FichaSeguimento.VERSAO Versao
                                , FichaSeguimento.MOTOR Motor
                                , FichaSeguimento.IDENTIFICACAO Identificacao
                                , FichaSeguimento.COD_FROTA CodFrota
                                , FichaSeguimento.CERTIFICADO Certificado
                                , FichaSeguimento.COR_CARRETA CorCarreta
                                , FichaSeguimento.DTA_FATURA_FAB DtaFaturaFab
                                , FichaSeguimento.DTA_VENDA DtaVenda
                                , FichaSeguimento.DTA_ENTREGA DtaEntrega
                                , FichaSeguimento.PNEUS Pneus
                                , FichaSeguimento.OBSERVACAO Observacao
                                , FichaSeguimento.RENAVAM Renavam
                                , FichaSeguimento.ACABAMENTO Acabamento
                                , FichaSeguimento.GUIA_IMPORTACAO GuiaImportacao
                                , FichaSeguimento.DTA_GUIA_IMPORTACAO DtaGuiaImportacao
                                , FichaSeguimento.DOC_IMPORTACAO DocImportacao
                                , FichaSeguimento.DTA_IMPORTACAO DtaImportacao
                                , FichaSeguimento.PAIS_ORIGEM PaisOrigem
                                , FichaSeguimento.CHASSI_PAIS_ORIGEM ChassiPaisOrigem
                                , FichaSeguimento.MOTORIZACAO Motorizacao
                                , FichaSeguimento.PORTAS Portas
                                , FichaSeguimento.LISTA_NEGRA ListaNegra
                                , FichaSeguimento.PACOTE Pacote
                                , FichaSeguimento.CABINA Cabina
                                , FichaSeguimento.DIFERENCIAL Diferencial
                                , FichaSeguimento.CAMBIO Cambio
                                , FichaSeguimento.COD_CHAVE CodChave
                                , FichaSeguimento.CILINDRADA Cilindrada
                                , FichaSeguimento.TIPO_PINTURA TipoPintura
                                , FichaSeguimento.MOLICAR Molicar
                                , FichaSeguimento.KM_MEDIA_ANTERIOR KmMediaAnterior
                                , FichaSeguimento.NRO_CRV NroCrv
                                , FichaSeguimento.DTA_PRIMEIRA_VENDA DtaPrimeiraVenda
                                , FichaSeguimento.SEGUIMENTO Seguimento
                                , FichaSeguimento.VALOR_ABRIRAZODO ValorAbrirazodo
                                , FichaSeguimento.ONUS Onus
                                , FichaSeguimento.TIPO_FROTA TipoFrota
                                , FichaSeguimento.CAMINHOES_MODELO CaminhoesModelo
                                , FichaSeguimento.CAMINHOES_CARGA CaminhoesCarga
                                , FichaSeguimento.CAMINHOES_PBT CaminhoesPbt
                                , FichaSeguimento.CAMINHOES_CONFIGURACAO CaminhoesConfiguracao
                                , FichaSeguimento.CAMINHOES_CARROCERIA CaminhoesCarroceria
                                , FichaSeguimento.CAMINHOES_TIPO_CARROCERIA CaminhoesTipoCarroceria
                                , FichaSeguimento.PESO_LIQUIDO PesoLiquido
                                , FichaSeguimento.PESO_BRUTO PesoBruto
                                , FichaSeguimento.NUMERO_SERIE NumeroSerie
                                , FichaSeguimento.DIST_EIXO DistEixo
                                , FichaSeguimento.COND_VIN CondVin
                                , FichaSeguimento.CM3 Cm3
                                , FichaSeguimento.EXCLUIDO Excluido
                                , FichaSeguimento.NUMERO_DUT NumeroDut
                                , FichaSeguimento.VEICULO_TEST_DRIVE VeiculoTestDrive
                                , FichaSeguimento.DURACAO_TEST_DRIVE DuracaoTestDrive
                                , FichaSeguimento.POTENCIA_MOTOR PotenciaMotor
                                , FichaSeguimento.RODADO_TRASEIRO RodadoTraseiro
                                , FichaSeguimento.RODADO_DIANTEIRO RodadoDianteiro
                                , FichaSeguimento.SERIE_EIXO_DIANTEIRO SerieEixoDianteiro
                                , FichaSeguimento.SERIE_EIXO_TRASEIRO SerieEixoTraseiro
                                , FichaSeguimento.SERIE_EIXO_TRANSMISSAO SerieEixoTransmissao
                                , FichaSeguimento.TIPO_TRACAO TipoTracao
                                , FichaSeguimento.MUNICIPIO_DESEMBARACO MunicipioDesembaraco
                                , FichaSeguimento.UF_DESEMBARACO UfDesembaraco
                                , FichaSeguimento.COD_EXPORTADOR CodExportador
                                , FichaSeguimento.EDICAO Edicao
                                , FichaSeguimento.DTA_PRODUCAO DtaProducao
                                , FichaSeguimento.ALARME Alarme
                                , FichaSeguimento.IMOBILIZADOR Imobilizador
                                , FichaSeguimento.RADIO Radio
                                , FichaSeguimento.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia
                                , FichaSeguimento.DTA_ATUALIZACAO_KM DtaAtualizacaoKm
                                , FichaSeguimento.KM_ATUAL KmAtual
                                , FichaSeguimento.TIPO_PERIODICO TipoPeriodico
                                , FichaSeguimento.GRUPO_MANUTENCAO GrupoManutencao
                                , FichaSeguimento.NFE_NUMERO_ADICAO NfeNumeroAdicao
                                , FichaSeguimento.NFE_SEQ_ADICAO NfeSeqAdicao
                                , FichaSeguimento.TIPO_RENAVAM TipoRenavam
                                , FichaSeguimento.ESPECIE_RENAVAM EspecieRenavam
                                , FichaSeguimento.MODELO_RENAVAM ModeloRenavam
                                , FichaSeguimento.TIPO_USO TipoUso
                                , FichaSeguimento.DTA_ULT_AGENDA_PERIODO_TROCA DtaUltAgendaPeriodoTroca
                                , FichaSeguimento.EQ_CONTROLADOR EqControlador
                                , FichaSeguimento.EQ_TRANSFERENCIA EqTransferencia
                                , FichaSeguimento.EQ_TURBO EqTurbo
                                , FichaSeguimento.EQ_POTENCIA_RPM EqPotenciaRpm
                                , FichaSeguimento.EQ_BOMBA_INJETORA EqBombaInjetora
                                , FichaSeguimento.EQ_SO_CPL EqSoCpl
                                , FichaSeguimento.EQ_SERIE_GERADOR EqSerieGerador
                                , FichaSeguimento.EQ_POTENCIA_TENSAO EqPotenciaTensao
                                , FichaSeguimento.EQ_REGIME_OPERACAO EqRegimeOperacao
                                , FichaSeguimento.EQ_GARANTIA EqGarantia
                                , FichaSeguimento.EQ_STARTUP EqStartup
                                , FichaSeguimento.EQ_FILTRO_AR EqFiltroAr
                                , FichaSeguimento.EQ_FILTRO_LUBRIFICANTE EqFiltroLubrificante
                                , FichaSeguimento.EQ_FILTRO_COMBUSTIVEL EqFiltroCombustivel
                                , FichaSeguimento.EQ_FILTRO_DAGUA EqFiltroDagua
                                , FichaSeguimento.EQ_ENTREGA_STARTUP EqEntregaStartup
                                , FichaSeguimento.EQ_SERIE_MODELO EqSerieModelo
                                , FichaSeguimento.EQ_MOTOR EqMotor
                                , FichaSeguimento.CMKG Cmkg
                                , FichaSeguimento.DTA_FIM_GARANTIA DtaFimGarantia
                                , FichaSeguimento.DTA_GARANTIA_USADO DtaGarantiaUsado
                                , FichaSeguimento.TIPO_TRANSMISSAO TipoTransmissao
                                , FichaSeguimento.DIF_KM_REVISAO DifKmRevisao
                                , FichaSeguimento.DTA_ULTIMA_REVISAO DtaUltimaRevisao
                                , FichaSeguimento.QTD_MESES_ULTIMA_REVISAO QtdMesesUltimaRevisao
                                , FichaSeguimento.ID_CAMBIO_ICARROS IdCambioIcarros
                                , FichaSeguimento.REVISAO_ANTECIPADA RevisaoAntecipada
                                , FichaSeguimento.OBS_REVISAO_ANTECIPADA ObsRevisaoAntecipada
                                , FichaSeguimento.ENVIADO_DATALAKE EnviadoDatalake
                                , FichaSeguimento.DTA_ENVIADO_DATALAKE DtaEnviadoDatalake
                                , FichaSeguimento.RENAULT_MOTOR RenaultMotor
                                , FichaSeguimento.RENAULT_OPCIONAL_REL RenaultOpcionalRel
                                , FichaSeguimento.PLACA_ANTERIOR PlacaAnterior
                                , FichaSeguimento.SPMC Spmc
                                , FichaSeguimento.NUMERO_OPR_PSA NumeroOprPsa
                                , FichaSeguimento.VEICULO_BLINDADO VeiculoBlindado
                                , FichaSeguimento.VEICULO_MODIFICADO VeiculoModificado
                                , FichaSeguimento.DTA_EMPLACAMENTO DtaEmplacamento
                                , FichaSeguimento.BIN_VEICULO_ELETRICO BinVeiculoEletrico
                                , FichaSeguimento.COR_INTERNA CorInterna
                                , FichaSeguimento.CODIGO_SEMI_CLARO CodigoSemiClaro
								, FichaSeguimento.LINK_URL_CAPA LinkUrlCapa
								, FichaSeguimento.RALRETOR_PROFESSIONAL RalretorProfessional
								, FichaSeguimento.TIPO_LOG_LOC_PR TipoLogLocPr
								, FichaSeguimento.LOG_LOC_PREST LogLocPrest
								, FichaSeguimento.NUM_END_LOC_PREST NumEndLocPrest
								, FichaSeguimento.COMPL_END_LOC_PREST ComplEndLocPrest
								, FichaSeguimento.BAIRRO_LOC_PREST BairroLocPrest
								, FichaSeguimento.MUN_LOC_PREST MunLocPrest
								, FichaSeguimento.SIGLA_UF_LOC_PREST SiglaUfLocPrest
								, FichaSeguimento.CEP_END_LOC_PREST CepEndLocPrest
								, FichaSeguimento.TIPO_CRV TipoCrv
								, FichaSeguimento.COD_SEG_CRV CodSegCrv
								, FichaSeguimento.ID_RENAVE IdRenave
								, FichaSeguimento.UF_EMPLACAMENTO UfEmplacamento
								, FichaSeguimento.VAL_DOCUMENTACAO ValDocumentacao
								, FichaSeguimento.VEI_INACABADO VeiInacabado
								, FichaSeguimento.COD_EAN_GTIN CodEanGtin
								, FichaSeguimento.COD_EAN_TRIB_GTIN CodEanTribGtin
								, FichaSeguimento.DTA_ENVIO_SCANIA DtaEnvioScania
								, FichaSeguimento.SCA_TIPO_PRODUTO ScaTipoProduto
								, FichaSeguimento.FAMILIA_VEICULO_RENNOTIA FamiliaVeiculoRennotia
								, FichaSeguimento.SERIE_VEICULO_RENNOTIA SerieVeiculoRennotia
								, FichaSeguimento.MODELO_VEICULO_RENNOTIA ModeloVeiculoRennotia
								, FichaSeguimento.COR_VEICULO_RENNOTIA CorVeiculoRennotia
                             FROM OFI_FICHA_SEGUIMENTO FichaSeguimento " +
                             " WHERE FichaSeguimento.Chassi = :chassi ";
            #endregion

            // The caller's transaction, when given, is passed through so the read can run inside
            // it.
            var fichaSeguimento = base.DbContext.Obter<DTO.Models.Oficina.OfiFichaSeguimento>(sql, new { chassi }, transaction);

            // With usaVeiCor, Cor is read as a code and replaced by the description looked up for
            // that code under the record's Empresa. The returned object then no longer holds the
            // stored code.
            if (usaVeiCor)
                fichaSeguimento.Cor = new VeiCorModulo().ObterDescricaoVeiCor(fichaSeguimento.Empresa, fichaSeguimento.Cor);

            return fichaSeguimento;
        }

        /// <summary>
        /// Search for the tab result model. It copies only the user-facing filters into a full
        /// search request and switches the company, branch, client-name and origin options off.
        /// </summary>
        public List<FichaSeguimentoAbaResultadoModel> ProcurarFichaSeguimentos(ProcurarFichaSeguimentosBaseRequest request)
        {
            // Empresa and Revenda are set to 0, but with FiltrarEmpresaRevenda false they are
            // never referenced in the SQL. The null CodigoOrigem also means no extra select
            // columns are added.
            ProcurarFichaSeguimentosRequest procurarFichaSeguimentosRequest = new ProcurarFichaSeguimentosRequest
            {
                Chassi = request.Chassi,
                Placa = request.Placa,
                PlacaAnterior = request.PlacaAnterior,
                Modelo = request.Modelo,
                AnoFabricacao = request.AnoFabricacao,
                AnoModelo = request.AnoModelo,
                Cor = request.Cor,
                TipoVeiculo = request.TipoVeiculo,
                Combustivel = request.Combustivel,
                DataVendaInicial = request.DataVendaInicial,
                DataVendaFinal = request.DataVendaFinal,
                ClientePropietario = request.ClientePropietario,
                Cliente = request.Cliente,
                Empresa = 0,
                Revenda = 0,
                NomeCliente = null,
                CodigoOrigem = null,
                FiltrarEmpresaRevenda = false
            };

            // Built with like left false, so a plate is matched exactly after upper-casing while
            // the chassis still uses wildcards; the like argument passed to ObterLista below is a
            // separate setting of the data context.
            var sql = SqlProcurarFichaSeguimento(procurarFichaSeguimentosRequest);
            // The query is built from the copy, and parameters are bound from the same copy, so
            // the wildcards and upper-casing that filter building adds to the copy reach the
            // bound values.
            var resultado = base.DbContext.ObterLista<FichaSeguimentoAbaResultadoModel>(sql, procurarFichaSeguimentosRequest, like: true);

            return resultado;
        }

        /// <summary>
        /// General search taking the full request. FiltrarEmpresaRevenda is overwritten to false on
        /// the caller's object, so this path never restricts by company and branch. After the call
        /// the object holds the wildcarded, upper-cased values.
        /// </summary>
        public IList<ProcurarFichaSeguimentoResult> ProcurarFichaSeguimentos(ProcurarFichaSeguimentosRequest request)
        {
            request.FiltrarEmpresaRevenda = false;

            // like: true makes the plate a substring match, e.g. Placa "abc1" is bound as
            // "%ABC1%".
            var sql = SqlProcurarFichaSeguimento(request, like: true);
            // The request object is the parameter source, so its property names must match the
            // :name placeholders the builder emitted.
            var fichaSeguimentos = base.DbContext.ObterLista<ProcurarFichaSeguimentoResult>(sql, request, like: true);
            return fichaSeguimentos;
        }

        /// <summary>
        /// Paged variant. FiltrarEmpresaRevenda is left as the caller set it, so a true flag in
        /// DadosAdicionais does add the Empresa/Revenda condition here. The plate is matched
        /// exactly because like keeps its default.
        /// </summary>
        public SQLPaginacaoResultado<ProcurarFichaSeguimentoResult> ProcurarFichaSeguimentosPaginada(SQLPaginacaoRequest<SQLPaginacaoFiltroModel, ProcurarFichaSeguimentosRequest> request)
        {
            // consultaPaginada true leaves out the ORDER BY, since the pager orders the rows
            // itself.
            var sql = SqlProcurarFichaSeguimento(request.DadosAdicionais, true);
            // The chassis column is handed to the pager as the ordering column, replacing the
            // ORDER BY that the builder omits.
            var representantes = new CNPComponentes.SQLPaginacao().SQLPaginationExecute<SQLPaginacaoFiltroModel, ProcurarFichaSeguimentosRequest, ProcurarFichaSeguimentoResult>(request, sql, true, " FichaSeguimento.CHASSI ");

            return representantes;
        }

        /// <summary>
        /// Builds the search SQL from the request. It also rewrites the request's Chassi, Placa,
        /// PlacaAnterior, Modelo and NomeCliente into the form that must be bound, so build once
        /// per request object and bind that same object.
        /// </summary>
        private static string SqlProcurarFichaSeguimento(ProcurarFichaSeguimentosRequest request, bool consultaPaginada = false, bool like = false)
        {
            var sql = SQL_SELECT_OFI_FICHA_SEGUIMENTO;
            // Only origin codes 27 and 28 append an extra select fragment, placed right after the
            // base column list and before FROM; its columns exist only in those results.
            if (request.CodigoOrigem != null)
                if (request.CodigoOrigem == 27 || request.CodigoOrigem == 28)
                    sql += SQL_KM_ULTIMA_OS;


            // CHASSI = CHASSI holds for every row that has a chassis, so each later condition can
            // start with AND without tracking whether it is the first.
            sql += " FROM OFI_FICHA_SEGUIMENTO FichaSeguimento " +
                   " WHERE FichaSeguimento.CHASSI = FichaSeguimento.CHASSI ";

            // The company/branch condition is not added to filtros, so setting only
            // FiltrarEmpresaRevenda still fails the empty-filter check below.
            if (request.FiltrarEmpresaRevenda == true)
                sql += " AND FichaSeguimento.Empresa = :Empresa AND FichaSeguimento.Revenda = :Revenda ";

            // Conditions are collected in a list first so the builder can tell whether the caller
            // supplied any criterion at all.
            var filtros = new List<string>();

            filtros.AddRange(MontaSqlFichaSeguimentoFiltro1(request, like));
            filtros.AddRange(MontaSqlFichaSeguimentoFiltro2(request));


            // Shared by both client subqueries. When ClientePropietario is true, only owner links
            // with PROPRIETARIO_ATUAL = 'S' count; otherwise any link in OFI_FICHA_PROPRIETARIO
            // matches.
            var strSqlPropietario = "";
            if (request.ClientePropietario == true)
            {
                strSqlPropietario = "AND FP.PROPRIETARIO_ATUAL = 'S'";
            }

            // ClientePropietario on its own adds no condition; it only narrows the Cliente or
            // NomeCliente subquery.
            if (request.Cliente.HasValue)
            {
                filtros.Add(" AND CHASSI IN ( SELECT FP.CHASSI FROM OFI_FICHA_PROPRIETARIO FP " +
                                             " WHERE FP.CLIENTE = :Cliente " + strSqlPropietario + ")");
            }

            if (!string.IsNullOrWhiteSpace(request.NomeCliente))
            {
                // The name is wrapped for substring matching but not upper-cased, unlike chassis
                // and plate; e.g. "abc" is bound as "%abc%".
                request.NomeCliente = "%" + request.NomeCliente + "%";

                // Joins client names to owner links, with the same optional current-owner
                // restriction as the Cliente subquery.
                var sqlCliente = @"SELECT FP.CHASSI FROM FAT_CLIENTE FC, OFI_FICHA_PROPRIETARIO FP 
                                       WHERE FP.CLIENTE = FC.CLIENTE 
                                         AND FC.NOME LIKE :NomeCliente
                                         " + strSqlPropietario + @" ";

                // When both Cliente and NomeCliente are set, both IN conditions are added, so a
                // chassis must satisfy both.
                filtros.Add(" AND CHASSI IN (" + sqlCliente + ")");
            }

            // Thrown when no field produced a condition, so a search can never return the whole
            // table.
            if (!filtros.Any())
                throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");

            sql += string.Join("", filtros);
            // Deleted rows are excluded, and NULL counts as not deleted. Only non-paged queries
            // get the ORDER BY on chassis.
            sql += " AND (EXCLUIDO = 'N' or EXCLUIDO IS NULL)" + (!consultaPaginada ? " ORDER BY FichaSeguimento.CHASSI " : "") + "  ";

            return sql;
        }

        /// <summary>
        /// Adds the conditions for the identification fields and writes the matching form of each
        /// value back into the request. Running it twice on one request wraps values again, e.g.
        /// chassis "abc" would become "%%ABC%%".
        /// </summary>
        private static List<string> MontaSqlFichaSeguimentoFiltro1(ProcurarFichaSeguimentosRequest request, bool like = false)
        {
            List<string> filtros = new List<string>();

            // The chassis is always a substring match, whatever the like flag: "abc" becomes
            // "%ABC%".
            if (!string.IsNullOrEmpty(request.Chassi))
            {
                request.Chassi = "%" + request.Chassi.ToUpper() + "%";
                filtros.Add(" AND FichaSeguimento.CHASSI LIKE :Chassi");
            }

            if (!string.IsNullOrEmpty(request.Placa))
            {
                // The like flag decides only the plate's matching mode; the chassis and the other
                // fields here ignore it.
                if(like)
                {
                    request.Placa = "%" + request.Placa.ToUpper() + "%";
                    filtros.Add(" AND FichaSeguimento.PLACA LIKE :Placa");
                } else
                {
                    // Exact match when like is false, e.g. "abc1234" is bound as "ABC1234" and
                    // compared with =.
                    request.Placa = request.Placa.ToUpper() ?? "";
                    filtros.Add(" AND FichaSeguimento.PLACA = :Placa");
                }
                   
            }

            // The previous plate and the model are always exact matches after upper-casing, so
            // stored values must be upper case to match.
            if (!string.IsNullOrEmpty(request.PlacaAnterior))
            {
                request.PlacaAnterior = request.PlacaAnterior.ToUpper() ?? "";
                filtros.Add(" AND FichaSeguimento.PLACA_ANTERIOR = :PlacaAnterior");
            }

            if (!string.IsNullOrEmpty(request.Modelo))
            {
                request.Modelo = request.Modelo.ToUpper() ?? "";
                filtros.Add(" AND FichaSeguimento.MODELO = :Modelo");
            }

            // Years are compared for equality only; there is no range filter.
            if (request.AnoFabricacao != null)
                filtros.Add(" AND FichaSeguimento.ANO_FABRICACAO = :AnoFabricacao");

            if (request.AnoModelo != null)
                filtros.Add(" AND FichaSeguimento.ANO_MODELO = :AnoModelo");

            return filtros;
        }

        /// <summary>
        /// Adds the conditions for descriptive fields and the sale date. These values are bound as
        /// given, with no upper-casing or wildcards added.
        /// </summary>
        private static List<string> MontaSqlFichaSeguimentoFiltro2(ProcurarFichaSeguimentosRequest request)
        {
            List<string> filtros = new List<string>();
            // Cor is compared directly with the stored COR value, with no translation between code
            // and description.
            if (!string.IsNullOrEmpty(request.Cor))
                filtros.Add(" AND FichaSeguimento.COR = :Cor");

            if (!string.IsNullOrEmpty(request.TipoVeiculo))
                filtros.Add(" AND FichaSeguimento.TIPO_VEICULO = :TipoVeiculo");

            if (!string.IsNullOrEmpty(request.Combustivel))
                filtros.Add(" AND FichaSeguimento.COMBUSTIVEL = :Combustivel");

            if (!string.IsNullOrEmpty(request.TipoVeiculo))
                filtros.Add(" AND FichaSeguimento.TIPO_VEICULO LIKE :TipoVeiculo");

            // Sale date: when both ends are given they form an inclusive BETWEEN range; a start
            // alone gives an equality on DTA_VENDA; an end date without a start adds nothing.
            if (request.DataVendaInicial != null)
            {
                if (request.DataVendaFinal != null)
                    filtros.Add(" AND ( FichaSeguimento.DTA_VENDA BETWEEN :DataVendaInicial AND :DataVendaFinal)");
                else
                    filtros.Add(" AND FichaSeguimento.DTA_VENDA = :DataVendaInicial");
            }


            return filtros;
        }
    }
}
