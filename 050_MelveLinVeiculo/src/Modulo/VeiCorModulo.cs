/*
 * Queries vehicle colours, exterior ones in VEI_COR and interior ones in VEI_COR_INTERNA, always
 * per company. It feeds drop-down lists, SelRegistro grids, description lookups and existence
 * checks, and it resolves the colour attached to a ficha. Where a method takes a tipo, "E" selects
 * the exterior tables and any other value the interior ones. Most listings hide rows whose
 * OCULTAR_REGISTRO is neither null nor 'N'. Text values written into SQL pass through EscapaAspas,
 * which doubles single quotes; other queries bind parameters through DbContext instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Veiculo.Modulo
{
	public class VeiCorModulo : BuscaSelRegistro
	{
		/// <summary>
		/// Delegates to the context constructor with a null context.
		/// </summary>
		public VeiCorModulo() : this((IMelveLinDbContext)null) { }

		public VeiCorModulo(IMelveLinDbContext dbContext) : base(dbContext) { }


		/// <summary>
		/// Read as pFiltro.Empresa by the SelRegistro builders when an instance of this class is
		/// passed as the filter.
		/// </summary>
		public int Empresa { get; set; }
		/// <summary>
		/// Assembles the SQL in steps: the table is chosen by tipo, a model join is added only when
		/// modelo is non-empty, then come the company and visibility filter, an optional
		/// single-colour filter and ordering by description.
		/// </summary>
		public List<VeiCorModel> SelecionarCor(
			int empresa,
			string modelo = "",
			string tipo = "E",
			string corExterna = "", 
			string cor = "", 
			bool IncluiSelecione = true
		)
		{
			// The join to VEI_MODELO_COR can return one row per model year for the same colour, so
			// distinct keeps each colour once.
			var strsql = "   select distinct(VC.COR) Cor, " +
										"          VC.DES_COR DesCor ";

			if (tipo == "E")
			{
				strsql =  strsql + "     from VEI_COR VC ";
				if(modelo != "")
				{
					// The inner join limits the result to exterior colours linked to the given
					// model.
					strsql = strsql +
									 " inner join VEI_MODELO_COR VMC on(VMC.EMPRESA = VC.EMPRESA and " +
									 "                                   VMC.COR = VC.COR and " +
									$"                                   VMC.MODELO = '{EscapaAspas(modelo)}') ";
				}
			}
			else
			{
				strsql = strsql + "     from VEI_COR_INTERNA VC ";
				if (modelo != "")
				{
					// For interior colours the model link also depends on the exterior colour; an
					// empty corExterna is still compared, as ''.
					strsql = strsql +
											$" inner join VEI_MODELO_COR_INTERNA VMC on(VMC.EMPRESA = VC.EMPRESA and " +
																								$"                                           VMC.COR = VC.COR and " +
																								$"                                           VMC.MODELO = '{EscapaAspas(modelo)}' and " +
																								$"                                          VMC.COR_EXTERNA = '{EscapaAspas(corExterna)}' ) ";
				}
			}


			strsql = strsql +
											$"      where VC.EMPRESA = {  empresa.ToString() }" +
											"        and (VC.OCULTAR_REGISTRO is null or VC.OCULTAR_REGISTRO = 'N') ";
		
			// A non-empty cor narrows the result to that one colour code.
			if(cor != "")
			{
				strsql = strsql + $" and VC.COR = '{EscapaAspas(cor)}'";
			}

			strsql += " order by VC.DES_COR ";
			List<VeiCorModel> ret = new List<VeiCorModel>();

			// The placeholder goes first, with a null Cor and the text "SELECIONE". With two
			// matching colours, the list then holds three items.
			if (IncluiSelecione)
			{
				ret.Add(new VeiCorModel()
				{
					Cor = null,
					DesCor = "SELECIONE"
				});
			}
			ret.AddRange(Conexao.GetInstance().ObterLista<VeiCorModel>(strsql, true));
			return ret;
		}


		/// <summary>
		/// Finds the colour of a ficha through its main contact. The colour is taken from the
		/// proposal's vehicle first, then the order, then the interest record.
		/// </summary>
		public List<VeiCorModel> ObterCorFicha(int Empresa, int Revenda, long Ficha, string Tipo)
		{
			string strsql;
			if (Tipo == "E")
			{
				// The exterior query ends in a left join, so a ficha with no colour still returns
				// one row, with null Cor and DesCor. The interior query uses an inner join and
				// returns no row in that case.
				strsql = "select VCE.COR Cor,\n                                VCE.DES_COR DesCor\n                           from CAC_FICHA CF\n                           left join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)\n                           left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)\n                           left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)\n                           left join CAC_INTERESSE CI on (CI.EMPRESA = CF.EMPRESA and CI.REVENDA = CF.REVENDA and CI.CONTATO = CF.CONTATO_PRINCIPAL)\n                           left join VEI_COR VCE on (VCE.EMPRESA = CF.EMPRESA and VCE.COR = coalesce(VV.COR,coalesce(VPE.COR, CI.COR)))\n                          where CF.EMPRESA = :Empresa\n                            and CF.REVENDA = :Revenda\n                            and CF.FICHA = :Ficha";
			}
			else
			{
				strsql = "select VCI.COR Cor,\n                                VCI.DES_COR DesCor\n                           from CAC_FICHA CF\n                           left join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)\n                           left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)\n                           left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)\n                           left join CAC_INTERESSE CI on (CI.EMPRESA = CF.EMPRESA and CI.REVENDA = CF.REVENDA and CI.CONTATO = CF.CONTATO_PRINCIPAL)\n                          inner join VEI_COR_INTERNA VCI on (VCI.EMPRESA = CF.EMPRESA and VCI.COR = coalesce(VV.COR_INTERNA,COALESCE(VPE.COR_INTERNA,CI.COR_INTERNA)))\n                          where CF.EMPRESA = :Empresa\n                            and CF.REVENDA = :Revenda\n                            and CF.FICHA = :Ficha";
			}
			// Parameters are bound by name, so the order of the anonymous object's members does
			// not matter.
			return base.DbContext.ObterLista<VeiCorModel>(strsql, new { Empresa, Ficha, Revenda });
		}

		/// <summary>
		/// naoOculta set to false includes hidden colours. chaveTipoString sets whether the grid
		/// key is treated as text.
		/// </summary>
		public SelRegistro SelRegistroVeiCor(VeiCorModulo pFiltro, bool chaveTipoString = false, bool multiplaEscolha = false, bool naoOculta = true)
		{
			var strsql = "   select COR,          DES_COR     from VEI_COR     where EMPRESA = " +
									pFiltro.Empresa.ToString() +
									(naoOculta ? "      and (OCULTAR_REGISTRO is null or OCULTAR_REGISTRO = 'N') " : "") +
									" order by DES_COR";

			SelRegistro registro = new SelRegistro();
			registro.fChaveTipoString = chaveTipoString;
			registro.fCampoChave = "Cor";
			registro.fSeparadorCampo = ".";
			registro.fSeparadorRegistro = ",";
			registro.fCommandText = strsql;
			registro.fCampoDescricao = "Descrição";
			registro.Colunas = new string[]
				{
					"Cor", "Descrição"
				};
			registro.fIndice = 0;
			registro.fMultiplaEscolha = multiplaEscolha;
			registro.fSelecionados = pFiltro.Selecionados;
			registro.execute();
			return registro;
		}
		/// <summary>
		/// Interior-colour grid; hidden rows are always excluded, and no fCampoDescricao is set.
		/// </summary>
		public SelRegistro SelRegistroVeiCorInterna(VeiCorModulo pFiltro, bool chaveTipoString = false, bool multiplaEscolha = false)
		{
			var strsql = "   select COR,          DES_COR     from VEI_COR_INTERNA     where EMPRESA = " +
									pFiltro.Empresa.ToString() +
									"      and (OCULTAR_REGISTRO is null or OCULTAR_REGISTRO = 'N') " +
									" order by DES_COR";

			SelRegistro registro = new SelRegistro();
			registro.fChaveTipoString = chaveTipoString;
			registro.fCampoChave = "Cor";
			registro.fSeparadorCampo = ".";
			registro.fSeparadorRegistro = ",";
			registro.fCommandText = strsql;
			registro.Colunas = new string[]
				{
					"Cor", "Descrição"
				};
			registro.fIndice = 0;
			registro.fMultiplaEscolha = multiplaEscolha;
			registro.fSelecionados = pFiltro.Selecionados;
			registro.execute();
			return registro;
		}

		/// <summary>
		/// Pure mapping with no database access. Codes 1 to 16 return a fixed colour name, and any
		/// other value, such as 0, a negative number or 17, returns an empty string.
		/// </summary>
		public string BuscaCorInterna(int cor)
		{
			switch (cor)
			{
				case 1:
				return "AMARELO";
				case 2:
				return "AZUL";
				case 3:
				return "BEGE";
				case 4:
				return "BRANCA";
				case 5:
				return "CINZA";
				case 6:
				return "DOURADA";
				case 7:
				return "GRENA";
				case 8:
				return "LARANJA";
				case 9:
				return "MARROM";
				case 10:
				return "PRATA";
				case 11:
				return "PRETA";
				case 12:
				return "ROSA";
				case 13:
				return "ROXA";
				case 14:
				return "VERDE";
				case 15:
				return "VERMELHA";
				case 16:
				return "FANTASIA";
				default:
				return "";
			}
		}
		/// <summary>
		/// max() wrapped in coalesce always yields exactly one row, so Rows[0] exists and an
		/// unknown colour returns "". Any failure is rethrown with a fixed prefix, and only the
		/// original message is carried into the new exception.
		/// </summary>
		public string ObterDescricaoVeiCor(int Empresa, string Cor)
		{
			try
			{
				string strsql = $@"select coalesce(max(VC.DES_COR),'') from VEI_COR VC where VC.EMPRESA = {Empresa} and VC.COR = '{EscapaAspas(Cor)}'";
				return Conexao.GetInstance().GetData(strsql).Tables[0].Rows[0][0].ToString();
			}
			catch (Exception ex)
			{
				throw new Exception($@"Falha ao buscar a descrição da cor externa. {ex.Message}");				
			}
		}
		/// <summary>
		/// Same pattern as ObterDescricaoVeiCor, run against VEI_COR_INTERNA.
		/// </summary>
		public string ObterDescricaoVeiCorInterna(int Empresa, string Cor)
		{
			try
			{
				string strsql = $@"select coalesce(max(VCI.DES_COR),'') from VEI_COR_INTERNA VCI where VCI.EMPRESA = {Empresa} and VCI.COR = '{EscapaAspas(Cor)}'";
				return Conexao.GetInstance().GetData(strsql).Tables[0].Rows[0][0].ToString();
			}
			catch (Exception ex)
			{
				throw new Exception($@"Falha ao buscar a descrição da cor interna. {ex.Message}");
			}
		}


		/// <summary>
		/// Has no OCULTAR_REGISTRO filter, so hidden exterior colours appear in this grid.
		/// </summary>
		public SelRegistro SelRegistroVeiCorDisponiveis(VeiCorModulo pFiltro, bool multiplaEscolha = false)
		{
			string strsql = $@"select COR as Cor,
                                DES_COR as Descricao
                           from VEI_COR
                          where EMPRESA = {pFiltro.Empresa}
                       order by DES_COR";

			var registro = new SelRegistro
			{
				fChaveTipoString = false,
				fCampoChave = "Cor",
				fSeparadorCampo = ".",
				fSeparadorRegistro = ",",
				fCampoDescricao = "Descrição",
				fCommandText = strsql,
				Colunas = new string[] { "Cor", "Descrição" },
				fIndice = 0,
				fMultiplaEscolha = multiplaEscolha,
				fSelecionados = pFiltro.Selecionados
			};
			registro.execute();
			return registro;
		}
		/// <summary>
		/// All exterior colours of a company, hidden ones included, with no placeholder row and a
		/// bound company parameter.
		/// </summary>
		public List<VeiCorModel> SelecionaCor(int empresa)
		{
			string strsql = @"select COR as Cor,
                                DES_COR as DesCor
                           from VEI_COR
                          where EMPRESA = :empresa
                       order by DES_COR";
			return this.DbContext.ObterLista<VeiCorModel>(strsql, new { empresa });
		}
		/// <summary>
		/// A positive pEmpresa takes precedence. Otherwise pEmpresaIn, a comma-separated list,
		/// filters by several companies, and with neither value every company is returned.
		/// </summary>
		public List<VeiCorSimplesModel> ObterListaSimples(int? pEmpresa = null, string pEmpresaIn = null)
		{

			string vWhereAdicional = string.Empty;
			if ((pEmpresa ?? 0) > 0)
			{
				vWhereAdicional = " and EMPRESA = :Empresa";
			}
			else if (!string.IsNullOrEmpty(pEmpresaIn))
			{
				// Entries are trimmed and any that are not integers are dropped, so "1, x,3"
				// becomes "in (1,3)".
				var empresas = pEmpresaIn.Split(',').Select(e => e.Trim()).Where(e => int.TryParse(e, out _));
				vWhereAdicional = " and EMPRESA in (" + string.Join(",", empresas) + ")";
			}


			string vSQL = @$"Select  EMPRESA Empresa,
                                    COR Cor,
                                    DES_COR Descricao
                            From VEI_COR
                            Where (OCULTAR_REGISTRO = 'N' or OCULTAR_REGISTRO is null)
                            {vWhereAdicional}";
			// :Empresa is always supplied, even when the filter text does not use it.
			return base.DbContext.ObterLista<VeiCorSimplesModel>(vSQL, new { Empresa = pEmpresa });
		}

		/// <summary>
		/// Delegates to the base ExisteRegistro with the table name and a parameterised condition.
		/// It can run inside the caller's transaction.
		/// </summary>
		public bool ExisteRegistro(int pEmpresa, string pCor, IDbTransaction transaction = null)
		{
			return base.ExisteRegistro("VEI_COR", "EMPRESA = :Empresa and COR = :Cor", new { Empresa = pEmpresa, Cor = pCor }, transaction);
		}

		/// <summary>
		/// Empresa and Cor are bound from the identifier model's properties.
		/// </summary>
		public string ObterDesCor(VeiCorBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						DES_COR DesCor
					FROM VEI_COR 
					WHERE 
						EMPRESA = :Empresa
					AND COR = :Cor";
			return base.DbContext.ObterScalar<string>(sql, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Lists a model's exterior colours with their paint type and the model year, manufacturing
		/// year and price rows. Because the WHERE tests VM columns, colours with no link to the
		/// model drop out despite the outer joins. Paint codes S, M and P get a label, and any
		/// other code shows as 'ESPECIAL'.
		/// </summary>
		public List<VeiCorFichaEvtanixDrabetixModel> ObterListaCoresFichaEvtanixDrabetix(int empresa, string modelo)
		{
			string strsql = $@" SELECT
	                        VC.COR Cor,
	                        VC.DES_COR DesCor,
	                        CASE
		                        VC.TIPO_PINTURA WHEN 'S' THEN 'SÓLIDA'
		                        WHEN 'M' THEN 'METÁLICA'
		                        WHEN 'P' THEN 'PEROLIZADA'
		                        ELSE 'ESPECIAL'
	                        END TipoPinturaFichaEvtanix,
	                        VMC.ANO_MODELO AnoModelo,
	                        VMC.ANO_FABRICACAO AnoFabricacao,
	                        VMC.PRECO_PUBLICO PrecoPublico
                        FROM
	                        VEI_COR VC
                        LEFT OUTER JOIN VEI_MODELO_COR VMC ON
	                        (VMC.EMPRESA = VC.EMPRESA
		                        AND VMC.COR = VC.COR)
                        LEFT OUTER JOIN VEI_MODELO VM ON
	                        (VM.EMPRESA = VMC.EMPRESA
		                        AND VM.MODELO = VMC.MODELO)
                        WHERE
	                        VM.EMPRESA = :empresa
	                        AND VM.MODELO = :modelo
                        ORDER BY
	                        VC.TIPO_PINTURA,
	                        VC.DES_COR,
	                        VMC.ANO_MODELO,
	                        VMC.ANO_FABRICACAO";
			var param = new
			{
				empresa = empresa,
				modelo = modelo
			};
			return DbContext.ObterLista<VeiCorFichaEvtanixDrabetixModel>(strsql, param);
		}
		/// <summary>
		/// Searches by colour code across all companies, with no company filter.
		/// </summary>
		public string RetornaEmpresaCorPorCor(string cor, IDbTransaction transaction = null)
		{
			return DbContext.Obter<string>("SELECT EMPRESA from VEI_COR where COR = :cor", new { cor }, transaction);
		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a SQL string literal, for example
		/// D'OURO becomes D''OURO. A null value stays null.
		/// </summary>
		private static string EscapaAspas(string valor)
		{
			return valor?.Replace("'", "''");
		}
	}
}
