using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fabrica.Ford;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.DTO.Requests.Veiculo;
using VeiPagamentoModel = MelveLin.DTO.Requests.Veiculo.VeiPagamentoModel;
using MelveLin.DTO.Requests.Veiculo.Proposta.AprovacaoGerencial;
using MelveLin.DTO.Responses.Veiculo.Proposta.AprovacaoGerencial;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Chrysler.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Fabrica.Ford.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;

namespace MelveLin.Veiculo.Modulo;

/// <summary>
/// Every query here runs through DbContext, which is inherited from BaseModulo.
/// </summary>
public class AprovacaoGerencialModulo : BaseModulo
{
	private FuncoesGerais _funcoesGerais { get; set; }

	private LanreriaParametroModulo _moduloLanreriaParametro { get; set; }

	private VeiAgendaEntregaModulo _agendaEntrega { get; set; }

	/// <summary>
	/// Chains to the context constructor with a null context, then replaces the three helper fields
	/// with instances built by their own parameterless constructors.
	/// </summary>
	public AprovacaoGerencialModulo()
		: this((IMelveLinDbContext)null)
	{
		_funcoesGerais = new FuncoesGerais();
		_moduloLanreriaParametro = new LanreriaParametroModulo();
		_agendaEntrega = new VeiAgendaEntregaModulo();
	}

	/// <summary>
	/// The same context goes to the base class and to the three helper modules, so they all work
	/// against one connection object.
	/// </summary>
	public AprovacaoGerencialModulo(IMelveLinDbContext dbContext)
		: base(dbContext)
	{
		_funcoesGerais = new FuncoesGerais(dbContext);
		_moduloLanreriaParametro = new LanreriaParametroModulo(dbContext);
		_agendaEntrega = new VeiAgendaEntregaModulo(dbContext);
	}

	/// <summary>
	/// Builds the flags the screen needs when it opens. Brand-specific settings are chosen by the
	/// brand code of the company and branch, and the user's function and menu permissions are
	/// checked. It also reports whether the proposal's customer lies in the branch's service area.
	/// The user id comes from the request context, not from the request object.
	/// </summary>
	public InicializarTelaResponse ObterParametrosInicializacao(AprovacaoGerencialPropostaBaseRequest request)
	{
		// The context user is converted once and reused for every permission check below.
		int usuario = ContextRequest.ContextUser().ToInt();
		// The delivery-booking button starts hidden, and only the RALRETOR/CHRY/JEEP block below
		// can turn it on.
		InicializarTelaResponse result = new InicializarTelaResponse
		{
			BtnAgendaEntregaVisible = false
		};
		// The brand code returned here decides which of the blocks below run. Codes are compared
		// as exact strings, so a brand outside these lists only gets the permission flags.
		GerRevendaDadosMarcaModel gerRevendaDadosMarcaModel = new GerRevendaModulo(base.DbContext).ObterDadosMarca(request.Empresa, request.Revenda);
		result.Marca = ((CodEmpresaRevendaModel)gerRevendaDadosMarcaModel).Marca;
		// The WCD setting and the delivery-booking button apply only to RALRETOR, CHRY and JEEP. The
		// button shows only for sale type 'N' when WCD is enabled.
		if (result.Marca == "RALRETOR" || result.Marca == "CHRY" || result.Marca == "JEEP")
		{
			// TipoVenda is a nullable char, so a proposal without a sale type compares unequal to
			// 'N' and the button stays hidden.
			char? tipoVenda = new VeiPropostaModulo().GetVeiProposta(request.Empresa, request.Revenda, request.Proposta).TipoVenda;
			bool flag = new LanreriaParametroModulo().UtilizaWCD(request.Empresa, request.Revenda);
			result.UtilizaWcd = flag;
			result.BtnAgendaEntregaVisible = flag && tipoVenda == 'N';
		}
		if (result.Marca == "RENA")
		{
			// Only RENA reads this setting; for every other brand UtilizaSalesForce keeps its
			// default.
			result.UtilizaSalesForce = new RenParametroModulo(base.DbContext).UtilizaSalesForce(request.Empresa, request.Revenda);
		}
		if (result.Marca == "FORD")
		{
			ForParametroModel forParametroModel = new ForParametroModulo(base.DbContext).RetornaDadosForParametro(request.Empresa, request.Revenda);
			// When there is no Ford parameter row, UtilizaSalesForceFord keeps its default. When
			// there is one, the flag is true only for the value 'S'.
			if (forParametroModel != null)
			{
				result.UtilizaSalesForceFord = forParametroModel.UtilizaSalesForce == 'S';
			}
		}
		// CHRY and JEEP also matched the earlier WCD block, so both blocks run for them.
		if (result.Marca == "CHRY" || result.Marca == "JEEP")
		{
			ChrParametroModulo chrParametroModulo = new ChrParametroModulo(base.DbContext);
			result.UtilizaSalesForceChr = chrParametroModulo.UtilizaSalesForceChr(request.Empresa, request.Revenda);
		}
		// Each function permission is checked separately by its number, and the numbers are passed
		// as they stand.
		FuncoesGerais funcoesGerais = new FuncoesGerais(base.DbContext);
		result.PossuiPermissaoFuncao1 = funcoesGerais.PermissaoFuncao(usuario, 1);
		result.PossuiPermissaoFuncao36 = funcoesGerais.PermissaoFuncao(usuario, 36);
		result.PossuiPermissaoFuncao284 = funcoesGerais.PermissaoFuncao(usuario, 284);
		result.PossuiPermissaoFuncao298 = funcoesGerais.PermissaoFuncao(usuario, 298);
		result.PossuiPermissaoFuncao363 = funcoesGerais.PermissaoFuncao(usuario, 363);
		result.PossuiPermissaoFuncao411 = funcoesGerais.PermissaoFuncao(usuario, 411);
		// Unlike the function checks, the menu permission is scoped to the company and branch.
		result.PossuiPermissaoMenu93150 = funcoesGerais.PermissaoMenu(93150, request.Empresa, request.Revenda, usuario);
		// This looks the proposal up again inside ClientePertenceAreaAtuacaoRevenda, on top of the
		// lookup made for the WCD brands.
		result.MostraLabelAreaAtuacaoRevenda = ClientePertenceAreaAtuacaoRevenda(request.Empresa, request.Revenda, request.Proposta);
		return result;
	}

	/// <summary>
	/// Tells whether the delivery municipality of the proposal's customer appears in the branch's
	/// AREA_ATUACAO parameter. When that parameter is null, empty or holds only line breaks, it
	/// returns true, so an unset area lets every customer pass.
	/// </summary>
	public bool ClientePertenceAreaAtuacaoRevenda(int empresa, int revenda, int proposta)
	{
		VeiPropostaModel veiProposta = new VeiPropostaModulo(base.DbContext).GetVeiProposta(empresa, revenda, proposta);
		FatClienteModulo fatClienteModulo = new FatClienteModulo(base.DbContext);
		ClienteNomeModel clienteNomeModel = fatClienteModulo.ConsultaContatoClienteNome(empresa, revenda, veiProposta.Contato);
		string areaAtuacao = new VeiParametroModulo(base.DbContext).ObterParametro<string>(empresa, revenda, "AREA_ATUACAO");
		// CRLF pairs are removed before trimming, so a parameter of "\r\n" alone becomes "" and
		// leads to true.
		areaAtuacao = areaAtuacao?.Replace("\r\n", "").Trim();
		if (!string.IsNullOrEmpty(areaAtuacao))
		{
			// Contains is a case-sensitive substring test, and only the municipality is
			// uppercased. For example, area "SAO PAULO;OSASCO" with municipality "Osasco" gives
			// "OSASCO" and true. A lowercase area text would not match. When the simplified
			// customer is missing, the municipality is "", and Contains("") is true.
			string municipioEntrega = fatClienteModulo.ObterClienteSimplificado(clienteNomeModel.Cliente)?.MunicipioEntrega.ToUpper() ?? "";
			return areaAtuacao.Contains(municipioEntrega);
		}
		return true;
	}

