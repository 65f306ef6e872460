/*
 * Validates and records a new workshop service request (OfiSolicitacao) for a contact, with checks
 * that depend on the request's CodigoOrigem, which must be 16, 19 or 20. GravaSolicitacao first
 * loads the workshop parameters, brand data, existing requests, service type and attendance into
 * instance fields. Every private helper reads those fields rather than querying again, so the
 * helpers only make sense inside that call. Rejections are raised as BeltaroException with code
 * 412, while codes 206 and 208 carry a dialog payload and stop the save until the caller resends
 * the request with an answer. For VW brands one request can fan out into several inserts through
 * IncluiSolicitacaoVw, which calls GravaSolicitacao again with chamadaRecursiva set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Modulos;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Geral;
using MelveLin.Utils.Model;

namespace MelveLin.Oficina.Modulo
{
	public class GravaSolicitacaoModulo : BaseModulo
    {
		/// <summary>
		/// The module helpers are static and shared by every instance. They hold no request data
		/// here; they only serve as entry points to lookups and writes.
		/// </summary>
		private static readonly FatVendedorModulo fatVendedorModulo = new FatVendedorModulo();
		private static readonly OfiParametroModulo ofiParametroModulo = new OfiParametroModulo();
		/// <summary>
		/// Per-call state. These instance fields are overwritten at the start of every
		/// GravaSolicitacao call, including each recursive one, and the helpers read whatever the
		/// latest call loaded.
		/// </summary>
		private GerRevendaDadosMarcaModel dadosMarca = new GerRevendaDadosMarcaModel();
		private static readonly GerRevendaModulo gerRevendaDados = new GerRevendaModulo();
		private static readonly GmcPadraoVinModulo gmcPadraoVinModulo = new GmcPadraoVinModulo();
		private OfiParametroCompletoModel parametrosOficina = new OfiParametroCompletoModel();
		private static readonly OfiTipoServicoModulo ofiTipoServicoModulo = new OfiTipoServicoModulo();
		private static readonly OfiOrdemServicoModulo ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
		private static readonly FuncoesGeraisOficinaModulo funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo();
		/// <summary>
		/// Requests already recorded for the contact. When TipoServicoUnico is 'S', the first one
		/// dictates the service type of the new request.
		/// </summary>
		private List<OfiSolicitacaoResultModel> dtsSolicitacao = new List<OfiSolicitacaoResultModel>();
		private OfiTipoServicoModel dtsTipoServico = new OfiTipoServicoModel();
		/// <summary>
		/// Attendance record of the contact. Some validations change its billing client fields in
		/// memory, and VerificaAprovacaoFaturamento later reads ClienteFaturamento from it.
		/// </summary>
		private OfiAtendimento dtsAtendimento = new OfiAtendimento();
		private static readonly OfiSolicitacaoModulo ofiSolicitacaoModulo = new OfiSolicitacaoModulo();
		private static readonly OfiAtendimentoModulo ofiAtendimentoModulo = new OfiAtendimentoModulo();
		private static readonly FatClienteModulo fatClienteModulo = new FatClienteModulo();
		private static readonly FatClienteEmailModulo fatClienteEmailModulo = new FatClienteEmailModulo();
		private static readonly GerEmpresaModulo gerEmpresaModulo = new GerEmpresaModulo();
		private static readonly FuncoesGerais funcoesGeraisModulo = new FuncoesGerais();

		/// <summary>
		/// Runs the validations, then the insert, and returns a fixed success message; every
		/// rejection arrives as an exception, never as a different return value. chamadaRecursiva
		/// is true only when IncluiSolicitacaoVw calls back in. It skips the VW fan-out and the VW
		/// review description check.
		/// </summary>
		public string GravaSolicitacao(GravaSolicitacaoModel request, IPecParametroModulo pecParametro, IAtendimentoBalcaoModulo atendimentoBalcaoModulo, bool chamadaRecursiva = false)
		{
			// These loads must come first, since the validations below read the fields they set.
			parametrosOficina = ofiParametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel() { Empresa = request.Empresa, Revenda = request.Revenda }, null);
			dadosMarca = gerRevendaDados.ObterDadosMarca(request.Empresa, request.Revenda, null);
			dtsSolicitacao = ofiSolicitacaoModulo.ObterListaOfiSolicitacao(request.Empresa,request.Revenda, request.Contato,null ,true);
			dtsTipoServico = ofiTipoServicoModulo.GetOfiTipoServico(request.Empresa, request.Revenda, request.OfiSolicitacaoModel.TipoServico, null);
			dtsAtendimento = ofiAtendimentoModulo.ObterAtendimento(request.Empresa, request.Revenda, request.Contato, null);
			string tipoServico = null;
			string serviceOs = null;
			var integraAgendaLANRERIA = false;
            // The service type row may be missing. In that case both codes stay null, and later
            // steps see a null OS service type.
            if (dtsTipoServico != null)
            {
				tipoServico = dtsTipoServico.TipoServico;
				serviceOs = dtsTipoServico.TipoServicoOS;
			}

			// tipoServico is passed by ref because the VW branch of the field checks may replace
			// it with the process's CampoOp1.
			RealizaValidacoesCamposSolicitacao(request, serviceOs , ref tipoServico);

			// Origin-specific checks. Other origins never reach this point because the field
			// validation has already rejected them.
			switch (request.CodigoOrigem)
            {
                case 16:
					ValidaGravaSolicitacaoAtendimentoOficina(request, serviceOs.ToChar());
                    break;
                case 19:
					ValidaGravaSolicitacaoAgendamentoOficina(request, ref integraAgendaLANRERIA , ref tipoServico, chamadaRecursiva);
                    break;
                case 20:
					ValidaGravaSolicitacaoRequisicaoItensOs(request);
					break;
            }

			// With the single-service-type parameter on, an existing request overrides both codes,
			// so the new request follows the first one already on the contact. This happens after
			// the origin checks, which used the requested type.
			if(parametrosOficina.TipoServicoUnico == 'S') 
			{ 
				if(dtsSolicitacao != null && dtsSolicitacao.Count > 0)
				{
					var servico = dtsSolicitacao.FirstOrDefault();
					if(servico != null)
					{
						tipoServico = servico.TipoServico;
						serviceOs = servico.TipoServicoOs.ToString();
					}
				}
			}

			// The credit check runs only for origin 16, and only after the origin checks. It must
			// come later because ValidaGravaSolicitacaoAtendimentoOficina and TrataTipoServicoG
			// may have replaced the attendance's billing client that it uses.
			if (request.CodigoOrigem == 16)
            {
				VerificaAprovacaoFaturamento(request);
			}

			ValidaAutorizacaoGarantia(request, serviceOs);

			// In the VW flow, process "31-" needs a color/service choice first. Without
			// IdVwbCorServico the call throws 206, carrying the list from
			// SelRegistroVeiculosCliente for the user to choose from. Any other process on a first
			// call is expanded by IncluiSolicitacaoVw and returns its result, so the plain insert
			// below does not run for it.
			if (CNPMarcas.VerificaMarca(dadosMarca.Marca, "VW"))
            {
				if (request.IdProcessoVw == "31-" && request.IdVwbCorServico == null)
				{
					throw new BeltaroException("Operação necessita de confirmação", "", null, 206, "", new VwbCoresServicoModulo().SelRegistroVeiculosCliente());
				}

				if (request.IdProcessoVw != "31-" && !chamadaRecursiva)
				{
					return IncluiSolicitacaoVw(request, pecParametro,atendimentoBalcaoModulo);
				}
			}

			RealizaInsertSolicitacao(request, pecParametro, serviceOs, tipoServico, integraAgendaLANRERIA);

			// For origin 20 outside budget mode, the OS's own service type is updated to the new
			// request's OS type. NroOs must be positive, so a request without an OS is left alone.
			if (request.CodigoOrigem == 20 && request.MontaOrcamento == false && !string.IsNullOrEmpty(serviceOs) && request.NroOs > 0)
			{
				ofiOrdemServicoModulo.AtualizaTipoServicoOS(request.Empresa, request.Revenda, request.Contato, request.NroOs, serviceOs,null);
			}

			// Origin 16 ends by refreshing the attendance presence indicator with the attendance
			// loaded at the start.
			switch (request.CodigoOrigem)
			{
				case 16:
					new OfiAtendimentoModulo().VerificaIndicadorPresenca(request.Empresa, request.Revenda, request.Contato, atendimentoBalcaoModulo,dtsAtendimento);
					break;
			}

			return "Solicitação Incluída com Sucesso.";
		}

		/// <summary>
		/// Looks up the request lines tied to the VW process and inserts one per line by
		/// re-entering GravaSolicitacao with chamadaRecursiva true. Each pass rewrites the same
		/// request object: the process id, IdVwbCorServico = 1 (so the "31-" confirmation is not
		/// raised again), and the description and service type from the line. Because everything is
		/// read again per pass, each line is validated on its own. With no lines, nothing is
		/// inserted but the success text is still returned.
		/// </summary>
		public string IncluiSolicitacaoVw(GravaSolicitacaoModel request, IPecParametroModulo pecParametro,IAtendimentoBalcaoModulo atendimentoBalcaoModulo)
        {
			var solicitacoesVw = new GerTabelasModulo().RetornaListaSolicitacaoVwPorProcesso(request.IdProcessoVw,null);

			if (solicitacoesVw.Count > 0)
            {
				foreach (var item in solicitacoesVw)
				{
					request.IdProcessoVw = item.IdProcesso;
					request.IdVwbCorServico = 1;
					request.OfiSolicitacaoModel.DesSolicitacao = item.Descricao;
					request.OfiSolicitacaoModel.TipoServico = item.CampoOp1;
					GravaSolicitacao(request, pecParametro, atendimentoBalcaoModulo, true);
				}
			}

			return "Solicitação Incluída com Sucesso.";
		}

		/// <summary>
		/// Runs only for origin 16. A VerificaCreditoClienteA result of 5 starts the approval flow
		/// for function 292; any other result lets the save go on.
		/// dtsAtendimento.ClienteFaturamento must hold a value, since its Value is read.
		/// </summary>
		private void VerificaAprovacaoFaturamento(GravaSolicitacaoModel request)
        {
			var verificaCredito = FuncoesGerais.VerificaCreditoClienteA(request.Empresa, request.Revenda, request.Contato, 1, request.NroOs, dtsAtendimento.ClienteFaturamento.Value, 1, "", DateTime.Now);
			
			if (verificaCredito == 5)
			{
				var situacaoAprovacao = GerAprovacaoModulo.BuscaSituacaoAprovacao(request.Empresa, request.Revenda, request.Contato, 292);

				// Situation 1 stops the save with a message naming function 292 and its
				// description as awaiting approval.
				if (situacaoAprovacao.Situacao == 1)
                {
					var descricaoFuncao = funcoesGeraisModulo.BuscaDescricaoFuncao(292,null);

					throw new BeltaroException(string.Format("Solicitação para função [{0}] aguardando aprovação.", "292-" + descricaoFuncao),null, 412,"");
				}

				// In situation 3, SolicitacaoAprovada decides. A false result with aprovado still
				// false rejects with its message; otherwise a new approval is recorded or
				// requested.
				if (situacaoAprovacao.Situacao == 3)
				{
					var aprovado = false;
					var msgRetorno = string.Empty;

					if (!funcoesGeraisOficinaModulo.SolicitacaoAprovada(request.Empresa, request.Revenda, request.Contato, 292
						, request.Usuario, ref aprovado, 0.00m, 0.00m, 0m, 0m, false
						, ref msgRetorno))
					{
						if (!aprovado)
							throw new BeltaroException(msgRetorno,null, 412,"");
					}

					RealizaInclusaoDaAprovacao(request);
				}
			}
		}

		/// <summary>
		/// Has three outcomes. A user holding function 292 records an approval by and for themself,
		/// and the save continues. Otherwise the first call throws 208 with a yes/no dialog, so the
		/// client must resend with PerguntaSimNaoAprovacao set. An answer of "S" sends a request to
		/// the user's manager and then throws, stopping this save, while any other answer returns
		/// and lets the save proceed.
		/// </summary>
		private void RealizaInclusaoDaAprovacao(GravaSolicitacaoModel request)
        {
			if(funcoesGeraisModulo.PermissaoFuncao(request.Usuario, 292,null))
            {
				var insertAprovacao = new GerAprovacaoModel()
				{
					Contato = request.Contato,
					Funcao = 292,
					TipoOperacao = 'O', 
					UsuarioSolicitante = request.Usuario,
					UsuarioAprovador = request.Usuario,
					Aprovado = 'S',
					PercentualSolicitadoMo = 0.00,
					PercentualAprovadoMo = 0.00,
					ValorSolicitadoMo = 0.00m, 
					ValorAprovadoMo = 0.00m, 
					ObservacaoIda = "Cliente com Venda Suspensa "
				};

				GerAprovacaoModulo.GravaSolicitacaoAprovacao(insertAprovacao, true);

				return;
			}

			if(string.IsNullOrEmpty(request.PerguntaSimNaoAprovacao))
            {
				var dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Solicitar autorização para o atendimento? ");

				throw new BeltaroException("Operação necessita de confirmação", "", null, 208,"", dialogo);
			}

			if (request.PerguntaSimNaoAprovacao == "S")
			{
				var insertAprovacao = new GerAprovacaoModel()
				{
					Contato = request.Contato,
					Funcao = 292,
					TipoOperacao = 'O',
					UsuarioSolicitante = request.Usuario
				};

				insertAprovacao.UsuarioAprovador = MelveLin.Geral.Modulos.Cadastro.Usuarios.UsuariosModulo.BuscaGerenteUsuario(request.Usuario).Value;
				insertAprovacao.PercentualSolicitado = 0;
				insertAprovacao.PercentualAprovado = 0;
				insertAprovacao.ValorSolicitado = 0.00m;
				insertAprovacao.ValorAprovado = 0.00m;
				insertAprovacao.ObservacaoIda = "Cliente com Venda Suspensa ";

				GerAprovacaoModulo.GravaSolicitacaoAprovacao(insertAprovacao, true);

				throw new BeltaroException("Solicitação de aprovação enviada com sucesso.", null, 412, "");
			}
		}
		/// <summary>
		/// Warranty ('G') requests need approval of function 93 only when all of these hold: a
		/// model is given, AutorizarOsGarantia is 'S', the model has a positive PrazoGarantia in
		/// months, and the chassis has a first sale date whose warranty has already ended. Example:
		/// PrazoGarantia 12 with a first sale 14 months ago gives an end date two months in the
		/// past, so the check runs; a sale 10 months ago is still in warranty and nothing is asked.
		/// </summary>
		void ValidaAutorizacaoGarantia(GravaSolicitacaoModel request, string tipoServicoOs)
        {
			if (!string.IsNullOrEmpty(request.Modelo))
			{
				var registroModeloVeiculo = new VeiModeloModulo().ObterRegistroVeiModelo(request.Empresa, request.Modelo, null);

				if (tipoServicoOs == "G")
				{
					if (parametrosOficina.AutorizarOsGarantia == 'S')
					{
						if(registroModeloVeiculo != null)
                        {
							if(registroModeloVeiculo.PrazoGarantia != null)
                            {
								if(registroModeloVeiculo.PrazoGarantia > 0)
                                {
									var dadosFichaSeguimento = new OfiConFichaSegmentoModulo().GetGeral(new FiltroFichaSegmentoModel { Chassi = request.Chassi });
									if(dadosFichaSeguimento != null)
                                    {
										if(dadosFichaSeguimento.dta_primeira_venda.HasValue)
                                        {
											if (dadosFichaSeguimento.dta_primeira_venda.Value.AddMonths((int)registroModeloVeiculo.PrazoGarantia) < DateTime.Now)
											{
												// An approval already recorded for function 93 on
												// this contact lets the save through.
												var osGarantiaAutorizada = new GerAprovacaoModulo().VerificaFuncaoAprovada(request.Empresa, request.Revenda, dtsAtendimento.Contato, 93);

                                                if (!osGarantiaAutorizada)
                                                {
													GravaSolicitacaoAprovacao(request, dadosFichaSeguimento, osGarantiaAutorizada);
												}
											}
										}
                                    }
                                }
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Acts when SolicitacaoAprovada returns false. With aprovado false the save waits.
		/// Otherwise a user holding function 93 records a self-approval, and any other user files a
		/// request in the name of the attendance seller's user and stops with a message. The final
		/// check throws whenever no approval was set in this method.
		/// </summary>
		private void GravaSolicitacaoAprovacao(GravaSolicitacaoModel request,CdsConDetFicha dadosFichaSeguimento, bool osGarantiaAutorizada)
        {
			var aprovado = false;
			var msgRetorno = string.Empty;

			if (!funcoesGeraisOficinaModulo.SolicitacaoAprovada(request.Empresa, request.Revenda, request.Contato, 93
				, request.Usuario, ref aprovado, 0.00m, 0.00m, 0m, 0m, false
				, ref msgRetorno))
			{
				if (!aprovado)
					throw new BeltaroException("Aguardando Solicitação.",null, 412, "");

				// Description stored with the approval, built from the attendance's chassis and
				// plate and the first sale date.
				var descricaoOg = $" Autorização para abertura de O.S. de garantia para o veículo {Environment.NewLine}\n                                                            chassi {dtsAtendimento.Chassi} {Environment.NewLine}\n                                                            placa {dtsAtendimento.Placa} {Environment.NewLine}\n                                                            data da venda {dadosFichaSeguimento.dta_primeira_venda}";

				if (funcoesGeraisModulo.PermissaoFuncao(request.Usuario, 93,null))
				{
					osGarantiaAutorizada = true;
					var insertAprovacao = new GerAprovacaoModel()
					{
						Contato = dtsAtendimento.Contato,
						Funcao = 93,
						TipoOperacao = 'O', 
						UsuarioSolicitante = request.Usuario,
						UsuarioAprovador = request.Usuario,
						Aprovado = 'S',
						PercentualSolicitadoMo = 0.00,
						PercentualAprovadoMo = 0.00,
						ValorSolicitadoMo = 0.00m, 
						ValorAprovadoMo = 0.00m, 
						ObservacaoIda = descricaoOg
					};

					GerAprovacaoModulo.GravaSolicitacaoAprovacao(insertAprovacao, true);
				}

				if(!osGarantiaAutorizada)
                {
					var insertAprovacao = new GerAprovacaoModel()
					{
						Contato = dtsAtendimento.Contato,
						Funcao = 93,
						TipoOperacao = 'O', 
						UsuarioSolicitante = fatVendedorModulo.BuscaUsuarioPorVendedor(request.Empresa, request.Revenda, dtsAtendimento.Vendedor.Value).Value, 
						UsuarioAprovador = 0,
						PercentualSolicitado = 0,
						PercentualAprovado = 0,
						ValorSolicitado = 0.00m,
						ValorAprovado = 0.00m,
						PercentualSolicitadoMo = 0.00,
						PercentualAprovadoMo = 0.00,
						ValorSolicitadoMo = 0.00m, 
						ValorAprovadoMo = 0.00m, 
						ObservacaoIda = descricaoOg
					};

					GerAprovacaoModulo.GravaSolicitacaoAprovacao(insertAprovacao, true);

					throw new BeltaroException("Solicitação de aprovação enviada com sucesso.",null, 412, "");
				}
			}

			if (!osGarantiaAutorizada)
            {
				throw new BeltaroException("Solicitação de aprovação para Garantia não autorizada.",null, 412, "");
			}
		}

		/// <summary>
		/// Order matters: origin and contact are checked before any lookup, then the seller, the
		/// required fields and the open-OS state. The VW branch of ValidaCamposOfiSolicitacao may
		/// replace tipoServico.
		/// </summary>
		private void RealizaValidacoesCamposSolicitacao(GravaSolicitacaoModel request,string tipoServicoOs, ref string tipoServico)
        {
			if (request.CodigoOrigem != 16 && request.CodigoOrigem != 19 && request.CodigoOrigem != 20)
            {
				throw new BeltaroException("Código de origem inválido.",null, 412,"");
			}

			if(request.Contato == 0)
            {
				throw new BeltaroException("O Contato deve ser informado", null, 412,"");
            }

			ValidaVendedor(request);

			ValidaCamposOfiSolicitacao(request, ref tipoServico);

			ValidaOsFechada(request, tipoServicoOs);
		}

        void ValidaCamposOfiSolicitacao(GravaSolicitacaoModel request, ref string tipoServico)
		{
			if (string.IsNullOrEmpty(request.OfiSolicitacaoModel.TipoServico))
			{
				throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "tipo do serviço"),null, 412,"");
			}

			if (string.IsNullOrEmpty(request.OfiSolicitacaoModel.DesSolicitacao))
			{
				throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "descrição"), null, 412, "");
			}

			// For the VW brand with TipoMarca "A" on origin 19, the service type comes from the VW
			// process table when the process is found; otherwise the requested type stands.
			if (dadosMarca.Marca == "VW" && dadosMarca.TipoMarca == "A" && request.CodigoOrigem == 19)
			{
				var solicitacaoVw = new GerTabelasModulo().RetornaSolicitacaoVwPorProcesso(request.IdProcessoVw, null);

                if (solicitacaoVw != null)
                {
					tipoServico = solicitacaoVw.CampoOp1;
				}
			}

			// GM brands with a VIN pattern registered must have the GM service type filled in the
			// service type setup.
			if (gmcPadraoVinModulo.ExisteGmcPadraoVin() && string.IsNullOrEmpty(dtsTipoServico.TipoServGM) && dadosMarca.Marca == "GM")
			{
				throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "[Tipo Serviço GM] no cadastro de Tipo de Serviço"),null, 412,"");
			}
		}

		/// <summary>
		/// A missing seller and a seller whose name lookup returns empty give the same message, so
		/// an unknown code is treated like a blank field.
		/// </summary>
		private void ValidaVendedor(GravaSolicitacaoModel request)
        {
			if(request.Vendedor.HasValue)
            {
                if (string.IsNullOrEmpty(fatVendedorModulo.ObterVendedorNome(request.Empresa, request.Revenda, (int)request.Vendedor,null)))
                {
					throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "vendedor"), null, 412, "");
				}
            }
            else
            {
				throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "vendedor"),null, 412,"");
			}
		}

		private void ValidaOsFechada(GravaSolicitacaoModel request,string tipoServicoOs)
        {
			var dadosOrdemServico = ofiOrdemServicoModulo.ObterDadosOrdemServico(request.Empresa, request.Revenda, request.Contato, -1,null);

			if(dadosOrdemServico != null)
            {
				if (string.IsNullOrEmpty(tipoServicoOs)) {
					return;
                }

				if(tipoServicoOs == "G")
                {
					TrataTipoServicoG(request);
                }
				else if("EIR".Contains(tipoServicoOs) && dadosOrdemServico.SituacaoOs > 1)
				{
					throw new BeltaroException("Tipo de serviço já enviado para o frente de caixa",null, 412, "");
				}
            }
        }

		/// <summary>
		/// Applies to origin 16 when a factory warranty client is set. The billing client becomes
		/// that factory client when OsGarantiaFabrica is 'S', and the request's own client
		/// otherwise; without FabGarantia nothing changes.
		/// </summary>
		private void TrataTipoServicoG(GravaSolicitacaoModel request)
        {
			if (request.CodigoOrigem == 16)
			{
				if (parametrosOficina.FabGarantia.HasValue)
				{
					if(parametrosOficina.OsGarantiaFabrica != 'S')
                    {
						dtsAtendimento.ClienteFaturamento = request.Cliente;
                    }
					else
                    {
						dtsAtendimento.ClienteFaturamento = parametrosOficina.FabGarantia;
					}
				}
			}
		}

		/// <summary>
		/// Sets integraAgendaLANRERIA through ref so RealizaInsertSolicitacao can map the online
		/// schedule type later. Origin 19 is refused once the contact has an OS number, and when
		/// the online schedule is on, a schedule type must be chosen.
		/// </summary>
		private void ValidaGravaSolicitacaoAgendamentoOficina(GravaSolicitacaoModel request, ref bool integraAgendaLANRERIA, ref string tipoServico, bool chamadaRecursiva)
		{
			integraAgendaLANRERIA = new LanreriaParametroModulo().UtilizaAgendamentoOnlineLanreria(request.Empresa, request.Revenda);
			var nroOs = new OfiOrdemServicoModulo().ObterNroOs(request.Empresa, request.Revenda, request.Contato,null);

			if (nroOs.HasValue)
			{
				throw new BeltaroException("Ordem de Serviço já aberta. Lançamento deve ser realizado pela Manunteção da O.S.",null, 412,"");
			}
            if (integraAgendaLANRERIA)
            {
				if (!request.ComboBoxSolicitacaoLANRERIA.HasValue)
				{
					throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Tipo de Solicitação Agenda Online LANRERIA"),null, 412,"");
				}
            }

			List<DescricaoCodigoSolicitacaoModel> descCodSolicitacoes =  new List<DescricaoCodigoSolicitacaoModel>();
			var descCodSolicitacao = new DescricaoCodigoSolicitacaoModel();
			descCodSolicitacao.DescricaoSolicitacao = request.OfiSolicitacaoModel.DesSolicitacao;
			descCodSolicitacao.CodigoTipoServico = request.OfiSolicitacaoModel.TipoServico;
			descCodSolicitacoes.Add(descCodSolicitacao);

			// For VW, the review types CR and GR must use one of the listed review descriptions.
			// Recursive VW passes are exempt, since their description comes from the process
			// table.
			if (dadosMarca.Marca == "VW")
            {
				if(tipoServico == "CR" || tipoServico == "GR")
                {
					if(!ofiSolicitacaoModulo.VerificaDescricaoComboListaVW(request.Empresa, request.Revenda, request.Contato, descCodSolicitacoes) && !chamadaRecursiva)
                    {
						throw new BeltaroException("Para tipos de serviços de revisão (GR e CR), não deve ser selecionado a opção Outros.\r\nNestes casos deve ser selecionado uma das opções de revisões (primeira revisão, segunda revisão etc.).",null, 412,"");
					}
                }
            }
			// Resets tipoServico to the loaded service type, replacing any VW process value set
			// during field validation for this origin.
			tipoServico = dtsTipoServico.TipoServico;
		}

		/// <summary>
		/// Sets billing clients in memory by OS service type before the credit check. When the
		/// request list is null, an internal ('I') OS bills the internal client from the parameters
		/// unless internal debit approval is used, and a warranty ('G') OS bills the factory client
		/// when OsGarantiaFabrica is 'S'. When existing requests have a different OS type, billing
		/// falls back to the NF emission clients. An open OS still rejects the call after these
		/// changes.
		/// </summary>
		private void ValidaGravaSolicitacaoAtendimentoOficina(GravaSolicitacaoModel request, char? tipoServicoOs)
        {
			var dtsHabilitarOs = ofiOrdemServicoModulo.ObterSituacaoOrdemServico(request.Empresa,request.Revenda,dtsAtendimento.Contato,null);
			var codigoDepartamento = 0;
			var codigoSetor = 0;
			var codigoSubSetor = 0;
			DateTime? dataValidade = null;
			string desOrigemAprovacao = string.Empty;
			
			// Runs first, so a missing client e-mail blocks the request even if the other checks
			// would pass.
			ValidaEnderecoEmailCliente();

			if (dtsSolicitacao == null && (tipoServicoOs == 'I' &&
				parametrosOficina.UtilizaAprovDebitoInterno == 'S'))
            {
				funcoesGeraisOficinaModulo.BuscaDepartamentoDebInterno(request.Cliente, dtsAtendimento.Chassi, ref codigoDepartamento, ref codigoSetor, ref codigoSubSetor, ref dataValidade, ref desOrigemAprovacao);
			}
			
			if (dtsSolicitacao == null)
			{
				if (tipoServicoOs == 'I')
				{
					if (parametrosOficina.UtilizaAprovDebitoInterno == 'S')
					{
						funcoesGeraisOficinaModulo.BuscaDepartamentoDebInterno(request.Cliente, dtsAtendimento.Chassi, ref codigoDepartamento, ref codigoSetor, ref codigoSubSetor, ref dataValidade, ref desOrigemAprovacao);
					}
					else if (parametrosOficina.ClienteOsInterna.HasValue)
					{
						dtsAtendimento.ClienteFaturamento = parametrosOficina.ClienteOsInterna;
						dtsAtendimento.ClienteEmissaoNf = parametrosOficina.ClienteOsInterna;
						dtsAtendimento.ClienteFaturamentoS = parametrosOficina.ClienteOsInterna;
						dtsAtendimento.ClienteEmissaoNfS = parametrosOficina.ClienteOsInterna;
					}
				}
				else if (tipoServicoOs == 'G')
				{
					if (parametrosOficina.FabGarantia.HasValue)
					{
						if (parametrosOficina.OsGarantiaFabrica == 'S')
						{
							dtsAtendimento.ClienteFaturamento = parametrosOficina.FabGarantia;
							dtsAtendimento.ClienteFaturamentoS = parametrosOficina.FabGarantia;
						}
						
					}
				}
			}
			else if (dtsSolicitacao.Any())
			{
				foreach(var solicitacao in dtsSolicitacao)
                {
					if(dtsSolicitacao[0].TipoServicoOs == 'I' || 
						dtsSolicitacao[0].TipoServicoOs == 'G' ||
						dtsSolicitacao[0].TipoServicoOs == 'I' || 
						dtsSolicitacao[0].TipoServicoOs == 'G')
                    {
						if (solicitacao.TipoServicoOs != tipoServicoOs)
						{
							dtsAtendimento.ClienteFaturamento =  dtsAtendimento.ClienteEmissaoNf;
							dtsAtendimento.ClienteFaturamentoS = dtsAtendimento.ClienteEmissaoNfS;
						}
					}
				}
			}

			if (dtsHabilitarOs != null)
			{
				throw new BeltaroException("Ordem de Serviço já aberta",null, 412,"");
			}
		}

        /// <summary>
        /// Both NF emission clients are checked. The suffix tells the user which one lacks an
        /// e-mail.
        /// </summary>
        void ValidaEnderecoEmailCliente()
        {
			if(dtsAtendimento.ClienteEmissaoNf != null)
            {
				ValidaEmailCliente((int)dtsAtendimento.ClienteEmissaoNf,"");
            }
            if (dtsAtendimento.ClienteEmissaoNfS != null)
            {
				ValidaEmailCliente((int)dtsAtendimento.ClienteEmissaoNfS," (Cliente NF de Serviços)");
			}
		}

		/// <summary>
		/// Passes when the contact has a work or home e-mail, and only then is the separate client
		/// e-mail record skipped. Example: both contact e-mails empty and no FatClienteEmail row
		/// gives the error.
		/// </summary>
		void ValidaEmailCliente(int clienteId, string clienteTipo)
        {
			var dadosCliente = fatClienteModulo.ObterDadosContatoCliente(clienteId);
            var semClienteEmail = true;

            if (dadosCliente != null)
            {
                if (!string.IsNullOrEmpty(dadosCliente.EMailTrabalho) || !string.IsNullOrEmpty(dadosCliente.EMailCasa))
                {
                    semClienteEmail = false;
                }
            }

            if (semClienteEmail)
            {
                var dadosClienteEmail = fatClienteEmailModulo.ObterRegistroFatClienteEmailPeloCliente(clienteId,null);

                if (dadosClienteEmail == null || string.IsNullOrEmpty(dadosClienteEmail.EMail))
                {
                    throw new BeltaroException("Endereço de e-Mail não informado no cadastro do Cliente." + clienteTipo, null, 412, "");
                }
            }
        }

		/// <summary>
		/// Origin 20 is refused when the OS is closed for entries (SituacaoLancamento 'F' or
		/// SituacaoOS above 6). After that, for service OS types E, I, G and R, an OS older than
		/// that type's DiasVencimento parameter needs a matching authorizing user. Example:
		/// DiasVencimentoOsE 30 and an OS issued 31 days ago give a deadline one day past, so
		/// without UsuarioAutorizanteOSE it throws. A zero or null limit turns the check off.
		/// </summary>
		private void ValidaGravaSolicitacaoRequisicaoItensOs(GravaSolicitacaoModel request)
        {
			var dadosOrdemServico = new OfiOrdemServicoModulo().ObterOrdemServicoSimplificado(request.Empresa, request.Revenda, request.NroOs,null);

			if(dadosOrdemServico != null && ((dadosOrdemServico.SituacaoLancamento == 'F') || (dadosOrdemServico.SituacaoOS.HasValue && dadosOrdemServico.SituacaoOS > 6)))
            {
				throw new BeltaroException("Ordem de Serviço fechada para lançamentos.",null, 412,"");
			}

			if (dadosOrdemServico != null && dtsTipoServico != null)
			{
				if (dtsTipoServico.TipoServicoOS == "E")
				{
					if (parametrosOficina.DiasVencimentoOsE.HasValue && parametrosOficina.DiasVencimentoOsE > 0 && dadosOrdemServico.DtaEmissao.AddDays((double)parametrosOficina.DiasVencimentoOsE.Value) <= DateTime.Now)
					{
						if (dadosOrdemServico.UsuarioAutorizanteOSE == null)
						{
							throw new BeltaroException("A ordem de serviço está vencida.\r\n\r\nAutorize o desbloqueio da O.S em: [Oficina - Ordem de Serviço - Manutenção - Aba Solicitações] e efetue a liberação no campo [Autorizante].\r\n\r\nÉ necessário possuir a função [382 - Autorizar desbloqueio de O.S. Vencidas].",null, 412,"");
						}
					}
				}

				if (dtsTipoServico.TipoServicoOS == "I")
				{
					if (parametrosOficina.DiasVencimentoOsI.HasValue && parametrosOficina.DiasVencimentoOsI > 0 && dadosOrdemServico.DtaEmissao.AddDays((double)parametrosOficina.DiasVencimentoOsI.Value) <= DateTime.Now)
					{
						if (dadosOrdemServico.UsuarioAutorizanteOSI == null)
						{
							throw new BeltaroException("A ordem de serviço está vencida.\r\n\r\nAutorize o desbloqueio da O.S em: [Oficina - Ordem de Serviço - Manutenção - Aba Solicitações] e efetue a liberação no campo [Autorizante].\r\n\r\nÉ necessário possuir a função [382 - Autorizar desbloqueio de O.S. Vencidas].",null, 412,"");
						}
					}
				}

                if (dtsTipoServico.TipoServicoOS == "G")
                {
                    if (parametrosOficina.DiasVencimentoOsG.HasValue && parametrosOficina.DiasVencimentoOsG > 0 && dadosOrdemServico.DtaEmissao.AddDays((double)parametrosOficina.DiasVencimentoOsG.Value) <= DateTime.Now)
                    {
                        if (dadosOrdemServico.UsuarioAutorizanteOSG == null)
                        {
                            throw new BeltaroException("A ordem de serviço está vencida.\r\n\r\nAutorize o desbloqueio da O.S em: [Oficina - Ordem de Serviço - Manutenção - Aba Solicitações] e efetue a liberação no campo [Autorizante].\r\n\r\nÉ necessário possuir a função [382 - Autorizar desbloqueio de O.S. Vencidas].", null, 412, "");
                        }
                    }
                }

                if (dtsTipoServico.TipoServicoOS == "R")
				{
					if ((parametrosOficina.DiasVencimentoOsR != null) && (parametrosOficina.DiasVencimentoOsR > 0) && (dadosOrdemServico.DtaEmissao.AddDays((double)parametrosOficina.DiasVencimentoOsR.Value) <= DateTime.Now))
					{
						if (dadosOrdemServico.UsuarioAutorizanteOSR == null)
						{
							throw new BeltaroException("A ordem de serviço está vencida.\r\n\r\nAutorize o desbloqueio da O.S em: [Oficina - Ordem de Serviço - Manutenção - Aba Solicitações] e efetue a liberação no campo [Autorizante].\r\n\r\nÉ necessário possuir a função [382 - Autorizar desbloqueio de O.S. Vencidas].",null, 412,"");
						}
					}
				}

				if (dadosMarca.Marca == "SCA" && dtsTipoServico.TipoServicoOS == "R")
				{
					if (parametrosOficina.DiasVencimentoOsR.HasValue && parametrosOficina.DiasVencimentoOsR > 0)
					{
						if (dadosOrdemServico.DtaEmissao.AddDays((double)parametrosOficina.DiasVencimentoOsR.Value) <= DateTime.Now)
						{
							if (dadosOrdemServico.UsuarioAutorizanteOSR == null)
							{
								throw new BeltaroException("A ordem de serviço está vencida.\r\n\r\nAutorize o desbloqueio da O.S em: [Oficina - Ordem de Serviço - Manutenção - Aba Solicitações] e efetue a liberação no campo [Autorizante].\r\n\r\nÉ necessário possuir a função [382 - Autorizar desbloqueio de O.S. Vencidas].", null, 412, "");
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// Builds the record, lets the helpers fill the optional fields, then writes it once at the
        /// end. NroSolicitacao is the next number in the OFI_SOLICITACAO sequence keyed by the
        /// contact.
        /// </summary>
        private void RealizaInsertSolicitacao(GravaSolicitacaoModel request, IPecParametroModulo pecParametro, string tipoServicoOs,string tipoServico, bool integraAgendaLANRERIA)
		{
			var insertOfiSolicitacao = new OfiSolicitacaoModel()
			{
				Empresa = request.Empresa, 
				Revenda = request.Revenda, 
				Contato = dtsAtendimento.Contato,
				NroSolicitacao = funcoesGeraisModulo.BuscaProximoNumero(request.Empresa, request.Revenda, "OFI_SOLICITACAO", "" + request.Contato, 1, "", 0),
				DtaInclusao = DateTime.Now,
				TipoServico = tipoServico,
				TipoServicoOs = tipoServicoOs.ToChar(),
				Situacao = 1,
				DesSolicitacao = request.OfiSolicitacaoModel.DesSolicitacao,
				BrirazoPeca = 1,
				ProximoServico = 1,
				IdVwbCorServico = request.IdVwbCorServico
			};

            // Situation starts at 1. Origin 20 keeps 1 in budget mode and gets 6 otherwise.
            if (request.CodigoOrigem == 20 && request.MontaOrcamento)
            {
                insertOfiSolicitacao.Situacao = 1;
            }
            else if (request.CodigoOrigem == 20)
            {
				insertOfiSolicitacao.Situacao = 6;
			}

			VerificaReclamacaoGWM(request, insertOfiSolicitacao);

			// Moved onto the record and zeroed on the request, so a later pass that reuses the
			// same request object, as in the VW loop, does not repeat it.
			if(request.TipoRevisaoServico.HasValue && request.TipoRevisaoServico > 0)
            {
				insertOfiSolicitacao.TipoRevisaoServico = request.TipoRevisaoServico;
				request.TipoRevisaoServico = 0;
            }

			VerificaInsertPoliticaUnicaOfiSolicitacao(request,insertOfiSolicitacao,pecParametro,tipoServicoOs);

			VerificaParametrosParaInsert(request, insertOfiSolicitacao);

			// Origin 19 marks the record as scheduled. With the online schedule on, combo values 0
			// to 3 map to D, F, R and P, and any other value leaves the field unset.
			if (request.CodigoOrigem == 19)
			{
				insertOfiSolicitacao.SolicAgendado = 'S';

				if (integraAgendaLANRERIA)
				{
					switch (request.ComboBoxSolicitacaoLANRERIA)
					{
						case 0:
							insertOfiSolicitacao.TipoServicoAoLanreria = 'D';
							break;
						case 1:
							insertOfiSolicitacao.TipoServicoAoLanreria = 'F';
							break;
						case 2:
							insertOfiSolicitacao.TipoServicoAoLanreria = 'R';
							break;
						case 3:
							insertOfiSolicitacao.TipoServicoAoLanreria = 'P';
							break;
					}
				}
			}

			if (request.CodigoOrigem == 20)
            {
                // A linked budget is set only for origin 20 and only for a positive combo value.
                if(request.ComboBoxOrcamentoVinculado > 0)
                {
					insertOfiSolicitacao.NroOrcamento = request.ComboBoxOrcamentoVinculado;
				}
			}

			// TOYO brands record express review as 'S' only when the checkbox is true; null or
			// false gives 'N'.
			switch (dadosMarca.Marca)
            {
				case "TOYO":
					insertOfiSolicitacao.RevisaoExpressa = (request.CheckboxRevisaoExpressa == true ? 'S' : 'N');
					break;
            }

			ofiSolicitacaoModulo.CriaRegistroOfiSolicitacaoLimpo(insertOfiSolicitacao,null);
		}

		/// <summary>
		/// Acts only when the piece price policy is on. The policy for the OS service type wins;
		/// otherwise the parameter policy is used, or 0 when that is null. With the feature off the
		/// field stays unset.
		/// </summary>
		void VerificaInsertPoliticaUnicaOfiSolicitacao(GravaSolicitacaoModel request, OfiSolicitacaoModel insertOfiSolicitacao, IPecParametroModulo pecParametro, string tipoServicoOs)
		{
            bool? usaPoliticaPrecoPecas = funcoesGeraisOficinaModulo.UtilizaPoliticaPrecoPecas(request.Empresa, request.Revenda,null);
            int? politica = null;

            if (usaPoliticaPrecoPecas == true)
            {
				var politicaPorTipo = new OfiSolicitacaoModulo().BuscaPoliticaPrecoPorTipo(request.Empresa, request.Revenda, dtsAtendimento.Contato, tipoServicoOs.ToChar());
				if(politicaPorTipo != null)
                {
					insertOfiSolicitacao.PoliticaPrecoPeca = politicaPorTipo;
                }
                else
                {
					pecParametro.ObterPoliticaPreco(request.Empresa, request.Revenda, ref usaPoliticaPrecoPecas, ref politica);

                    if (politica != null)
                    {
						insertOfiSolicitacao.PoliticaPrecoPeca = politica;
                    }
                    else
                    {
						insertOfiSolicitacao.PoliticaPrecoPeca = 0;
					}
                }
			}
        }

        /// <summary>
        /// The problem text is kept only when there is a description and no GWM complaint. A GWM
        /// complaint is copied whenever present.
        /// </summary>
        private void VerificaReclamacaoGWM(GravaSolicitacaoModel request, OfiSolicitacaoModel insertOfiSolicitacao)
        {
			if(!string.IsNullOrEmpty(request.OfiSolicitacaoModel.DesSolicitacao) && (string.IsNullOrEmpty(request.ReclamacaoGWM)))
            {
				insertOfiSolicitacao.Problema = request.OfiSolicitacaoModel.Problema;
            }

			if(!string.IsNullOrEmpty(request.ReclamacaoGWM))
            {
				insertOfiSolicitacao.ReclamacaoGwm = request.ReclamacaoGWM;
			}
        }

		/// <summary>
		/// LocalServico lands in SecaoOficina or CategoriaServico depending on
		/// ConsiderarServicoTorre, never both. The Xentry measure is copied only when that
		/// integration is on.
		/// </summary>
		void VerificaParametrosParaInsert(GravaSolicitacaoModel request, OfiSolicitacaoModel insertOfiSolicitacao)
		{
			if (parametrosOficina.ConsiderarServicoTorre == 'S')
				insertOfiSolicitacao.SecaoOficina = request.LocalServico;
			else
				insertOfiSolicitacao.CategoriaServico = request.LocalServico;

			if(new RENNOTIAParametroModulo().UtilizaXentry(request.Empresa, request.Revenda))
				insertOfiSolicitacao.RennotiaServiceMeasure = request.TipoSolXentry;
		}
    }
}
