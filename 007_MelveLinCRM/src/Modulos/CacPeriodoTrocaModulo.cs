/*
 * Maintains CAC_PERIODO_TROCA rows, each holding a period (TIPO_PERIODO, PERIODO,
 * VERIFICA_KM_VEICULO) for an empresa/revenda and, optionally, for a MARCA, MODELO, FAMILIA or
 * FAMILIA_GRUPO. Listing, single-row reads, inserts, updates and deletes go through the inherited
 * DbContext with named :parameters and an optional caller transaction. BuscaPeriodoTroca picks the
 * single row that best fits a vehicle's attributes, preferring the most specific level that
 * matches. SelRegistroPeriodoTroca instead configures and runs a SelRegistro selection over the
 * same table.
 */
using Dapper;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.CRM.Modulos
{
	public class CacPeriodoTrocaModulo : BaseModulo
	{
		public CacPeriodoTrocaModulo() : this(null) { }

		public CacPeriodoTrocaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		
		public List<CacPeriodoTrocaModel> ObterListaCacPeriodoTroca(int empresa, int revenda, IDbTransaction transaction = null)
		{
			string commandText = @"SELECT 
						PERIODO_TROCA PeriodoTroca,
						EMPRESA Empresa,
						REVENDA Revenda,
						DES_PERIODO DesPeriodo,
						MARCA Marca,
						MODELO Modelo,
						FAMILIA Familia,
						FAMILIA_GRUPO FamiliaGrupo,
						TIPO_PERIODO TipoPeriodo,
						PERIODO Periodo,
						VERIFICA_KM_VEICULO VerificaKmVeiculo
					FROM CAC_PERIODO_TROCA
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			return DbContext.ObterLista<CacPeriodoTrocaModel>(commandText,
				new { empresa, revenda },
				transaction);
		}

	
		/// <summary>
		/// The key is PERIODO_TROCA plus EMPRESA and REVENDA, read from the same-named properties
		/// of identificadorRegistro.
		/// </summary>
		public CacPeriodoTrocaModel ObterRegistroCacPeriodoTroca(CacPeriodoTrocaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string commandText = @"SELECT 
						PERIODO_TROCA PeriodoTroca,
						EMPRESA Empresa,
						REVENDA Revenda,
						DES_PERIODO DesPeriodo,
						MARCA Marca,
						MODELO Modelo,
						FAMILIA Familia,
						FAMILIA_GRUPO FamiliaGrupo,
						TIPO_PERIODO TipoPeriodo,
						PERIODO Periodo,
						VERIFICA_KM_VEICULO VerificaKmVeiculo
					FROM CAC_PERIODO_TROCA 
					WHERE 
						PERIODO_TROCA = :PeriodoTroca
					AND EMPRESA = :Empresa
					AND REVENDA = :Revenda";
			return DbContext.Obter<CacPeriodoTrocaModel>(commandText, identificadorRegistro, transaction);
		}

	
		/// <summary>
		/// Every column, including the PERIODO_TROCA key, is bound from registro, so the caller
		/// must supply the key value because nothing here generates it.
		/// </summary>
		public string CriaRegistroCacPeriodoTroca(CacPeriodoTrocaModel registro, IDbTransaction transaction = null)
		{
			string commandText = @"INSERT INTO CAC_PERIODO_TROCA (
					PERIODO_TROCA,
					EMPRESA,
					REVENDA,
					DES_PERIODO,
					MARCA,
					MODELO,
					FAMILIA,
					FAMILIA_GRUPO,
					TIPO_PERIODO,
					PERIODO,
					VERIFICA_KM_VEICULO)
					VALUES (
					:PeriodoTroca,
					:Empresa,
					:Revenda,
					:DesPeriodo,
					:Marca,
					:Modelo,
					:Familia,
					:FamiliaGrupo,
					:TipoPeriodo,
					:Periodo,
					:VerificaKmVeiculo)";
			int i = DbContext.Execute(commandText, registro, transaction);
			if (i > 0)
			{
				return $"Registro gravado com sucesso";
			}
			return $"Nenhum registro foi gravado";
		}
		

		/// <summary>
		/// The SET list can change the key columns themselves. For that reason the row is located
		/// by the Original* parameters, which come from identificadorRegistro, while the new values
		/// come from registro.
		/// </summary>
		public string AlteraRegistroCacPeriodoTroca(CacPeriodoTrocaModel registro, CacPeriodoTrocaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string commandText = @"UPDATE CAC_PERIODO_TROCA SET 
						PERIODO_TROCA = :PeriodoTroca,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						DES_PERIODO = :DesPeriodo,
						MARCA = :Marca,
						MODELO = :Modelo,
						FAMILIA = :Familia,
						FAMILIA_GRUPO = :FamiliaGrupo,
						TIPO_PERIODO = :TipoPeriodo,
						PERIODO = :Periodo,
						VERIFICA_KM_VEICULO = :VerificaKmVeiculo
					WHERE
						PERIODO_TROCA = :OriginalPeriodoTroca
					AND EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda";

			try
			{
				// Both models are merged into one parameter object because the statement needs the
				// new key and the original key under different names at the same time.
				var modelo = new CacPeriodoTrocaUpdateModel(registro, identificadorRegistro);
				var total = DbContext.Execute(commandText, modelo, transaction);
				if (total > 0)
				{
					return $"Registro atualizado com sucesso";
				}
				return $"Nenhum registro foi atualizado";
			}
			catch(Exception ex)
			{
				throw new BeltaroException($"Erro ao atualizar registro na tabela 'CAC_PERIODO_TROCA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex);
			}
		}
		

		/// <summary>
		/// Deletes by the full key. Any failure is wrapped in BeltaroException, with the original
		/// exception's text appended to the message.
		/// </summary>
		public string ExcluiRegistroCacPeriodoTroca(int PeriodoTroca, int Empresa, int Revenda, IDbTransaction transaction = null)
		{
			string commandText = @"DELETE FROM CAC_PERIODO_TROCA WHERE PERIODO_TROCA = :PeriodoTroca
					AND EMPRESA = :Empresa
					AND REVENDA = :Revenda";

			try
			{
				var total = DbContext.Execute(commandText, new CacPeriodoTrocaModel { PeriodoTroca=PeriodoTroca,Empresa=Empresa,Revenda=Revenda }, transaction);
				if (total > 0)
				{
					return $"{total} registro(s) excluído(s) com sucesso";
				}
				return $"Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException($"Erro ao excluir registro na tabela 'CAC_PERIODO_TROCA'." + ex);
			}
		} 

		/// <summary>
		/// The filter must also carry Empresa and Revenda, because those two are always bound.
		/// Example: a vehicle with Modelo "M1" and Marca "B", where the table holds one row for
		/// MODELO M1 and one row with only MARCA B. Both rows pass the WHERE, the CASE ranks them 1
		/// and 4, and so the MODELO row is returned. Within one level, the lowest PERIODO_TROCA
		/// comes first.
		/// </summary>
		public CacPeriodoTrocaModel BuscaPeriodoTroca(FiltroPeriodoTrocaModel filtro, IDbTransaction transaction = null)
		{
			// An empty or null filter value turns its comparison into one that is never true, and
			// no bind parameter is used for it. For example, with no Modelo given, the first
			// branch matches no row. With no Marca given, the last branch keeps the rule that names
			// no level at all.
			string isNull = " IS NULL AND 1 = 0 ";
			// Each fragment is placed after a column name in the WHERE branches below. Only the
			// choice of SQL text is interpolated, while the filter values themselves still travel
			// as bind parameters.
			string sqlMarca = string.IsNullOrEmpty(filtro.Modelo) ? isNull : " = :Modelo ";
			string sqlFamilia = string.IsNullOrEmpty(filtro.Familia) ? isNull : " = :Familia ";
			string sqlGrupoFamilia = string.IsNullOrEmpty(filtro.FamiliaGrupo) ? isNull : " = :FamiliaGrupo ";
			string sqlModelo = string.IsNullOrEmpty(filtro.Marca) ? " is null " : " = :Marca ";

			string commandText = $@"SELECT PERIODO_TROCA PeriodoTroca,
							   EMPRESA Empresa,
							   REVENDA Revenda,
							   DES_PERIODO DesPeriodo,
							   MARCA Marca,
							   MODELO Modelo,
							   FAMILIA Familia,
							   FAMILIA_GRUPO FamiliaGrupo,
							   TIPO_PERIODO TipoPeriodo,
							   PERIODO Periodo,
							   VERIFICA_KM_VEICULO VerificaKmVeiculo
					FROM CAC_PERIODO_TROCA 
					WHERE EMPRESA = :Empresa
					  AND REVENDA = :Revenda
					  AND ((MODELO {sqlMarca})
						OR (MODELO IS NULL AND FAMILIA {sqlFamilia})
						OR (MODELO IS NULL AND FAMILIA IS NULL AND FAMILIA_GRUPO {sqlGrupoFamilia})
						OR (MODELO IS NULL AND FAMILIA IS NULL AND FAMILIA_GRUPO IS NULL AND MARCA {sqlModelo}))
					ORDER BY CASE WHEN MODELO IS NOT NULL THEN 1
								  WHEN FAMILIA IS NOT NULL THEN 2
								  WHEN FAMILIA_GRUPO IS NOT NULL THEN 3
								  ELSE 4 END, PERIODO_TROCA ";
			// The OR branches can match several rows, so they are ranked from the most specific
			// level and only the first one is returned.
			return DbContext.Obter<CacPeriodoTrocaModel>(commandText, filtro, transaction);
		}
		/// <summary>
		/// The query is not restricted by empresa or revenda, so the selection lists every period
		/// in the table, ordered by PERIODO_TROCA. Only the Selecionados property of filtro is
		/// used.
		/// </summary>
		public SelRegistro SelRegistroPeriodoTroca(BuscaSelRegistro filtro, bool multiplaEscolha)
		{
			SelRegistro selRegistro = new SelRegistro();

			selRegistro.fChaveTipoString = false;
			selRegistro.fSeparadorCampo = ".";
			selRegistro.fSeparadorRegistro = ",";
			// The key and description captions are the same strings used in Colunas.
			selRegistro.fCampoChave = "Período";
			selRegistro.fCampoDescricao = "Descrição";
			selRegistro.Colunas = new string[] { "Período", "Descrição" };

			selRegistro.fCommandText = @" select PERIODO_TROCA, DES_PERIODO 
									from CAC_PERIODO_TROCA
									order by 1 ";

			selRegistro.fIndice = 0;
			selRegistro.fMultiplaEscolha = multiplaEscolha;
			selRegistro.fSelecionados = filtro.Selecionados;

			// execute() is called only after every setting has been assigned, including the
			// preselected values.
			selRegistro.execute();

			return selRegistro;
		}
	}
}