	/// <summary>
	/// Loads one row per negotiation of the proposal. The left joins still give one row with nulls
	/// when there is none. It keeps the row whose Negociacao equals the argument and fills in the
	/// fields the query leaves at 0: Opcionais, Acessorios, SubTotal and Total. It throws
	/// BeltaroException when that negotiation is not among the rows. ObterFinanciamento,
	/// ObterNegociacoes and the negotiation listing all depend on this result.
	/// </summary>
	public ValorVendaModel ObterValorVenda(int empresa, int revenda, int proposta, int negociacao)
	{
		// The keys are interpolated into the SQL text. coalesce turns missing money columns into 0
		// so the sums below do not meet null. Columns selected as literal 0 are computed after the
		// query.
		string sql = $@" select 
                                  coalesce(n.VAL_VEICULO, 0) as Basico,
                                  0 as Opcionais,
                                  coalesce(n.VAL_FRETE, 0) as Frete,
                                  coalesce(n.VAL_SEGURO, 0) as Seguro,
                                  0 as SubTotal,
                                  coalesce(n.VAL_IPI, 0) as Ipi,
                                  0 as Acessorios,
                                  coalesce(n.VAL_DESCONTO, 0) as Desconto,
                                  coalesce(n.VAL_BONUS, 0) as Bonus,
	                              coalesce(n.VALOR_SUBST_TRIBUT, 0) as IcmsSt,
	                              coalesce(n.PER_DESCONTO, 0) as DescontoPerc,
	                              coalesce(n.ICMS_DESONERADO, 0) as IcmsDeson,
	                              coalesce(n.VAL_PIS_SUBST_TRIBUTARIA, 0) as Pis,
	                              coalesce(n.VAL_COFINS_SUBST_TRIBUTA, 0) as Cofins,
                                  coalesce(n.VAL_CSLL, 0)  as CSLL,
                                  0 as Total,
                                  coalesce(n.VAL_ENCARGOS_FINANCEIROS, 0) as Encargos,
                     	          coalesce(n.VAL_DESCONTO_IRRF, 0)  as ImpostoRenda,
                                  e.CHASSI as Chassi,
                                  n.NEGOCIACAO as Negociacao,
                                  n.VAL_FINANCIADO as ValFinanciado, 
                                  n.VAL_PARCELAS as ValParcelas,
	                              n.FATOR_PARCELA as Fator,
	                              n.ALIENACAO as Alienacao,
	                              n.FINANCEIRA as Financeira,
	                              n.VAL_FCP_ST as ValFcpSt,
                                  e.VEICULO as Veiculo,
                                  e.MODELO as Modelo,
                                  n.Status,
		                          n.QTD_PARCELAS Prazo 
                                  from vei_proposta p 
                                  left outer join vei_negociacao n on(p.empresa = n.empresa and p.revenda = n.revenda and p.proposta = n.proposta) 
                                  left outer join vei_veiculo e on(p.empresa = e.empresa and p.veiculo = e.veiculo) 
                            where p.empresa = {empresa} 
                            and p.revenda = {revenda} 
                            and p.proposta = {proposta} 
                            ORDER BY p.PROPOSTA, n.NEGOCIACAO, p.REVENDA";
		List<ValorVendaModel> valoresVenda = base.DbContext.ObterLista<ValorVendaModel>(sql);
		// -1 means not found. If the same negotiation number appeared twice, the first row would
		// win because the loop breaks.
		int indiceNegociacao = -1;
		for (int i = 0; i < valoresVenda.Count; i++)
		{
			if (valoresVenda[i].Negociacao == negociacao)
			{
				indiceNegociacao = i;
				break;
			}
		}
		if (indiceNegociacao == -1)
		{
			throw new BeltaroException("Negociação informada não encontrada.");
		}
		// Optionals are priced from the chassis of the chosen row, and CalcularOpcionais picks the
		// source table by whether that chassis has an option sheet.
		valoresVenda[indiceNegociacao].Opcionais = CalcularOpcionais(empresa, revenda, proposta, valoresVenda[indiceNegociacao].Chassi);
		VeiParametroModulo veiParametroModulo = new VeiParametroModulo();
		// Accessories count only when COND_PGTO_ACESSORIOS is 0. With any other value Acessorios
		// stays at the 0 selected by the query, so it drops out of Total.
		if (veiParametroModulo.ObterParametro<int>(empresa, revenda, "COND_PGTO_ACESSORIOS") == 0)
		{
			valoresVenda[indiceNegociacao].Acessorios = CalcularAcessorios(empresa, revenda, proposta, negociacao);
		}
		// SubTotal = Basico + Opcionais + Frete + Seguro + Encargos. Example: 80000 + 5000 + 1200
		// + 800 + 0 = 87000.
		valoresVenda[indiceNegociacao].SubTotal = valoresVenda[indiceNegociacao].Basico + valoresVenda[indiceNegociacao].Opcionais + valoresVenda[indiceNegociacao].Frete + valoresVenda[indiceNegociacao].Seguro + valoresVenda[indiceNegociacao].Encargos;
		// Total adds accessories, IPI, ICMS-ST and FCP-ST to SubTotal, then subtracts discount,
		// bonus, relieved ICMS, income tax, PIS, COFINS and CSLL. Example: 87000 + 2000 + 0 + 0 +
		// 0 - 3000 - 1000 - 0 - 0 - 0 - 0 - 0 = 85000.
		valoresVenda[indiceNegociacao].Total = valoresVenda[indiceNegociacao].SubTotal + valoresVenda[indiceNegociacao].Acessorios + valoresVenda[indiceNegociacao].Ipi + valoresVenda[indiceNegociacao].IcmsSt + valoresVenda[indiceNegociacao].ValFcpSt - valoresVenda[indiceNegociacao].Desconto - valoresVenda[indiceNegociacao].Bonus - valoresVenda[indiceNegociacao].IcmsDeson - valoresVenda[indiceNegociacao].ImpostoRenda - valoresVenda[indiceNegociacao].Pis - valoresVenda[indiceNegociacao].Cofins - valoresVenda[indiceNegociacao].CSLL;
		return valoresVenda[indiceNegociacao];
	}

	/// <summary>
	/// Derives the financing summary from ObterValorVenda and attaches the whole pricing row as
	/// FinanciamentoDados. It throws the same BeltaroException when the negotiation is missing.
	/// </summary>
	public FinanciamentoAprovGerModel ObterFinanciamento(int empresa, int revenda, int proposta, int negociacao)
	{
		ValorVendaModel valorVendaModel = ObterValorVenda(empresa, revenda, proposta, negociacao);
		return new FinanciamentoAprovGerModel
		{
			ValEntrada = valorVendaModel.Total - valorVendaModel.ValFinanciado,
			ValFinanciado = valorVendaModel.ValFinanciado,
			ValParcelas = valorVendaModel.ValParcelas,
			Financeira = valorVendaModel.Financeira,
			Fator = valorVendaModel.Fator,
			Alienacao = valorVendaModel.Alienacao,
			Prazo = valorVendaModel.Prazo,
			FinanciamentoDados = valorVendaModel
		};
	}

	public List<ReceitaDespesasFIModel> ObterReceitaDespesasFI(int empresa, int revenda, int proposta)
	{
		string sql = $@"Select VTR.DES_TIPO_RETORNO as TipoRetorno,
                                VRC.SEQUENCIA as Sequencia, 
                                VCF.DES_CONTA as Conta,
                                Cast(VRC.VALOR as numeric(17,2)) Valor, 
                                VRC.TIPO_LCTO as DC,
                                FC.NOME as ClienteFornecedor,
                                VR.OBSERVACAO as Observacao, 
                                VR.CONTROLE as Controle
                                from VEI_RETORNO_CONTA VRC
                                inner join VEI_RETORNO VR on (VRC.EMPRESA = VR.EMPRESA and VRC.REVENDA = VR.REVENDA 
                                and VRC.PROPOSTA = VR.PROPOSTA and VRC.NEGOCIACAO = VR.NEGOCIACAO and VRC.SEQUENCIA = VR.SEQUENCIA) 
                                inner join VEI_CONTA_FI VCF on (VRC.EMPRESA = VCF.EMPRESA and VRC.CONTA = VCF.CONTA) 
                                inner join VEI_TIPO_RETORNO VTR on (VR.EMPRESA = VTR.EMPRESA and VR.TIPO_RETORNO = VTR.TIPO_RETORNO) 
                                left outer join FAT_CLIENTE FC on (VR.CLIENTE = FC.CLIENTE) 
                            where VRC.EMPRESA = {empresa}
                                  and VRC.REVENDA = {revenda}
                                  and VRC.PROPOSTA = {proposta}  ";
		return base.DbContext.ObterLista<ReceitaDespesasFIModel>(sql);
	}

	private string AjustaRevendas(string request)
	{
		if (string.IsNullOrEmpty(request))
		{
			return "";
		}
		string codigos = null;
		string[] registros = request.TrimEnd().Split(",");
		foreach (string registro in registros)
		{
			string[] partesRegistro = registro.Split(".");
			if (!string.IsNullOrEmpty(codigos))
			{
				codigos += ",";
			}
			codigos += partesRegistro[0];
		}
		return codigos;
	}

