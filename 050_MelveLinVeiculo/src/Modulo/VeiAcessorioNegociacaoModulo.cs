/*
 * Reads and writes the accessory rows attached to a vehicle sales negotiation in
 * VEI_ACESSORIO_NEGOCIACAO, keyed by company, dealership, proposal and negotiation. Reads join the
 * accessory catalog in VEI_ACESSORIO for descriptions and minimum prices. Several methods take an
 * optional Conexao: when it is given, the SQL text is passed through MapeiaPropriedadesParaSQL
 * with the key values and run on that instance, and the transaction argument is ignored. Otherwise
 * the query runs through DbContext with named parameters. ImportarKitAcessorio builds on
 * CriaRegistroVeiAcessorioNegociacao to copy a kit's accessories into a negotiation.
 */
using Dapper;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using MelveLin.Utils;

namespace MelveLin.Veiculo.Modulo
{
	public class VeiAcessorioNegociacaoModulo : BaseModulo
	{
		public VeiAcessorioNegociacaoModulo() { }
		/// <summary>
		/// Hands the context to BaseModulo; the DbContext used below is what every query runs
		/// against when no Conexao is passed.
		/// </summary>
		public VeiAcessorioNegociacaoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// Returns a light view of the negotiation's accessories for display. SomarDesc is "Somado"
		/// only when SOMAR is 'S'; any other value, including null, gives "Não Somado". Rows whose
		/// accessory has no catalog entry are dropped by the inner join.
		/// </summary>
		public List<ObjetoAcessorioModel> ObterObjetosVeiAcessorioNegociacaoModel(int empresa, int revenda, int proposta, int negociacao, IDbTransaction transaction = null)
		{
			var query = @"SELECT 
							VAN.ACESSORIO,
							VA.DES_ACESSORIO as DesAcessorio,
							VAN.SOMAR as Somar,
							CASE  WHEN Somar = 'S' THEN 'Somado'
							ELSE 'Não Somado'
						    END AS SomarDesc,	
							VAN.VAL_ACESSORIO Valor,
							VA.VAL_MINIMO as ValorMinimo
							from VEI_ACESSORIO_NEGOCIACAO VAN
						    inner join VEI_ACESSORIO VA ON (VA.EMPRESA = VAN.EMPRESA and VA.ACESSORIO = VAN.ACESSORIO)
							WHERE 
								VAN.EMPRESA = :empresa AND 
								VAN.REVENDA = :revenda AND 
								VAN.PROPOSTA = :proposta AND 
								VAN.NEGOCIACAO = :negociacao";
			return DbContext.ObterLista<ObjetoAcessorioModel>(query, new
			{
				empresa,
				revenda,
				proposta,
				negociacao
			}, transaction);
		}

		/// <summary>
		/// Returns full accessory rows for one negotiation. With exigeItemEstoque true, accessories
		/// with no matching stock item are left out; with false they are returned with ItemEstoque
		/// and DescItem null.
		/// </summary>
		public List<VeiAcessorioNegociacaoModel> ObterListaVeiAcessorioNegociacao(int empresa, int revenda, int proposta, int negociacao, bool exigeItemEstoque = true, string somar = "", Conexao Conexao = null)
		{
			var query = @"SELECT 
							VAN.EMPRESA Empresa,
							VAN.REVENDA Revenda,
							VAN.PROPOSTA Proposta,
							VAN.NEGOCIACAO Negociacao,
							VAN.ACESSORIO Acessorio,
							VAN.VAL_ACESSORIO ValAcessorio,
							VA.DES_ACESSORIO DesAcessorio,
							VAN.SOMAR Somar,
							VAN.FIB_INTEGRADO FibIntegrado,
							VAN.VAL_SERVICO ValServico,
							VAN.VAL_PECA ValPeca,
                            VA.VAL_MINIMO ValMinimo,
							VAN.PER_DESCONTO PerDesconto,
							PIE.ITEM_ESTOQUE as ItemEstoque, 
							PIE.DES_ITEM_ESTOQUE as DescItem,  
							VA.APLICACAO Aplicacao,
                            VA.CODIGO_DO_KIT CodigoDoKit,
                            VA.MAODEOBRA MaoDeObra
                            from VEI_ACESSORIO_NEGOCIACAO VAN
						inner join VEI_ACESSORIO VA ON (VA.EMPRESA = VAN.EMPRESA and VA.ACESSORIO = VAN.ACESSORIO)
						" + (exigeItemEstoque ? "inner" : "left") + @" join PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = VA.EMPRESA and PIE.ITEM_ESTOQUE = VA.ITEM_ESTOQUE) 
                        WHERE VAN.EMPRESA = :empresa ";

