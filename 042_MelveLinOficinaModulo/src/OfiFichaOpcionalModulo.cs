/*
 * Reads and writes the per-chassis option rows in OFI_FICHA_OPCIONAL, joining them to
 * VEI_OPCIONAL_MODELO and VEI_OPCIONAL for descriptions and manufacturer codes (OPCIONAL_PUB).
 * Every query runs through the DbContext inherited from BaseModulo, and most writes take an
 * optional transaction. AlteraSituacaoFicha replaces a chassis's option set by calling the delete
 * method and then the insert method once per option. The proposal lookup resolves the proposal's
 * vehicle first and uses that result to pick one of two queries.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    public class OfiFichaOpcionalModulo : BaseModulo
    {
		/// <summary>
		/// Chains to the context constructor with a null context; what that means is decided in
		/// BaseModulo.
		/// </summary>
		public OfiFichaOpcionalModulo() : this(null) {}

        public OfiFichaOpcionalModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }

		public OfiFichaOpcionalModel ObterRegistroOfiFichaOpcional(int empresa, string modelo, string chassi, int opcional)
		{
			// Filters on all four key columns; the aliases let Obter map each column onto an
			// OfiFichaOpcionalModel property of the same name.
			string query = @"SELECT CHASSI Chassi,
					EMPRESA Empresa,
					MODELO Modelo,
					OPCIONAL Opcional,
					VAL_OPCIONAL ValOpcional FROM OFI_FICHA_OPCIONAL WHERE CHASSI = :chassi
					AND EMPRESA = :empresa
					AND MODELO = :modelo
					AND OPCIONAL = :opcional";

			return DbContext.Obter<OfiFichaOpcionalModel>(query, new { empresa, modelo, chassi, opcional });
		}

		public List<OfiFichaOpcionalDescricaoModel> ObterListaOfiFichaOpcional(string chassi)
		{
			// These are inner joins written as a comma list, so a chassis option with no matching
			// model-option or catalog row is left out of the result.
			string query = @"select F.CHASSI Chassi,
							F.EMPRESA Empresa,
							F.MODELO Modelo,
							F.OPCIONAL Opcional,
							F.VAL_OPCIONAL ValOpcional, 
							M.OPCIONAL_PUB OpcionalPub, 
							O.DES_OPCIONAL DesOpcional
						from OFI_FICHA_OPCIONAL F,
						VEI_OPCIONAL_MODELO M, 
						VEI_OPCIONAL O
						where 
						   F.CHASSI = :chassi
						   AND M.EMPRESA = F.EMPRESA
						   AND M.MODELO = F.MODELO
						   AND M.OPCIONAL = F.OPCIONAL
						   AND M.OPCIONAL = O.OPCIONAL ";

			return DbContext.ObterLista<OfiFichaOpcionalDescricaoModel>(query, new { chassi });
		}

		/// <summary>
		/// Both branches return rows of the same shape, but they take their options and prices from
		/// different tables.
		/// </summary>
		public IEnumerable<VeiPropostaVeiculosOpcionaisModel> ObterPropostaVeiculosOpcionais(VeiPropostaVeiculosOpcionaisRequest propostaVeiculoOpcionais)
		{
			string veiculo = DbContext.QueryFirst<string>(@"Select Veiculo from Vei_Proposta where proposta = :proposta ", new { proposta = propostaVeiculoOpcionais.Proposta });
			string chassi = null;
			string query = string.Empty;

			// A proposal with no vehicle (null or empty) falls to the else branch, and chassi
			// stays null there.
			if (!string.IsNullOrEmpty(veiculo))
			{
				chassi = DbContext.QueryFirst<string>(@"Select Chassi from VEI_VEICULO where VEICULO = :veiculo ", new { veiculo });
				// Price precedence is proposal, chassis record, edition, then model. For example,
				// if P.VAL_OPCIONAL is null and F.VAL_OPCIONAL is 1500, the result is 1500. The
				// inner join on ofi_ficha_seguimento requires a seguimento row for the chassis,
				// and that row's ano_modelo and edicao select the edition price. Because the
				// edition and proposal joins are left joins, options without those rows still
				// appear.
				query = @" select F.MODELO Modelo, 
                                F.OPCIONAL Opcional, 
                                M.OPCIONAL_PUB OpcionalPub,  
                                O.DES_OPCIONAL DesOpcional, 
                                E.EDICAO Edicao, 
                                COALESCE(P.VAL_OPCIONAL, F.VAL_OPCIONAL, E.VAL_OPCIONAL, M.VAL_OPCIONAL) ValOpcional  
                         from ofi_ficha_opcional f  
                               inner join ofi_ficha_seguimento s  
                                 on (s.chassi   = f.chassi)  
                               inner join vei_opcional_modelo m  
                                 on (m.empresa  = f.empresa and 
                                     m.modelo   = f.modelo  and 
                                     m.opcional = f.opcional) 
                               inner join vei_opcional o  
                                 on (o.opcional = m.opcional) 
                               left outer join vei_opcional_modelo_edicao e  
                                 on (e.empresa  = f.empresa  and 
                                     e.modelo   = f.modelo   and 
                                     e.opcional = f.opcional and 
                                     e.ano_modelo = s.ano_modelo and 
                                     e.edicao   = s.edicao)  
                               left outer join vei_proposta_opcional p  
                                on (p.empresa  = @empresa
                                and p.revenda  = @revenda
                                and p.proposta = @proposta
                                and p.opcional = f.opcional)  
                              where  f.empresa  = S.EMPRESA  
                               and  f.chassi   = :chassi";
			}
			else
			{
				// Takes the options recorded on the proposal itself, and uses vei_proposta_veiculo
				// for ano_modelo and edicao. Price precedence is proposal, edition, then model;
				// there is no chassis tier here.
				query = @"select p.modelo Modelo, 
						   p.opcional Opcional, 
						   m.opcional_pub OpcionalPub,
						   o.des_opcional DesOpcional,
						   coalesce(p.val_opcional, e.val_opcional, m.val_opcional) ValOpcional
						from vei_proposta_opc_veic p
						  inner join vei_proposta_veiculo v
							on (v.empresa = p.empresa and
								v.revenda = p.revenda and
								v.proposta = p.proposta)
						  inner join vei_opcional_modelo m
							on (m.empresa  = p.empresa and
								m.modelo   = p.modelo  and
								m.opcional = p.opcional)
						  inner join vei_opcional o
							on (o.opcional = m.opcional)
						  left outer join vei_opcional_modelo_edicao e
							on (e.empresa  = p.empresa  and
								e.modelo   = p.modelo   and
								e.opcional = p.opcional and
								e.ano_modelo = v.ano_modelo and
								e.edicao   = v.edicao)
					where  p.empresa  = @empresa 
					and    p.revenda  = @revenda
					and    p.proposta = @proposta";
			}

			// One parameter object serves both queries; the second query never references chassi.
			return DbContext.ObterLista<VeiPropostaVeiculosOpcionaisModel>(query, new
			{
				empresa = propostaVeiculoOpcionais.Empresa,
				revenda = propostaVeiculoOpcionais.Revenda,
				proposta = propostaVeiculoOpcionais.Proposta,
				chassi = chassi
			});
		}

		public void CriaRegistroOfiFichaOpcional(OfiFichaOpcionalModel registro, IDbTransaction transaction = null)
		{
			// The parameter names match OfiFichaOpcionalModel property names, so Execute binds the
			// values straight from registro.
			string query = @"INSERT INTO OFI_FICHA_OPCIONAL (CHASSI,
					EMPRESA,
					MODELO,
					OPCIONAL,
					VAL_OPCIONAL) VALUES (:Chassi,
					:Empresa,
					:Modelo,
					:Opcional,
					:ValOpcional)";

			DbContext.Execute(query, registro, transaction);
		}

		/// <summary>
		/// Without opcional, this removes every option of the chassis for that company and model.
		/// With opcional, it removes only that one row.
		/// </summary>
		public void ExcluiRegistroOfiFichaOpcional(int empresa, string chassi, string modelo, int? opcional = null, IDbTransaction transaction = null)
		{
			string query = @"DELETE FROM OFI_FICHA_OPCIONAL WHERE CHASSI = :chassi
					AND EMPRESA = :empresa
					AND MODELO = :modelo ";

			// When opcional is null it is still passed in the parameter object, but the query text
			// does not reference it.
			if (opcional.HasValue)
			{
				query += " AND OPCIONAL = :opcional ";
			}

			DbContext.Execute(query, new { empresa, chassi, modelo, opcional }, transaction);
		}

		/// <summary>
		/// Replaces the chassis's option set: it deletes everything for the company, chassis and
		/// model, then inserts the selected ids. No transaction is passed to either call.
		/// </summary>
		public void AlteraSituacaoFicha(AlteraSituacaoFichaRequest registro)
		{
			ExcluiRegistroOfiFichaOpcional(registro.Empresa, registro.Chassi, registro.Modelo);

			// An empty selection leaves the chassis with no options, because the delete has
			// already run.
			if (string.IsNullOrEmpty(registro.OpcionaisSelecionados)) return;

			// For example, "12;34" produces two rows with Opcional 12 and 34, each with
			// ValOpcional null; each piece is converted with ToInt.
			string[] opcionais = registro.OpcionaisSelecionados?.Split(";");

			if (opcionais != null)
			{
				foreach (string opcional in opcionais)
				{
					OfiFichaOpcionalModel opcionaisModel = new OfiFichaOpcionalModel
					{
						Empresa = registro.Empresa,
						Chassi = registro.Chassi,
						Modelo = registro.Modelo,
						Opcional = opcional.ToInt(),
						ValOpcional = null
					};

					this.CriaRegistroOfiFichaOpcional(opcionaisModel);
				}
			}
		}

		public ObterOpcionaisModeloForaDaEmpresaModel ObterOpcionaisModeloForaDaEmpresa(string chassi, int empresa)
		{
			// The two database engines concatenate strings differently: + on SQL Server and || on
			// Oracle.
			string tipoBancoDados = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

			string aux = " + ";

			if (tipoBancoDados == "ORACLE")
			{
				aux = " || ";
			}


			// Lists the chassis's options whose option-and-model pair is not defined for the given
			// company. Each pair becomes one key made of fixed-width char(6) and char(20) casts.
			// The padding keeps option 1 with model "23" distinct from option 12 with model "3",
			// because "1     23" and "12    3" differ.
			string query = $@" SELECT DISTINCT M.OPCIONAL, O.DES_OPCIONAL, M.MODELO
                         FROM OFI_FICHA_OPCIONAL F,
                              VEI_OPCIONAL_MODELO M, VEI_OPCIONAL O
                        WHERE F.EMPRESA  = M.EMPRESA
                          AND F.MODELO   = M.MODELO
                          AND F.OPCIONAL = M.OPCIONAL
                          AND M.OPCIONAL = O.OPCIONAL
                          AND F.CHASSI   = :chassi
                          AND cast(M.OPCIONAL as char(6)) {aux} cast(M.MODELO as char(20))
                              NOT IN (SELECT cast(M1.OPCIONAL as char(6))
                                           {aux} cast(M1.MODELO as char(20))
                                        FROM VEI_OPCIONAL_MODELO M1
                                       WHERE M1.EMPRESA = :empresa )";
			// The DISTINCT query may match several rows, but the result is read through Obter into
			// one model.
			return DbContext.Obter<ObterOpcionaisModeloForaDaEmpresaModel>(query, new { empresa, chassi });
		}

		/// <summary>
		/// Removes every option row for the chassis, whatever its company or model.
		/// </summary>
		public void ExcluiRegistroOfiFichaOpcionalPeloChassi(string chassi, IDbTransaction transaction = null)
		{
			string query = @"DELETE FROM OFI_FICHA_OPCIONAL WHERE CHASSI = :chassi ";

			DbContext.Execute(query, new { chassi }, transaction);
		}

		public List<string> RetornaOpcionalPubVeiculo(string chassi, string modelo)
		{
			// F.EMPRESA = S.EMPRESA keeps only rows whose company matches the chassis's seguimento
			// record.
			string query = @" SELECT M.OPCIONAL_PUB
                       FROM OFI_FICHA_OPCIONAL F
                            INNER JOIN OFI_FICHA_SEGUIMENTO S
                                  ON (S.CHASSI   = F.CHASSI)
                            INNER JOIN VEI_OPCIONAL_MODELO M
                                  ON (M.EMPRESA  = F.EMPRESA AND
                                      M.MODELO   = F.MODELO  AND
                                      M.OPCIONAL = F.OPCIONAL)
                      WHERE F.EMPRESA = S.EMPRESA
                        AND F.CHASSI  = :chassi
                        AND F.MODELO  = :modelo";
			return DbContext.ObterLista<string>(query, new { chassi, modelo });
		}

		/// <summary>
		/// empresa only gates the early return; the query itself takes the company from the
		/// seguimento join, as in RetornaOpcionalPubVeiculo.
		/// </summary>
		public string BuscaOpcVeiculo(int empresa, string modelo, string chassi, IDbTransaction transaction = null)
		{
			// A missing chassis or model, or a company of zero, yields an empty string without
			// querying.
			if (string.IsNullOrEmpty(chassi) || empresa == 0 || string.IsNullOrEmpty(modelo)) return "";

			var ops = DbContext.ObterLista<string>(@" SELECT M.OPCIONAL_PUB
                       FROM OFI_FICHA_OPCIONAL F
                            INNER JOIN OFI_FICHA_SEGUIMENTO S
                                  ON (S.CHASSI   = F.CHASSI)
                            INNER JOIN VEI_OPCIONAL_MODELO M
                                  ON (M.EMPRESA  = F.EMPRESA AND
                                      M.MODELO   = F.MODELO  AND
                                      M.OPCIONAL = F.OPCIONAL)
                      WHERE F.EMPRESA = S.EMPRESA
                        AND F.CHASSI  = :chassi
                        AND F.MODELO  = :modelo", new { chassi, modelo }, transaction);

			// Joins the codes with " / " and caps the text at 144 characters. A 200-character
			// result keeps its first 141 characters plus "...", which totals 144.
			string result = string.Join(" / ", ops);
			if (result.Length > 144)
			{
				result = result.Substring(0, 141) + "...";
			}

			return result;
		}

		public List<OfiFichaOpcional> ObterOpcionais(string chassi, IDbTransaction transaction = null)
		{
			// Left joins keep every option row of the chassis; when a catalog entry is missing,
			// CodigoFabricante and Descricao come back null.
			const string query = @"select OFO.CHASSI as Chassi,
                                  OFO.EMPRESA as Empresa,
                                  OFO.OPCIONAL as IdentificadorOpcional,
                                  VOM.OPCIONAL_PUB as CodigoFabricante,
                                  VO.DES_OPCIONAL as Descricao
                            from OFI_FICHA_OPCIONAL OFO LEFT JOIN VEI_OPCIONAL_MODELO VOM ON VOM.EMPRESA = OFO.EMPRESA AND VOM.MODELO = OFO.MODELO AND VOM.OPCIONAL = OFO.OPCIONAL 
                                                        LEFT JOIN VEI_OPCIONAL VO ON VO.OPCIONAL  = VOM.OPCIONAL 
                           where CHASSI = :chassi";
			return DbContext.ObterLista<OfiFichaOpcional>(query, new { chassi }, transaction);
		}
	}
}