	/// <summary>
	/// Gets the approval grid rows from RetornaDadosAprovacaoProposta, numbers them from 1 in list
	/// order and adds vehicle data to each. When the stock vehicle exists, that data comes from it
	/// and its follow-up sheet; otherwise it comes from the vehicle recorded on the proposal.
	/// Model, colour, category and fuel descriptions are then looked up, which means several
	/// queries per row.
	/// </summary>
	public List<ApGerResultadoModel> ObterResultado(AprovacaoGerencialFiltroModel model, int empresa, int revenda, int usuario, IOfiFichaSeguimentoModulo ofiFichaSeguimento)
	{
		VeiVeiculoModulo veiVeiculoModulo = new VeiVeiculoModulo();
		VeiModeloModulo veiModeloModulo = new VeiModeloModulo();
		VeiPropostaVeiculoModulo veiPropostaVeiculoMod = new VeiPropostaVeiculoModulo();
		VeiCombustivelModulo veiCombustivelModulo = new VeiCombustivelModulo();
		VeiCategoriaVeiculoModulo veiCategoriaVeiculoModulo = new VeiCategoriaVeiculoModulo();
		VeiCorModulo veiCorModulo = new VeiCorModulo();
		List<ApGerResultadoModel> resultados = new VeiPropostaModulo().RetornaDadosAprovacaoProposta(model, empresa, revenda, usuario);
		int sequencia = 0;
		foreach (ApGerResultadoModel item in resultados)
		{
			// Pre-increment makes the first row 1, the second 2, and so on.
			item.Sequencia = ++sequencia;
			if (string.IsNullOrEmpty(item.Modelo))
			{
				// A missing model is filled with the proposal vehicle's model description, but
				// either vehicle branch below can overwrite it.
				item.Modelo = GetModelo(empresa, revenda, item.Proposta);
			}
			// Whether item.Veiculo finds a stock vehicle decides which source fills the row.
			VeiVeiculoModel veiVeiculoModel = veiVeiculoModulo.ObterVeiculo(empresa, item.Veiculo);
			if (veiVeiculoModel == null)
			{
				// Null branch or proposal values are passed as 0. When no proposal vehicle comes
				// back, the row keeps the values from the approval query.
				VeiPropostaVeiculoModel veiPropostaVeiculoModel = veiPropostaVeiculoMod.ObterVeiPropostaVeiculo(empresa, item.Revenda.GetValueOrDefault(0), item.Proposta.GetValueOrDefault(0));
				if (veiPropostaVeiculoModel != null)
				{
					item.Modelo = veiPropostaVeiculoModel.Modelo;
					item.Cor = veiPropostaVeiculoModel.Cor;
					item.Categoria = veiPropostaVeiculoModel.CategoriaVeiculo;
					item.AnoFabricacao = veiPropostaVeiculoModel.AnoFabrica;
					item.AnoModelo = veiPropostaVeiculoModel.AnoModelo;
					// The coded fields of the proposal vehicle go through ?. so that a null stays
					// null instead of becoming text.
					item.Combustivel = veiPropostaVeiculoModel.Combustivel?.ToString();
					item.Catalogo = veiPropostaVeiculoModel.Catalogo?.ToString();
					item.NovoUsado = veiPropostaVeiculoModel.NovoUsado?.ToString();
					item.Edicao = veiPropostaVeiculoModel.Edicao?.ToString();
				}
			}
			else
			{
				item.Modelo = veiVeiculoModel.Modelo;
				item.Cor = veiVeiculoModel.Cor;
				item.Chassi = veiVeiculoModel.Chassi;
				item.NovoUsado = veiVeiculoModel.NovoUsado?.ToString();
				item.Categoria = veiVeiculoModel.CategoriaVeiculo;
				// Year, plate and fuel come from the follow-up sheet found by chassis. Without a
				// sheet they keep what the approval query returned.
				OfiFichaSeguimento fichaSeguimento = ofiFichaSeguimento.ObterFichaSeguimento(new ObterFichaSeguimentoRequest
				{
					Chassi = item.Chassi
				});
				if (fichaSeguimento != null)
				{
					item.AnoFabricacao = fichaSeguimento.AnoFabricacao;
					item.AnoModelo = fichaSeguimento.AnoModelo;
					item.Placa = fichaSeguimento.Placa;
					item.Combustivel = fichaSeguimento.Combustivel;
				}
			}
			// item.Modelo is used as the lookup key here. When a model is registered under it, its
			// description replaces the value; otherwise the value stays as it is.
			VeiModeloCompletoModel veiModeloCompletoModel = veiModeloModulo.ObterRegistroVeiModelo(empresa, item.Modelo);
			if (veiModeloCompletoModel != null)
			{
				item.Modelo = veiModeloCompletoModel.DesModelo;
			}
			item.DesCor = veiCorModulo.ObterDesCor(new VeiCorBaseModel
			{
				Empresa = empresa,
				Cor = item.Cor
			});
			// A null category is looked up as 0.
			item.DescCategoria = veiCategoriaVeiculoModulo.ObterDesCategoriaVeiculo(empresa, item.Categoria.GetValueOrDefault(0));
			item.DescricaoCombustivel = veiCombustivelModulo.GetDesCombustivel(item.Combustivel);
		}
		return resultados;
	}

	/// <summary>
	/// Lists the optionals of a proposal with their price. When the proposal's vehicle has a
	/// chassis, the optionals come from that chassis's option sheet, with the price taken as
	/// proposal, sheet, model-edition and model price in that order. Otherwise they come from the
	/// optionals recorded on the proposal vehicle, priced by proposal, edition and model.
	/// </summary>
	public List<VeiPropostaVeiculosOpcionaisModel> ObterPropostaVeiculosOpcionais(VeiPropostaVeiculosOpcionaisRequest propostaVeiculoOpcionais)
	{
		string veiculo = new VeiPropostaModulo().ObterVeiculo(propostaVeiculoOpcionais.Empresa, propostaVeiculoOpcionais.Revenda, propostaVeiculoOpcionais.Proposta);
		string chassi = "";
		// With no vehicle, or a vehicle without a chassis, chassi stays "" and the
		// proposal-vehicle query is used.
		if (!veiculo.IsNullOrEmpty())
		{
			chassi = new VeiVeiculoModulo().BuscarChassi(propostaVeiculoOpcionais.Empresa, veiculo);
		}
		string sql = "";
		// Only the chassis query selects Edicao and binds :Chassi. The other query ignores the
		// Chassi value, so one parameter object serves both.
		sql = ((!chassi.IsNullOrEmpty()) ? (" select F.MODELO Modelo, \n                                F.OPCIONAL Opcional, \n                                M.OPCIONAL_PUB OpcionalPub,  \n                                O.DES_OPCIONAL DesOpcional, \n                                E.EDICAO Edicao, \n                                COALESCE(P.VAL_OPCIONAL, F.VAL_OPCIONAL, E.VAL_OPCIONAL, M.VAL_OPCIONAL) ValOpcional  \n                         from ofi_ficha_opcional f  \n                         inner join ofi_ficha_seguimento s on (s.chassi   = f.chassi)  \n                         inner join vei_opcional_modelo m on (m.empresa  = f.empresa " + "\n                                                        and m.modelo   = f.modelo  " + "\n                                                        and m.opcional = f.opcional) \n                         inner join vei_opcional o on (o.opcional = m.opcional) \n                         left outer join vei_opcional_modelo_edicao e on (e.empresa  = f.empresa  " + "\n                                                                    and e.modelo   = f.modelo   " + "\n                                                                    and e.opcional = f.opcional \n                                                                    and e.ano_modelo = s.ano_modelo " + "\n                                                                    and e.edicao   = s.edicao)  " + "\n                         left outer join vei_proposta_opcional p on (p.empresa  = :Empresa" + "\n                                                                and p.revenda  = :Revenda" + "\n                                                                and p.proposta = :Proposta" + "\n                                                                and p.opcional = f.opcional)  " + "\n                         where  f.empresa  = S.EMPRESA  " + "\n                           and  f.chassi   = :Chassi") : "select p.modelo Modelo, \n\t\t\t\t\t\t       p.opcional Opcional, \n\t\t\t\t\t\t       m.opcional_pub OpcionalPub,\n\t\t\t\t\t\t       o.des_opcional DesOpcional,\n\t\t\t\t\t\t       coalesce(p.val_opcional, e.val_opcional, m.val_opcional) ValOpcional\n\t\t\t\t\t\tfrom vei_proposta_opc_veic p\n\t\t\t\t\t\tinner join vei_proposta_veiculo v on (v.empresa = p.empresa \n                                                          and v.revenda = p.revenda \n                                                          and v.proposta = p.proposta)\n\t\t\t\t\t\tinner join vei_opcional_modelo m on (m.empresa  = p.empresa \n                                                         and m.modelo   = p.modelo  \n                                                         and m.opcional = p.opcional)\n\t\t\t\t\t\tinner join vei_opcional o on (o.opcional = m.opcional)\n\t\t\t\t\t\tleft outer join vei_opcional_modelo_edicao e on (e.empresa  = p.empresa \n                                                                    and e.modelo   = p.modelo   \n                                                                    and e.opcional = p.opcional\n                                                                    and e.ano_modelo = v.ano_modelo\n                                                                    and e.edicao   = v.edicao)\n\t\t\t\t\t    where p.empresa  = :Empresa \n\t\t\t\t\t      and p.revenda  = :Revenda\n\t\t\t\t\t      and p.proposta = :Proposta");
		return base.DbContext.ObterLista<VeiPropostaVeiculosOpcionaisModel>(sql, new
		{
			propostaVeiculoOpcionais.Empresa,
			propostaVeiculoOpcionais.Revenda,
			propostaVeiculoOpcionais.Proposta,
			Chassi = chassi
		});
	}

