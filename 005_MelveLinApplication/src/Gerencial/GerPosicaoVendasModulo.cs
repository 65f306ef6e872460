/*
 * Reads, creates, updates, deletes and duplicates rows of the GER_POSICAO_VENDAS table, each
 * holding one company/branch pair's sales targets and percentages for a year-month stored as a
 * yyyyMM integer. Listing and paging share one SQL builder that appends an equality filter for
 * each positive field and a year-month range. Creation and update first query for an existing row
 * with the same company, branch and year-month to keep that combination unique. Duplication reads
 * an existing row and sends its values through creation, either for one month or, when projecting
 * a year, for all twelve months.
 */
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Utils.Model;

namespace MelveLin.Application.Gerencial
{
	public class GerPosicaoVendasModulo : BaseModulo
	{
		private readonly FuncoesGerais funcoesGerais;

		/// <summary>
		/// Chaining to this(null) first builds FuncoesGerais from this.DbContext; the body then
		/// replaces that field with a FuncoesGerais built without a context.
		/// </summary>
		public GerPosicaoVendasModulo() : this(null)
		{
			funcoesGerais = new FuncoesGerais();
		}

		public GerPosicaoVendasModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
			funcoesGerais = new FuncoesGerais(this.DbContext);
		}

		/// <summary>
		/// The same request object both decides which filters go into the SQL and supplies the
		/// values for its named parameters.
		/// </summary>
		public List<GerPosicaoVendasModel> ObterListaGerPosicaoVendas(GerPosicaoVendasRequestPaginadoModel request, IDbTransaction transaction = null)
		{
			string sql = sqlListaPosicaoVendas(request);

			return DbContext.ObterLista<GerPosicaoVendasModel>(sql, request, transaction);
		}

		public SQLPaginacaoResultado<GerPosicaoVendasModel> ObterListaPaginadaGerPosicaoVendas(SQLPaginacaoRequest<GerPosicaoVendasFiltroModel, GerPosicaoVendasRequestPaginadoModel> request)
		{
			string sql = sqlListaPosicaoVendas(request.DadosAdicionais, request.Filtro);

			// With no sort column given, pages default to the newest year-month first.
			if (string.IsNullOrWhiteSpace(request.Ordenar?.Coluna))
			{
				request.Ordenar = new SQLPaginacaoRequestOrdenar() { Coluna = "gpv.ANO_MES", Ordem = "DESC" };
			}

			return new Utils.CNPComponentes.SQLPaginacao().SQLPaginationExecute<GerPosicaoVendasFiltroModel, GerPosicaoVendasRequestPaginadoModel, GerPosicaoVendasModel>(request, sql);
		}

		/// <summary>
		/// Returns the single row whose ID matches; DuplicarRegistroPosicaoVendas treats a null
		/// result as not found.
		/// </summary>
		public GerPosicaoVendasModel ObterRegistroGerPosicaoVendas(GerPosicaoVendasBaseModel identificadorRegistro)
		{
			string sql = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						ANO_MES AnoMes,
						VAL_META ValMeta,
						PECENTUAL_PECAS PercentualPecas,
						PECENTUAL_SERVICOS PercentualServicos,
						QTD_MECANICOS QtdMecanicos,
						VAL_META_MECANICOS ValMetaMecanicos,
						QTD_VENDEDORES QtdVendedores,
						VAL_META_VENDEDORES ValMetaVendedores,
						QTD_VEICULOS QtdVeiculos,
						QTD_VEICULOS_MKT QtdVeiculosMkt,
						PECENTUAL_ROYALTIES PercentualRoyalties
					FROM GER_POSICAO_VENDAS 
					WHERE 
						ID = :Id";

			return DbContext.Obter<GerPosicaoVendasModel>(sql, identificadorRegistro);
		}

