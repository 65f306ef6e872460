/*
 * Reads, inserts, updates and deletes rows of the SCA_CRITICA_ITENS_DSM table through the injected
 * database context, using colon-prefixed named parameters. A row is identified by the four columns
 * EMPRESA, REVENDA, SCA_TRANSACAO and SCA_PECAS, which the single-row read, the update and the
 * delete all filter on. Each method takes an optional transaction and hands it straight to the
 * context, so callers can group several calls into one unit of work.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models;
using System;
using MelveLin.ExceptionManager;
using MelveLin.Utils;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaCriticaItensDsmModulo : BaseModulo
	{

		public ScaCriticaItensDsmModulo() : this(null)
		{
		}

		public ScaCriticaItensDsmModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		public List<ScaCriticaItensDsmModel> ObterListaScaCriticaItensDsm(IDbTransaction transaction = null)
		{
			// The aliases give each column the name of the model property it fills; for example,
			// SCA_TRANSACAO comes back as ScaTransacao.
			string comando = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						DIA Dia,
						MES Mes,
						ANO Ano,
						CABECALHO Cabecalho,
						MOVIMENTO Movimento,
						SCA_TRANSACAO ScaTransacao,
						PROCEDENCIA Procedencia,
						SCA_PECAS ScaPecas,
						QUANTIDADE Quantidade,
						MENSAGEM Mensagem
					FROM SCA_CRITICA_ITENS_DSM ";

			// The empty anonymous object binds no parameters, so the query has no filter and reads
			// the whole table.
			return DbContext.ObterLista<ScaCriticaItensDsmModel>(comando, new { }, transaction);

		}

		public List<ScaCriticaItensDsmModel> ObterListaScaCriticaItensDsm(int empresa, int revenda, IDbTransaction transaction = null)
		{
			string comando = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						DIA Dia,
						MES Mes,
						ANO Ano,
						CABECALHO Cabecalho,
						MOVIMENTO Movimento,
						SCA_TRANSACAO ScaTransacao,
						PROCEDENCIA Procedencia,
						SCA_PECAS ScaPecas,
						QUANTIDADE Quantidade,
						MENSAGEM Mensagem
					FROM SCA_CRITICA_ITENS_DSM
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			// The members empresa and revenda bind to :empresa and :revenda by name, so renaming
			// either variable breaks the binding.
			return DbContext.ObterLista<ScaCriticaItensDsmModel>(comando, new { empresa, revenda }, transaction);

		}

		public ScaCriticaItensDsmModel ObterRegistroScaCriticaItensDsm(ScaCriticaItensDsmBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string comando = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						DIA Dia,
						MES Mes,
						ANO Ano,
						CABECALHO Cabecalho,
						MOVIMENTO Movimento,
						SCA_TRANSACAO ScaTransacao,
						PROCEDENCIA Procedencia,
						SCA_PECAS ScaPecas,
						QUANTIDADE Quantidade,
						MENSAGEM Mensagem
					FROM SCA_CRITICA_ITENS_DSM 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND SCA_TRANSACAO = :ScaTransacao
					AND SCA_PECAS = :ScaPecas";

			// The query references only the identifier's four key properties.
			return DbContext.Obter<ScaCriticaItensDsmModel>(comando, identificadorRegistro, transaction);

		}

		public string CriaRegistroScaCriticaItensDsm(ScaCriticaItensDsmModel registro, IDbTransaction transaction = null)
		{
			string comando = @"INSERT INTO SCA_CRITICA_ITENS_DSM (
					EMPRESA,
					REVENDA,
					DIA,
					MES,
					ANO,
					CABECALHO,
					MOVIMENTO,
					SCA_TRANSACAO,
					PROCEDENCIA,
					SCA_PECAS,
					QUANTIDADE,
					MENSAGEM)
					VALUES (
					:Empresa,
					:Revenda,
					:Dia,
					:Mes,
					:Ano,
					:Cabecalho,
					:Movimento,
					:ScaTransacao,
					:Procedencia,
					:ScaPecas,
					:Quantidade,
					:Mensagem)";

			// Execute's row count decides the message, and zero gives the "nothing saved" text
			// rather than an error. Unlike update and delete, a database exception here is not
			// wrapped.
			if (DbContext.Execute(comando, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}

			return $"Nenhum registro foi gravado";
		}

		public string AlteraRegistroScaCriticaItensDsm(ScaCriticaItensDsmModel registro, ScaCriticaItensDsmBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// SET also rewrites the key columns, so an update can change a row's key. WHERE
			// matches on the Original-prefixed values, which is why the combined update model must
			// carry both the new record and the old identifier.
			string comando = @"UPDATE SCA_CRITICA_ITENS_DSM SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						DIA = :Dia,
						MES = :Mes,
						ANO = :Ano,
						CABECALHO = :Cabecalho,
						MOVIMENTO = :Movimento,
						SCA_TRANSACAO = :ScaTransacao,
						PROCEDENCIA = :Procedencia,
						SCA_PECAS = :ScaPecas,
						QUANTIDADE = :Quantidade,
						MENSAGEM = :Mensagem
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND SCA_TRANSACAO = :OriginalScaTransacao
					AND SCA_PECAS = :OriginalScaPecas";
			try
			{
				// For example, moving a row from ScaPecas "A" to "B" binds :ScaPecas = "B" and
				// :OriginalScaPecas = "A". Zero affected rows means no row had the original key.
				if (DbContext.Execute(comando, new ScaCriticaItensDsmUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}

				return $"Nenhum registro foi atualizado";
			}
			catch (Exception e)
			{
				// Any failure is rethrown as BeltaroException with status code 412, with the inner
				// exception's text appended to the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_CRITICA_ITENS_DSM'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), statusCode: 412);
			}
		}

		public string ExcluiRegistroScaCriticaItensDsm(int Empresa, int Revenda, string ScaTransacao, string ScaPecas, IDbTransaction transaction = null)
		{
			string comando = @"DELETE FROM SCA_CRITICA_ITENS_DSM WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND SCA_TRANSACAO = :ScaTransacao
					AND SCA_PECAS = :ScaPecas";
			try
			{
				// Only the four key properties are set on this model; the DELETE uses no other
				// columns, so their default values do not matter.
				var linhasAfetadas = DbContext.Execute(comando, new ScaCriticaItensDsmModel { Empresa = Empresa, Revenda = Revenda, ScaTransacao = ScaTransacao, ScaPecas = ScaPecas }, transaction);
				if (linhasAfetadas > 0)
				{
					// The count exceeds one only when several rows share the same four key values.
					return $"{linhasAfetadas.ToString()} registro(s) excluído(s) com sucesso";
				}

				return $"Nenhum registro foi excluído.";
			}
			catch (Exception e)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_CRITICA_ITENS_DSM'." + e.ToString(), statusCode: 412);
			}
		}

	}
}
