/*
 * Reads and writes rows of the SCA_LOCAL_OPERACAO_CWS table through the DbContext inherited from
 * BaseModulo. Each SQL text uses colon-prefixed placeholders named after the properties of the
 * object passed with it. The list read filters on EMPRESA and REVENDA. Single-row read, update and
 * delete address a row by the triple ID_LOCAL_OPERACAO, EMPRESA, REVENDA. Insert, update and
 * delete turn the affected-row count into a status string, and each method passes its optional
 * transaction straight to the DbContext call.
 */
#region using diretives
using System;
using System.Data;
using System.Collections.Generic;
using MelveLin.DTO;
using MelveLin.DTO.Models;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Fabrica;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
#endregion

namespace MelveLin.Fabrica.Modulos
{
	public class ScaLocalOperacaoCwsModulo : BaseModulo
	{
		public ScaLocalOperacaoCwsModulo() : this(null) { }

		public ScaLocalOperacaoCwsModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext) { }
			

		/// <summary>
		/// Returns every row for the given EMPRESA and REVENDA. The SQL aliases map each column
		/// onto the model property of the same name, and the anonymous object's lowercase members
		/// fill the lowercase :empresa and :revenda placeholders.
		/// </summary>
		public List<DTO.Models.Fabrica.ScaLocalOperacaoCwsModel> ObterListaScaLocalOperacaoCws(int empresa, int revenda, IDbTransaction transaction = null)
			{
				string query = $@"SELECT 
						ID_LOCAL_OPERACAO IdLocalOperacao,
						EMPRESA Empresa,
						REVENDA Revenda,
						DES_LOCAL_OPERACAO DesLocalOperacao,
						TIPO_TRANSACAO_ENVIO TipoTransacaoEnvio,
						TIPO_TRANSACAO_RETORNO TipoTransacaoRetorno,
						INATIVO Inativo,
						OBSERVACAO Observacao
					FROM SCA_LOCAL_OPERACAO_CWS
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
					return DbContext.ObterLista<DTO.Models.Fabrica.ScaLocalOperacaoCwsModel>(query, new { empresa = empresa, revenda = revenda }, transaction);
				
				
			}

		/// <summary>
		/// The query reads only the key properties of identificadorRegistro, which fill
		/// :IdLocalOperacao, :Empresa and :Revenda.
		/// </summary>
		public DTO.Models.Fabrica.ScaLocalOperacaoCwsModel ObterRegistroScaLocalOperacaoCws(DTO.Models.Fabrica.ScaLocalOperacaoCwsBaseModel identificadorRegistro, IDbTransaction transaction = null)
			{
				string query = @"SELECT 
						ID_LOCAL_OPERACAO IdLocalOperacao,
						EMPRESA Empresa,
						REVENDA Revenda,
						DES_LOCAL_OPERACAO DesLocalOperacao,
						TIPO_TRANSACAO_ENVIO TipoTransacaoEnvio,
						TIPO_TRANSACAO_RETORNO TipoTransacaoRetorno,
						INATIVO Inativo,
						OBSERVACAO Observacao
					FROM SCA_LOCAL_OPERACAO_CWS 
					WHERE 
						ID_LOCAL_OPERACAO = :IdLocalOperacao
					AND EMPRESA = :Empresa
					AND REVENDA = :Revenda";
				
				return DbContext.Obter<DTO.Models.Fabrica.ScaLocalOperacaoCwsModel>(query, identificadorRegistro, transaction);
				
			}

