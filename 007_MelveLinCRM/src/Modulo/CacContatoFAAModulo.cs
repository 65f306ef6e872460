/*
 * Handles sales contacts in the CRM: it lists sellers with their share of today's contacts, loads
 * the lookup lists for origin, subtype and form of contact, creates new contacts, and records
 * follow-ups, failed attempts and rescues. All SQL here runs through the inherited DbContext, and
 * most branches read per-dealership flags keyed by empresa and revenda. GravarContatoFluxoCompleto
 * opens one transaction and shares it with ValidaGravarContatoFluxo before inserting.
 * RegistrarContato and ExecutaResgate set Opcao to 4 or 1 and call PrapararGravacaoContato, which
 * writes the providence and then the rescue flags, each update in its own transaction.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;
using MelveLin.Veiculo.Modulo;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Net;

namespace MelveLin.CRM.Modulo
{
    public class CacContatoFAAModulo : BaseModulo
    {
		/// <summary>
		/// Builds the seller SQL with FuncoesGeraisUtils.MontaSQLVendedoresFAA and maps each row to
		/// CacConsultaVendedores. Both period bounds are first formatted for the current database
		/// through CNPUtils.DataHoraPSql. OpcaoFiltro and ConsideraTelefoneContatos go to the
		/// builder unchanged, and its last argument is null in this call.
		/// </summary>
		public List<CacConsultaVendedores> GetFAAVendedoresCaixa(FiltroCacConsultaVendedores pFiltro)
        {
			var banco = Conexao.BancoDados();
			var sqlConsultaVendedores = FuncoesGeraisUtils.MontaSQLVendedoresFAA(pFiltro.Empresa, pFiltro.Revenda, CNPUtils.DataHoraPSql(pFiltro.DtaInicio, banco), CNPUtils.DataHoraPSql(pFiltro.DtaFim, banco), pFiltro.OpcaoFiltro, pFiltro.ConsideraTelefoneContatos, null);

			var dadosVendedores = DbContext.ObterLista<CacConsultaVendedores>(sqlConsultaVendedores, null);

			return dadosVendedores;

		}

		/// <summary>
		/// Lists the sellers for today's window and fills each seller's PCT. The window runs from
		/// today 00:00:00 to 23:59:59 unless the dealership parameters move its start.
		/// VendedoresIndex becomes the builder's OpcaoFiltro.
		/// </summary>
		public List<CacConsultaVendedores> AtualizaUsuarios(Int32 Empresa, Int32 Revenda, Int32 VendedoresIndex = 0)
        {
			// Defaults: phone contacts are not counted and the window covers only the current day.
			// The parameter row read below may change both.
			var filtro = new FiltroCacConsultaVendedores
			{
				Empresa = Empresa,
				Revenda = Revenda,
				DtaInicio = DateTime.Now.Date,
				ConsideraTelefoneContatos = false,
				OpcaoFiltro = VendedoresIndex,
				DtaFim = DateTime.Now.Date.AddHours(23).AddMinutes(59).AddSeconds(59)
			};

			var parametros = GetParametrosListaVendedores(Empresa, Revenda);
			// With no parameter row the defaults stay. Each flag acts only when it holds 'S'; any
			// other value, blank included, keeps the default.
			if (parametros != null)
            {
				if (parametros.ContabilizaContatosTelefone == 'S')
                {
					filtro.ConsideraTelefoneContatos = true;
                }

				// Only the start moves. DtaFim stays at today 23:59:59, so a base date widens the
				// window from that date up to the end of today.
				if (parametros.UtilizaDtaBaseVendedor == 'S')
                {
					if (parametros.DtaBaseContatos != null)
                    {
						filtro.DtaInicio = parametros.DtaBaseContatos;
                    }
                }
            }

			var vendedores = GetFAAVendedoresCaixa(filtro);
			if (vendedores != null)
            {
				foreach (var vendedor in vendedores)
                {
					// A seller with no contacts for the day gets 0, which also keeps the division
					// below from running with a zero divisor.
					if (vendedor.ContatosDia == 0)
						vendedor.PCT = 0;
					else
					{
						var contatosAte = Convert.ToDouble(vendedor.ContatosAte);
						var contatosDia = Convert.ToDouble(vendedor.ContatosDia);

						// PCT is the whole-number percentage of ContatosAte over ContatosDia, cut
						// rather than rounded. For example, 2 of 3 gives 66.67, truncated to 66. 5
						// of 4 gives 125, so values above 100 are kept as they are.
						var porcentagem = (contatosAte / contatosDia) * 100;
						vendedor.PCT = Convert.ToInt32(Math.Truncate(porcentagem));
					}
				}
			}

			return vendedores;

		}

		/// <summary>
		/// Reads the three flags that shape the seller list for one empresa and revenda.
		/// AtualizaUsuarios treats a null result as no parameter row.
		/// </summary>
		public CacParametroVendedoresFAA GetParametrosListaVendedores(Int32 Empresa, Int32 Revenda)
        {
			string query =
			@"select  UTILIZA_DTA_BASE_VENDEDOR UtilizaDtaBaseVendedor,
                                            DTA_BASE_CONTATOS DtaBaseContatos, 
                                            CONTABILIZA_CONTATOS_TEL ContabilizaContatosTelefone 
                                     from CAC_PARAMETRO
                                    where EMPRESA = :Empresa
                                      and REVENDA = :Revenda";

			var dadosVendedores = DbContext.Obter<CacParametroVendedoresFAA>(query, new { Empresa, Revenda });


			return dadosVendedores;
		}

		/// <summary>
		/// Lists the traffic origins offered to a user. It first reads the user's department from
		/// FAT_VENDEDOR and binds it as :Departamento in the origin query. That query excludes
		/// origins with INATIVO_CONSULTAS 'S' and sorts by description.
		/// </summary>
		public List<CacOrigemTrafegoFAAModel> GetOrigemTrafegoFAA(Int32 Empresa, Int32 Revenda, int Usuario)
		{
			string auxFiltro = @"select DEPARTAMENTO from FAT_VENDEDOR
                                                    where EMPRESA = :Empresa
                                                      and REVENDA = :Revenda
                                                      and USUARIO = :Usuario";

			var departamentoUsuario = DbContext.ObterScalar<Int32>(auxFiltro, new { Empresa, Revenda, Usuario });

			var sqlOrigemTrafego =
							@"SELECT 
	                                        COT.EMPRESA Empresa,
	                                        COT.ORIGEM_TRAFEGO OrigemTrafego,
	                                        COT.DES_ORIGEM_TRAFEGO DesOrigemTrafego,
	                                        COT.CODIGO_H3S CodigoH3S,
	                                        COT.CODIGO_MYHONDA CodigoMyLorneren,
	                                        COT.NUMERO_ENTRADA_CHAMADA NumEntChamada,
	                                        COT.INATIVO_CONSULTAS InativoConsultas,
	                                        COT.ATIVO_PASSIVO AtivoPassivo,
	                                        COT.TIPO_MIDIA TipoMidia,
	                                        COT.SUFIXO_MIDIA SufixoMidia,
	                                        COT.DTA_INICIAL DtaInicial,
	                                        COT.DTA_FINAL DtaFinal
                                        FROM CAC_ORIGEM_TRAFEGO COT
                                        WHERE COT.EMPRESA = :Empresa
                                        AND (EXISTS (SELECT ORIGEM_TRAFEGO
                                                        FROM CAC_ORIGEM_TRAFEGO_DEPT OTD
                                                        WHERE OTD.EMPRESA = COT.EMPRESA
                                                        AND OTD.REVENDA = :Revenda
                                                        AND OTD.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO
                                                        AND OTD.DEPARTAMENTO = :Departamento
                                            OR NOT EXISTS (SELECT ORIGEM_TRAFEGO
                                                        FROM CAC_ORIGEM_TRAFEGO_DEPT OTD
                                                        WHERE OTD.EMPRESA = COT.EMPRESA
                                                        AND OTD.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO))
                                        AND COT.INATIVO_CONSULTAS <> 'S')
                                        ORDER BY COT.DES_ORIGEM_TRAFEGO ASC";

			var dadosDaMidiaR = DbContext.ObterLista<CacOrigemTrafegoFAAModel>(sqlOrigemTrafego, new
			{
				Empresa,
				Revenda,
				Departamento = departamentoUsuario
			});

			return dadosDaMidiaR;
		}

		/// <summary>
		/// Returns the subtypes of one traffic origin for the empresa. Revenda plays no part, so
		/// every dealership of the empresa gets the same list.
		/// </summary>
		public List<CacSubTipoTrafegoModel> GetSubTipoTrafegoFAA(Int32 Empresa, Int32 OrigemTrafego)
        {
			var sqlSubOrigemTrafego =
						@"select EMPRESA Empresa, ORIGEM_TRAFEGO OrigemTrafego, SUBTIPO SubTipo, DES_SUBTIPO DesSubTipo
                                            from CAC_SUBTIPO_TRAFEGO
                                        WHERE EMPRESA = :Empresa
                                            AND ORIGEM_TRAFEGO = :OrigemTrafego";

			var dadosDaSubMidia = DbContext.ObterLista<CacSubTipoTrafegoModel>(sqlSubOrigemTrafego, new { Empresa, OrigemTrafego });

			return dadosDaSubMidia;
		}

		/// <summary>
		/// Validates a quick contact and returns it as a CacContatoFAAModel; nothing in this method
		/// writes to the database. When FormataDescricao is set, the offer information and client
		/// note are appended before validation. An empty Descricao then still passes the
		/// description check, because the added labels make it non-empty.
		/// </summary>
		public CacContatoFAAModel GravarContato(Int32 Empresa, Int32 AtivoPassivo, Int32 FormaContato, Int32 VendedoresIndex, Int32 OrigemTrafego, Int32 TipoTrafego, Int32 SubTipoTrafego, Int32 Revenda, Int32 Usuario, string Descricao, bool ClienteIndicouVendedor = false, bool FormataDescricao = false, string InfoOferta = "", string ObsCliente = "")
		{
            if (FormataDescricao == true)
            {
                Descricao = $"{Descricao}\\n\\nINFORMAÇÕES DA OFERTA: {InfoOferta} \\nOBSERVAÇÃO DO CLIENTE: {ObsCliente} \\n";
            }

            ValidaçõesGravaContato(AtivoPassivo, FormaContato, OrigemTrafego, Revenda, Descricao);

            var sql =
                @"SELECT ENVIA_CONTATO_VEND_BLOQ
                                            FROM CAC_PARAMETRO 
                                            WHERE EMPRESA = :Empresa
                                            AND REVENDA = :Revenda";

            // Unless ENVIA_CONTATO_VEND_BLOQ is 'S', the chosen user must appear in today's seller
            // list and must not be busy.
            if (DbContext.ObterScalar<char>(sql, new { Empresa, Revenda }) != 'S')
            {

                // AtualizaUsuarios reruns the full seller query with the given VendedoresIndex,
                // and the match is by Usuario. A user missing from that list stops the contact.
                var usuarioVendedor = AtualizaUsuarios(Empresa, Revenda, VendedoresIndex).Find(vendedor => vendedor.Usuario == Usuario);

                if (usuarioVendedor == null)
                    throw new BeltaroException("Vendedor não encontrado");

                // Only the exact text "OCUPADO" blocks. Any other availability value passes.
                if (usuarioVendedor.Disponibilidade == "OCUPADO")
                    throw new BeltaroException("Não é possível enviar contato para vendedores ocupados!");
            }

			// Only the fields received are set. No contact number exists yet because nothing was
			// inserted.
			return new CacContatoFAAModel
			{
				Empresa = Empresa,
				Revenda = Revenda,
				Usuario = Usuario,
				FormaContato = FormaContato,
				AtivoPassivo = AtivoPassivo,
				OrigemTrafego = OrigemTrafego,
				TipoTrafego = TipoTrafego,
				SubTipoTrafego = SubTipoTrafego,
				Descricao = Descricao,
				ClienteIndicouVendedor = ClienteIndicouVendedor,
			};



		}

		/// <summary>
		/// Checks whether the client already has an open sales contact and whether the client's
		/// data meets the brand integration rules, then returns a message for the screen. Up to two
		/// yes/no answers may be needed. Each is asked for by throwing a BeltaroException that
		/// carries a dialog, and a later call with PerguntaClienteEstaLoja or
		/// PerguntaRegistroRetornoCliente filled moves past that question.
		/// </summary>
		public string ValidaGravarContatoFluxo(CacGravaContatoFluxoCompletoBaseRequest model, IDbTransaction transaction = null)
		{
			bool usouIndicacaoVendedor = false;

			bool fluxoCompleto = true;

			// True when the caller passed no transaction, despite the name. In that case this
			// method opens, commits and rolls back its own transaction. With a caller's
			// transaction it only uses it and leaves ending it to the caller.
			var isTransactionNotNull = transaction == null;

			var localTransaction = isTransactionNotNull ?
									DbContext.IniciaTransacao()
									: transaction;

			string sqlValidaContatoPosVenda = "";

			// Read with localTransaction, so this lookup takes part in the same unit of work as
			// the writes below.
			var parametroCac = new CacParametroModulo(DbContext).ObterRegistroCacParametro(model.Empresa, model.Revenda, localTransaction);

			var ConsultaClientesFaaModulo = new ConsultaClientesFaaModulo();

			string retornaMensagemCliente = "";
			try
			{
				// The whole open-contact check applies only when the dealership blocks duplicate
				// contacts per client; with any other flag value the flow is complete and only the
				// Drabetix check can still stop it.
				if (parametroCac.BloqueioContatoPorCliente == 'S')
				{
					// Finds the client's contacts that are not finished (SITUACAO other than 'F'),
					// of origin 'V', with POSVENDA null or 'N', joined to the name of the original
					// forwarded user. :Cliente, :Empresa and :Revenda are bound from the request
					// model.
					sqlValidaContatoPosVenda = @"select CC.EMPRESA Empresa, 
                               CC.REVENDA Revenda, 
                               CC.CONTATO Contato, 
                               USU.NOME Nome, 
                               USU.USUARIO Usuario, 
                               CLI.NOME NomeCliente, 
                               CC.USUARIO_ENCAMINHADO_ORIGINAL UsuarioEncaminhadoOriginal, 
                               CC.USUARIO_ENCAMINHADO UsuarioEncaminhado
                         from CAC_CONTATO CC, GER_USUARIO USU, FAT_CLIENTE CLI 
                         where CC.USUARIO_ENCAMINHADO_ORIGINAL = USU.USUARIO 
                           and CC.CLIENTE = CLI.CLIENTE 
                           and CC.SITUACAO <> 'F'
                           and CC.CLIENTE = :Cliente
                           and CC.ORIGEM = 'V'
                           and coalesce(CC.POSVENDA,'N') = 'N' 
                           and CC.EMPRESA = :Empresa";

					// Unless PesqContatoOutrasRev is 'S', the search is limited to the request's
					// revenda. With 'S' it spans every revenda of the empresa.
					if (parametroCac.PesqContatoOutrasRev != 'S')
					{
						sqlValidaContatoPosVenda += " and CC.REVENDA = :Revenda ";
					}

					// Obter maps a single row. Null means no open contact, which keeps the flow
					// complete and skips every question below.
					var statusNovoContato = DbContext.Obter<ConsultaUsuarioContato>(sqlValidaContatoPosVenda, model, localTransaction);

					fluxoCompleto = statusNovoContato == null;


					if (!fluxoCompleto)
					{
						var MensagemModal = "";

						// When the contact was forwarded to someone other than its original user,
						// the message names the current forwarded user. usouIndicacaoVendedor then
						// makes the notification and return row below address that user.
						if (statusNovoContato.UsuarioEncaminhadoOriginal != statusNovoContato.UsuarioEncaminhado)
						{
							sqlValidaContatoPosVenda = @"select USU.NOME 
                                    from GER_USUARIO USU 
                                where USU.USUARIO = :UsuarioEncaminhado";

							var nomeUsuarioEncaminhado = DbContext.ExecuteScalar<string>(sqlValidaContatoPosVenda, statusNovoContato, localTransaction);

							MensagemModal = ConsultaClientesFaaModulo.MontaMensagemClienteComContatoVeiculo(nomeUsuarioEncaminhado);
							usouIndicacaoVendedor = true;
						}
						else
						{
							MensagemModal = ConsultaClientesFaaModulo.MontaMensagemClienteComContatoVeiculo(statusNovoContato.Nome);
						}

						retornaMensagemCliente += MensagemModal;

						// The questions are asked only when the registering user is not the
						// contact's original forwarded user. That user goes straight to the
						// permission check.
						if (model.Usuario != statusNovoContato.Usuario)
						{
							// First question. An empty answer stops here with a confirmation
							// dialog carrying the message built so far. "S" sends a notification,
							// and any other non-empty answer moves on without one.
							if (string.IsNullOrEmpty(model.PerguntaClienteEstaLoja))
							{
								retornaMensagemCliente += "\r\n\r\nDeseja notificar o vendedor?";

								throw new BeltaroException(
										"Operação necessita de confirmação",
										"",
										null,
										208,
										"",
										 ConfiguracoesComunsDeDialogo.PerguntaSimNao(
											retornaMensagemCliente,
											null,
											null,
											new { PerguntaClienteEstaLoja = model.PerguntaClienteEstaLoja }
											)
									);
							}
							else if (model.PerguntaClienteEstaLoja == "S")
							{
								// The notification goes to the redirected user when there is one,
								// otherwise to the original user. It is written inside
								// localTransaction.
								new GravaContatoPosVenda(DbContext).GravaMensagem(model.Usuario, usouIndicacaoVendedor ? statusNovoContato.UsuarioEncaminhado : statusNovoContato.Usuario, "CLIENTE NA LOJA", retornaMensagemCliente, localTransaction);
								retornaMensagemCliente = retornaMensagemCliente + "\r\nNotificação enviada com sucesso para o vendedor.";
							}

							// Second question, reached only after the first has an answer: whether
							// this is a returning client. "S" records a row in
							// CAC_CONTATO_RETORNO, and any other non-empty value records nothing.
							if (string.IsNullOrEmpty(model.PerguntaRegistroRetornoCliente))
							{
								var question = $"O registro é de um retorno de cliente?";

								throw new BeltaroException(
										"Operação necessita de confirmação",
										"",
										null,
										209,
										"",
										 ConfiguracoesComunsDeDialogo.PerguntaSimNao(
											question,
											null,
											null,
											new { PerguntaRegistroRetornoCliente = model.PerguntaRegistroRetornoCliente }
											)
									);
							}
							else if (model.PerguntaRegistroRetornoCliente == "S")
							{

								// The new ID is the table's highest ID plus one, read in the same
								// transaction. With IDs up to 41 the row gets 42, and an empty
								// table gives 1 through the coalesce.
								sqlValidaContatoPosVenda = "select coalesce(max(ID),0) + 1 FROM CAC_CONTATO_RETORNO ";
								var id = DbContext.ObterScalar<Int64>(sqlValidaContatoPosVenda, new Object(), localTransaction);

								sqlValidaContatoPosVenda = @"insert into CAC_CONTATO_RETORNO 
                                                (ID, EMPRESA, REVENDA, CONTATO, USUARIO_REGISTRO, USUARIO_ENCAMINHADO, DTA_REGISTRO) 
                                         values
                                                 (:Id, :Empresa, :Revenda, :Contato, :Usuario, :UsuarioEncaminhado, :DtaRegistro)";

								// The return row points at the existing contact, not a new one. It
								// stores the same user the notification addresses and DateTime.Now
								// as DTA_REGISTRO.
								DbContext.Execute(sqlValidaContatoPosVenda,
									new
									{
										id,
										statusNovoContato.Empresa,
										statusNovoContato.Revenda,
										statusNovoContato.Contato,
										Usuario = model.Usuario,
										UsuarioEncaminhado = usouIndicacaoVendedor ? statusNovoContato.UsuarioEncaminhado : statusNovoContato.UsuarioEncaminhadoOriginal,
										DtaRegistro = DateTime.Now
									},
									localTransaction
								);


							}
						}

						// Whenever an open contact exists, and after any answers, the user still
						// needs permission function 579 to continue. Without it the message is
						// thrown inside the try. With an owned transaction, that also rolls back a
						// notification or return row written above.
						fluxoCompleto = new MelveLin.Geral.FuncoesGerais().PermissaoFuncao(model.Usuario, 579, null);

						if (!fluxoCompleto)
						{
							throw new BeltaroException(MensagemModal + "\r\nUsuario não possui a função 579");
						}

					}
				}
				else
				{
					fluxoCompleto = true;
				}


				// The brand checks run only when the flow is still complete. Both the brand and
				// the Drabetix parameter must agree; see VerificarMarcaUsoDrabetix.
				if (fluxoCompleto && VerificarMarcaUsoDrabetix(model.Empresa, model.Revenda, localTransaction))
				{
					// Problems are collected as comma-ended fragments and shown together in one
					// message at the end.
					string ListaMensagemErro = "";

					// The query joins FAT_PESSOA_FISICA and FAT_PESSOA_JURIDICA by client. For a
					// company (FISJUR 'J') CPFCNPJ takes the CNPJ column, otherwise the CPF.
					var sqlDadosClienteGeral = @"SELECT FC.TELEFONE Telefone, 
	                                     FC.CELULAR Celular, 
	                                     FC.E_MAIL_CASA EmailCasa, 
	                                     FC.E_MAIL_TRABALHO EmailTrabalho,
                                         FC.FISJUR FJ,
	                                     CASE 
		                                     WHEN FC.FISJUR = 'F' THEN CAST(PF.CPF AS VARCHAR(14))
			                                 WHEN FC.FISJUR = 'J' THEN PJ.CGC ELSE COALESCE(CAST(PF.CPF AS VARCHAR(14)), PJ.CGC)
			                                 END AS CPFCNPJ
                                     FROM FAT_CLIENTE FC
	                                     LEFT JOIN FAT_PESSOA_FISICA PF ON PF.CLIENTE = FC.CLIENTE
	                                     LEFT JOIN FAT_PESSOA_JURIDICA PJ ON PJ.CLIENTE = FC.CLIENTE
                                     WHERE FC.CLIENTE = :Cliente";

					// The client row must exist here, because the checks below read its fields
					// directly.
					var dadosClienteGeral = DbContext.Obter<DadosCliente>(sqlDadosClienteGeral, new { Cliente = model.Cliente }, localTransaction);

					// Phone numbers are measured by the digit count of their text form. 987654321
					// has 9 digits and passes; 1987654321 has 10 and is reported. A null value is
					// not checked.
					if (dadosClienteGeral.Telefone.HasValue && (dadosClienteGeral.Telefone.ToString().Length > 9))
					{
						ListaMensagemErro += "Número de Telefone excedeu o limite de caracteres(Permitido 9 caracteres),";
					}

					if (dadosClienteGeral.Celular.HasValue && (dadosClienteGeral.Celular.ToString().Length > 9))
					{
						ListaMensagemErro += "Número de Celular excedeu o limite de caracteres(Permitido 9 caracteres),";
					}

					// Email_Valido judges the format first. Only an address it accepts is then
					// scanned for repeated '@'.
					if (!CNPUtils.Email_Valido(dadosClienteGeral.EmailCasa))
					{
						ListaMensagemErro += "E-mail de Casa em Formato Inválido,";
					}
					else
					{
						bool arrow = false;
						var emailCasa = dadosClienteGeral.EmailCasa;
						// Each '@' after the first appends the message once more. So "a@b@c" adds
						// it once, and "a@b@c@d" adds it twice.
						for (int i = 0; i < emailCasa.Length; i++)
						{
							if (emailCasa[i] == '@')
							{
								if (!arrow)
								{
									arrow = true;
								}
								else
								{
									ListaMensagemErro += "E-mail de Casa em Formato Inválido,";
								}
							}
						}
					}

					// The same two-step check as for the home address, applied to the work
					// address.
					if (!CNPUtils.Email_Valido(dadosClienteGeral.EmailTrabalho))
					{
						ListaMensagemErro += "E-mail do Trabalho em Formato Inválido,";
					}
					else
					{
						bool arrow = false;
						var emailTrabalho = dadosClienteGeral.EmailTrabalho;
						for (int i = 0; i < emailTrabalho.Length; i++)
						{
							if (emailTrabalho[i] == '@')
							{
								if (!arrow)
								{
									arrow = true;
								}
								else
								{
									ListaMensagemErro += "E-mail do Trabalho em Formato Inválido,";
								}
							}
						}
					}

					// A null or blank CPFCNPJ is skipped. Only non-blank documents are validated.
					if (!string.IsNullOrEmpty(dadosClienteGeral.CPFCNPJ?.Trim()))
					{
						// FJ picks the document type. "J" is validated as a CNPJ and any other
						// value as a CPF, matching the CASE in the query that chose the column.
						if (dadosClienteGeral.FJ.Equals("J"))
						{
							if (!(CNPUtils.CGCValido(dadosClienteGeral.CPFCNPJ.Trim())))
							{
								ListaMensagemErro += "CNPJ informado não é válido.";
							}
						}
						else if (!(CNPUtils.CPFValido(dadosClienteGeral.CPFCNPJ.Trim())))
						{
							ListaMensagemErro += "CPF informado não é válido.";
						}
					}

					// Any collected problem blocks the flow with a single message listing them
					// all.
					if (!string.IsNullOrEmpty(ListaMensagemErro))
					{
						throw new BeltaroException("Atenção\\r\\n Essa empresa utiliza o Processo DrabeTix Dealer Integration.\\r\\n Conferir os campos abaixo: \\r\\n " + CNPUtils.FiltroVirgula(ListaMensagemErro));
					}
				}




				// Commits only a transaction this method opened. A caller's transaction is
				// committed by the caller.
				if (transaction == null)
				{
					DbContext.CommitTransaction(localTransaction);
				}
			}
			catch (Exception)
			{
				// Every exception, the confirmation dialogs included, rolls back an owned
				// transaction and is rethrown as is, so the dialog data reaches the screen.
				if (transaction == null)
				{
					DbContext.RollbackTransaction(localTransaction);
				}
				throw;
			}
			// Reached only when no check threw. The text ends with the ready line, after any notes
			// about the existing contact and the notification.
			retornaMensagemCliente = retornaMensagemCliente + "\r\nCliente pronto para Incluir Contato";

			return retornaMensagemCliente;
		}

		/// <summary>
		/// Creates a sales contact and updates the chosen seller in one transaction, returning the
		/// contact number and two hints for the screen. The duplicate-client check, field
		/// validation and seller check must all pass before NovoContato runs. An exception inside
		/// the try rolls everything back, including rows written by ValidaGravarContatoFluxo.
		/// </summary>
		public RetornaContatoFluxoCompleto GravarContatoFluxoCompleto(CacGravaContatoFluxoCompletoRequest model)
		{

            RetornaContatoFluxoCompleto Retorno = new RetornaContatoFluxoCompleto();
            IDbTransaction transaction = DbContext.IniciaTransacao(); ;

			string sql = "";

			var parametroCac = new CacParametroModulo(DbContext).ObterRegistroCacParametro(model.Empresa, model.Revenda, transaction);

			// The vehicle parameters supply the contact type and subtype for NovoContato. When
			// they are absent, the first step of the try stops the flow.
			var veiParametroModulo = new VeiParametroModulo(DbContext).ObterVeiParametro(model.Empresa, model.Revenda, transaction);
			var ConsultaClientesFaaModulo = new ConsultaClientesFaaModulo();

			string retornaMensagemCliente = "";
			try
			{
                if (veiParametroModulo == null)
                {
                    throw new BeltaroException("Parâmetros de veículos não cadastrados.");
                }

				// The duplicate-client check runs only when blocking is on and the request asks
				// for the full flow, so its brand data checks are skipped otherwise as well. It
				// shares this transaction, so a notification or return row it writes commits or
				// rolls back with the new contact.
				if (parametroCac.BloqueioContatoPorCliente == 'S' && model.FluxoCompleto)
				{
					ValidaGravarContatoFluxo(model, transaction);
				}

				ValidaçõesGravaContato(
						 model.AtivoPassivo,
						 model.FormaContato,
						 model.OrigemTrafego,
						 model.Revenda,
						 model.DescricaoNovoContato
						);

				sql =
					@"SELECT ENVIA_CONTATO_VEND_BLOQ
                                            FROM CAC_PARAMETRO 
                                            WHERE EMPRESA = :Empresa
                                            AND REVENDA = :Revenda";

				// Read as char?, so a missing parameter row yields null. Null differs from 'S' and
				// leads to the seller check.
				if (DbContext.ObterScalar<char?>(sql, model, transaction) != 'S')
				{

					// The seller is matched by UsuarioVendedorEscolhido, the user receiving the
					// contact, not by the user registering it.
					var usuarioVendedor = AtualizaUsuarios(model.Empresa, model.Revenda, model.VendedoresIndex).Find(vendedor => vendedor.Usuario == model.UsuarioVendedorEscolhido);

					if (usuarioVendedor == null)
						throw new BeltaroException("Vendedor não encontrado");

					if (usuarioVendedor.Disponibilidade == "OCUPADO")
						throw new BeltaroException("Não é possível enviar contato para vendedores ocupados!");

				}

				var origemTrafego = "V"; // ORIGEM -> [V-Venda, S-Posvenda]

				// AtivoPassivo 0 maps to "A". Any other value, 1 included, maps to "P".
				var ativoPassivo = "P";
				if (model.AtivoPassivo == 0)
					ativoPassivo = "A";

				// The registering user must be a seller with a department above zero in this
				// revenda. That department is passed to NovoContato.
				var depto = new MelveLin.Faturamento.Modulo.FatVendedorModulo(DbContext).ObterDepartamento(model.Empresa, model.Revenda, model.Usuario, transaction);
				if (depto <= 0)
					throw new BeltaroException("Vendedor não associado ao usuário ativo na revenda selecionada! Para incluir novos contatos, o usuário deve estar cadastrado como vendedor.");

				// NovoContato receives this transaction and returns the contact number. That
				// number keys every update below and is returned to the caller. The client id goes
				// through its text form and ToInt.
				var contato = new CacContatoModulo(DbContext).NovoContato(
							"A",
							model.DescricaoNovoContato,
							ativoPassivo,
							origemTrafego,
							depto,
							veiParametroModulo.TipoContato,
							veiParametroModulo.SubTipoContato,
							model.Usuario,
							model.UsuarioVendedorEscolhido,
							model.Cliente.ToString().ToInt(),
							model.FormaContato,
							model.OrigemTrafego,
							model.Empresa,
							model.Revenda,
							-1,
							"0",
							"",//fone
							"",
							-1,
							-1,
							false,
							false,
							transaction: (DbTransaction)transaction,
							idLeadRennotia: model.IdLeadRennotia
						);

                Retorno.Empresa = model.Empresa;
                Retorno.Revenda = model.Revenda;
                Retorno.Contato = contato;

				// ATUALIZA CONTATO CTI
				var CTIModulo = new CentralTelefonicaModulo(DbContext);
				// The telephony module is called only when it reports a call id. It then links the
				// contact inside this transaction.
				if (!string.IsNullOrEmpty(CTIModulo.IDChamada))
				{
					CTIModulo.AtualizaContato(contato, "", "", transaction);
				}
				// ATUALIZA CONTATO CTI

				if (model.ClienteIndicouVendedor == 'S')
				{
					sql = @"update CAC_CONTATO 
                               set CLIENTE_INDICOU_VENDEDOR = 'S'
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato";

					DbContext.Execute(sql, new { model.Empresa, model.Revenda, Contato = contato }, transaction);
				}

				if (model.TipoTrafego != null)
				{
					sql = @"update CAC_CONTATO 
                                   set TIPO_TRAFEGO = :TipoTrafego
                                where EMPRESA = :Empresa
                                   and REVENDA = :Revenda
                                   and CONTATO = :Contato";

					DbContext.Execute(sql, new { model.Empresa, model.Revenda, Contato = contato, model.TipoTrafego }, transaction);
				}


				if (model.SubTipoTrafego != null)
				{
					sql = @"update CAC_CONTATO 
                               set SUBTIPO_TRAFEGO = :SubTipoTrafego
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato";

					DbContext.Execute(sql, new { model.Empresa, model.Revenda, Contato = contato, model.SubTipoTrafego }, transaction);
				}

				// Clears DTA_LIBERACAO on the chosen seller's row and records this contact in
				// CONTATO_FLUXO_LOJA.
				sql = @"update FAT_VENDEDOR 
                             set DTA_LIBERACAO = null, 
                                 CONTATO_FLUXO_LOJA = :Contato
                           where EMPRESA = :Empresa
                             and REVENDA = :Revenda
                             and USUARIO = :UsuarioVendedorEscolhido";

				DbContext.Execute(sql, new { model.Empresa, model.Revenda, model.UsuarioVendedorEscolhido, Contato = contato }, transaction);

				sql = @"select UTILIZA_WCD   
                             from LANRERIA_PARAMETRO 
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda";

				// When the LANRERIA parameter uses WCD, the caller is told to open the interest screen
				// next.
				if (DbContext.ExecuteScalar<string>(sql, model, transaction) == "S")
				{
					Retorno.IncluirInteresse = true;
				}

				// When users forward a contact to themselves, the screen is told to open the
				// contact schedule.
				if (model.Usuario == model.UsuarioVendedorEscolhido)
				{
					Retorno.AbreAgendaContato = true;
				}

				Retorno.RetornoMensagemCliente = retornaMensagemCliente + "\r\nContato encaminhado com sucesso!";

				DbContext.CommitTransaction(transaction);
				return Retorno;

			}
			catch (Exception)
			{

				// FazRollback undoes the insert and every update, and the original exception is
				// rethrown.
				DbContext.FazRollback(transaction);
				throw;
			}


		}

		public bool VerificarMarcaUsoDrabetix(int empresa, int revenda, IDbTransaction transaction = null)
        {
			// The brand comes from GerRevendaModulo's parameterless constructor, not from the
			// empresa/revenda arguments; only the Drabetix DI flag uses those arguments.
			var Marca = new GerRevendaModulo().Marca;

			var utilizaDrabetixDI = new MelveLin.Fabrica.Drabetix.Modulo.NisParametroModulo(DbContext).UtilizaDrabetixDi(empresa, revenda, transaction);
			// Both conditions must hold. A matching brand without the integration flag, or the
			// flag with another brand, returns false.
			var retorno = Marca == "NISS" && utilizaDrabetixDI;

			return retorno;

		}

		/// <summary>
		/// Gathers every failing field into one ExceptionList so all problems appear together, then
		/// passes the list to RaiseBeltaroException with HTTP 412 Precondition Failed. Numeric
		/// fields fail only below zero: 0 is accepted and -1 is reported.
		/// </summary>
		public void ValidaçõesGravaContato(int AtivoPassivo, int FormaContato, int OrigemTrafego, int Revenda, string Descricao)
        {
			ExceptionList erros = new ExceptionList();

			if (string.IsNullOrEmpty(Descricao))
			{
				erros.AddMessage("Preencha a descrição do contato para continuar!");
			}

			if (AtivoPassivo < 0)
			{
				erros.AddMessage("Selecione a iniciativa para continuar!");
			}

			if (FormaContato < 0)
			{
				erros.AddMessage("Selecione uma forma de contato para continuar!");
			}

			if (OrigemTrafego < 0)
			{
				erros.AddMessage("Preencha a origem de tráfego (mídia) para continuar!");
			}

			if (Revenda < 0)
			{
				erros.AddMessage("Preencha a revenda para continuar!");
			}

			erros.RaiseBeltaroException(HttpStatusCode.PreconditionFailed, null);
		}

		/// <summary>
		/// Lists only forms that have a TIPO_FORMA_CONTATO, sorted by description.
		/// RegistraSemContato uses this list to validate the chosen form and to read its type.
		/// </summary>
		public List<CacFormaContatoModel> GetFormaContato(int Empresa)
		{
			string sql =
						@"select EMPRESA empresa, FORMA_CONTATO formaContato, DES_FORMA_CONTATO desFormaContato, TIPO_FORMA_CONTATO tipoFormaContato
                                                     from CAC_FORMA_CONTATO 
			                                         where TIPO_FORMA_CONTATO is not null
			                                         AND EMPRESA = :Empresa
			                                         ORDER BY DES_FORMA_CONTATO ASC";

			List<CacFormaContatoModel> dadosDaFormaDeContato = DbContext.ObterLista<CacFormaContatoModel>(sql, new { Empresa = Empresa });

			return dadosDaFormaDeContato;

		}

		/// <summary>
		/// Shows the discard tab only to users with permission function 578.
		/// </summary>
		public bool ExibirAbaDescarte(int Usuario)
		{
			FuncoesGerais funcoesGerais = new FuncoesGerais();
			return funcoesGerais.PermissaoFuncao(Usuario, 578);
		}

		/// <summary>
		/// Builds the labels and switches of the register tab. Defaults are set first. They are
		/// then changed by the LANRERIA flag, by the contact's RESGATE value, by a parameter and by
		/// a permission check.
		/// </summary>
		public AbaRegistrarContatoModel CarregarAbaRegistrarContato(Int32 Empresa, Int32 Revenda, Int32 Usuario, long Contato)
		{
			AbaRegistrarContatoModel retorno = new AbaRegistrarContatoModel
			{
				UsarLANRERIA = false,
				LabelBtnResgate = "Resgate",
				ExibirBtnResgate = true,
				LabelGrupoData = "Agendar Horário",
				LabelCampoData = "Novo Contato",
				HabilitaAlterarEncaminhado = false,
				ExibirMotivo = true,
				ExibirDescricaoMotivo = false,
				BtnResgateEnabled = false
			};

			string selectRegistro =
								@"select RESGATE from CAC_CONTATO 
                                   where EMPRESA = :Empresa
                                     and REVENDA = :Revenda
                                     and CONTATO = :Contato";

			// Read as char?, so a contact whose RESGATE is null counts as not in rescue. Only 'S'
			// marks a rescue.
			var tipoRetorno = DbContext.ObterScalar<char?>(selectRegistro, new { Empresa, Revenda, Contato });

			var ehResgate = false;
			if (tipoRetorno.HasValue)
			{

				if (tipoRetorno == 'S')
				{
					ehResgate = true;
				}
			}


			MelveLin.Fabrica.Ralretor.Modulo.LanreriaParametroModulo parametroLANRERIA = new MelveLin.Fabrica.Ralretor.Modulo.LanreriaParametroModulo();
			// LANRERIA dealerships with WCD rename rescue to "Perseguição". For a contact already in
			// rescue, the rescue button is hidden and the date field becomes optional.
			if (parametroLANRERIA.UtilizaWCD(Empresa, Revenda))
			{
				retorno.UsarLANRERIA = true;
				retorno.LabelBtnResgate = "Perseguição";
			}

			if (ehResgate)
			{
				retorno.ExibirBtnResgate = false;
				retorno.LabelGrupoData = "Data Agendada Visita do Cliente";
				retorno.LabelCampoData = "Preenchimento Opcional";
			}

			var cacParamentros = new CacParametroModulo();

			// CacParametroModulo is built without DbContext here, and the record is read with no
			// transaction. The rescue button is enabled only when HabilitarResgate is 'S'.
			retorno.BtnResgateEnabled = cacParamentros.ObterRegistroCacParametro(Empresa, Revenda, null).HabilitarResgate == 'S';
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            // Permission function 804 decides whether the forwarded user may be changed on this
            // tab.
            retorno.HabilitaAlterarEncaminhado = funcoesGerais.PermissaoFuncao(Usuario, 804);

			return retorno;

		}

		public bool HabilitarMarcaConcorrente(int empresa, int revenda, int motivo)
		{
            bool exibirMarcas = false;
            var DadosRevenda = new GerRevendaModulo(empresa, revenda);

            var marca = DadosRevenda.Marca;
            // Competitor brands are shown only for RALRETOR, CHRY and JEEP dealerships, and only when
            // the reason's CODIGO_MYHONDA is 19 or 21.
            if (marca == "RALRETOR" || marca == "CHRY" || marca == "JEEP")
            {
                var sqlMotivoVW = @"SELECT GM.CODIGO_MYHONDA 
                                   FROM GER_MOTIVO GM 
                                   WHERE GM.EMPRESA = :empresa
                                     AND GM.REVENDA = :revenda
                                     AND GM.MOTIVO  = :motivo ";

                var codigoMyLornerenMotivo = DbContext.ObterScalar<int?>(sqlMotivoVW, new { empresa, revenda, motivo });

                // A null code leaves the default false. A brand outside the three codes in the
                // condition never runs the query.
                if (codigoMyLornerenMotivo != null)
                {
                    exibirMarcas = (codigoMyLornerenMotivo == 19 || codigoMyLornerenMotivo == 21);
                }
            }
            return exibirMarcas;

		}

        /// <summary>
        /// Records a failed call attempt on a contact. It checks interest, the chosen reason and
        /// the form of contact, and calls CacIntegraCrmGM when VerificaIntegracao approves. It then
        /// replaces the contact's last providence with a new attempt and, for the listed brand
        /// codes, reports the attempt through LanreriaParametroModulo.
        /// </summary>
        public void RegistraSemContato(GravarSemContatoRequest pFiltro)
        {
            int TipoContato = 0;

            var CacProvidenciaModulo = new CacProvidenciaModulo();
            var DadosRevenda = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda);

            var marca = DadosRevenda.Marca;
            var tipoMarca = DadosRevenda.TipoMarca;

            // Called with validaRotinaRegistrarSemInteresse false, so a contact without interest
            // throws when interest is mandatory, RENNOTIA included. The method does nothing when this
            // check returns false.
            if (this.VerificaInteresseContato(pFiltro.Empresa, pFiltro.Revenda, Convert.ToInt32(pFiltro.Contato), false))
            {
                var itensRadioBoxNaoLigar = new CacContatoRadioButtons().ItensRadioClienteSemContato;
                // The reason must be one of the radio options. The same value picks the message
                // text in BuscaMensagemSemContato.
                if (!itensRadioBoxNaoLigar.Exists(item => item.Valor == pFiltro.MotivoSemContato))
                {
                    throw new BeltaroException("Selecione uma das opções para registrar o evento!");
                }
                else
                {
                    
                    List<CacFormaContatoModel> formasContato = GetFormaContato(pFiltro.Empresa);
                    this.VerificaFormaContato(pFiltro.FormaContato, formasContato);

                    // tipoFormaContato can be null when the form is missing from the list. The LANRERIA
                    // branch below reads it without a check.
                    var tipoFormaContato = formasContato.Find(fc => fc.formaContato == pFiltro.FormaContato);

                    // A next-contact date is required before anything is written.
                    if (pFiltro.DtaProxContato == null)
                        throw new BeltaroException("Informe a Data e Hora do próximo contato para gravar a providência");


                    // With a contact number of zero or less, nothing else happens and the method
                    // returns without error.
                    if (pFiltro.Contato > 0)
                    {
                        // An integration failure is rethrown as a BeltaroException carrying only
                        // the original message. The providence below is then not written.
                        if (CacIntegraCrmGM.VerificaIntegracao(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato))
                        {
                            try
                            {
                                CacIntegraCrmGM.FazIntegracao(new CacFazIntegracaoGM
                                {
                                    empresa = pFiltro.Empresa,
                                    revenda = pFiltro.Revenda,
                                    contato = pFiltro.Contato,
                                    metodo = 4,
                                    motivoGM = pFiltro.MotivoCrmGm,
                                    opcao = false,
                                    fecha = false,
                                    veiculoNovo = false
                                });
                            }
                            catch (Exception ex)
                            {
                                throw new BeltaroException(ex.Message, (StackTrace)null, null);
                            }
                        }

                        var temResgate = this.BuscaTemResgateAposRegistroVendedor(pFiltro.Empresa, pFiltro.Revenda, marca);

                        if (marca == "VW")
                        {
                            temResgate = true;
                        }

                        var msgDescricao = this.BuscaMensagemSemContato(pFiltro.MotivoSemContato);

                        if (pFiltro.Contato > 0)
                        {
                            // Dates before today's midnight are rejected. Any time today is
                            // accepted, even one already past.
                            if (DateTime.Compare(pFiltro.DtaProxContato.Value, DateTime.Now.Date) < 0)
                                throw new BeltaroException("Data informada para o próximo contato não válida!");

                            // The contact's last providence is removed before the new one is
                            // added, so the attempt replaces it. Its decimal id is converted to
                            // int for RemoveProvidencia.
                            decimal ultimoContatoToCancel = CacProvidenciaModulo.RetornaUltimaProvidenciaContato(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato);
                            CacProvidenciaModulo.RemoveProvidencia(pFiltro.Empresa, pFiltro.Revenda, Convert.ToInt32(pFiltro.Contato), Convert.ToInt32(ultimoContatoToCancel));

                            bool contatoEmResgate = this.BuscaContatoEmResgate(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato);

                            DateTime? proxContato = pFiltro.DtaProxContato;

                            // For a contact in rescue when rescue follow-up is on, the new
                            // providence carries no date. The date is kept instead in
                            // PROXIMO_CONTATO_PERSEGUIDORA by the update below.
                            if (contatoEmResgate && temResgate)
                            {
                                proxContato = null;
                            }

                            // The description joins the failure text from BuscaMensagemSemContato,
                            // the fixed note "Nova tentativa agendada." and the user's own text.
                            // The registering user is both author and forwarded user.
                            CacProvidenciaModulo.IncluirProvidencia(pFiltro.Empresa, pFiltro.Revenda,
                                    Convert.ToInt32(pFiltro.Contato), pFiltro.Usuario, pFiltro.Usuario, pFiltro.FormaContato,
                                    pFiltro.FormaContato, msgDescricao + " Nova tentativa agendada. \n " + pFiltro.DescProvidencia,
                                    proxContato, -1, true, "N", "S", "N", "M", null, null);

                            if (contatoEmResgate)
                            {
                                // With apenasProximoContato true, only
                                // PROXIMO_CONTATO_PERSEGUIDORA changes; the rescue flag and
                                // rescuer stay as they were. The 0 passed as user is not used by
                                // that statement.
                                this.AtualizaCacContatoResgate(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, 0, pFiltro.DtaProxContato.Value, true);
                            }

                            if (marca == "RALRETOR" || marca == "CHRY" || marca == "JEEP")
                            {
                                // For LANRERIA brands a form with type "3" is reported as motive 1 and
                                // every other type as motive 2, under status code 2.
                                if (tipoFormaContato.tipoFormaContato == "3")
                                {
                                    TipoContato = 1;
                                }
                                else
                                {
                                    TipoContato = 2;
                                }
                                MelveLin.Fabrica.Ralretor.Modulo.LanreriaParametroModulo LanreriaParametroModulo = new MelveLin.Fabrica.Ralretor.Modulo.LanreriaParametroModulo();
                                MelveLin.DTO.Models.Fabrica.Ralretor.VeiAtualizaCRMFCAModel dadosLANRERIA = new MelveLin.DTO.Models.Fabrica.Ralretor.VeiAtualizaCRMFCAModel
                                {
                                    Empresa = pFiltro.Empresa,
                                    Revenda = pFiltro.Revenda,
                                    Contato = pFiltro.Contato,
                                    CodigoStatus = 2,
                                    Usuario = pFiltro.Usuario,
                                    Descricao = msgDescricao,
                                    CodigoMotivo = TipoContato
                                };
                                LanreriaParametroModulo.AtualizaCRMFCA(dadosLANRERIA);
                            }
                        }
                        else
                        {
                            throw new BeltaroException("Esta opção deve ser utilizada somente para contatos ativo!");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only for RESGATE 'S'. Any other stored value counts as not in rescue.
        /// </summary>
        public Boolean BuscaContatoEmResgate(Int32 Empresa, Int32 Revenda, Int64 Contato)
        {
            string sql = @"select RESGATE 
                                    from CAC_CONTATO 
                                        where EMPRESA = :Empresa
                                        and REVENDA = :Revenda
                                        and CONTATO = :Contato";

            char retResgateContato = DbContext.ObterScalar<char>(sql, new { Empresa, Revenda, Contato });

            return retResgateContato == 'S';
        }
        /// <summary>
        /// Appends the reason to a fixed prefix. For example, 3 gives "Tentativa de contato não
        /// sucedida: telefone não atende.". A value outside 0 to 4 leaves only the prefix, ending
        /// in ": ".
        /// </summary>
        public string BuscaMensagemSemContato(int MotivoSemContato)
        {
            var retMensagem = "Tentativa de contato não sucedida: ";

            switch (MotivoSemContato)
            {
                case 0:
                    retMensagem += "telefone ocupado.";
                    break;

                case 1:
                    retMensagem += "telefone desligado.";
                    break;

                case 2:
                    retMensagem += "telefone não existe.";
                    break;

                case 3:
                    retMensagem += "telefone não atende.";
                    break;

                case 4:
                    retMensagem += "não responde e-mail.";
                    break;
            }

            return retMensagem;
        }

        /// <summary>
        /// Registers a follow-up on a contact. It checks the date limit for one brand, calls the
        /// integration, then verifies interest, day limit, questionnaire, test drive, reason and
        /// form of contact. It then sets Opcao 4 and hands the request to PrapararGravacaoContato.
        /// When VerificaInteresseContato returns false, nothing is recorded and no error is raised.
        /// </summary>
        public void RegistrarContato(GravarContatoRequest pFiltro)
        {
            var DadosRevenda = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda);
            var marca = DadosRevenda.Marca;

            // For RENNOTIA the next contact must come before today plus the days for the client's
            // class. With 0 days, any time from now on is rejected. The time of day is kept, so a
            // date on the last day that is later than the current time also fails.
            if (marca == "RENNOTIA")
            {
                var quantidadeDias = QuantidadeMaxDiasProxContatoRENNOTIA(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato);
                // With 7 days and the current time at 10:00, a date 7 days ahead at 09:59 passes
                // and one at 10:00 fails.
                var maxDate = DateTime.Now.AddDays(quantidadeDias);
                if(pFiltro.DataHoraLigar >= maxDate)
                {
                    throw new BeltaroException($"Informe uma data menor que {maxDate.ToString("dd/MM/yyyy")}");
                }
            }

            // The integration is called before the interest check, with motivoGM -1. Its failures
            // are rewrapped with the message only.
            if (CacIntegraCrmGM.VerificaIntegracao(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato))
            {
                try
                {
                    CacIntegraCrmGM.FazIntegracao(new CacFazIntegracaoGM
                    {
                        empresa = pFiltro.Empresa,
                        revenda = pFiltro.Revenda,
                        contato = pFiltro.Contato,
                        metodo = 4,
                        motivoGM = -1,
                        opcao = false,
                        fecha = false,
                        veiculoNovo = false
                    });
                }
                catch (Exception ex)
                {
                    throw new BeltaroException(ex.Message, (StackTrace)null, null);
                }
            }

            if (this.VerificaInteresseContato(pFiltro.Empresa, pFiltro.Revenda, Convert.ToInt32(pFiltro.Contato), true))
            {
                var CacProvidenciaModulo = new CacProvidenciaModulo();
                // DataHoraLigar must be present, because its value is read directly for the
                // day-limit check.
                CacProvidenciaModulo.ValidarLimiteDiasProximoContato(pFiltro.Empresa, pFiltro.Revenda, pFiltro.DataHoraLigar.Value);

                // Questionnaire answers are loaded for the whole client and filtered to this
                // contact inside VerificaQuestionarioPadrao.
                List<AtualizaQuestionarioResult> resultQuestionario = this.BuscaQuestionariosContato(pFiltro.Cliente);
                CacParametrosResult resultParamQuestionario = this.BuscaCacParametros(pFiltro.Empresa, pFiltro.Revenda);

                this.VerificaQuestionarioPadrao(pFiltro, resultQuestionario, resultParamQuestionario);
                this.VerificaRegistroTestDrive(pFiltro, resultParamQuestionario, marca == "VW");

                if (resultParamQuestionario.ObrigaMotivoNaoVenda && pFiltro.MotivoNaoVenda == null)
                    throw new BeltaroException("Necessário informar o motivo de não fechamento do negócio.");

                this.VerificaFormaContato(pFiltro.FormaContato);

                // Opcao 4 selects the register path in PrapararGravacaoContato.
                pFiltro.Opcao = 4;

                // ResgateRespostaAberta is passed as resgatePropostaAberta. usaLANRERIA and
                // IdChamada keep their defaults, so there is no telephony update and the default
                // rescue wording applies.
                this.PrapararGravacaoContato(pFiltro, marca, resultParamQuestionario.ResgateRespostaAberta);
            }
		}

        /// <summary>
        /// Rejects form 0, and, when a non-empty list is given, any form missing from it. A null or
        /// empty list means only the zero check. So form 9 passes with no list but fails against a
        /// list holding forms 3 and 5.
        /// </summary>
        public void VerificaFormaContato(int FormaContato, List<CacFormaContatoModel> formasContato = null)
        {
            bool isFormaContatoValida = formasContato != null && formasContato.Count > 0;

            if (FormaContato == 0 || (isFormaContatoValida && !formasContato.Exists(fc => fc.formaContato == FormaContato)))
                throw new BeltaroException("Nenhuma forma de contato foi selecionada! \n #13 Acesse Apollo > CRM Plus > Cadastros > Formas de Contato, e selecione o tipo de contato.");
        }

        /// <summary>
        /// Writes the providence for a contact according to Opcao. 1 moves the contact to rescue, 2
        /// and 3 record a fixed message, and 4 records the user's follow-up. Two flag updates on
        /// CAC_CONTATO are prepared during the checks but run only at the very end, each in its own
        /// transaction.
        /// </summary>
        public void PrapararGravacaoContato(GravarContatoRequest pFiltro, string Marca, bool resgatePropostaAberta = false, bool usaLANRERIA = false, string IdChamada = "", string a2316 = "Contato já é resgate")

        {
            bool resgatarNovamente = false;
            bool retProvidencia = false;

            var buscaPerseguidoPesq = "";
            var updatePerseg = "";
            bool pegouUsuarioCriadorPerseg = false;
            char inseriuRegistro = 'S';
            DateTime? guardaProxContatoPerseguidora = null;

            CacProvidenciaModulo CacProvidenciaModulo = new CacProvidenciaModulo();

            // temResgate is true when RESGATE_NAODEVOLVER_SEM_PROV is 'S' or for the brand that
            // forces it. It decides whether a contact rescued again may skip the next-contact
            // date.
            bool temResgate = this.BuscaTemResgateAposRegistroVendedor(pFiltro.Empresa, pFiltro.Revenda, Marca);

            // The current rescue state and forwarded user drive both paths below. The record must
            // exist, since its Resgate field is read without a check.
            ResgateCacContatoModel resgateRetorno = this.BuscaCacContatoResgate(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato);


            // With a call id, the telephony module links the contact. That module is built without
            // DbContext and runs without a transaction.
            if (!string.IsNullOrEmpty(IdChamada))
            {
                CentralTelefonicaModulo CTIModulo = new CentralTelefonicaModulo();
                CTIModulo.AtualizaContato(pFiltro.Contato, "", "");
            }

            // Opcao 1 is the rescue path. It refuses contacts already in rescue, using the LANRERIA
            // wording when usaLANRERIA, and contacts with a proposal.
            if (pFiltro.Opcao == 1) //Resgate
            {
                if (resgateRetorno.Resgate == 'S')
                {
                    if (usaLANRERIA)
                    {
                        // Replace is case-sensitive, so only the lowercase word changes. The
                        // default text becomes "Contato já é perseguindo".
                        a2316 = a2316.Replace("resgate", "perseguindo");
                    }

                    throw new BeltaroException(a2316);
                }

                // With resgatePropostaAberta true, ExisteProposta ignores proposals with SITUACAO
                // '0'. Otherwise any proposal blocks the rescue.
                if (this.ExisteProposta(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, true, resgatePropostaAberta))
                {
                    throw new BeltaroException("Já existe proposta de venda para este contato. \n Operação não permitida!");
                }

                // This forwarded user is a first value only. The rescue path below replaces it
                // with the result of RealizaBuscaUsuarioResgate.
                pFiltro.UsuarioEncaminhado = CacProvidenciaModulo.RetornaUsuarioEncaminhado(new CacProvidenciaModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Contato = Convert.ToInt32(pFiltro.Contato)
                });
            }

            if (pFiltro.Opcao == 4)//Registrar
            {
                // Registering on a contact already in rescue marks it as a repeated rescue. Its
                // providence is flagged 'N', unless the forwarded user differs from the one stored
                // and a date is given.
                if (resgateRetorno.Resgate == 'S')
                {
                    inseriuRegistro = 'N';
                    resgatarNovamente = true;
                    // A different forwarded user ends the rescue: RESGATE becomes 'E' and
                    // RESGATE_PENDENTE 'N'. These values are written only at the end of the
                    // method.
                    if (pFiltro.UsuarioEncaminhado != resgateRetorno.UsuarioEncaminhado)
                    {
                        buscaPerseguidoPesq = @"update CAC_CONTATO 
                                        set RESGATE = 'E',
                                        RESGATE_PENDENTE = 'N'
                                    where EMPRESA = :Empresa
                                        and REVENDA = :Revenda
                                        and CONTATO = :Contato";

                        if (pFiltro.DataHoraLigar != null)
                        {
                            inseriuRegistro = 'S';
                        }
                        else
                        {
                            inseriuRegistro = 'N';
                        }
                    }
                }
            }
            if (pFiltro.Opcao == 1 || pFiltro.Opcao == 4)
            {
                // Both the rescue and the register paths need a providence description.
                if (pFiltro.DescProvidencia.IsNullOrEmpty())
				{
					throw new BeltaroException("Preencha a descrição da providência para continuar.");
				}
			}

			if (pFiltro.Contato > 0)
            {


                if ((pFiltro.Opcao == 4))
                {
                    // The date checks are skipped only for a repeated rescue with temResgate on.
                    // Every other register must give a time and a day not before today.
                    if ((resgatarNovamente == false) || (temResgate == false))
                    {
                        // A value exactly at midnight counts as no time given. 00:00 is rejected
                        // and 00:01 passes.
                        if (pFiltro.DataHoraLigar == pFiltro.DataHoraLigar.Value.Date)
                            throw new BeltaroException("Informe a Data e Hora do próximo contato para gravar a providência");

                        if (DateTime.Compare(pFiltro.DataHoraLigar.Value, DateTime.Now.Date) < 0)
                            throw new BeltaroException("Data informada para o próximo contato não é válida!");
                    }
                }

                if (pFiltro.Opcao == 1) //Resgate
                {
                    // The rescue replaces the last providence. It is removed, the rescuer is
                    // chosen, and a providence with no date is inserted for that rescuer with the
                    // current inseriuRegistro flag.
                    decimal ultimoContatoToCancel = CacProvidenciaModulo.RetornaUltimaProvidenciaContato(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato);
                    CacProvidenciaModulo.RemoveProvidencia(pFiltro.Empresa, pFiltro.Revenda, Convert.ToInt32(pFiltro.Contato), Convert.ToInt32(ultimoContatoToCancel));

                    pFiltro.UsuarioEncaminhado = this.RealizaBuscaUsuarioResgate(pFiltro);

                    CacProvidenciaModulo.IncluirProvidencia(pFiltro.Empresa, pFiltro.Revenda, Convert.ToInt32(pFiltro.Contato), pFiltro.Usuario, pFiltro.UsuarioEncaminhado, pFiltro.FormaContato, pFiltro.FormaContato, pFiltro.DescProvidencia, null, -1, true, "", inseriuRegistro.ToString(), "N", "M", null, null);


                    // This resolves to the overload taking DateTime? with apenasProximoContato
                    // false. It sets RESGATE 'S' and the rescuer, clears the scheduled visit, and
                    // stores DataHoraLigar, which may be null, in PROXIMO_CONTATO_PERSEGUIDORA.
                    this.AtualizaCacContatoResgate(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, pFiltro.UsuarioEncaminhado, pFiltro.DataHoraLigar);


				}
				else
                {
                    string mensagemProvidencia = "";
                    VeiParametroModulo Veiparametro = new VeiParametroModulo();
                    bool ExisteFormaVeiculo = false;
                    // Only 2, 3 and 4 set a message. Any other Opcao reaching here inserts a
                    // providence with an empty message.
                    switch (pFiltro.Opcao)
                        {
                        case 2: //2= Atendimento iniciado
                                mensagemProvidencia = "ATENDIMENTO INICIADO.";

                                // Options 2 and 3 forward the providence to the user doing it.
                                // Options 3 and 4 replace the form with the vehicle form from the
                                // parameters.
                                pFiltro.UsuarioEncaminhado = pFiltro.Usuario;

                                break;

                            case 3: //3 = Alterado dados atendimento.
                                    mensagemProvidencia = "DADOS DO ATENDIMENTO ALTERADOS.";

                                    pFiltro.UsuarioEncaminhado = pFiltro.Usuario;

                                    pFiltro.FormaContato = Veiparametro.BuscaFormaContatoVeiculo(pFiltro.Empresa, pFiltro.Revenda);

                                    break;

                            case 4: //4 = Providencia./REGISTRAR
                                    CacParametrosResult ParametrosResult = this.BuscaCacParametros(pFiltro.Empresa, pFiltro.Revenda);
                                    mensagemProvidencia = pFiltro.DescProvidencia;

                                    pFiltro.FormaContato = Veiparametro.BuscaFormaContatoVeiculo(pFiltro.Empresa, pFiltro.Revenda);

                                    // With a rescue form of contact configured, the form matches
                                    // when it is one of the comma-separated numbers in the
                                    // parameter. For example "3,5" matches forms 3 and 5.
                                    if (!string.IsNullOrEmpty(ParametrosResult.ResgateFormaContato))
                                    {
                                        var formaContato = ("," + ParametrosResult.ResgateFormaContato + ",");
                                        ExisteFormaVeiculo = formaContato.Contains("," + pFiltro.FormaContato + ",");
                                    }
                                    else
                                    {
                                        CacFormaContatoModulo cacFormaContato = new CacFormaContatoModulo();
                                        foreach (CacFormaContatoModel retControladoraFormaContato in cacFormaContato.SelecionarFormaDeContato(pFiltro.Empresa, true, false, false, "", false, true, false))
                                        {
                                            if (retControladoraFormaContato.formaContato == pFiltro.FormaContato && retControladoraFormaContato.tipoFormaContato == "2")
                                            {
                                                ExisteFormaVeiculo = true;
                                            }
                                        }
                                    }

                                    // The ignore list is matched the same way. For example, "7,12"
                                    // becomes ",7,12,", which contains ",12,", so user 12 is
                                    // ignored and user 1 is not.
                                    if (!string.IsNullOrEmpty(ParametrosResult.ResgateListaUsuariosIgnorar))
                                    {
                                        var usuarios = ParametrosResult.ResgateListaUsuariosIgnorar + ",";
                                        pegouUsuarioCriadorPerseg = ("," + usuarios).Contains("," + pFiltro.Usuario + ",");
                                    }

                                    // RESGATE_PENDENTE becomes 'S' only when all three hold: the
                                    // form qualifies, the contact is not being rescued again, and
                                    // the user is not on the ignore list.
                                    if (ExisteFormaVeiculo && (resgatarNovamente == false) && (pegouUsuarioCriadorPerseg == false))
                                    {
                                        updatePerseg = @"update CAC_CONTATO 
                                              set RESGATE_PENDENTE = 'S'
                                             where EMPRESA = :Empresa
                                               and REVENDA = :Revenda
                                               and CONTATO = :Contato ";
                                    }

                                    guardaProxContatoPerseguidora = pFiltro.DataHoraLigar;
                                    break;
                        }

                        // A repeated rescue with temResgate on gets no next date on its
                        // providence. Its date goes to DTA_VISITA_AGENDADA_PERSEG below instead.
                        if (resgatarNovamente == true && temResgate == true)
                        {
                            guardaProxContatoPerseguidora = null;
                        }

                        // Automatic providences are removed before inserting, so only the new one
                        // stays open. A count above zero from IncluirProvidencia is treated as
                        // success for the LANRERIA update.
                        CacProvidenciaModulo.RemoveProvidenciaAutomatica(pFiltro.Empresa, pFiltro.Revenda, Convert.ToInt32(pFiltro.Contato));

                        // The (Opcao == 4) result and the contact, client and opportunity fields
                        // are passed through. A count above zero marks the insert as done.
                        retProvidencia = CacProvidenciaModulo.IncluirProvidencia(pFiltro.Empresa, pFiltro.Revenda,
                            Convert.ToInt32(pFiltro.Contato), pFiltro.Usuario, pFiltro.UsuarioEncaminhado, pFiltro.FormaContato,
                            pFiltro.FormaContato, mensagemProvidencia, guardaProxContatoPerseguidora, -1, (pFiltro.Opcao == 4), "", inseriuRegistro.ToString(), "N", "M", pFiltro.ContatoCliente, pFiltro.Cliente, pFiltro.StatusOportunidade) > 0;

                        if (pFiltro.Opcao == 4)
                        {
                            if (resgatarNovamente == true)
                            {
                                // On a repeated rescue, the given date is stored in
                                // DTA_VISITA_AGENDADA_PERSEG through its own transaction.
                                if (pFiltro.DataHoraLigar != null)
                                {
                                    var sql = @"update CAC_CONTATO 
                                                                set DTA_VISITA_AGENDADA_PERSEG = :DataHoraLigar
                                                                where EMPRESA = :Empresa
                                                                and REVENDA = :Revenda
                                                                and CONTATO = :Contato";

                                    ExecutaTransaction(pFiltro, sql, "Não foi possível atualizar a DTA_VISITA_AGENDADA_PERSEG na tabela CAC_CONTATO.");
                                }
                            }

                            // Records the providence's forwarded user as
                            // USUARIO_ENCAMINHADO_ORIGINAL. The number is written into the SQL
                            // text, while the keys are bound from pFiltro.
                            var sqlUpdate = $@"UPDATE CAC_CONTATO
                                                                SET USUARIO_ENCAMINHADO_ORIGINAL = {pFiltro.UsuarioEncaminhado}
                                                              WHERE EMPRESA = :Empresa
                                                                AND REVENDA = :Revenda
                                                                AND CONTATO = :Contato";

                            ExecutaTransaction(pFiltro, sqlUpdate, "Não foi possivel atualizar a coluna USUARIO_ENCAMINHADO_ORIGINAL da tabela CAC_CONTATO.");

                            // LANRERIA brands are notified only when the providence was inserted, with
                            // status code 3. RegistraSemContato uses code 2 for a failed attempt.
                            if (retProvidencia && (Marca == "RALRETOR" || Marca == "CHRY" || Marca == "JEEP"))
                            {
                                MelveLin.Fabrica.Ralretor.Modulo.LanreriaParametroModulo LanreriaParametroModulo = new MelveLin.Fabrica.Ralretor.Modulo.LanreriaParametroModulo();
                                MelveLin.DTO.Models.Fabrica.Ralretor.VeiAtualizaCRMFCAModel dadosLANRERIA = new MelveLin.DTO.Models.Fabrica.Ralretor.VeiAtualizaCRMFCAModel
                                {
                                    Empresa = pFiltro.Empresa,
                                    Revenda = pFiltro.Revenda,
                                    Contato = pFiltro.Contato,
                                    CodigoStatus = 3,
                                    Usuario = pFiltro.Usuario,
                                    Descricao = mensagemProvidencia
                                };
                                LanreriaParametroModulo.AtualizaCRMFCA(dadosLANRERIA);
                            }
                        }
                    }

                }
            else
            {
                throw new BeltaroException("Operação não permitida!");
            }

            // The deferred flag updates run last, each through ExecutaTransaction. An exception
            // earlier in the method therefore leaves them unwritten.
            if (!string.IsNullOrEmpty(buscaPerseguidoPesq))
            {
                var param = new { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda, Contato = pFiltro.Contato }; 
                     
                this.ExecutaTransaction(param, buscaPerseguidoPesq,
                     "Não foi possível atualizar RESGATE e RESGATE_PENDENTE da CAC_CONTATO.");
            }
            if (!string.IsNullOrEmpty(updatePerseg))
            {

                var param = new { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda, Contato = pFiltro.Contato };

                this.ExecutaTransaction(param, updatePerseg,
                     "Não foi possível atualizar RESGATE_PENDENTE da CAC_CONTATO.");
            }
            

            
        }

		/// <summary>
		/// Reads the rescue flag, forwarded user and rescuer of one contact for
		/// PrapararGravacaoContato.
		/// </summary>
		public ResgateCacContatoModel BuscaCacContatoResgate(int Empresa, int Revenda, long Contato)
		{

			string sql = @"select EMPRESA, REVENDA, CONTATO, RESGATE,
                                             USUARIO_ENCAMINHADO, USUARIO_RESGATE
                                         from CAC_CONTATO
                                        where EMPRESA = :Empresa
                                          and REVENDA = :Revenda
                                          and CONTATO = :Contato";

			ResgateCacContatoModel retorno = DbContext.Obter<ResgateCacContatoModel>(sql, new { Empresa, Revenda, Contato });

			return retorno;
		}

		/// <summary>
		/// Wraps one statement in its own transaction and turns any failure into a BeltaroException
		/// with the given message and code, 412 by default. The original exception is not kept.
		/// </summary>
		void ExecutaTransaction(Object param, string sql, string mensagemErro = "", int codigoErro = 412)
		{
			var transaction = DbContext.BeginTrasaction();
			try
			{
				DbContext.Execute(sql, param, transaction);
				DbContext.CommitTransaction(null);
			}
			catch
			{
				DbContext.RollbackTransaction(null);
				throw new BeltaroException(mensagemErro, null, codigoErro);
			}
		}

		/// <summary>
		/// Starts a rescue. It checks the form of contact, sets Opcao 1 and clears the forwarded
		/// user. PrapararGravacaoContato first fills that user from CacProvidenciaModulo and then
		/// from RealizaBuscaUsuarioResgate.
		/// </summary>
		public void ExecutaResgate(GravarContatoRequest pFiltro)
		{
			var DadosRevenda = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda);
			var marca = DadosRevenda.Marca;

			this.VerificaFormaContato(pFiltro.FormaContato);

			pFiltro.Opcao = 1;
			pFiltro.UsuarioEncaminhado = 0;

			// An empty brand is passed, so temResgate comes from the parameter alone and no brand
			// notification runs. usaLANRERIA false keeps the default wording.
			this.PrapararGravacaoContato(pFiltro, String.Empty);

		}



		/// <summary>
		/// Builds the update in pieces. With apenasProximoContato false it also marks the rescue,
		/// sets the rescuer and clears the scheduled visit. With true, the statement only sets
		/// PROXIMO_CONTATO_PERSEGUIDORA for the contact.
		/// </summary>
		public void AtualizaCacContatoResgate(int Empresa, int Revenda, long Contato, int UsuarioEncaminhado, DateTime? DataHoraLigar, bool apenasProximoContato = false)
		{
			string sql =
			@"update CAC_CONTATO
                                        set ";

			if (!apenasProximoContato)
			{
				sql +=
				@" RESGATE = 'S', 
                                         USUARIO_RESGATE = :UsuarioEncaminhado,
                                         DTA_VISITA_AGENDADA_PERSEG = null, ";
			}

			sql +=
			@" PROXIMO_CONTATO_PERSEGUIDORA = :DataHoraLigar
                                          where EMPRESA = :Empresa
                                            and REVENDA = :Revenda
                                            and CONTATO = :Contato";

			this.ExecutaTransaction(new { Empresa, Revenda, Contato, UsuarioEncaminhado, DataHoraLigar }, sql, "Não foi possível atualizar a informação RESGATE do registro da tabela CAC_CONTATO");
		}

		/// <summary>
		/// Counts the contact's proposals. Only when both flags are true are proposals with
		/// SITUACAO '0' left out. The &amp; evaluates both operands but gives the same result as
		/// &amp;&amp; here.
		/// </summary>
		public bool ExisteProposta(int Empresa, int Revenda, long Contato, bool apenasResgate = false, bool resgatePropostaAberta = false)
		{
			string sql =
			@"select count(*) 
                                                   from VEI_PROPOSTA 
                                                  where EMPRESA = :Empresa
                                                    and REVENDA = :Revenda
                                                    and CONTATO = :Contato";

			if (apenasResgate & resgatePropostaAberta)
			{
				sql += " AND SITUACAO <> '0' ";
			}

			return DbContext.ObterScalar<int>(sql, new { Empresa, Revenda, Contato }) > 0;
		}

		/// <summary>
		/// True when RESGATE_NAODEVOLVER_SEM_PROV is 'S'. The brand checked below forces true
		/// regardless of the parameter.
		/// </summary>
		public bool BuscaTemResgateAposRegistroVendedor(int Empresa, int Revenda, string Marca)
		{
			var temResgate = false;

			var sql =
			@"select RESGATE_NAODEVOLVER_SEM_PROV 
                                                 from CAC_PARAMETRO 
                                                where EMPRESA = :Empresa
                                                  and REVENDA = :Revenda";

			temResgate = DbContext.ObterScalar<char>(sql, new { Empresa, Revenda }) == 'S';

			if (Marca == "VW")
			{
				temResgate = true;
			}

			return temResgate;
		}

		/// <summary>
		/// True only when INTERESSE_OBRIGATORIO is 'S'. VerificaInteresseContato skips every other
		/// check otherwise.
		/// </summary>
		public bool BuscaPossuiInteresseObrigatorio(int Empresa, int Revenda)
		{
			string sql =
			@"SELECT INTERESSE_OBRIGATORIO 
                                                FROM VEI_PARAMETRO 
                                              WHERE EMPRESA = :Empresa
                                                AND REVENDA = :Revenda";

			return DbContext.ObterScalar<char>(sql, new { Empresa, Revenda }) == 'S';
		}

		/// <summary>
		/// Applies only to contacts of origin 'V' with an empresa above zero. Form of contact 2
		/// then needs at least one test-drive row when the parameter requires it, and isVW switches
		/// the word in the message.
		/// </summary>
		public void VerificaRegistroTestDrive(GravarContatoRequest pFiltro, CacParametrosResult resultParamQuestionario, bool isVW = false)
		{
			if (pFiltro.Origem == 'V' && pFiltro.Empresa > 0)
			{
				List<CacContatoTestDriveModel> resultTestDrive = this.GetRegistroTestDrive(pFiltro);
				if (pFiltro.FormaContato == 2 && resultParamQuestionario.ObrigaTestDriveAtendimento && resultTestDrive.Count == 0)
				{
					throw new BeltaroException("Registre o " + (isVW == true ? "Best" : "Test") + "-Drive para continuar.");
				}
			}
		}

		/// <summary>
		/// Lists the contact's test drives with the model description and, from a subquery, the
		/// no-test-drive reason. NOVO_USADO maps 'N', 'U' and '*' to labels, and any other code
		/// gives null.
		/// </summary>
		public List<CacContatoTestDriveModel> GetRegistroTestDrive(GravarContatoRequest pFiltro)
		{
			string sql =
			@"select TD.Empresa, TD.Revenda, TD.Contato, TD.Sequencia, 
                                                  TD.DTA_HORA as DtaHora, TD.Modelo, TD.Verificador, MOD.DES_MODELO, 
                                                        case TD.NOVO_USADO 
                                                            when  'N' then 'Novo'
                                                            when  'U' then 'Usado'
                                                            when  '*' then 'Nenhum'
                                                        end NovoUsado, 
                                                        (select MOT.DES_MOTIVO 
                                                            from GER_MOTIVO MOT 
                                                            where MOT.EMPRESA = TD.EMPRESA 
                                                            and MOT.REVENDA = TD.REVENDA 
                                                            and MOT.MOTIVO = TD.MOTIVO_NAO_TESTDRIVE) MotivoNaoTestDrive  
                                                        from CAC_CONTATO_TESTDRIVE TD 
                                                        left join VEI_MODELO MOD 
                                                            on (TD.EMPRESA = MOD.EMPRESA 
                                                            and TD.MODELO = MOD.MODELO) 
                                                        where TD.EMPRESA = :Empresa
                                                        and TD.REVENDA = :Revenda
                                                        and TD.CONTATO = :Contato";

			List<CacContatoTestDriveModel> retorno = DbContext.ObterLista<CacContatoTestDriveModel>(sql, new { pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato });

			return retorno;
		}

		/// <summary>
		/// Requires the default questionnaire only for form of contact 2, with a default above zero
		/// and the flag on. It passes when any answer in the list matches this empresa, revenda,
		/// contact and questionnaire.
		/// </summary>
		public void VerificaQuestionarioPadrao(GravarContatoRequest pFiltro, List<AtualizaQuestionarioResult> resultQuestionario, CacParametrosResult resultParamQuestionario)
		{
			if (pFiltro.FormaContato == 2 && resultParamQuestionario.QuestionarioPadrao > 0 && resultParamQuestionario.ObrigaQuestionarioAtendimento &&
							resultQuestionario.Exists((AtualizaQuestionarioResult registro) => (registro.Empresa == pFiltro.Empresa && registro.Revenda == pFiltro.Revenda && registro.Contato == pFiltro.Contato && registro.Questionario == resultParamQuestionario.QuestionarioPadrao)) == false)
			{
				throw new BeltaroException("Necessário preencher o questionário padrão.");
			}
		}

		/// <summary>
		/// Loads every answer of the client across all contacts, newest first. Filtering to one
		/// contact is left to the caller.
		/// </summary>
		public List<AtualizaQuestionarioResult> BuscaQuestionariosContato(int Cliente)
		{
			string sql =
				@"select QUES.DES_QUESTIONARIO DescQuestionario, 
	                		                          RESP.RESPOSTA, 
                                               RESP.EMPRESA, 
                                               RESP.REVENDA, 
                                               RESP.CONTATO, 
                                               RESP.QUESTIONARIO, 
                                               RESP.DTA_RESPOSTA as DataResposta, 
                                               RESP.CLIENTE 
                                          from CAC_RESPOSTA RESP, CAC_QUESTIONARIO QUES 
                                         where RESP.EMPRESA = QUES.EMPRESA 
                                           and RESP.QUESTIONARIO = QUES.QUESTIONARIO 
                                           and RESP.CLIENTE = :Cliente
                                          order by RESP.DTA_RESPOSTA desc";
			return DbContext.ObterLista<AtualizaQuestionarioResult>(sql, new { Cliente });
		}

		/// <summary>
		/// Each flag is turned into the text 'true' or 'false', with null read as 'N'. The
		/// resulting fields are therefore false unless the column holds 'S'.
		/// </summary>
		public CacParametrosResult BuscaCacParametros(int Empresa, int Revenda)
		{
			string sql =
			@"SELECT   CASE WHEN COALESCE(OBRIGA_QUESTIONARIO_ATEND,'N') = 'S' then 'true' else 'false' end ObrigaQuestionarioAtendimento
                                                             ,RSE_QUESTIONARIO_PADRAO QuestionarioPadrao
                                                             ,CASE WHEN COALESCE(OBRIGA_TESTDRIVE_ATENDIMENTO,'N') = 'S' then 'true' else 'false' end ObrigaTestDriveAtendimento
                                                             ,CASE WHEN COALESCE(OBRIGA_MOTIVO_NAOVENDA,'N') = 'S' then 'true' else 'false' end ObrigaMotivoNaoVenda
                                                             ,CASE WHEN COALESCE(RESGATE_PROPOSTA_ABERTA,'N') = 'S' then 'true' else 'false' end ResgatePropostaAberta
                                                             ,RESGATE_FORMA_CONTATO ResgateFormaContato
                                                             ,RESGATE_LISTA_USUARIOS_IGNORAR ResgateListaUsuariosIgnorar
																							,CASE WHEN COALESCE(INF_JUST_ENCER_POS_VENDA,'N') = 'S' then 'true' else 'false' end INFJustEncerPosVenda
                                                        FROM CAC_PARAMETRO 
                                                        WHERE EMPRESA = :Empresa 
                                                        AND REVENDA = :Revenda";

			var retorno = DbContext.Obter<CacParametrosResult>(sql, new { Empresa, Revenda });

			return retorno;
		}

		/// <summary>
		/// Overload for an int contact and a non-null date. Like the other overload with
		/// apenasProximoContato false, it always marks the rescue.
		/// </summary>
		public void AtualizaCacContatoResgate(int Empresa, int Revenda, int Contato, int UsuarioEncaminhado, DateTime DataHoraLigar)
		{
			string sql =
			@"update CAC_CONTATO
                                           set RESGATE = 'S', 
                                               USUARIO_RESGATE = :UsuarioEncaminhado,
                                               DTA_VISITA_AGENDADA_PERSEG = null, 
                                               PROXIMO_CONTATO_PERSEGUIDORA = :DataHoraLigar
                                          where EMPRESA = :Empresa
                                            and REVENDA = :Revenda
                                            and CONTATO = :Contato";

			this.ExecutaTransaction(new { Empresa, Revenda, Contato, UsuarioEncaminhado, DataHoraLigar }, sql, "Não foi possível atualizar a informação RESGATE do registro da tabela CAC_CONTATO");
		}

		/// <summary>
		/// When interest is not mandatory the check always passes. For RENNOTIA, when called from
		/// registering, a contact with no new/used value passes, and one without interest returns
		/// false instead of throwing. Every other case without interest throws.
		/// </summary>
		public bool VerificaInteresseContato(int Empresa, int Revenda, long Contato, bool validaRotinaRegistrarSemInteresse = false)
		{
			if (this.BuscaPossuiInteresseObrigatorio(Empresa, Revenda))
			{
				string sql =
							 @"SELECT INTERESSE 
                                          FROM CAC_INTERESSE 
                                         WHERE EMPRESA = :Empresa
                                           AND REVENDA = :Revenda
                                           AND CONTATO = :Contato";

				// An interest value of 0 is treated as no interest.
				var interesse = DbContext.ObterScalar<int>(sql, new { Empresa, Revenda, Contato });

				var marca = new GerRevendaModulo().ObterMarca(Empresa, Revenda);

				if ((marca == "RENNOTIA") && validaRotinaRegistrarSemInteresse)
				{
					var novoUsadoRetorno = new CacContatoModulo().RetornaNovoUsadoContato(Empresa, Revenda, Contato);

					if (novoUsadoRetorno.IsNullOrEmpty())
					{
						return true;
					}
					else if (interesse == 0)
					{
						return false;
					}
					else
					{
						return true;
					}
				}
				else if (interesse == 0)
				{
					throw new BeltaroException("Este contato não possui um interesse.\nRegistre um interesse para continuar.");
				}
				else
				{
					return true;
				}
			}
			else
			{
				return true;
			}

		}

		/// <summary>
		/// Only rejects form 0. See the overload that can also check a list.
		/// </summary>
		public void VerificaFormaContato(int FormaContato)
		{
			if (FormaContato == 0)
				throw new BeltaroException("Nenhuma forma de contato foi selecionada! \n #13 Acesse Apollo > CRM Plus > Cadastros > Formas de Contato, e selecione o tipo de contato.");
		}

		/// <summary>
		/// Returns the result of permission function 284 for the user and the description
		/// GetDescricaoNovoContatoFAA gives for the empresa and revenda.
		/// </summary>
		public InclusaoNovoContatoParametrosRetorno InclusaoNovoContatoParametros(InclusaoNovoContatoParametros model)
		{
			return new InclusaoNovoContatoParametrosRetorno
			{
				Funcao284 = new FuncoesGerais().PermissaoFuncao(model.Usuario, 284),
				DescricaoNovoContato = new CacParametroModulo().GetDescricaoNovoContatoFAA(model.Empresa, model.Revenda),

			};
		}

		/// <summary>
		/// Returns the highest open contact number of the client, meaning SITUACAO 'A'. With no
		/// open contact, max gives null and the method returns 0.
		/// </summary>
		public Int32 BuscaUltimoContatoAberto(Int32 Empresa, Int32 Revenda, Int32 Cliente)
		{
			string sql =
			@"Select max(CONTATO) NRO_CONTATO 
                    from CAC_CONTATO
                   where EMPRESA = :Empresa
                     and REVENDA = :Revenda
                     and CLIENTE = :Cliente
                     and SITUACAO = 'A'";

			var contato = DbContext.ExecuteScalar<int?>(sql, new { Empresa, Revenda, Cliente });
			return contato.GetValueOrDefault(0);
		}



        /// <summary>
        /// Adds the maximum days to the current time, so the time of day is kept. 5 days from 14:30
        /// gives 14:30 five days later, and 0 days gives now.
        /// </summary>
        public DateTime BuscaDataProximoContatoRENNOTIA(int empresa, int revenda, Int64 contato)
        {

           var dataAtual = DateTime.Now;

           var qtdDias = QuantidadeMaxDiasProxContatoRENNOTIA(empresa, revenda, contato);

            return dataAtual.AddDays(qtdDias);
        }

        /// <summary>
        /// Maps the client's classification to a configured day count. '0', '1' and '2' pick the
        /// three saved values, and a null or other classification gives 0. The contact must have a
        /// client, since iCliente.Value is read without a check.
        /// </summary>
        public int QuantidadeMaxDiasProxContatoRENNOTIA(int empresa, int revenda, Int64 contato)
        {
            var ModuloContatoCrm = new CacContatoModulo();
            var ModuloCliente = new FatClienteModulo();

            int? iCliente = ModuloContatoCrm.ObterCliente(empresa, revenda, contato);

            var classificacaoCliente = ModuloCliente.DetalhesCliente(iCliente.Value).DadosCliente.ClassificacaoRENNOTIA;
            var classificacoesSalvas = new MelveLin.Fabrica.RENNOTIA.Modulo.RENNOTIAParametroModulo(DbContext).ObterClassificacaoCliente(empresa, revenda, DTO.Models.Fabrica.RENNOTIA.RennotiaParametroClassificacaoCliente.TipoClassificacaoCliente.Cac);

            if (classificacaoCliente != null)
            {
                switch (classificacaoCliente)
                {
                    case '0': //ClienteTop
                        return classificacoesSalvas.ClienteTop;
                        
                    case '1': //ClienteAtivo
                        return classificacoesSalvas.ClienteAtivo;
                           
                    case '2': //ClienteBaixaAtividade
                        return classificacoesSalvas.ClienteBaixaAtividade;
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns the lead id stored on the contact as text, read through ExecuteScalar.
        /// </summary>
        public string ObtemIdLeadRENNOTIA(int empresa, int revenda, Int64 contato)
        {
            var sql = @"SELECT ID_LEAD_RENNOTIA as IdLeadRENNOTIA
                          FROM CAC_CONTATO
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND CONTATO = :contato";

            return DbContext.ExecuteScalar<string>(sql, new { empresa, revenda, contato });
        }

        /// <summary>
        /// Picks the user who receives a rescue. One parameter may take the user from a GerUsuario
        /// record, and another limits candidates to the requester's department. When no user is set
        /// by then, the active seller with the fewest rescue contacts forwarded to them today is
        /// chosen.
        /// </summary>
        public int RealizaBuscaUsuarioResgate(GravarContatoRequest request)
        {
            var parametros = new CacParametroModulo().ObterRegistroCacParametro(request.Empresa, request.Revenda);

            var departamentorResgate = 0;

            var usuarioResgate = 0;

            if (parametros.EnviarResgateGerente == '\u0053' && request.Usuario > 0)
            {
                // Uses the Usuario field of the GerUsuario record loaded for the requesting user.
                usuarioResgate = new GerUsuarioModulo().ObterRegistroGerUsuario(request.Usuario).Usuario;
            }

            if (parametros.EnviarResgateMesmoDepto == '\u0053' && request.Usuario > 0)
            {
                departamentorResgate = new FatVendedorModulo().ObterDepartamento(request.Empresa, request.Revenda, request.Usuario);
            }

            // The query counts, for each active seller (ATIVO 'S' or null), the contacts with a
            // RESGATE value that have a providence forwarded to that seller today. Today runs from
            // midnight to the next midnight.
            if (usuarioResgate == 0)
            {
                string sql = @"SELECT VEN.USUARIO, 
                                             (SELECT COUNT(CC.EMPRESA) 
                                                FROM CAC_CONTATO CC 
                                               WHERE CC.RESGATE IS NOT NULL 
                                                 AND CC.CONTATO IN (SELECT PROV.CONTATO 
                                                                      FROM CAC_PROVIDENCIA PROV 
                                                                     WHERE PROV.EMPRESA = CC.EMPRESA 
                                                                       AND PROV.REVENDA = CC.REVENDA 
                                                                       AND PROV.CONTATO = CC.CONTATO 
                                                                       AND PROV.EMPRESA = VEN.EMPRESA 
                                                                       AND PROV.REVENDA = VEN.REVENDA 
                                                                       AND PROV.USUARIO_ENCAMINHADO = VEN.USUARIO 
                                                                       AND PROV.DTA_PROVIDENCIA >= :DataInicio 
                                                                       AND PROV.DTA_PROVIDENCIA < :DataFim)) TOT_CONTATOS 
                                        FROM FAT_VENDEDOR VEN 
                                       WHERE VEN.EMPRESA = :Empresa 
                                         AND VEN.REVENDA = :Revenda 
                                         AND (VEN.ATIVO = 'S' OR VEN.ATIVO IS NULL)";

                if (departamentorResgate != 0)
                {
                    sql += " AND VEN.DEPARTAMENTO IN (:departamentoResgate)";
                }

                // A configured UsuarioResgate list further limits the candidates through
                // CNPUtils.AjustaInSelect.
                if (parametros.UsuarioResgate != null)
                {
                    sql = sql + " AND " + CNPUtils.AjustaInSelect("VEN.USUARIO", parametros.UsuarioResgate);
                }

                // Sorting by the count and then by user makes the scalar the least-loaded seller,
                // with ties going to the lowest user number. For example, counts of 2 for user 10,
                // 0 for user 7 and 0 for user 3 choose user 3.
                sql += " ORDER BY 2, 1";

                usuarioResgate = DbContext.ExecuteScalar<int>(sql, new
                {
                    request.Empresa,
                    request.Revenda,
                    departamentoResgate = departamentorResgate,
                    usuariosResgates = parametros.UsuarioResgate,
                    DataInicio = DateTime.Today,
                    DataFim = DateTime.Today.AddDays(1),
                });
            }

            return usuarioResgate;
        }
    }
}
