/*
 * Stores, updates and searches incoming RENNOTIA leads in RENNOTIA_LEADS_ENTRADA. It reads per
 * company/dealer settings from RENNOTIA_PARAMETRO and writes related rows for follow-ups on parts
 * leads: the client portfolio flag, OFI_ATENDIMENTO and CAC_PROVIDENCIA. Every statement goes
 * through the inherited DbContext, with ':' parameters bound by name from request objects or
 * anonymous objects. Write methods take an IDbTransaction, which is optional in most, so the
 * caller decides what commits together. Outcomes come back as Portuguese status strings, and
 * several writes wrap database errors in a BeltaroException with status 412.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Enum;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RennotiaLeadsEntradaModulo : BaseModulo
    {

		/// <summary>
		/// Chooses the SQL dialect from DbContext.IsOracle each time it is read.
		/// ObtemSqlVendedoresFaa uses it so that date literals are formatted for the active
		/// database.
		/// </summary>
		private TipoBanco BancoDeDados => DbContext.IsOracle() ? TipoBanco.Oracle : TipoBanco.SqlServer;
		public RennotiaLeadsEntradaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Binds Empresa and Revenda from the request and returns the URL_LEADS column of the
        /// matching parameter row as a single scalar.
        /// </summary>
        public string ObterUrlLeads(RennotiaParametroAgendamentoLeadsModel request)
        {
            const string commandText = "SELECT P.URL_LEADS FROM RENNOTIA_PARAMETRO P WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";
            return DbContext.ExecuteScalar<string>(commandText, request);
        }
        /// <summary>
        /// Only checks whether the lead exists and changes nothing. It returns true for a null
        /// record or a blank id without querying. Otherwise it returns true only when a row with
        /// that id exists.
        /// </summary>
        public bool RemoverLead(RennotiaLeadsEntradaModel registro, bool filtroSituacao)
        {
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdLeadRennotia))
            {
                return true;
            }
            var situacao = "";
            // With the flag set, the lead must also be in situation 'A', which the search shows as
            // 'Aberto'. A lead in 'M', 'V' or 'E' then yields false.
            if (filtroSituacao)
                situacao = "AND L.SITUACAO_LEAD = 'A'";
            var commandText = "SELECT 1 FROM RENNOTIA_LEADS_ENTRADA L WHERE L.ID_LEAD_RENNOTIA = :IdLeadRennotia " + situacao + "";
            // When no row matches, the scalar is not 1, so the method returns false.
            return DbContext.ExecuteScalar<int?>(commandText, registro) == 1;
        }
        /// <summary>
        /// Invalid input returns a message without touching the database, not an exception.
        /// VENDEDOR and ULTIMO_CONTATO are not inserted here. They are set later by
        /// AlteraSituacaoRennotiaLead and AlteraUltimoContatoLead.
        /// </summary>
        public string CriarLead(RennotiaLeadsEntradaModel registro, IDbTransaction transaction)
        {
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdLeadRennotia))
            {
                return "Nenhum registro foi gravado, parâmetros inválidos.";
            }
            const string commandText = @"INSERT INTO RENNOTIA_LEADS_ENTRADA (
							ID_LEAD_RENNOTIA,
							EMPRESA,
							REVENDA,
							SITUACAO_LEAD,
							NOME,
							EMAIL,
							TELEFONE,
							STATUS_LEAD,
							CONCESSAO,
							CATEGORIA,
							DATA_CRIACAO,
							UF,
							CIDADE,
							ORIGEM,
							PRODUTO,
							INTERESSE,
							CONSENTIMENTO,
							CONTATO_POR_EMAIL,
							CONTATO_POR_TELEFONE,
							CONTATO_POR_WHATSAPP,
							MARCA,
							CANAL,
							ESTADO_INTERNO,
							DATA_ANALISE,
							DATA_ALTERACAO,
							ISCA,
							MENSAGEM,
							QUEM,
							UNIDADE,
							UTM,
							PROPOSTA_ID,
							PROPOSTA_NOME,
							CONCESSAO_POR_ID,
							CONCESSAO_POR_NOME,
							MOTIVO_ENCERRAMENTO,
							ENVIAR_ARQUIVAR,
							DATA_CONSULTA,
							DATA_IMPORTACAO,
							DATA_ATRIB_VENDEDOR,
							DATA_FINALIZACAO)
						VALUES (
							:IdLeadRennotia,
							:Empresa,
							:Revenda,
							:SituacaoLead,
							:Nome,
							:Email,
							:Telefone,
							:StatusLead,
							:Concessao,
							:Categoria,
							:DataCriacao,
							:Uf,
							:Cidade,
							:Origem,
							:Produto,
							:Interesse,
							:Consentimento,
							:ContatoPorEmail,
							:ContatoPorTelefone,
							:ContatoPorWhatsapp,
							:Marca,
							:Canal,
							:EstadoInterno,
							:DataAnalise,
							:DataAlteracao,
							:Isca,
							:Mensagem,
							:Quem,
							:Unidade,
							:Utm,
							:PropostaId,
							:PropostaNome,
							:ConcessaoPorId,
							:ConcessaoPorNome,
							:MotivoEncerramento,
							:EnviarArquivar,
							:DataConsulta,
							:DataImportacao,
							:DataAtribVendedor,
							:DataFinalizacao)";

            // Execute returns the affected-row count, and one inserted row gives the success text.
            // The insert runs inside the caller's transaction, so success here does not mean the
            // row is committed.
            if (DbContext.Execute(commandText, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso.";
            }

            return "Nenhum registro foi gravado.";
        }
        /// <summary>
        /// Overwrites every column of the row keyed by IdLeadRennotia with the model's values.
        /// VENDEDOR and ULTIMO_CONTATO are not in the SET list, so values written by
        /// AlteraSituacaoRennotiaLead and AlteraUltimoContatoLead survive this update.
        /// </summary>
        public string AlterarLead(RennotiaLeadsEntradaModel registro, IDbTransaction transaction)
        {
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdLeadRennotia))
            {
                return "Nenhum registro foi alterado, parâmetros inválidos.";
            }
            const string commandText = @"UPDATE RENNOTIA_LEADS_ENTRADA
                           SET EMPRESA = :Empresa,
							   REVENDA = :Revenda,
							   SITUACAO_LEAD = :SituacaoLead,
							   NOME = :Nome,
							   EMAIL = :Email,
							   TELEFONE = :Telefone,
							   STATUS_LEAD = :StatusLead,
							   CONCESSAO = :Concessao,
							   CATEGORIA = :Categoria,
							   DATA_CRIACAO = :DataCriacao,
						 	   UF = :Uf,
							   CIDADE = :Cidade,
							   ORIGEM = :Origem,
							   PRODUTO = :Produto,
							   INTERESSE = :Interesse,
							   CONSENTIMENTO = :Consentimento,
							   CONTATO_POR_EMAIL = :ContatoPorEmail,
							   CONTATO_POR_TELEFONE = :ContatoPorTelefone,
							   CONTATO_POR_WHATSAPP = :ContatoPorWhatsapp,
							   MARCA = :Marca,
							   CANAL = :Canal,
							   ESTADO_INTERNO = :EstadoInterno,
							   DATA_ANALISE = :DataAnalise,
							   DATA_ALTERACAO = :DataAlteracao,
							   ISCA = :Isca,
							   MENSAGEM = :Mensagem,
							   QUEM = :Quem,
							   UNIDADE = :Unidade,
							   UTM = :Utm,
							   PROPOSTA_ID = :PropostaId,
							   PROPOSTA_NOME = :PropostaNome,
							   CONCESSAO_POR_ID = :ConcessaoPorId,
							   CONCESSAO_POR_NOME = :ConcessaoPorNome,
							   MOTIVO_ENCERRAMENTO = :MotivoEncerramento,
							   ENVIAR_ARQUIVAR = :EnviarArquivar,
							   DATA_CONSULTA = :DataConsulta,
							   DATA_IMPORTACAO = :DataImportacao,
							   DATA_ATRIB_VENDEDOR = :DataAtribVendedor,
							   DATA_FINALIZACAO = :DataFinalizacao
                         WHERE ID_LEAD_RENNOTIA = :IdLeadRennotia";

            // Zero affected rows means no lead has that id. That case returns a message instead of
            // throwing.
            if (DbContext.Execute(commandText, registro, transaction) > 0)
            {
                return "Registro alterado com sucesso.";
            }

            return "Nenhum registro foi alterado.";
        }

		/// <summary>
		/// Builds the search query from whichever filter fields are set, joining each lead to its
		/// company/dealer parameters to compute the attendance-deadline status.
		/// </summary>
		public List<RennotiaLeadsEntradaModel> FiltroPesquisaRennotiaLeadsEntrada(FiltroPesquisaLeadsRennotia filtroPesquisa, IDbTransaction transaction = null)
		{
			// Widens the date range to whole days and writes the result back into the caller's
			// filter object. Example: a DataInicial of day 10 at 14:00 becomes day 10 at 00:00,
			// and a DataFinal of day 15 at 10:30 becomes day 15 at 23:59:59.
			filtroPesquisa.DataInicial = filtroPesquisa.DataInicial != null ? filtroPesquisa.DataInicial.Value.Date : filtroPesquisa.DataInicial;
			filtroPesquisa.DataFinal = filtroPesquisa.DataFinal != null ? filtroPesquisa.DataFinal.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59) : filtroPesquisa.DataFinal;
			// The filter becomes the parameter bag only after the date adjustment, so :DataInicial
			// and :DataFinal bind the widened values. Moving this line above the adjustment would
			// bind the raw dates.
			var lParameter = (ExpandoObject)filtroPesquisa.GetExpandibleObject();
			string strCommandTextEmpRev = string.Empty;
			string vendedor = string.Empty;
			if (filtroPesquisa.EmpresaRevenda != null)
			{
				SqlEmpresaRevendaResult sqlEmpRev = CNPUtils.GetSqlInClauseEmpresaRevenda(
					lista: filtroPesquisa.EmpresaRevenda,
					campoEmpresa: "L.EMPRESA",
					campoRevenda: "L.REVENDA",
					parametros: lParameter
				);
				// The helper returns its own parameter object along with the condition. Replacing
				// lParameter with it keeps every parameter the condition refers to bound when the
				// query runs.
				lParameter = sqlEmpRev.Parameter;

				// An empty condition is replaced by 1=1 in the WHERE clause, so the appended 'AND
				// ...' fragments still form valid SQL.
				strCommandTextEmpRev = sqlEmpRev.Command.ToString() ?? "";
			}
			if (filtroPesquisa.Vendedor != null)
			{
				// The condition built on L.VENDEDOR is prefixed with AND because it always follows
				// the base WHERE condition.
				var vendedores = CNPUtils.AjustaInSelect(campo: "L.VENDEDOR", valores: filtroPesquisa.Vendedor, strCondic: "IN", limiteIn: 995);
				vendedor = $" AND {vendedores}";
			}

			// On Oracle, adding a number to a date adds days, and DATEADD(DAY, ...) does the same
			// on SQL Server. Example: with a deadline of 3, a lead imported at 09:00 on day 10
			// stays 'Em dia' until 09:00 on day 13. With no RENNOTIA_PARAMETRO row the deadline is
			// NULL, the comparison is not true, and the lead shows as 'Atrasado'.
			var prazoAtendimentoLeads = DbContext.IsOracle() ? "WHEN ( L.DATA_IMPORTACAO + P.PRAZO_ATENDIMENTO_LEADS ) >= SYSDATE THEN 'Em dia'" : "WHEN DATEADD(DAY, P.PRAZO_ATENDIMENTO_LEADS, L.DATA_IMPORTACAO) >= GETDATE() THEN 'Em dia'";
			// The LEFT JOIN keeps leads that have no parameter row. The CASE turns the one-letter
			// SituacaoLead codes into labels, and a code other than A, M, V or E yields a null
			// description.
			var commandText = $@"SELECT 
						L.ID_LEAD_RENNOTIA IdLeadRennotia,
						L.EMPRESA Empresa,
						L.REVENDA Revenda,
						CASE 
							WHEN L.SITUACAO_LEAD = 'A' THEN 'Aberto'
							WHEN L.SITUACAO_LEAD = 'M' THEN 'Em andamento'
							WHEN L.SITUACAO_LEAD = 'V' THEN 'Atribuido ao vendedor'
							WHEN L.SITUACAO_LEAD = 'E' THEN 'Encerrado sem enviar'
						END AS SituacaoLeadDescricao,
						L.SITUACAO_LEAD SituacaoLead,
						L.VENDEDOR Vendedor,
						L.NOME Nome,
						L.EMAIL Email,
						L.EMAIL Email,
						L.TELEFONE Telefone,
						L.STATUS_LEAD StatusLead,
						L.CONCESSAO Concessao,
						L.CATEGORIA Categoria,
						L.DATA_CRIACAO DataCriacao,
						L.UF Uf,
						L.CIDADE Cidade,
						L.ORIGEM Origem,
						L.PRODUTO Produto,
						L.INTERESSE Interesse,
						L.CONSENTIMENTO Consentimento,
						L.ULTIMO_CONTATO UltimoContato,	
						L.CONTATO_POR_EMAIL ContatoPorEmail,
						L.CONTATO_POR_TELEFONE ContatoPorTelefone,
						L.CONTATO_POR_WHATSAPP ContatoPorWhatsapp,
						L.MARCA Marca,
						L.CANAL Canal,
						L.ESTADO_INTERNO EstadoInterno,
						L.DATA_ANALISE DataAnalise,
						L.DATA_ALTERACAO DataAlteracao,
						L.ISCA Isca,
						L.MENSAGEM Mensagem,
						L.QUEM Quem,
						L.UNIDADE Unidade,
						L.UTM Utm,
						L.PROPOSTA_ID PropostaId,
						L.PROPOSTA_NOME PropostaNome,
						L.DATA_IMPORTACAO DataImportacao,
						L.DATA_ATRIB_VENDEDOR DataAtribVendedor,
						L.DATA_FINALIZACAO DataFinalizacao,
						L.MOTIVO_ENCERRAMENTO MotivoEncerramento,
						CASE 
							{prazoAtendimentoLeads}
							ELSE 'Atrasado'
						END StatusPrazoAtendimento
					FROM RENNOTIA_LEADS_ENTRADA L
						LEFT JOIN RENNOTIA_PARAMETRO P ON P.EMPRESA = L.EMPRESA AND P.REVENDA = L.REVENDA 
					WHERE {(string.IsNullOrWhiteSpace(strCommandTextEmpRev) ? "1=1" : strCommandTextEmpRev)}
					{(filtroPesquisa.Vendedor != null ? vendedor : "")}
					{(filtroPesquisa.SituacaoLead.HasValue ? "AND L.SITUACAO_LEAD = :SituacaoLead" : "")}
					{(filtroPesquisa.DataInicial.HasValue ? "AND L.DATA_CRIACAO >= :DataInicial" : "")}
					{(filtroPesquisa.DataFinal.HasValue ? "AND L.DATA_CRIACAO <= :DataFinal" : "")}
";
			// Nome, Email and Telefone are matched as substrings of the trimmed column, while
			// Concessao is matched against the raw column. Example: Nome 'Silva' matches a stored
			// ' Ana Silva '.
			if (!string.IsNullOrEmpty(filtroPesquisa.Nome))
			{
				commandText += " AND TRIM(L.NOME) LIKE '%' || :Nome || '%'";
			}
			if (!string.IsNullOrEmpty(filtroPesquisa.Email))
			{
				commandText += " AND TRIM(L.EMAIL) LIKE '%' || :Email || '%'";
			}
			if (!string.IsNullOrEmpty(filtroPesquisa.Telefone))
			{
				commandText += " AND TRIM(L.TELEFONE) LIKE '%' || :Telefone || '%'";
			}
			if (!string.IsNullOrEmpty(filtroPesquisa.Concessao))
			{
				commandText += " AND L.CONCESSAO LIKE '%' || :Concessao || '%'";
			}
			// ObterLista maps the column aliases in the SELECT onto the model's properties, using
			// the parameter bag that may have been replaced above.
			return DbContext.ObterLista<RennotiaLeadsEntradaModel>(commandText, lParameter, transaction);
		}
		/// <summary>
		/// Configures a multiple-choice picker over GER_REVENDA. The key is made of the Empresa and
		/// Revenda columns with '.' as separator, and the incoming selection string is passed
		/// through as fSelecionados.
		/// </summary>
		public SelRegistro SelecionaEmpresaRevenda(string selecionados)
		{
			SelRegistro Seleiciona = new SelRegistro
			{
				fChaveTipoString = true,
				fSeparadorCampo = ".",
				fCampoChave = "Empresa;Revenda",
				Colunas = new string[] { "Empresa", "Revenda", "Nome Fantasia" },
				fCommandText = @"SELECT EMPRESA, REVENDA, NOME_FANTASIA FROM GER_REVENDA ORDER BY EMPRESA, REVENDA",
				fIndice = 0,
				fMultiplaEscolha = true,
				fSelecionados = selecionados
			};

			// execute runs before the return, so the caller receives an already populated
			// selection.
			Seleiciona.execute();
			return Seleiciona;
		}

		/// <summary>
		/// Runs whatever SQL the caller supplies, such as the text from ObtemSqlVendedoresFaa. Its
		/// result must match the 'Código' and 'Nome' columns configured for key and description.
		/// </summary>
		public SelRegistro SelecionaVendedoresFaa(SelRegistroVendedoresFaaRequest request, string sql)
		{
			SelRegistro Seleciona = new SelRegistro
			{
				fChaveTipoString = true,
				fSeparadorCampo = ".",
				fCampoChave = "Código",
				fCampoDescricao = "Nome",
				Colunas = new string[] { "Código", "Nome" },
				fCommandText = sql,
				fIndice = 0,
				fMultiplaEscolha = request.MultiplaEscolha,
				fSelecionados = request.Selecionados
			};

			Seleciona.execute();
			return Seleciona;
		}

		public string ObtemSqlVendedoresFaa(FiltroCacConsultaVendedores pFiltro)
		{
			// Both dates pass through DataHoraPSql with BancoDeDados, so the literal format
			// follows the database in use. The last argument is passed as null.
			return FuncoesGeraisUtils.MontaSQLVendedoresFAA(pFiltro.Empresa, pFiltro.Revenda, pFiltro.DtaInicio.DataHoraPSql(BancoDeDados), pFiltro.DtaFim.DataHoraPSql(BancoDeDados), pFiltro.OpcaoFiltro, pFiltro.ConsideraTelefoneContatos, null);
		}
		/// <summary>
		/// Builds the UPDATE step by step. SITUACAO_LEAD is always set, and salesperson and
		/// closing-reason columns are added only when supplied.
		/// </summary>
		public string AlteraSituacaoRennotiaLead(AtualizaStatusLeadRennotiaRequest request, IDbTransaction transaction = null)
		{
			var commandText = @"UPDATE RENNOTIA_LEADS_ENTRADA SET SITUACAO_LEAD = :SituacaoLead";
			if (request.Vendedor != null)
			{
				// A parts lead sent to a salesperson needs the client to have a salesperson in
				// FAT_CLIENTE_VENDEDOR for the same company and dealer. The category must equal
				// 'PEÇAS' exactly. Cliente.Value throws InvalidOperationException when Cliente is
				// null.
				if(request.EnviaVendedor == 1 && request.Categoria == "PEÇAS")
                {
					if(ObterCodigoClienteVendedor(request.Empresa, request.Revenda, request.Cliente.Value) == null)
                    {
						// This exception is raised before the try block, so the catch below does
						// not re-wrap it, and no update has run yet.
						throw new BeltaroException("Cliente sem vendedor vinculado ou pertence a outra empresa/revenda", statusCode: 412);
					}
                }
				// The assignment time is written onto the request itself, so :DataAtribVendedor
				// binds the current local time.
				request.DataAtribVendedor = DateTime.Now;
				commandText += ", VENDEDOR = :Vendedor, DATA_ATRIB_VENDEDOR = :DataAtribVendedor";
			}
			// A null or empty reason leaves the stored MOTIVO_ENCERRAMENTO unchanged.
			if (!string.IsNullOrEmpty(request.MotivoEncerramento))
			{
				commandText += ", MOTIVO_ENCERRAMENTO = :MotivoEncerramento";
			}
			commandText += @" WHERE
						ID_LEAD_RENNOTIA = :IdLeadRennotia";

			try
			{
				if (DbContext.Execute(commandText, request, transaction) > 0)
				{
					return "Status lead atualizado com sucesso!";
				}

				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				// Any database failure is rethrown as a BeltaroException with status 412, and the
				// full original exception text is appended to the message.
				throw new BeltaroException($"Erro ao atualizar registro na tabela 'RENNOTIA_LEADS_ENTRADA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex.ToString()}", httpStatusCode: 412);
			}
		}
		public string AlteraUltimoContatoLead(string idLeadRennotia, IDbTransaction transaction = null)
		{
			// Stamps the current local time, and the anonymous object's member names match the
			// lowercase parameters in the statement.
			DateTime UltimoContato = DateTime.Now;
			var commandText = @"UPDATE RENNOTIA_LEADS_ENTRADA SET ULTIMO_CONTATO = :ultimoContato
						WHERE ID_LEAD_RENNOTIA = :idLeadRennotia";

			try
			{
				if (DbContext.Execute(commandText, new { idLeadRennotia, ultimoContato = UltimoContato }, transaction) > 0)
				{
					return "Último contato atualizado com sucesso!";
				}

				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				throw new BeltaroException($"Erro ao atualizar registro na tabela 'RENNOTIA_LEADS_ENTRADA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex.ToString()}", httpStatusCode: 412);
			}
		}

		/// <summary>
		/// Returns the same client code it receives when that client appears in
		/// CAC_CARTEIRA_VENDEDOR, so it serves as a membership lookup.
		/// </summary>
		public int ObtemCodigoClienteCacCarteira(int codCliente, IDbTransaction transaction = null)
		{
			var commandText = @"SELECT CLIENTE FROM CAC_CARTEIRA_VENDEDOR ccv 
						WHERE CCV.CLIENTE = :codCliente";
			return DbContext.ObterScalar<int>(commandText, new { codCliente }, transaction);
		}
		public string InsereClienteCarteiraVepLeadRennotia(InsereClientePecasLeadRennotiaRequest cliente, IDbTransaction transaction = null)
		{
			// Filters only by client, so every FAT_CLIENTE_VENDEDOR row for that client is flagged
			// CARTEIRA_VEP = 'S', whatever its company or dealer.
			var commandText = @"UPDATE FAT_CLIENTE_VENDEDOR FCV 
						SET FCV.CARTEIRA_VEP = 'S'
						WHERE FCV.CLIENTE = :CodigoCliente";
			try
			{
				if (DbContext.Execute(commandText, cliente, transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}

				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				throw new BeltaroException($"Erro ao atualizar registro na tabela 'FAT_CLIENTE_VENDEDOR'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex.ToString()}", httpStatusCode: 412);
			}
		}
		/// <summary>
		/// Returns null when the client has no salesperson for that company and dealer.
		/// AlteraSituacaoRennotiaLead relies on this to block parts assignments.
		/// </summary>
		public int? ObterCodigoClienteVendedor(int empresa, int revenda, int codCliente)
		{
			const string commandText = @"SELECT FCV.VENDEDOR
				          FROM FAT_CLIENTE_VENDEDOR FCV 
				         WHERE FCV.EMPRESA = :empresa
				           AND FCV.REVENDA = :revenda
				           AND FCV.CLIENTE = :codCliente";

			// No transaction is passed, so this read runs outside any transaction the caller
			// holds.
			return DbContext.ExecuteScalar<int?>(commandText, new { empresa, revenda, codCliente });
		}
		/// <summary>
		/// Inserts one attendance row for a parts lead, binding the seven values from the request's
		/// properties of the same names.
		/// </summary>
		public string InsereOfiAtendimentoLeadRennotiaPecas(InsereOfiAtendimentoLeadRennotiaPecasRequest request, IDbTransaction transaction = null)
		{
			var commandText = @"INSERT INTO OFI_ATENDIMENTO (
                                      EMPRESA,
                                      REVENDA,
                                      CONTATO,
                                      ORIGEM,
                                      SITUACAO,
									  USUARIO,
									  BRIRAZO_SOLICITACAO
						) 
                        VALUES (
                                    :Empresa,
                                    :Revenda,
                                    :Contato,
                                    :Origem,
                                    :Situacao,
									:Usuario,
									:BrirazoSolicitacao
						)";
			try
			{
				if (DbContext.Execute(commandText, request, transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}

				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				throw new BeltaroException($"Erro ao atualizar registro na tabela 'OFI_ATENDIMENTO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex.ToString()}", httpStatusCode: 412);
			}
		}
		/// <summary>
		/// Inserts one CAC_PROVIDENCIA row. Some property names differ from the column names, for
		/// example DataProvidencia fills DTA_PROVIDENCIA and DescricaoProvidencia fills
		/// DES_PROVIDENCIA.
		/// </summary>
		public string InsereCacAtendimentoLeadRennotiaPecas(InsereCacProvidenciaLeadRennotiaPecasRequest request, IDbTransaction transaction = null)
		{
			var commandText = @"INSERT INTO CAC_PROVIDENCIA (
						EMPRESA,
						REVENDA,
						CONTATO,
						PROVIDENCIA,
						USUARIO,
						FORMA_CONTATO,
						TIPO_PROVIDENCIA,
						SUB_TIPO_PROVIDENCIA,
						DTA_PROVIDENCIA,
						DES_PROVIDENCIA,
						ATIVO_PASSIVO,
						USUARIO_ENCAMINHADO
					) VALUES (
						:Empresa,
						:Revenda,
						:Contato,
						:Providencia,
						:Usuario,
						:FormaContato,
						:TipoProvidencia,
						:SubTipoProvidencia,
						:DataProvidencia,
						:DescricaoProvidencia,
						:AtivoPassivo,
						:UsuarioEncaminhado
					)";
			try
			{
				if (DbContext.Execute(commandText, request, transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}

				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				throw new BeltaroException($"Erro ao atualizar registro na tabela 'CAC_PROVIDENCIA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex.ToString()}", httpStatusCode: 412);
			}
		}
		/// <summary>
		/// Reads the contact form, contact types, traffic origin and department that the
		/// company/dealer parameters define for leads, as one mapped result.
		/// </summary>
		public ParametrosLeadRennotiaResult ObterParamentrosRennotiaLeads(int empresa, int revenda, IDbTransaction transaction = null)
		{
			var commandText = @"SELECT 
					MP.FORMA_CONTATO_LEAD FormaContatoLead, 
					MP.TIPO_CONTATO_LEAD TipoContatoLead,
					MP.SUB_TIPO_CONTATO_LEAD SubTipoContatoLead,
					MP.ORIGEM_TRAFEGO_LEAD OrigemTrafegoLead,
					MP.DEPARTAMENTO_LEAD DepartamentoLead
					FROM RENNOTIA_PARAMETRO MP
					WHERE 
					MP.EMPRESA = :empresa 
					AND MP.REVENDA = :revenda";
			return DbContext.Obter<ParametrosLeadRennotiaResult>(commandText, new { empresa, revenda }, transaction);
		}

		/// <summary>
		/// The CROSS JOIN pairs the lead with the single matching opportunity status. If the lead
		/// exists but the status id has no row for that company and dealer, the list comes back
		/// empty. ULTIMO_CONTATO fills both DataUltimoContato and DataEvolucao.
		/// </summary>
		public List<RennotiaObterRegistrosEnvioOportunidadesModel> ObterRegistrosEnvioOportunidadesPeloContato(RennotiaParametroEnvioOportunidadesModel request, IDbTransaction transaction = null)
		{
			const string commandText = @"SELECT MLE.EMPRESA Empresa,
                                  MLE.REVENDA Revenda,
                                  MLE.ID_LEAD_RENNOTIA IdLeadRennotia,
                                  MLE.NOME Nome,
                                  MLE.DATA_IMPORTACAO DataImportacao,
                                  MLE.ULTIMO_CONTATO DataUltimoContato,
                                  MLE.ULTIMO_CONTATO DataEvolucao,
                                  MSO.DESCRICAO_OPORTUNIDADE DescricaoOportunidade,
                                  MSO.ID_STATUS_OPORTUNIDADE IdStatusOportunidade
                              FROM RENNOTIA_LEADS_ENTRADA MLE
                                  CROSS JOIN (
                                      SELECT MSO.DESCRICAO_OPORTUNIDADE,
                                             MSO.ID_STATUS_OPORTUNIDADE
                                        FROM RENNOTIA_STATUS_OPORTUNIDADE MSO
                                       WHERE MSO.EMPRESA = :Empresa
										 AND MSO.REVENDA = :Revenda
										 AND MSO.ID_STATUS_OPORTUNIDADE = :IdStatusOportunidade
                                  ) MSO
                            WHERE MLE.EMPRESA = :Empresa
                              AND MLE.REVENDA = :Revenda
                              AND MLE.ID_LEAD_RENNOTIA = :IdLeadRennotia";

			// Only these four values are bound. Empresa and Revenda are each used twice, once in
			// the status subquery and once in the outer lead filter.
			return DbContext.ObterLista<RennotiaObterRegistrosEnvioOportunidadesModel>(commandText, new { request.Empresa, request.Revenda, request.IdLeadRennotia, request.IdStatusOportunidade }, transaction);
		}
	}
}
