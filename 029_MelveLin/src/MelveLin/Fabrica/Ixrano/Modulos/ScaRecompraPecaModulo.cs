/*
 * Reads, inserts, updates and deletes rows of the SCA_RECOMPRA_PECA table through the DbContext
 * inherited from BaseModulo, mapping each column to a ScaRecompraPecaModel property by SQL alias.
 * Every statement uses colon-prefixed named bind parameters, so the object passed next to the SQL
 * must expose properties with exactly those names. A row is identified by EMPRESA, REVENDA,
 * SCA_PEDIDO and SEQUENCIA_ITEM together. Each method takes an optional transaction that goes
 * straight to DbContext, letting callers group operations. Writes return a Portuguese status
 * string rather than a bare count.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;


namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaRecompraPecaModulo: BaseModulo		
	{		
		/// <summary>
		/// Delegates to the context-taking constructor with null, so no context is supplied
		/// explicitly.
		/// </summary>
		public ScaRecompraPecaModulo() : this(null) { }
		public ScaRecompraPecaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// Returns the whole table with no filter; the empty anonymous object means the query binds
		/// no parameters.
		/// </summary>
		public List<ScaRecompraPecaModel> ObterListaScaRecompraPeca(System.Data.IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CAB_RECOMPRA_PECAS CabRecompraPecas,
						DATA_REC DataRec,
						HORA_REC HoraRec,
						MUNICIPIO Municipio,
						UF Uf,
						MES_ANO_REF MesAnoRef,
						SCA_PEDIDO ScaPedido,
						CAB_ESP_01 CabEsp01,
						CAB_ESP_02 CabEsp02,
						CAB_ESP_03 CabEsp03,
						CAB_ESP_04 CabEsp04,
						SEQUENCIA_ITEM SequenciaItem,
						ITEM_ESTOQUE ItemEstoque,
						DES_ITEM_ESTOQUE DesItemEstoque,
						PESO_ITEM PesoItem,
						CAB_ESP_05 CabEsp05,
						QUANTIDADE Quantidade,
						VAL_UNITARIO ValUnitario,
						ALIQUOTA_ICMS AliquotaIcms,
						VAL_PECA ValPeca,
						VAL_ICMS ValIcms
					FROM SCA_RECOMPRA_PECA ";

			return DbContext.ObterLista<ScaRecompraPecaModel>(sql, new { }, transaction);
		}

		/// <summary>
		/// nameof(empresa) renders as ":empresa", which binds to the anonymous object's empresa
		/// property, so renaming the parameter keeps both in step. Example: empresa 1, revenda 2
		/// gives WHERE EMPRESA = :empresa AND REVENDA = :revenda bound to 1 and 2.
		/// </summary>
		public List<ScaRecompraPecaModel> ObterListaScaRecompraPeca(int empresa, int revenda, IDbTransaction transaction = null)
		{
			var sql = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CAB_RECOMPRA_PECAS CabRecompraPecas,
						DATA_REC DataRec,
						HORA_REC HoraRec,
						MUNICIPIO Municipio,
						UF Uf,
						MES_ANO_REF MesAnoRef,
						SCA_PEDIDO ScaPedido,
						CAB_ESP_01 CabEsp01,
						CAB_ESP_02 CabEsp02,
						CAB_ESP_03 CabEsp03,
						CAB_ESP_04 CabEsp04,
						SEQUENCIA_ITEM SequenciaItem,
						ITEM_ESTOQUE ItemEstoque,
						DES_ITEM_ESTOQUE DesItemEstoque,
						PESO_ITEM PesoItem,
						CAB_ESP_05 CabEsp05,
						QUANTIDADE Quantidade,
						VAL_UNITARIO ValUnitario,
						ALIQUOTA_ICMS AliquotaIcms,
						VAL_PECA ValPeca,
						VAL_ICMS ValIcms
					FROM SCA_RECOMPRA_PECA
						 WHERE EMPRESA = :{nameof(empresa)} AND REVENDA = :{nameof(revenda)} ";

			return DbContext.ObterLista<ScaRecompraPecaModel>(sql, new { empresa, revenda }, transaction);
		}


		/// <summary>
		/// nameof(identificadorRegistro.Empresa) yields just "Empresa", so the identifier object
		/// itself supplies all four key values. Obter is used instead of ObterLista because the
		/// four columns select one record.
		/// </summary>
		public ScaRecompraPecaModel ObterRegistroScaRecompraPeca(ScaRecompraPecaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CAB_RECOMPRA_PECAS CabRecompraPecas,
						DATA_REC DataRec,
						HORA_REC HoraRec,
						MUNICIPIO Municipio,
						UF Uf,
						MES_ANO_REF MesAnoRef,
						SCA_PEDIDO ScaPedido,
						CAB_ESP_01 CabEsp01,
						CAB_ESP_02 CabEsp02,
						CAB_ESP_03 CabEsp03,
						CAB_ESP_04 CabEsp04,
						SEQUENCIA_ITEM SequenciaItem,
						ITEM_ESTOQUE ItemEstoque,
						DES_ITEM_ESTOQUE DesItemEstoque,
						PESO_ITEM PesoItem,
						CAB_ESP_05 CabEsp05,
						QUANTIDADE Quantidade,
						VAL_UNITARIO ValUnitario,
						ALIQUOTA_ICMS AliquotaIcms,
						VAL_PECA ValPeca,
						VAL_ICMS ValIcms
					FROM SCA_RECOMPRA_PECA 
					WHERE 
						EMPRESA = :{nameof(identificadorRegistro.Empresa)}
					AND REVENDA = :{nameof(identificadorRegistro.Revenda)}
					AND SCA_PEDIDO = :{nameof(identificadorRegistro.ScaPedido)}
					AND SEQUENCIA_ITEM = :{nameof(identificadorRegistro.SequenciaItem)}";
					
			return DbContext.Obter<ScaRecompraPecaModel>(sql, identificadorRegistro, transaction);
		}


		/// <summary>
		/// Writes all 23 columns from registro; the column list and VALUES list must stay in the
		/// same order, or values land in the wrong columns.
		/// </summary>
		public string CriaRegistroScaRecompraPeca(ScaRecompraPecaModel registro, IDbTransaction transaction = null)
        {
			var sql = $@"INSERT INTO SCA_RECOMPRA_PECA (
					EMPRESA,
					REVENDA,
					CAB_RECOMPRA_PECAS,
					DATA_REC,
					HORA_REC,
					MUNICIPIO,
					UF,
					MES_ANO_REF,
					SCA_PEDIDO,
					CAB_ESP_01,
					CAB_ESP_02,
					CAB_ESP_03,
					CAB_ESP_04,
					SEQUENCIA_ITEM,
					ITEM_ESTOQUE,
					DES_ITEM_ESTOQUE,
					PESO_ITEM,
					CAB_ESP_05,
					QUANTIDADE,
					VAL_UNITARIO,
					ALIQUOTA_ICMS,
					VAL_PECA,
					VAL_ICMS)
					VALUES (
					:{nameof(registro.Empresa)},
					:{nameof(registro.Revenda)},
					:{nameof(registro.CabRecompraPecas)},
					:{nameof(registro.DataRec)},
					:{nameof(registro.HoraRec)},
					:{nameof(registro.Municipio)},
					:{nameof(registro.Uf)},
					:{nameof(registro.MesAnoRef)},
					:{nameof(registro.ScaPedido)},
					:{nameof(registro.CabEsp01)},
					:{nameof(registro.CabEsp02)},
					:{nameof(registro.CabEsp03)},
					:{nameof(registro.CabEsp04)},
					:{nameof(registro.SequenciaItem)},
					:{nameof(registro.ItemEstoque)},
					:{nameof(registro.DesItemEstoque)},
					:{nameof(registro.PesoItem)},
					:{nameof(registro.CabEsp05)},
					:{nameof(registro.Quantidade)},
					:{nameof(registro.ValUnitario)},
					:{nameof(registro.AliquotaIcms)},
					:{nameof(registro.ValPeca)},
					:{nameof(registro.ValIcms)})";
					
			// Execute returns the affected row count; any positive count yields the success text
			// and zero yields the "nothing written" text. There is no try/catch here, so database
			// errors reach the caller unwrapped, unlike in the update and delete methods.
			var retorno = DbContext.Execute(sql, registro, transaction) > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
			
			return retorno;
        }


		/// <summary>
		/// Every column is overwritten, key columns included, so a row can be moved to new key
		/// values. The WHERE clause binds Original* names so the old key does not clash with the
		/// new values bound under Empresa, Revenda and the other property names.
		/// </summary>
		public string AlteraRegistroScaRecompraPeca(ScaRecompraPecaModel registro, ScaRecompraPecaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = $@"UPDATE SCA_RECOMPRA_PECA SET 
						EMPRESA = :{nameof(registro.Empresa)},
						REVENDA = :{nameof(registro.Revenda)},
						CAB_RECOMPRA_PECAS = :{nameof(registro.CabRecompraPecas)},
						DATA_REC = :{nameof(registro.DataRec)},
						HORA_REC = :{nameof(registro.HoraRec)},
						MUNICIPIO = :{nameof(registro.Municipio)},
						UF = :{nameof(registro.Uf)},
						MES_ANO_REF = :{nameof(registro.MesAnoRef)},
						SCA_PEDIDO = :{nameof(registro.ScaPedido)},
						CAB_ESP_01 = :{nameof(registro.CabEsp01)},
						CAB_ESP_02 = :{nameof(registro.CabEsp02)},
						CAB_ESP_03 = :{nameof(registro.CabEsp03)},
						CAB_ESP_04 = :{nameof(registro.CabEsp04)},
						SEQUENCIA_ITEM = :{nameof(registro.SequenciaItem)},
						ITEM_ESTOQUE = :{nameof(registro.ItemEstoque)},
						DES_ITEM_ESTOQUE = :{nameof(registro.DesItemEstoque)},
						PESO_ITEM = :{nameof(registro.PesoItem)},
						CAB_ESP_05 = :{nameof(registro.CabEsp05)},
						QUANTIDADE = :{nameof(registro.Quantidade)},
						VAL_UNITARIO = :{nameof(registro.ValUnitario)},
						ALIQUOTA_ICMS = :{nameof(registro.AliquotaIcms)},
						VAL_PECA = :{nameof(registro.ValPeca)},
						VAL_ICMS = :{nameof(registro.ValIcms)}
					WHERE
						EMPRESA = :{nameof(ScaRecompraPecaUpdateModel.OriginalEmpresa)}
					AND REVENDA = :{nameof(ScaRecompraPecaUpdateModel.OriginalRevenda)}
					AND SCA_PEDIDO = :{nameof(ScaRecompraPecaUpdateModel.OriginalScaPedido)}
					AND SEQUENCIA_ITEM = :{nameof(ScaRecompraPecaUpdateModel.OriginalSequenciaItem)}";

			try
			{
				// ScaRecompraPecaUpdateModel is built from both arguments so that one parameter
				// object carries the new values and the Original* key values.
				var retorno = DbContext.Execute(sql, new ScaRecompraPecaUpdateModel(registro, identificadorRegistro), transaction) > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
				return retorno;
			}
			catch (Exception ex)
			{
				// Any failure is rethrown as BeltaroException with ex.ToString() appended, so the
				// inner stack trace travels inside the message text.
				throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_RECOMPRA_PECA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex.ToString()}", "", null, 412, "", null);
			}
		}

		/// <summary>
		/// Bind names here are written literally rather than through nameof, so the model
		/// properties set on the next lines must keep the names Empresa, Revenda, ScaPedido and
		/// SequenciaItem. SequenciaItem is a string, unlike the three integer keys.
		/// </summary>
		public string ExcluiRegistroScaRecompraPeca(Int32 Empresa, Int32 Revenda, Int32 ScaPedido, string SequenciaItem, IDbTransaction transaction = null)
		{
			var sql = $@"DELETE FROM SCA_RECOMPRA_PECA WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND SCA_PEDIDO = :ScaPedido
					AND SEQUENCIA_ITEM = :SequenciaItem";
					
			try
			{
				// ScaRecompraPecaModel serves only as a parameter carrier; just the four key
				// properties are set.
				var linhasAfetadas = DbContext.Execute(sql, new ScaRecompraPecaModel { Empresa = Empresa, Revenda = Revenda, ScaPedido = ScaPedido, SequenciaItem = SequenciaItem }, transaction);
				// Example: deleting one matching row returns "1 registro(s) excluído(s) com
				// sucesso", and no match returns the "Nenhum" text instead of throwing.
				return linhasAfetadas > 0 ? $"{linhasAfetadas} registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				// Wraps the failure the same way as the update, but with a shorter constructor
				// argument list.
				throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_RECOMPRA_PECA'." + ex.ToString(), null, 412, "", null);
			}
		}
	}
}
