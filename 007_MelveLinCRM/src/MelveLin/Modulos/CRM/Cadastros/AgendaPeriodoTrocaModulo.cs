/*
 * Finds vehicles that are due for a replacement (trade) period and opens CRM contacts for them.
 * InicializaTela checks the dealer's CRM parameters before the screen is used. Consultar builds
 * either a query over existing period contacts or a query over every vehicle with a current owner,
 * adds the shared filters and, for the second search, resolves each vehicle's period rule in
 * memory and trims the rows to the requested km/day window. Agendar turns selected rows into one
 * contact per chassis. VerificaContatosDia calls AgendamentoPeriodoTroca in list mode, which picks
 * the vendor's vehicles that are due, groups them per client and writes one contact and one
 * providence per client. The SQL builders pass their list parameters back through a shared
 * ValidaFiltroAgendaPeriodoTrocaModel passed by ref, and most list helpers modify the list they
 * receive and return that same list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using MelveLin.CRM.Modulo;
using MelveLin.CRM.Modulos;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Infra.Enum;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Modulos.CRM.Cadastros
{
	public class AgendaPeriodoTrocaModulo : BaseModulo
	{
		#region Construtores

		/// <summary>
		/// The parameterless form passes a null context through to BaseModulo.
		/// </summary>
		public AgendaPeriodoTrocaModulo() : this(null) { }
		public AgendaPeriodoTrocaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		#endregion

		#region Métodos Públicos

		/// <summary>
		/// Returns screen start-up data: whether the vendor button is enabled, the user's vendor
		/// number, and a blocking message that stays empty only when period scheduling is enabled
		/// and all four contact parameters are filled.
		/// </summary>
		public InicializaTelaAgendaPeriodoTrocaModel InicializaTela(int empresa, int revenda, int usuario)
		{
			string mensagem = "";
            CacParametroCompletoModel parametrosModel = new CacParametroModulo().ObterRegistroCacParametro(empresa, revenda);

			if (parametrosModel != null)
			{
				// The usage flag is compared with the character code of 'S', so any other value,
				// including an unset one, produces the "not used" message.
				if(Convert.ToInt32(parametrosModel.UsaPeriodoTroca) != 'S')
				{
					mensagem = "A revenda não utiliza agendamento por período de troca";
				}
				else if(parametrosModel.TipoContatoPerTroca == null || parametrosModel.SubTipoContatoPerTroca == null ||
						parametrosModel.FormaContatoPerTroca == null || parametrosModel.OrigemTrafegoPerTroca == null)
					mensagem = string.Format("O(s) campo(s) {0} deve(m) ser preenchido(s).",
										  "<Tipo Contato>, <SubTipo Contato>, <Forma de Contato>, <Origem do Tráfego> dos parâmetros do CRM (referente a período de troca");
			}
			else
				mensagem = "A revenda não utiliza agendamento por período de troca";

			InicializaTelaAgendaPeriodoTrocaModel retorno = new InicializaTelaAgendaPeriodoTrocaModel()
			{
				LiberaBotaoVendedor = new FuncoesGerais().PermissaoFuncao(usuario, 152),
				VendedorUsuario = new FatVendedorModulo().ObterVendedor(empresa, revenda, usuario) ?? 0,
				MensagemAgendamento = mensagem,
			};

			return retorno;
		}

		/// <summary>
		/// Builds the search SQL, runs it, optionally post-filters the rows in memory and colours
		/// them. TipoPesquisa 0 searches existing period contacts. Any other value searches all
		/// current owners, but only the value 1 also runs the in-memory period resolution and
		/// filtering.
		/// </summary>
		public List<AgendaPeriodoTrocaModel> Consultar(FiltroAgendaPeriodoTrocaModel filtro, IDbTransaction transaction = null)
		{
			// Collects the list values bound to the ":valida..." parameters. Lists that no filter
			// sets stay null, and their IN clauses are never added to the SQL.
			ValidaFiltroAgendaPeriodoTrocaModel filtroAgendaPeriodoModel = new ValidaFiltroAgendaPeriodoTrocaModel();

			TipoBanco tipoBanco = DbContext.IsOracle() ? TipoBanco.Oracle : TipoBanco.SqlServer;

			// The sale-date range applies only when both bounds are set. The dates are written
			// into the SQL text as literals formatted for the active database, not bound as
			// parameters.
			string complemento = (filtro.DataInicialVenda > DateTime.MinValue && filtro.DataFinalVenda > DateTime.MinValue)
				? @$" AND VV.DTA_VENDA BETWEEN {CNPUtils.DataHoraPSql(filtro.DataInicialVenda?.Date, tipoBanco)}
                                                             AND {CNPUtils.DataHoraPSql(filtro.DataFinalVenda?.Date, tipoBanco)} "
				: "";

			// The manufacture-year range also needs both bounds above zero. A single bound is
			// ignored.
			complemento += (filtro.AnoInicialFabricacao > 0 && filtro.AnoFinalFabricacao > 0)
				? $" AND OFS.ANO_FABRICACAO BETWEEN {filtro.AnoInicialFabricacao} AND {filtro.AnoFinalFabricacao} "
				: "";

			// The aliases OFS, VV and VM used by these extra clauses exist in both base queries,
			// so the same complement fits either one.
			if (!filtro.Modelo.IsNullOrEmpty())
			{
				complemento += " and OFS.MODELO in :validaModelo ";
				// Model codes stay as strings, while family codes are parsed with int.Parse, so a
				// non-numeric entry in the comma list throws FormatException.
				filtroAgendaPeriodoModel.Modelo = filtro.Modelo.Split(',');
			}
			if (!filtro.Familia.IsNullOrEmpty())
			{
				complemento += " and VM.FAMILIA in :validaFamilia ";
				filtroAgendaPeriodoModel.Familia = filtro.Familia.Split(',').Select(item => int.Parse(item)).ToList();
			}

			// The chosen builder must run before the parameter object below is built, because it
			// fills more lists on filtroAgendaPeriodoModel through ref. Each base query ends in an
			// open WHERE clause, so this complement is appended with a leading AND.
			string consultaPendentes = filtro.TipoPesquisa == 0 ? ConsultaContato(filtro, ref filtroAgendaPeriodoModel) : ConsultaTodos(filtro, ref filtroAgendaPeriodoModel);

			// Every list property is passed even when null. Only the parameters the SQL text
			// actually names are used by the IN clauses.
			var listaRegistros = DbContext.ObterLista<AgendaPeriodoTrocaModel>(consultaPendentes + complemento,
				new
				{
					filtro.Empresa,
					filtro.Revenda,
					filtro.Cliente,
					validaMarca = filtroAgendaPeriodoModel.Marca,
					validaFamiliaGrupo = filtroAgendaPeriodoModel.FamiliaGrupo,
					validaRegiao = filtroAgendaPeriodoModel.Regiao,
					validaFamilia = filtroAgendaPeriodoModel.Familia,
					validaModelo = filtroAgendaPeriodoModel.Modelo,
					validaRegiaoVenda = filtroAgendaPeriodoModel.RegiaoVenda,
					validaPeriodoTroca = filtroAgendaPeriodoModel.PeriodoTroca,
					validaVendedor = filtroAgendaPeriodoModel.Vendedor
				},
				transaction, buffered: true).ToList();

			// Rows from the all-owners query arrive with PeriodoTroca 0 and empty period fields.
			// These steps fill them in, drop rows outside the km/day limits, and then apply the
			// period filter. The contact query already filters periods in SQL.
			if (filtro.TipoPesquisa == 1)
			{
				listaRegistros = ValidaRegistros(listaRegistros, filtro);
				listaRegistros = RemoveRegistros(listaRegistros, filtro.Km, filtro.Dias);
				listaRegistros = ValidaPeriodoTroca(listaRegistros, filtro.PeriodoTroca);
			}

			// An empty result is reported by throwing BeltaroException rather than by returning an
			// empty list.
			if (listaRegistros.Count > 0)
			{
				// Colours are assigned only after filtering, because they depend on the period
				// fields set above.
				listaRegistros = AtualizaCor(listaRegistros);
			}
			else
			{
				throw new BeltaroException($"Nenhum registro foi encontrado para as opções informadas.", (int?)null);
			}

			return listaRegistros;
		}

		/// <summary>
		/// Builds the query over CAC_CONTATO rows that have a period set, one row per contact,
		/// together with the vehicle, owner, vendor and region. It returns the SQL with its filter
		/// complement already embedded and stores the matching list values in
		/// filtroAgendaPeriodoModel.
		/// </summary>
		public string ConsultaContato(FiltroAgendaPeriodoTrocaModel filtro, ref ValidaFiltroAgendaPeriodoTrocaModel filtroAgendaPeriodoModel)
		{
			TipoBanco tipoBanco = DbContext.IsOracle() ? TipoBanco.Oracle : TipoBanco.SqlServer;

			string complemento = (filtro.DataInicialContato > DateTime.MinValue && filtro.DataFinalContato > DateTime.MinValue)
				? @$" AND CC.DTA_CONTATO BETWEEN {CNPUtils.DataHoraPSql(filtro.DataInicialContato?.Date, tipoBanco)}
                                                           AND {CNPUtils.DataHoraPSql(filtro.DataFinalContato?.Date, tipoBanco)} "
				: "";

			// The vendor filter matches the vendor whose user is the contact's forwarded-to user,
			// through the FV join.
			if (!filtro.Vendedor.IsNullOrEmpty())
			{
				complemento += " AND FV.VENDEDOR IN :validaVendedor ";
				filtroAgendaPeriodoModel.Vendedor = filtro.Vendedor.Split(',').Select(item => int.Parse(item)).ToList();
			}

			if (!filtro.PeriodoTroca.IsNullOrEmpty())
			{
				complemento += " AND CC.PERIODO_TROCA IN :validaPeriodoTroca ";
				filtroAgendaPeriodoModel.PeriodoTroca = filtro.PeriodoTroca.Split(',').Select(item => int.Parse(item)).ToList();
			}

			// The client filter is added only for a positive client number. Null or 0 means all
			// clients.
			complemento += (filtro.Cliente != null && filtro.Cliente > 0) ? " AND CC.CLIENTE = :Cliente " : "";

			// Regiao filters on the client's main region in FAT_CLIENTE. RegiaoVenda, below,
			// filters on any of the client's rows in FAT_CLIENTE_REGIAO.
			if (!filtro.Regiao.IsNullOrEmpty())
			{
				complemento += @" and exists (Select CLIENTE
                                                 from FAT_CLIENTE
                                                 where CLIENTE = CC.CLIENTE 
                                                   and REGIAO IN :validaRegiao) ";
				filtroAgendaPeriodoModel.Regiao = filtro.Regiao.Split(',').Select(item => int.Parse(item)).ToList();
			}

			if (!filtro.RegiaoVenda.IsNullOrEmpty())
			{
				complemento += @" and exists (Select FC.CLIENTE
                                                from FAT_CLIENTE FC 
                                                left outer join FAT_CLIENTE_REGIAO FCR on (FCR.CLIENTE = FC.CLIENTE)
                                                where FC.CLIENTE = CC.CLIENTE 
                                                  and FCR.REGIAO in :validaRegiaoVenda) ";
				filtroAgendaPeriodoModel.RegiaoVenda = filtro.RegiaoVenda.Split(',').Select(item => int.Parse(item)).ToList();
			}

			// Group and brand filters go through VEI_FAMILIA, matching the vehicle model's family
			// within the same company.
			if (!filtro.GrupoFamilia.IsNullOrEmpty())
			{
				complemento += @" and VM.FAMILIA in (Select FAMILIA
                                                        from VEI_FAMILIA 
                                                        where EMPRESA = VM.EMPRESA
                                                          and FAMILIA_GRUPO in :validaFamiliaGrupo) ";
				filtroAgendaPeriodoModel.FamiliaGrupo = filtro.GrupoFamilia.Split(',').Select(item => int.Parse(item)).ToList();
			}

			if (!filtro.Marca.IsNullOrEmpty())
			{
				complemento += @" and VM.FAMILIA in (Select FAMILIA
                                                        from VEI_FAMILIA
                                                        where EMPRESA = VM.EMPRESA
                                                          and MARCA in :validaMarca) ";
				filtroAgendaPeriodoModel.Marca = filtro.Marca.Split(',');
			}

			// DiasTroca and KmTroca are constant zeros here. RegiaoCliente is the lowest of the
			// client's regions that belong to the vendor, or the client's main region when none
			// match.
			return $@" Select distinct CC.CONTATO Contato,
                                        CC.CHASSI Chassi,
                                        VV.VEICULO Veiculo,
                                        OFS.MODELO Modelo,
                                        CC.CLIENTE Cliente,
                                        (Select NOME
                                         from FAT_CLIENTE
                                         where CLIENTE = CC.CLIENTE) NomeCliente,
                                        0 DiasTroca,
                                        0 KmTroca,
                                        CC.DTA_CONTATO DataContato,
                                        CC.SITUACAO Situacao,
                                        CC.PERIODO_TROCA PeriodoTroca,
                                        (Select DES_PERIODO
                                         from CAC_PERIODO_TROCA
                                         where EMPRESA = CC.EMPRESA
                                           and REVENDA = CC.revenda
                                           and PERIODO_TROCA = CC.PERIODO_TROCA) DescricaoPeriodoTroca,
                                        CC.DEPARTAMENTO Departamento,
                                        CC.USUARIO_ABRIU UsuarioAbriu,
                                        CC.USUARIO_ENCAMINHADO UsuarioEncaminhado,
                                        FV.VENDEDOR Vendedor,
                                        FV.NOME NomeVendedor,
                                        coalesce((select min(REGIAO)
                                                  from FAT_CLIENTE_REGIAO
                                                  where CLIENTE = CC.CLIENTE
                                                    and REGIAO in (select REGIAO
                                                                   from FAT_REGIAO_VENDEDOR
                                                                   where EMPRESA = FV.EMPRESA
                                                                     and REVENDA = FV.REVENDA
                                                                     and VENDEDOR = FV.VENDEDOR)),
                                                  (Select REGIAO
                                                   from FAT_CLIENTE
                                                   where CLIENTE = CC.CLIENTE)) RegiaoCliente,
                                        OFS.KM_ATUAL KmAtual,
                                        VV.DTA_VENDA DataVenda,
                                        CC.DES_CONTATO DescricaoContato
                        from CAC_CONTATO CC
                        left outer join OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = CC.CHASSI)
                        left outer join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA
                                                        and FV.REVENDA = CC.REVENDA
                                                        and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
                        left outer join VEI_VEICULO VV on (VV.CHASSI = OFS.CHASSI)
                        left outer join VEI_MODELO VM on ( VM.MODELO = OFS.MODELO)
                        where CC.EMPRESA = :Empresa
                          and CC.REVENDA = :Revenda
                          and not CC.PERIODO_TROCA is null {complemento}";
		}

		/// <summary>
		/// Builds the query over every chassis whose current owner is flagged 'S'. Period columns
		/// are placeholders (0 or empty) that ValidaRegistros fills later. Each chassis carries its
		/// latest period contact and the vendor whose region covers the client.
		/// </summary>
		public string ConsultaTodos(FiltroAgendaPeriodoTrocaModel filtro, ref ValidaFiltroAgendaPeriodoTrocaModel filtroAgendaPeriodoModel)
		{
			string complemento = "";

			// The region filters apply only when no vendor is given. A vendor filter already
			// limits rows to that vendor's regions through the FRV join on the client's region.
			if (filtro.Vendedor.IsNullOrEmpty() && !filtro.Regiao.IsNullOrEmpty())
			{
				complemento = " AND FC.REGIAO IN :validaRegiao ";
				filtroAgendaPeriodoModel.Regiao = filtro.Regiao.Split(',').Select(item => int.Parse(item)).ToList();
			}

			if (filtro.Vendedor.IsNullOrEmpty() && !filtro.RegiaoVenda.IsNullOrEmpty())
			{
				complemento += " AND FCR.REGIAO IN :validaRegiaoVenda ";
				filtroAgendaPeriodoModel.RegiaoVenda = filtro.RegiaoVenda.Split(',').Select(item => int.Parse(item)).ToList();
			}

			if (!filtro.GrupoFamilia.IsNullOrEmpty())
			{
				complemento += " AND VF.FAMILIA_GRUPO IN :validaFamiliaGrupo ";
				filtroAgendaPeriodoModel.FamiliaGrupo = filtro.GrupoFamilia.Split(',').Select(item => int.Parse(item)).ToList();
			}

			if (!filtro.Marca.IsNullOrEmpty())
			{
				complemento += " AND VF.MARCA IN :validaMarca ";
				filtroAgendaPeriodoModel.Marca = filtro.Marca.Split(',');
			}

			// Filters on the chassis owner rather than on a contact, because this query does not
			// start from contacts.
			complemento += (filtro.Cliente != null && filtro.Cliente > 0) ? " AND OFP.CLIENTE = :Cliente " : "";

			if (!filtro.Vendedor.IsNullOrEmpty())
			{
				complemento += " AND FRV.VENDEDOR IN :validaVendedor ";
				filtroAgendaPeriodoModel.Vendedor = filtro.Vendedor.Split(',').Select(item => int.Parse(item)).ToList();
			}

			// The CC subquery groups by chassis, date, situation and text, so a chassis with
			// several distinct contacts can appear in several rows. Because FCR is a left join, a
			// client with several regions also yields one row per region.
			return $@" Select distinct 'False' Selecionado,
                                        OFP.CHASSI Chassi,
                                        VV.VEICULO Veiculo,
                                        OFP.CLIENTE Cliente,
                                        FC.NOME NomeCliente,
                                        OFP.PROPRIETARIO_ATUAL ProprietarioAtual,
                                        OFS.MODELO Modelo,
                                        OFS.ANO_FABRICACAO AnoFabricacao,
                                        VM.FAMILIA Familia,
                                        VV.DTA_VENDA DataVenda,
                                        OFS.KM_ATUAL KmAtual,
                                        coalesce(FCR.REGIAO, FC.REGIAO) RegiaoCliente,
                                        coalesce(VF.FAMILIA_GRUPO, 0) FamiliaGrupo,
                                        VF.MARCA Marca,
                                        0 PeriodoTroca,                
                                        cast('' as varchar(25)) DescricaoPeriodoTroca,
                                        1  QuantidadeVeiculos,
                                        '' TipoPeriodo,
                                        '' VerificaKmVeiculo,                         
                                        CC.CONTATO Contato,
                                        CC.DTA_CONTATO DataContato,
                                        CC.DES_CONTATO DescricaoContato,
                                        CC.SITUACAO Situacao,
                                        cast('' as varchar(15)) ProximoPeriodoTroca,
                                        FRV.VENDEDOR Vendedor,
                                        (Select NOME
                                         from FAT_VENDEDOR
                                         where EMPRESA = FRV.EMPRESA
                                           and REVENDA = FRV.REVENDA
                                           and VENDEDOR = FRV.VENDEDOR) NomeVendedor
                        from OFI_FICHA_SEGUIMENTO OFS                                   
                        inner join OFI_FICHA_PROPRIETARIO OFP on (OFP.CHASSI = OFS.CHASSI)                                  
                        left join FAT_CLIENTE_REGIAO FCR on (FCR.CLIENTE = OFP.CLIENTE)                                
                        left outer join FAT_CLIENTE FC on (FC.CLIENTE = OFP.CLIENTE)                                 
                        left outer join VEI_MODELO VM on (VM.EMPRESA = :Empresa and VM.MODELO = OFS.MODELO)                
                        left outer join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA and VF.FAMILIA = VM.FAMILIA)      
                        left outer join VEI_VEICULO VV on (VV.EMPRESA = VM.EMPRESA and VV.CHASSI = OFS.CHASSI)       
                        left outer join (Select CC1.CHASSI,                             
                                                max(CC1.CONTATO) CONTATO,               
                                                CC1.DTA_CONTATO,                        
                                                CC1.SITUACAO,                           
                                                CC1.DES_CONTATO                         
                                         from CAC_CONTATO CC1                         
                                         where not CC1.PERIODO_TROCA is null           
                                         group by CC1.CHASSI,                          
                                                  CC1.DTA_CONTATO,                     
                                                  CC1.SITUACAO,                        
                                                  CC1.DES_CONTATO) CC on (CC.CHASSI = OFS.CHASSI)                                   
                        left outer join FAT_REGIAO_VENDEDOR FRV on (FRV.EMPRESA = VM.EMPRESA                  
                                                                and FRV.REVENDA =  :Revenda
                                                                and FRV.REGIAO = coalesce(FCR.REGIAO, FC.REGIAO))  
                        where OFP.PROPRIETARIO_ATUAL = 'S' {complemento}";
		}

		/// <summary>
		/// Fills each row's period rule from CacPeriodoTrocaModulo, matched on model, family, group
		/// and brand. It then turns ProximoPeriodoTroca into a value that RemoveRegistros can
		/// compare. Rows with no matching rule keep PeriodoTroca 0 and the empty placeholders.
		/// </summary>
		public List<AgendaPeriodoTrocaModel> ValidaRegistros(List<AgendaPeriodoTrocaModel> listaRegistros, FiltroAgendaPeriodoTrocaModel filtro)
		{
			CacPeriodoTrocaModulo periodoTrocaModulo = new CacPeriodoTrocaModulo();

			foreach (AgendaPeriodoTrocaModel item in listaRegistros)
			{
				FiltroPeriodoTrocaModel filtroPeriodo = new FiltroPeriodoTrocaModel()
				{
					Empresa = filtro.Empresa,
					Revenda = filtro.Revenda,
					Modelo = item.Modelo,
					Familia = item.Familia.ToString(),
					FamiliaGrupo = item.FamiliaGrupo.ToString(),
					Marca = item.Marca
				};

				var registroCac = periodoTrocaModulo.BuscaPeriodoTroca(filtroPeriodo);

				if (registroCac != null)
				{
					item.PeriodoTroca = registroCac.PeriodoTroca;
					item.TipoPeriodo = registroCac.TipoPeriodo.ToString();
					// The period length (days or km) comes from the rule unless a client-specific
					// override exists. ProximoPeriodoTroca handles that override.
					item.ProximoPeriodoTroca = ProximoPeriodoTroca(registroCac.Periodo, registroCac.VerificaKmVeiculo.ToString(), item.Cliente, registroCac.Modelo, registroCac.TipoPeriodo.ToString()).ToString();
					item.DescricaoPeriodoTroca = registroCac.DesPeriodo;
					item.VerificaKmVeiculo = registroCac.VerificaKmVeiculo.ToString();
				}

				// "K" rows keep a plain km number. "V" becomes the due date text. "F" becomes the
				// due year.
				switch (item.TipoPeriodo)
				{
					case "V":
						// Example: a sale date plus 1095 days gives the due date as text in the
						// current culture. Without a sale date the text "SEM DATA VENDA" is
						// stored, which later fails DateTime.TryParse.
						item.ProximoPeriodoTroca = item.DataVenda != null ? item.DataVenda.Value.AddDays(int.Parse(item.ProximoPeriodoTroca)).ToString() : "SEM DATA VENDA";
						break;
					case "F":
						// Integer division turns days into whole years. A vehicle made in year Y
						// with a period of 1095 days becomes due in Y+3, and 500 days adds only 1.
						item.ProximoPeriodoTroca = (item.AnoFabricacao + ((int.Parse(item.ProximoPeriodoTroca) / 365))).ToString();
						break;
				}
			}

			return listaRegistros;
		}

		/// <summary>
		/// Narrows the rows to those due within the km and/or day limits. Nothing is removed when
		/// both limits are null. When only one limit is given, every row of the other kind is
		/// removed, along with rows that have no period rule.
		/// </summary>
		public List<AgendaPeriodoTrocaModel> RemoveRegistros(List<AgendaPeriodoTrocaModel> listaRegistros, int? km, int? dias)
		{
			if (km != null || dias != null)
			{
				// Converts the day limit into whole years for "F" rows. Any value from 1 to 365
				// counts as 1 year, 730 as 2, 400 as 1, and 0 or a negative value under 365 as 0.
				int? diasAux = dias > 0 && dias <= 365 ? 1 : dias / 365;
				listaRegistros.RemoveAll(item => item.PeriodoTroca == 0);
				if (km == null)
				{
					listaRegistros.RemoveAll(item => item.TipoPeriodo == "K");
				}
				else
				{
					// Removes km rows whose remaining distance is larger than the limit. With a
					// due km of 50000, a current km of 42000 and a limit of 10000, the remaining
					// 8000 keeps the row. A null KmAtual makes the comparison false, so that row
					// is kept.
					listaRegistros.RemoveAll(item =>
						item.TipoPeriodo == "K" && int.Parse(item.ProximoPeriodoTroca) - item.KmAtual > km);
				}

				if (dias == null)
				{
					listaRegistros.RemoveAll(item => item.TipoPeriodo == "F" || item.TipoPeriodo == "V");
				}
				else
				{
					// "V" rows whose text does not parse as a date, such as the no-sale-date
					// marker, are removed. Rows due more days ahead than the limit are removed as
					// well.
					listaRegistros.RemoveAll(item =>
						item.TipoPeriodo == "V" && (DateTime.TryParse(item.ProximoPeriodoTroca, out DateTime dataTroca) ? (dataTroca - DateTime.Now).TotalDays > dias : true));
					// A due year two years ahead with a limit of 400 days (diasAux 1) is removed.
					// The same row stays with a limit of 730 days (diasAux 2).
					listaRegistros.RemoveAll(item => item.TipoPeriodo == "F" && int.Parse(item.ProximoPeriodoTroca) - DateTime.Now.Year > diasAux);
				}
			}
			return listaRegistros;
		}

		/// <summary>
		/// Returns the rule's period unless the rule asks to check the vehicle ("S") and the client
		/// has an override for that model. In that case it returns the override's KmTroca for "K"
		/// periods and DiasTroca for the others, with null read as 0.
		/// </summary>
		public int ProximoPeriodoTroca(int periodo, string verificaKm, int cliente, string modelo, string tipoPeriodo)
		{
			int retorno = periodo;
			if (verificaKm == "S")
			{
				var fatClienteTrocaBase = new FatClientePeriodoTrocaBaseModel() { Cliente = cliente, Modelo = modelo };
				var fatCliente = new FatClientePeriodoTrocaModulo().ObterRegistroFatClientePeriodoTroca(fatClienteTrocaBase);
				if (fatCliente != null)
				{
					retorno = tipoPeriodo == "K" ? fatCliente.KmTroca.GetValueOrDefault(0) : fatCliente.DiasTroca.GetValueOrDefault(0);
				}
			}

			return retorno;
		}

		/// <summary>
		/// Keeps only rows whose resolved period is one of the comma-separated codes. An empty
		/// filter leaves the list untouched. Non-numeric codes make int.Parse throw.
		/// </summary>
		public List<AgendaPeriodoTrocaModel> ValidaPeriodoTroca(List<AgendaPeriodoTrocaModel> listaRegistros, string periodoTroca)
		{
			if (!periodoTroca.IsNullOrEmpty())
			{
				List<int> listaPeriotroTroca = periodoTroca.Split(',').Select(item => int.Parse(item)).ToList();
				listaRegistros.RemoveAll(item => !listaPeriotroTroca.Contains(item.PeriodoTroca.Value));
			}

			return listaRegistros;
		}

		/// <summary>
		/// Schedules the rows the user ticked, one contact per row. Unselected rows and rows
		/// without a positive period are removed from the caller's list itself. Throws when nothing
		/// is left.
		/// </summary>
		public RetornoAgendarVendedorPeriodoTroca Agendar(List<AgendaPeriodoTrocaModel> listaRegistros, int empresa, int revenda, int usuario)
		{
			listaRegistros.RemoveAll(item => !item.Selecionado || item.PeriodoTroca <= 0);
			if (listaRegistros.Count == 0)
			{
				throw new BeltaroException("Ao menos um veículo deve estar selecionado para a realização do agendamento.", (int?)null);
			}

			RetornoAgendarVendedorPeriodoTroca retorno = new RetornoAgendarVendedorPeriodoTroca();
			List<string> contatosCriados = new List<string>();
			List<string> chassisNaoAgendados = new List<string>();

			foreach (var item in listaRegistros)
			{
				// A non-zero period always takes AgendamentoPeriodoTroca's single-chassis branch.
				// That branch returns the new contact number and is expected to be positive.
				int contato = AgendamentoPeriodoTroca(empresa, revenda, usuario, item.Cliente, item.Chassi, item.PeriodoTroca.Value);
				if (contato > 0)
				{
					contatosCriados.Add(contato.ToString());
				}
				else
				{
					chassisNaoAgendados.Add(item.Chassi);
				}
			}

			// Both messages can be filled at once. Either one stays null when its list is empty.
			if (contatosCriados.Count > 0)
			{
				retorno.MensagemContato = "Os seguintes contatos foram gerados: " + string.Join(", ", contatosCriados);
			}
			if (chassisNaoAgendados.Count > 0)
			{
				retorno.MensagemChassi = "Contato não pode ser gerado para os seguintes chassis: " + string.Join(", ", chassisNaoAgendados);
			}

			return retorno;
		}

		/// <summary>
		/// Runs the automatic list scheduling for the user's vendor when the vendor's last run date
		/// is earlier than today. A user with no vendor, or a vendor with no recorded date, gets
		/// Imprimir false and no message.
		/// </summary>
		public VerificaContatosDiaModel VerificaContatosDia(int empresa, int revenda, int usuario)
		{
			VerificaContatosDiaModel retorno = new VerificaContatosDiaModel() { Imprimir = false };

			FatVendedorModulo vendedorModulo = new FatVendedorModulo();

			int? vendedorUsuario = vendedorModulo.ObterVendedor(empresa, revenda, usuario);
			if (vendedorUsuario > 0)
			{
				var data = vendedorModulo.DataUltimaAgendaPeriodoTroca(empresa, revenda, vendedorUsuario.Value);
				if (data != null && data.Value.Date < DateTime.Now.Date)
				{
					// Passing 0, "" and 0 selects the list mode, which returns the number of
					// contacts created.
					int result = AgendamentoPeriodoTroca(empresa, revenda, usuario, 0, "", 0);

					retorno.Mensagem = result >= 0
						? MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo.DialogoOk($"Foram gerados [{result.ToString()}] contatos.")
						: MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo.DialogoOk("Não foram gerados os contatos referente a períodos de troca devido a problemas de parametrização");


					// The run date is updated after generation, so another call on the same day
					// finds today's date and skips.
					vendedorModulo.AtualizaDataUltimaAgendaPeriodoTroca(empresa, revenda, usuario);
					// Printing is offered only when at least one contact was created.
					retorno.Imprimir = result > 0;
				}
			}

			return retorno;
		}

		/// <summary>
		/// Creates period contacts in two modes. When cliente is 0, chassi is empty and
		/// periodoTroca is 0, it selects the vendor's due vehicles and writes one contact per
		/// client, returning the count. Otherwise it writes one contact for the given chassis and
		/// returns the new contact number. Both modes need all four period contact parameters and
		/// throw without them.
		/// </summary>
		public int AgendamentoPeriodoTroca(int empresa, int revenda, int usuario, int cliente, string chassi, int periodoTroca)
		{
			CacParametroModulo parametroModulo = new CacParametroModulo();
			CacParametroCompletoModel parametroModel = parametroModulo.ObterRegistroCacParametro(empresa, revenda);

			if (parametroModel.TipoContatoPerTroca == null || parametroModel.SubTipoContatoPerTroca == null ||
				parametroModel.FormaContatoPerTroca == null || parametroModel.OrigemTrafegoPerTroca == null)
				throw new BeltaroException("Falta preencher um ou mais parâmetos para a geração do contatos. Verifique os parâmetros no CRM.", (int?)null);

			FatVendedorModulo vendedorModulo = new FatVendedorModulo();
			CacContatoModulo contatoModulo = new CacContatoModulo();
			CacProvidenciaModulo providenciaModulo = new CacProvidenciaModulo();
			OfiFichaSeguimentoModulo fichaSeguimentoModulo = new OfiFichaSeguimentoModulo();
			FuncoesGerais funcoesGerais = new FuncoesGerais();

			// Buscando vendedor
			var vendedorUsuario = vendedorModulo.ObterVendedor(empresa, revenda, usuario);

			// Bloco para geração de contatos por lista, todos os parâmetros inputados serão ignorados e será trazida uma lista para geração dos contatos
			if (cliente == 0 && chassi.IsNullOrEmpty() && periodoTroca == 0)
			{
				var fatRegiaoVendedorModulo = new FatRegiaoVendedorModulo();
				// List mode depends on the vendor's regions. A vendor without any region cannot
				// select vehicles and stops with an exception.
				if (!fatRegiaoVendedorModulo.ExisteRegiaoVendedor(empresa, revenda, vendedorUsuario.Value))
					throw new BeltaroException($"Vendedor {vendedorUsuario.Value} não possui nenhuma região de atuação definida no cadastro de vendedor.");

				var tipoBanco = DbContext.IsOracle() ? TipoBanco.Oracle : TipoBanco.SqlServer;

				// Chassis never scheduled have a null DTA_ULT_AGENDA_PERIODO_TROCA. Coalescing it
				// to this early date makes them pass the cutoff test below.
				DateTime dateMin = DateTime.Parse("01/01/1900", new CultureInfo("pt-BR"));

				// The first half takes clients that have rows in FAT_CLIENTE_REGIAO in the
				// vendor's regions. The second half takes clients with no such rows, using their
				// main region. Chassis scheduled within the last PerMinAgendaTroca days are
				// excluded. With 30 days, only chassis last scheduled over 30 days ago, or never,
				// remain. The rows are ordered by vehicle, client and chassis.
				string sql = $@" Select distinct OFP.CHASSI Chassi,
                                    VV.VEICULO Veiculo,
                                    OFP.CLIENTE Cliente,
                                    (Select count(CHASSI)
                                     from OFI_FICHA_PROPRIETARIO
                                     where CLIENTE = OFP.CLIENTE
                                       and PROPRIETARIO_ATUAL = 'S') QuantidadeVeiculos,
                                    OFP.PROPRIETARIO_ATUAL ProprietarioAtual,
                                    FCR.REGIAO Regiao,
                                    OFS.MODELO Modelo,
                                    OFS.ANO_FABRICACAO AnoFabricacao,
                                    VV.DTA_VENDA DataVenda,
                                    VM.FAMILIA Familia,
                                    OFS.KM_ATUAL KmAtual,
                                    coalesce(VF.FAMILIA_GRUPO, 0) FamiliaGrupo,
                                    VF.MARCA Marca,
                                    0 PeriodoTroca,
					                'N' Agrupa
                    from OFI_FICHA_SEGUIMENTO OFS
                    inner join OFI_FICHA_PROPRIETARIO OFP on (OFP.CHASSI = OFS.CHASSI)
                    inner join FAT_CLIENTE_REGIAO FCR on (FCR.CLIENTE = OFP.CLIENTE)
                    left outer join VEI_MODELO VM on (VM.EMPRESA = :empresa
					                    and VM.MODELO = OFS.MODELO)
                    left outer join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA
					                    and VF.FAMILIA = VM.FAMILIA)
                    left outer join VEI_VEICULO VV on (VV.EMPRESA = VM.EMPRESA
					                    and VV.CHASSI = OFS.CHASSI)
                    where OFP.PROPRIETARIO_ATUAL = 'S'
                      and FCR.REGIAO in ( SELECT FRV.REGIAO
                                          FROM FAT_REGIAO_VENDEDOR FRV
                                          WHERE FRV.EMPRESA = :empresa
                                            AND FRV.REVENDA = :revenda 
                                            AND FRV.VENDEDOR = :vendedorUsuario )
                      and coalesce(OFS.DTA_ULT_AGENDA_PERIODO_TROCA,{CNPUtils.DataHoraPSql(dateMin, tipoBanco)}) < 
                                   {CNPUtils.DataHoraPSql(DateTime.Now.AddDays(-parametroModel.PerMinAgendaTroca.GetValueOrDefault(0)), tipoBanco)}
                    union
                    Select distinct OFP.CHASSI Chassi,
                                    VV.VEICULO Veiculo,
                                    OFP.CLIENTE Cliente,
                                    (Select count(CHASSI)
                                     from OFI_FICHA_PROPRIETARIO
                                     where CLIENTE = OFP.CLIENTE
                                       and PROPRIETARIO_ATUAL = 'S') QuantidadeVeiculos,
                                    OFP.PROPRIETARIO_ATUAL ProprietarioAtual,
                                    FC.REGIAO Regiao,
                                    OFS.MODELO Modelo,
                                    OFS.ANO_FABRICACAO AnoFabricacao,
                                    VV.DTA_VENDA DataVenda,
                                    VM.FAMILIA Familia,
                                    OFS.KM_ATUAL KmAtual,
                                    coalesce(VF.FAMILIA_GRUPO, 0) FamiliaGrupo,
                                    VF.MARCA Marca,
                                    0 PeriodoTroca,
					                'N' Agrupa
                    from OFI_FICHA_SEGUIMENTO OFS
                    inner join OFI_FICHA_PROPRIETARIO OFP on (OFP.CHASSI = OFS.CHASSI)
                    inner join FAT_CLIENTE FC on (FC.CLIENTE = OFP.CLIENTE)
                    left outer join VEI_MODELO VM on (VM.EMPRESA = :empresa
					                    and VM.MODELO = OFS.MODELO)
                    left outer join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA
					                    and VF.FAMILIA = VM.FAMILIA)
                    left outer join VEI_VEICULO VV on (VV.EMPRESA = VM.EMPRESA
					                    and VV.CHASSI = OFS.CHASSI)
                    where OFP.PROPRIETARIO_ATUAL = 'S'
                      and FC.REGIAO  in ( SELECT FRV.REGIAO
                                          FROM FAT_REGIAO_VENDEDOR FRV
                                          WHERE FRV.EMPRESA = :empresa
                                            AND FRV.REVENDA = :revenda
                                            AND FRV.VENDEDOR = :vendedorUsuario )
                      and not exists (Select CLIENTE
                                      from FAT_CLIENTE_REGIAO
                                      where CLIENTE = OFP.CLIENTE)
					                        and coalesce(OFS.DTA_ULT_AGENDA_PERIODO_TROCA,{CNPUtils.DataHoraPSql(dateMin, tipoBanco)})< 
							                     {CNPUtils.DataHoraPSql(DateTime.Now.AddDays(-parametroModel.PerMinAgendaTroca.GetValueOrDefault(0)), tipoBanco)}
                    order by 2, 3, 1 ";

				var listaAgendamento = DbContext.ObterLista<ValidaAgendaPeriodoTrocamModel>(sql,
					new
					{
						empresa,
						revenda,
						vendedorUsuario
					}).ToList();

				// The order matters: the period rules must be filled before VerificaPeriodoTroca
				// can test them. VerificaPeriodoTroca also collapses the list to one entry per
				// client.
				listaAgendamento = BuscaPeriodoTroca(listaAgendamento, empresa, revenda); // Adicionando informações do cac_periodo_troca á lista
				listaAgendamento = VerificaPeriodoTroca(listaAgendamento, empresa, revenda); // A partir da função acima irá remover os registros fora do periodo troca

				if (listaAgendamento == null)
				{
					return 0;
				}

				// Each entry here is one client, with its chassis already joined into Descricao
				// and ChassiAgrupado.
				foreach (var item in listaAgendamento)
				{
					// Each contact takes the next CAC_CONTATO number before insertion. The
					// providence below reuses that number as its parent contact with providence 1.
					int novoContato = funcoesGerais.BuscaProximoNumero(empresa, revenda, "CAC_CONTATO", "CONTATO", 1, "");

					CacContatoModel contatoModel = new CacContatoModel()
					{
						Empresa = empresa,
						Revenda = revenda,
						Contato = novoContato,
						DtaContato = DateTime.Now,
						Situacao = 'A',
						DesContato = "Automático - Agendamento por Período de Troca para o(s) seguinte(s) veículo(s): " + item.Descricao,
						AtivoPassivo = 'A',
						Departamento = vendedorModulo.ObterDepartamento(empresa, revenda, usuario),
						TipoContato = parametroModel.TipoContatoPerTroca.Value,
						SubTipoContato = parametroModel.SubTipoContatoPerTroca.Value,
						UsuarioAbriu = usuario,
						UsuarioEncaminhado = usuario,
						Cliente = item.Cliente,
						Chassi = item.Chassi,
						FormaContato = parametroModel.FormaContatoPerTroca.Value,
						Origem = 'V',
						OrigemTrafego = parametroModel.OrigemTrafegoPerTroca,
						PeriodoTroca = item.PeriodoTroca,
					};
					contatoModulo.InserirContatoPeriodoTroca(contatoModel);

					InsereCacProvidenciaPeriodoTroca providenciaModel = new InsereCacProvidenciaPeriodoTroca()
					{
						Empresa = empresa,
						Revenda = revenda,
						Contato = novoContato,
						Cliente = item.Cliente,
						NroProvidencia = 1,
						Usuario = usuario,
						FormaContato = parametroModel.FormaContatoPerTroca.Value,
						TipoProvidencia = 'C',
						SubTipoProvidencia = 'N',
						DtaProvidencia = DateTime.Now,
						DesProvidencia = "Automático - Agendamento por Período de Troca para o(s) seguinte(s) veículo(s): " + item.Descricao,
						AtivoPassivo = 'A',
						UsuarioEncaminhado = usuario,
						OvAvaliarPotencial = 'S',
					};
					providenciaModulo.InsereCacProvidenciaPeriodoTroca(providenciaModel);

					// ChassiAgrupado looks like " A,  B, ". Splitting, trimming and dropping
					// blanks yields A and B, and each of those chassis gets its last-schedule date
					// stamped, which keeps it out of the next runs.
					foreach (var chassiAgrupado in item.ChassiAgrupado.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).Where(c => c != ""))
						fichaSeguimentoModulo.SalvaDtaUltAgendaPeriodoTroca(chassiAgrupado);
				}

				// The count is the number of clients, not the number of vehicles.
				return listaAgendamento.Count;
			}

			// Bloco para geração de contatos de forma individual por chassi
			int contato = funcoesGerais.BuscaProximoNumero(empresa, revenda, "CAC_CONTATO", "CONTATO", 1, "");

			CacContatoModel contatoClienteModel = new CacContatoModel()
			{
				Empresa = empresa,
				Revenda = revenda,
				Contato = contato,
				DtaContato = DateTime.Now,
				Situacao = 'A',
				DesContato = "Agendamento Manual Referênte a Periodo de Troca para o Chassi: " + chassi,
				AtivoPassivo = 'A',
				Departamento = vendedorModulo.ObterDepartamento(empresa, revenda, usuario),
				TipoContato = parametroModel.TipoContatoPerTroca.Value,
				SubTipoContato = parametroModel.SubTipoContatoPerTroca.Value,
				UsuarioAbriu = usuario,
				UsuarioEncaminhadoOriginal = usuario,
				UsuarioEncaminhado = usuario,
				Cliente = cliente,
				Chassi = chassi,
				FormaContato = parametroModel.FormaContatoPerTroca.Value,
				Origem = 'V',
				OrigemTrafego = parametroModel.OrigemTrafegoPerTroca,
				PeriodoTroca = periodoTroca,
			};

			contatoModulo.InserirContatoPeriodoTroca(contatoClienteModel);

			InsereCacProvidenciaPeriodoTroca providenciaClienteModel = new InsereCacProvidenciaPeriodoTroca()
			{
				Empresa = empresa,
				Revenda = revenda,
				Contato = contato,
				Cliente = cliente,
				NroProvidencia = 1,
				Usuario = usuario,
				FormaContato = parametroModel.FormaContatoPerTroca.Value,
				TipoProvidencia = 'C',
				SubTipoProvidencia = 'N',
				DtaProvidencia = DateTime.Now,
				DesProvidencia = "Agendamento Manual Referênte a Periodo de Troca para o Chassi: " + chassi,
				AtivoPassivo = 'A',
				UsuarioEncaminhado = usuario,
				OvAvaliarPotencial = 'S',
			};
			providenciaModulo.InsereCacProvidenciaPeriodoTroca(providenciaClienteModel);

			fichaSeguimentoModulo.SalvaDtaUltAgendaPeriodoTroca(chassi);

			return contato;
		}

		/// <summary>
		/// Fills each scheduling row with its period rule and next period value, as ValidaRegistros
		/// does. Here TipoPeriodo stays a char, and ProximoPeriodoTroca stays the raw days or km
		/// number, not a date or year. Rows with no rule keep PeriodoTroca 0.
		/// </summary>
		public List<ValidaAgendaPeriodoTrocamModel> BuscaPeriodoTroca(List<ValidaAgendaPeriodoTrocamModel> listaAgendamento, int empresa, int revenda)
		{

			if (listaAgendamento.Count > 0)
			{
				var periodoTrocaModulo = new CacPeriodoTrocaModulo();
				foreach (var item in listaAgendamento)
				{
					FiltroPeriodoTrocaModel filtroPeriodoTrocaModel = new FiltroPeriodoTrocaModel()
					{
						Empresa = empresa,
						Revenda = revenda,
						Modelo = item.Modelo,
						Familia = item.Familia.ToString(),
						FamiliaGrupo = item.FamiliaGrupo.ToString(),
						Marca = item.Marca
					};
					var registroCac = periodoTrocaModulo.BuscaPeriodoTroca(filtroPeriodoTrocaModel);

					if (registroCac != null)
					{
						item.PeriodoTroca = registroCac.PeriodoTroca;
						item.TipoPeriodo = registroCac.TipoPeriodo;
						item.ProximoPeriodoTroca = ProximoPeriodoTroca(registroCac.Periodo, registroCac.VerificaKmVeiculo.ToString(), item.Cliente, item.Modelo, item.TipoPeriodo.ToString()).ToString();
						item.DescricaoPeriodoTroca = registroCac.DesPeriodo;
						item.VerificaKmVeiculo = registroCac.VerificaKmVeiculo;
					}
				}
			}

			return listaAgendamento;
		}

		/// <summary>
		/// Removes rows that have no rule (PeriodoTroca 0), then lets the K, F or V check mark each
		/// row that is not yet due with PeriodoTroca -1. Rows are only marked, never removed,
		/// during the foreach, so the enumeration is not broken. The marked rows are removed
		/// afterwards and the rest are grouped per client.
		/// </summary>
		public List<ValidaAgendaPeriodoTrocamModel> VerificaPeriodoTroca(List<ValidaAgendaPeriodoTrocamModel> listaAgendamento, int empresa, int revenda)
		{
			if (listaAgendamento.Count > 0)
			{

				listaAgendamento.RemoveAll(item => item.PeriodoTroca == 0);

				foreach (var item in listaAgendamento)
				{
					switch (item.TipoPeriodo)
					{
						case 'K':
							// The helpers return the same list instance, so this reassignment does
							// not replace the collection being enumerated.
							listaAgendamento = VerificaPeriodoTrocaK(listaAgendamento, item, empresa, revenda);
							break;
						case 'F':
							listaAgendamento = VerificaPeriodoTrocaF(listaAgendamento, item, empresa, revenda);
							break;
						case 'V':
							listaAgendamento = VerificaPeriodoTrocaV(listaAgendamento, item, empresa, revenda);
							break;
					}
				}

				listaAgendamento.RemoveAll(item => item.PeriodoTroca == -1);

				listaAgendamento = AtualizaDescricao(listaAgendamento);
			}

			return listaAgendamento;
		}

		/// <summary>
		/// A km rule is due when the current km plus the KmAntTroca margin reaches the due km. For
		/// a client with more than one vehicle, the wider KmAgendaCliente margin is also allowed,
		/// and the row is kept with Agrupa 'S'. Otherwise the row is marked -1. Example: due 60000,
		/// current 55000, KmAntTroca 3000 gives 58000, which is not due. KmAgendaCliente 2000
		/// brings it to 60000, so a multi-vehicle client keeps it.
		/// </summary>
		public List<ValidaAgendaPeriodoTrocamModel> VerificaPeriodoTrocaK(List<ValidaAgendaPeriodoTrocamModel> listaAgendamento, ValidaAgendaPeriodoTrocamModel agendamento, int empresa, int revenda)
		{
			CacParametroModulo parametroModulo = new CacParametroModulo();
			CacParametroCompletoModel parametroModel = parametroModulo.ObterRegistroCacParametro(empresa, revenda);

			// Null KmAtual and null margins count as 0.
			if (agendamento.KmAtual.GetValueOrDefault(0) + parametroModel.KmAntTroca.GetValueOrDefault(0) < agendamento.ProximoPeriodoTroca.ToInt())
			{
				if (agendamento.QuantidadeVeiculos > 1)
				{
					if (agendamento.KmAtual.GetValueOrDefault(0) + parametroModel.KmAgendaCliente.GetValueOrDefault(0) + parametroModel.KmAntTroca.GetValueOrDefault(0) < agendamento.ProximoPeriodoTroca.ToInt())
					{
						agendamento.PeriodoTroca = -1;
					}
					else
					{
						agendamento.Agrupa = 'S';
					}
				}
				else
				{
					agendamento.PeriodoTroca = -1;
				}
			}

			return listaAgendamento;
		}

		/// <summary>
		/// The due year is the manufacture year plus the period days, minus DiasAntTroca, divided
		/// by 365 with integer division. A period of 1095 days with DiasAntTroca 30 gives 1065/365
		/// = 2 years. The row stays when that year is not after the current year.
		/// </summary>
		public List<ValidaAgendaPeriodoTrocamModel> VerificaPeriodoTrocaF(List<ValidaAgendaPeriodoTrocamModel> listaAgendamento, ValidaAgendaPeriodoTrocamModel agendamento, int empresa, int revenda)
		{
			CacParametroModulo parametroModulo = new CacParametroModulo();
			CacParametroCompletoModel parametroModel = parametroModulo.ObterRegistroCacParametro(empresa, revenda);
			var dataProximoPeriodoTroca = agendamento.AnoFabricacao + (agendamento.ProximoPeriodoTroca.ToInt() - parametroModel.DiasAntTroca.GetValueOrDefault(0)) / 365;

			if (dataProximoPeriodoTroca > DateTime.Now.Year)
			{
				if (agendamento.QuantidadeVeiculos > 1)
				{
					// Multi-vehicle clients also subtract DiasAgendaCliente, which can bring the
					// due year down to the current year. Such rows are kept with Agrupa 'S'.
					var data = agendamento.AnoFabricacao + (agendamento.ProximoPeriodoTroca.ToInt() -
						 parametroModel.DiasAgendaCliente.GetValueOrDefault(0) - parametroModel.DiasAntTroca.GetValueOrDefault(0)) / 365;


					if (data > DateTime.Now.Year)
					{
						agendamento.PeriodoTroca = -1;
					}
					else
					{
						agendamento.Agrupa = 'S';
					}
				}
				else
				{
					agendamento.PeriodoTroca = -1;
				}
			}

			return listaAgendamento;
		}

		/// <summary>
		/// Works like the other checks, but with full dates based on the sale date. Single-vehicle
		/// clients must be inside the DiasAntTroca window, and multi-vehicle clients may also be
		/// within DiasAgendaCliente days before that.
		/// </summary>
		public List<ValidaAgendaPeriodoTrocamModel> VerificaPeriodoTrocaV(List<ValidaAgendaPeriodoTrocamModel> listaAgendamento, ValidaAgendaPeriodoTrocamModel agendamento, int empresa, int revenda)
		{
			CacParametroModulo parametroModulo = new CacParametroModulo();
			CacParametroCompletoModel parametroModel = parametroModulo.ObterRegistroCacParametro(empresa, revenda);

			// A vehicle with no sale date cannot be evaluated and is marked -1.
			if (agendamento.DataVenda == null)
			{
				agendamento.PeriodoTroca = -1;
				return listaAgendamento;
			}
			// The due date is the sale date plus the period in days, moved earlier by
			// DiasAntTroca. For example, a period of 1095 and DiasAntTroca of 30 make the vehicle
			// due 1065 days after the sale.
			var dataProximoPeriodoTroca = agendamento.DataVenda.Value.AddDays(agendamento.ProximoPeriodoTroca.ToInt());
			dataProximoPeriodoTroca = dataProximoPeriodoTroca.AddDays(-parametroModel.DiasAntTroca.GetValueOrDefault(0));

			if (dataProximoPeriodoTroca > DateTime.Now)
			{
				if (agendamento.QuantidadeVeiculos > 1)
				{
					// The date is recomputed from the sale date, so both margins are applied
					// exactly once.
					dataProximoPeriodoTroca = (agendamento.DataVenda.Value.AddDays(agendamento.ProximoPeriodoTroca.ToInt()))
											  .AddDays(-parametroModel.DiasAgendaCliente.GetValueOrDefault(0))
											  .AddDays(-parametroModel.DiasAntTroca.GetValueOrDefault(0));

					if (dataProximoPeriodoTroca > DateTime.Now)
					{
						agendamento.PeriodoTroca = -1;
					}
					else
					{
						agendamento.Agrupa = 'S';
					}
				}
				else
				{
					agendamento.PeriodoTroca = -1;
				}
			}

			return listaAgendamento;
		}

		/*
		 * Retirar o mesmo cliente da lista de geração de contatos, protege contra agendamentos duplicados
		 */
		public List<ValidaAgendaPeriodoTrocamModel> AtualizaDescricao(List<ValidaAgendaPeriodoTrocamModel> listaAgendamento)
		{
			List<ValidaAgendaPeriodoTrocamModel> listaClienteAgendamento = new List<ValidaAgendaPeriodoTrocamModel>();

			if (listaAgendamento.Count > 0)
			{
				foreach (var item in listaAgendamento)
				{
					var i = listaClienteAgendamento.Find(c => c.Cliente == item.Cliente);

					if (!item.Chassi.IsNullOrEmpty() && i == null)
					{
						item.Descricao = $" - Chassi: {item.Chassi} Modelo: {item.Modelo} ";
						item.ChassiAgrupado = " " + item.Chassi + ", ";
						listaClienteAgendamento.Add(item);
					}
					else if (i != null)
					{
						string result = $" - Chassi: {item.Chassi} Modelo: {item.Modelo} ";

						// Text is appended only while the combined description stays under 1900
						// characters. A chassis that does not fit is left out of both the
						// description and ChassiAgrupado, so its schedule date is not stamped.
						if (result.Length + i.Descricao.Length < 1900)
						{
							i.Descricao += result;
							i.ChassiAgrupado += " " + item.Chassi + ", ";
						}
					}
				}
			}

			return listaClienteAgendamento;
		}

		/// <summary>
		/// Sets each row's display colour. Green: an open contact ('A') with a number. Red: no
		/// usable period. Black: all others.
		/// </summary>
		public List<AgendaPeriodoTrocaModel> AtualizaCor(List<AgendaPeriodoTrocaModel> listaAgendamento)
		{
			listaAgendamento.ForEach(x => {
				if (x.Contato > 0 && x.Situacao == "A")
				{
					x.Cor = "Green";
				}
				else if (x.PeriodoTroca < 1 || x.ProximoPeriodoTroca.IsNullOrEmpty() && x.TipoPeriodo == "V")
				{
					x.Cor = "Red";
				}
				else
				{
					x.Cor = "Black";
				}
			});

			return listaAgendamento;
		}
		#endregion
	}
}