			// The SOMAR filter is added only for exactly "S" or "N"; the default "" or any other
			// value returns both kinds. For example, somar "S" appends AND VAN.SOMAR = 'S' before
			// the remaining key conditions.
			if (somar == "S" || somar == "N")
			{
				query += "AND VAN.SOMAR = '" + somar + "' ";
			}
			// Starts with AND because the WHERE clause already holds the company condition, and
			// the optional SOMAR filter may come in between.
			query += @"AND VAN.REVENDA = :revenda AND 
					 VAN.PROPOSTA = :proposta AND 
                     VAN.NEGOCIACAO = :negociacao";

			// This path ignores DbContext and runs the rewritten text on the Conexao instance,
			// passing false to its ObterLista.
			if (Conexao != null)
			{
				query = Conexao.GetInstance().MapeiaPropriedadesParaSQL(query, new
				{
					empresa,
					revenda,
					proposta,
					negociacao

				});

				return Conexao.GetInstance().ObterLista<VeiAcessorioNegociacaoModel>(query, false);
			}
			else
			return DbContext.ObterLista<VeiAcessorioNegociacaoModel>(query, new
			{
				empresa,
				revenda,
				proposta,
				negociacao
			});
		}

		/// <summary>
		/// Inserts one accessory line using the model's property names as parameter names. The
		/// catalog-only columns on the model are not written.
		/// </summary>
		public void CriaRegistroVeiAcessorioNegociacao(VeiAcessorioNegociacaoModel registro, IDbTransaction transaction = null, Conexao Conexao = null)
		{
			var query = @"INSERT INTO VEI_ACESSORIO_NEGOCIACAO (EMPRESA,
					REVENDA,
					PROPOSTA,
					NEGOCIACAO,
					ACESSORIO,
					VAL_ACESSORIO,
					SOMAR,
					FIB_INTEGRADO,
					VAL_SERVICO,
					VAL_PECA,
					PER_DESCONTO
					) 
						VALUES 
				(:Empresa,
					:Revenda,
					:Proposta,
					:Negociacao,
					:Acessorio,
					:ValAcessorio,
					:Somar,					
                    :FibIntegrado,
					:ValServico,
					:ValPeca,
					:PerDesconto
                    )";

