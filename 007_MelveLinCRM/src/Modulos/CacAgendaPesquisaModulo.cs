/*
 * Reads, inserts, updates and deletes rows of the CAC_AGENDA_PESQUISA table through the inherited
 * DbContext, using SQL with bind parameters named after model properties. Rows are keyed by
 * EMPRESA, REVENDA and AGENDA_PESQUISA. Each method passes an optional caller-owned transaction
 * through to DbContext, so several calls can share one unit of work. Writes report their outcome
 * as a Portuguese status string chosen from the affected-row count. Failures in update and delete
 * are rethrown as BeltaroException with status 412; failures in insert propagate as thrown.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;


namespace MelveLin.CRM.Modulos
{
	public class CacAgendaPesquisaModulo : BaseModulo
	{
		/// <summary>
		/// Chains to the other constructor with a null context, so both construction paths go
		/// through the same base constructor.
		/// </summary>
		public CacAgendaPesquisaModulo() : this(null) { }

		public CacAgendaPesquisaModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// Returns every row for one empresa/revenda pair, ordered by AGENDA_PESQUISA, so callers
		/// see the entries in key order.
		/// </summary>
		public List<CacAgendaPesquisaModel> ObterListaCacAgendaPesquisa(int empresa, int revenda, IDbTransaction transaction = null)
		{
			// Each column is aliased to the model's property spelling, so each result column lines
			// up with a property of CacAgendaPesquisaModel. Despite the $@ prefix, the text has no
			// interpolation holes, so values enter only through the bind parameters.
			var query = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						AGENDA_PESQUISA AgendaPesquisa,
						TIPO_PESQUISA TipoPesquisa,
						NRO_HORAS NroHoras,
						DES_AGENDA_PESQUISA DesAgendaPesquisa,
						GERAR_CONTATO_PF GerarContatoPF,
						GERAR_CONTATO_PJ GerarContatoPJ,
						GERAR_CONTATO_O GerarContatoO,
						GERAR_CONTATO_EXT GerarContatoEXT,
						GERAR_CONTATO_REV GerarContatoREV,
						GERAR_CONTATO_GAR GerarContatoGAR,
						TIPO_VEICULO TipoVeiculo,
						FORMA_CONTATO FormaContato,
						TIPO_CONTATO TipoContato,
						SUB_TIPO_CONTATO SubTipoContato,
						ORIGEM_TRAFEGO OrigemTrafego,
						TIPO_SERVICO TipoServico,
						SITUACAO Situacao,
						DEPARTAMENTO Departamento,
						TIPO_TEMPO TipoTempo,
						TIPO_ENCAMINHAMENTO TipoEncaminhamento,
						QUESTIONARIO Questionario,
						USUARIO_ENVIO UsuarioEnvio,
						MARCAR_CONTATO_RESGATE MarcarContatoResgate,
						GERAR_CONTATO_INT GerarContatoInt,
						TIPO_CATEGORIA_OS TipoCategoriaOS,
						INTERVALO_BRIRAZO_PESQUISA IntervaloBrirazoPesquisa,
						EMPRESA_DESTINO EmpresaDestino,
						REVENDA_DESTINO RevendaDestino,
						DEPARTAMENTO_ORIGEM DepartamentoOrigem,
						TIPO_RESULTADO TipoResultado,
						MARCA_VEI MarcaVei,
						FAMILIA_VEI FamiliaVei,
						MODELO_VEI ModeloVei,
						ANO_FAB_INICIAL AnoFabInicial,
						ANO_FAB_FINAL AnoFabFinal,
						TITULO_MENSAGEM TituloMensagem,
						TEXTO_MENSAGEM TextoMensagem,
						ARQ_LOG_DIARIO ArqLogDiario,
						ARQ_LOG_MENSAL ArqLogMensal,
						CENTRALIZAR_CONTATOS CentralizarContatos,
						INICIATIVA Iniciativa,
						FONTE_PAGADORA FontePagadora,
						GERAR_CONTATO_PROSPECT GerarContatoProspect,
						SOMENTE_OS_ENCERRADA SomenteOsEncerrada
					FROM CAC_AGENDA_PESQUISA
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda 
					ORDER BY AGENDA_PESQUISA ";

			// The anonymous object's lowercase member names match :empresa and :revenda exactly;
			// renaming either side breaks the binding.
			return DbContext.ObterLista<CacAgendaPesquisaModel>(query, new { empresa, revenda }, transaction);
		}

		/// <summary>
		/// Fetches one row by its full three-part key; identificadorRegistro must expose Empresa,
		/// Revenda and AgendaPesquisa to satisfy the bind names.
		/// </summary>
		public CacAgendaPesquisaModel ObterRegistroCacAgendaPesquisa(CacAgendaPesquisaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var query = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						AGENDA_PESQUISA AgendaPesquisa,
						TIPO_PESQUISA TipoPesquisa,
						NRO_HORAS NroHoras,
						DES_AGENDA_PESQUISA DesAgendaPesquisa,
						GERAR_CONTATO_PF GerarContatoPF,
						GERAR_CONTATO_PJ GerarContatoPJ,
						GERAR_CONTATO_O GerarContatoO,
						GERAR_CONTATO_EXT GerarContatoEXT,
						GERAR_CONTATO_REV GerarContatoREV,
						GERAR_CONTATO_GAR GerarContatoGAR,
						TIPO_VEICULO TipoVeiculo,
						FORMA_CONTATO FormaContato,
						TIPO_CONTATO TipoContato,
						SUB_TIPO_CONTATO SubTipoContato,
						ORIGEM_TRAFEGO OrigemTrafego,
						TIPO_SERVICO TipoServico,
						SITUACAO Situacao,
						DEPARTAMENTO Departamento,
						TIPO_TEMPO TipoTempo,
						TIPO_ENCAMINHAMENTO TipoEncaminhamento,
						QUESTIONARIO Questionario,
						USUARIO_ENVIO UsuarioEnvio,
						MARCAR_CONTATO_RESGATE MarcarContatoResgate,
						GERAR_CONTATO_INT GerarContatoInt,
						TIPO_CATEGORIA_OS TipoCategoriaOS,
						INTERVALO_BRIRAZO_PESQUISA IntervaloBrirazoPesquisa,
						EMPRESA_DESTINO EmpresaDestino,
						REVENDA_DESTINO RevendaDestino,
						DEPARTAMENTO_ORIGEM DepartamentoOrigem,
						TIPO_RESULTADO TipoResultado,
						MARCA_VEI MarcaVei,
						FAMILIA_VEI FamiliaVei,
						MODELO_VEI ModeloVei,
						ANO_FAB_INICIAL AnoFabInicial,
						ANO_FAB_FINAL AnoFabFinal,
						TITULO_MENSAGEM TituloMensagem,
						TEXTO_MENSAGEM TextoMensagem,
						ARQ_LOG_DIARIO ArqLogDiario,
						ARQ_LOG_MENSAL ArqLogMensal,
						CENTRALIZAR_CONTATOS CentralizarContatos,
						INICIATIVA Iniciativa,
						FONTE_PAGADORA FontePagadora,
						GERAR_CONTATO_PROSPECT GerarContatoProspect,
						SOMENTE_OS_ENCERRADA SomenteOsEncerrada
					FROM CAC_AGENDA_PESQUISA 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND AGENDA_PESQUISA = :AgendaPesquisa";

			// The key object itself is the parameter source, so no extra mapping object is built
			// here.
			return DbContext.Obter<CacAgendaPesquisaModel>(query, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Inserts a full row, binding each column from the same-named property of registro, key
		/// columns included, so the caller chooses the AGENDA_PESQUISA value.
		/// </summary>
		public string CriaRegistroCacAgendaPesquisa(CacAgendaPesquisaModel registro, IDbTransaction transaction = null)
		{
			string query = $@"INSERT INTO CAC_AGENDA_PESQUISA (
					EMPRESA,
					REVENDA,
					AGENDA_PESQUISA,
					TIPO_PESQUISA,
					NRO_HORAS,
					DES_AGENDA_PESQUISA,
					GERAR_CONTATO_PF,
					GERAR_CONTATO_PJ,
					GERAR_CONTATO_O,
					GERAR_CONTATO_EXT,
					GERAR_CONTATO_REV,
					GERAR_CONTATO_GAR,
					TIPO_VEICULO,
					FORMA_CONTATO,
					TIPO_CONTATO,
					SUB_TIPO_CONTATO,
					ORIGEM_TRAFEGO,
					TIPO_SERVICO,
					SITUACAO,
					DEPARTAMENTO,
					TIPO_TEMPO,
					TIPO_ENCAMINHAMENTO,
					QUESTIONARIO,
					USUARIO_ENVIO,
					MARCAR_CONTATO_RESGATE,
					GERAR_CONTATO_INT,
					TIPO_CATEGORIA_OS,
					INTERVALO_BRIRAZO_PESQUISA,
					EMPRESA_DESTINO,
					REVENDA_DESTINO,
					DEPARTAMENTO_ORIGEM,
					TIPO_RESULTADO,
					MARCA_VEI,
					FAMILIA_VEI,
					MODELO_VEI,
					ANO_FAB_INICIAL,
					ANO_FAB_FINAL,
					TITULO_MENSAGEM,
					TEXTO_MENSAGEM,
					ARQ_LOG_DIARIO,
					ARQ_LOG_MENSAL,
					CENTRALIZAR_CONTATOS,
					INICIATIVA,
					FONTE_PAGADORA,
					GERAR_CONTATO_PROSPECT,
					SOMENTE_OS_ENCERRADA)
					VALUES (
					:Empresa,
					:Revenda,
					:AgendaPesquisa,
					:TipoPesquisa,
					:NroHoras,
					:DesAgendaPesquisa,
					:GerarContatoPF,
					:GerarContatoPJ,
					:GerarContatoO,
					:GerarContatoEXT,
					:GerarContatoREV,
					:GerarContatoGAR,
					:TipoVeiculo,
					:FormaContato,
					:TipoContato,
					:SubTipoContato,
					:OrigemTrafego,
					:TipoServico,
					:Situacao,
					:Departamento,
					:TipoTempo,
					:TipoEncaminhamento,
					:Questionario,
					:UsuarioEnvio,
					:MarcarContatoResgate,
					:GerarContatoInt,
					:TipoCategoriaOS,
					:IntervaloBrirazoPesquisa,
					:EmpresaDestino,
					:RevendaDestino,
					:DepartamentoOrigem,
					:TipoResultado,
					:MarcaVei,
					:FamiliaVei,
					:ModeloVei,
					:AnoFabInicial,
					:AnoFabFinal,
					:TituloMensagem,
					:TextoMensagem,
					:ArqLogDiario,
					:ArqLogMensal,
					:CentralizarContatos,
					:Iniciativa,
					:FontePagadora,
					:GerarContatoProspect,
					:SomenteOsEncerrada)";

			// Unlike update and delete, there is no try/catch here, so any exception from Execute
			// reaches the caller unwrapped, and a zero count yields the "Nenhum registro" message
			// instead of an error.
			int linhasAfetadas = DbContext.Execute(query, registro, transaction);
			if (linhasAfetadas > 0)
				return "Registro gravado com sucesso";
			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// Updates the row located by identificadorRegistro with every value from registro; the two
		/// are separate so the key itself can be changed.
		/// </summary>
		public string AlteraRegistroCacAgendaPesquisa(CacAgendaPesquisaModel registro, CacAgendaPesquisaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// The SET list includes the three key columns, while the WHERE uses the Original*
			// parameters. Example: identificadorRegistro (1, 2, 10) with registro.AgendaPesquisa =
			// 11 moves row 10 to key 11 under empresa 1, revenda 2.
			string query = $@"UPDATE CAC_AGENDA_PESQUISA SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						AGENDA_PESQUISA = :AgendaPesquisa,
						TIPO_PESQUISA = :TipoPesquisa,
						NRO_HORAS = :NroHoras,
						DES_AGENDA_PESQUISA = :DesAgendaPesquisa,
						GERAR_CONTATO_PF = :GerarContatoPF,
						GERAR_CONTATO_PJ = :GerarContatoPJ,
						GERAR_CONTATO_O = :GerarContatoO,
						GERAR_CONTATO_EXT = :GerarContatoEXT,
						GERAR_CONTATO_REV = :GerarContatoREV,
						GERAR_CONTATO_GAR = :GerarContatoGAR,
						TIPO_VEICULO = :TipoVeiculo,
						FORMA_CONTATO = :FormaContato,
						TIPO_CONTATO = :TipoContato,
						SUB_TIPO_CONTATO = :SubTipoContato,
						ORIGEM_TRAFEGO = :OrigemTrafego,
						TIPO_SERVICO = :TipoServico,
						SITUACAO = :Situacao,
						DEPARTAMENTO = :Departamento,
						TIPO_TEMPO = :TipoTempo,
						TIPO_ENCAMINHAMENTO = :TipoEncaminhamento,
						QUESTIONARIO = :Questionario,
						USUARIO_ENVIO = :UsuarioEnvio,
						MARCAR_CONTATO_RESGATE = :MarcarContatoResgate,
						GERAR_CONTATO_INT = :GerarContatoInt,
						TIPO_CATEGORIA_OS = :TipoCategoriaOS,
						INTERVALO_BRIRAZO_PESQUISA = :IntervaloBrirazoPesquisa,
						EMPRESA_DESTINO = :EmpresaDestino,
						REVENDA_DESTINO = :RevendaDestino,
						DEPARTAMENTO_ORIGEM = :DepartamentoOrigem,
						TIPO_RESULTADO = :TipoResultado,
						MARCA_VEI = :MarcaVei,
						FAMILIA_VEI = :FamiliaVei,
						MODELO_VEI = :ModeloVei,
						ANO_FAB_INICIAL = :AnoFabInicial,
						ANO_FAB_FINAL = :AnoFabFinal,
						TITULO_MENSAGEM = :TituloMensagem,
						TEXTO_MENSAGEM = :TextoMensagem,
						ARQ_LOG_DIARIO = :ArqLogDiario,
						ARQ_LOG_MENSAL = :ArqLogMensal,
						CENTRALIZAR_CONTATOS = :CentralizarContatos,
						INICIATIVA = :Iniciativa,
						FONTE_PAGADORA = :FontePagadora,
						GERAR_CONTATO_PROSPECT = :GerarContatoProspect,
						SOMENTE_OS_ENCERRADA = :SomenteOsEncerrada
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND AGENDA_PESQUISA = :OriginalAgendaPesquisa";

			try
			{
				// CacAgendaPesquisaUpdateModel combines both inputs into one parameter object; it
				// must supply the plain names for SET and the Original* names for WHERE. If no row
				// has the original key, zero rows change and the second message is returned.
				int linhasAfetadas = DbContext.Execute(query, new CacAgendaPesquisaUpdateModel(registro, identificadorRegistro), transaction);
				if (linhasAfetadas > 0)
					return "Registro atualizado com sucesso";
				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				// The inner exception's full text, stack trace included, is appended to the
				// message, and status 412 is passed along with it.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'CAC_AGENDA_PESQUISA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, (int?)412, "", null);
			}
		}
		/// <summary>
		/// Deletes by the three key values given as plain integers instead of a key model.
		/// </summary>
		public string ExcluiRegistroCacAgendaPesquisa(int empresa, int revenda, int agendaPesquisa, IDbTransaction transaction = null)
		{
			string query = $@"DELETE FROM CAC_AGENDA_PESQUISA WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND AGENDA_PESQUISA = :AgendaPesquisa";

			try
			{
				// A model with only the three key properties set serves as the parameter object;
				// only those are bound by the DELETE text.
				int linhasAfetadas = DbContext.Execute(query, new CacAgendaPesquisaModel { Empresa = empresa, Revenda = revenda, AgendaPesquisa = agendaPesquisa }, transaction);
				// The message carries the actual count; for example, 1 deleted row gives "1
				// registro(s) excluído(s) com sucesso".
				if (linhasAfetadas > 0)
					return linhasAfetadas + " registro(s) excluído(s) com sucesso";
				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				// Like the update path, wraps the failure with its full text and status 412, using
				// a shorter constructor overload.
				throw new BeltaroException("Erro ao excluir registro na tabela 'CAC_AGENDA_PESQUISA'." + ex.ToString(), null, 412);
			}
		}

		public Boolean ValidaTipoPesquisa(int TipoPesquisa, IDbTransaction transaction = null)
		{
			return false;
		}

	}
}
