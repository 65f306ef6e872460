/*
 * Classifies customers by how recently they were contacted, and sends visit and registration data
 * to an external CRM over REST, with a CSV record of each run. The first path runs as a batch. It
 * compares the days since each customer's latest providence with per-company thresholds, rewrites
 * the three class columns of FAT_CLIENTE, and then fills any class still NULL with '2'. The second
 * path reads pending visits or customers, posts one JSON payload per record, and marks a record as
 * sent only when the CRM accepted it. It then writes every payload, with the response body kept in
 * Status, to CSV files in the company's output directory. The instance field falhaEnvioCadastro
 * carries the outcome of one customer's account and contact posts to the caller, so customers must
 * be integrated one at a time.
 */
using MelveLin.Application.Fabrica.RENNOTIA.Services;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MelveLin.Utils;
using MelveLin.DTO.Models.CRM;
using MelveLin.Application.Geral;

namespace MelveLin.Application.Fabrica.RENNOTIA
{
	public class RennotiaCrmClassificacaoClientesModulo : BaseModulo
	{
		/// <summary>
		/// File name of the visits CSV written by EnviarVisitasClientesRennotia into the directory
		/// configured for the company and dealer.
		/// </summary>
		public const string NOME_ARQUIVO_VISITAS = "VisitasExportadas.csv";
		public const string NOME_ARQUIVO_CADASTRO_CLIENTE = "CadastrosClientesExportados.csv";

		/// <summary>
		/// Builds the authorized POST requests that every CRM call in this class sends, one per
		/// company and dealer.
		/// </summary>
		private readonly RennotiaIntegracaoCrmService integracaoCrmService;
		/// <summary>
		/// Reset at the start of each IntegrarCliente call and set only when the account or a
		/// contact post fails. EnviarCadastroClienteRennotia reads it right after that call to
		/// decide whether to mark the customer as sent.
		/// </summary>
		private bool falhaEnvioCadastro;

		public RennotiaCrmClassificacaoClientesModulo()
		{
			this.integracaoCrmService = new RennotiaIntegracaoCrmService();
		}

		/// <summary>
		/// C# evaluates the operands left to right, so customers with providences are reclassified
		/// before NULL classes are defaulted. For example, 3 rows updated by the first step and 5
		/// by the second give "Total de clientes processados [8]."
		/// </summary>
		public string ProcessaClassificacaoClienteRennotia()
		{
			return $"Total de clientes processados [" + ( this.AtualizarClassificacaoClientesComProvidencia() + this.AtualizarClassificacaoClientesSemProvidencia() ) + "].";
		}