		public string CriaRegistroScaLocalOperacaoCws(DTO.Models.Fabrica.ScaLocalOperacaoCwsModel registro, IDbTransaction transaction = null)
			{
				string stringSqlInsert = $@"INSERT INTO SCA_LOCAL_OPERACAO_CWS (
					ID_LOCAL_OPERACAO,
					EMPRESA,
					REVENDA,
					DES_LOCAL_OPERACAO,
					TIPO_TRANSACAO_ENVIO,
					TIPO_TRANSACAO_RETORNO,
					INATIVO,
					OBSERVACAO)
					VALUES (
					:IdLocalOperacao,
					:Empresa,
					:Revenda,
					:DesLocalOperacao,
					:TipoTransacaoEnvio,
					:TipoTransacaoRetorno,
					:Inativo,
					:Observacao)";
				// A zero row count gives the "Nenhum registro foi gravado" result instead of an
				// exception. Database errors from the insert are not caught here and reach the
				// caller unchanged.
				if (DbContext.Execute(stringSqlInsert, registro, transaction) > 0)
				{
					return "Registro gravado com sucesso";
				}
				
				return "Nenhum registro foi gravado";
				
			}

		public string AlteraRegistroScaLocalOperacaoCws(DTO.Models.Fabrica.ScaLocalOperacaoCwsModel registro, DTO.Models.Fabrica.ScaLocalOperacaoCwsBaseModel identificadorRegistro, IDbTransaction transaction = null)
			{
				// The SET list can overwrite the key columns themselves, so the WHERE clause
				// matches on Original-prefixed values that locate the row as it was before the
				// edit. That is why the object passed below is built from both registro and
				// identificadorRegistro.
				string stringSqlUpdate = $@"UPDATE SCA_LOCAL_OPERACAO_CWS SET 
						ID_LOCAL_OPERACAO = :IdLocalOperacao,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						DES_LOCAL_OPERACAO = :DesLocalOperacao,
						TIPO_TRANSACAO_ENVIO = :TipoTransacaoEnvio,
						TIPO_TRANSACAO_RETORNO = :TipoTransacaoRetorno,
						INATIVO = :Inativo,
						OBSERVACAO = :Observacao
					WHERE
						ID_LOCAL_OPERACAO = :OriginalIdLocalOperacao
					AND EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda";

				try
					{
						if (DbContext.Execute(stringSqlUpdate, new DTO.Models.Fabrica.ScaLocalOperacaoCwsUpdateModel(registro, identificadorRegistro), transaction) > 0)
						{
							return "Registro atualizado com sucesso";
						}
						else
						{
							return "Nenhum registro foi atualizado";
						}
					}
					catch (System.Exception exApi)
					{
						// Any exception from Execute is rethrown as BeltaroException with code
						// 412, and the original exception's full ToString text is appended to the
						// message.
						throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_LOCAL_OPERACAO_CWS'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + exApi.ToString(), "", null, 412);
					}
			}

		public string ExcluiRegistroScaLocalOperacaoCws(int IdLocalOperacao, int Empresa, int Revenda, IDbTransaction transaction = null)
			{
				string stringSqlDelete = $@"DELETE FROM SCA_LOCAL_OPERACAO_CWS WHERE ID_LOCAL_OPERACAO = :IdLocalOperacao
					AND EMPRESA = :Empresa
					AND REVENDA = :Revenda";

				try
					{
					// Only the three key properties are set; the rest keep their defaults, which
					// the DELETE never references. The message then includes the count, so one
					// deleted row gives "1 registro(s) excluído(s) com sucesso".
					int registrosExcluidos = DbContext.Execute(stringSqlDelete, new DTO.Models.Fabrica.ScaLocalOperacaoCwsModel {
						IdLocalOperacao = IdLocalOperacao,
						Empresa = Empresa,
						Revenda = Revenda,
					}, transaction);
						if (registrosExcluidos > 0)
						{
							return registrosExcluidos.ToString() + " registro(s) excluído(s) com sucesso";
						}
						else
						{
							return "Nenhum registro foi excluído.";
						}
					}
					catch (System.Exception exApi)
					{
						throw new BeltaroException($"Erro ao excluir registro na tabela 'SCA_LOCAL_OPERACAO_CWS'." + exApi.ToString(), null, 412);
					}
			}

	}
}