	/// <summary>
	/// Returns every payment of all proposals of the company and branch, optionally inside the
	/// caller's transaction.
	/// </summary>
	public List<VeiPagamentoModel> ObterListaVeiPagamento(int empresa, int revenda, IDbTransaction transaction = null)
	{
		string sql = "SELECT \n\t\t\t\t\t\tEMPRESA Empresa,\n\t\t\t\t\t\tREVENDA Revenda,\n\t\t\t\t\t\tPROPOSTA Proposta,\n\t\t\t\t\t\tNEGOCIACAO Negociacao,\n\t\t\t\t\t\tNUMERO_PAGAMENTO NumeroPagamento,\n\t\t\t\t\t\tUSU_FINANCEIRO UsuFinanceiro,\n\t\t\t\t\t\tDTA_APR_FINANCEIRO DtaAprFinanceiro,\n\t\t\t\t\t\tCONDICAO Condicao,\n\t\t\t\t\t\tRECIBO Recibo,\n\t\t\t\t\t\tIDENTIFICACAO Identificacao,\n\t\t\t\t\t\tVAL_PAGAMENTO ValPagamento,\n\t\t\t\t\t\tSITUACAO Situacao,\n\t\t\t\t\t\tDTA_VENCIMENTO DtaVencimento,\n\t\t\t\t\t\tDES_PAGAMENTO DesPagamento,\n\t\t\t\t\t\tTITULO Titulo,\n\t\t\t\t\t\tDUPLICATA Duplicata,\n\t\t\t\t\t\tCLIENTE Cliente,\n\t\t\t\t\t\tTIPO Tipo,\n\t\t\t\t\t\tREVENDA_TITULO RevendaTitulo,\n\t\t\t\t\t\tIDENTIFICACAO_FORD IdentificacaoFord,\n\t\t\t\t\t\tNRO_PAC NroPac,\n\t\t\t\t\t\tEMPRESA_AVALIACAO EmpresaAvaliacao,\n\t\t\t\t\t\tAVALIACAO Avaliacao,\n\t\t\t\t\t\tUSADO_CP_EMPRESA UsadoCpEmpresa,\n\t\t\t\t\t\tUSADO_CP_REVENDA UsadoCpRevenda,\n\t\t\t\t\t\tUSADO_CP_TITULO UsadoCpTitulo,\n\t\t\t\t\t\tUSADO_CP_DUPLICATA UsadoCpDuplicata,\n\t\t\t\t\t\tUSADO_CP_CLIENTE UsadoCpCliente,\n\t\t\t\t\t\tUSADO_CP_TIPO UsadoCpTipo,\n\t\t\t\t\t\tVAL_TAXA_ADICIONAL ValTaxaAdicional,\n\t\t\t\t\t\tVAL_BASE_PISCOFINS_ST ValBasePiscofinsSt,\n\t\t\t\t\t\tVAL_PIS_ST ValPisSt,\n\t\t\t\t\t\tVAL_COFINS_ST ValCofinsSt,\n\t\t\t\t\t\tVAL_BASE_CSLL ValBaseCsll,\n\t\t\t\t\t\tVAL_CSLL ValCsll,\n\t\t\t\t\t\tFI_INTEGRADO FiIntegrado,\n\t\t\t\t\t\tVAL_CUSTO_TAXA_CARTAO ValCustoTaxaCartao,\n\t\t\t\t\t\tMODALIDADE_SEQ ModalidadeSeq,\n\t\t\t\t\t\tDTA_VINCULO_AVALIACAO DtaVinculoAvaliacao,\n\t\t\t\t\t\tDESCONTO_AGREGADO DescontoAgregado\n\t\t\t\t\tFROM VEI_PAGAMENTO\n\t\t\t\t\t\t WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
		return base.DbContext.ObterLista<VeiPagamentoModel>(sql, new
		{
			empresa,
			revenda
		}, transaction);
	}

	/// <summary>
	/// Narrows the list to one proposal and negotiation. If negociacao is null, the comparison
	/// NEGOCIACAO = null is never true under standard SQL, so no payments come back.
	/// </summary>
	public List<VeiPagamentoModel> ObterListaVeiPagamento(int empresa, int revenda, int proposta, int? negociacao = default(int?), IDbTransaction transaction = null)
	{
		string sql = "SELECT \n\t\t\t\t\t\tEMPRESA Empresa,\n\t\t\t\t\t\tREVENDA Revenda,\n\t\t\t\t\t\tPROPOSTA Proposta,\n\t\t\t\t\t\tNEGOCIACAO Negociacao,\n\t\t\t\t\t\tNUMERO_PAGAMENTO NumeroPagamento,\n\t\t\t\t\t\tUSU_FINANCEIRO UsuFinanceiro,\n\t\t\t\t\t\tDTA_APR_FINANCEIRO DtaAprFinanceiro,\n\t\t\t\t\t\tCONDICAO Condicao,\n\t\t\t\t\t\tRECIBO Recibo,\n\t\t\t\t\t\tIDENTIFICACAO Identificacao,\n\t\t\t\t\t\tVAL_PAGAMENTO ValPagamento,\n\t\t\t\t\t\tSITUACAO Situacao,\n\t\t\t\t\t\tDTA_VENCIMENTO DtaVencimento,\n\t\t\t\t\t\tDES_PAGAMENTO DesPagamento,\n\t\t\t\t\t\tTITULO Titulo,\n\t\t\t\t\t\tDUPLICATA Duplicata,\n\t\t\t\t\t\tCLIENTE Cliente,\n\t\t\t\t\t\tTIPO Tipo,\n\t\t\t\t\t\tREVENDA_TITULO RevendaTitulo,\n\t\t\t\t\t\tIDENTIFICACAO_FORD IdentificacaoFord,\n\t\t\t\t\t\tNRO_PAC NroPac,\n\t\t\t\t\t\tEMPRESA_AVALIACAO EmpresaAvaliacao,\n\t\t\t\t\t\tAVALIACAO Avaliacao,\n\t\t\t\t\t\tUSADO_CP_EMPRESA UsadoCpEmpresa,\n\t\t\t\t\t\tUSADO_CP_REVENDA UsadoCpRevenda,\n\t\t\t\t\t\tUSADO_CP_TITULO UsadoCpTitulo,\n\t\t\t\t\t\tUSADO_CP_DUPLICATA UsadoCpDuplicata,\n\t\t\t\t\t\tUSADO_CP_CLIENTE UsadoCpCliente,\n\t\t\t\t\t\tUSADO_CP_TIPO UsadoCpTipo,\n\t\t\t\t\t\tVAL_TAXA_ADICIONAL ValTaxaAdicional,\n\t\t\t\t\t\tVAL_BASE_PISCOFINS_ST ValBasePiscofinsSt,\n\t\t\t\t\t\tVAL_PIS_ST ValPisSt,\n\t\t\t\t\t\tVAL_COFINS_ST ValCofinsSt,\n\t\t\t\t\t\tVAL_BASE_CSLL ValBaseCsll,\n\t\t\t\t\t\tVAL_CSLL ValCsll,\n\t\t\t\t\t\tFI_INTEGRADO FiIntegrado,\n\t\t\t\t\t\tVAL_CUSTO_TAXA_CARTAO ValCustoTaxaCartao,\n\t\t\t\t\t\tMODALIDADE_SEQ ModalidadeSeq,\n\t\t\t\t\t\tDTA_VINCULO_AVALIACAO DtaVinculoAvaliacao,\n\t\t\t\t\t\tDESCONTO_AGREGADO DescontoAgregado\n\t\t\t\t\tFROM VEI_PAGAMENTO\n\t\t\t\t\t\t WHERE EMPRESA = :empresa AND REVENDA = :revenda  and PROPOSTA = :proposta and NEGOCIACAO = :negociacao";
		return base.DbContext.ObterLista<VeiPagamentoModel>(sql, new
		{
			empresa,
			revenda,
			proposta,
			negociacao
		}, transaction);
	}

