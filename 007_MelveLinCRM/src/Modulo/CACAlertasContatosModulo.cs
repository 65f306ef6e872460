/*
 * Reads and writes rows of the CAC_ALERTAS_CONTATOS table through the inherited DbContext. It can
 * list all rows, list rows for one empresa and revenda pair, fetch one row by SEQUENCIA_ALERTA,
 * insert, update and delete. The SQL uses named placeholders, which are filled from the properties
 * of the object passed with the statement. Each method takes an optional transaction and hands it
 * on to DbContext. Inserts and successful updates and deletes return a Portuguese status message,
 * and update and delete failures are rethrown as BeltaroException with status 412.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.CRM.Modulo
{
	public class CacAlertasContatosModulo : BaseModulo
	{

		/// <summary>
		/// Chains to the other constructor, passing null as the context.
		/// </summary>
		public CacAlertasContatosModulo() : this(null) { }

		public CacAlertasContatosModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		public List<CacAlertasContatosModel> ObterListaCacAlertasContatos(IDbTransaction transaction = null)
		{
			// Each column is aliased to a model property name so DbContext can fill
			// CacAlertasContatosModel; the three SELECTs repeat this column list, so a new column
			// must be added to all of them and to the INSERT and UPDATE.
			string sqlCommand = @"SELECT 
						SEQUENCIA_ALERTA SequenciaAlerta,
						EMPRESA Empresa,
						REVENDA Revenda,
						DEPARTAMENTO Departamento,
						VENDEDOR Vendedor,
						ENVIAR_EMAIL_VENDEDOR EnviarEmailVendedor,
						NOTIFICAR_GERENTE NotificarGerente,
						ENVIAR_EMAIL_GERENTE EnviarEmailGerente,
						STATUS_ATENDIMENTO StatusAtendimento,
						TEMPO_ATRASO TempoAtraso,
						INTERVALO_EXIBICAO IntervaloExibicao,
						TIPO_ALERTA TipoAlerta,
						DES_TEXTO_ALERTA DesTextoAlerta
					FROM CAC_ALERTAS_CONTATOS";
			// The query has no placeholders, so an empty parameter object is passed and every row
			// in the table is returned.
			return DbContext.ObterLista<CacAlertasContatosModel>(sqlCommand, parameters: new { }, transaction: transaction);
		}

		public List<CacAlertasContatosModel> ObterListaCacAlertasContatos(int empresa, int revenda, IDbTransaction transaction = null)
		{
			string sqlCommand = @"SELECT 
						SEQUENCIA_ALERTA SequenciaAlerta,
						EMPRESA Empresa,
						REVENDA Revenda,
						DEPARTAMENTO Departamento,
						VENDEDOR Vendedor,
						ENVIAR_EMAIL_VENDEDOR EnviarEmailVendedor,
						NOTIFICAR_GERENTE NotificarGerente,
						ENVIAR_EMAIL_GERENTE EnviarEmailGerente,
						STATUS_ATENDIMENTO StatusAtendimento,
						TEMPO_ATRASO TempoAtraso,
						INTERVALO_EXIBICAO IntervaloExibicao,
						TIPO_ALERTA TipoAlerta,
						DES_TEXTO_ALERTA DesTextoAlerta
					FROM CAC_ALERTAS_CONTATOS
						WHERE EMPRESA = :empresa
						AND   REVENDA = :revenda";
			// The anonymous property names empresa and revenda must match the :empresa and
			// :revenda placeholders.
			return DbContext.ObterLista<CacAlertasContatosModel>(sqlCommand, parameters: new {  empresa = empresa, revenda = revenda }, transaction: transaction);
		}

		public CacAlertasContatosModel ObterRegistroCacAlertasContatos(CacAlertasContatosBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sqlCommand = @"SELECT 
						SEQUENCIA_ALERTA SequenciaAlerta,
						EMPRESA Empresa,
						REVENDA Revenda,
						DEPARTAMENTO Departamento,
						VENDEDOR Vendedor,
						ENVIAR_EMAIL_VENDEDOR EnviarEmailVendedor,
						NOTIFICAR_GERENTE NotificarGerente,
						ENVIAR_EMAIL_GERENTE EnviarEmailGerente,
						STATUS_ATENDIMENTO StatusAtendimento,
						TEMPO_ATRASO TempoAtraso,
						INTERVALO_EXIBICAO IntervaloExibicao,
						TIPO_ALERTA TipoAlerta,
						DES_TEXTO_ALERTA DesTextoAlerta
					FROM CAC_ALERTAS_CONTATOS 
					WHERE 
						SEQUENCIA_ALERTA = :SequenciaAlerta";
			// Only SequenciaAlerta is read from identificadorRegistro, to fill the single
			// :SequenciaAlerta placeholder.
			return DbContext.Obter<CacAlertasContatosModel>(sqlCommand, parameters: identificadorRegistro, transaction: transaction);
		}

		public string CriaRegistroCacAlertasContatos(CacAlertasContatosModel registro, IDbTransaction transaction = null)
		{
			FuncoesGerais funcoesGerais = new FuncoesGerais(DbContext);
			// The key is fetched before the INSERT and overwrites whatever the caller put in
			// registro.SequenciaAlerta, so after the call the caller's object holds the new key;
			// the same transaction is passed so numbering and insert share one unit of work.
			registro.SequenciaAlerta = funcoesGerais.BuscaProximoNumeroTran(registro.Empresa, registro.Revenda, "CAC_ALERTAS_CONTATOS", "SEQUENCIA_ALERTA", 1, "", 0, transaction);

			string sqlCommand = @"INSERT INTO CAC_ALERTAS_CONTATOS (
					SEQUENCIA_ALERTA,
					EMPRESA,
					REVENDA,
					DEPARTAMENTO,
					VENDEDOR,
					ENVIAR_EMAIL_VENDEDOR,
					NOTIFICAR_GERENTE,
					ENVIAR_EMAIL_GERENTE,
					STATUS_ATENDIMENTO,
					TEMPO_ATRASO,
					INTERVALO_EXIBICAO,
					TIPO_ALERTA,
					DES_TEXTO_ALERTA)
					VALUES (
					:SequenciaAlerta,
					:Empresa,
					:Revenda,
					:Departamento,
					:Vendedor,
					:EnviarEmailVendedor,
					:NotificarGerente,
					:EnviarEmailGerente,
					:StatusAtendimento,
					:TempoAtraso,
					:IntervaloExibicao,
					:TipoAlerta,
					:DesTextoAlerta)";
			// There is no try here, so a database error from the INSERT reaches the caller
			// unwrapped, unlike in update and delete; zero affected rows gives a message instead
			// of an exception.
			if (DbContext.Execute(sqlCommand, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			return "Nenhum registro foi gravado";
		}

		public string AlteraRegistroCacAlertasContatos(CacAlertasContatosModel registro, CacAlertasContatosBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// SEQUENCIA_ALERTA is in the SET list, so the key itself can change: the row is found
			// by :OriginalSequenciaAlerta and then given registro's SequenciaAlerta.
			string sqlCommand = @"UPDATE CAC_ALERTAS_CONTATOS SET 
						SEQUENCIA_ALERTA = :SequenciaAlerta,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						DEPARTAMENTO = :Departamento,
						VENDEDOR = :Vendedor,
						ENVIAR_EMAIL_VENDEDOR = :EnviarEmailVendedor,
						NOTIFICAR_GERENTE = :NotificarGerente,
						ENVIAR_EMAIL_GERENTE = :EnviarEmailGerente,
						STATUS_ATENDIMENTO = :StatusAtendimento,
						TEMPO_ATRASO = :TempoAtraso,
						INTERVALO_EXIBICAO = :IntervaloExibicao,
						TIPO_ALERTA = :TipoAlerta,
						DES_TEXTO_ALERTA = :DesTextoAlerta
					WHERE
						SEQUENCIA_ALERTA = :OriginalSequenciaAlerta";

			try
			{
				// Merges the new values and the identifier into one parameter object, because the
				// statement needs registro's properties and :OriginalSequenciaAlerta together.
				var updateModel = new CacAlertasContatosUpdateModel(registro, identificadorRegistro);
				if (DbContext.Execute(sqlCommand, updateModel, transaction) > 0)
					return "Registro atualizado com sucesso";
				else
					return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				// Any failure, including a foreign key conflict, is rethrown as BeltaroException
				// with status 412, and the text of the original exception is appended to the
				// message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'CAC_ALERTAS_CONTATOS'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", httpCode: 412);
			}
		}

		public string ExcluiRegistroCacAlertasContatos(long SequenciaAlerta, IDbTransaction transaction = null)
		{
			string sqlCommand = @"DELETE FROM CAC_ALERTAS_CONTATOS WHERE SEQUENCIA_ALERTA = :SequenciaAlerta";

			try
			{
				// A model with only SequenciaAlerta set serves as the parameter object, since the
				// DELETE has no other placeholder.
				int rowsAffected = DbContext.Execute(sqlCommand, new CacAlertasContatosModel() { SequenciaAlerta = SequenciaAlerta }, transaction);

				// The count goes into the message; deleting one row gives "1 registro(s)
				// excluído(s) com sucesso".
				if (rowsAffected > 0)
					return rowsAffected.ToString() + " registro(s) excluído(s) com sucesso";
				else
					return "Nenhum registro foi excluído.";

			}
			catch (Exception ex)
			{
				// Works like the update handler: the original exception text is appended and
				// status 412 is used, but the second message argument is not passed.
				throw new BeltaroException("Erro ao excluir registro na tabela 'CAC_ALERTAS_CONTATOS'." + ex.ToString(), httpCode: 412);
			}
		}
 
	}
}