			if (Conexao != null)
			{
				// The model itself supplies the values substituted into the text before
				// ManipulasiData runs it.
				query = Conexao.GetInstance().MapeiaPropriedadesParaSQL(query, registro);
				Conexao.GetInstance().ManipulasiData(query);
			}
			else
				DbContext.Execute(query, registro, transaction);
		}

		/// <summary>
		/// Updates one line identified by its current accessory code, so the accessory can be
		/// swapped. NEGOCIACAO is set from the same value it is matched on, so it stays unchanged.
		/// This method always uses DbContext and takes no transaction.
		/// </summary>
		public void AlteraRegistroVeiAcessorioNegociacao(VeiAcessorioNegociacaoModel registro, string originalAcessorio)
		{
			var query = @"UPDATE VEI_ACESSORIO_NEGOCIACAO SET
					NEGOCIACAO = :Negociacao,
					ACESSORIO = :Acessorio,
					VAL_ACESSORIO = :ValAcessorio,
					SOMAR = :Somar,
					FIB_INTEGRADO = :FibIntegrado,
					VAL_SERVICO = :ValServico,
					VAL_PECA = :ValPeca,
					PER_DESCONTO = :PerDesconto 
					WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NEGOCIACAO = :Negociacao
					AND PROPOSTA = :Proposta
					AND ACESSORIO = :OriginalAcessorio ";

			// DynamicParameters starts from the model's properties, and the extra
			// OriginalAcessorio value is needed because the model's Acessorio already holds the
			// new code.
			var parametros = new DynamicParameters(registro);
			parametros.Add("OriginalAcessorio", originalAcessorio);

			DbContext.Execute(query, parametros);
		}
		/// <summary>
		/// Removes only the negotiation's accessories whose catalog entry carries this kit code.
		/// The lookup in VEI_ACESSORIO is needed because the kit code is not stored on the
		/// negotiation row.
		/// </summary>
		public void ExcluiRegistrosVeiAcessorioNegociacaoCodigoKit(int Empresa, int Revenda, int Proposta, int Negociacao, int KitAcessorio, IDbTransaction transaction = null)
		{
			var query = @"DELETE FROM VEI_ACESSORIO_NEGOCIACAO 
                            WHERE EMPRESA = :Empresa 
                            AND REVENDA = :Revenda
                            AND PROPOSTA = :Proposta
                            AND NEGOCIACAO = :Negociacao
                            AND EXISTS (SELECT 1 FROM VEI_ACESSORIO VA
                                         WHERE VA.EMPRESA = VEI_ACESSORIO_NEGOCIACAO.EMPRESA
                                           AND VA.ACESSORIO = VEI_ACESSORIO_NEGOCIACAO.ACESSORIO
                                           AND VA.CODIGO_DO_KIT = :KitAcessorio)";

			DbContext.Execute(query, new { Empresa, Revenda, Proposta, Negociacao, KitAcessorio }, transaction);
		}
		/// <summary>
		/// Deletes at most the one line whose full key matches, including the accessory code.
		/// </summary>
		public void ExcluiRegistroVeiAcessorioNegociacao(int Empresa, int Revenda, int Proposta, int Negociacao, string Acessorio, IDbTransaction transaction = null)
		{
			var query = @"DELETE FROM VEI_ACESSORIO_NEGOCIACAO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PROPOSTA = :Proposta
					AND NEGOCIACAO = :Negociacao
					AND ACESSORIO = :Acessorio";

			DbContext.Execute(query, new { Empresa, Revenda, Proposta, Negociacao, Acessorio }, transaction);

		}

		/// <summary>
		/// Clears every accessory line of the negotiation, whatever its SOMAR or kit; other
		/// negotiations of the same proposal stay untouched.
		/// </summary>
		public void DeletarTodosVeiAcessorioNegociacao(int Empresa, int Revenda, int Proposta, int Negociacao, IDbTransaction transaction = null, Conexao Conexao = null)
		{
			var query = @"DELETE FROM VEI_ACESSORIO_NEGOCIACAO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PROPOSTA = :Proposta
					AND NEGOCIACAO = :Negociacao";

			if (Conexao != null)
			{
				query = Conexao.GetInstance().MapeiaPropriedadesParaSQL(query, new
				{
					Empresa,
					Revenda,
					Proposta,
					Negociacao

				});
				Conexao.GetInstance().ManipulasiData(query);
			}
			else
				DbContext.Execute(query, new { Empresa, Revenda, Proposta, Negociacao }, transaction);
		}

		/// <summary>
		/// Copies the accessories of the selected kit into the negotiation, each as its own insert
		/// with no shared transaction.
		/// </summary>
		public void ImportarKitAcessorio(ImportarKitAcessorioModel model)
		{
			// Only active catalog entries are taken: a null INATIVO_CONSULTAS is treated as 'N'.
			var queryAcessorios = @"select  
						A.EMPRESA as Empresa,
                        A.ACESSORIO as Acessorio,
                        A.ITEM_ESTOQUE as ItemEstoque,
                        A.DES_ACESSORIO as DesAcessorio,
                        A.VAL_ACESSORIO as ValAcessorio,
                        A.INATIVO_CONSULTAS as InativoConsultas,
                        A.VAL_MINIMO as ValMinimo,
                        A.APLICACAO as Aplicacao
                        from VEI_KIT_ACESSORIO_ITEM I, VEI_ACESSORIO A 
                       where I.EMPRESA = :Empresa
                         and I.KIT = :KitSelecionado
                         and I.EMPRESA = A.EMPRESA 
                         and I.ACESSORIO = A.ACESSORIO
                         and coalesce(A.INATIVO_CONSULTAS, 'N') = 'N'";

			// Reads the dealership flag for limiting accessories to a vehicle model; the model
			// object supplies Empresa and Revenda. A missing parameter row yields null, which
			// leaves the kit unrestricted.
			var vinculaModeloAcess = DbContext.ExecuteScalar<char?>($"SELECT VINCULAR_MODELOACESS FROM VEI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", model);

			if (vinculaModeloAcess != null && vinculaModeloAcess.Equals('S'))
			{
				// With the flag set to 'S', only accessories linked to model.Modelo in
				// VEI_MODELO_ACESSORIO are kept.
				queryAcessorios += @" AND EXISTS (SELECT M.ACESSORIO
                                                              FROM VEI_MODELO_ACESSORIO M
                                                             WHERE M.EMPRESA = A.EMPRESA
                                                               AND M.ACESSORIO = A.ACESSORIO
                                                               AND M.MODELO = :Modelo)";
			}

			var acessorios = DbContext.ObterLista<VeiAcessorioModel>(queryAcessorios, model);

			foreach (var acessorio in acessorios)
			{
				// Each line takes its price from the catalog's ValAcessorio and starts with SOMAR
				// and FIB_INTEGRADO as 'N'. Service, part and discount values are left at the new
				// model's defaults.
				var objNovoRegistro = new VeiAcessorioNegociacaoModel()
				{
					Empresa = model.Empresa,
					Revenda = model.Revenda,
					Proposta = model.Proposta,
					Negociacao = model.Negociacao,
					Acessorio = acessorio.Acessorio,
					ValAcessorio = acessorio.ValAcessorio,
					FibIntegrado = 'N',
					Somar = 'N'
				};

				// Called without a transaction or Conexao, so each insert runs on DbContext alone
				// and earlier inserts stay in place if a later one fails.
				CriaRegistroVeiAcessorioNegociacao(objNovoRegistro);
			}
		}
	}
}
