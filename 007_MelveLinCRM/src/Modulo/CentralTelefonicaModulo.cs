/*
 * Drives a telephone switch integration for a CRM seller. No call is placed directly: each action
 * becomes a row in CAC_LIGACAO_REQUISICAO, and the switch's live state is read back from
 * CAC_LIGACAO_STATUS. AtualizaParametros must run first, through the configuring constructor or a
 * direct call. It loads the store, the seller, the area code, the extension and its password, the
 * central, and the Operacoes flags; every command method checks those flags before queueing
 * through IncluiRequisicaoDigitro. AtualizaStatusDigitro and TimerStatusOnTimer poll the status
 * row. The seller-status methods keep FAT_VENDEDOR.DTA_LIBERACAO and the extension's block state
 * in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Dapper;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Utils.FENLEMEXComponentes;
using System.Linq;
using System.Threading;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Seguranca;

namespace MelveLin.CRM.Modulo
{
	public class CentralTelefonicaModulo : BaseModulo
	{
		/// <summary>
		/// Ramal, Operacoes and Loja are shared state: AtualizaParametros fills them, and the
		/// command and status methods read them. The same instances are handed out in its result,
		/// so a caller holding that result sees later changes.
		/// </summary>
		public TRamal Ramal = new TRamal();
		public TOperacoesCentral Operacoes = new TOperacoesCentral();
		public TLoja Loja = new TLoja();

		private bool AtenderChamada { get; set; }
		private bool BloqueioDesbloqueioRamal { get; set; }
		private bool CapturarChamada { get; set; }
		private bool CapturarChamadaEstacionada { get; set; }
		private bool Conferencia { get; set; }
		private bool DesconectarChamada { get; set; }
		private bool EstacionarChamada { get; set; }
		private bool ListarChamadasEstacionadas { get; set; }
		private bool RealizarChamada { get; set; }
		private bool ReproduzirGravacoes { get; set; }
		private bool TransferirChamada { get; set; }
		private bool TransferirChamadaImediata { get; set; }
		private int TempoPadraoEspera { get; set; }
		private string PainelMensagem { get; set; }
		private bool PainelMostrar { get; set; }
		private bool CentralAtiva { get; set; }
		private int CodigoClienteAtivo { get; set; }
		private bool ComercialAlterado { get; set; }
		private string Conta { get; set; }
		/// <summary>
		/// Area code of the store's own client record. It is prefixed to 8- or 9-digit caller
		/// numbers and stripped from same-area dialled numbers.
		/// </summary>
		public int DDD { get; set; }
		private int IDCentral { get; set; }
		private string NumeroIdentificado { get; set; }
		/// <summary>
		/// Seller code resolved from the user in AtualizaParametros. If no seller is found, the
		/// user code itself is used. BloquearRamalVendedorEmAtendimento compares against this
		/// value.
		/// </summary>
		private int VendedorUsuario { get; set; }
		private bool PermiteAtualizar { get; set; }
		private string Rota { get; set; }
		public string ChamadasEstacionadas { get; set; }
		/// <summary>
		/// Chosen from CAC_LIGACAO_CENTRAL.TIPO_CENTRAL ('P' gives Digitro, 'F' gives Microsip). It
		/// decides whether AtualizaContato acts and whether ProcessaParametrosDigitro rewrites
		/// destination numbers.
		/// </summary>
		private TTipoCentral TipoCentral { get; set; }
		private List<string> ListaChamadas { get; set; }
		/// <summary>
		/// Holds the last parked-call text read by AtualizaStatusDigitro, or "" when none was
		/// pending.
		/// </summary>
		public string sPbListaChamadas { get; set; }
		/// <summary>
		/// Set from the status row's ID while the extension is ringing ('C') or in a call ('A'),
		/// and cleared on 'D' or 'B'. AtualizaContato falls back to it when no ID is passed.
		/// </summary>
		public string IDChamada { get; set; }
		private TEntradaSaida EntradaSaida { get; set; }
		/// <summary>
		/// Number the current call came in on (NUMERO_ENTRADA_CHAMADA). It is reset to "" at the
		/// start of each status poll.
		/// </summary>
		public string DDR { get; set; }

		/// <summary>
		/// Sets the defaults, including a 300 wait time, then loads all switch parameters, so the
		/// instance is ready for commands as soon as it is built.
		/// </summary>
		public CentralTelefonicaModulo(CentralTelefonicaConstructorModel dados)
		{
			PermiteAtualizar = true;
			ComercialAlterado = false;
			PainelMostrar = false;
			TempoPadraoEspera = 300;
			AtualizaParametros(dados);
		}

		/// <summary>
		/// With these two constructors nothing is loaded, and PermiteAtualizar stays false.
		/// TimerStatusOnTimer therefore returns at once until AtualizaParametros matches a central
		/// type.
		/// </summary>
		public CentralTelefonicaModulo() { }
		public CentralTelefonicaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		~CentralTelefonicaModulo()
		{
			Ramal = null;
		}

		/// <summary>
		/// Links a CRM contact to a call, and only acts for the NDigitro and Digitro central types.
		/// An empty pID or pRamal falls back to IDChamada and the loaded extension. A pContato of 0
		/// does nothing.
		/// </summary>
		public void AtualizaContato(long pContato, string pID = "", string pRamal = "", IDbTransaction transaction = null)
		{
			string tsLcID = "";
			string tsLcRamal = "";
			string tSQL = "";
			IDictionary<string, object> rsLcLigacaoStatus = new Dictionary<string, object>();

			if ((TipoCentral == TTipoCentral.NDigitro) || (TipoCentral == TTipoCentral.Digitro))
			{
				if (pID != "")
				{
					tsLcID = pID;
				}
				else
				{
					tsLcID = IDChamada;
				}

				if (pRamal != "")
				{
					tsLcRamal = pRamal;
				}
				else
				{
					tsLcRamal = Convert.ToString(Ramal.Numero);
				}

				if (pContato != 0)
				{
					// For NDigitro the contact is written straight into the database. It goes to
					// the live status row if one exists for this extension and ID, and otherwise
					// to the finished-call history.
					if (TipoCentral == TTipoCentral.NDigitro)
					{
						tSQL = @$"select EMPRESA from CAC_LIGACAO_STATUS 
                                      where EMPRESA = {Loja.Empresa}
                                        and REVENDA = {Loja.Revenda}
                                        and RAMAL = :Ramal
                                        and ID = :ID";

						// A null result from ToDictionary is treated as no live row, which routes
						// the update to CAC_LIGACAO_HISTORICO.
						if (base.DbContext.ToDictionary(tSQL, new { Ramal = tsLcRamal, ID = tsLcID }, transaction) != null)
						{
							tSQL = @$"update CAC_LIGACAO_STATUS 
                                           set CONTATO = {pContato}
                                           where EMPRESA = {Loja.Empresa}
                                           and REVENDA = {Loja.Revenda}
                                           and RAMAL = :Ramal
                                           and ID = :ID";
						}
						else
						{
							tSQL = @$"update CAC_LIGACAO_HISTORICO 
                                           set CONTATO =  {pContato}
                                         where EMPRESA = {Loja.Empresa}
                                           and REVENDA = {Loja.Revenda}
                                           and RAMAL = :Ramal
                                           and ID = :ID";
						}

						base.DbContext.Execute(tSQL, new { Ramal = tsLcRamal, ID = tsLcID }, transaction);
					}

					// For Digitro the link is queued as a switch command. It is skipped when no
					// call ID is known, either passed in or current.
					if (TipoCentral == TTipoCentral.Digitro && tsLcID != "")
					{
						IncluiRequisicaoDigitro("cti.ASSOCIA_CONTATO_CHAMADA", "ID_LIGACAO$" + tsLcID, "CONTATO$" + pContato.ToString(), "", "", "", "", "", "", false, -1, -1, -1, transaction);
					}
				}
			}

		}

		/// <summary>
		/// Queues one command for the switch by adding a row to CAC_LIGACAO_REQUISICAO with status
		/// 'P'. Empresa, revenda and central fall back to the store and central loaded by
		/// AtualizaParametros whenever the given value is not above zero, so both the default -1
		/// and 0 mean "use the current one". Any database error is rethrown as BeltaroException.
		/// </summary>
		private void IncluiRequisicaoDigitro(string Comando, string Tag03 = "", string Tag04 = "", string Tag05 = "", string Tag06 = "", string Tag07 = "", string Tag08 = "", string Tag09 = "", string Tag10 = "", bool pGravacao = false, int pEmpresa = -1, int pRevenda = -1, int pCentral = -1, IDbTransaction transaction = null)
		{
			string tSQL = "";

			int loEmpresa;
			if (pEmpresa > 0)
			{
				loEmpresa = pEmpresa;
			}
			else
			{
				loEmpresa = Loja.Empresa;
			}

			int loRevenda;
			if (pRevenda > 0)
			{
				loRevenda = pRevenda;
			}
			else
			{
				loRevenda = Loja.Revenda;
			}

			int lnCentral;
			if (pCentral > 0)
			{
				lnCentral = pCentral;
			}
			else
			{
				lnCentral = IDCentral;
			}


			// The insert-select computes the next SEQUENCIA as max+1 over all requests of this
			// empresa and revenda, not per central. Because max is an aggregate, the select yields
			// one row even on an empty table, and coalesce makes the first sequence 1.
			tSQL = @$"insert into CAC_LIGACAO_REQUISICAO 
                           (EMPRESA, REVENDA, CENTRAL, SEQUENCIA, STATUS, COMANDO,
                             TAG01, TAG02, TAG03, TAG04, TAG05, 
                             TAG06, TAG07, TAG08, TAG09, TAG10) 
                           (Select 
                          {loEmpresa},
                          {loRevenda},
                          {lnCentral}, 
                          coalesce(max(SEQUENCIA), 0) + 1, 
                          'P' , 
                          '{Comando}', ";
			// Recording commands have no device login. Tag03..Tag10 land in TAG01..TAG08, and
			// TAG09 and TAG10 are null. Other commands put DISPOSITIVO$extension in TAG01 and
			// SENHA_DISPOSITIVO$password in TAG02, then Tag03..Tag10 in TAG03..TAG10.
			if (pGravacao == true)
			{
				tSQL = tSQL + ProcessaParametrosDigitro(Tag03) + "," + ProcessaParametrosDigitro(Tag04) + "," + ProcessaParametrosDigitro(Tag05) + "," + ProcessaParametrosDigitro(Tag06) + "," + ProcessaParametrosDigitro(Tag07) + "," + ProcessaParametrosDigitro(Tag08) + "," + ProcessaParametrosDigitro(Tag09) + "," + ProcessaParametrosDigitro(Tag10) + "," + ProcessaParametrosDigitro("") + "," + ProcessaParametrosDigitro("");
			}
			else
			{
				tSQL = tSQL + ProcessaParametrosDigitro("DISPOSITIVO$" + Convert.ToString(Ramal.Numero)) + "," + ProcessaParametrosDigitro("SENHA_DISPOSITIVO$" + Convert.ToString(Ramal.Senha)) + "," + ProcessaParametrosDigitro(Tag03) + "," + ProcessaParametrosDigitro(Tag04) + "," + ProcessaParametrosDigitro(Tag05) + "," + ProcessaParametrosDigitro(Tag06) + "," + ProcessaParametrosDigitro(Tag07) + "," + ProcessaParametrosDigitro(Tag08) + "," + ProcessaParametrosDigitro(Tag09) + "," + ProcessaParametrosDigitro(Tag10);
			}
			tSQL += @$" from CAC_LIGACAO_REQUISICAO 
                    where EMPRESA =  {loEmpresa}
                      and REVENDA =  {loRevenda} )";

			try
			{
				base.DbContext.Execute(tSQL, transaction: transaction);
			}
			catch (Exception ex)
			{
				throw new BeltaroException($"Erro ao executar comando de integracão com a central.\n {ex}");
			}
		}

		/// <summary>
		/// Turns one tag into a SQL literal. "" becomes null, and anything else is single-quoted
		/// with its quotes doubled. For centrals other than Digitro, a 10-digit IDENTIDADE_DESTINO$
		/// number is rewritten first. With DDD 41, "4133334444" becomes "33334444", and
		/// "1133334444" becomes "01133334444".
		/// </summary>
		public string ProcessaParametrosDigitro(string Parametro)
		{
			string lcTelefone = "";
			string pausLcParametro = Parametro;

			if (TipoCentral != TTipoCentral.Digitro)
			{
				if (Parametro.IndexOf("IDENTIDADE_DESTINO$") == 0)
				{
					// The prefix "IDENTIDADE_DESTINO$" is 19 characters, so taking from index 19
					// leaves only the number.
					lcTelefone = FENLEMEXUtils.Copy(Parametro, 19, 100);

					if (lcTelefone.Length == 10)
					{
						if (FENLEMEXUtils.Copy(lcTelefone, 0, 2) == DDD.ToString())
						{
							lcTelefone = FENLEMEXUtils.Copy(lcTelefone, 2, 8);
						}

						// The length is still 10 only when the area code differed from the
						// store's. The long-distance number then gets a leading 0.
						if (lcTelefone.Length == 10)
						{
							lcTelefone = "0" + lcTelefone;
						}

						pausLcParametro = "IDENTIDADE_DESTINO$" + lcTelefone;
					}
				}
			}

			if (pausLcParametro == "")
			{
				pausLcParametro = "null";
			}
			else
			{
				pausLcParametro = "'" + pausLcParametro.Replace("'", "''") + "'";
			}

			return pausLcParametro;
		}

		/// <summary>
		/// Clears the extension and every operation flag before reading the configuration. If
		/// integration is off, or no active central is linked to the seller, the result reports
		/// extension 0 and no operations. Only the 'D', 'P' and 'F' central types enable operations
		/// and set PermiteAtualizar.
		/// </summary>
		public RetornaParametrosCentralTelefonica AtualizaParametros(CentralTelefonicaConstructorModel dados)
		{
			var retorno = new RetornaParametrosCentralTelefonica();

			var tSQL = "";
			Ramal.Numero = 0;
			Ramal.Senha = "";
			Ramal.Status = EnumStatus.SEMSTATUS;
			Operacoes.AtenderChamada = false;
			Operacoes.CapturarChamada = false;
			Operacoes.CapturarChamadaEstacionada = false;
			Operacoes.Conferencia = false;
			Operacoes.DesconectarChamada = false;
			Operacoes.EstacionarChamada = false;
			Operacoes.ListarChamadasEstacionadas = false;
			Operacoes.RealizarChamada = false;
			Operacoes.ReproduzirGravacoes = false;
			Operacoes.TransferirChamada = false;
			Operacoes.TransferirChamadaImediata = false;
			Operacoes.BloqueioDesbloqueioRamal = false;

			Loja.Empresa = dados.Empresa;
			Loja.Revenda = dados.Revenda;

			// ObterVendedor returns null when the user has no seller code for this store. The user
			// code is then used as the seller code.
			VendedorUsuario = new MelveLin.Faturamento.Modulo.FatVendedorModulo().ObterVendedor(dados.Empresa, dados.Revenda, dados.UsuarioVendedor) ?? dados.UsuarioVendedor;

			tSQL = @$"select coalesce(DIGITRO_UTILIZA_INTEGRACAO, 'N')
                          from CAC_PARAMETRO 
                         where EMPRESA = {Loja.Empresa} 
                           and REVENDA = {Loja.Revenda}";
			// Only an explicit 'S' turns the integration on. A missing parameter row, a null flag
			// or any other value leaves it off.
			CentralAtiva = base.DbContext.Obter<string>(tSQL)?.ToString() == "S";

			if (CentralAtiva)
			{
				tSQL = @$"select CLI.DDD_TELEFONE DDD
                              from FAT_CLIENTE CLI 
                             where CLI.CLIENTE = (select G.CLIENTE from GER_REVENDA G
                                                  where G.EMPRESA = {Loja.Empresa}
                                                    and G.REVENDA = {Loja.Revenda})";
				DDD = base.DbContext.ExecuteScalar<int>(tSQL);

				// Joins the seller to its central, and only active centrals ('S') match. RAMAL is
				// coalesced to 0, so a seller without an extension still returns a row but keeps
				// extension 0.
				tSQL = @$"select coalesce(FTV.RAMAL,0) RAMAL, FTV.SENHA_RAMAL, 
                                   CEN.CONTA, CEN.ROTA, FTV.CENTRAL_TELEFONICA, 
                                   CEN.TIPO_CENTRAL, CEN.RECORD_IP 
                              from FAT_VENDEDOR FTV, CAC_LIGACAO_CENTRAL CEN 
                             where FTV.CENTRAL_TELEFONICA = CEN.CENTRAL_TELEFONICA 
                               and CEN.ATIVO = 'S'
                               and FTV.EMPRESA = {Loja.Empresa}
                               and FTV.REVENDA = {Loja.Revenda}
                               and FTV.VENDEDOR = {VendedorUsuario}";

				var drTabela = base.DbContext.ToDictionary(tSQL);
				if (drTabela != null)
				{
					if (drTabela["RAMAL"] != null)
						Ramal.Numero = Convert.ToInt32(drTabela["RAMAL"]);
					if (drTabela["SENHA_RAMAL"] != null)
						Ramal.Senha = Convert.ToString(drTabela["SENHA_RAMAL"]);
					if (drTabela["CONTA"] != null)
						Conta = Convert.ToString(drTabela["CONTA"]);
					if (drTabela["CENTRAL_TELEFONICA"] != null)
						IDCentral = Convert.ToInt32(drTabela["CENTRAL_TELEFONICA"]);
					if (drTabela["ROTA"] != null)
						Rota = Convert.ToString(drTabela["ROTA"]);

					// Type 'D' gets the full operation set only when product "IDI" is released for
					// the company. Recording playback is added only when the central has a
					// RECORD_IP.
					if (MelveLin.Seguranca.Modulo.ChaveMelveLinModulo.ProdutoLiberado(Loja.Empresa, "IDI", false) && drTabela["TIPO_CENTRAL"].ToString() == "D")
					{
						Operacoes.AtenderChamada = true;
						Operacoes.CapturarChamada = true;
						Operacoes.CapturarChamadaEstacionada = true;
						Operacoes.Conferencia = true;
						Operacoes.DesconectarChamada = true;
						Operacoes.EstacionarChamada = true;
						Operacoes.ListarChamadasEstacionadas = true;
						Operacoes.RealizarChamada = true;
						Operacoes.TransferirChamada = true;
						Operacoes.TransferirChamadaImediata = true;
						if (drTabela["RECORD_IP"] != null)
							Operacoes.ReproduzirGravacoes = true;
						PermiteAtualizar = true;
					}

					// Type 'P' gets parking, capture, hang-up, dial, immediate transfer, playback
					// and extension blocking. It does not get answer, conference or assisted
					// transfer.
					if (drTabela["TIPO_CENTRAL"].ToString() == "P")
					{
						TipoCentral = TTipoCentral.Digitro;
						Operacoes.CapturarChamada = true;
						Operacoes.CapturarChamadaEstacionada = true;
						Operacoes.DesconectarChamada = true;
						Operacoes.EstacionarChamada = true;
						Operacoes.ListarChamadasEstacionadas = true;
						Operacoes.RealizarChamada = true;
						Operacoes.TransferirChamadaImediata = true;
						Operacoes.ReproduzirGravacoes = true;
						Operacoes.BloqueioDesbloqueioRamal = true;
						PermiteAtualizar = true;
					}

					// Type 'F' can only dial and play recordings.
					if (drTabela["TIPO_CENTRAL"].ToString() == "F")
					{
						TipoCentral = TTipoCentral.Microsip;
						Operacoes.RealizarChamada = true;
						Operacoes.ReproduzirGravacoes = true;
						PermiteAtualizar = true;
					}
				}
			}
			retorno.Ramal = Ramal;
			retorno.Operacoes = Operacoes;
			retorno.Loja = Loja;
			retorno.VendedorUsuario = VendedorUsuario;
			retorno.CentralAtiva = CentralAtiva;
			retorno.DDD = DDD;
			retorno.Conta = Conta;
			retorno.IDCentral = IDCentral;
			retorno.Rota = Rota;
			retorno.PermiteAtualizar = PermiteAtualizar;
			retorno.TipoCentral = TipoCentral;

			return retorno;
		}

		/// <summary>
		/// Returns false only when the current seller (VendedorUsuario) appears in the store's
		/// VENDEDORES_SEM_BLOQUEAR_RAMAL list and exists in FAT_VENDEDOR. Sellers in that list keep
		/// their extension unblocked. An empty or missing list returns true for everyone. Example:
		/// the list is "12,15" and the seller is 15, so the result is false.
		/// </summary>
		public bool BloquearRamalVendedorEmAtendimento(int Empresa, int Revenda)
		{
			string sql;
			List<IDictionary<string, object>> vendedoresSemBloqueioRamal = new List<IDictionary<string, object>>();

			sql = $@"select VENDEDORES_SEM_BLOQUEAR_RAMAL 
                             from CAC_PARAMETRO 
                            where EMPRESA = {Empresa}
                              and REVENDA = {Revenda}";
			string Vendedores = base.DbContext.Obter<string>(sql);

			if (!string.IsNullOrEmpty(Vendedores))
			{
				// The stored value is a comma-separated list spliced into the IN clause, so it
				// must hold seller codes in SQL list form.
				sql = $@"select FV.VENDEDOR 
                                     from FAT_VENDEDOR FV 
                                    inner join CAC_PARAMETRO CP on (FV.EMPRESA = CP.EMPRESA and 
                                                                    FV.REVENDA = CP.REVENDA) 
                                    where FV.EMPRESA = {Empresa}
                                      and FV.REVENDA = {Revenda}
                                      and FV.VENDEDOR in ( {Vendedores})";
				if (!base.DbContext.ToListDictionary(sql).Where(x => x["VENDEDOR"].ToString() == VendedorUsuario.ToString()).ToList().Any())
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Every command method from here on only queues a request when the matching Operacoes flag
		/// was granted by AtualizaParametros. Otherwise the call does nothing and reports no error.
		/// </summary>
		public void AtenderChamadaFunc(string Mensagem)
		{
			if (Operacoes.AtenderChamada)
			{
				IncluiRequisicaoDigitro("cti.ATENDER_CHAMADA");
			}
		}

		public void CapturarChamadaFunc(string RamalOrigem)
		{
			if (Operacoes.CapturarChamada)
			{
				IncluiRequisicaoDigitro("cti.CAPTURAR_CHAMADA", "DISPOSITIVO_CAPTURADO$" + RamalOrigem);
			}
		}

		/// <summary>
		/// Blocking is queued only for sellers subject to blocking and for centrals that allow it.
		/// LiberarRamalFunc applies the same two checks to unblocking.
		/// </summary>
		public void BloquearRamalFunc(int empresa, int revenda)
		{
			if (BloquearRamalVendedorEmAtendimento(empresa, revenda) && Operacoes.BloqueioDesbloqueioRamal)
			{
				IncluiRequisicaoDigitro("cti.BLOQUEAR_RAMAL");
			}
		}

		public void LiberarRamalFunc(int empresa, int revenda)
		{
			if (BloquearRamalVendedorEmAtendimento(empresa, revenda) && Operacoes.BloqueioDesbloqueioRamal)
			{
				IncluiRequisicaoDigitro("cti.DESBLOQUEAR_RAMAL");
			}
		}

		public void ConferenciaFunc()
		{
			if (Operacoes.Conferencia)
			{
				IncluiRequisicaoDigitro("cti.CONFERENCIA");
			}
		}

		/// <summary>
		/// Dials a number through the switch. A 4-digit destination is treated as an internal
		/// extension and sent with an empty route. Any other number uses the central's configured
		/// route. A non-empty Contato travels in TAG10 as CONTATO$value, while an empty one becomes
		/// null.
		/// </summary>
		public void Consulta(string pNumeroDestino, string Contato)
		{
			string lsLcTag10 = "";


			if (Operacoes.RealizarChamada)
			{
				if (pNumeroDestino.Length == 4)
				{
					lsLcTag10 = "ROTA$";
				}
				else
				{
					lsLcTag10 = "ROTA$" + Rota;
				}

				if (Contato != "")
				{
					Contato = "CONTATO$" + Contato;
				}

				IncluiRequisicaoDigitro("cti.CONSULTA", "IDENTIDADE_DESTINO$" + pNumeroDestino, lsLcTag10, "DADOS$", "", "", "", "", Contato);
			}

		}

		/// <summary>
		/// Looks up the extension's current call ID. That ID is sent only when ChamadaAtiva is
		/// true. Otherwise the request goes out as "ID_CHAMADA$" with no ID. The lookup uses the
		/// given empresa and revenda, but the queued request uses the loaded store.
		/// </summary>
		public void DesligarChamadaFunc(int Empresa, int Revenda, bool ChamadaAtiva, int RamalOrigem)
		{
			string tSQL = @"SELECT ID
				  FROM CAC_LIGACAO_STATUS
				 WHERE EMPRESA = :Empresa
				   AND REVENDA = :Revenda
				   AND RAMAL = :RamalOrigem";
			var tsLcIDCHAMADA = base.DbContext.Obter<string>(tSQL, new { Empresa, Revenda, RamalOrigem });
			var tsLcIDChamadaCast = "";
			if (ChamadaAtiva)
			{
				tsLcIDChamadaCast = tsLcIDCHAMADA;
			}
			if (Operacoes.DesconectarChamada)
			{
				IncluiRequisicaoDigitro("cti.DESCONECTA_CHAMADA", "ID_CHAMADA$" + tsLcIDChamadaCast);
			}
		}

		/// <summary>
		/// Sends the parked call's numeric id as ID_CHAMADA.
		/// </summary>
		public void CapturarChamadaEstacionadaFunc(int id)
		{
			IncluiRequisicaoDigitro("cti.CAPTURAR_CHAMADA_ESTACIONADA", "ID_CHAMADA$" + id.ToString());
		}

		public void EstacionarChamadaFunc(CentralTelefonicaConstructorModel dados)
		{
			if (Operacoes.EstacionarChamada)
			{
				IncluiRequisicaoDigitro("cti.ESTACIONAR_CHAMADA");
			}
		}

		public void ListaChamadasEstacionadasFunc(CentralTelefonicaConstructorModel dados)
		{
			if (Operacoes.ListarChamadasEstacionadas)
			{
				IncluiRequisicaoDigitro("cti.PEDE_LISTA_ESTACIONAMENTO");
			}
		}

		/// <summary>
		/// Uses the recording layout, so no device or password tags are sent. The explicit empresa,
		/// revenda and central override the loaded ones only when they are above zero.
		/// </summary>
		public void ReproduzirGravacaoFunc(string pIDGravacao, string pDispositivoDestino, int Empresa, int Revenda, int Central)
		{
			if (Operacoes.ReproduzirGravacoes)
			{
				IncluiRequisicaoDigitro("cti.ECRecord.REPRODUZ_GRAVACAO", "OPERADOR$fenlemex", "ID_GRAVACAO$" + pIDGravacao, "DISPOSITIVO$" + pDispositivoDestino, "", "", "", "", "", true, Empresa, Revenda, Central);
			}
		}

		public void TransfereChamadaFunc()
		{
			if (Operacoes.TransferirChamada)
			{
				IncluiRequisicaoDigitro("cti.TRANSFERE_CHAMADA");
			}
		}

		/// <summary>
		/// Transfers straight to pNumeroDestino with priority 0 and an empty DADOS tag.
		/// </summary>
		public void TransfereChamadaImediataFunc(string pNumeroDestino)
		{
			if (Operacoes.TransferirChamadaImediata)
			{
				IncluiRequisicaoDigitro("cti.TRANSFERE_CHAMADA_IMEDIATA", "DISPOSITIVO_TRANSFERIDO_PARA$" + pNumeroDestino, "PRIORIDADE$0", "DADOS$");
			}
		}


		private void MensagemPainel(string mensagem)
		{
		}

		/// <summary>
		/// Reads the loaded extension's status row and updates Ramal.Status, its direction, DDR,
		/// IDChamada and NumeroIdentificado. It returns any parked-call text, or "". The
		/// parked-call field and '&amp;'-prefixed messages are cleared after being read, so each
		/// one is seen by only one poll. Any error is rethrown as a plain Exception.
		/// </summary>
		private string AtualizaStatusDigitro(CentralTelefonicaConstructorModel dados)
		{
			string tSQL = "";
			string tsLcEspera = "";
			string tsLcMensagem = "";
			string sLcNumeroIdentificado = "";
			IDictionary<string, object> rsLcLigacaoStatus = new Dictionary<string, object>();
			IDbTransaction transaction = null;

			// Keeps the normalized caller number in NumeroIdentificado, and only writes it when it
			// changed.
			void BuscaCliente()
			{
				if (sLcNumeroIdentificado.Equals(NumeroIdentificado) == false)
				{
					NumeroIdentificado = sLcNumeroIdentificado;
				}
			}

			sLcNumeroIdentificado = "";
			tsLcEspera = "";
			tsLcMensagem = "";
			// The direction defaults to incoming. Only ENT_SAI = 'S' marks an outgoing call.
			Ramal.DirecaoChamada = TEntradaSaida.Entrada;
			DDR = "";

			try
			{
				var _Empresa = Loja.Empresa;
				var _Revenda = Loja.Revenda;
				var _Numero = Ramal.Numero;

				tSQL = @"SELECT *
				  FROM CAC_LIGACAO_STATUS
				 WHERE EMPRESA = :Empresa
				   AND REVENDA = :Revenda
				   AND RAMAL = :Numero";
				rsLcLigacaoStatus = base.DbContext.ToDictionary(tSQL, new { Empresa = _Empresa, Revenda = _Revenda, Numero = _Numero }, transaction);

				if (rsLcLigacaoStatus != null)
				{

					if ((rsLcLigacaoStatus["ENT_SAI"] ?? "").ToString() == "S")
					{
						Ramal.DirecaoChamada = TEntradaSaida.Saida;
					}
					DDR = (rsLcLigacaoStatus["NUMERO_ENTRADA_CHAMADA"] ?? "").ToString();

					sLcNumeroIdentificado = (rsLcLigacaoStatus["DISPOSITIVO_ASSOCIADO"] ?? "").ToString();

					if ((rsLcLigacaoStatus["CHAMADA_ESTACIONADA"] ?? "").ToString().Length > 0)
					{
						tsLcEspera = rsLcLigacaoStatus["CHAMADA_ESTACIONADA"].ToString();

						tSQL = @"UPDATE CAC_LIGACAO_STATUS
						   SET CHAMADA_ESTACIONADA = NULL
						 WHERE EMPRESA = :Empresa
						   AND REVENDA = :Revenda
						   AND RAMAL = :Numero";
						base.DbContext.Execute(tSQL, new { Empresa = _Empresa, Revenda = _Revenda, Numero = _Numero }, transaction);
					}

					var cbLcMensagem = rsLcLigacaoStatus["MENSAGEM"] ?? "";
					if (string.IsNullOrEmpty(cbLcMensagem.ToString()) == false)
					{
						// Only messages starting with '&' are taken. The marker is dropped, and up
						// to 1000 characters are kept.
						if (cbLcMensagem.ToString()[0].Equals('&'))
						{
							tsLcMensagem = rsLcLigacaoStatus["MENSAGEM"].ToString().Substring(1, Math.Min(1000, rsLcLigacaoStatus["MENSAGEM"].ToString().Length - 1));

							tSQL = @"UPDATE CAC_LIGACAO_STATUS
						   SET MENSAGEM = NULL
						 WHERE EMPRESA = :Empresa
						   AND REVENDA = :Revenda
						   AND RAMAL = :Numero";
							base.DbContext.Execute(tSQL, new { Empresa = _Empresa, Revenda = _Revenda, Numero = _Numero }, transaction);
						}
					}
					// Normalizes the caller number. A leading 0 is removed (keeping at most 20
					// characters), 8 or 9 digits get the area code, and "SI" becomes empty.
					// Example with DDD 41: "033334444" becomes "33334444", then "4133334444".
					if (string.IsNullOrEmpty(sLcNumeroIdentificado) == false)
					{
						if (sLcNumeroIdentificado[0].Equals('0') == true)
						{
							sLcNumeroIdentificado = sLcNumeroIdentificado.Substring(1, Math.Min(20, sLcNumeroIdentificado.Length - 1));
						}

						if (sLcNumeroIdentificado.Length == 8 || sLcNumeroIdentificado.Length == 9)
						{
							sLcNumeroIdentificado = DDD.ToString() + sLcNumeroIdentificado;
						}

						if (sLcNumeroIdentificado.Equals("SI"))
						{
							sLcNumeroIdentificado = "";
						}
					}

					// An unknown or empty STATUS matches no case. Ramal.Status then keeps its
					// previous value and NumeroIdentificado is not updated.
					switch ((rsLcLigacaoStatus["STATUS"] ?? "").ToString().FirstOrDefault())
					{
						case 'D':
							IDChamada = "";
							Ramal.Status = EnumStatus.DESLIGADO;
							BuscaCliente();
							break;
						case 'B':
							IDChamada = "";
							Ramal.Status = EnumStatus.BLOQUEADO;
							BuscaCliente();
							break;
						case 'A':
							IDChamada = rsLcLigacaoStatus["ID"].ToString();
							Ramal.Status = EnumStatus.LIGADO;
							BuscaCliente();
							break;
						case 'C':
							IDChamada = rsLcLigacaoStatus["ID"].ToString();
							Ramal.Status = EnumStatus.CHAMANDO;
							BuscaCliente();
							break;
					}
				}
				else
				{
					// With no status row the extension is SEMSTATUS. BuscaCliente then stores the
					// empty number.
					Ramal.Status = EnumStatus.SEMSTATUS;
					BuscaCliente();
				}

				if (!string.IsNullOrEmpty(tsLcMensagem))
				{
					MensagemPainel(tsLcMensagem);
				}

				sPbListaChamadas = tsLcEspera;

				if (!string.IsNullOrEmpty(tsLcEspera))
				{
					return tsLcEspera;
				}
				else
				{
					return "";
				}
			}
			catch (Exception)
			{
				throw new Exception();
			}
		}

		/// <summary>
		/// Blocks the calling thread and polls the status every 3 seconds. It stops when a
		/// parked-call value is returned, which it stores in ChamadasEstacionadas, or when
		/// PermiteAtualizar is false. The argument must be a CentralTelefonicaConstructorModel or
		/// the cast throws.
		/// </summary>
		public void TimerStatusOnTimer(object ObjDados)
		{
			long nTempo = 0;
			string sStatus = "";
			CentralTelefonicaConstructorModel dadosCentral = (CentralTelefonicaConstructorModel)ObjDados;

			while (string.IsNullOrEmpty(sStatus) && PermiteAtualizar)
			{
				Thread.Sleep(3000);
				sStatus = AtualizaStatusDigitro(dadosCentral);

				nTempo++;
			}

			if (!string.IsNullOrEmpty(sStatus))
			{
				ChamadasEstacionadas = sStatus;
			}

		}

		/// <summary>
		/// Reloads the parameters. The tab is shown only when an extension was found, which needs
		/// the integration on, an active central and a non-zero RAMAL.
		/// </summary>
		public bool ExibirAbaCentralTelefonica(CentralTelefonicaConstructorModel dados)
		{
			AtualizaParametros(dados);
			return Ramal.Numero > 0;
		}

		/// <summary>
		/// Clients are looked up by the switch's associated device only when the status row has
		/// one. Otherwise ClientesIdentificados is left unset.
		/// </summary>
		public StatusCentralTelefonicaResult StatusCliente(int empresa, int revenda, int ramal)
		{
			var retorno = new StatusCentralTelefonicaResult();
			retorno.SituacaoCentralTelefonica = StatusCentralTelefonica(empresa, revenda, ramal);
			if (!string.IsNullOrEmpty(retorno.SituacaoCentralTelefonica.DispositivoAssociado))
			{
				retorno.ClientesIdentificados = new IntegracaoCentralModulo().GetClienteIdentificado(new FiltroClienteIdentificadoModel()
				{
					NumeroIdentificado = retorno.SituacaoCentralTelefonica.DispositivoAssociado,
				});
			}
			return retorno;
		}

		/// <summary>
		/// True when the seller's DTA_LIBERACAO holds a value. BuscaStatusVendedor reads this as
		/// the seller being free ('L').
		/// </summary>
		public bool VendedorEmAtendimento(int empresa, int revenda, int vendedor)
		{
			string tSQL = @"select DTA_LIBERACAO
            from FAT_VENDEDOR 
           where EMPRESA  = :empresa
             and REVENDA  = :revenda
             and VENDEDOR = :vendedor";

			var result = base.DbContext.ExecuteScalar<string>(tSQL, new { empresa, revenda, vendedor });
			return !string.IsNullOrEmpty(result);
		}

		/// <summary>
		/// An unknown seller resolves to 0, for which AlteraStatusVendedor returns an empty result.
		/// For 'L', buscaStatus = true keeps the stored release date. Both branches still queue the
		/// matching unblock or block request, subject to its checks.
		/// </summary>
		public SituacaoCentralTelefonicaResult BuscaStatusVendedor(int empresa, int revenda, int usuario)
		{
			var vendedor = new MelveLin.Faturamento.Modulo.FatVendedorModulo().ObterVendedor(empresa, revenda, usuario).GetValueOrDefault();
			AtualizaParametros(new CentralTelefonicaConstructorModel() { Empresa = empresa, Revenda = revenda, UsuarioVendedor = usuario });
			if (VendedorEmAtendimento(empresa, revenda, vendedor))
			{
				return AlteraStatusVendedor(empresa, revenda, vendedor, 'L', true);
			}
			else
			{
				return AlteraStatusVendedor(empresa, revenda, vendedor, 'O', false);
			}
		}

		/// <summary>
		/// Any tipo other than 'L' blocks. The parameters are reloaded first so the extension and
		/// operation flags match this store and user. AlteraStatusVendedor runs only for sellers
		/// subject to blocking, and it queues its own block or unblock request.
		/// </summary>
		public void AlterarStatusVendedorClick(int empresa, int revenda, int usuario, char tipo)
		{
			var vendedor = new MelveLin.Faturamento.Modulo.FatVendedorModulo().ObterVendedor(empresa, revenda, usuario).GetValueOrDefault();
			AtualizaParametros(new CentralTelefonicaConstructorModel() { Empresa = empresa, Revenda = revenda, UsuarioVendedor = usuario });
			if (tipo == 'L')
			{
				LiberarRamalFunc(empresa, revenda);
			}
			else
			{
				BloquearRamalFunc(empresa, revenda);
			}

			if (BloquearRamalVendedorEmAtendimento(empresa, revenda))
			{
				AlteraStatusVendedor(empresa, revenda, vendedor, tipo);
			}
		}

		/// <summary>
		/// 'L' marks the seller free: it sets DTA_LIBERACAO to now unless buscaStatus is true, then
		/// requests unblocking. Any other tipo marks the seller busy, clears DTA_LIBERACAO, then
		/// requests blocking. A seller of 0 returns the default result with no writes.
		/// </summary>
		public SituacaoCentralTelefonicaResult AlteraStatusVendedor(int empresa, int revenda, int vendedor, char tipo, bool buscaStatus = false)
		{
			var retorno = new SituacaoCentralTelefonicaResult();
			if (vendedor == 0)
			{
				return retorno;
			}

			if (tipo == 'L')
			{
				retorno.Livre = true;
				retorno.Ocupado = false;
				retorno.DescricaoSituacaoAtual = "Livre";
				retorno.Tipo = 'L';

				if (buscaStatus == false)
				{
					string tSQL = @"UPDATE
                        FAT_VENDEDOR
                        SET
                        DTA_LIBERACAO = :dtaLiberacao
                        WHERE
                        EMPRESA = :empresa
                        AND REVENDA = :revenda
                        AND VENDEDOR = :vendedor";

					base.DbContext.Execute(tSQL, new { empresa, revenda, vendedor, dtaLiberacao = DateTime.Now });
				}

				LiberarRamalFunc(empresa, revenda);
			}
			else
			{
				retorno.Livre = false;
				retorno.Ocupado = true;
				retorno.DescricaoSituacaoAtual = "Ocupado";
				retorno.Tipo = 'O';

				string tSQL = @"UPDATE
                              FAT_VENDEDOR
                            SET
                              DTA_LIBERACAO = NULL
                            WHERE
                              EMPRESA = :empresa
                              AND REVENDA = :revenda
                              AND VENDEDOR = :vendedor";

				base.DbContext.Execute(tSQL, new { empresa, revenda, vendedor });
				BloquearRamalFunc(empresa, revenda);
			}

			return retorno;
		}

		/// <summary>
		/// Reads the extension's status row and adds readable labels. With no row, a new object
		/// with a default Status falls to "Inativo ou Módulo Bloqueado". Situacao joins the label
		/// and the formatted device. Example: "Em ligação - (41) 3333-4444".
		/// </summary>
		public StatusCentralTelefonica StatusCentralTelefonica(int empresa, int revenda, int ramal)
		{
			var sql = @"select STATUS Status, 
                               DISPOSITIVO_ASSOCIADO DispositivoAssociado 
                        from CAC_LIGACAO_STATUS 
                        WHERE 
                            EMPRESA = :empresa and 
                            REVENDA = :revenda and 
                            RAMAL = :ramal";

			var result = base.DbContext.Obter<StatusCentralTelefonica>(sql, new { empresa, revenda, ramal });

			if (result == null)
			{
				result = new StatusCentralTelefonica();
			}

			switch (result.Status)
			{
				case 'D':
					result.DesStatus = "No gancho";
					break;
				case 'B':
					result.DesStatus = "Bloqueado";
					break;
				case 'A':
					result.DesStatus = "Em ligação";
					break;
				case 'C':
					result.DesStatus = "Chamando";
					break;
				default:
					result.DesStatus = "Inativo ou Módulo Bloqueado";
					break;
			}

			result.Situacao = result.DesStatus;
			if (!string.IsNullOrEmpty(result.DispositivoAssociado))
			{
				result.Situacao += " - " + FormataTelefoneCentralTelefonica(result.DispositivoAssociado);
			}

			return result;
		}

		/// <summary>
		/// Formats by length. "4133334444" becomes "(41) 3333-4444", and "41999998888" becomes
		/// "(41) 99999-8888". For 12 characters the first one, such as a leading 0, is skipped, so
		/// "041999998888" becomes "(41) 99999-8888". Other lengths come back unchanged.
		/// </summary>
		public string FormataTelefoneCentralTelefonica(string telefone)
		{
			if (string.IsNullOrEmpty(telefone))
			{
				return "";
			}

			if (telefone.Length == 10)
			{
				return $"({FENLEMEXUtils.Copy(telefone, 0, 2)}) {FENLEMEXUtils.Copy(telefone, 2, 4)}-{FENLEMEXUtils.Copy(telefone, 6, 4)}";
			}

			else if (telefone.Length == 11)
			{
				return $"({FENLEMEXUtils.Copy(telefone, 0, 2)}) {FENLEMEXUtils.Copy(telefone, 2, 5)}-{FENLEMEXUtils.Copy(telefone, 7, 4)}";
			}

			else if (telefone.Length == 12)
			{
				return $"({FENLEMEXUtils.Copy(telefone, 1, 2)}) {FENLEMEXUtils.Copy(telefone, 3, 5)}-{FENLEMEXUtils.Copy(telefone, 8, 4)}";
			}

			return telefone;
		}

		/// <summary>
		/// Picks the screen to open for a call. Without a Cliente the result stays empty. For
		/// Atendimento in Faturamento_Fabrica, NovoContatoFAA opens unless RegistraAtendimento
		/// already chose the open contact's screen. For Veiculos_EPedidos the screen is always
		/// NovoContatoVEP, and ParametroTela carries RegistraAtendimento's answer.
		/// RegistraAtendimento's confirmation exception reaches the caller unchanged.
		/// </summary>
		public DirecionamentoCentralTelefonicaResult DirecionamentoCentralTelefonica(DirecionamentoCentralTelefonicaRequest model)
		{
			var retorno = new DirecionamentoCentralTelefonicaResult();

			if (model.FuncaoSolicitacao == FuncaoCentralTelefonica.Atendimento)
			{
				if (model.ModuloSolicitacao == ModuloSistema.Faturamento_Fabrica)
				{
					if (model.Cliente != null)
					{
						if (!RegistraAtendimento(model.Cliente.Value, model.Usuario, model.ModuloSolicitacao, ref retorno, model.PerguntaResposta))
						{
							retorno.Tela = "NovoContatoFAA";
							retorno.NomeFuncao = "NovoContato";
						}
					}
				}

				if (model.ModuloSolicitacao == ModuloSistema.Veiculos_EPedidos)
				{
					if (model.Cliente != null)
					{
						retorno.Tela = "NovoContatoVEP";
						retorno.NomeFuncao = "NovoContato";
						retorno.ParametroTela = RegistraAtendimento(model.Cliente.Value, model.Usuario, model.ModuloSolicitacao, ref retorno, model.PerguntaResposta);
					}
				}
			}

			if (model.FuncaoSolicitacao == FuncaoCentralTelefonica.Venda)
			{
				if (model.ModuloSolicitacao == ModuloSistema.Faturamento_Fabrica)
				{
					if (model.Cliente != null)
					{
						retorno.Tela = "NovoContatoFAA";
						retorno.NomeFuncao = "NovoContato";
					}
				}
			}

			return retorno;
		}

		/// <summary>
		/// Looks for an open ('A') contact of origin 'V' for this client that is assigned to the
		/// user. If none exists it returns false. If one exists and no answer was given, it throws
		/// BeltaroException code 208 carrying a yes/no question, and the caller repeats the request
		/// with the answer. "S" returns true, and for Faturamento_Fabrica it also points the result
		/// at the open contact. Any other answer returns false.
		/// </summary>
		public bool RegistraAtendimento(int cliente, int usuario, ModuloSistema modulo, ref DirecionamentoCentralTelefonicaResult result, string perguntaResposta = null)
		{
			string sql;
			sql = @"select CAC.EMPRESA Empresa, 
                             CAC.REVENDA Revenda, 
                             CAC.CLIENTE Cliente, 
                             CAC.CONTATO Contato, 
                             CAC.CHASSI Chassi, 
                             CAC.ORIGEM Origem, 
                             CAC.POSVENDA PosVenda, 
                             CAP.QUESTIONARIO Questionario, 
                             CAC.NOVO_USADO NovoUsado, 
                             (select CLI.NOME from FAT_CLIENTE CLI where CLI.CLIENTE = CAC.CLIENTE) Nome, 
                               (select min(PROP.PROPOSTA) 
                                  from VEI_PROPOSTA PROP 
                                 where PROP.EMPRESA = CAC.EMPRESA 
                                   and PROP.REVENDA = CAC.REVENDA 
                                   and PROP.CONTATO = CAC.CONTATO) Proposta 
                        from CAC_CONTATO CAC 
                            left join CAC_AGENDA_PESQUISA CAP 
                             on (CAP.EMPRESA = CAC.EMPRESA 
                             and CAP.REVENDA = CAC.REVENDA 
                             and CAP.AGENDA_PESQUISA = CAC.AGENDA_PESQUISA) 
                       where CAC.CLIENTE = :cliente
                         and CAC.ORIGEM = 'V'
                         and CAC.SITUACAO = 'A'
                         and CAC.USUARIO_ENCAMINHADO = :usuario";

			var contatoEmAberto = base.DbContext.Obter<ConsultaAtendimentoExistenteFAA>(sql, new { cliente, usuario });

			if (contatoEmAberto != null)
			{
				if (string.IsNullOrEmpty(perguntaResposta) == true)
				{
					var pergunta = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Já existe atendimento em andamento para este cliente. Deseja registrar atendimento?");
					throw new BeltaroException("Operação necessita de confirmação", "", 208, pergunta);
				}
				else if (perguntaResposta == "S")
				{
					if (modulo == ModuloSistema.Faturamento_Fabrica)
					{
						result.Tela = "TelaInicialAtendimentoFAA";
						result.NomeFuncao = "";
						result.ParametroTela = contatoEmAberto;
					}

					return true;
				}
			}

			return false;
		}
	}
}
