/*
 * Backs a time-based workshop schedule in which each booking uses a number of time units out of a
 * daily quota. InicializaTela refuses to run unless the workshop parameter selects scheduling by
 * time, then fills screen defaults. ListarAgendaOficina totals one day's bookings against the
 * quota, using ListarAgendaPorData, the shared query that the report also uses. Alter, delete and
 * include act on OFI_ATENDIMENTO bookings. Delete and include use a two-pass confirmation: the
 * first call throws a BeltaroException carrying a yes/no dialog, and the client repeats the call
 * with the user's answer.
 */
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using Dapper;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using System.Data;
using System;
using MelveLin.Infra;
using System.Linq;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Enums;
using MelveLin.DTO.Models.Fabrica.Ford;
using System.Net.Http.Json;
using MelveLin.DTO.Models.Pecas;
using Microsoft.IdentityModel.Tokens;
using MelveLin.DTO.Models.Fabrica.RTPT;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.Faturamento.Modulo;
using HttpStatusCode = MelveLin.ExceptionManager.HttpStatusCodes;

namespace MelveLin.Oficina.Modulo
{
	public class OfiMntAgendaTempoModulo : BaseModulo
	{
		public AgendaTempoInicializaTelaModel InicializaTela(int empresa, int revenda, int origem)
		{
			bool horariosModoTempo = new OfiParametroModulo().AgendamentoEhPorTempo(empresa, revenda);

			if (!horariosModoTempo)
			{
				throw new BeltaroException("Esta opção de menu deve ser utilizada somente quando o parâmetro de 'Tipo de Agendamento' em Oficina > Parâmetros > Módulo > aba Agenda estiver setado para 'Por Tempo'.", "", null);
			}

			AgendaTempoInicializaTelaModel agenda = new AgendaTempoInicializaTelaModel();
			agenda.EdtDataAgenda = DateTime.Today;
			agenda.EdtDataInicial = DateTime.Today;
			agenda.EdtDataFinal = DateTime.Today;
			// QTD_TEMPOS from the workshop parameters is the default daily quota, and it must
			// convert to a 16-bit integer.
			agenda.QtdTempos = Convert.ToInt16(new OfiParametroModulo().ObterParametroOficina(empresa, revenda, "QTD_TEMPOS"));
			// Calls from the Oficina origin hide the client panel and the include button; any
			// other origin shows both.
			agenda.ExibePainelCliente = origem != (int)OrigemChamada.Oficina;
			agenda.HabilitaBtnIncluir = origem != (int)OrigemChamada.Oficina;

			return agenda;
		}

		public AgendaTempoResponseModel ListarAgendaOficina(OfiMntAgendaTempoRequestModel request)
		{
			// The window always spans one day from DataInicial, overwriting any DataFinal sent by
			// the client. For example, a start at 00:00 plus 1439 minutes ends at 23:59 of the
			// same day.
			request.DataFinal = request.DataInicial.AddMinutes(1439);

			int qtdTempos = request.QtdTempos;

			OfiDataAgendaModulo dataAgendaModulo = new OfiDataAgendaModulo();
			var diasAgenda = dataAgendaModulo.ObterDataAgenda(request.DataInicial);
			// A per-day agenda entry for this date replaces the quota from the request. If that
			// entry's QtdTempo is null, the quota becomes 0.
			if (diasAgenda != null)
			{
				qtdTempos = diasAgenda.QtdTempo.GetValueOrDefault();
			}

			List<OfiMntAgendaTempoModel> agendaTempo = ListarAgendaPorData(request);
			var totTemposReservados = agendaTempo != null ? agendaTempo.Sum(p => p.Tempo) : 0;
			// Example: a quota of 20 with bookings of 3 and 5 units gives 8 reserved and 12 free.
			// Overbooking makes the free count negative.
			var totTemposPorLivres = qtdTempos - totTemposReservados;

			AgendaTempoResponseModel agenda = new AgendaTempoResponseModel();
			agenda.ListaAgendamentos = agendaTempo;
			agenda.Totalizadores = new AgendaTempoTotalizadoresModel()
			{
				TotalTempos = qtdTempos,
				TotalTemposReservados = totTemposReservados,
				TotalTemposLivres = totTemposPorLivres
			};

			return agenda;
		}

