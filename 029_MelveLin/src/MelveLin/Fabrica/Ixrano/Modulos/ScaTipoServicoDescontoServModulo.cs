/*
 * Reads and writes rows of SCA_TIPO_SERVICO_DESCONTO_SERV, whose key is EMPRESA, REVENDA,
 * TIPO_SERVICO and CATEGORIA_SERVICO and whose other columns are PER_DESCONTO and DTA_ATUALIZACAO.
 * Every method builds one constant SQL text and passes it to the DbContext inherited from
 * BaseModulo, together with a parameter object and the caller's optional transaction, so several
 * calls can share one transaction the caller owns. Column aliases and bind names come from nameof
 * on the model, so renaming a model property changes the SQL along with it. Queries return models,
 * while writes return a Portuguese message chosen from the affected-row count.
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
	public class ScaTipoServicoDescontoServModulo : BaseModulo
	{
		public ScaTipoServicoDescontoServModulo() : this(null)
		{
		}
		public ScaTipoServicoDescontoServModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// Get na lista de ScaTipoServicoDescontoServ
		/// </summary>
		public List<ScaTipoServicoDescontoServModel> ObterListaScaTipoServicoDescontoServ(int empresa, int revenda, IDbTransaction transaction = null)
		{
			// Filters only on EMPRESA and REVENDA, so every type and category for that pair is
			// returned; :empresa and :revenda are filled from the same-named members of the
			// anonymous object.
			const string sql = $@"SELECT 
						EMPRESA {nameof(ScaTipoServicoDescontoServModel.Empresa)},
						REVENDA {nameof(ScaTipoServicoDescontoServModel.Revenda)},
						TIPO_SERVICO {nameof(ScaTipoServicoDescontoServModel.TipoServico)},
						CATEGORIA_SERVICO {nameof(ScaTipoServicoDescontoServModel.CategoriaServico)},
						PER_DESCONTO {nameof(ScaTipoServicoDescontoServModel.PerDesconto)},
						DTA_ATUALIZACAO {nameof(ScaTipoServicoDescontoServModel.DtaAtualizacao)}
					FROM SCA_TIPO_SERVICO_DESCONTO_SERV
						 WHERE EMPRESA = :{nameof(empresa)} AND REVENDA = :{nameof(revenda)} ";
			return DbContext.ObterLista<ScaTipoServicoDescontoServModel>(sql, new { empresa, revenda }, transaction);
		}

		/// <summary>
		/// Get na lista de ScaTipoServicoDescontoServ pelo tipo de serviço
		/// </summary>
		public List<ScaTipoServicoDescontoServModel> ListaDescontoServicoPorTipoServico(int empresa, int revenda, string tipoServico, IDbTransaction transaction = null)
		{
			// Same columns as the full list, narrowed by TIPO_SERVICO; several rows can still come
			// back because CATEGORIA_SERVICO is not filtered.
			const string sql = $@"SELECT 
						EMPRESA {nameof(ScaTipoServicoDescontoServModel.Empresa)},
						REVENDA {nameof(ScaTipoServicoDescontoServModel.Revenda)},
						TIPO_SERVICO {nameof(ScaTipoServicoDescontoServModel.TipoServico)},
						CATEGORIA_SERVICO {nameof(ScaTipoServicoDescontoServModel.CategoriaServico)},
						PER_DESCONTO {nameof(ScaTipoServicoDescontoServModel.PerDesconto)},
						DTA_ATUALIZACAO {nameof(ScaTipoServicoDescontoServModel.DtaAtualizacao)}
					FROM SCA_TIPO_SERVICO_DESCONTO_SERV
						 WHERE EMPRESA = :{nameof(empresa)} AND REVENDA = :{nameof(revenda)} AND TIPO_SERVICO = :{nameof(tipoServico)}";
			return DbContext.ObterLista<ScaTipoServicoDescontoServModel>(sql, new { empresa, revenda, tipoServico }, transaction);
		}
		/// <summary>
		/// Get no registro de ScaTipoServicoDescontoServ
		/// </summary>
		public ScaTipoServicoDescontoServModel ObterRegistroScaTipoServicoDescontoServ(ScaTipoServicoDescontoServBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// All four key columns are bound from identificadorRegistro by the names Empresa,
			// Revenda, TipoServico and CategoriaServico, so each must be set on it; Obter returns
			// a single model rather than a list.
			const string sql = $@"SELECT 
						EMPRESA {nameof(ScaTipoServicoDescontoServModel.Empresa)},
						REVENDA {nameof(ScaTipoServicoDescontoServModel.Revenda)},
						TIPO_SERVICO {nameof(ScaTipoServicoDescontoServModel.TipoServico)},
						CATEGORIA_SERVICO {nameof(ScaTipoServicoDescontoServModel.CategoriaServico)},
						PER_DESCONTO {nameof(ScaTipoServicoDescontoServModel.PerDesconto)},
						DTA_ATUALIZACAO {nameof(ScaTipoServicoDescontoServModel.DtaAtualizacao)}
					FROM SCA_TIPO_SERVICO_DESCONTO_SERV 
					WHERE 
						EMPRESA = :{nameof(ScaTipoServicoDescontoServModel.Empresa)}
					AND REVENDA = :{nameof(ScaTipoServicoDescontoServModel.Revenda)}
					AND TIPO_SERVICO = :{nameof(ScaTipoServicoDescontoServModel.TipoServico)}
					AND CATEGORIA_SERVICO = :{nameof(ScaTipoServicoDescontoServModel.CategoriaServico)}";
			return DbContext.Obter<ScaTipoServicoDescontoServModel>(sql, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Criar o registro de ScaTipoServicoDescontoServ
		/// </summary>
		public string CriaRegistroScaTipoServicoDescontoServ(ScaTipoServicoDescontoServModel registro, IDbTransaction transaction = null)
		{
			// DTA_ATUALIZACAO is inserted from the model as given; nothing here stamps the current
			// time.
			const string sql = $@"INSERT INTO SCA_TIPO_SERVICO_DESCONTO_SERV (
					EMPRESA,
					REVENDA,
					TIPO_SERVICO,
					CATEGORIA_SERVICO,
					PER_DESCONTO,
					DTA_ATUALIZACAO)
					VALUES (
					:{nameof(ScaTipoServicoDescontoServModel.Empresa)},
					:{nameof(ScaTipoServicoDescontoServModel.Revenda)},
					:{nameof(ScaTipoServicoDescontoServModel.TipoServico)},
					:{nameof(ScaTipoServicoDescontoServModel.CategoriaServico)},
					:{nameof(ScaTipoServicoDescontoServModel.PerDesconto)},
					:{nameof(ScaTipoServicoDescontoServModel.DtaAtualizacao)})";
			// There is no try block, so any exception from Execute reaches the caller as thrown; a
			// count of 0 returns the 'Nenhum registro' text instead of an error.
			var result = DbContext.Execute(sql, registro, transaction);
			if (result > 0)
				return "Registro gravado com sucesso";
			else
				return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// Alterar o registro de ScaTipoServicoDescontoServ
		/// </summary>
		public string AlteraRegistroScaTipoServicoDescontoServ(ScaTipoServicoDescontoServModel registro, ScaTipoServicoDescontoServBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// The key columns are also in SET, so a row can be moved to a new key: SET reads
			// registro's values and WHERE reads the Original* members of the update model built
			// from both arguments. For example, identificadorRegistro 1/2/'A'/3 with
			// registro.CategoriaServico 4 rewrites that row as 1/2/'A'/4.
			const string sql = $@"UPDATE SCA_TIPO_SERVICO_DESCONTO_SERV SET 
						EMPRESA = :{nameof(ScaTipoServicoDescontoServModel.Empresa)},
						REVENDA = :{nameof(ScaTipoServicoDescontoServModel.Revenda)},
						TIPO_SERVICO = :{nameof(ScaTipoServicoDescontoServModel.TipoServico)},
						CATEGORIA_SERVICO = :{nameof(ScaTipoServicoDescontoServModel.CategoriaServico)},
						PER_DESCONTO = :{nameof(ScaTipoServicoDescontoServModel.PerDesconto)},
						DTA_ATUALIZACAO = :{nameof(ScaTipoServicoDescontoServModel.DtaAtualizacao)}
					WHERE
						EMPRESA = :{nameof(ScaTipoServicoDescontoServUpdateModel.OriginalEmpresa)}
					AND REVENDA = :{nameof(ScaTipoServicoDescontoServUpdateModel.OriginalRevenda)}
					AND TIPO_SERVICO = :{nameof(ScaTipoServicoDescontoServUpdateModel.OriginalTipoServico)}
					AND CATEGORIA_SERVICO = :{nameof(ScaTipoServicoDescontoServUpdateModel.OriginalCategoriaServico)}";
			try
			{
				var result = DbContext.Execute(sql, new ScaTipoServicoDescontoServUpdateModel(registro, identificadorRegistro), transaction);
				if (result > 0) return "Registro atualizado com sucesso";
		        else return "Nenhum registro foi atualizado";
			}
			catch(System.Exception ex)
			{
				// Failures from Execute are rethrown as BeltaroException with status 412
				// (PreconditionFailed), with the full ex.ToString() appended to the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_TIPO_SERVICO_DESCONTO_SERV'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, (int)HttpStatusCode.PreconditionFailed, "", null);
			}
		}

		/// <summary>
		/// Excluir o registro de ScaTipoServicoDescontoServ
		/// </summary>
		public string ExcluiRegistroScaTipoServicoDescontoServ(int Empresa, int Revenda, string TipoServico, int CategoriaServico, IDbTransaction transaction = null)
		{
			// The bind names come from nameof of the method parameters, which are spelled like the
			// model properties Empresa, Revenda, TipoServico and CategoriaServico; that match lets
			// the model built below fill them.
			const string sql = $@"DELETE FROM SCA_TIPO_SERVICO_DESCONTO_SERV WHERE EMPRESA = :{nameof(Empresa)}
					AND REVENDA = :{nameof(Revenda)}
					AND TIPO_SERVICO = :{nameof(TipoServico)}
					AND CATEGORIA_SERVICO = :{nameof(CategoriaServico)}";
			try
			{
				// Only the four key properties are set on this model, since the DELETE refers to
				// nothing else.
				var result = DbContext.Execute(sql, new ScaTipoServicoDescontoServModel { Empresa = Empresa, Revenda = Revenda, TipoServico = TipoServico, CategoriaServico = CategoriaServico }, transaction);
				if (result > 0)
					return $"{result} registro(s) excluído(s) com sucesso";
				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				// Uses the same 412 wrapping as the update, without the FK hint in the message.
				throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_TIPO_SERVICO_DESCONTO_SERV'." + ex.ToString(), null, (int)HttpStatusCode.PreconditionFailed, "", null);
			}
		}
	}
}
