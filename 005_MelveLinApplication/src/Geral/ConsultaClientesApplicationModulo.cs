/*
 * Decides whether a client may be served and detects open CRM contacts that block a new one.
 * VerificaAtendimentoCliente runs a fixed chain of checks, each throwing BeltaroException on
 * failure. It calls PossuiContatoAberto, which hands the database search to BloquearInclusao, and
 * calls VerificaPermissaoAtendimento when a last contact is given. Questions to the user are
 * raised as exceptions carrying a yes/no dialog, so the answers come back as request fields on a
 * later call. No fields are kept; the contact message travels back through ref parameters.
 */
namespace MelveLin.Application.Geral
{
	using MelveLin.CRM.Modulo;
	using MelveLin.DTO.Interfaces.Pecas;
	using MelveLin.DTO.Models.CRM;
	using MelveLin.DTO.Models.Faturamento;
	using MelveLin.DTO.Models.Geral;
	using MelveLin.ExceptionManager;
	using MelveLin.Faturamento.Modulo;
	using MelveLin.Geral;
	using MelveLin.Geral.Modulos;
	using MelveLin.Infra.Modulos;
	using MelveLin.Pecas.Modulos;
	using MelveLin.Utils.CNPComponentes;
	using MelveLin.Veiculo.Modulo;

	public class ConsultaClientesApplicationModulo : BaseModulo
	{
		/// <summary>
		/// Returns normally unless the client's PessoaPoliticamenteExposta flag is 'S'. In that
		/// case it always throws an exception carrying a yes/no dialog, so the caller must gather
		/// the answer and send it back.
		/// </summary>
		public void PerguntaPessoaExposta(int cliente)
		{
			var fatCliente = new FatClienteModulo().GetFatCliente(cliente);
			var isCccPessoaPoliticamenteExposta = fatCliente.PessoaPoliticamenteExposta;

			if (isCccPessoaPoliticamenteExposta == 'S')
			{
				var textoPergunta = $"Esse cliente se trata de uma Pessoa Politicamente Exposta, proseguir com o atendimento?";

				var dialogConfirmacao = ConfiguracoesComunsDeDialogo.PerguntaSimNao(textoPergunta);

				throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogConfirmacao);
			}
		}


		/// <summary>
		/// The checks stop at the first failure by throwing. Only after all of them pass are the
		/// notification fetched and campaign contacts recorded, so nothing is written for a refused
		/// client.
		/// </summary>
		public FatNotificacaoCadastroDesatualizadoModel VerificaAtendimentoCliente(VerificaAtendimentoClienteRequest request)
		{
			var fatCliente = new FatClienteModulo().GetFatCliente(request.Cliente);
			var cacParametroModel = new CacParametroModulo().ObterRegistroCacParametro(request.Empresa, request.Revenda);
			new FatClienteLGPDModulo().VerificaClienteLGPD(request.Empresa, request.Revenda, request.Cliente, "AtendimentoCliente", true);

			var mensagem = "";
			FatNotificacaoCadastroDesatualizadoModel result;

			if (fatCliente == null)
				throw new BeltaroException($"[Erro 2930] Cliente [{request.Cliente}] inexistente.", null, default(int?));

			if (fatCliente.BloqueioCredito == '5')
				throw new BeltaroException($"Cliente com venda suspensa.");

			new FatVendedorModulo().VerificaVendedor(request.Empresa, request.Revenda, request.Usuario);

			//Situacoes irregulares sao controladas pela SEFAZ e Receita Federal.			
			if (fatCliente.SituacaoIrregular != null && fatCliente.SituacaoIrregular == 'S')
				throw new BeltaroException($"Cliente com Situação Irregular no Sefaz ou Receita Federal.");


			// Any answer other than exactly "S", including null, cancels service for a flagged
			// client.
			if (fatCliente.PessoaPoliticamenteExposta == 'S' && request.PerguntaPessoaExposta != "S")
				throw new BeltaroException($"Ação cancelada! Pessoa Politicamente Exposta!");

			// On a hit, PossuiContatoAberto has filled mensagem with the contact details that are
			// shown in the error.
			if (PossuiContatoAberto(request.Empresa, request.Revenda, request.Usuario, request.Cliente, ref mensagem))
				throw new BeltaroException($"Cliente já possui contato aberto neste departamento. \r\n" + mensagem);


			if (cacParametroModel.MostrarCampanhas == 'S' && new CacCampanhaModulo().PossuiCampanhaNaoRespondida(request.Campanhas, "V"))
				throw new BeltaroException($"Cliente possui um contato de campanha não respondido.\r\n" + mensagem);

			result = new FatNotificacaoCadastroDesatualizadoModulo().NotificarCadastroDesatualizado(request.Empresa, request.Revenda, request.Cliente, true);

			if (cacParametroModel.MostrarCampanhas == 'S' && request.Campanhas != null)
			{
				new CacGravaContatoCampanhaModulo(new PecParametroModulo()).GravarContatoCampanha(request.Empresa, request.Revenda, request.Usuario, "V", request.Campanhas);
			}

			if (!string.IsNullOrEmpty(request.UltimoContato))
			{
				// Offsets come from the bracket and dash positions in UltimoContato. For an input
				// such as "[3 - x] 12 - joao", IndexOf("]") is 6 so pos is 8, the trimmed length
				// 17 gives tamanho 10, posrv is 1, and the dash at index 3 gives tamrv 2.
				int pos = request.UltimoContato.IndexOf("]") + 2;
				int tamanho = request.UltimoContato.Trim().Length - pos + 1;
				int posrv = request.UltimoContato.IndexOf("[") + 1;
				int tamrv = request.UltimoContato.IndexOf("-") - posrv;
				var pVendedor = CNPUtils.Copy(request.UltimoContato, pos, tamanho).Trim();
				var ultimorevenda = CNPUtils.Copy(request.UltimoContato, posrv, tamrv).Trim();

				// The text between '[' and the first '-' is passed as the contato argument. The
				// boolean result is ignored, so only a thrown exception stops the flow.
				VerificaPermissaoAtendimento(request.Empresa, request.Revenda, request.Usuario, pVendedor, ultimorevenda, request.PerguntaClienteSendoAtendido);
			}

			return result;
		}


