/*
 * Handles workshop service requests in OFI_SOLICITACAO for a company, dealer and contact, and
 * builds the style of each request's grid row. Most methods are single DbContext calls that bind
 * anonymous objects or request models by property name; many take an optional transaction and pass
 * it through. RetornaCoresTabelaSolicitacao walks the requests and uses the origin code to send
 * each one to one of two private styling helpers. Each helper reads the dealer to get its brand,
 * then asks GerProjetosModulo whether a project is active for that brand before choosing the
 * background color, font color and font weight. The selector methods configure a SelRegistro and
 * execute it before returning it.
 */
using System.Collections.Generic;
using System.Data;
using AspNetCore.Reporting;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Fabrica.Ford;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using Dapper;
using MelveLin.Utils;
using MelveLin.ExceptionManager;
using RestSharp;
using Newtonsoft.Json;
using CNPComponentes = MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
	public partial class OfiSolicitacaoModulo : BaseModulo, IOfiSolicitacaoModulo
	{
		/// <summary>
		/// Updates every request of the contact that is in SITUACAO 8, not a single request. If
		/// none is in that state, nothing changes and nothing signals it.
		/// </summary>
		public void AtualizarStatusReparoPend(int empresa, int revenda, long contatoReparoPend, IDbTransaction transaction = null)
        {
			DbContext.Execute(@"UPDATE OFI_SOLICITACAO set STATUS_REPARO_PEND = 'A'
                                  WHERE SITUACAO = 8 
                                    and CONTATO = :contatoReparoPend
                                    and EMPRESA = :empresa
                                    and REVENDA = :revenda", 
                                    new { contatoReparoPend , empresa, revenda }, transaction);
        }

        /// <summary>
        /// The given request number is excluded, so the list holds the TIPO_SERVICO_OS of the
        /// contact's other requests, with duplicates.
        /// </summary>
        public List<string> RetornaTipoServicoOsFord(int empresa, int revenda, long contato, int nroSolicitacao, IDbTransaction transaction = null)
        {
            return DbContext.ObterLista<string>(@"SELECT TIPO_SERVICO_OS 
                                                from OFI_SOLICITACAO
                                               where EMPRESA = :empresa
                                                 and REVENDA = :revenda
                                                 and CONTATO = :contato
                                                 and NRO_SOLICITACAO <> :nroSolicitacao", 
                                                new { empresa, revenda, contato, nroSolicitacao }, transaction);
        }

		/// <summary>
		/// DesObservacao is written into DES_DIAGNOSTICO. The request must expose Empresa, Revenda,
		/// Contato and NroSolicitacao to locate the row. The transaction argument has no default
		/// here.
		/// </summary>
		public void AlteraDetalhesOficina(AlteraDadosDetalhesOficina request, IDbTransaction transaction)
		{
			DbContext.Execute(@"UPDATE OFI_SOLICITACAO SET DES_SOLICITACAO = :DesSolicitacao,
                                                            DES_DIAGNOSTICO = :DesObservacao,
                                                            CATEGORIA_SERVICO = :CategoriaServico,
                                                            SITUACAO = :Situacao,
                                                            TIPO_SERVICO_OS = :TipoServicoOs,
                                                            TIPO_SERVICO = :TipoServico
                                                      where EMPRESA = :Empresa
                                                        and REVENDA = :Revenda
                                                        and CONTATO = :Contato
                                                        and NRO_SOLICITACAO = :NroSolicitacao",
												request, transaction);
		}

        /// <summary>
        /// Both joins are inner joins, so a service entry whose request or OFI_SERVICO master row
        /// is missing returns nothing. RETER_INSS comes from the service, and TIPO_SERVICO_OS from
        /// the request.
        /// </summary>
        public RetornaInformacaoServicoOSModel ObterServicoOS(int empresa, int revenda, int nroOS, int nroLancamento)
        {
			return DbContext.Obter<RetornaInformacaoServicoOSModel>(@" SELECT 
                                            SERV.RETER_INSS ReterInss, 
                                            SOL.TIPO_SERVICO_OS TipoServicoOs, 
                                            SOS.NRO_LANCAMENTO_SOL NroLancamentoSol,
                                            SOS.CONTATO Contato,
                                            SOS.NRO_SOLICITACAO NroSolicitacao,
                                            SOS.VAL_DESCONTO ValDesconto,
                                            SOS.QUANTIDADE Quantidade,
                                            SOS.VAL_SERVICO ValServico,
                                            SOS.DESCRICAO Descricao,
                                            SOS.OBS_MECANICO ObsMecanico,
                                            SOS.PER_DESCONTO PerDesconto,
                                            SOS.TIPO_SERVICO TipoServico,
                                            SOS.MECANICO Mecanico,
                                            SOS.NRO_LANCAMENTO NroLancamento,
                                            SOS.KIT Kit,
                                            SOS.DTA_INICIO_SERVICO DtaInicioServico,
                                            SOS.SITUACAO Situacao,
                                            SOS.CODIGO_TRIBUTACAO CodigoTributacao,
                                            SOS.OBSERVACAO Observacao,
                                            SOS.TIPO_REQUISICAO TipoRequisicao,
                                            SOS.CORRETIVO Corretivo
                                        FROM 
                                            OFI_SERVICO_OS SOS
                                            INNER JOIN OFI_SOLICITACAO SOL ON SOL.EMPRESA = SOS.EMPRESA 
                                                AND SOL.REVENDA = SOS.REVENDA 
                                                AND SOL.CONTATO = SOS.CONTATO 
                                                AND SOL.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO
                                            INNER JOIN OFI_SERVICO SERV ON SERV.EMPRESA = SOS.EMPRESA 
                                                AND SERV.SERVICO = SOS.SERVICO
                                        WHERE 
                                            SOS.EMPRESA = :empresa  
                                            AND SOS.REVENDA = :revenda 
                                            AND SOS.NRO_OS = :nroOS  
                                            AND SOS.NRO_LANCAMENTO = :nroLancamento",
											 new {empresa, revenda, nroOS, nroLancamento });
								
        }

        /// <summary>
        /// The query has no ORDER BY, so when the contact has several requests of this type, which
        /// number comes back is not fixed. int? lets the no-match case come back as null.
        /// </summary>
        public int? RetornaNroSolicitacaoTipoServico(int empresa, int revenda, long contato, string tipoServico)
        {
            return DbContext.ObterScalar<int?>(@" SELECT NRO_SOLICITACAO FROM OFI_SOLICITACAO 
                    WHERE EMPRESA = :empresa
                    and REVENDA = :revenda
                    and CONTATO = :contato
                    and TIPO_SERVICO = :tipoServico",
					new { empresa, revenda, contato, tipoServico });
        }

        public List<string> RetornaTipoServico(int Empresa, int Revenda, long Contato, IDbTransaction transaction = null)
        {
			// DISTINCT lists each of the contact's service types once; the order is not fixed.
			string sql = @" SELECT distinct TIPO_SERVICO
                          FROM OFI_SOLICITACAO 
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND CONTATO = :Contato ";

            return DbContext.ObterLista<string>(sql,
                new { Empresa, Revenda, Contato }, transaction);
        }

        public List<OfiSolicitacaoComCoresResultModel> RetornaCoresTabelaSolicitacao(List<OfiSolicitacaoResultModel> request, 
            int? codigoOrigem = null)
        {
            var response = new OfiSolicitacaoComCoresResultModel();
            var listaResponse = new List<OfiSolicitacaoComCoresResultModel>();
            response.DadosGrid = new OfiSolicitacaoResultModel();
            var listaCoresVw = new VwbCoresServicoModulo().RetornaListaCoresVw(null);

            foreach (var solicitacao in request)
            {
                // VW, Ralretor and Chrysler use the attendance styling, which adds a ServiceBox
                // check. GM, Mercedes and Renault share the requisition styling, which has only
                // the recall check.
                if (codigoOrigem == (int)Fabricas.VW || codigoOrigem == (int)Fabricas.Ralretor || codigoOrigem == (int)Fabricas.Chrysler)
                {
                    response = RetornaCoresSolicitacaoAtendimento(solicitacao);
                }

                if (codigoOrigem == (int)Fabricas.GM)
                {
                    response = RetornaCoresSolicitacaoRequisicaoItens(solicitacao);
                }

                if (codigoOrigem == (int)Fabricas.Mercedes || codigoOrigem == (int)Fabricas.Renault)
                {
                    response = RetornaCoresSolicitacaoRequisicaoItens(solicitacao);
                }

                // With no origin code, each row wraps its request unchanged with background #FFF,
                // a Normal font and font color #000000, and no project lookup is made.
                if (codigoOrigem == null)
                {
                    response = new OfiSolicitacaoComCoresResultModel();
                    response.DadosGrid = solicitacao;
                    response.BrushColor = "#FFF";
                    response.FontStyle = "Normal";
                    response.FontColor = "#000000";
                }

                // One entry is added per input, in input order, so an empty request list yields an
                // empty list.
                listaResponse.Add(response);
            }

            return listaResponse;
        }

        /// <summary>
        /// Runs once per grid row, so each call creates its modules and reads the dealer again.
        /// </summary>
        private OfiSolicitacaoComCoresResultModel RetornaCoresSolicitacaoRequisicaoItens(OfiSolicitacaoResultModel request) 
        {
            var gerProjetosModulo = new GerProjetosModulo();
            var gerRevendaModulo = new GerRevendaModulo();
            var response = new OfiSolicitacaoComCoresResultModel();
            response.DadosGrid = new OfiSolicitacaoResultModel();
       
            char? garRecallLanreria = null;
            string tipoServico = "";

            // The dealer read runs before the service-type test, so it happens for every row;
            // revenda.Marca selects the brand for the project check.
            GerRevendaCompleto revenda = gerRevendaModulo.ObterGerRevenda(request.Empresa, request.Revenda, null);
            tipoServico = request.TipoServico;
            garRecallLanreria = request.GarRecallLanreria;

            response.DadosGrid = request;

            // Highlighting needs all three: project P639 active for the brand, TIPO_SERVICO "G"
            // and GarRecallLanreria 'S'. Example: type "G" with flag 'N' gets the plain style.
            // Because && evaluates left to right, the project lookup runs for every row.
            if (gerProjetosModulo.ProjetoAtivoGerProjetos(new GerProjetosModel { Descricao = "ProjetoGarRecallAtivo", Projeto = "P639", Marca = revenda.Marca }) && tipoServico == "G" && garRecallLanreria == 'S')
            {
                response.BrushColor = "#808080";
                response.FontColor = "#FFFFFF";
                response.FontStyle = "Bold";
            }
            else
            {
                response.BrushColor = "#FFF";
                response.FontStyle = "Normal";
                response.FontColor = "#000000";
            }
            return response;
        }

        private OfiSolicitacaoComCoresResultModel RetornaCoresSolicitacaoAtendimento(OfiSolicitacaoResultModel request)
        {
            var gerRevendaModulo = new GerRevendaModulo();
            var gerProjetosModulo = new GerProjetosModulo();
            var response = new OfiSolicitacaoComCoresResultModel();
            response.DadosGrid = new OfiSolicitacaoResultModel();

            bool PsaF_F = false;
            char? garRecallLanreria = null;
            string tipoServico = "";

            GerRevendaCompleto revenda = gerRevendaModulo.ObterGerRevenda(request.Empresa, request.Revenda, null);
            tipoServico = request.TipoServico;
            garRecallLanreria = request.GarRecallLanreria;
            // The flag is true only when PsaFfTipo equals TipoPsaFf.FF.
            PsaF_F = request.PsaFfTipo == (int)TipoPsaFf.FF;

            response.DadosGrid = request;

            // The recall rule is tested first, so a row that meets both rules gets the recall
            // style.
            if (gerProjetosModulo.ProjetoAtivoGerProjetos(new GerProjetosModel { Descricao = "ProjetoGarRecallAtivo", Projeto = "P639", Marca = revenda.Marca }) && tipoServico == "G" && garRecallLanreria == 'S')
            {
                response.BrushColor = "#808080";
                response.FontColor = "#FFFFFF";
                response.FontStyle = "Bold";
            }
            else if (gerProjetosModulo.ProjetoAtivoGerProjetos(new GerProjetosModel { Descricao = "ServiceBox", Projeto = "P027", Marca = revenda.Marca }) && PsaF_F)
            {
                // Reached only when the recall test fails and project P027 (ServiceBox) is active
                // for the brand on an FF row. It gives bold black text on its own background.
                response.BrushColor = "#FFB6C1";
                response.FontStyle = "Bold";
                response.FontColor = "#000000";
            }
            else
            {
                response.BrushColor = "#FFF";
                response.FontStyle = "Normal";
                response.FontColor = "#000000";
            }
            return response;
        }

		public CNPComponentes.SelRegistro SelRegistroSolicitacaoCdtMecanico(OfiSolicitacaoCdtSelRegistro pFiltro)
		{
			GerRevendaModulo revendaModulo = new GerRevendaModulo();

			// Adds a condition keeping only requests with SITUACAO_NF null or 'A', and only when
			// the brand passes the "SCA" check and the workshop parameter
			// ENCERRAR_OS_POR_SOLICITACAO is "S". Otherwise the filter is empty and every request
			// qualifies.
			string filtro = CNPMarcas.VerificaMarca(revendaModulo.ObterMarca(pFiltro.Empresa, pFiltro.Revenda), "SCA") && ofiParametroModulo.ObterParametroOficina(pFiltro.Empresa, pFiltro.Revenda, "ENCERRAR_OS_POR_SOLICITACAO") == "S" ? " AND COALESCE(SITUACAO_NF,'A') = 'A' " : "";

			// Empresa, Revenda and Contato are written into the SQL text, while TipoServico is
			// bound as a parameter. Requests whose description starts with "CCC" are excluded. The
			// key is numeric, and only one request may be chosen.
			CNPComponentes.SelRegistro Solicitacao = new CNPComponentes.SelRegistro
			{
				fChaveTipoString = false,
				fCampoChave = "Solicitacao",
				fSeparadorCampo = ".",
				fSeparadorRegistro = ",",
				Colunas = new string[] {"Solicitação",
												"Descrição"},
				fCommandText = $@"SELECT NRO_SOLICITACAO Solicitacao, DES_SOLICITACAO Descricao 
                                  FROM OFI_SOLICITACAO
                                  WHERE EMPRESA = {pFiltro.Empresa}
                                    AND REVENDA = {pFiltro.Revenda}
                                    AND CONTATO = {pFiltro.Contato} 
                                    AND TIPO_SERVICO = :TipoServico
                                    AND DES_SOLICITACAO not like 'CCC%' 
                                    {filtro}
                                  ORDER BY NRO_SOLICITACAO ",
				Parameters = new { pFiltro.TipoServico },
				fIndice = 0,
				fMultiplaEscolha = false,
				fSelecionados = pFiltro.Selecionados,
				fCaption = "Selecione a Solicitação"
			};
			// execute fills the selector from the query; Resultado is the same reference under
			// another name.
			Solicitacao.execute();
			CNPComponentes.SelRegistro Resultado = Solicitacao;
			return Resultado;
		}

		public bool ExisteSolicitacaoTipoServico(int pEmpresa, int pRevenda, long pContato, string pTipoServico, bool pIgual = true)
		{
			// pIgual = false turns the test into <>, so the call asks whether the contact has a
			// request of any other service type. Example: "G" with pIgual false is true when a
			// type "R" request exists; rows whose TIPO_SERVICO is NULL never satisfy <>.
			string operador = pIgual ? "=" : "<>";

			// Only the operator is interpolated, and it is one of the two fixed strings above; the
			// values remain bound parameters.
			return base.ExisteRegistro("OFI_SOLICITACAO", $@"EMPRESA = :Empresa 
																		    and REVENDA = :Revenda	
																			and CONTATO = :Contato
																			and TIPO_SERVICO {operador} :TipoServico",
									   new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato, TipoServico = pTipoServico });
		}

		public bool VerificaSolicitacaoTipoServico(int Empresa, int Revenda, long Contato, string TipoServico)
		{
			string sql = @"SELECT EMPRESA 
                        FROM OFI_SOLICITACAO 
                        WHERE EMPRESA = :Empresa
                          AND REVENDA = :Revenda
                          AND CONTATO = :Contato
                          AND TIPO_SERVICO = :TipoServico ";

			// Any matching row yields its non-null EMPRESA, which HasValue turns into true; no row
			// gives false. It answers the same question as ExisteSolicitacaoTipoServico with
			// pIgual true, but offers no transaction.
			return DbContext.ExecuteScalar<int?>(sql, new { Empresa, Revenda, Contato, TipoServico }).HasValue;
		}

		public List<SolicitacaoAutoShopModel> ListaOfiSolicitacao(ListaOfiSolicitacao Filtro)
		{
			// The contact comes from the OS numbered NroOs in the same company and dealer. If that
			// OS does not exist, the subquery yields NULL, the comparison fails and the list is
			// empty.
			string Query = @" SELECT OSO.EMPRESA Empresa,
                                OSO.REVENDA Revenda,
                                OSO.CONTATO Contato,
                                OSO.NRO_SOLICITACAO NroSolicitacao,
                                OSO.DES_SOLICITACAO DesSolicitacao
                         FROM OFI_SOLICITACAO OSO 
                         WHERE OSO.EMPRESA = :Empresa
                           AND OSO.REVENDA = :Revenda
                           AND OSO.CONTATO = (SELECT OS.CONTATO 
                                              FROM OFI_ORDEM_SERVICO OS 
                                              WHERE OS.EMPRESA = OSO.EMPRESA 
                                                AND OS.REVENDA = OSO.REVENDA 
                                                AND OS.NRO_OS  = :NroOs)
                           AND OSO.TIPO_SERVICO = :TipoServico
                           AND OSO.DES_SOLICITACAO NOT LIKE 'CCC%'
                         ORDER BY OSO.NRO_SOLICITACAO ";

			return DbContext.ObterLista<SolicitacaoAutoShopModel>(Query, Filtro);
		}

		public void InsereOfiSolicitacaoAberturaOs(OfiSolicitacaoAberturaOsRequest request, IDbTransaction transaction = null)
		{
			// SITUACAO is fixed at 6, BRIRAZO_PECA at 1 and SOLICITACAO_SERV_PADRAO at "S".
			// Parameter names differ from the columns: TipoServicoSol feeds TIPO_SERVICO, TipoOs
			// feeds TIPO_SERVICO_OS, BrirazoServico feeds PROXIMO_SERVICO and DataHora feeds
			// DTA_INCLUSAO. The caller supplies NroSolicitacao.
			base.DbContext.Execute(@" INSERT INTO OFI_SOLICITACAO 
                                             (EMPRESA,
                                              REVENDA, 
                                              CONTATO, 
                                              NRO_SOLICITACAO, 
                                              TIPO_SERVICO,
                                              TIPO_SERVICO_OS, 
                                              SITUACAO,
                                              BRIRAZO_PECA, 
                                              PROXIMO_SERVICO,
                                              SOLICITACAO_SERV_PADRAO,
                                              DTA_INCLUSAO,
                                              DES_SOLICITACAO, 
                                              RENNOTIA_SERVICE_MEASURE) 
                                       values
                                              (:Empresa,
                                              :Revenda, 
                                              :Contato, 
                                              :NroSolicitacao, 
                                              :TipoServicoSol,
                                              :TipoOs, 
                                              6, 
                                              1,
                                              :BrirazoServico,
                                              'S',
                                              :DataHora,
                                              :DescSolicitacao, 
                                              :RennotiaServiceMeasure)", request, transaction);
		}

		public List<SolicitacaoConsultaOrcamentoModel> ListaSolicitacaoOrcamento(int empresa, int revenda, long contato, long nroOrcamento, IDbTransaction dbTransaction = null)
		{
			string SQL = @" SELECT EMPRESA Empresa,
                                REVENDA Revenda,
                                CONTATO Contato,
                                NRO_SOLICITACAO NroSolicitacao,
                                NRO_ORCAMENTO NroOrcamento,
                                DES_SOLICITACAO DesSolicitacao
                        FROM OFI_SOLICITACAO
                        WHERE EMPRESA = :empresa
					      AND REVENDA = :revenda
					      AND CONTATO = :contato
					      AND NRO_ORCAMENTO = :nroOrcamento ";

			// Parameters are bound by the anonymous object's lowercase names, which match the
			// :empresa-style placeholders.
			return DbContext.ObterLista<SolicitacaoConsultaOrcamentoModel>(sqlCommand: SQL, parameters: new { empresa, revenda, contato, nroOrcamento }, dbTransaction);
		}

		public void AtualizaOrcamentoSolicitacao(SolicitacaoConsultaOrcamentoModel filtro, IDbTransaction dbTransaction = null)
		{
			// Detaches every request of the contact from the budget and sets SITUACAO to 8 in one
			// statement. A caller that needs the linked requests must call
			// ListaSolicitacaoOrcamento first, because the link is gone afterwards.
			string Sql = @"Update OFI_SOLICITACAO Set
                                NRO_ORCAMENTO = NULL,
                                SITUACAO = 8
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and CONTATO = :Contato
                                and NRO_ORCAMENTO = :NroOrcamento ";

			DbContext.Execute(Sql, filtro, dbTransaction);
		}

		public bool ValidaSolicitacaoTipoServicoOrcamento(int empresa, int revenda, long contato, long nroOrcamento, char tipoServicoOs, IDbTransaction dbTransaction = null)
		{
			// True when the contact has a request of the given TIPO_SERVICO_OS tied to a different
			// budget. Requests with a NULL NRO_ORCAMENTO never satisfy <>, so unbudgeted requests
			// are not counted.
			string sql = @" SELECT EMPRESA 
						 FROM OFI_SOLICITACAO 
						 WHERE EMPRESA = :empresa 
						   AND REVENDA = :revenda 
						   AND CONTATO = :contato 
						   AND NRO_ORCAMENTO <> :nroOrcamento
						   AND TIPO_SERVICO_OS = :tipoServicoOs ";

			return DbContext.ObterScalar<int?>(sqlCommand: sql, new { empresa, revenda, contato, nroOrcamento, tipoServicoOs }, transaction: dbTransaction).HasValue;
		}

		public List<OfiSolicitacaoOsPesquisaSatisfacaoCliente> ObterListaOsPesquisaSatisfacaoCliente(int empresa, int revenda, long contato)
		{
			// These values are spliced into the CASE as SQL literals, so each string carries its
			// own quotes.
			string TipoServicoOsE = "'C1'";
			string TipoServicoOsG = "'I5'";
			string TipoServicoOsR = "'I3'";

			// Each request's service value is VAL_SERVICO × QUANTIDADE minus both discounts, with
			// null discounts read as 0; parts count only when SITUACAO is 'N'. Example: 100 × 2 −
			// 10 − 0 = 190. Only requests in SITUACAO 9 of type E, G or R are summed, grouped by
			// type and TIPO_SERVICO_RENNOTIA. A group with no parts gets a null ValPeca, since SUM
			// over nulls is null.
			string sql = $@"SELECT
	                                CASE
		                                SS.TIPO_SERVICO_OS
		                                WHEN 'E'
			                                THEN {TipoServicoOsE}
		                                WHEN 'G'
			                                THEN {TipoServicoOsG}
		                                WHEN 'R'
			                                THEN {TipoServicoOsR}
		                                ELSE SS.TIPO_SERVICO_OS
	                                END AS TipoServicoOs,
	                                TS.TIPO_SERVICO_RENNOTIA TipoServicoRennotia,
	                                SUM((T1.VALOR)) AS ValPeca,
	                                SUM((T2.VALOR)) AS ValServico
                                FROM
	                                OFI_SOLICITACAO SS
                                LEFT OUTER JOIN (
	                                SELECT
		                                SO.NRO_SOLICITACAO,
		                                SO.CONTATO,
		                                SO.REVENDA,
		                                SO.EMPRESA,
		                                SUM((SO.VAL_SERVICO * SO.QUANTIDADE) - COALESCE(SO.VAL_DESCONTO, 0) - COALESCE(SO.VAL_DESCONTO_FRANQUIA, 0)) VALOR
	                                FROM
		                                OFI_SERVICO_OS SO
	                                WHERE
		                                SO.EMPRESA IS NOT NULL
	                                GROUP BY
		                                SO.EMPRESA,
		                                SO.REVENDA,
		                                SO.CONTATO,
		                                SO.NRO_SOLICITACAO
	                                ) T2 ON
	                                (
		                                T2.EMPRESA = SS.EMPRESA
		                                AND T2.REVENDA = SS.REVENDA
		                                AND T2.CONTATO = SS.CONTATO
		                                AND T2.NRO_SOLICITACAO = SS.NRO_SOLICITACAO
		                                )
                                LEFT OUTER JOIN (
	                                SELECT
		                                PS.NRO_SOLICITACAO,
		                                PS.CONTATO,
		                                PS.REVENDA,
		                                PS.EMPRESA,
		                                SUM((PS.VAL_UNITARIO * PS.QUANTIDADE) - COALESCE(PS.VAL_DESCONTO, 0) - COALESCE(PS.VAL_DESCONTO_FRANQUIA, 0)) VALOR
	                                FROM
		                                OFI_PECA_OS PS
	                                WHERE
		                                PS.SITUACAO = 'N'
		                                AND PS.EMPRESA IS NOT NULL
	                                GROUP BY
		                                PS.EMPRESA,
		                                PS.REVENDA,
		                                PS.CONTATO,
		                                PS.NRO_SOLICITACAO
	                                ) T1 ON
	                                (
		                                T1.EMPRESA = SS.EMPRESA
		                                AND T1.REVENDA = SS.REVENDA
		                                AND T1.CONTATO = SS.CONTATO
		                                AND T1.NRO_SOLICITACAO = SS.NRO_SOLICITACAO
		                                )
                                LEFT JOIN OFI_TIPO_SERVICO TS ON
	                                (
		                                TS.EMPRESA = SS.EMPRESA
		                                AND TS.REVENDA = SS.REVENDA
		                                AND TS.TIPO_SERVICO = SS.TIPO_SERVICO
		                                )
                                WHERE
	                                SS.EMPRESA = :Empresa
	                                AND SS.REVENDA = :Revenda
	                                AND SS.CONTATO = :Contato
	                                AND SS.TIPO_SERVICO_OS IN ( 'E', 'G', 'R' )
	                                AND SS.SITUACAO = 9
                                GROUP BY
	                                SS.TIPO_SERVICO_OS,
	                                TS.TIPO_SERVICO_RENNOTIA";

			// The three lowercase properties bind to the :Empresa, :Revenda and :Contato
			// placeholders.
			return DbContext.ObterLista<OfiSolicitacaoOsPesquisaSatisfacaoCliente>(sql, new { empresa, revenda, contato });
		}

		public int? RetornaTotalOfiSolicitacaoDrabetix(int empresa, int revenda, long contato, string tipoServicoOs, IDbTransaction transaction = null)
		{
			// The inner join drops requests whose service type has no OFI_TIPO_SERVICO row. Only
			// types whose TIPO_SERVICO_RIM_DRABETIX is "N1" are counted.
			return DbContext.ObterScalar<int?>(@"SELECT COUNT(1) Total
                                                    from OFI_SOLICITACAO OS
                                                   inner join OFI_TIPO_SERVICO OTS
                                                      on (OTS.EMPRESA = OS.EMPRESA
                                                     and OTS.REVENDA = OS.REVENDA
                                                     and OTS.TIPO_SERVICO = OS.TIPO_SERVICO)
                                                   where OS.EMPRESA = :empresa
                                                     and OS.REVENDA = :revenda
                                                     and OS.CONTATO = :contato
                                                     and OS.TIPO_SERVICO_OS = :tipoServicoOs
                                                     and OTS.TIPO_SERVICO_RIM_DRABETIX = 'N1' ", 
													 new { empresa, revenda, contato, tipoServicoOs }, transaction);
		}

		public int VerificaItens(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
		{
			// Looks only at parts of warranty ("G") requests whose GAR_RECALL_LANRERIA is not 'S'
			// (a NULL flag is excluded as well), with a positive quantity not fully returned.
			// Example: QUANTIDADE 3 with QTD_DEVOLVIDA 1 qualifies, but 3 and 3 does not. The
			// scalar read yields a single ItemEstoque value, not a count.
			return DbContext.ObterScalar<int>(@"SELECT distinct OPO.ITEM_ESTOQUE ItemEstoque
                                                   from OFI_PECA_OS OPO
                                                  inner join OFI_SOLICITACAO OS on (OS.EMPRESA = OPO.EMPRESA 
                                                                               and OS.REVENDA = OPO.REVENDA
                                                                               and OS.CONTATO = OPO.CONTATO
                                                                               and OS.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO
                                                                               and OS.TIPO_SERVICO_OS = 'G'
                                                                               and OS.GAR_RECALL_LANRERIA <> 'S')
                                                  where OPO.EMPRESA = :empresa
                                                    and OPO.REVENDA = :revenda
                                                    and OPO.NRO_OS = :nroOs
                                                    and OPO.QTD_DEVOLVIDA <> OPO.QUANTIDADE
                                                    and OPO.QUANTIDADE > 0", new {empresa, revenda, nroOs }, transaction);
		}
	}
}