		public List<OfiMntAgendaTempoModel> ListarAgendaPorData(OfiMntAgendaTempoRequestModel request)
		{
			// Lists only bookings with situation 0 or 1 and origin 'O'. The inner joins drop any
			// booking without a matching contact, client, or seller row for VENDEDOR_AGENDADO.
			string sql = @"SELECT ATE.EMPRESA Empresa,
	                                   ATE.REVENDA Revenda, 
	                                   ATE.CONTATO Contato,
	                                   ATE.DTA_AGENDAMENTO Data,
	                                   ATE.PLACA Placa,
	                                   ATE.QTD_TEMPOS Tempo,
	                                   CLI.NOME Cliente, 
	                                   CLI.DDD_TELEFONE Ddd, 
	                                   CLI.TELEFONE Telefone,
                                       VEN.NOME Vendedor
                                  FROM OFI_ATENDIMENTO ATE, 
	                                   CAC_CONTATO CONT, 
	                                   FAT_CLIENTE CLI,
                                       FAT_VENDEDOR VEN
                                 WHERE ATE.EMPRESA = :Empresa 
                                   AND ATE.REVENDA = :Revenda 
                                   AND ATE.SITUACAO in (0, 1)
                                   AND ATE.ORIGEM = 'O' 
                                   AND ATE.DTA_AGENDAMENTO BETWEEN :DataInicial AND :DataFinal
                                   AND CONT.EMPRESA = ATE.EMPRESA 
                                   AND CONT.REVENDA = ATE.REVENDA 
                                   AND CONT.CONTATO = ATE.CONTATO 
                                   AND CLI.CLIENTE = CONT.CLIENTE 
                                   AND VEN.EMPRESA = ATE.EMPRESA 
                                   AND VEN.REVENDA = ATE.REVENDA 
                                   AND VEN.VENDEDOR = ATE.VENDEDOR_AGENDADO ";

			// The seller filter is appended before ORDER BY so that the ordering clause stays
			// last. With a null Vendedor, all sellers are listed.
			if (request.Vendedor != null)
			{
				sql += " AND ATE.VENDEDOR_AGENDADO = :Vendedor";
			}

			sql += " ORDER BY ATE.DTA_AGENDAMENTO, ATE.VENDEDOR_AGENDADO";

			return DbContext.ObterLista<OfiMntAgendaTempoModel>(sql, request);
		}

		public string AlterarAgendamento(OfiMntAgendaTempoAlterarRequestModel request)
		{
			IDbTransaction transaction = DbContext.IniciaTransacao();

			try
			{
				OfiAtendimentoModulo ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
				// AtualizaDataAgendamento returns the number of updated rows, so 0 means no
				// booking exists for this contact.
				int retorno = ofiAtendimentoModulo.AtualizaDataAgendamento(request.Empresa, request.Revenda, request.Contato, request.NovaData, transaction);

				if (retorno == 0)
				{
					DbContext.RollbackTransaction(transaction);
					// This exception passes through the catch below, which rethrows it to the
					// caller.
					throw new BeltaroException("Atendimento não encontrado.", "", null);
				}

				DbContext.CommitTransaction(transaction);

				return "Data do Atendimento alterada com sucesso.";
			}
			catch
			{
				DbContext.RollbackTransaction(transaction);
				throw;
			}
		}

		public string ExcluirAgendamento(int empresa, int revenda, long contato, string confirmaExclusao, ICacContatoModulo cacContatoModulo)
		{
			// First pass: with no answer supplied, the method throws a ConfirmarOperacao status
			// carrying a yes/no dialog, so the client can ask the user and call again with the
			// reply.
			if (string.IsNullOrEmpty(confirmaExclusao))
			{
				var DefinicaoDialogo = MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo.PerguntaSimNao("Excluir este registro?");
				throw new BeltaroException("Operação necessita de confirmação", "", null, (int)HttpStatusCode.ConfirmarOperacao, "", DefinicaoDialogo);
			}

			IDbTransaction transaction = DbContext.IniciaTransacao();

			try
			{
				// Only the exact text "Sim" performs the deletion. Any other reply rolls back the
				// unused transaction and returns a cancellation message.
				if (confirmaExclusao.Equals("Sim"))
				{
					OfiSolicitacaoModulo ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);
					// The solicitation is moved to the Excluir flow state first, then the
					// attendance is cancelled, then the contact is set to situation F, and only
					// after that is the transaction committed.
					ofiSolicitacaoModulo.AtualizaSituacaoSolicitacao(empresa, revenda, contato, (int)FluxoSolicitacao.Excluir, null, transaction);

					OfiAtendimentoModulo ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
					ofiAtendimentoModulo.CancelarAtendimento(empresa, revenda, contato, transaction, (int)TipoCancelamento.FluxoPadrao);

					cacContatoModulo.UpdateCacContatoSituacao(empresa, revenda, contato, "F", DateTime.Now);

					DbContext.CommitTransaction(transaction);

					return $"Atendimento cancelado com sucesso.";
				}
				else
				{
					DbContext.RollbackTransaction(transaction);

					return "Usuário cancelou a exclusão.";
				}
			}
			catch
			{
				DbContext.RollbackTransaction(transaction);
				throw;
			}
		}