	/// <summary>
	/// Sums the accessory values of a negotiation inside the given transaction, treating a null
	/// value as 0. Unlike CalcularAcessorios it ignores SOMAR. For example, accessories of 500 with
	/// SOMAR 'N' and 1500 with 'S' give 2000 here but 1500 there.
	/// </summary>
	public decimal CalculaAcessorios(int empresa, int revenda, int proposta, int negociacao, IDbTransaction transaction)
	{
		string sql = "select AC.ACESSORIO, AC.DES_ACESSORIO, AN.VAL_ACESSORIO, AN.VAL_PECA, AN.VAL_SERVICO, AN.SOMAR  from VEI_ACESSORIO_NEGOCIACAO AN     inner join VEI_ACESSORIO AC      on (AC.EMPRESA   = AN.EMPRESA and          AC.ACESSORIO = AN.ACESSORIO) where AN.EMPRESA    = :empresa    and AN.REVENDA    = :revenda    and AN.PROPOSTA   = :proposta    and AN.NEGOCIACAO = :negociacao ";
		return base.DbContext.ObterLista<VeiAcessoriosNegociacao>(sql, new
		{
			empresa,
			revenda,
			proposta,
			negociacao
		}, transaction).Sum((VeiAcessoriosNegociacao x) => x.ValAcessorio ?? 0m);
	}

	/// <summary>
	/// Loads full negotiation rows for the approval screen. For each row it computes the sale
	/// value, the present value of its payments, the profit percentage, SubTotal and Total. The
	/// arguments pick the filter: a non-empty veiculo filters by vehicle alone; otherwise pedido 0
	/// filters by branch and proposal, and any other pedido by order number across branches. The
	/// optionals list, however, is always loaded for empresa/revenda/proposta.
	/// </summary>
	public IEnumerable<PropostaNeogociacaoModel> ObterAprovacaoGerencialPropostaNegociacaoAsync(int empresa, int revenda, int proposta, string veiculo, int pedido, string chassi, IDbTransaction dbTransaction = null)
	{
		VeiPropostaVeiculosOpcionaisRequest veiPropostaVeiculosOpcionaisRequest = new VeiPropostaVeiculosOpcionaisRequest();
		veiPropostaVeiculosOpcionaisRequest.Empresa = empresa;
		veiPropostaVeiculosOpcionaisRequest.Revenda = revenda;
		veiPropostaVeiculosOpcionaisRequest.Proposta = proposta;
		IEnumerable<VeiPropostaVeiculosOpcionaisModel> opcionaisModel = ObterPropostaVeiculosOpcionais(veiPropostaVeiculosOpcionaisRequest);
		// The SQL ends with the company condition so the filters below can be appended with "and".
		// The CASE expressions turn the approval and situation codes into labels, and any unlisted
		// code gives null.
		string sql = "select p.EMPRESA as Empresa      , \n                                p.REVENDA as Revenda, \n                                p.PROPOSTA as Proposta,\n                                p.DTA_EMISSAO as DtaEmissao,\n                                p.SITUACAO  as Situacao, \n\t\t                        p.VENDEDOR  as Vendedor, \n                                p.PEDIDO as Pedido, \n                                p.Veiculo,\n                                n.NEGOCIACAO as Negociacao, \n                                n.FINANCEIRA as Financeira, \n\t\t                        n.USU_FINANCIAMENTO as UsuFinanciamento, \n                                n.USU_GERENCIAL as UsuGerencial, \n                                n.VAL_VEICULO as ValVeiculo, \n                                n.APR_FINANCIAMENTO as AprFinanciamento, \n                                n.APR_GERENCIAL as AprGerencial, \n                                n.APR_FINANCEIRA as AprFinanceira, \n                                n.STATUS as Status, \n                                n.DTA_NEGOCIACAO as DtaNegociacao, \n                                n.VAL_FRETE as ValFrete, \n                                n.VAL_SEGURO as ValSeguro, \n                                n.QTD_PARCELAS as QtdParcelas, \n                                n.VAL_FINANCIADO as ValFinanciado, \n                                n.VAL_PARCELAS as ValParcelas, \n                                n.DTA_APR_FINANCIAMENTO as DtaAprFinanciamento, \n                                n.DTA_APR_GERENCIAL as DtaAprGerencial, \n                                DTA_APR_FINANCEIRA as DtaAprGerencial, \n                                n.ACEITE_CLIENTE as AceiteCliente, \n                                n.VAL_DESCONTO as ValDesconto, \n                                n.VAL_BONUS as ValBonus, \n                                n.VAL_ENCARGOS_FINANCEIROS as ValEncargosFinanceiros , \n                                n.ALIENACAO as Alienacao, \n                                n.ICMS_DESONERADO as IcmsDesonerado, \n                                coalesce(n.ICMSDESONERADO_DESCONTADONOTA, 'N') IcmsDesoneradoDescontadoNota, \n                                n.VAL_IPI as ValIpi         , \n                                n.PER_DESCONTO as PerDesconto, \n                                n.VAL_CORTESIA as ValCortesia, \n                                n.BASE_SUBST_TRIBUT as BaseSubstTribut, \n                                n.VALOR_SUBST_TRIBUT as ValorSubstTribut, \n                                n.CODFISCAL_OPERACAO_VEI as CodFiscalOperacaoVei, \n                                n.CODIGO_TRIBUTACAO_VEI  as CodigoTributacaoVei   , \n                                n.VAL_RETORNO_FINANC as ValRetornoFinanc, \n                                n.VAL_OUTROS_RET_FIN as ValOutrosRetFin, \n                                n.VAL_COMISSAO_FIN ValComissaoFin, \n                                n.VAL_RET_TAC_FIN  ValRetTacFin, \n                                n.VAL_PLUS_FIN  ValPlusFin, \n                                n.VAL_SEGURO_FIN ValSeguroFin, \n                                n.TABELA_RETORNO TabelaRetorno, \n                                n.TAXA_FINANC  TaxaFinanc, \n                                n.FATOR_PARCELA FatorParcela, \n                                n.VAL_OPERACAO_PROPRIA ValOperacaoPropria, \n                                n.VAL_BASE_IPI ValBaseIpi, \n                                n.CODIGO  Codigo, \n                                n.COD_TABELA_FIN CodTabelaFin, \n                                n.TAXA_RETORNO  TaxaRetorno, \n                                n.SOMA_ICMS_RETIDO_NOTA SomaIcmsRetidoNota, \n                                n.MOTIVO_ESCOLHA_BANCO MotivoEscolhaBanco, \n                                n.TIPO_VENDA_CONJUGADA TipoVendaConjugada, \n                                n.MOTIVO_ESCOLHA_OUTRO_BANCO MotivoEscolhaOutroBanco, \n                                n.ADMINISTRADORA_CONSORCIO AdministradoraConsorcio, \n                                n.QTD_PARCELA_CONSORCIO  QtdParcelaConsorcio, \n                                n.MOTIVO_ESCOLHA_CONSORCIO  MotivoEscolhaConsorcio, \n                                n.PLANO_CONSORCIO  PlanoConsorcio, \n                                n.TAXA_ADM_CONSORCIO TaxaAdmConsorcio, \n                                n.TIPO_QUOTA_CONSORCIO TipoQuotaConsorcio, \n                                n.EXPECTATICA_CONSORCIO expectaticaConsorcio, \n                                n.MOTIVO_DESISTENCIA_FINANC MotivoDesistenciaFinanc, \n                                n.SEGURADORA_SUGERIDA SeguradoraSugerida, \n                                n.MOTIVO_NAOCOMPROU_SHB MotivoNaoComprouShb, \n                                n.CLIENTE_AVALISTA ClienteAvalista, \n                                n.VAL_DESCONTO_IRRF ValDescontoIrrf, \n                                n.VAL_PIS_SUBST_TRIBUTARIA  ValPisSubstTributaria, \n                                n.VAL_COFINS_SUBST_TRIBUTA ValCofinsSubstTributa, \n                                n.VAL_CSLL ValCsll, \n                                n.VAL_FCP_ST ValFcpSt,\n                                C.CLIENTE Cliente,\n\t\t                        c.nome NomeCliente, \n                                c.DDD_TELEFONE dddTelefone,\n                                c.TELEFONE Telefone, \n\t\t                        c.RAMAL  Ramal, \n\t\t                        c.CELULAR  Celular, \t\t                        \t\t                        \n\t\t                        o.DEPARTAMENTO Departamento, \n                                v.nome NomeVendedor, \n\t\t                        v.usuario VendedorUsuario, \n                                e.NUMERO_NOTA_NFSAIDA NumeroNotaNfSaida, \n\t\t                        c.MUNICIPIO_ENTREGA MunicipioEntrega,\n                                VEM.MODELO Modelo, \n\t\t                        VEF.FAMILIA Familia, \n\t\t                        VEF.NOVO_USADO NovoUsado, \n\t\t                        VEF.VAL_LUCRO ValLucro, \n\t\t                        VEF.PERC_LUCRO PercLucro,\n\t\t                        CASE n.APR_GERENCIAL\n                                    WHEN 'R' THEN 'NEGOCIAÇÃO REJEITADA'\n\t                                WHEN 'A' THEN 'NEGOCIACAO APROVADA'\t\t\t\t\t\t\t\t\t\n\t                                ELSE null\n                                END DesAprGerencial,\n                                CASE p.SITUACAO\n\t                                WHEN '0' THEN 'Aberta'\n\t                                WHEN '1' THEN 'Pendente'\t\t\t\t\t\t\t\t\t\n\t                                WHEN '2' THEN 'Aprovada(Ger)'\t\t\t\t\t\t\t\t\t\n\t                                WHEN '5' THEN 'Aprovada(Fin)'\t\t\t\t\t\t\t\t\t\n\t                                WHEN '7' THEN 'NF Emitida'\t\t\t\t\t\t\t\t\t\n\t                                WHEN '8' THEN 'Cancelada'\t\t\t\t\t\t\t\t\t\n\t                                WHEN '9' THEN 'Encerrada'\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\n\t                                ELSE null\n                                END DesSituacao\n                            from vei_proposta p \n                                inner join cac_contato o \n                                    on (p.empresa  = o.empresa and \n                                        p.revenda  = o.revenda and \n                                        p.contato  = o.contato) \n                                inner join fat_cliente c\n                                    ON (O.CLIENTE  = C.CLIENTE) \n\t\t\t                            inner join fat_vendedor v \n                                    ON (p.empresa  = v.empresa and \n                                        p.revenda  = v.revenda and \n                                        p.vendedor = v.vendedor) \n                                left outer join vei_negociacao n\n                                    ON (p.empresa  = n.empresa and \n                                        p.revenda  = n.revenda and \n                                        p.proposta = n.proposta) \n                                left outer join vei_veiculo e \n                                    ON (p.empresa  = e.empresa and \n                                        p.veiculo  = e.veiculo) \n                                left outer join vei_modelo vem \n                                    ON (e.empresa = vem.empresa and \n                                            e.modelo = vem.modelo)         \n                                left outer join vei_familia vef \n                                    ON (vem.empresa = vef.empresa and \n                                            vem.familia = vef.familia)  \n                                    where p.empresa  =  :empresa";
		if (string.IsNullOrEmpty(veiculo))
		{
			// Example: veiculo "" with pedido 0 adds branch and proposal conditions; veiculo ""
			// with pedido 123 adds only the order condition.
			if (pedido == 0)
			{
				sql += "  and p.revenda  = :revenda";
				sql += "  and p.proposta  = :proposta";
			}
			else
			{
				sql += "  and p.pedido = :pedido";
			}
		}
		else
		{
			sql += " and p.veiculo = :veiculo";
		}
		// Sorting by proposal and then negotiation keeps each proposal's negotiations together and
		// in order.
		sql += " ORDER BY p.PROPOSTA, n.NEGOCIACAO, p.REVENDA";
		// All five values are bound every time, including those the chosen filter does not use.
		List<PropostaNeogociacaoModel> negociacoes = base.DbContext.ObterLista<PropostaNeogociacaoModel>(sql, new
		{
			empresa,
			revenda,
			proposta,
			pedido,
			veiculo
		}, dbTransaction);
		// One calculator instance is reused for every row. Its proposal, negotiation and present
		// value are overwritten on each pass before the profit is computed, so this loop must stay
		// sequential.
		VeiculoCompartilhadoModulo veiculoCompartilhado = new VeiculoCompartilhadoModulo();
		negociacoes.ForEach(delegate(PropostaNeogociacaoModel x)
		{
			veiculoCompartilhado.IPvProposta = x.Proposta;
			veiculoCompartilhado.IPvNegociacao = x.Negociacao;
			// DPbValorVenda adds the optionals listed at the start by
			// ObterPropostaVeiculosOpcionais, while ValVenda on the next line prices them through
			// CalcularOpcionais using the chassi argument. The two use different sources.
			veiculoCompartilhado.DPbValorVenda = (x.ValVeiculo ?? decimal.Zero) + opcionaisModel.Sum((VeiPropostaVeiculosOpcionaisModel y) => y.ValOpcional ?? decimal.Zero) + (x.ValFrete ?? decimal.Zero);
			// ValVeiculo is nullable and is not defaulted, so a null vehicle value makes ValVenda
			// null. The no-payment branch below then counts that null as 0.
			x.ValVenda = x.ValVeiculo + CalcularOpcionais(empresa, revenda, proposta, chassi) + (x.ValFrete ?? decimal.Zero);
			List<VeiPagamentoModel> pagamentos = ObterListaVeiPagamento(empresa, revenda, proposta, x.Negociacao, dbTransaction);
			decimal valorVendaPresente = default(decimal);
			if (pagamentos.Count > 0)
			{
				// Each payment is discounted to today from its due date, or from today when it has
				// none, and the results are summed. Example: payments of 10000 and 20000 give the
				// sum of their two present values.
				pagamentos.ForEach(delegate(VeiPagamentoModel z)
				{
					valorVendaPresente += veiculoCompartilhado.CalculaValorPresente(x.Empresa, x.Revenda, veiculoCompartilhado.IndicePagamento ?? 0, string.Empty, x.Veiculo, z.ValPagamento, z.DtaVencimento ?? DateTime.Now, DateTime.Now);
				});
			}
			else
			{
				// Without payments the present value is just the sale value.
				valorVendaPresente = x.ValVenda ?? decimal.Zero;
			}
			veiculoCompartilhado.ValorVendaPresente = valorVendaPresente;
			// Profit is computed with the method's veiculo argument rather than x.Veiculo, and
			// with the literal "P".
			x.PercLucro = veiculoCompartilhado.CalculaRentabilidade(x.Empresa, x.Revenda, veiculo, "P");
			// Pricing runs again through ObterValorVenda, which queries the proposal once more per
			// row and throws if the row's negotiation is not found.
			ValorVendaModel valorVendaModel = ObterValorVenda(x.Empresa, x.Revenda, x.Proposta, x.Negociacao);
			x.ValSubTotal = valorVendaModel.SubTotal;
			x.ValTotal = valorVendaModel.Total;
		});
		return negociacoes;
	}

