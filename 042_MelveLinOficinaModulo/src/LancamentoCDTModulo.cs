/*
 * Lists and edits the service launches of workshop orders that are tracked in OFI_CDT, using the
 * DbContext inherited from BaseModulo. The two public list methods build one SQL text each, with a
 * WHERE clause extended by filter fragments chosen from the request, and they bind the request
 * object as the parameter source. ObterInputsVisiveis and ObterDadosSelecaoServico run
 * single-value lookups whose results are returned in small response objects. AtualizaServico
 * replaces the service of one order launch through five UPDATE statements and one lookup on a
 * single transaction, which it commits only after every step succeeds and rolls back otherwise.
 */
using Dapper;
using MelveLin.Application.Oficina.CDT.Model;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Requests.Oficina.CDT;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Every SQL text here uses ':' named parameters, and each is bound from the properties of the
    /// object passed alongside it, so property names must match the parameter names.
    /// </summary>
    public class LancamentoCDTModulo : BaseModulo, ILancamentoCDTModulo
    {
        /// <summary>
        /// Provides the permission check used by ListaPendentes and the state check used by
        /// ObterDadosSelecaoServico.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais = new();
        /// <summary>
        /// Supplies the brand, looked up by empresa alone in ObterInputsVisiveis and
        /// ObterDadosSelecaoServico, and by empresa and revenda in AtualizaServico.
        /// </summary>
        private readonly GerRevendaModulo _gerRevendaModulo = new();

        #region Queries

        /// <summary>
        /// Counts OFI_IND_REF rows for the empresa and revenda; ObterInputsVisiveis only tests
        /// whether the count is above zero.
        /// </summary>
        private string ObterInputsVisiveisIndustializacaoQuery => @"SELECT COUNT (TIPO_TRANSACAO) 
            FROM OFI_IND_REF
            WHERE EMPRESA = :empresa 
                AND REVENDA = :revenda";

        /// <summary>
        /// Reaches the vehicle chassis by joining the order to its atendimento on the shared
        /// EMPRESA, REVENDA and CONTATO; the result is read as a scalar.
        /// </summary>
        private string ObterChassiQuery => @"SELECT
	            OA.CHASSI 
            FROM
	            OFI_ORDEM_SERVICO OS INNER JOIN OFI_ATENDIMENTO OA ON 
		            (OS.EMPRESA = OA.EMPRESA
		            AND OS.REVENDA = OA.REVENDA
		            AND OS.CONTATO = OA.CONTATO)
            WHERE
	            OS.EMPRESA = :empresa
	            AND OS.REVENDA = :revenda
	            AND OS.NRO_OS = :nroOs";

        /// <summary>
        /// COALESCE turns a null ANO_MODELO into 0, so a row that exists without a model year is
        /// still read as an int.
        /// </summary>
        private string ObterAnoModeloQuery => @"SELECT
                COALESCE(ANO_MODELO, 0) ANO_MODELO
            FROM OFI_FICHA_SEGUIMENTO
            WHERE EMPRESA = :empresa
            AND REVENDA = :revenda
            AND CHASSI = :chassi";

        /// <summary>
        /// Finds the solicitation that one launch of the order came from; the inner joins drop the
        /// row if its solicitation or its service code is absent from OFI_SOLICITACAO or
        /// OFI_SERVICO.
        /// </summary>
        private string ObterDadosSolicitacaoQuery => @"SELECT
	            SOS.NRO_SOLICITACAO NroSolicitacao,
                SOS.NRO_LANCAMENTO_SOL NroLancamentoSolicitacao,
                SOS.CONTATO Contato
            FROM
	            OFI_SERVICO_OS SOS,
	            OFI_SOLICITACAO SOL,
	            OFI_SERVICO SERV
            WHERE
	            SOS.EMPRESA = :Empresa
	            and SOS.REVENDA = :Revenda
	            and SOS.NRO_OS = :NroOs
	            and SOS.NRO_LANCAMENTO = :NroLancamento
	            and SOL.EMPRESA = SOS.EMPRESA
	            and SOL.REVENDA = SOS.REVENDA
	            and SOL.CONTATO = SOS.CONTATO
	            and SOL.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO
	            and SERV.EMPRESA = SOS.EMPRESA
	            and SERV.SERVICO = SOS.SERVICO";

        /// <summary>
        /// Matches rows by the old service code rather than by launch, so every item of the order
        /// with that code moves to the new service and to the new standard time.
        /// </summary>
        private string UpdateItemServicoGWMQuery => @"UPDATE GMC_GWM_SG_ITEM 
                SET SERVICO = :Servico,
                QUANTIDADE = :TempoPadrao
            WHERE EMPRESA = :Empresa
            AND REVENDA = :Revenda
            AND NRO_OS = :NroOs
            AND SERVICO = :AntigoServico";

        /// <summary>
        /// TOTAL_HORAS is adjusted by difference, removing the old quantity and adding the new
        /// standard time; with a total of 10, Quantidade 2 and TempoPadrao 3 it becomes (10 - 2) +
        /// 3 = 11.
        /// </summary>
        private string UpdateSolicitacaoServicoGWMQuery => @"UPDATE GMC_GWM_SG_SOLICITACAO
                SET SERVICO = :Servico,
                TOTAL_HORAS = (TOTAL_HORAS - :Quantidade) + :TempoPadrao
            WHERE EMPRESA = :Empresa
            AND REVENDA = :Revenda
            AND NRO_OS = :NroOs
            AND SERVICO = :AntigoServico";

        /// <summary>
        /// Same statement as the item update above, on GMC_SG_ITEM; AtualizaItemServico picks
        /// between the two by liberadoGWM.
        /// </summary>
        private string UpdateItemServicoQuery => @"UPDATE GMC_SG_ITEM 
                SET SERVICO = :Servico,
                QUANTIDADE = :TempoPadrao
            WHERE EMPRESA = :Empresa
            AND REVENDA = :Revenda
            AND NRO_OS = :NroOs
            AND SERVICO = :AntigoServico";

        /// <summary>
        /// Same difference arithmetic as the solicitation update above, on GMC_SG_SOLICITACAO.
        /// </summary>
        private string UpdateSolicitacaoServicoQuery => @"UPDATE GMC_SG_SOLICITACAO 
                SET SERVICO = :Servico,
                TOTAL_HORAS = (TOTAL_HORAS - :Quantidade) + :TempoPadrao
            WHERE EMPRESA = :Empresa
            AND REVENDA = :Revenda
            AND NRO_OS = :NroOs
            AND SERVICO = :AntigoServico";

        /// <summary>
        /// Unlike the item updates, this one targets exactly one launch through NRO_LANCAMENTO and
        /// also rewrites the description.
        /// </summary>
        private string UpdateServicoOsQuery => @"UPDATE OFI_SERVICO_OS
            SET SERVICO = :Servico,
                DESCRICAO = :Descricao,
                QUANTIDADE = :TempoPadrao
            WHERE EMPRESA = :Empresa
                AND REVENDA = :Revenda
                AND NRO_OS = :NroOs
                AND NRO_LANCAMENTO = :NroLancamento";

        /// <summary>
        /// Keeps the OFI_CDT row of the same launch in line with the new service, storing the
        /// standard time in HORA_PADRAO.
        /// </summary>
        private string UpdateOfiCdtQuery => @"UPDATE OFI_CDT
            SET SERVICO = :Servico,
                HORA_PADRAO = :TempoPadrao
            WHERE EMPRESA = :Empresa
                AND REVENDA = :Revenda
                AND NRO_OS = :NroOs
                AND NRO_LANCAMENTO = :NroLancamento";

        /// <summary>
        /// Keyed by contact and solicitation numbers, which AtualizaServico first reads with
        /// ObterDadosSolicitacaoQuery because the request carries only the order and launch
        /// numbers.
        /// </summary>
        private string UpdateServicoSolicitadoQuery => @"UPDATE OFI_SERVICO_SOLICITADO
            SET SERVICO = :Servico,
                QUANTIDADE = :Quantidade,
                DESCRICAO = :Descricao
            WHERE EMPRESA = :Empresa
                AND REVENDA = :Revenda
                AND CONTATO = :Contato
                AND NRO_SOLICITACAO = :NroSolicitacao
                AND NRO_LANCAMENTO = :NroLancamentoSolicitacao";

        #endregion Queries

        /// <summary>
        /// Returns open service lines that are waiting for a launch. A user who fails
        /// PermissaoFuncao for function 32 gets an empty list rather than an error, and any origin
        /// other than AgenSemServFrootOkCuca throws.
        /// </summary>
        public List<LancamentoCDTPendenteResult> ListaPendentes(LancamentoCDTRequest request)
        {
            var dados = new List<LancamentoCDTPendenteResult>();

            if (!funcoesGerais.PermissaoFuncao(request.Usuario, 32))
                return dados;

            if (request.OrigemLancamentoCDT == OrigemLancamentoCDT.AgenSemServFrootOkCuca)
            {
                // The first fragment is always applied. The order filter is added only when NroOs
                // is above zero, so a null or 0 lists every order of the revenda.
                List<string> filtros = new() { " OSO.TIPO_REQUISICAO <> 4 " };

                if (request.NroOs.GetValueOrDefault() > 0)
                    filtros.Add(" OSO.NRO_OS = :NroOs ");

                List<LancamentoCDTPendenteResult> registros = ConsultaAgendaComServAberto(request, filtros);
                dados.AddRange(registros);
            }
            else throw new BeltaroParametrosRequestInvalidos("Origem de lançamento do CDT não implementada!");

            return dados;
        }

        /// <summary>
        /// Lists the launches in progress for the request's mechanic; unlike ListaPendentes, it
        /// makes no permission check.
        /// </summary>
        public List<LancamentoCDTAndamentoResult> ListaAndamento(LancamentoCDTRequest request)
        {
            var dados = new List<LancamentoCDTAndamentoResult>();

            if (request.OrigemLancamentoCDT == OrigemLancamentoCDT.AgenSemServFrootOkCuca)
            {
                // The mechanic filter is always present, so the request must carry Mecanico; a
                // NroOs above zero narrows the list further.
                var filtros = new List<string> { " OC.MECANICO = :Mecanico " };

                if (request.NroOs.GetValueOrDefault() > 0)
                    filtros.Add(" OC.NRO_OS = :NroOs ");

                List<LancamentoCDTAndamentoResult> model = ConsultaAgendaComServAnd(request, filtros);
                dados.AddRange(model);
            }
            else throw new BeltaroParametrosRequestInvalidos("Origem de lançamento do CDT não implementada!");

            return dados;
        }

        /// <summary>
        /// Joins each service line to its order, atendimento, service, labour and optional service
        /// model. It keeps lines in state 'O' on orders whose SITUACAO_LANCAMENTO is 'A' and
        /// SITUACAO_OS is below 7; the CASE gives null for any state letter not listed.
        /// </summary>
        private List<LancamentoCDTPendenteResult> ConsultaAgendaComServAberto(LancamentoCDTRequest request, List<string> filtros = null)
        {
            // The fragments are joined with ' and ' and placed in the SQL text, so their values
            // must come through parameters; a null list adds nothing, and a non-null list must
            // hold at least one fragment, as both callers here ensure.
            var query = $@" Select case OSO.SITUACAO
			                            when 'A' then 'Andamento'
			                            when 'B' then 'Bloqueado'
			                            when 'E' then 'Em Serviço'
			                            when 'F' then 'Fechado'
			                            when 'N' then 'Nota Fiscal Emitida'
			                            when 'O' then 'Aberto'
			                            when 'P' then 'Parado'
		                            end Situacao,
		                            null DtaAgendamento,
		                            OAT.PLACA Placa,
                                    OSO.NRO_OS NroOs,
                                    OSO.NRO_LANCAMENTO NroLancamento,
                                    SERV.MODELO_SERVICO ModeloServico,
                                    OMS.DES_MODELO_SERVICO DesModeloServico,
                                    MO.AUTORIZACAO Autorizacao,
                                    SERV.MAODEOBRA Maodeobra,
                                    OSO.DESCRICAO Descricao,
                                    OSO.QUANTIDADE Quantidade,
                                    SERV.UNIDADE_TEMPO UnidadeTempo,
                                    null DtaTermino,
                                    OSO.TIPO_SERVICO TipoServico,
		                            OSO.EMPRESA Empresa,
                                    OSO.REVENDA Revenda,
                                    OSO.CONTATO Contato,
                                    OSO.SERVICO Servico,
                                    SERV.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
                                    SERV.ADICIONAL_SERVICO AdicionalServico,
                                    MO.DES_RESUMIDA DesResumida
                               from OFI_SERVICO_OS OSO
                              inner join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = OSO.EMPRESA and OOS.REVENDA = OSO.REVENDA and OOS.NRO_OS = OSO.NRO_OS)
                              inner join OFI_ATENDIMENTO OAT on (OAT.EMPRESA = OOS.EMPRESA and OAT.REVENDA = OOS.REVENDA and OAT.CONTATO = OOS.CONTATO)
                              inner join OFI_SERVICO SERV on (SERV.EMPRESA = OSO.EMPRESA and SERV.SERVICO = OSO.SERVICO)
                              inner join OFI_MAODEOBRA MO on (MO.EMPRESA = SERV.EMPRESA and MO.MAODEOBRA = SERV.MAODEOBRA)
                               left join OFI_MODELO_SERVICO OMS on (OMS.EMPRESA = SERV.EMPRESA and OMS.MODELO_SERVICO = SERV.MODELO_SERVICO)
                              where OSO.EMPRESA = :Empresa
                                and OSO.REVENDA = :Revenda
                                and OSO.SITUACAO = 'O'
                                and OOS.SITUACAO_LANCAMENTO = 'A'
                                and OOS.SITUACAO_OS < 7
                                {(filtros is null ? "" : $" and {string.Join(" and ", filtros)} ")}
                              order by OSO.NRO_OS, OSO.NRO_LANCAMENTO ";

            // DtaAgendamento and DtaTermino are selected as null, so for this origin those result
            // properties are always empty.
            var ofiServOS = DbContext.ObterLista<LancamentoCDTPendenteResult>(query, request);

            return ofiServOS;
        }

        /// <summary>
        /// Reads active OFI_CDT rows (SITUACAO 'A'). The service, labour and model joins are left
        /// joins, so a launch whose service code is missing from OFI_SERVICO still appears, with
        /// nulls in those columns.
        /// </summary>
        private List<LancamentoCDTAndamentoResult> ConsultaAgendaComServAnd(LancamentoCDTRequest request, List<string> filtros = null)
        {
            var dados = new List<LancamentoCDTAndamentoResult>();

            var query = $@" Select OC.NRO_OS NroOs,
                                    OC.NRO_LANCAMENTO NroLancamento,
                                    OS.MODELO_SERVICO ModeloServico,
                                    OMS.DES_MODELO_SERVICO DesModeloServico,
                                    OS.MAODEOBRA Maodeobra,
                                    OM.DES_RESUMIDA DesResumida,
                                    OSO.QUANTIDADE Quantidade,
                                    OC.TIPO_SERVICO TipoServico,
                                    OC.EMPRESA Empresa,
                                    OC.REVENDA Revenda,
                                    OC.SERVICO Servico,
                                    OS.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
                                    OS.ADICIONAL_SERVICO AdicionalServico,
                                    OSO.SITUACAO Situacao,
                                    OC.MECANICO Mecanico,
                                    OC.DTA_INICIO DtaInicio,
                                    OAT.PLACA Placa
                               from OFI_CDT OC
                                   inner join OFI_SERVICO_OS OSO on (OSO.EMPRESA = OC.EMPRESA and OSO.REVENDA = OC.REVENDA and OSO.NRO_OS = OC.NRO_OS and OSO.NRO_LANCAMENTO = OC.NRO_LANCAMENTO)
                                   inner join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = OSO.EMPRESA and OOS.REVENDA = OSO.REVENDA and OOS.NRO_OS = OSO.NRO_OS)
                                   inner join OFI_ATENDIMENTO OAT on (OAT.EMPRESA = OOS.EMPRESA and OAT.REVENDA = OOS.REVENDA and OAT.CONTATO = OOS.CONTATO)
                                   left join OFI_SERVICO OS on (OS.EMPRESA = OC.EMPRESA and OS.SERVICO = OC.SERVICO)
                                   left join OFI_MAODEOBRA OM on (OM.EMPRESA = OS.EMPRESA and OM.MAODEOBRA = OS.MAODEOBRA)
                                   left join OFI_MODELO_SERVICO OMS on (OMS.EMPRESA = OS.EMPRESA and OMS.MODELO_SERVICO = OS.MODELO_SERVICO)
                              where OC.EMPRESA = :Empresa
                                and OC.REVENDA = :Revenda
                                {(filtros is null ? "" : $" and {string.Join(" and ", filtros)} ")}
                                and OC.SITUACAO = 'A' ";

            dados.AddRange(DbContext.ObterLista<LancamentoCDTAndamentoResult>(query, request));

            // The fallback runs only when the first query returns nothing. It reads the same
            // active OFI_CDT rows with no OFI_SERVICO_OS line, takes the description from
            // OFI_TIPO_SERVICO, fixes Situacao at 'E' and Quantidade at 0, and selects no Placa;
            // the shared filters work here because they reference only the OC alias.
            if (dados.Count <= 0)
            {
                query = $@"Select OC.NRO_OS NroOs,
                                OC.NRO_LANCAMENTO NroLancamento,
                                ' ' ModeloServico,
                                ' ' DesModeloServico,
                                ' ' Maodeobra,
                                OTS.DES_TIPO_SERVICO DesResumida,
                                0 Quantidade,
                                OC.TIPO_SERVICO TipoServico,
                                OC.EMPRESA Empresa,
                                OC.REVENDA Revenda,
                                OC.SERVICO Servico,
                                ' ' DetalhamentoEngenharia,
                                ' ' AdicionalServico,
                                'E' Situacao,
                                OC.MECANICO Mecanico,
                                OC.DTA_INICIO DtaInicio
                          from OFI_CDT OC
                         inner join OFI_TIPO_SERVICO OTS on (OTS.EMPRESA = OC.EMPRESA and OTS.REVENDA = OC.REVENDA and OTS.TIPO_SERVICO = OC.TIPO_SERVICO)
                         where OC.EMPRESA = :Empresa
                           and OC.REVENDA = :Revenda
                           {(filtros is null ? "" : $" and {string.Join(" and ", filtros)} ")}
                           and OC.SITUACAO = 'A' ";

                dados.AddRange(DbContext.ObterLista<LancamentoCDTAndamentoResult>(query, request));
            }
            return dados;
        }

        /// <summary>
        /// ExibeIndustrializacao is true when at least one industrialization reference exists for
        /// the empresa and revenda; Marca is the brand found for the empresa.
        /// </summary>
        public LancamentoCdtInputsVisiveisResponse ObterInputsVisiveis(int empresa, int revenda)
        {
            var query = ObterInputsVisiveisIndustializacaoQuery;
            var possuiIndustrializacao = DbContext.ExecuteScalar<int>(query, parameters: new { empresa, revenda });
            var marca = _gerRevendaModulo.ObterMarca(empresa);
            var exibeIndustrializacao = possuiIndustrializacao > 0;

            var lancamentoCdtInputsVisiveisResponse = new LancamentoCdtInputsVisiveisResponse
            {
                ExibeIndustrializacao = exibeIndustrializacao,
                Marca = marca
            };

            return lancamentoCdtInputsVisiveisResponse;
        }

        private int ObterAnoModelo(int empresa, int revenda, string chassi)
        {
            var query = ObterAnoModeloQuery;
            var anoModelo = DbContext.ExecuteScalar<int>(query, parameters: new { empresa, revenda, chassi });

            return anoModelo;
        }

        /// <summary>
        /// Throws with status 412 when the FuncoesGerais check for the empresa and revenda is true.
        /// Otherwise it returns the order's chassis, and the model year only for the brand tested
        /// below; every other brand gets 0.
        /// </summary>
        public ObterDadosSelecaoServicoResponse ObterDadosSelecaoServico(int empresa, int revenda, int? nroOs)
        {
            if (funcoesGerais.EncerrarOsPorSolicitacaoScania(empresa, revenda))
                throw new BeltaroException("Solicitação já está no Frente ou Faturada, serviço não pode ser alterado.", statusCode: 412);

            var query = ObterChassiQuery;
            // A null nroOs is sent as 0.
            var chassi = DbContext.ExecuteScalar<string>(query, parameters: new { empresa, revenda, nroOs = nroOs.GetValueOrDefault() });
            var anoModelo = 0;

            // The model-year lookup, and its read of OFI_FICHA_SEGUIMENTO, happens only when the
            // brand check passes.
            if (CNPMarcas.VerificaMarca(_gerRevendaModulo.ObterMarca(empresa), "FORD"))
                anoModelo = ObterAnoModelo(empresa, revenda, chassi);

            var response = new ObterDadosSelecaoServicoResponse
            {
                AnoModelo = anoModelo,
                Chassi = chassi
            };

            return response;
        }

        /// <summary>
        /// Both statements take the same parameter object, so only the table changes with
        /// liberadoGWM.
        /// </summary>
        private void AtualizaItemServico(bool liberadoGWM, DadosAtualizaItemServico dadosItemServico, IDbTransaction transaction)
        {
            var query = liberadoGWM ? UpdateItemServicoGWMQuery : UpdateItemServicoQuery;

            this.DbContext.Execute(query, dadosItemServico, transaction: transaction);
        }

        /// <summary>
        /// Runs after AtualizaItemServico with the same parameter object and the same table choice.
        /// </summary>
        private void AtualizaSolicitacaoServico(bool liberadoGWM, DadosAtualizaItemServico dadosItemServico, IDbTransaction transaction)
        {
            var query = liberadoGWM ? UpdateSolicitacaoServicoGWMQuery : UpdateSolicitacaoServicoQuery;

            this.DbContext.Execute(query, dadosItemServico, transaction: transaction);
        }

        /// <summary>
        /// Runs inside the transaction, so it sees the changes that this transaction has already
        /// made to OFI_SERVICO_OS.
        /// </summary>
        private DadosSolicitacaoResult ObterDadosSolicitacao(DadosSolicitacaoFilter filter, IDbTransaction transaction)
        {
            var query = ObterDadosSolicitacaoQuery;
            var result = this.DbContext.QueryFirst<DadosSolicitacaoResult>(query, filter, transaction: transaction);

            return result;
        }

        private void AtualizaServicoOs(DadosAtualizaServicoOs dadosAtualizaServicoOs, IDbTransaction transaction)
        {
            var query = UpdateServicoOsQuery;

            this.DbContext.Execute(query, dadosAtualizaServicoOs, transaction: transaction);
        }

        private void AtualizaCdt(DadosAtualizaCdt dadosAtualizaCdt, IDbTransaction transaction)
        {
            var query = UpdateOfiCdtQuery;

            this.DbContext.Execute(query, dadosAtualizaCdt, transaction: transaction);
        }

        private void AtualizaServicoSolicitado(DadosAtualizaServicoSolicitado dadosAtualizaServicoSolicitado, IDbTransaction transaction)
        {
            var query = UpdateServicoSolicitadoQuery;

            this.DbContext.Execute(query, dadosAtualizaServicoSolicitado, transaction: transaction);
        }

        /// <summary>
        /// Replaces the service of one order launch in every related table. Nullable request
        /// numbers are read with GetValueOrDefault, so a missing number becomes 0 and the update
        /// matches no row.
        /// </summary>
        public void AtualizaServico(AtualizaServicoRequest request)
        {
            // Every step below receives this transaction, so all of the updates commit or roll
            // back together.
            DbTransaction transaction = this.DbContext.BeginTrasaction();

            try
            {
                var marca = _gerRevendaModulo.ObterMarca(request.Empresa, request.Revenda);
                // liberadoGWM requires both the product key to be enabled for the empresa and a
                // match on the revenda's brand; it selects which item and solicitation tables are
                // written.
                var liberadoGWM = ChaveMelveLinModulo.ProdutoLiberado(request.Empresa, "IGG") && CNPMarcas.VerificaMarca(marca, "GM");
                // One object feeds both the item and the solicitation updates. It carries the old
                // service code that locates the rows and the old Quantidade that is subtracted
                // from TOTAL_HORAS.
                var dadosItemServico = new DadosAtualizaItemServico(request.Empresa, request.Revenda, request.TempoPadrao, request.NroOs.GetValueOrDefault(), request.AntigoServico.GetValueOrDefault(), request.Servico.GetValueOrDefault(), request.Quantidade);
                AtualizaItemServico(liberadoGWM, dadosItemServico, transaction);
                AtualizaSolicitacaoServico(liberadoGWM, dadosItemServico, transaction);

                var dadosAtualizaServicoOs = new DadosAtualizaServicoOs(request.Empresa, request.Revenda, request.NroOs.GetValueOrDefault(), request.NroLancamento.GetValueOrDefault(), request.TempoPadrao, request.Servico.GetValueOrDefault(), request.Descricao);
                AtualizaServicoOs(dadosAtualizaServicoOs, transaction);

                var dadosAtualizaCdt = new DadosAtualizaCdt(request.Empresa, request.Revenda, request.NroOs.GetValueOrDefault(), request.NroLancamento.GetValueOrDefault(), request.Servico.GetValueOrDefault(), request.TempoPadrao);
                AtualizaCdt(dadosAtualizaCdt, transaction);

                // Must follow AtualizaServicoOs: the lookup joins OFI_SERVICO on the line's
                // SERVICO, which by now holds the new code, so the new service has to exist in
                // OFI_SERVICO.
                var dadosSolicitacaoFilter = new DadosSolicitacaoFilter(request.Empresa, request.Revenda, request.NroOs.GetValueOrDefault(), request.NroLancamento.GetValueOrDefault());
                var dadosSolicitacao = ObterDadosSolicitacao(dadosSolicitacaoFilter, transaction);

                var dadosAtualizaServicoSolicitado = new DadosAtualizaServicoSolicitado(request.Empresa, request.Revenda, request.Servico.Value, dadosSolicitacao.NroSolicitacao, dadosSolicitacao.NroLancamentoSolicitacao, dadosSolicitacao.Contato, request.TempoPadrao, request.Descricao);
                AtualizaServicoSolicitado(dadosAtualizaServicoSolicitado, transaction);

                // Reached only after all five updates and the lookup have succeeded.
                transaction.Commit();
            }
            catch (System.Exception)
            {
                // A failure undoes every earlier update made by this call, and the original
                // exception is rethrown to the caller unchanged.
                transaction.Rollback();
                throw;
            }
        }
    }
}