		public void IncluirAgendamento(IncluirAgendamentoRequestModel request, ICacContatoModulo cacContatoModulo)
		{
			// Validation and both confirmation checks run before the try block, so their
			// BeltaroExceptions reach the caller as thrown instead of being wrapped by the catch
			// below.
			if (string.IsNullOrEmpty(request.Modelo))
			{
				throw new BeltaroException("O campo {0} deve ser preenchido.", "Modelo do Veículo", null);
			}

			// The duplicate-plate check runs only on the first pass, when a plate is given and no
			// answer has been sent yet. The dialog shows only the first open booking returned for
			// that plate.
			if (!string.IsNullOrEmpty(request.Placa) && string.IsNullOrEmpty(request.AgendamentoProsseguir))
			{
				OfiAtendimentoModulo atendimentoModulo = new OfiAtendimentoModulo();
				List<ObterAgendamentoPorPlacaResponse> agendamentos = atendimentoModulo.ListarAgendamentosAbertosPorPlaca(request.Placa);
				if (!agendamentos.IsNullOrEmpty())
				{
					var primeiroAgendamento = agendamentos[0];
					var definicaoDialogo = MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo.PerguntaSimNao(
						@$"Este veículo já foi agendado : 
                                            {primeiroAgendamento.Empresa}.{primeiroAgendamento.Revenda} 
                                            {primeiroAgendamento.NomeConsultor} 
                                            {primeiroAgendamento.DataAgendamento} 
                                            Deseja prosseguir?");
					throw new BeltaroException("Operação necessita de confirmação", "", null, (int)HttpStatusCode.ConfirmarOperacao, "", definicaoDialogo);
				}
			}

			// On the second pass, any answer other than "Sim" stops the inclusion.
			if (!string.IsNullOrEmpty(request.AgendamentoProsseguir) && !request.AgendamentoProsseguir.Equals("Sim"))
			{
				throw new BeltaroException("Usuário não deseja prosseguir", "", null);
			}

			try
			{
				OfiParametroModulo parametroModulo = new OfiParametroModulo();

				FatVendedorModulo vendedorModulo = new FatVendedorModulo();
				var vendedor = vendedorModulo.ObterVendedorPorUsuario(request.Empresa, request.Revenda, request.Usuario, false).Value;

				// NovoContato returns the id of the new contact, which becomes the Contato key of
				// the attendance row created below.
				long teste = cacContatoModulo.NovoContato(
					"A",
					"ATENDIMENTO NA OFICINA",
					"P",
					"O",
					1, /*consultoria Pedido de orcamento*/
					parametroModulo.TipoContato.Value,
					parametroModulo.SubTipoContato.Value,
					request.Usuario,
					request.Usuario,
					request.Cliente,
					parametroModulo.FormaContato.Value,
					parametroModulo.ObterOrigemTrafego(request.Empresa, request.Revenda).Value,
					request.Empresa,
					request.Revenda,
					-1,
					"0",
					"",
					"",
					0,
					0,
					false,
					false);


				OfiAtendimentoModulo atendimento = new OfiAtendimentoModulo();

				var atendimento1 = new OfiAtendimento();
				atendimento1.Empresa = request.Empresa;
				atendimento1.Revenda = request.Revenda;
				atendimento1.Contato = teste;
				// Origem 'O' and Situacao 0 match the filter in ListarAgendaPorData. The user's
				// seller is stored as VendedorAgendado, the column that query joins and filters
				// on, so the new booking shows on this schedule.
				atendimento1.Origem = 'O';
				atendimento1.Situacao = 0;
				atendimento1.Usuario = request.Usuario;
				atendimento1.BrirazoSolicitacao = 1;
				atendimento1.DtaAgendamento = request.DtaAgendamento;
				atendimento1.Modelo = request.Modelo;
				atendimento1.Placa = request.Placa;
				atendimento1.Vendedor = vendedor;
				atendimento1.VendedorAgendado = vendedor;
				atendimento1.Chassi = request.Chassi;
				atendimento1.AnoModelo = request.AnoModelo;
				atendimento1.AnoFabricacao = request.AnoFabricacao;
				atendimento.InserirOfiAtendimento(atendimento1); //inclui na base tabela ofi_atendimento
			}
			catch (Exception ex)
			{
				// Any failure while creating the contact or the attendance is rethrown as a
				// BeltaroException that keeps only the original message text.
				throw new BeltaroException("Ocorreram erros na inclusão do agendamento: " + ex.Message, "", null);
			}

		}

		public byte[] GerarRelatorio(OfiMntAgendaTempoRequestModel request)
		{
			// Unlike the listing, the report keeps the client's DataFinal and extends it by 1439
			// minutes, so the last day of the range is included up to 23:59.
			request.DataFinal = request.DataFinal.AddMinutes(1439);

			List<OfiMntAgendaTempoModel> ListaAgendamentos = ListarAgendaPorData(request);

			MelveLin.DTO.Models.Pecas.RelatorioDadosGeralModel dadosGerais = new MelveLin.DTO.Models.Pecas.RelatorioDadosGeralModel()
			{
				Empresa = request.Empresa,
				Revenda = request.Revenda,
				NomeUsuario = MelveLin.Geral.Modulos.Cadastro.Usuarios.UsuariosModulo.BuscaNomeDoUsuario(request.Usuario),
				NomeFantasia = new MelveLin.Geral.Modulos.GerRevendaModulo().RetornaNomeFantasia(request.Empresa, request.Revenda)
			};

			// The report class receives the rows and the header data and renders them into the
			// byte array returned to the caller.
			RelatiorioOfiMntAgendaTempoModulo relatorio = new RelatiorioOfiMntAgendaTempoModulo(ListaAgendamentos, dadosGerais);

			return relatorio.GeraRelatorio();
		}
	}
}