		/// <summary>
		/// Starts from "WHERE 1 = 1" so each optional condition can be appended with " and"
		/// whatever came before it.
		/// </summary>
		public string sqlListaPosicaoVendas(GerPosicaoVendasRequestPaginadoModel dados, GerPosicaoVendasFiltroModel filtro = null)
		{
			string sql = @"SELECT 
							gpv.ID Id,
							gpv.EMPRESA Empresa,
							gpv.REVENDA Revenda,
							gpv.ANO_MES AnoMes,
							gpv.VAL_META ValMeta,
							gpv.PECENTUAL_PECAS PercentualPecas,
							gpv.PECENTUAL_SERVICOS PercentualServicos,
							gpv.QTD_MECANICOS QtdMecanicos,
							gpv.VAL_META_MECANICOS ValMetaMecanicos,
							gpv.QTD_VENDEDORES QtdVendedores,
							gpv.VAL_META_VENDEDORES ValMetaVendedores,
							gpv.QTD_VEICULOS QtdVeiculos,
							gpv.QTD_VEICULOS_MKT QtdVeiculosMkt,
							gpv.PECENTUAL_ROYALTIES PercentualRoyalties
						FROM GER_POSICAO_VENDAS gpv 
						WHERE 1 = 1 ";

			// Only values above zero add a filter, so a zero or default field places no limit on
			// that column.
			if (dados.Empresa > 0)
				sql += " and gpv.EMPRESA = :Empresa";

			if (dados.Revenda > 0)
				sql += " and gpv.REVENDA = :Revenda";

			if (dados.ValMeta > 0)
				sql += " and gpv.VAL_META = :ValMeta";

			if (dados.PercentualPecas > 0)
				sql += " and gpv.PECENTUAL_PECAS = :PercentualPecas";

			if (dados.PercentualServicos > 0)
				sql += " and gpv.PECENTUAL_SERVICOS = :PercentualServicos";

			if (dados.QtdMecanicos > 0)
				sql += " and gpv.QTD_MECANICOS = :QtdMecanicos";

			if (dados.ValMetaMecanicos > 0)
				sql += " and gpv.VAL_META_MECANICOS = :ValMetaMecanicos";

			if (dados.QtdVendedores > 0)
				sql += " and gpv.QTD_VENDEDORES = :QtdVendedores";

			if (dados.ValMetaVendedores > 0)
				sql += " and gpv.VAL_META_VENDEDORES = :ValMetaVendedores";

			if (dados.QtdVeiculos > 0)
				sql += " and gpv.QTD_VEICULOS = :QtdVeiculos";

			if (dados.QtdVeiculosMkt > 0)
				sql += " and gpv.QTD_VEICULOS_MKT = :QtdVeiculosMkt";

			if (dados.PercentualRoyalties > 0)
				sql += " and gpv.PECENTUAL_ROYALTIES = :PercentualRoyalties";

            // Year-months are written straight into the SQL as yyyyMM integers, not bound as
            // parameters. A start in the third month of year Y and an end in its eleventh month
            // give "BETWEEN Y03 and Y11". When only one bound is set, the filter becomes an
            // equality on that single month.
            if (dados.AnoMesIni != null && dados.AnoMesFinal != null)
			{
				sql += $" and (gpv.ANO_MES BETWEEN {dados.AnoMesIni.Value:yyyyMM} and {dados.AnoMesFinal.Value:yyyyMM})";
			}
			else if (dados.AnoMesIni != null)
			{
				sql += $" and gpv.ANO_MES = {dados.AnoMesIni.Value:yyyyMM} ";
			}
			else if (dados.AnoMesFinal != null)
			{
				sql += $" and gpv.ANO_MES = {dados.AnoMesFinal.Value:yyyyMM} ";
			}

			return sql;
		}

		/// <summary>
		/// With exbibeErro true, an existing row for the same company, branch and month raises an
		/// error. With it false, the request is returned unchanged and nothing is inserted, which
		/// lets the yearly duplication skip months that already exist.
		/// </summary>
		public GerPosicaoVendasModelRequest CriaRegistroGerPosicaoVendas(GerPosicaoVendasModelRequest registro, IDbTransaction transaction = null, bool exbibeErro = true)
		{
			GerPosicaoVendasRequestPaginadoModel dadosVerificar = new();
			dadosVerificar.Empresa = registro.Empresa;
			dadosVerificar.Revenda = registro.Revenda;
			// Only AnoMesIni is set, so the builder filters on that exact month.
			dadosVerificar.AnoMesIni = registro.AnoMes;

			if (exbibeErro)
			{
                if ((ObterListaGerPosicaoVendas(dadosVerificar)?.Count ?? 0) > 0)
                    throw new BeltaroParametrosRequestInvalidos("Registro já existe para o mês/ano informado.");
            }
			else
			{
                if ((ObterListaGerPosicaoVendas(dadosVerificar)?.Count ?? 0) > 0)
                    return registro;
            }

			// The Id is never taken from the request. It comes from FuncoesGerais' next-number
			// lookup on the table's ID column, within the given transaction.
			GerPosicaoVendasModel Model = new GerPosicaoVendasModel
			{
				Id = funcoesGerais.BuscaProximoNumeroTran(1, 1, "GER_POSICAO_VENDAS", "ID", 1, "", 0, transaction),
				Empresa = registro.Empresa,
				Revenda = registro.Revenda,
				AnoMes = registro.AnoMes.ToString("yyyyMM").ToInt(),
				PercentualPecas = registro.PercentualPecas,
				PercentualRoyalties = registro.PercentualRoyalties,
				ValMeta = registro.ValMeta,
				QtdVendedores = registro.QtdVendedores,
				PercentualServicos = registro.PercentualServicos,
				QtdMecanicos = registro.QtdMecanicos,
				QtdVeiculos = registro.QtdVeiculos,
				QtdVeiculosMkt = registro.QtdVeiculosMkt,
				ValMetaMecanicos = registro.ValMetaMecanicos,
				ValMetaVendedores = registro.ValMetaVendedores
			};

			string sql = @"INSERT INTO GER_POSICAO_VENDAS (
					ID,
					EMPRESA,
					REVENDA,
					ANO_MES,
					VAL_META,
					PECENTUAL_PECAS,
					PECENTUAL_SERVICOS,
					QTD_MECANICOS,
					VAL_META_MECANICOS,
					QTD_VENDEDORES,
					VAL_META_VENDEDORES,
					QTD_VEICULOS,
					QTD_VEICULOS_MKT,
					PECENTUAL_ROYALTIES)
					VALUES (
					:Id,
					:Empresa,
					:Revenda,
					:AnoMes,
					:ValMeta,
					:PercentualPecas,
					:PercentualServicos,
					:QtdMecanicos,
					:ValMetaMecanicos,
					:QtdVendedores,
					:ValMetaVendedores,
					:QtdVeiculos,
					:QtdVeiculosMkt,
					:PercentualRoyalties)";

