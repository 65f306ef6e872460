/*
 * Reads, inserts, updates and deletes rows of FAT_CLIENTE_LGPD_LOG, each keyed by empresa,
 * revenda, cliente and ocorrencia, through the DbContext inherited from BaseModulo. Each method
 * builds SQL with colon-prefixed named parameters and passes it, with a parameter object and
 * usually an optional transaction, to DbContext. An insert whose Ocorrencia is 0 gets its number
 * from BuscaBrirazoOcorrencia. RetornaFoto reads the DOCUMENTO column through
 * ObterRegistroFatClienteLgpdLog, and UpdateFoto overwrites it. Create, update and delete throw
 * BeltaroException with code 412 when no row is affected.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Microsoft.AspNetCore.Http;

namespace MelveLin.Faturamento.Modulo
{
	public class FatClienteLgpdLogModulo : BaseModulo
	{
		/// <summary>
		/// Passes null to the context constructor, so the base class decides what DbContext is when
		/// no context is supplied.
		/// </summary>
		public FatClienteLgpdLogModulo() : this(null)
		{
		}

		public FatClienteLgpdLogModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext)
		{
		}


		/// <summary>
		/// Obtém uma lista de entidades FatClienteLgpdLogModel.
		/// </summary>
		/// <param name="empresa">Identificador Empresa</param>
		/// <param name="revenda">Identificador Revenda</param>
		/// <param name="cliente">Identificador Cliente</param>
		/// <returns>Lista de FatClienteLgpdLogModel</returns>
		public List<FatClienteLgpdLogNomeUsuarioModel> ObterListaFatClienteLgpdLog(Int32 empresa, Int32 revenda, Int32 cliente, IDbTransaction transaction = null)
		{
			// The left outer join keeps log rows whose USUARIO has no match in GER_USUARIO, and
			// NomeUsuario is then null; with no ORDER BY, the database decides row order.
			string sqlCommand = @"SELECT 
						FCL.EMPRESA Empresa,
						FCL.REVENDA Revenda,
						FCL.CLIENTE Cliente,
						FCL.OCORRENCIA Ocorrencia,
						FCL.DIREITO_ESQUECIMENTO DireitoEsquecimento,
						FCL.USUARIO Usuario,
						FCL.DTA_OCORRENCIA DtaOcorrencia,
						FCL.DES_OCORRENCIA DesOcorrencia,
						FCL.DOCUMENTO Documento,
						FCL.LIBERA_ATENDBALCAO LiberaAtendbalcao,
						FCL.LIBERA_ATENDOFICINA LiberaAtendoficina,
						FCL.LIBERA_ATENDVEICULOS LiberaAtendveiculos,
						FCL.LIBERA_ADIANTAMENTO LiberaAdiantamento, 
						USU.NOME NomeUsuario
					FROM FAT_CLIENTE_LGPD_LOG FCL
					left outer join GER_USUARIO USU on FCL.USUARIO = USU.USUARIO
						 WHERE  FCL.CLIENTE = :cliente and FCL.EMPRESA = :empresa and FCL.REVENDA = :revenda ";

			// The anonymous object's property names must match the :empresa, :revenda and :cliente
			// placeholders, or the parameters will not bind.
			List<FatClienteLgpdLogNomeUsuarioModel> collection = DbContext.ObterLista<FatClienteLgpdLogNomeUsuarioModel>(sqlCommand, new { empresa, revenda, cliente }, transaction, true);
			return collection;
		}

		/// <summary>
		/// Obtém uma entidade FatClienteLgpdLog pelo identificador.
		/// </summary>
		/// <param name="identificadorRegistro">Registro que possui os identificadores para busca.</param>
		/// <returns>Uma entidade FatClienteLgpdLogModel.</returns>
		public FatClienteLgpdLogModel ObterRegistroFatClienteLgpdLog(FatClienteLgpdLogBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Filters on all four key columns, with :Empresa, :Revenda, :Cliente and :Ocorrencia
			// taken from the matching properties of identificadorRegistro.
			string sqlCommand = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CLIENTE Cliente,
						OCORRENCIA Ocorrencia,
						DIREITO_ESQUECIMENTO DireitoEsquecimento,
						USUARIO Usuario,
						DTA_OCORRENCIA DtaOcorrencia,
						DES_OCORRENCIA DesOcorrencia,
						DOCUMENTO Documento,
						LIBERA_ATENDBALCAO LiberaAtendbalcao,
						LIBERA_ATENDOFICINA LiberaAtendoficina,
						LIBERA_ATENDVEICULOS LiberaAtendveiculos,
						LIBERA_ADIANTAMENTO LiberaAdiantamento
					FROM FAT_CLIENTE_LGPD_LOG 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CLIENTE = :Cliente
					AND OCORRENCIA = :Ocorrencia";

			return DbContext.Obter<FatClienteLgpdLogModel>(sqlCommand, identificadorRegistro, transaction);
		}


		/// <summary>
		/// Cria um novo registro na tabela FatClienteLgpdLog.
		/// </summary>
		/// <param name="registro">Registro que será gravado na tabela FatClienteLgpdLog.</param>
		/// <returns>Mensagem de sucesso, ou falha.</returns>
		public string CriaRegistroFatClienteLgpdLog(FatClienteLgpdLogModel registro, IDbTransaction transaction = null)
		{
			// A zero Ocorrencia means the caller wants the next number: if the client's highest
			// occurrence is 3, the new row gets 4, and with no rows yet it gets 1.
			if(registro.Ocorrencia == 0)
            {
				registro.Ocorrencia = this.BuscaBrirazoOcorrencia(registro.Empresa, registro.Revenda, registro.Cliente);
			}
			string sqlCommand = @"INSERT INTO FAT_CLIENTE_LGPD_LOG (
					EMPRESA,
					REVENDA,
					CLIENTE,
					OCORRENCIA,
					DIREITO_ESQUECIMENTO,
					USUARIO,
					DTA_OCORRENCIA,
					DES_OCORRENCIA,
					DOCUMENTO,
					LIBERA_ATENDBALCAO,
					LIBERA_ATENDOFICINA,
					LIBERA_ATENDVEICULOS,
					LIBERA_ADIANTAMENTO)
					VALUES (
					:Empresa,
					:Revenda,
					:Cliente,
					:Ocorrencia,
					:DireitoEsquecimento,
					:Usuario,
					:DtaOcorrencia,
					:DesOcorrencia,
					:Documento,
					:LiberaAtendbalcao,
					:LiberaAtendoficina,
					:LiberaAtendveiculos,
					:LiberaAdiantamento)";

			// Execute yields the affected row count; zero rows becomes a 412 exception, and
			// database errors from Execute propagate unwrapped because this method has no
			// try/catch.
			if (DbContext.Execute(sqlCommand, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			else
			{
				throw new BeltaroException("Nenhum registro foi gravado", null, 412);
			}

		}

		/// <summary>
		/// Atualiza um registro na tabela FatClienteLgpdLog.
		/// </summary>
		/// <param name="registro">Registro que será atualizado na tabela FatClienteLgpdLog.</param>
		/// <param name="identificadorRegistro">Registro que possui os identificadores para busca do registro a ser atualizado.</param>
		/// <returns>Mensagem de sucesso, ou falha.</returns>
		public string AlteraRegistroFatClienteLgpdLog(FatClienteLgpdLogModel registro, FatClienteLgpdLogBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// SET also rewrites the key columns, so an update can move a row to a new key; the
			// WHERE clause locates the row by the Original* values instead.
			string sqlCommand = @"UPDATE FAT_CLIENTE_LGPD_LOG SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						CLIENTE = :Cliente,
						OCORRENCIA = :Ocorrencia,
						DIREITO_ESQUECIMENTO = :DireitoEsquecimento,
						USUARIO = :Usuario,
						DTA_OCORRENCIA = :DtaOcorrencia,
						DES_OCORRENCIA = :DesOcorrencia,
						DOCUMENTO = :Documento,
						LIBERA_ATENDBALCAO = :LiberaAtendbalcao,
						LIBERA_ATENDOFICINA = :LiberaAtendoficina,
						LIBERA_ATENDVEICULOS = :LiberaAtendveiculos,
						LIBERA_ADIANTAMENTO = :LiberaAdiantamento
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND CLIENTE = :OriginalCliente
					AND OCORRENCIA = :OriginalOcorrencia";

			try
			{
				// FatClienteLgpdLogUpdateModel is the only parameter object, so it must expose
				// both the new-value properties and the OriginalEmpresa, OriginalRevenda,
				// OriginalCliente and OriginalOcorrencia ones used by the WHERE clause.
				if (DbContext.Execute(sqlCommand, new FatClienteLgpdLogUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				else
				{
					throw new BeltaroException("Nenhum registro foi atualizado", null, 412);
				}
			}
			catch (Exception ex)
			{
				// This catch also catches the zero-row BeltaroException thrown above, so the
				// "nothing updated" case reaches the caller wrapped in this generic message with
				// the inner exception text appended.
				throw new BeltaroException(ex, ("Erro ao atualizar registro na tabela 'FAT_CLIENTE_LGPD_LOG'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString()), ex.Message, new System.Diagnostics.StackTrace(true));
			}
		}


		/// <summary>
		/// Exclui um registro na tabela FatClienteLgpdLog.
		/// </summary>
		/// <param name="empresa">Identificador Empresa.</param>
		/// <param name="revenda">Identificador Revenda.</param>
		/// <param name="cliente">Identificador Cliente.</param>
		/// <param name="ocorrencia">Identificador Ocorrencia.</param>
		/// <returns>Mensagem de sucesso, ou falha.</returns>
		public string ExcluiRegistroFatClienteLgpdLog(int empresa, int revenda, int cliente, int ocorrencia, IDbTransaction transaction = null)
		{
			string sqlCommand = @"DELETE FROM FAT_CLIENTE_LGPD_LOG WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CLIENTE = :Cliente
					AND OCORRENCIA = :Ocorrencia";

			try
			{
				// The model only carries the four key values; its other properties are not
				// referenced by the DELETE.
				int rowsAffected = DbContext.Execute(sqlCommand, new FatClienteLgpdLogModel { Empresa = empresa, Revenda = revenda, Cliente = cliente, Ocorrencia = ocorrencia }, transaction);
				if (rowsAffected > 0)
				{
					return rowsAffected + " registro(s) excluído(s) com sucesso";
				}
				else
				{
					throw new BeltaroException("Nenhum registro foi excluído.", null, 412);
				}
			}
			catch (Exception ex)
			{
				// As in the update, the zero-row exception from the try block is caught here and
				// rewrapped with this message.
				throw new BeltaroException(ex, ("Erro ao excluir registro na tabela 'FAT_CLIENTE_LGPD_LOG'." + ex.ToString()), ex.Message, new System.Diagnostics.StackTrace(true));
			}
		}
		/// <summary>
		/// Busca a brirazo ocorrencia para determinado cliente 
		/// </summary>
		/// <param name="empresa">Id da Empresa</param>
		/// <param name="revenda">Id da Revenda</param>
		/// <param name="cliente">Id do Cliente</param>
		/// <returns>Retorna o número inteiro da Ocorrencia</returns>
		public int BuscaBrirazoOcorrencia(int empresa, int revenda, int cliente)
		{
			string sqlBuscaUltimaOcorrenciaCliente = @" SELECT MAX(OCORRENCIA) OCORRENCIA  
                       FROM FAT_CLIENTE_LGPD_LOG 
                      WHERE CLIENTE = :cliente
                       AND  EMPRESA = :empresa
                       AND  REVENDA = :revenda ";

			// MAX over no rows returns NULL, which the nullable int and ?? 0 turn into 0, so the
			// first occurrence is 1; gaps are never reused, so existing occurrences 1, 2 and 5
			// give 6.
			return (this.DbContext.ExecuteScalar<int?>(sqlBuscaUltimaOcorrenciaCliente, new { empresa = empresa, revenda = revenda, cliente = cliente}) ?? 0) + 1;
		}
		/// <summary>
		/// Loads the full row by its key and returns the stored DOCUMENTO bytes, throwing 412 when
		/// the row is missing or has no document.
		/// </summary>
		public Byte[] RetornaFoto(int empresa, int revenda, int cliente, int ocorrencia)
		{
			// Passed where a FatClienteLgpdLogBaseModel is expected; only the four key properties
			// matter to the lookup query.
			var param = new FatClienteLgpdLogModel { Empresa = empresa, Revenda = revenda, Cliente = cliente, Ocorrencia = ocorrencia };

			var retorno = this.ObterRegistroFatClienteLgpdLog(param);

			if (retorno == null)
			{
				throw new BeltaroException("Registro não encontrado", null, 412);
			}

			if(retorno.Documento == null)
            {
				throw new BeltaroException("Esse registro não possui foto", "", null, 412);
			}
			return retorno.Documento;
		}

		/// <summary>
		/// When foto is null or empty, fotoBytes stays null and DOCUMENTO is set to null, which
		/// clears any stored photo.
		/// </summary>
		public void UpdateFoto(int empresa, int revenda, int cliente, int ocorrencia, IFormFile foto)
        {
			Byte[] fotoBytes = null;

			if (foto != null && foto.Length > 0)
            {
				// Only the declared content type is checked, as an uppercase substring match:
				// "image/jpeg" becomes "IMAGE/JPEG" and passes, while "image/png" is rejected; the
				// file bytes themselves are not inspected.
				string type = foto.ContentType.ToUpper();
				if (!type.Contains("JPEG") && !type.Contains("JPG"))
                {
					throw new BeltaroException("A foto precisar estar no formato JPEG, ou JPG.", null, 412);
				}
				// The whole upload is copied into memory, and ToArray returns a copy of the buffer
				// sized to the written length.
				MemoryStream ms = new MemoryStream();
				foto.CopyTo(ms);
				fotoBytes = ms.ToArray();

			}

			string command = @"UPDATE FAT_CLIENTE_LGPD_LOG SET DOCUMENTO = :foto WHERE EMPRESA = :empresa
					AND REVENDA = :revenda
					AND CLIENTE = :cliente
					AND OCORRENCIA = :ocorrencia ";

			// Runs without a transaction, and the affected row count is ignored, so a key that
			// matches no row leaves nothing changed and raises no error.
			this.DbContext.Execute(command, new { empresa, revenda, cliente, ocorrencia, foto = fotoBytes });
		}

	}

}
