/*
 * Keeps VEI_TAXA_CAPA rows, reading, inserting, updating and deleting them by company and code.
 * Every read uses the shared column list from GetSelectString. Each write that affects a row also
 * records a change log through FuncoesGerais.GravaLogAlteracao, with the operation letter "I", "A"
 * or "E" and a key such as "1-25" built from company and code. Update and delete first read the
 * current row, so the log can carry the state before the change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Veiculos;

namespace MelveLin.Veiculos.Modulos
{
	public class VeiTaxaCapaModulo : BaseModulo
	{
		private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
		public VeiTaxaCapaModulo() : this(null)
		{
		}
		
		public VeiTaxaCapaModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}
		
		/// <summary>
		/// Returns the column list aliased to the model property names. It ends in a space so
		/// callers can append a WHERE clause directly.
		/// </summary>
		public static string GetSelectString()
		{
			return @"SELECT 
						EMPRESA Empresa,
						CODIGO Codigo,
						FINANCEIRA Financeira,
						TIPO Tipo,
						NOVO_USADO NovoUsado,
						ANO_VEICULO_INI AnoVeiculoIni,
						ANO_VEICULO_FIM AnoVeiculoFim,
						PERC_ENTRADA PercEntrada,
						REGRA_COMISSAO RegraComissao,
						VAL_COMISSAO ValComissao,
						COD_TABELA_FIN CodTabelaFin,
						CARENCIA Carencia,
						TIPO_PESSOA TipoPessoa,
						TIPO_VENDA TipoVenda,
						TAC Tac
					FROM VEI_TAXA_CAPA ";
		}
		
		/// <summary>
		/// Lists every rate header of one company in the database's order, because no ORDER BY is
		/// added.
		/// </summary>
		public List<VeiTaxaCapaModel> ObterListaVeiTaxaCapa(int empresa, IDbTransaction transaction = null)
		{	
			var query = GetSelectString()
				+ " WHERE EMPRESA = :empresa ";
			return DbContext.ObterLista<VeiTaxaCapaModel>(query, new { empresa = empresa}, transaction);
		}

		
		public VeiTaxaCapaModel ObterRegistroVeiTaxaCapa(VeiTaxaCapaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var query = GetSelectString()
				+ " WHERE EMPRESA = :Empresa AND CODIGO = :Codigo";

			return DbContext.Obter<VeiTaxaCapaModel>(query, identificadorRegistro, transaction);
		}

		
		/// <summary>
		/// Writes the log only when the insert affected a row. It passes the new record as both the
		/// before and the after state.
		/// </summary>
		public string CriaRegistroVeiTaxaCapa(VeiTaxaCapaModel registro, IDbTransaction transaction = null)
		{
			var query = @"INSERT INTO VEI_TAXA_CAPA (
					EMPRESA,
					CODIGO,
					FINANCEIRA,
					TIPO,
					NOVO_USADO,
					ANO_VEICULO_INI,
					ANO_VEICULO_FIM,
					PERC_ENTRADA,
					REGRA_COMISSAO,
					VAL_COMISSAO,
					COD_TABELA_FIN,
					CARENCIA,
					TIPO_PESSOA,
					TIPO_VENDA,
					TAC)
					VALUES (
					:Empresa,
					:Codigo,
					:Financeira,
					:Tipo,
					:NovoUsado,
					:AnoVeiculoIni,
					:AnoVeiculoFim,
					:PercEntrada,
					:RegraComissao,
					:ValComissao,
					:CodTabelaFin,
					:Carencia,
					:TipoPessoa,
					:TipoVenda,
					:Tac)";
			
			if (DbContext.Execute(query, registro, transaction) > 0)
			{
				_funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "I", "VEI_TAXA_CAPA", $"{registro.Empresa}-{registro.Codigo}", registro, registro);

				return "Registro gravado com sucesso";
			}
			else
			{
				return "Nenhum registro foi gravado";
			}
		}

		
		public string AlteraRegistroVeiTaxaCapa(VeiTaxaCapaModel registro, VeiTaxaCapaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Reads the current row before the update so the log gets the old and the new state.
			// This read is not given the transaction.
			var registroTaxa = DbContext.Obter<VeiTaxaCapaModel>(GetSelectString() + " where EMPRESA = :empresa and CODIGO = :codigo", new { empresa = identificadorRegistro.Empresa, codigo = identificadorRegistro.Codigo});
			// EMPRESA and CODIGO are among the columns set, so the key can change. The WHERE
			// clause uses the Original parameters, so the row is found by its old key.
			var query = @"UPDATE VEI_TAXA_CAPA SET 
						EMPRESA = :Empresa,
						CODIGO = :Codigo,
						FINANCEIRA = :Financeira,
						TIPO = :Tipo,
						NOVO_USADO = :NovoUsado,
						ANO_VEICULO_INI = :AnoVeiculoIni,
						ANO_VEICULO_FIM = :AnoVeiculoFim,
						PERC_ENTRADA = :PercEntrada,
						REGRA_COMISSAO = :RegraComissao,
						VAL_COMISSAO = :ValComissao,
						COD_TABELA_FIN = :CodTabelaFin,
						CARENCIA = :Carencia,
						TIPO_PESSOA = :TipoPessoa,
						TIPO_VENDA = :TipoVenda,
						TAC = :Tac
					WHERE
						EMPRESA = :OriginalEmpresa
					AND CODIGO = :OriginalCodigo";

			try
			{
				// VeiTaxaCapaUpdateModel joins the new values and the identifier into one
				// parameter object for the Original bindings.
				if (DbContext.Execute(query, new VeiTaxaCapaUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					_funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "A", "VEI_TAXA_CAPA", $"{registro.Empresa}-{registro.Codigo}", registroTaxa, registro);

					return "Registro atualizado com sucesso";
				}
				else
				{
					return "Nenhum registro foi atualizado";
				}
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_TAXA_CAPA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
			}
		}

		
		/// <summary>
		/// Reads the row before deleting it, so the log keeps its contents. The same object goes in
		/// as both the before and the after state, and the log is written only when a row was
		/// deleted.
		/// </summary>
		public string ExcluiRegistroVeiTaxaCapa(int Empresa, int Codigo, IDbTransaction transaction = null)
		{
			var taxaCapa = DbContext.Obter<VeiTaxaCapaModel>(GetSelectString() + " where EMPRESA = :Empresa and CODIGO = :Codigo", new { Empresa = Empresa, Codigo = Codigo});
			var query = @"DELETE FROM VEI_TAXA_CAPA WHERE EMPRESA = :Empresa
					AND CODIGO = :Codigo";

			try
			{
                int linhasAfetadas = DbContext.Execute(query, new VeiTaxaCapaModel() { Empresa = Empresa, Codigo = Codigo }, transaction, true, false);

                if (linhasAfetadas > 0)
                {
                    _funcoesGerais.GravaLogAlteracao(Empresa, 1, "E", "VEI_TAXA_CAPA", $"{Empresa}-{Codigo}", taxaCapa, taxaCapa);
                    return linhasAfetadas.ToString() + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_TAXA_CAPA'." + ex.ToString());
			}
		}
	}
}