	/// <summary>
	/// Lists the trade-in appraisals linked to a proposal, with bound parameters. ObterAvaliacoes
	/// runs the same join but also resolves the appraiser's name.
	/// </summary>
	public IEnumerable<AprovacaoGerencialPropostaAvaliacaoModel> ObterAprovacaoGerencialPropostaListaAvaliacao(int empresa, int revenda, int proposta)
	{
		string sql = "select a.avaliacao Avaliacao, a.veiculo Veiculo, a.placa Placa, a.dta_avaliacao DtaAvaliacao, a.dta_validade DtaValidade, a.avaliador Avaliador, a.val_avaliacao ValAvaliacao \n                          from   vei_avaliacao_proposta p, vei_avaliacao a\n                          where  p.empresa = a.empresa \n                           and    p.avaliacao = a.avaliacao\n                           and    p.empresa  = :Empresa\n                           and    p.revenda  = :Revenda\n                           and    p.proposta = :Proposta";
		return base.DbContext.ObterLista<AprovacaoGerencialPropostaAvaliacaoModel>(sql, new
		{
			empresa,
			revenda,
			proposta
		});
	}

	/// <summary>
	/// Returns the model description of the vehicle recorded on the proposal. Because of the left
	/// join, the result is null when the model code is not registered.
	/// </summary>
	private string GetModelo(int empresa, int revenda, int? proposta)
	{
		string sql = "select MD.DES_MODELO from VEI_PROPOSTA_VEICULO V\n                            left outer join VEI_MODELO MD on(V.EMPRESA = MD.EMPRESA and V.MODELO = MD.MODELO)                 \n                            where v.EMPRESA = :empresa and v.REVENDA = :revenda and v.PROPOSTA = :proposta ";
		return base.DbContext.ObterScalar<string>(sql, new
		{
			empresa,
			revenda,
			proposta
		});
	}

	/// <summary>
	/// True when the chassis has at least one row in the company's option sheet. CalcularOpcionais
	/// uses it to choose its query.
	/// </summary>
	private bool PossuiOpcionais(int empresa, string chassi)
	{
		string sql = "select count(0) from ofi_ficha_opcional\n                            where empresa = :empresa\n                            and chassi = :chassi ";
		return base.DbContext.ObterScalar<int>(sql, new
		{
			empresa,
			chassi
		}) > 0;
	}

