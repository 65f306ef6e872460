/*
 * Maintains SCA_TIPO_SERVICO_DESCONTO_PECA, which stores PER_DESCONTO and DTA_ATUALIZACAO for each
 * combination of EMPRESA, REVENDA, TIPO_SERVICO and CATEGORIA_PECA. Those four columns form the
 * identifier used by single-row reads, updates and deletes. Two list queries filter by EMPRESA and
 * REVENDA, one of them also by TIPO_SERVICO, and bind lowercase names from anonymous objects.
 * Single-row reads and all writes bind capitalised names from models. Every method passes its
 * optional transaction straight to DbContext, and update and delete failures become
 * BeltaroException with HTTP 412.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaTipoServicoDescontoPecaModulo : BaseModulo
	{
		public ScaTipoServicoDescontoPecaModulo():this(null){}
		public ScaTipoServicoDescontoPecaModulo(IMelveLinDbContext dbContext) : base(dbContext){}

		public List<ScaTipoServicoDescontoPecaModel> ObterListaScaTipoServicoDescontoPeca(int empresa, int revenda, IDbTransaction transaction = null)
		{
			// Both filters are required, so rows belonging to any other EMPRESA/REVENDA pair are
			// never returned.
			string sql = "SELECT \n" +
						 "\t\t\t\t\t\tEMPRESA Empresa,\n" +
						 "\t\t\t\t\t\tREVENDA Revenda,\n" +
						 "\t\t\t\t\t\tTIPO_SERVICO TipoServico,\n" +
						 "\t\t\t\t\t\tCATEGORIA_PECA CategoriaPeca,\n" +
						 "\t\t\t\t\t\tPER_DESCONTO PerDesconto,\n" +
						 "\t\t\t\t\t\tDTA_ATUALIZACAO DtaAtualizacao\n" +
						 "\t\t\t\t\tFROM SCA_TIPO_SERVICO_DESCONTO_PECA\n" +
						 "\t\t\t\t\t\t WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			var model = DbContext.ObterLista<ScaTipoServicoDescontoPecaModel>(sql, new { empresa, revenda }, transaction);

			return model;
		}

		public List<ScaTipoServicoDescontoPecaModel> ListaDescontoPecaPorTipoServico(int empresa, int revenda, string tipoServico, IDbTransaction transaction = null)
		{
			// Adds TIPO_SERVICO to the filter as a string comparison. A null tipoServico makes the
			// SQL comparison unknown, so no rows come back.
			string sql = "SELECT \n" +
						 "\t\t\t\t\t\tEMPRESA Empresa,\n" +
						 "\t\t\t\t\t\tREVENDA Revenda,\n" +
						 "\t\t\t\t\t\tTIPO_SERVICO TipoServico,\n" +
						 "\t\t\t\t\t\tCATEGORIA_PECA CategoriaPeca,\n" +
						 "\t\t\t\t\t\tPER_DESCONTO PerDesconto,\n" +
						 "\t\t\t\t\t\tDTA_ATUALIZACAO DtaAtualizacao\n" +
						 "\t\t\t\t\tFROM SCA_TIPO_SERVICO_DESCONTO_PECA\n" +
						 "\t\t\t\t\t\t WHERE EMPRESA = :empresa AND REVENDA = :revenda AND TIPO_SERVICO = :tipoServico";

			var model = DbContext.ObterLista<ScaTipoServicoDescontoPecaModel>(sql, new { empresa, revenda, tipoServico }, transaction);

			return model;
		}

		public ScaTipoServicoDescontoPecaModel ObterRegistroScaTipoServicoDescontoPeca(ScaTipoServicoDescontoPecaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = "SELECT \n" +
						 "\t\t\t\t\t\tEMPRESA Empresa,\n" +
						 "\t\t\t\t\t\tREVENDA Revenda,\n" +
						 "\t\t\t\t\t\tTIPO_SERVICO TipoServico,\n" +
						 "\t\t\t\t\t\tCATEGORIA_PECA CategoriaPeca,\n" +
						 "\t\t\t\t\t\tPER_DESCONTO PerDesconto,\n" +
						 "\t\t\t\t\t\tDTA_ATUALIZACAO DtaAtualizacao\n" +
						 "\t\t\t\t\tFROM SCA_TIPO_SERVICO_DESCONTO_PECA \n" +
						 "\t\t\t\t\tWHERE \n" +
						 "\t\t\t\t\t\tEMPRESA = :Empresa\n" +
						 "\t\t\t\t\tAND REVENDA = :Revenda\n" +
						 "\t\t\t\t\tAND TIPO_SERVICO = :TipoServico\n" +
						 "\t\t\t\t\tAND CATEGORIA_PECA = :CategoriaPeca";

			// All four key columns must match; the identifier's Empresa, Revenda, TipoServico and
			// CategoriaPeca properties fill the placeholders.
			var model = DbContext.Obter<ScaTipoServicoDescontoPecaModel>(sql, identificadorRegistro, transaction);

			return model;
		}

		public string CriaRegistroScaTipoServicoDescontoPeca(ScaTipoServicoDescontoPecaModel registro, IDbTransaction transaction = null)
		{
			var sql = "INSERT INTO SCA_TIPO_SERVICO_DESCONTO_PECA (\n" +
					  "\t\t\t\t\tEMPRESA,\n" +
					  "\t\t\t\t\tREVENDA,\n" +
					  "\t\t\t\t\tTIPO_SERVICO,\n" +
					  "\t\t\t\t\tCATEGORIA_PECA,\n" +
					  "\t\t\t\t\tPER_DESCONTO,\n" +
					  "\t\t\t\t\tDTA_ATUALIZACAO)\n" +
					  "\t\t\t\t\tVALUES (\n" +
					  "\t\t\t\t\t:Empresa,\n" +
					  "\t\t\t\t\t:Revenda,\n" +
					  "\t\t\t\t\t:TipoServico,\n" +
					  "\t\t\t\t\t:CategoriaPeca,\n" +
					  "\t\t\t\t\t:PerDesconto,\n" +
					  "\t\t\t\t\t:DtaAtualizacao)";

			// PerDesconto and DtaAtualizacao are stored exactly as given, since nothing here
			// stamps the date or checks the percentage. Insert errors are not caught.
			int linhasAfetadas = DbContext.Execute(sql, registro, transaction);
			if (linhasAfetadas > 0)
			{
				return "Registro gravado com sucesso";
			}
			return "Nenhum registro foi gravado";
		}

		public string AlteraRegistroScaTipoServicoDescontoPeca(ScaTipoServicoDescontoPecaModel registro, ScaTipoServicoDescontoPecaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Every column, keys included, is overwritten from registro. A caller changing only
			// the percentage must still pass the current key and date values, while the Original*
			// parameters locate the existing row.
			var sql = "UPDATE SCA_TIPO_SERVICO_DESCONTO_PECA SET \n" +
					  "\t\t\t\t\t\tEMPRESA = :Empresa,\n" +
					  "\t\t\t\t\t\tREVENDA = :Revenda,\n" +
					  "\t\t\t\t\t\tTIPO_SERVICO = :TipoServico,\n" +
					  "\t\t\t\t\t\tCATEGORIA_PECA = :CategoriaPeca,\n" +
					  "\t\t\t\t\t\tPER_DESCONTO = :PerDesconto,\n" +
					  "\t\t\t\t\t\tDTA_ATUALIZACAO = :DtaAtualizacao\n" +
					  "\t\t\t\t\tWHERE\n" +
					  "\t\t\t\t\t\tEMPRESA = :OriginalEmpresa\n" +
					  "\t\t\t\t\tAND REVENDA = :OriginalRevenda\n" +
					  "\t\t\t\t\tAND TIPO_SERVICO = :OriginalTipoServico\n" +
					  "\t\t\t\t\tAND CATEGORIA_PECA = :OriginalCategoriaPeca";

			try
			{
				// The update model merges both arguments into one parameter object that carries
				// the new values and the Original* keys the WHERE clause needs.
				int linhasAfetadas = DbContext.Execute(sql, new ScaTipoServicoDescontoPecaUpdateModel(registro, identificadorRegistro), transaction);

				if (linhasAfetadas > 0)
				{
					return "Registro atualizado com sucesso";
				}
				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_TIPO_SERVICO_DESCONTO_PECA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), httpCode: 412);
			}
		}


		public string ExcluiRegistroScaTipoServicoDescontoPeca(int Empresa, int Revenda, string TipoServico, int CategoriaPeca, IDbTransaction transaction = null)
		{
			var sql = "DELETE FROM SCA_TIPO_SERVICO_DESCONTO_PECA WHERE EMPRESA = :Empresa\n" +
					  "\t\t\t\t\tAND REVENDA = :Revenda\n" +
					  "\t\t\t\t\tAND TIPO_SERVICO = :TipoServico\n" +
					  "\t\t\t\t\tAND CATEGORIA_PECA = :CategoriaPeca";

			try
			{
				// Only the four key properties are set; the DELETE reads nothing else from the
				// model.
				int linhasAfetadas = DbContext.Execute(sql, new ScaTipoServicoDescontoPecaModel
				{
					Empresa = Empresa,
					Revenda = Revenda,
					TipoServico = TipoServico,
					CategoriaPeca = CategoriaPeca
				}, transaction);

				if (linhasAfetadas > 0)
				{
					// Reports the real affected-row count, e.g. a count of 1 gives "1 registro(s)
					// excluído(s) com sucesso".
					return $"{linhasAfetadas} registro(s) excluído(s) com sucesso";
				}

				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				// The message embeds the full inner exception text, and 412 is passed as the HTTP
				// code.
				throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_TIPO_SERVICO_DESCONTO_PECA'." + ex.ToString(), httpCode: 412);
			}
		}
	}
}
