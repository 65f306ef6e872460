/*
 * Looks up the FAT_MOVIMENTO_VEICULO row for the current vehicle's output invoice and returns it
 * as a FatMovimentoSaidaVeiculo. The key is built from the vehicle's NFSaida fields, and the query
 * runs through the shared Conexao instance. The method depends on Veiculo already being set on
 * this partial class, since every filter value is read from it.
 */
using Dapper;
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiculoCompartilhadoModulo : BaseModulo, IVeiculoCompartilhadoModulo
    {
		/// <summary>
		/// All seven key columns are matched by equality, so the lookup targets a single invoice
		/// line for this vehicle.
		/// </summary>
		public FatMovimentoSaidaVeiculo LerMovimentoSaidaVeiculo()
		{
			try
			{
				// Null numeric keys become 0 and null strings become '' in the SQL. Single quotes
				// are doubled, so a series "A'1" is written as 'A''1'. Aliases rename underscored
				// columns to PascalCase names.
				var sql = $@" select EMPRESA,
                                        REVENDA,
                                        TIPO_TRANSACAO TipoTransacao,
                                        NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                        SERIE_NOTA_FISCAL SerieNotaFiscal,
                                        CONTADOR,
                                        VEICULO,
                                        VAL_DEVERIA ValDeveria,
                                        VAL_ICMS ValIcms,
                                        VAL_ICMS_PARTIL_UF_REM ValIcmsPartilUfRem,
                                        VAL_ICMS_PARTIL_UF_DEST ValIcmsPartilUfDest
                                from FAT_MOVIMENTO_VEICULO
                                where EMPRESA = {Veiculo.EmpresaNFSaida.GetValueOrDefault(0)}
                                    and REVENDA = {Veiculo.RevendaNFSaida.GetValueOrDefault(0)}
                                    and TIPO_TRANSACAO = '{Veiculo.TipoTransacaoNFSaida?.Replace("'", "''")}'
                                    and NUMERO_NOTA_FISCAL = {Veiculo.NumeroNotaNFSaida.GetValueOrDefault(0)}
                                    and SERIE_NOTA_FISCAL = '{Veiculo.SerieNotaFiscalNFSaida?.Replace("'", "''")}'
                                    and CONTADOR = {Veiculo.ContadorNFSaida.GetValueOrDefault(0)}
                                    and VEICULO = '{Veiculo.Veiculo?.Replace("'", "''")}'";

				// Returns the mapped row produced by Obter for this query.
				return Conexao.GetInstance().Obter<FatMovimentoSaidaVeiculo>(sql, true);
			}
			catch (Exception ex)
			{
				// Any failure is rethrown as BeltaroException naming the vehicle and carrying the
				// original message.
				throw new BeltaroException(
					"Falha ao buscar movimentação de saída do veículo: "
					+ Veiculo.Veiculo + " (FAT_MOVIMENTO_VEICULO). " + ex.Message);
			}
		}
	}
}