	/// <summary>
	/// Totals the optional prices used in pricing. When the chassis has an option sheet, prices
	/// come from its rows, taking the first non-null of proposal, sheet, edition and model price.
	/// Otherwise they come from the proposal vehicle's optionals, taking proposal, edition and
	/// model price. Example: an optional with no proposal price and a sheet price of 3000 counts as
	/// 3000.
	/// </summary>
	private decimal CalcularOpcionais(int empresa, int revenda, int proposta, string chassi)
	{
		string sql = (PossuiOpcionais(empresa, chassi) ? $"select \n                                 coalesce(p.val_opcional, f.val_opcional, e.val_opcional, m.val_opcional) ValOpcional \n                         from ofi_ficha_opcional f \n                         inner join ofi_ficha_seguimento s \n                                   on (s.chassi   = f.chassi) \n                         inner join vei_opcional_modelo m \n                                   on (m.empresa  = f.empresa and\n                                       m.modelo   = f.modelo  and\n                                       m.opcional = f.opcional)\n                         inner join vei_opcional o \n                                   on (o.opcional = m.opcional)\n                         left outer join vei_opcional_modelo_edicao e \n                                   on (e.empresa  = f.empresa  and\n                                       e.modelo   = f.modelo   and\n                                       e.opcional = f.opcional and\n                                       e.ano_modelo = s.ano_modelo and\n                                       e.edicao   = s.edicao) \n                         left outer join vei_proposta_opcional p \n                                  on (p.empresa  = {empresa}\n                                  and p.revenda  = {revenda}\n                                  and p.proposta = {proposta}\n                                  and p.opcional = f.opcional) \n                         where  f.empresa  = S.EMPRESA \n                                  and  f.chassi   = :chassi" : $"select \n                                coalesce(p.val_opcional, e.val_opcional, m.val_opcional) ValOpcional \n                         from vei_proposta_opc_veic p \n                         inner join vei_proposta_veiculo v\n                                  on (v.empresa = p.empresa and \n                                      v.revenda = p.revenda and \n                                      v.proposta = p.proposta) \n                         inner join vei_opcional_modelo m \n                                  on (m.empresa  = p.empresa and \n                                      m.modelo   = p.modelo  and \n                                      m.opcional = p.opcional)\n                         inner join vei_opcional o \n                                  on (o.opcional = m.opcional) \n                         left outer join vei_opcional_modelo_edicao e \n                                  on (e.empresa  = p.empresa  and \n                                      e.modelo   = p.modelo   and \n                                      e.opcional = p.opcional and\n                                      e.ano_modelo = v.ano_modelo and\n                                      e.edicao   = v.edicao)\n                         where p.empresa  = {empresa}\n                           and p.revenda  = {revenda}\n                           and p.proposta = {proposta}");
		// Company, branch and proposal are already in the text, so only chassi is bound. The
		// proposal-vehicle query has no :chassi, and the value is simply carried along.
		List<Opcionais> opcionais = base.DbContext.ObterLista<Opcionais>(sql, new
		{
			chassi
		});
		decimal totalOpcionais = default(decimal);
		// A null list gives a total of 0, and so does an empty one.
		if (opcionais != null)
		{
			foreach (Opcionais item in opcionais)
			{
				totalOpcionais += item.ValOpcional;
			}
		}
		return totalOpcionais;
	}

	/// <summary>
	/// Adds VAL_ACESSORIO only for accessories whose SOMAR is 'S', and leaves out every other flag.
	/// Example: 500 flagged 'N' and 1500 flagged 'S' give 1500.
	/// </summary>
	private decimal CalcularAcessorios(int empresa, int revenda, int proposta, int negociacao)
	{
		string sql = $@"select SOMAR as Somar, 
                                   VAL_ACESSORIO as ValAcessorio 
                            from VEI_ACESSORIO_NEGOCIACAO
                            where EMPRESA = {empresa}
                              and REVENDA = {revenda}
                              and PROPOSTA = {proposta}
                              and NEGOCIACAO = {negociacao}";
		List<VeiAcessorioNegModel> acessorios = base.DbContext.ObterLista<VeiAcessorioNegModel>(sql);
		decimal totalAcessorios = default(decimal);
		if (acessorios != null)
		{
			foreach (VeiAcessorioNegModel item in acessorios)
			{
				if (item.Somar == 'S')
				{
					totalAcessorios += item.ValAcessorio;
				}
			}
		}
		return totalAcessorios;
	}

	/// <summary>
	/// Loads the proposal's appraisals and marks each one. An appraiser code of 0 or more resolves
	/// the user's name and sets Aprovado to 'S'. With no code, or a negative one, Aprovado is 'N'
	/// and Avaliador stays as loaded. Example: code 12 gives user 12's name and 'S'; a null code
	/// gives 'N'.
	/// </summary>
	public List<VeiAvaliacaoPropostaGer> ObterAvaliacoes(int empresa, int revenda, int proposta)
	{
		string sql = $@" select a.avaliacao Avaliacao, a.veiculo Veiculo, a.placa Placa, 
                                    a.dta_avaliacao DtaAvaliacao, a.dta_validade DtaValidade, 
                                    a.avaliador CodAvaliador, a.val_avaliacao ValAvaliacao 
                             from vei_avaliacao_proposta p, vei_avaliacao a 
                             where p.empresa = a.empresa 
                               and p.avaliacao = a.avaliacao 
                               and p.empresa = {empresa}
                               and p.revenda = {revenda}
                               and p.proposta = {proposta}";
		List<VeiAvaliacaoPropostaGer> avaliacoes = base.DbContext.ObterLista<VeiAvaliacaoPropostaGer>(sql);
		for (int i = 0; i < avaliacoes.Count; i++)
		{
			if (avaliacoes[i].CodAvaliador.HasValue)
			{
				if (avaliacoes[i].CodAvaliador >= 0)
				{
					avaliacoes[i].Avaliador = UsuariosModulo.BuscaNomeDoUsuario(Convert.ToInt32(avaliacoes[i].CodAvaliador));
					avaliacoes[i].Aprovado = 'S';
					// continue skips the 'N' assignment below.
					continue;
				}
			}
			avaliacoes[i].Aprovado = 'N';
		}
		return avaliacoes;
	}

	public void AprovarAvaliacao(int empresa, int revenda, int proposta, int avaliacao, int usuario, int cliente)
	{
	}

	/// <summary>
	/// Lists the proposal's negotiations with customer, seller and the approval flags. The customer
	/// is the proposal's owner client when one is set, otherwise the contact's client. Valor is
	/// then replaced by each negotiation's SubTotal from ObterValorVenda, which queries the
	/// proposal again for every row. PercLucro stays at the 0 from the query.
	/// </summary>
	public List<NegociacaoPropostaGerModel> ObterNegociacoes(int empresa, int revenda, int proposta)
	{
		string sql = $@" select p.REVENDA as Revenda,
                                   p.PROPOSTA as Proposta,
	                               n.NEGOCIACAO as Negociacao,
	                               c.nome as NomeCliente,
	                               n.DTA_NEGOCIACAO as DtaNegociacao,
	                               v.nome as NomeVendedor,
	                               0 as Valor,
	                               n.APR_GERENCIAL as AG, 
	                               n.APR_FINANCEIRA as AF, 
	                               n.STATUS as TP,
	                               n.ACEITE_CLIENTE as AC,
	                               0 as PercLucro
	                               from vei_proposta p 
	                               inner join cac_contato o on(p.empresa = o.empresa and p.revenda = o.revenda and p.contato = o.contato) 
	                               inner join fat_cliente c ON(coalesce(P.CLIENTE_PROPRIETARIO,O.CLIENTE) = C.CLIENTE)
	                               inner join fat_vendedor v on(p.empresa = v.empresa and p.revenda = v.revenda and p.vendedor = v.vendedor)
	                               left outer join vei_negociacao n on(p.empresa = n.empresa and p.revenda = n.revenda and p.proposta = n.proposta)
	                               left outer join vei_veiculo e on(p.empresa = e.empresa and p.veiculo = e.veiculo) 
	                               where p.empresa = {empresa} 
                                     and p.revenda = {revenda} 
                                     and p.proposta = {proposta} 
	                               ORDER BY p.PROPOSTA, n.NEGOCIACAO, p.REVENDA";
		List<NegociacaoPropostaGerModel> negociacoes = base.DbContext.ObterLista<NegociacaoPropostaGerModel>(sql);
		for (int i = 0; i < negociacoes.Count; i++)
		{
			ValorVendaModel valorVendaModel = ObterValorVenda(empresa, revenda, proposta, negociacoes[i].Negociacao);
			negociacoes[i].Valor = valorVendaModel.SubTotal;
		}
		return negociacoes;
	}