        /// <summary>
        /// Returns the sum of the counts returned by the per-customer updates, or 0 when the query
        /// finds nothing.
        /// </summary>
        private int AtualizarClassificacaoClientesComProvidencia()
		{
			var totalRegistrosAtualizados = 0;
            
            
            // For each customer, the inner query takes the latest providence date and its distance
            // from now in days, then sets each class to '1' when that distance is within the
            // matching active threshold and to '2' otherwise. For example, with a last contact 40
            // days ago, CLIENTE_ATIVO_PECA = 90 and CLIENTE_ATIVO_VEICULO = 30, parts becomes '1'
            // and vehicle becomes '2'. The outer WHERE keeps only customers whose stored classes
            // differ from the computed ones.
            var classificacaoClientes = DbContext.ObterLista<RennotiaCrmClassificacaoClientes>($@"SELECT CALC.*
										FROM FAT_CLIENTE C
										INNER JOIN (
																	SELECT 
					                                            CC.CLIENTE Cliente
					                                            ,MAX ( CP.DTA_PROVIDENCIA ) DTA_PROVIDENCIA
					                                            ,{(DbContext.IsOracle() ? "TRUNC ( ABS ( SYSDATE - MAX ( CP.DTA_PROVIDENCIA ) ) )" : "CAST ( ABS ( DATEDIFF ( DAY, MAX ( CP.DTA_PROVIDENCIA ), GETDATE() ) ) AS INT )")} DIAS
										                                                ,CASE 
										                                                    WHEN {(DbContext.IsOracle() ? "SYSDATE - MAX ( CP.DTA_PROVIDENCIA )" : "DATEDIFF ( DAY, MAX ( CP.DTA_PROVIDENCIA ), GETDATE() )")} <= MP.CLIENTE_ATIVO_VEICULO THEN '1'
										                                                    ELSE '2' -- Default para casos fora do intervalo
										                                                END ClassificacaoRennotia
										                                                ,CASE 
										                                                    WHEN {(DbContext.IsOracle() ? "SYSDATE - MAX ( CP.DTA_PROVIDENCIA )" : "DATEDIFF ( DAY, MAX ( CP.DTA_PROVIDENCIA ), GETDATE() )")} <= MP.CLIENTE_ATIVO_PECA THEN '1'
										                                                    ELSE '2' -- Default para casos fora do intervalo
										                                                END ClassePecasRennotia
										                                                ,CASE 
										                                                    WHEN {(DbContext.IsOracle() ? "SYSDATE - MAX ( CP.DTA_PROVIDENCIA )" : "DATEDIFF ( DAY, MAX ( CP.DTA_PROVIDENCIA ), GETDATE() )")} <= MP.CLIENTE_ATIVO_OFICINA THEN '1'
										                                                    ELSE '2' -- Default para casos fora do intervalo
										                                                END ClasseOficinaRennotia
											                                            FROM CAC_PROVIDENCIA CP
											                                            INNER JOIN RENNOTIA_PARAMETRO MP ON MP.EMPRESA = CP.EMPRESA AND MP.REVENDA = CP.REVENDA
											                                            INNER JOIN CAC_CONTATO CC ON CC.EMPRESA = CP.EMPRESA AND CC.REVENDA = CP.REVENDA AND CC.CONTATO = CP.CONTATO
											                                            INNER JOIN FAT_CLIENTE FC ON FC.CLIENTE = CC.CLIENTE
									                                            WHERE COALESCE ( FC.CLASSIFICACAO_RENNOTIA, 'X' ) != '0' -- Ignora TODOS os Top Clientes
									                                            GROUP BY
										                                            CC.CLIENTE
										                                            ,MP.CLIENTE_TOP_VEICULO
										                                            ,MP.CLIENTE_ATIVO_VEICULO
										                                            ,MP.CLIENTE_INATIVO_VEICULO
										                                            ,MP.CLIENTE_TOP_PECA
										                                            ,MP.CLIENTE_ATIVO_PECA
										                                            ,MP.CLIENTE_INATIVO_PECA
										                                            ,MP.CLIENTE_TOP_OFICINA
										                                            ,MP.CLIENTE_ATIVO_OFICINA
										                                            ,MP.CLIENTE_INATIVO_OFICINA 
																				) CALC ON CALC.CLIENTE = C.CLIENTE
											WHERE C.CLASSIFICACAO_RENNOTIA != CALC.ClassificacaoRennotia
											    OR C.CLASSE_PECAS_RENNOTIA != CALC.ClassePecasRennotia
											    OR C.CLASSE_OFICINA_RENNOTIA != CALC.ClasseOficinaRennotia ");

			if (classificacaoClientes == null || !classificacaoClientes.Any())
			{
				return totalRegistrosAtualizados;
			}
            
			// Each row from the query is bound as the parameter object, so its Cliente and class
			// property names must match the placeholders in the UPDATE.
			foreach (var item in classificacaoClientes)
			{
				totalRegistrosAtualizados += this.DbContext.Execute(@"   UPDATE FAT_CLIENTE
                                                SET
                                                    CLASSIFICACAO_RENNOTIA = :ClassificacaoRennotia
                                                    ,CLASSE_PECAS_RENNOTIA = :ClassePecasRennotia
                                                    ,CLASSE_OFICINA_RENNOTIA = :ClasseOficinaRennotia
                                                WHERE CLIENTE = :Cliente ", item, null, true);
			}

			return totalRegistrosAtualizados;
		}

		/// <summary>
		/// Gives every NULL class column of any customer the value '2', while leaving columns that
		/// already hold a value unchanged. Returns the number of rows the statement affected.
		/// </summary>
		private int AtualizarClassificacaoClientesSemProvidencia()
		{
			var sql = @" UPDATE FAT_CLIENTE
                                        SET
                                            CLASSIFICACAO_RENNOTIA = CASE WHEN CLASSIFICACAO_RENNOTIA IS NULL THEN '2' ELSE CLASSIFICACAO_RENNOTIA END
                                            ,CLASSE_PECAS_RENNOTIA = CASE WHEN CLASSE_PECAS_RENNOTIA IS NULL THEN '2' ELSE CLASSE_PECAS_RENNOTIA END
                                            ,CLASSE_OFICINA_RENNOTIA = CASE WHEN CLASSE_OFICINA_RENNOTIA IS NULL THEN '2' ELSE CLASSE_OFICINA_RENNOTIA END
                                        WHERE CLASSIFICACAO_RENNOTIA IS NULL
                                            OR CLASSE_PECAS_RENNOTIA IS NULL
                                            OR CLASSE_OFICINA_RENNOTIA IS NULL ";
			var result = this.DbContext.Execute(sql, null, null, true);
			
			return result;
		}

		/// <summary>
		/// TipoClasseRennotia "P" selects the parts column and "V" the vehicle column; any other
		/// value, including null, selects the workshop column. The chosen column name is placed
		/// into the SQL text, while the customer is bound as a parameter.
		/// </summary>
		public string AlteraClassificacaoRennotia(RennotiaCrmAlteraClassificacao request)
		{
			string classeRennotia = request.TipoClasseRennotia == "P" ? "CLASSE_PECAS_RENNOTIA" : request.TipoClasseRennotia == "V" ? "CLASSIFICACAO_RENNOTIA" : "CLASSE_OFICINA_RENNOTIA";
			string sql = "select COALESCE(" + classeRennotia + ", '2') from FAT_CLIENTE WHERE CLIENTE = :Cliente ";
			// COALESCE turns a NULL class into '2', so the toggle below always has a character to
			// test.
			char retorno = this.DbContext.ExecuteScalar<char>(sql, request);

			// Toggles the top-customer mark: '0' becomes '1', and any other value ('1', '2' or a
			// NULL read as '2') becomes '0'.
			if (retorno == '0')
			{
				retorno = '1';
			}
			else
			{
				retorno = '0';
			}
			sql = "UPDATE FAT_CLIENTE SET " + classeRennotia + " = :classeRennotia WHERE CLIENTE = :Cliente";
			// The write is unconditional and affects every FAT_CLIENTE row with that CLIENTE, so a
			// missing customer leads to a zero-row update instead of an error.
			this.DbContext.Execute(sql, new { Cliente = request.Cliente, classeRennotia = retorno });

			return "Classificação do cliente atualizada.";
		}

		/// <summary>
		/// Validates the period and then sends every pending visit from DateTime.MinValue onward,
		/// leaving the filtering to the request model. Fails when nothing was sent.
		/// </summary>
		public string ExportarVisitasClientes(RennotiaParametroVisitasModel request)
		{
			// A start or end date left at its default is rejected before any query runs.
			if (request.DataI == DateTime.MinValue || request.DataF == DateTime.MinValue)
			{
				throw new BeltaroParametrosRequestInvalidos("Informe o Período.");
			}
			var dataF = request.DataF?.Date;
			var dataI = request.DataI?.Date;
			// The comparison uses the date parts only, so the same day with different times
			// passes. If either value is null, the lifted comparison is false and no error is
			// raised.
			if (dataF < dataI)
			{
				throw new BeltaroParametrosRequestInvalidos("Período final não pode ser menor que inicial.");
			}
			List<VisitasEntregaDadosRequest> retorno = this.EnviarVisitasClientesRennotia(DateTime.MinValue, request, out string arquivoGerado);
			if (retorno == null || retorno.Count == 0)
			{
				throw new BeltaroParametrosRequestInvalidos("Nenhuma Visita encontrada.");
			}
			return $"Visitas enviadas com sucesso.";
		}

		/// <summary>
		/// Reads the pending providences once and builds one CRM payload per record from that
		/// snapshot, so the counts in every payload are computed over the same list. Records are
		/// marked as sent one by one, only after a successful response. Failed records are still
		/// written to the CSV with the error body in Status.
		/// </summary>
		public List<VisitasEntregaDadosRequest> EnviarVisitasClientesRennotia(DateTime dataInicioEnvioVisitas, RennotiaParametroVisitasModel param, out string fullPathArquivoGerado)
		{
			var listaProvidencia = new CacProvidenciaModulo(this.DbContext).ObterRegistrosEnvioVisitasRennotia(dataInicioEnvioVisitas, param);
			var providenciaModulo = new CacProvidenciaModulo(this.DbContext);
			// Stays null unless the loop finishes and the CSV is saved, because any exception
			// skips the save and leaves the records already marked as sent unchanged.
			fullPathArquivoGerado = null;

			try
			{
				var listEntregaDadosRequest = new List<VisitasEntregaDadosRequest>();
				foreach (var item in listaProvidencia)
				{
					// The class totals, the same-day total (records whose providence shares this
					// record's calendar date) and the marketing total all come from the full list,
					// not just the customers visited so far.
					var entregaDados = new VisitasEntregaDadosRequest()
					{
						Cr093ClasseClientes = ObterClasseCliente(item.ClassificacaoRennotia),
						Cr093ClientesnaClasse = ObterTotalClientesClasse(item.ClassificacaoRennotia, listaProvidencia),
						Cr093DataContato = item.DtaProvidencia.ToString("yyyy-MM-ddTHH:mm:ss"),
						Cr093TotalContatados = listaProvidencia.Distinct().Where(x => x.DtaProvidencia.Date == item.DtaProvidencia.Date).Count(),
						Cr093Concessionarias = new Concessionarias { Id = item.IDCRennotia },
						Cr093TotalMkt = ObterTotalClientesClasseMkt(item.ClassificacaoRennotia, listaProvidencia),
						Empresa = item.Empresa,
						Revenda = item.Revenda,
						Contato = item.Contato,
						Providencia = item.Providencia,
						DtaProvidencia = item.DtaProvidencia,
						Cliente = item.Cliente,
						IdcRennotia = item.IDCRennotia
					};
					var restRequest = this.integracaoCrmService.ObterRestRequestAuthorized(param.Empresa, param.Revenda, Method.POST);
					restRequest.RequestFormat = DataFormat.Json;
					// Nulls are left out of the JSON body, so optional CRM fields that have no
					// value are omitted instead of sent as null.
					restRequest.AddJsonBody(JsonConvert.SerializeObject(entregaDados, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));

					IRestResponse restresponse = new RestClient(param.UrlVisitas) { Timeout = -1 }.Execute(restRequest);
					
					// The raw response body is kept as the status, and that status is what reaches
					// the CSV for both accepted and rejected posts.
					entregaDados.Status = restresponse.Content;
					if (restresponse.IsSuccessful)
					{
						providenciaModulo.AtualizarEnvioRennotia(item.Empresa, item.Revenda, item.Contato, item.Providencia, null);
					}
					listEntregaDadosRequest.Add(entregaDados);
				}
				// The output directory is looked up only after all posts have run, and it uses the
				// company and dealer from the request, not from each record.
				string diretorioSaida = new RENNOTIAParametroModulo(this.DbContext).ObterDiretorioSaida(param.Empresa, param.Revenda);
				fullPathArquivoGerado = ExportarArquivoCsvService.SalvarComoCsv(listEntregaDadosRequest, diretorioSaida, NOME_ARQUIVO_VISITAS);
				return listEntregaDadosRequest;
			}
			catch (Exception ex)
			{
				// Any failure, whether in the HTTP calls, the marking or the CSV save, is rethrown
				// as BeltaroException with the original as inner exception and its message.
				throw new BeltaroException(ex, ex.Message);
			}
		}

		/// <summary>
		/// Maps the stored class code to the label the CRM expects; any other value, null included,
		/// becomes an empty string.
		/// </summary>
		private string ObterClasseCliente(string classRennotia)
		{
			switch (classRennotia)
			{
				case "0":
					return "Top_Cliente";
				case "1":
					return "Cliente_Ativo";
				case "2":
					return "Cliente_Baixa_Atividade";
				default:
					return "";
			}
		}

		/// <summary>
		/// Counts the records in the batch that have the given class code, so a customer with
		/// several pending visits is counted once per record.
		/// </summary>
		private int ObterTotalClientesClasse(string classe, List<ObterRegistrosEnvioVisitasRennotia> visitas)
		{
			return visitas.Distinct().Where(x => x.ClassificacaoRennotia == classe).Count();
		}

		/// <summary>
		/// Counts records of the class with marketing flag 'S' whose marketing action happened less
		/// than a year ago. An action 11 months old still counts, since adding one year lands a
		/// month after now. A null action date makes the lifted comparison false, so the record is
		/// excluded.
		/// </summary>
		private int ObterTotalClientesClasseMkt(string classe, List<ObterRegistrosEnvioVisitasRennotia> visitas)
		{
			var dataAtual = DateTime.Now;
			return visitas.Distinct().Where(x => x.ClassificacaoRennotia == classe && x.RennotiaAcaoMkt == 'S' && x.RennotiaDtaAcaoMkt?.AddYears(1) >= dataAtual).Count();
		}
	
		/// <summary>
		/// Only checks the order of the period, since null dates pass. The returned list is
		/// discarded; the confirmation text is returned even when no customer was pending.
		/// </summary>
		public string ExportarCadastroCliente(EnviaCadastroClienteRequest request)
		{
			var dataF = request.DataF?.Date;
			var dataI = request.DataI?.Date;

			if (dataF < dataI)
			{
				throw new BeltaroParametrosRequestInvalidos("Período final não pode ser menor que inicial.");
			}

			List<ObjetosCadastrosModel> retorno = this.EnviarCadastroClienteRennotia(request, out string arquivoGerado);

			return $"Clientes enviados com sucesso.";
		}

		/// <summary>
		/// Integrates the pending customers one by one. An exception for one customer is written to
		/// the console and the loop moves on. A customer is marked as sent only when
		/// IntegrarCliente returned a model and neither its account nor its contact posts failed.
		/// </summary>
		public List<ObjetosCadastrosModel> EnviarCadastroClienteRennotia(EnviaCadastroClienteRequest credenciais, out string fullPathArquivoGerado)
		{
			var listaIntegracaoCliente = new List<ObjetosCadastrosModel>();
			fullPathArquivoGerado = null;
			var fatCliModulo = new FatClienteRennotiaModulo(this.DbContext);
			var clientesEnvioRennotia = fatCliModulo.ObterClientesEnvioRennotia(credenciais);
			if (clientesEnvioRennotia == null || clientesEnvioRennotia.Count == 0)
			{
				// With nothing pending the method returns before any directory lookup, so no CSV
				// files are written and the output path stays null.
				return listaIntegracaoCliente;
			}
			foreach (var item in clientesEnvioRennotia)
			{
				try
				{
					var clienteIntegrado = IntegrarCliente(credenciais, item, fatCliModulo);
					if (clienteIntegrado is not null)
					{
						listaIntegracaoCliente.Add(clienteIntegrado);
						if (!this.falhaEnvioCadastro)
						{
							fatCliModulo.UpdateEnvioRennotia(item);
						}
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine("Erro: " + ex.Message);
				}
			}

			string diretorioSaida = new RENNOTIAParametroModulo(this.DbContext).ObterDiretorioSaida(credenciais.Empresa, credenciais.Revenda);
			// Writes six CSV files, one per payload type. Lists are flattened with SelectMany, so
			// a customer with three contacts adds three rows to the contact file. Only the account
			// file's path is returned to the caller.
			fullPathArquivoGerado = ExportarArquivoCsvService.SalvarComoCsv(listaIntegracaoCliente.Select(x => x.Account), diretorioSaida, "AccountCadastrosClientesExportados.csv");

			ExportarArquivoCsvService.SalvarComoCsv(listaIntegracaoCliente.SelectMany(x => x.ListContact), diretorioSaida, "ContactCadastrosClientesExportados.csv");

			ExportarArquivoCsvService.SalvarComoCsv(listaIntegracaoCliente.Select(x => x.CnpjReceita), diretorioSaida, "CNPJReceitaCadastrosClientesExportados.csv");

			ExportarArquivoCsvService.SalvarComoCsv(listaIntegracaoCliente.SelectMany(x => x.CnaeSecundario), diretorioSaida, "CNAESecundarioCadastrosClientesExportados.csv");

			ExportarArquivoCsvService.SalvarComoCsv(listaIntegracaoCliente.SelectMany(x => x.ListQuadroSocietario), diretorioSaida, "QuadroSocietarioCadastrosClientesExportados.csv");

			ExportarArquivoCsvService.SalvarComoCsv(listaIntegracaoCliente.Select(x => x.GrupoEmpresarial), diretorioSaida, "GrupoEmpresarialCadastrosClientesExportados.csv");

			return listaIntegracaoCliente;

		}

		/// <summary>
		/// The account is posted before contacts and the business group because it yields the CRM
		/// identifier (idc) that the later posts use to link to it. CNPJ registry data is fetched
		/// and posted only for legal entities, and a failed lookup aborts the whole customer by
		/// returning null.
		/// </summary>
		private ObjetosCadastrosModel IntegrarCliente(EnviaCadastroClienteRequest credenciais, long cliente, FatClienteRennotiaModulo fatCliModulo, System.Data.IDbTransaction transaction = null)
		{
			// Cleared here so a failure left from the previous customer does not block marking
			// this one.
			this.falhaEnvioCadastro = false;
			var objCadModel = new ObjetosCadastrosModel();
			var accountDto = fatCliModulo.ObterAccount(cliente);
			var contactDto = fatCliModulo.ObterContact(cliente);
			var businessGroupDto = fatCliModulo.ObterBusinessGroup(cliente);

			if (accountDto.SmtOpTipo == SmtOpTipo.Jurdica)
			{
				var receitaWsResponse = this.ObterReceitaWs(accountDto);
				if (receitaWsResponse == null)
				{
					return null;
				}
				objCadModel.CnpjReceita = this.CnpjReceitaPost(credenciais, receitaWsResponse);
				objCadModel.CnaeSecundario = this.CnaeSecundarioPost(credenciais, receitaWsResponse);
				objCadModel.ListQuadroSocietario = this.QuadroSocietarioPost(credenciais, receitaWsResponse);
			}

			var idc = string.Empty;
			objCadModel.Account = this.AccountPost(credenciais, cliente, accountDto, fatCliModulo, transaction, out idc);
			objCadModel.ListContact = this.ContactPost(credenciais, contactDto, idc);
			objCadModel.GrupoEmpresarial = this.GrupoEmpresarialPost(credenciais, businessGroupDto, idc);
			return objCadModel;
		}

		/// <summary>
		/// Queries the CNPJ lookup service with the account's document number. Any status other
		/// than 200 yields null instead of an exception, and the caller treats that as a customer
		/// to skip.
		/// </summary>
		private ReceitaWsResponse ObterReceitaWs(AccountDto account)
		{
			var receitaWsClient = new RestClient($"https://receitaws.com.br/v1/cnpj/{account.SmtStDocumento}") { Timeout = -1 };
			var requestReceitaWs = new RestRequest(Method.GET);
			var responseReceitaWs = receitaWsClient.Execute(requestReceitaWs);
			if (responseReceitaWs.StatusCode != System.Net.HttpStatusCode.OK)
			{
				return null;
			}

			return JsonConvert.DeserializeObject<ReceitaWsResponse>(responseReceitaWs.Content);
		}

		/// <summary>
		/// Sends the account and works out the idc for the linked records. An idc returned by the
		/// CRM takes precedence and is saved to the customer row; otherwise the idc already stored
		/// on the account is reused. For example, with a stored IdcString and an empty Idc in the
		/// response, the stored GUID is sent in the body and passed back out.
		/// </summary>
		private AccountDto AccountPost(EnviaCadastroClienteRequest credenciais, long cliente, AccountDto account, FatClienteRennotiaModulo fatCliModulo, System.Data.IDbTransaction transaction, out string idc)
		{
			idc = null;
			if (account is null)
			{
				return account;
			}

			// An existing identifier is parsed before the post, so the CRM receives it in the
			// body.
			if (!string.IsNullOrWhiteSpace(account.IdcString))
			{
				account.Idc = Guid.Parse(account.IdcString);
			}
			var restRequest = this.integracaoCrmService.ObterRestRequestAuthorized(credenciais.Empresa, credenciais.Revenda, Method.POST);
			restRequest.RequestFormat = DataFormat.Json;
			restRequest.AddJsonBody(JsonConvert.SerializeObject(account, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
			IRestResponse restresponse = new RestClient(credenciais.UrlCadastroCliente) { Timeout = -1 }.Execute(restRequest);
			account.Status = restresponse.Content;
			if (!restresponse.IsSuccessful)
			{
				this.falhaEnvioCadastro = true;
			}
			// The body is parsed whatever the status code, so an error response that carries no
			// Response.Idc simply leaves idc empty here.
			idc = JsonConvert.DeserializeObject<ServiceResponse>(restresponse.Content)?.Response?.Idc;
			if (!string.IsNullOrWhiteSpace(idc))
			{
				account.Idc = Guid.Parse(idc);
				fatCliModulo.UpdateIdcRennotia(cliente, idc, transaction);
			}
			else if (account.Idc != null)
			{
				idc = account.Idc.ToString();
			}
			return account;
		}

		/// <summary>
		/// Posts each contact separately to the contacts URL, linking it to the account when an idc
		/// is known. Any rejected contact sets the shared failure flag, while the rest are still
		/// sent and returned with their statuses.
		/// </summary>
		private List<ContactDto> ContactPost(EnviaCadastroClienteRequest credenciais, List<ContactDto> contacts, string idc)
		{
			if (contacts is null || contacts.Count == 0)
			{
				return contacts;
			}

			foreach (var item in contacts)
			{
				if (!string.IsNullOrWhiteSpace(idc))
				{
					item.Idc = new AccountEntityReference { Id = Guid.Parse(idc) };
				}

				var restRequest = this.integracaoCrmService.ObterRestRequestAuthorized(credenciais.Empresa, credenciais.Revenda, Method.POST);
				restRequest.RequestFormat = DataFormat.Json;
				restRequest.AddJsonBody(JsonConvert.SerializeObject(item, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
				IRestResponse restresponse = new RestClient(credenciais.UrlContatosClientes) { Timeout = -1 }.Execute(restRequest);
				item.Status = restresponse.Content;
				if (!restresponse.IsSuccessful)
				{
					this.falhaEnvioCadastro = true;
				}
			}
			return contacts;
		}

		/// <summary>
		/// Maps the registry response onto the CRM's CNPJ record and posts it. The response status
		/// is stored but not checked, so a rejection here does not block marking the customer as
		/// sent.
		/// </summary>
		private CnpjReceitaDto CnpjReceitaPost(EnviaCadastroClienteRequest credenciais, ReceitaWsResponse receitaWs)
		{
			if (receitaWs is null)
			{
				return null;
			}
			// Only the first main activity is used, for both the text and the CNAE code. Both the
			// legal name and Nome come from the registry's Nome.
			var metodo = new CnpjReceitaDto
			{
				Cr093AtividadePrincipal = receitaWs?.AtividadePrincipal?[0]?.Text,
				Cr093Atualizacao = receitaWs.UltimaAtualizacao,
				Cr093Bairro = receitaWs.Bairro,
				Cr093CapitalSocial = string.IsNullOrWhiteSpace(receitaWs.CapitalSocial) ? null : Convert.ToInt64(decimal.Parse(receitaWs.CapitalSocial, new CultureInfo("en-US"))),
				Cr093Cep = receitaWs.Cep,
				Cr093CNAEPrincipal = receitaWs.AtividadePrincipal?[0]?.Code,
				Cr093Cnpj = receitaWs.Cnpj,
				Cr093Complemento = receitaWs.Complemento,
				Cr093Database = receitaWs?.Billing?.Database,
				Cr093DataSituacao = string.IsNullOrWhiteSpace(receitaWs.DataSituacao) ? null : DateTime.ParseExact(receitaWs.DataSituacao, "dd/MM/yyyy", CultureInfo.CreateSpecificCulture("pt-BR")),
				Cr093DataSituacaoEspecial = receitaWs.DataSituacaoEspecial,
				Cr093DtAbertura = string.IsNullOrWhiteSpace(receitaWs.Abertura) ? null : DateTime.ParseExact(receitaWs.Abertura, "dd/MM/yyyy", CultureInfo.CreateSpecificCulture("pt-BR")),
				Cr093Efr = receitaWs.Efr,
				Cr093Email = receitaWs.Email,
				Cr093Free = receitaWs?.Billing?.Free,
				Cr093Logradouro = receitaWs.Logradouro,
				Cr093MotivoSituacao = receitaWs.MotivoSituacao,
				Cr093Municipio = receitaWs.Municipio,
				Cr093NaturezaJuridica = receitaWs.NaturezaJuridica,
				Cr093Nome = receitaWs.Nome,
				Cr093NomeFantasia = receitaWs.Fantasia,
				Cr093Numero = receitaWs.Numero,
				Cr093Porte = receitaWs.Porte,
				Cr093RazaoSocial = receitaWs.Nome,
				Cr093Situacao = receitaWs.Situacao,
				Cr093SituacaoEspecial = receitaWs.SituacaoEspecial,
				Cr093Status = receitaWs.Status,
				Cr093Telefone = receitaWs.Telefone,
				Cr093Tipo = receitaWs.Tipo,
				Cr093Uf = receitaWs.Uf
			};

			var restRequest = this.integracaoCrmService.ObterRestRequestAuthorized(credenciais.Empresa, credenciais.Revenda, Method.POST);

			restRequest.RequestFormat = DataFormat.Json;
			restRequest.AddJsonBody(JsonConvert.SerializeObject(metodo, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
			IRestResponse restresponse = new RestClient(credenciais.UrlCadastroDadosReceita) { Timeout = -1 }.Execute(restRequest);
			metodo.Status = restresponse.Content;
			return metodo;
		}

		/// <summary>
		/// Posts one record per secondary activity, each carrying the company's CNPJ and name.
		/// Without a registry response or a list of activities it returns an empty list, so the CSV
		/// flattening still works.
		/// </summary>
		private List<CnaeSecundarioDto> CnaeSecundarioPost(EnviaCadastroClienteRequest credenciais, ReceitaWsResponse receitaWs)
		{
			var cnaes = new List<CnaeSecundarioDto>();
			if (receitaWs is null || receitaWs.AtividadesSecundarias is null)
			{
				return cnaes;
			}

			foreach (var at in receitaWs.AtividadesSecundarias)
			{
				var cnaeSecundario = new CnaeSecundarioDto
				{
					Cr093Cnpj = receitaWs.Cnpj,
					Cr093Nome = receitaWs.Nome,
					Cr093CNAESecundarias = at.Text
				};

				var restRequest = this.integracaoCrmService.ObterRestRequestAuthorized(credenciais.Empresa, credenciais.Revenda, Method.POST);
				restRequest.RequestFormat = DataFormat.Json;
				restRequest.AddJsonBody(JsonConvert.SerializeObject(cnaeSecundario, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
				IRestResponse restresponse = new RestClient(credenciais.UrlCnaeSecundario) { Timeout = -1 }.Execute(restRequest);
				cnaeSecundario.Status = restresponse.Content;

				cnaes.Add(cnaeSecundario);
			}

			return cnaes;
		}

		/// <summary>
		/// Posts one record per partner in the registry's partner list, with the partner's name and
		/// qualification. Like the CNAE list, it falls back to an empty list, and response statuses
		/// are recorded without affecting the failure flag.
		/// </summary>
		private List<QuadroSocietarioDto> QuadroSocietarioPost(EnviaCadastroClienteRequest credenciais, ReceitaWsResponse receitaWs)
		{
			var quadroSocietario = new List<QuadroSocietarioDto>();
			if (receitaWs is null || receitaWs.Qsa is null)
			{
				return quadroSocietario;
			}

			foreach (var qsa in receitaWs.Qsa)
			{
				var qs = new QuadroSocietarioDto
				{
					Cr093Cnpj = receitaWs.Cnpj,
					Cr093Nome = receitaWs.Nome,
					Cr093QsaNome = qsa.NomeRepLegal,
					Cr093QsaQual = qsa.QualRepLegal
				};
				var restRequest = this.integracaoCrmService.ObterRestRequestAuthorized(credenciais.Empresa, credenciais.Revenda, Method.POST);
				restRequest.RequestFormat = DataFormat.Json;
				restRequest.AddJsonBody(JsonConvert.SerializeObject(qs, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
				IRestResponse restresponse = new RestClient(credenciais.UrlQuadroSocietario) { Timeout = -1 }.Execute(restRequest);
				qs.Status = restresponse.Content;

				quadroSocietario.Add(qs);
			}

			return quadroSocietario;
		}

		/// <summary>
		/// Links the business group to the account when an idc is known, then posts it. Its outcome
		/// is kept only in Status and never sets the failure flag.
		/// </summary>
		private BusinessGroupDto GrupoEmpresarialPost(EnviaCadastroClienteRequest credenciais, BusinessGroupDto grupoEmpresarial, string idc)
		{
			if (!string.IsNullOrWhiteSpace(idc))
			{
				grupoEmpresarial.Idc = new AccountEntityReference { Id = Guid.Parse(idc) };
			}

			var restRequest = this.integracaoCrmService.ObterRestRequestAuthorized(credenciais.Empresa, credenciais.Revenda, Method.POST);
			restRequest.RequestFormat = DataFormat.Json;
			restRequest.AddJsonBody(JsonConvert.SerializeObject(grupoEmpresarial, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
			IRestResponse restresponse = new RestClient(credenciais.UrlCadastroGrupoEmpresarial) { Timeout = -1 }.Execute(restRequest);
			grupoEmpresarial.Status = restresponse.Content;

			return grupoEmpresarial;
		}
	}
}
