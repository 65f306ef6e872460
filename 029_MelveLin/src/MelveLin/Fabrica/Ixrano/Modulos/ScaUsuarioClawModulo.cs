/*
 * Reads and writes SCA_USUARIO_CLAW rows keyed by USUARIO, each holding USUARIO_CLAW, SENHA_CLAW,
 * DTA_CRIACAO and DTA_ALTERACAO, through the inherited DbContext and the caller's optional
 * transaction. Single-row lookups all filter on USUARIO alone and differ only in which columns
 * they return and which model they fill. Writes report a message based on the affected-row count,
 * and only the update turns database errors into a BeltaroException.
 */
using System;
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Exceptions;
using System.Net;
using System.Xml.Serialization;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaUsuarioClawModulo : BaseModulo
	{
		public ScaUsuarioClawModulo() : this(null)
		{
		}
		public ScaUsuarioClawModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// Get na lista de ScaUsuarioClaw
		/// </summary>
		public List<ScaUsuarioClawObtemUsuarioModel> ObterListaScaUsuarioClaw(IDbTransaction transaction = null)
		{
			// There is no WHERE clause, so every row is returned; the empty anonymous object
			// supplies no binds.
			const string sql = $@"SELECT USUARIO {nameof(ScaUsuarioClawObtemUsuarioModel.Usuario)},
					USUARIO_CLAW {nameof(ScaUsuarioClawObtemUsuarioModel.UsuarioClaw)},
					SENHA_CLAW {nameof(ScaUsuarioClawModel.SenhaClaw)},
					DTA_CRIACAO {nameof(ScaUsuarioClawObtemUsuarioModel.DtaCriacao)},
					DTA_ALTERACAO {nameof(ScaUsuarioClawObtemUsuarioModel.DtaAlteracao)} FROM SCA_USUARIO_CLAW";
			return DbContext.ObterLista<ScaUsuarioClawObtemUsuarioModel>(sql, new { }, transaction);
		}
		/// <summary>
		/// Get no registro de ScaUsuarioClaw
		/// </summary>
		public ScaUsuarioClawObtemUsuarioModel ObterRegistroScaUsuarioClaw(ScaUsuarioClawBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			const string sql = $@"SELECT USUARIO {nameof(ScaUsuarioClawObtemUsuarioModel.Usuario)},
					USUARIO_CLAW {nameof(ScaUsuarioClawObtemUsuarioModel.UsuarioClaw)},
					SENHA_CLAW {nameof(ScaUsuarioClawModel.SenhaClaw)},
					DTA_CRIACAO {nameof(ScaUsuarioClawObtemUsuarioModel.DtaCriacao)},
					DTA_ALTERACAO {nameof(ScaUsuarioClawObtemUsuarioModel.DtaAlteracao)} FROM SCA_USUARIO_CLAW WHERE USUARIO = :{nameof(ScaUsuarioClawObtemUsuarioModel.Usuario)}";
			// :Usuario is read from identificadorRegistro, so its Usuario must be set; one model
			// comes back.
			return DbContext.Obter<ScaUsuarioClawObtemUsuarioModel>(sql, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Criar o registro de ScaUsuarioClaw
		/// </summary>
		public string CriaRegistroScaUsuarioClaw(ScaUsuarioClawModel registro, IDbTransaction transaction = null)
		{
			// DTA_CRIACAO and DTA_ALTERACAO are taken from registro unchanged; nothing here fills
			// them with the current time.
			const string sql = $@"INSERT INTO SCA_USUARIO_CLAW (USUARIO,
					USUARIO_CLAW,
					SENHA_CLAW,
					DTA_CRIACAO,
					DTA_ALTERACAO) VALUES (:{nameof(ScaUsuarioClawModel.Usuario)},
					:{nameof(ScaUsuarioClawModel.UsuarioClaw)},
					:{nameof(ScaUsuarioClawModel.SenhaClaw)},
					:{nameof(ScaUsuarioClawModel.DtaCriacao)},
					:{nameof(ScaUsuarioClawModel.DtaAlteracao)})";
			// There is no try block, so an exception from Execute reaches the caller as thrown; 0
			// rows gives the 'Nenhum registro' text.
			var result = DbContext.Execute(sql, registro, transaction);
			if (result > 0)
				return "Registro gravado com sucesso";
			else
				return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// Alterar o registro de ScaUsuarioClaw
		/// </summary>
		public string AlteraRegistroScaUsuarioClaw(ScaUsuarioClawModel registro, ScaUsuarioClawBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// USUARIO itself is in SET, so a user can be renamed: the new value comes from
			// registro.Usuario, and the row is found by OriginalUsuario of the update model built
			// from both arguments. For example, identificadorRegistro 'U1' with registro.Usuario
			// 'U2' rewrites that row's key to 'U2'.
			const string sql = $@"UPDATE SCA_USUARIO_CLAW SET USUARIO = :{nameof(ScaUsuarioClawModel.Usuario)},
					USUARIO_CLAW = :{nameof(ScaUsuarioClawModel.UsuarioClaw)},
					SENHA_CLAW = :{nameof(ScaUsuarioClawModel.SenhaClaw)},
					DTA_CRIACAO = :{nameof(ScaUsuarioClawModel.DtaCriacao)},
					DTA_ALTERACAO = :{nameof(ScaUsuarioClawModel.DtaAlteracao)} WHERE USUARIO = :{nameof(ScaUsuarioClawUpdateModel.OriginalUsuario)}";
			try
			{
				var result = DbContext.Execute(sql, new ScaUsuarioClawUpdateModel(registro, identificadorRegistro), transaction);
				if (result > 0) return "Registro atualizado com sucesso";
		        else return "Nenhum registro foi atualizado";
			}
			catch(System.Exception ex)
			{
				// Failures from Execute become a BeltaroException carrying status 412 and the full
				// ex.ToString(); a count of 0 is not treated as an error.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_USUARIO_CLAW'."
					+ "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, (int)HttpStatusCode.PreconditionFailed, "", null);
			}
		}

		/// <summary>
		/// Verifica senha do ScaUsuarioClaw
		/// </summary>
		public string VerificaSenhaScaUsuarioClaw(ScaUsuarioClawVerificaSenhaModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Reads only SENHA_CLAW for the given Usuario and returns that text; this method
			// compares it with nothing.
			const string sql = $@"SELECT SENHA_CLAW {nameof(ScaUsuarioClawModel.SenhaClaw)} FROM SCA_USUARIO_CLAW WHERE USUARIO = :{nameof(ScaUsuarioClawVerificaSenhaModel.Usuario)}";
			return DbContext.Obter<string>(sql, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Get no registro de ScaUsuarioClaw
		/// </summary>
		public ScaUsuarioClawUpdateUsuarioModel ObterScaUsuarioSenhaClaw(ScaUsuarioClawBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Same filter as ObterRegistroScaUsuarioClaw but without the date columns, filling
			// ScaUsuarioClawUpdateUsuarioModel instead.
			const string sql = $@"SELECT USUARIO {nameof(ScaUsuarioClawObtemUsuarioModel.Usuario)},
					USUARIO_CLAW {nameof(ScaUsuarioClawObtemUsuarioModel.UsuarioClaw)},
					SENHA_CLAW {nameof(ScaUsuarioClawModel.SenhaClaw)} FROM SCA_USUARIO_CLAW WHERE USUARIO = :{nameof(ScaUsuarioClawObtemUsuarioModel.Usuario)}";
			return DbContext.Obter<ScaUsuarioClawUpdateUsuarioModel>(sql, identificadorRegistro, transaction);
		}
	}
}