			DbContext.Execute(sql, Model, transaction);

			// Returns the incoming request, not the inserted model, so the caller does not receive
			// the generated Id.
			return registro;
		}

		/// <summary>
		/// The uniqueness check ignores the row being edited, so saving a record without changing
		/// its company, branch or month does not count as a conflict.
		/// </summary>
		public string AlteraRegistroGerPosicaoVendas(GerPosicaoVendasModelRequest registro, GerPosicaoVendasBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			List<GerPosicaoVendasModel> listaPosVendas = ObterListaGerPosicaoVendas(new GerPosicaoVendasRequestPaginadoModel
			{
				Empresa = registro.Empresa,
				Revenda = registro.Revenda,
				AnoMesIni = registro.AnoMes
			});

			// A conflict is any other row with the same company, branch and month; a null list
			// counts as no conflict.
			if (listaPosVendas?.Where(x => x.Id != identificadorRegistro.Id)?.Count() > 0)
				throw new BeltaroParametrosRequestInvalidos("Registro já existe para o mês/ano informado.");

			GerPosicaoVendasModel model = new GerPosicaoVendasModel
			{
				Id = registro.Id,
				Empresa = registro.Empresa,
				Revenda = registro.Revenda,
				AnoMes = registro.AnoMes.ToString("yyyyMM").ToInt(),
				PercentualPecas = registro.PercentualPecas,
				PercentualRoyalties = registro.PercentualRoyalties,
				ValMeta = registro.ValMeta,
				QtdVendedores = registro.QtdVendedores,
				PercentualServicos = registro.PercentualServicos,
				QtdMecanicos = registro.QtdMecanicos,
				QtdVeiculos = registro.QtdVeiculos,
				QtdVeiculosMkt = registro.QtdVeiculosMkt,
				ValMetaMecanicos = registro.ValMetaMecanicos,
				ValMetaVendedores = registro.ValMetaVendedores
			};

			string sql = @"UPDATE GER_POSICAO_VENDAS SET 
						ID = :Id,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						ANO_MES = :AnoMes,
						VAL_META = :ValMeta,
						PECENTUAL_PECAS = :PercentualPecas,
						PECENTUAL_SERVICOS = :PercentualServicos,
						QTD_MECANICOS = :QtdMecanicos,
						VAL_META_MECANICOS = :ValMetaMecanicos,
						QTD_VENDEDORES = :QtdVendedores,
						VAL_META_VENDEDORES = :ValMetaVendedores,
						QTD_VEICULOS = :QtdVeiculos,
						QTD_VEICULOS_MKT = :QtdVeiculosMkt,
						PECENTUAL_ROYALTIES = :PercentualRoyalties
					WHERE
						ID = :OriginalId";

			try
			{
				// The result message depends on the number of affected rows: zero means no row
				// matched the identifier. Any database error is rethrown as a BeltaroException
				// with code 412 and the original exception text appended to the message.
				if (DbContext.Execute(sql, new GerPosicaoVendasUpdateModel(model, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";
				else
					return "Nenhum registro foi atualizado";
			}
			catch (Exception e)
			{
				throw new MelveLin.ExceptionManager.BeltaroException("Erro ao atualizar registro na tabela 'GER_POSICAO_VENDAS'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
			}
		}

		/// <summary>
		/// Returns a message with the count of deleted rows, or a "none deleted" message when no
		/// row has that Id. Errors are wrapped with code 412, as in the update.
		/// </summary>
		public string ExcluiRegistroGerPosicaoVendas(long Id, IDbTransaction transaction = null)
		{
			string sql = @"DELETE FROM GER_POSICAO_VENDAS WHERE ID = :Id";

			try
			{
				int qtdRegistro = DbContext.Execute(sql, new GerPosicaoVendasModel { Id = Id }, transaction);
				if (qtdRegistro > 0)
					return qtdRegistro + " registro(s) excluído(s) com sucesso";
				else
					return "Nenhum registro foi excluído.";
			}
			catch (Exception e)
			{
				throw new MelveLin.ExceptionManager.BeltaroException("Erro ao excluir registro na tabela 'GER_POSICAO_VENDAS'." + e.ToString(), null, 412);
			}
		}

		/// <summary>
		/// Ids of zero or less are rejected before any query. The source row is read again on every
		/// call, including each recursive call made while projecting a year.
		/// </summary>
		public GerPosicaoVendasModelRequest DuplicarRegistroPosicaoVendas(DuplicarPosicaoVendasRequest registro, IDbTransaction transaction = null, bool exbibeErro = true)
		{
			if (registro.Id <= 0)
				throw new BeltaroParametrosRequestInvalidos("Id do registro a ser duplicado não informado.");

			GerPosicaoVendasModel buscaRegistroOriginal = ObterRegistroGerPosicaoVendas(new GerPosicaoVendasBaseModel { Id = registro.Id });
			if (buscaRegistroOriginal == null)
				throw new BeltaroParametrosRequestInvalidos("Posição de Vendas não encontrado pelo Id informado.");

			// A null ProjetarAno counts as false and takes the single-month path.
			if (registro.ProjetarAno ?? false)
			{
				GerPosicaoVendasRequestPaginadoModel dadosVerificar = new();
				dadosVerificar.Empresa = buscaRegistroOriginal.Empresa;
				dadosVerificar.Revenda = buscaRegistroOriginal.Revenda;
				dadosVerificar.AnoMesIni = new DateTime(registro.AnoMes.Year, 1, 1);
				// The check covers the first through the twelfth month of the target year. With
				// twelve or more rows for that year, every month is taken and the request is
				// rejected.
				dadosVerificar.AnoMesFinal = new DateTime(registro.AnoMes.Year, 12, 1);

				if ((ObterListaGerPosicaoVendas(dadosVerificar)?.Count ?? 0) >= 12)
					throw new BeltaroParametrosRequestInvalidos("Registro já existe para o mês/ano informado.");

				DuplicarPosicaoVendasRequest requestDuplica = (DuplicarPosicaoVendasRequest)registro.Clone();
				GerPosicaoVendasModelRequest model = new GerPosicaoVendasModelRequest();
				// ProjetarAno is reset to false on each pass so the recursive call creates one
				// month instead of projecting again. exbibeErro false lets months that already
				// exist be skipped silently while the rest are filled.
				for (int iMes = 1; iMes <= 12; iMes++)
				{
					requestDuplica.ProjetarAno = false;
					requestDuplica.AnoMes = new DateTime(registro.AnoMes.Year, iMes, 1);

					model = DuplicarRegistroPosicaoVendas(requestDuplica, transaction, false);
				}

				// Returns the request built for the last month processed, the twelfth.
				return model;
			}

			// Every value except the year-month is copied from the source row. The Id copied here
			// is not used by the insert, which generates a new one.
			GerPosicaoVendasModelRequest Model = new GerPosicaoVendasModelRequest
			{
				Id = buscaRegistroOriginal.Id,
				Empresa = buscaRegistroOriginal.Empresa,
				Revenda = buscaRegistroOriginal.Revenda,
				AnoMes = registro.AnoMes,
				PercentualPecas = buscaRegistroOriginal.PercentualPecas,
				PercentualRoyalties = buscaRegistroOriginal.PercentualRoyalties,
				ValMeta = buscaRegistroOriginal.ValMeta,
				QtdVendedores = buscaRegistroOriginal.QtdVendedores,
				PercentualServicos = buscaRegistroOriginal.PercentualServicos,
				QtdMecanicos = buscaRegistroOriginal.QtdMecanicos,
				QtdVeiculos = buscaRegistroOriginal.QtdVeiculos,
				QtdVeiculosMkt = buscaRegistroOriginal.QtdVeiculosMkt,
				ValMetaMecanicos = buscaRegistroOriginal.ValMetaMecanicos,
				ValMetaVendedores = buscaRegistroOriginal.ValMetaVendedores
			};

			// exbibeErro is passed on, so a direct single-month duplication into a month that
			// already exists raises the "already exists" error.
			return CriaRegistroGerPosicaoVendas(Model, transaction, exbibeErro);
		}
	}
}
