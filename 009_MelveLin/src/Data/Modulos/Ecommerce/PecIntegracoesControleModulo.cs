/*
 * Reads and writes rows of PEC_INTEGRACOES_CONTROLE: filtered queries (paginated or plain) joined
 * to PEC_INTEGRACOES and PEC_INTEGRACOES_CANONICAL, a resend check and status reset, single-row
 * insert, update and delete, and a date-based purge. Queries go through MontaSQLFiltro, which
 * copies the caller's filter into a fresh request and builds the SQL through MontaSQLPaginado,
 * SqlWhere1 and SqlWhere2. That same request object is then bound as the parameter source, so
 * every :name appended to the SQL must match a property set on it. Inserts first look up the
 * integration's Empresa/Revenda to draw the next ID_INTCONTROLE.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.Json;
using System.Threading.Tasks;
using DalroZo = MelveLin.Utils.CNPComponentes;
using DTORequests = MelveLin.DTO.Requests;
using DTOResponses = MelveLin.DTO.Responses;
using ExceptionManager = MelveLin.ExceptionManager;
using Geral = MelveLin.Geral;
using Interfaces = MelveLin.Infra.Interfaces;
using Model = MelveLin.Utils.Model;
using DTOResults = MelveLin.DTO.Results;

namespace MelveLin.Data.Modulos.Ecommerce
{
	public class PecIntegracoesControleModulo : Infra.Modulos.BaseModulo
	{
		/// <summary>
		/// Fragment appended to the purge DELETE. It keeps inbound rows (DIRECAO 'I') of canonical
		/// 6 whose status is 0, 1, 3 or 4. It also keeps status-2 rows registered after
		/// :excecaoFulfillmentInbound, so the caller must bind that parameter.
		/// </summary>
		private const string FulFillmentInPendentes = @" AND NOT (DIRECAO = 'I' AND ID_CANONICAL = 6 AND STATUS IN(0, 1, 3, 4))
															AND NOT (STATUS = 2 AND DTA_REGISTRO > :excecaoFulfillmentInbound) ";

		/// <summary>
		/// Chains to the other constructor, passing the default (null) context to the base class.
		/// </summary>
		public PecIntegracoesControleModulo() : this(default) { }

		public PecIntegracoesControleModulo(Interfaces.IMelveLinDbContext dbContext) : base(dbContext)
		{ }

		#region [ SQLs ]

		#region [ Consultar Integração ]
		/// <summary>
		/// Appends an AND clause for each filter value that is present: control id, registration
		/// date range, processing date range and status. The request is changed in place when an
		/// end date is adjusted. Because that request is later bound as parameters, the adjusted
		/// value is the one sent to the database.
		/// </summary>
		private static string SqlWhere1(Model.SQLPaginacaoRequest<DTORequests.Ecommerce.FiltroIntegracao, DTORequests.Ecommerce.ControleConsultaRequest> filtro, string sql)
		{
			#region Filtro Banco Controle 

			if (filtro.DadosAdicionais.IdIntcontrole.HasValue)
			{
				sql += @" AND PIC.ID_INTCONTROLE = :IdIntcontrole ";
			}

			if (filtro.DadosAdicionais.DataInicial.HasValue)
			{
				sql += @" AND PIC.DTA_REGISTRO >= :DataInicial ";
			}

			if (filtro.DadosAdicionais.DataFinal.HasValue)
			{
				// The test is textual, on ToString output, so it only matches when the current
				// culture formats the time as "23:59". When it matches, the value is replaced by
				// UltimaHora's result before the clause is added.
				if (filtro.DadosAdicionais.DataFinal.ToString().Contains("23:59"))
					filtro.DadosAdicionais.DataFinal = DalroZo.DateTimeExtensions.UltimaHora(filtro.DadosAdicionais.DataFinal.Value);

				sql += @" AND PIC.DTA_REGISTRO <= :DataFinal ";
			}

			if (filtro.DadosAdicionais.DataProcInicial.HasValue)
			{
				sql += @" AND PIC.DTA_ULTIMO_PROCESSAMENTO >= :DataProcInicial ";
			}

			if (filtro.DadosAdicionais.DataProcFinal.HasValue)
			{
				if (filtro.DadosAdicionais.DataProcFinal.ToString().Contains("23:59"))
					filtro.DadosAdicionais.DataProcFinal = DalroZo.DateTimeExtensions.UltimaHora(filtro.DadosAdicionais.DataProcFinal.Value);

				sql += @" AND PIC.DTA_ULTIMO_PROCESSAMENTO <= :DataProcFinal ";
			}

			if (filtro.DadosAdicionais.Status.HasValue)
			{
				sql += @" AND PIC.STATUS = :Status ";
			}

			#endregion

			return sql;
		}

		/// <summary>
		/// Appends the remaining conditions: canonical, entity (LIKE), integration, ack flag,
		/// message id and direction. Empresa and Revenda filter on the joined PEC_INTEGRACOES alias
		/// PI and are only considered when Filtro is not null.
		/// </summary>
		private static string SqlWhere2(Model.SQLPaginacaoRequest<DTORequests.Ecommerce.FiltroIntegracao, DTORequests.Ecommerce.ControleConsultaRequest> filtro, string sql)
		{
			if (filtro.DadosAdicionais.IdCanonical.HasValue)
			{
				sql += @" AND PIC.ID_CANONICAL = :IdCanonical ";
			}

			if (!string.IsNullOrEmpty(filtro.DadosAdicionais.IdEntidade))
			{
				// LIKE relies on the wildcards added in MontaSQLFiltro; for example, "123" is
				// bound as "%123%" and matches any entity id containing 123.
				sql += @" AND PIC.ID_ENTIDADE like :IdEntidade ";
			}

			if (filtro.DadosAdicionais.IdIntegracao.HasValue)
			{
				sql += @" AND PIC.ID_INTEGRACAO = :IdIntegracao ";
			}

			if (!string.IsNullOrEmpty(filtro.DadosAdicionais.AckEnviado))
			{
				sql += @" AND PIC.ACK_ENVIADO = :AckEnviado ";
			}

			if(!string.IsNullOrEmpty(filtro.DadosAdicionais.MessageId))
			{
				sql += @" AND PIC.MESSAGE_ID = :MessageId ";
			}

			if (!string.IsNullOrEmpty(filtro.DadosAdicionais.Direcao))
			{
				sql += @" AND PIC.DIRECAO = :Direcao ";
			}

			// Filtro stays null on the ConsultaControle path, because no empresa is passed there,
			// so company and reseller conditions are never added for it.
			if (filtro.Filtro != null)
			{
				if (filtro.Filtro.Empresa.HasValue)
					sql += @" AND PI.EMPRESA = :Empresa ";
			}

			if (filtro.Filtro != null)
			{
				if (filtro.Filtro.Revenda.HasValue)
					sql += @" AND PI.REVENDA = :Revenda ";
			}

			return sql;
		}

		private static string MontaSQLPaginado(Model.SQLPaginacaoRequest<DTORequests.Ecommerce.FiltroIntegracao, DTORequests.Ecommerce.ControleConsultaRequest> filtro)
		{
			// WHERE 1 = 1 lets every optional condition start with AND. DescStatus turns codes 0–5
			// into labels, and any other value reads 'Sem Status'.
			string sql = $@"SELECT 
							PIC.ID_INTCONTROLE AS IdIntcontrole, 
							PIC.ID_INTEGRACAO AS IdIntegracao, 
							PIC.ID_ENTIDADE AS IdEntidade, 
							PIC.MESSAGE_ID AS MessageId, 
							PIC.JSON_ENTIDADE AS JsonEntidade, 
							PIC.STATUS AS Status, 
							PIC.DIRECAO AS Direcao, 
							PIC.ID_CANONICAL AS IdCanonical, 
							PIC.DTA_REGISTRO AS DtaRegistro, 
							PIC.NRO_TENTATIVAS AS NroTentativas, 
							PIC.DTA_ULTIMO_PROCESSAMENTO AS DtaUltimoProcessamento,
							PIC.ACK_ENVIADO AS AckEnviado,
							PI.INTEGRACAO AS Integracao,
							PI.EMPRESA AS Empresa,
							PI.REVENDA AS Revenda,
							PCN.CANONICAL_MODEL AS Fila,   
							CASE
								WHEN PIC.STATUS = 0 THEN '0 - Gravado Na Fila' 
								WHEN PIC.STATUS = 1 THEN '1 - Iniciado'
								WHEN PIC.STATUS = 2 THEN '2 - Sucesso'		
								WHEN PIC.STATUS = 3 THEN '3 - Erro de Enviado'
								WHEN PIC.STATUS = 4 THEN '4 - Finalizado com Erro'
								WHEN PIC.STATUS = 5 THEN '5 - Abandonado'	
								else 'Sem Status'
							END DescStatus 
						FROM PEC_INTEGRACOES_CONTROLE PIC
							JOIN PEC_INTEGRACOES PI ON(PI.ID_INTEGRACAO = PIC.ID_INTEGRACAO)
							JOIN PEC_INTEGRACOES_CANONICAL PCN ON(PCN.ID_CANONICAL = PIC.ID_CANONICAL) 
						WHERE 1 = 1 ";

			sql = SqlWhere1(filtro, sql);

			sql = SqlWhere2(filtro, sql);

			return sql;
		}

		/// <summary>
		/// Builds a new paginated request holding a copy of the filter fields, then generates
		/// matching SQL from it. The returned pair keeps the SQL text and its parameter object
		/// together.
		/// </summary>
		private FiltroControleConsulta MontaSQLFiltro(DTORequests.Ecommerce.ControleConsultaRequest filtro, int? empresa = null, int? revenda = null)
		{
			Model.SQLPaginacaoRequest<DTORequests.Ecommerce.FiltroIntegracao, DTORequests.Ecommerce.ControleConsultaRequest> filtroPaginado = new Model.SQLPaginacaoRequest<DTORequests.Ecommerce.FiltroIntegracao, DTORequests.Ecommerce.ControleConsultaRequest>();

			filtroPaginado.DadosAdicionais = new DTORequests.Ecommerce.ControleConsultaRequest()
			{
				IdIntcontrole = filtro.IdIntcontrole,
				DataInicial = filtro.DataInicial,
				DataFinal = filtro.DataFinal,
				DataProcInicial = filtro.DataProcInicial,
				DataProcFinal = filtro.DataProcFinal,
				Status = filtro.Status,
				IdCanonical = filtro.IdCanonical,
				IdEntidade = string.IsNullOrEmpty(filtro.IdEntidade) ? filtro.IdEntidade : "%" + filtro.IdEntidade + "%",
				IdIntegracao = filtro.IdIntegracao,
				AckEnviado = filtro.AckEnviado,
				MessageId = filtro.MessageId,
				Direcao = filtro.Direcao
			};

			// Revenda is only attached when empresa is given; a revenda without an empresa is
			// dropped and does not filter.
			if (empresa.HasValue)
			{
				filtroPaginado.Filtro = new DTORequests.Ecommerce.FiltroIntegracao()
				{
					Empresa = empresa.Value
				};

				if (revenda.HasValue)
				{
					filtroPaginado.Filtro.Revenda = revenda;
				}
			}

			// The SQL must be built from filtroPaginado, not the caller's object, because it
			// carries the wildcard IdEntidade and any date adjusted by SqlWhere1.
			return new FiltroControleConsulta
			{
				FiltroPaginado = filtroPaginado,
				Sql = MontaSQLPaginado(filtroPaginado)
			};
		}
		#endregion

		#endregion

		#region [ Métodos - POST ]
		/// <summary>
		/// Runs the paginated query, then re-serializes each non-empty JsonEntidade with
		/// indentation for display. Null or empty values are left unchanged. JsonDocument.Parse
		/// throws on text that is not valid JSON, which aborts the whole call.
		/// </summary>
		public Model.SQLPaginacaoResultado<DTOResponses.Ecommerce.ControleConsultaResponse> ConsultaControlePaginadoFormatado(Model.SQLPaginacaoRequest<DTORequests.Ecommerce.FiltroIntegracao, DTORequests.Ecommerce.ControleConsultaRequest> filtro)
		{
			var resultado = ConsultaControlePaginado(filtro);

			foreach (DTOResponses.Ecommerce.ControleConsultaResponse controleConsulta in resultado.Registros)
			{
				if (!string.IsNullOrEmpty(controleConsulta.JsonEntidade))
				{
					using JsonDocument JsonFormatado = JsonDocument.Parse(controleConsulta.JsonEntidade);

					controleConsulta.JsonEntidade = JsonSerializer.Serialize(JsonFormatado.RootElement, new JsonSerializerOptions()
					{
						WriteIndented = true
					});
				}
			}

			return resultado;
		}

		/// <summary>
		/// The request from MontaSQLFiltro is new, so page size, page number and ordering are
		/// copied onto it before execution.
		/// </summary>
		public Model.SQLPaginacaoResultado<DTOResponses.Ecommerce.ControleConsultaResponse> ConsultaControlePaginado(Model.SQLPaginacaoRequest<DTORequests.Ecommerce.FiltroIntegracao, DTORequests.Ecommerce.ControleConsultaRequest> filtro, IDbTransaction transaction = null)
		{
			var filtroControleConsulta = MontaSQLFiltro(filtro.DadosAdicionais, filtro.Filtro?.Empresa, filtro.Filtro?.Revenda);

			filtroControleConsulta.FiltroPaginado.ItensPorPagina = filtro.ItensPorPagina;
			filtroControleConsulta.FiltroPaginado.Pagina = filtro.Pagina;
			filtroControleConsulta.FiltroPaginado.Ordenar = filtro.Ordenar;

			// The query is wrapped as derived table A, so its aliased columns, such as
			// IdIntcontrole (the name passed last), become plain column names of the outer query.
			return new DalroZo.SQLPaginacao().SQLPaginationExecute<DTORequests.Ecommerce.FiltroIntegracao, DTORequests.Ecommerce.ControleConsultaRequest, DTOResponses.Ecommerce.ControleConsultaResponse>(
				filtroControleConsulta.FiltroPaginado,
				($@"select * from ( " + filtroControleConsulta.Sql + " ) A"), false, "IdIntcontrole");
		}

		/// <summary>
		/// Unpaginated query with no company or reseller filter. The copied filter is bound
		/// directly as the parameters, inside the caller's transaction if one is given.
		/// </summary>
		public List<DTOResponses.Ecommerce.ControleConsultaResponse> ConsultaControle(DTORequests.Ecommerce.ControleConsultaRequest filtro, IDbTransaction transaction = null)
		{
			var filtroControleConsulta = MontaSQLFiltro(filtro);

			return DbContext.ObterLista<DTOResponses.Ecommerce.ControleConsultaResponse>(
				filtroControleConsulta.Sql, 
				filtroControleConsulta.FiltroPaginado.DadosAdicionais, 
				transaction);
		}
		#endregion

		#region [ Métodos - PUT ]

		/// <summary>
		/// Returns true only when the entity has at least one control row and none with an id
		/// greater than idIntControle. For example, with rows 10 and 15, passing 10 gives false and
		/// passing 15 gives true. The given id is not itself required to be in the list, so passing
		/// 20 also gives true.
		/// </summary>
		public bool ControlePodeReenviar(long idIntControle, string idEntidade, IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						ID_INTCONTROLE AS IdIntControle,
						ID_ENTIDADE AS IdEntidade
					FROM PEC_INTEGRACOES_CONTROLE
					WHERE ID_ENTIDADE = :idEntidade 
					ORDER BY ID_INTCONTROLE";

			// The anonymous object's property name supplies the :idEntidade bind parameter.
			List<DTOResults.Ecommerce.ControleReenvioResult> lista = DbContext.ObterLista<DTOResults.Ecommerce.ControleReenvioResult>(sql, new { idEntidade }, transaction);

			if (lista.Count == 0)
			{
				return false;
			}

			// Any row with a larger id means a later record exists for the same entity.
			var registroPosterior = lista.Find(x => x.IdIntControle > idIntControle);
			if (registroPosterior != null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Puts the row back to status 0 with zero attempts, but only when its status is 4 or 5.
		/// For any other status no row is updated, and the affected-row count is discarded, so
		/// nothing signals it.
		/// </summary>
		public void ControleReenviar(long idIntControle, IDbTransaction transaction = null)
		{
			var sql = @"UPDATE PEC_INTEGRACOES_CONTROLE SET 
							STATUS = 0,
							NRO_TENTATIVAS = 0
						WHERE ID_INTCONTROLE = :idIntControle
						  and (Status = 4 or Status = 5)";

			DbContext.Execute(sql, new { idIntControle }, transaction);
		}
		#endregion

		#region [ PecIntegracoesControle CRUD Methods ]
		#region [ POST ]
		/// <summary>
		/// Resolves the integration's company and reseller, which throws if the integration is
		/// missing. It then overwrites registro.IdIntcontrole with the next number and inserts
		/// using registro's properties as parameters. The outcome is reported as a message string,
		/// not a count.
		/// </summary>
		public string CriaRegistroPecIntegracoesControle(DTO.Models.Ecommerce.PecIntegracoesControleModel registro, IDbTransaction transaction = null)
		{
			DTO.Models.Ecommerce.EmpresaRevenda empresaRevenda = BuscaEmpresaRevenda(registro.IdIntegracao, transaction);

			var sql = @"INSERT INTO PEC_INTEGRACOES_CONTROLE (
										ID_INTCONTROLE,
										ID_INTEGRACAO,
										ID_ENTIDADE,
										MESSAGE_ID,
										JSON_ENTIDADE,
										STATUS,
										DIRECAO,
										ID_CANONICAL,
										DTA_REGISTRO,
										NRO_TENTATIVAS,
										DTA_ULTIMO_PROCESSAMENTO)
						VALUES (
										:IdIntcontrole,
										:IdIntegracao,
										:IdEntidade,
										:MessageId,
										:JsonEntidade,
										:Status,
										:Direcao,
										:IdCanonical,
										:DtaRegistro,
										:NroTentativas,
										:DtaUltimoProcessamento)";

			// The number is drawn for the integration's Empresa/Revenda pair and cast to long to
			// fit the model's id type.
			registro.IdIntcontrole = (long)new Geral.FuncoesGerais(DbContext).BuscaProximoNumero(empresaRevenda.Empresa, empresaRevenda.Revenda, "PEC_INTEGRACOES_CONTROLE", "ID_INTCONTROLE");

			if (DbContext.Execute(sql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			else
			{
				return "Nenhum registro foi gravado";
			}
		}	
		#endregion

		#region [ PUT ]
		/// <summary>
		/// Overwrites every column, including ID_INTCONTROLE itself. The row is located by
		/// :OriginalIdIntcontrole, which the update model takes from identificadorRegistro, so the
		/// key can change. Any failure is rethrown as a BeltaroException with code 412, carrying
		/// the full inner exception text.
		/// </summary>
		public string AlteraRegistroPecIntegracoesControle(DTO.Models.Ecommerce.PecIntegracoesControleModel registro, DTO.Models.Ecommerce.PecIntegracoesControleBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"UPDATE PEC_INTEGRACOES_CONTROLE 
						SET 
							ID_INTCONTROLE = :IdIntcontrole,
							ID_INTEGRACAO = :IdIntegracao,
							ID_ENTIDADE = :IdEntidade,
							MESSAGE_ID = :MessageId,
							JSON_ENTIDADE = :JsonEntidade,
							STATUS = :Status,
							DIRECAO = :Direcao,
							ID_CANONICAL = :IdCanonical,
							DTA_REGISTRO = :DtaRegistro,
							NRO_TENTATIVAS = :NroTentativas,
							DTA_ULTIMO_PROCESSAMENTO = :DtaUltimoProcessamento
						WHERE
							ID_INTCONTROLE = :OriginalIdIntcontrole";

			try
			{
				if (DbContext.Execute(sql, new DTO.Models.Ecommerce.PecIntegracoesControleUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				else
				{
					return "Nenhum registro foi atualizado";
				}
			}
			catch (Exception e)
			{
				throw new ExceptionManager.BeltaroException("Erro ao atualizar registro na tabela 'PEC_INTEGRACOES_CONTROLE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
			}
		}		
		#endregion

		#region [ DELETE ]
		/// <summary>
		/// Deletes by key, using a model with only IdIntcontrole set as the parameter source. The
		/// message reports how many rows were removed.
		/// </summary>
		public string ExcluiRegistroPecIntegracoesControle(long IdIntcontrole, IDbTransaction transaction = null)
		{
			var sql = @"DELETE FROM PEC_INTEGRACOES_CONTROLE WHERE ID_INTCONTROLE = :IdIntcontrole";

			try
			{
				int retornoPrimario = DbContext.Execute(sql, new DTO.Models.Ecommerce.PecIntegracoesControleModel() { IdIntcontrole = IdIntcontrole }, transaction);
				if (retornoPrimario > 0)
				{
					return $"{retornoPrimario} registro(s) excluído(s) com sucesso";
				}
				else
				{
					return "Nenhum registro foi excluído.";
				}
			}
			catch (Exception e)
			{
				throw new ExceptionManager.BeltaroException("Erro ao excluir registro na tabela 'PEC_INTEGRACOES_CONTROLE'." + e.ToString(), null, 412);
			}
		}

		/// <summary>
		/// Deletes rows registered before dataLimite, apart from those excluded by
		/// FulFillmentInPendentes. It returns the affected count and runs outside any caller
		/// transaction. On failure, only the inner exception's Message is kept.
		/// </summary>
		public async Task<int> ExcluiRegistrosPorDataPecIntegracoesControle(DateTime dataLimite, DateTime excecaoFulfillmentInbound)
		{
			try
			{
				var sql = $@"DELETE
							FROM
								PEC_INTEGRACOES_CONTROLE
							WHERE
								DTA_REGISTRO < :dataLimite {FulFillmentInPendentes}";

				return await DbContext.ExecuteCommandAsync(sql, new { dataLimite, excecaoFulfillmentInbound });
			}
			catch (Exception e)
			{
				throw new ExceptionManager.BeltaroException("Erro ao executar limpeza da tabela PEC_INTEGRACOES_CONTROLE: " + e.Message);
			}
		}
		#endregion
		#endregion

		#region CLASSES PRIVADAS

		/// <summary>
		/// Pairs the paginated request with the SQL generated from it, so the text and its bound
		/// values come from the same object.
		/// </summary>
		private class FiltroControleConsulta
		{
			public Model.SQLPaginacaoRequest<DTORequests.Ecommerce.FiltroIntegracao, DTORequests.Ecommerce.ControleConsultaRequest> FiltroPaginado { get; set; }
			public string Sql { get; set; }
		}

		#endregion


		/// <summary>
		/// Returns the EMPRESA/REVENDA pair for an integration id. The not-found exception is
		/// raised inside the try, so the catch re-wraps it. Callers therefore see the 'Erro ao
		/// consultar' message, with the not-found text inside it.
		/// </summary>
		private DTO.Models.Ecommerce.EmpresaRevenda BuscaEmpresaRevenda(int IdIntegracao, IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
							EMPRESA as Empresa,
							REVENDA as Revenda
						FROM 
							PEC_INTEGRACOES
						WHERE 
							ID_INTEGRACAO = :IdIntegracao";

			try
			{
				var er = DbContext.Obter<DTO.Models.Ecommerce.EmpresaRevenda>(sql, new { IdIntegracao }, transaction);

				if (er != null)
				{
					return er;
				}
				else
				{
					throw new ExceptionManager.BeltaroException("Não foi encontrada a integração solicitada em 'PEC_INTEGRACOES'.", null, 412);
				}
			}
			catch (Exception e)
			{
				throw new ExceptionManager.BeltaroException("Erro ao consultar tabela 'PEC_INTEGRACOES'." + e.ToString(), null, 412);
			}
		}
	}
}