	public SelRegistro SelRegistroTipoRetornoFI(SelRegistroTiposRetornoFI pFiltro)
	{
		SelRegistro selRegistro = new SelRegistro();
		selRegistro.fCampoChave = "Cód.";
		selRegistro.fChaveTipoString = false;
		selRegistro.Colunas = new string[2] { "Cód.", "Descrição" };
		selRegistro.fSeparadorCampo = ".";
		selRegistro.fSeparadorRegistro = ",";
		selRegistro.fCommandText = $@"Select
                                        VTR.TIPO_RETORNO,
                                        VTR.DES_TIPO_RETORNO
                                    from VEI_TIPO_RETORNO VTR
                                   where VTR.EMPRESA = {pFiltro.Empresa}
                                   order by VTR.TIPO_RETORNO";
		selRegistro.fIndice = 0;
		selRegistro.fMultiplaEscolha = true;
		selRegistro.fSelecionados = ((BuscaSelRegistro)pFiltro).Selecionados;
		SelRegistro selRegistro2 = selRegistro;
		selRegistro2.execute();
		return selRegistro2;
	}

	/// <summary>
	/// Single-choice bank lookup for the branch, limited to banks flagged both for proposal bills
	/// and for sales. When the negotiation's payment conditions are linked to banks, only those
	/// banks are offered. Otherwise every flagged bank is listed. Example: conditions linked to
	/// banks 10 and 20 append "AND FB.BANCO IN (10, 20)".
	/// </summary>
	public SelRegistro SelRegistroSelRegistroBancosAg(SelRegistroBancosAgModel filtro)
	{
		// DISTINCT keeps each bank once. The filter object supplies Empresa, Revenda, Proposta and
		// Negociacao to both queries.
		List<int> bancos = base.DbContext.ObterListaScalar<int>("  SELECT  DISTINCT CB.BANCO\n                                                                    FROM    FAT_REF_CONDICAO_BANCO CB\n                                                                    INNER   JOIN VEI_PAGAMENTO VP\n                                                                    ON      VP.EMPRESA = CB.EMPRESA\n                                                                    AND     VP.REVENDA = CB.REVENDA\n                                                                    AND     CB.CONDICAO = VP.CONDICAO\n                                                                    WHERE   CB.EMPRESA = :Empresa\n                                                                    AND     CB.REVENDA = :Revenda\n                                                                    AND     VP.PROPOSTA = :Proposta\n                                                                    AND     VP.NEGOCIACAO = :Negociacao", filtro);
		SelRegistro selRegistro = new SelRegistro
		{
			fCampoChave = "Cód.",
			fChaveTipoString = false,
			Colunas = new string[2] { "Cód.", "Descrição" },
			fSeparadorCampo = ".",
			fSeparadorRegistro = ",",
			fCommandText = "  SELECT  FB.BANCO,\n                                            FB.DES_BANCO\n                                    FROM    FIN_BANCO FB\n                                    WHERE   FB.EMPRESA = :Empresa\n                                    AND     FB.REVENDA = :Revenda\n                                    AND     FB.CONSIDERAR_BLOQUETO_PROPOSTA = 'S'\n                                    AND     FB.CONSIDERAR_VENDAS = 'S'\n                                    " + ((!bancos.IsNullOrEmpty()) ? ("AND     FB.BANCO IN (" + string.Join(", ", bancos.ToArray()) + ")") : "") + "\n                                    ORDER   BY FB.BANCO",
			Parameters = filtro,
			fIndice = 0,
			fMultiplaEscolha = false,
			fSelecionados = ((BuscaSelRegistro)filtro).Selecionados
		};
		selRegistro.execute();
		return selRegistro;
	}

	/// <summary>
	/// Fetches code and name of the customer, the financing company and the guarantor with one IN
	/// query. Each client comes back once even if two of the codes are equal.
	/// </summary>
	public List<ClienteEmissaoBoletoModel> ClientesEmissaoBoleto(int Cliente, int Financeira, int ClienteAvalista)
	{
		return base.DbContext.ObterLista<ClienteEmissaoBoletoModel>("  SELECT  Cliente,\n                                                                                Nome\n                                                                        FROM    FAT_CLIENTE\n                                                                        WHERE   CLIENTE IN (:Cliente, :Financeira, :ClienteAvalista)", new
		{
			Cliente = Cliente,
			Financeira = Financeira,
			ClienteAvalista = ClienteAvalista
		});
	}

	/// <summary>
	/// The prompt is a quoted literal in the SELECT, so it comes back as soon as a receivable title
	/// (TIPO 'CR') exists for the proposal. With no such title, the result is whatever
	/// ExecuteScalar gives for an empty result.
	/// </summary>
	public string Reimprimir(RequestPropostaModel request)
	{
		return base.DbContext.ExecuteScalar<string>("  SELECT  " + "Título para Proposta já existe. Reimprimir Bloqueto?".Quoted() + " Mensagem\n                                                        FROM    FIN_TITULO\n                                                        WHERE   EMPRESA = :Empresa\n                                                        AND     REVENDA = :Revenda\n                                                        AND     PROPOSTA = :Proposta\n                                                        AND     TIPO = 'CR'", request);
	}

	/// <summary>
	/// Returns the "titles still to issue" prompt when some payment of the negotiation uses a
	/// bill-type condition (TIPO_PAGTO 'B') and has no title yet.
	/// </summary>
	public string ImprimirRestante(RequestPropNegociacaoModel request)
	{
		return base.DbContext.ExecuteScalar<string>("  SELECT  'Ainda existe títulos a emitir para esta proposta. Continuar?' Mensagem\n                                                        FROM    VEI_PAGAMENTO VP\n                                                        INNER   JOIN FAT_CONDICAO_PAGAMENTO FCP\n                                                        ON      VP.EMPRESA = FCP.EMPRESA\n                                                        AND     VP.CONDICAO = FCP.CONDICAO\n                                                        WHERE   VP.EMPRESA = :Empresa\n                                                        AND     VP.REVENDA = :Revenda\n                                                        AND     VP.PROPOSTA = :Proposta\n                                                        AND     FCP.TIPO_PAGTO = 'B'\n                                                        AND     VP.NEGOCIACAO = :Negociacao\n                                                        AND     VP.TITULO IS NULL", request);
	}

	/// <summary>
	/// Copies the request into an ExpandoObject through a JSON round trip so that new fields can be
	/// added dynamically. It then adds today's date as yyyy-MM-dd and the current user's login, and
	/// asks the integrator for the "EmitirBloquetos" report.
	/// </summary>
	public RelatorioBeltaroAutoIntegradorResponseModel EmitirBloquetos(EmitirBloquetosRequestModel request)
	{
		try
		{
			dynamic parameters = JsonConvert.DeserializeObject<ExpandoObject>(JsonConvert.SerializeObject(request));
			parameters.DataProcessamento = DateTime.Now.Date.ToString("yyyy-MM-dd");
			// The context user must have a login. A failing lookup ends up in the catch below like
			// any other error.
			parameters.LoginUsuario = new UsuariosModulo().BuscarLoginUsuario(Convert.ToInt32(ContextRequest.ContextUser())).Login;
			return BeltaroAutoIntegradorRequestModulo.GerarRelatorio(new RelatorioBeltaroAutoIntegradorParametrosModel(request)
			{
				Relatorio = "EmitirBloquetos",
				Parametros = parameters
			});
		}
		catch (Exception ex)
		{
			// Any failure is rethrown as BeltaroException, and only the message is kept.
			throw new BeltaroException(ex.Message);
		}
	}

	/// <summary>
	/// Refuses to open delivery booking when the vehicle already has a forecast date for the
	/// proposal, and reports that date as dd/MM/yyyy HH:mm. Otherwise it returns the settings for a
	/// confirmation form limited to this vehicle and proposal.
	/// </summary>
	public AbrirTelaAgendaEntregaResponse AbrirTelaAgendaEntrega(AbrirTelaAgendaEntregaRequest request)
	{
		VeiAgendaEntregaModulo veiAgendaEntregaModulo = new VeiAgendaEntregaModulo();
		DateTime? dateTime = veiAgendaEntregaModulo.BuscarPrevisaoEntrega(request.Empresa, request.Revenda, request.Proposta, request.Veiculo);
		if (dateTime.HasValue)
		{
			throw new BeltaroException($"Veículo já agendado para a data: {dateTime.Value:dd/MM/yyyy HH:mm}");
		}
		// The form opens without the query panel and not company-wide, and its tab title is a
		// fixed text.
		return new AbrirTelaAgendaEntregaResponse
		{
			ExibirFormConsulta = false,
			TituloTabPrevisao = "Confirmação de Entrega (315)",
			TodaEmpresa = false,
			Veiculo = request.Veiculo,
			Proposta = request.Proposta
		};
	}
}