		/// <summary>
		/// Returns true, allowing service, when BloqAtendOutroUsuario is 'N', when no other user
		/// can be read from pVendedor, or when that user is the caller's own login. A missing
		/// VeiParametro row leaves the flag null, which does not count as 'N'. Otherwise it asks
		/// the user, refuses any answer but "S", then runs the approval check and returns false.
		/// </summary>
		public bool VerificaPermissaoAtendimento(int empresa, int revenda, int usuario, string pVendedor, string contato, string perguntaClienteSendoAtend)
		{
			GerUsuarioModulo gerUsuarioApplicationService = new GerUsuarioModulo();

			var veiParametroC = new MelveLin.Veiculo.Modulo.VeiParametroModulo().ObterVeiParametro(empresa, revenda);
			char? parametroEmpresaBloqAtendOutroUsuario = veiParametroC?.BloqAtendOutroUsuario;
			var login = gerUsuarioApplicationService.RetornaLogin(usuario);
			// The user name is the text after the first '-'. For "12 - joao", pos is 3 and tam is
			// 9, so Copy is called with start 4 and length 6 before trimming. Without a dash, pos
			// is -1, which gives start 0 and length tam+1.
			var pos = pVendedor.IndexOf("-");
			var tam = pVendedor.Length;
			var usuarioAtenderCliente = CNPUtils.Copy(pVendedor, pos + 1, tam - pos).Trim();

			var mensagem = $"Cliente sendo atendido pelo usuário [{usuarioAtenderCliente}]. ";

			if (parametroEmpresaBloqAtendOutroUsuario == 'N' || string.IsNullOrEmpty(usuarioAtenderCliente) || usuarioAtenderCliente == login)
				return true;

			// An empty answer means the user has not been asked yet. A later call carrying the
			// answer reaches the checks below.
			if (string.IsNullOrEmpty(perguntaClienteSendoAtend))
			{
				var textoPergunta = $"{mensagem}Continuar?";

				var dialogConfirmacao = ConfiguracoesComunsDeDialogo.PerguntaSimNao(textoPergunta);

				throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogConfirmacao);
			}

			if (perguntaClienteSendoAtend != "S")
				throw new BeltaroException($"Atendimento continuará sendo feito pelo o usuário [{usuarioAtenderCliente}]");

			GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(empresa, revenda, contato.ToLong(), usuario, 60, null, true, 0, -1, 'P', 0, 0, 0, 0, mensagem);

			return false;
		}


		/// <summary>
		/// Returns true only when PermissaoFuncao denies function 579 to the user, the CRM
		/// parameters block contacts per client, and BloquearInclusao finds an open contact. A null
		/// parameter row disables blocking, and in every negative case mensagem is left untouched.
		/// </summary>
		public bool PossuiContatoAberto(int empresa, int revenda, int usuario, int cliente, ref string mensagem)
		{
			bool result = false;

			bool bloqueioCont = false;
			bool outrasRevendas = false;

			if (!new FuncoesGerais().PermissaoFuncao(usuario, 579, null))
			{
				var ParamRegister = new CacParametroModulo().ObterRegistroCacParametro(empresa, revenda);

				if (ParamRegister != null)
				{
					if (ParamRegister.BloqueioContatoPorCliente == 'S')
					{
						bloqueioCont = true;
						if (ParamRegister.PesqContatoOutrasRev == 'S')
						{
							outrasRevendas = true;
						}
					}
				}

				var vendedor = new FatVendedorModulo().ObterDepartamento(empresa, revenda, usuario);
				var identificacao = new GerDepartamentoModulo().ObterIdentificacaoDepartamento(empresa, revenda, vendedor);

				if (bloqueioCont)
				{
					BloquearInclusao(empresa, revenda, cliente, ref mensagem, ref result, outrasRevendas, identificacao);
				}
			}

			return result;
		}
		/// <summary>
		/// Looks for a contact of the client with SITUACAO 'A' in a department with the same
		/// identification, across all revendas when asked. A found row fills mensagem and sets
		/// result; otherwise both ref values keep their input.
		/// </summary>
		private void BloquearInclusao(int empresa, int revenda, int cliente, ref string mensagem, ref bool result, bool pesquisaEmTodasRevendas, string identificacao)
		{
			string sql = @"select CCO.REVENDA Revenda, CCO.CONTATO Contato, CCO.DTA_CONTATO DtaContato, GUS.LOGIN Login, CSC.DES_STATUS_CONTATO DesStatusContato
                         from CAC_CONTATO CCO
                              left outer join CAC_STATUS_CONTATO CSC
                           on CSC.EMPRESA = CCO.EMPRESA
                          and CSC.STATUS_CONTATO = CCO.STATUS_CONTATO,
                              GER_USUARIO GUS, GER_DEPARTAMENTO GDE
                        where CCO.EMPRESA = :empresa ";

			if (!pesquisaEmTodasRevendas)
				sql += "   and CCO.REVENDA = :revenda ";

			sql += $@"   and CCO.CLIENTE = :cliente
                          and CCO.SITUACAO = 'A'
                          and coalesce(CCO.POSVENDA,'N') = 'N'
                          and GUS.USUARIO  = CCO.USUARIO_ENCAMINHADO
                          and GDE.EMPRESA = CCO.EMPRESA
                          and GDE.REVENDA = CCO.REVENDA
                          and GDE.DEPARTAMENTO  = CCO.DEPARTAMENTO
                          and GDE.IDENTIFICACAO = :identificacao ";

			ContatoClienteModel contatoModel = DbContext.Obter<ContatoClienteModel>(sql, new
			{
				empresa,
				revenda,
				cliente,
				identificacao
			});

			if (contatoModel != null)
			{
				mensagem = $" Contato [{contatoModel.Contato}] " +
							$" Data/Hora [{contatoModel.DtaContato}] \r\n" +
							$" Usuário [{contatoModel.Login}]";

				if (pesquisaEmTodasRevendas)
					mensagem += $" Revenda [{contatoModel.Revenda}]";

				if (!string.IsNullOrEmpty(contatoModel.DesStatusContato))
					mensagem += "\r\n Status [" + contatoModel.DesStatusContato + "]";

				mensagem += "\r\n \r\n Não é possível prosseguir devido a marcação do parâmetro [Bloquear abertura de um novo contato quando o cliente já possuir um contato aberto] no menu [CRM Plus - Parâmetros - Módulo].";

				result = true;
			}
		}

	}
}
