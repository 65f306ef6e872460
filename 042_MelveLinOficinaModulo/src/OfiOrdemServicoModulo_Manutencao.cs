/*
 * Reads the data behind the service order maintenance screen, along with a few related checks.
 * Each method runs parameterized SQL through the inherited DbContext and maps the columns onto a
 * model by their aliases. CarregarManutencao is the main path. It asks the part-selection module
 * for the presence and final-consumer indicators, checks for pending returns, turns the attendance
 * flags into booleans and reads the sale reason. It ends with ExibeContatoLivreDebito, which reads
 * the workshop parameters and the dealership brand to decide what to show. The other methods are
 * standalone lookups for permission lists, revision contracts, Scania box, driver, order type and
 * detail data, and the full order header.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Interfaces; 
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Faturamento.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Veiculo;
using System;
using System.Linq;
using static MelveLin.Utils.CNPComponentes.CNPUtils;
using MelveLin.Pecas.Modulos;

namespace MelveLin.Oficina.Modulo
{
	public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
	{
		/// <summary>
		/// Returns true only when the permission text stored for the empresa/revenda contains the
		/// user code wrapped in single quotes; a null or empty text gives false. The quotes keep
		/// partial codes from matching. For example, with the text '12','345', user 34 searches for
		/// '34' and is not found because a 5 follows the digits, while user 345 matches.
		/// </summary>
		public bool UsuarioTemPermissaoXEntry(int usuario, int empresa, int revenda)
		{
			var sql = @"SELECT USUARIO_PERMISSAO_XENTRY
                                                                   from RENNOTIA_PARAMETRO
                                                                  WHERE EMPRESA = :empresa
                                                                    and REVENDA = :revenda";
			// The single column is read as one string and then searched as text, not split into
			// separate codes.
			var usuariosComPermissao = DbContext.Obter<string>(sql, new { empresa = empresa, revenda = revenda });

			if (!string.IsNullOrEmpty(usuariosComPermissao))
			{
				if (usuariosComPermissao.Contains($"'{usuario}'"))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true when GER_REVENDA has a row whose CLIENTE equals the given code; the value
		/// read is only tested against null, never used.
		/// </summary>
		public bool VerificaSitVeicCliente(int cliente)
		{
			return DbContext.Obter<string>(@"select CLIENTE from GER_REVENDA where CLIENTE = :cliente", new { cliente = cliente }) != null;
		}

		/// <summary>
		/// Returns true when any revision contract of the empresa/revenda with STATUS 'FA' has a
		/// part line or a service line, with line status other than 'AB', tied to the given contact
		/// and solicitation number. The two branches are joined with UNION ALL and only a count
		/// above zero matters, so rows found in both branches do not change the answer.
		/// </summary>
		public bool PossuiRevisaoNaMedida(int empresa, int revenda, long contato, int solicitacao)
		{
			return DbContext.ObterScalar<int>(@"SELECT Count(1) from
                                                         (Select OCRP.CONTRATO
                                                            from OFI_CONTRATO_REVISAO OCR
                                                           inner join OFI_CONTRATO_REVISAO_PECA OCRP
                                                              on OCRP.EMPRESA = OCR.EMPRESA
                                                             and OCRP.REVENDA = OCR.REVENDA
                                                             and OCRP.CONTRATO = OCR.CONTRATO
                                                             and OCRP.STATUS <> 'AB'
                                                           where OCR.EMPRESA = :empresa
                                                             and OCR.REVENDA = :revenda
                                                             and OCRP.PECA_SOL_CONTATO = :contato
                                                             and OCRP.PECA_SOL_NRO_SOLICITACAO = :solicitacao
                                                             and OCR.STATUS = 'FA'
                                                           union all
                                                          select OCRS.CONTRATO
                                                            from OFI_CONTRATO_REVISAO OCR
                                                           inner join OFI_CONTRATO_REVISAO_SERVICO OCRS
                                                              on OCRS.EMPRESA = OCR.EMPRESA
                                                             and OCRS.REVENDA = OCR.REVENDA
                                                             and OCRS.CONTRATO = OCR.CONTRATO
                                                             and OCRS.STATUS <> 'AB'
                                                           where OCR.EMPRESA = :empresa
                                                             and OCR.REVENDA = :revenda
                                                             and OCRS.SERVICO_SOL_CONTATO = :contato
                                                             and OCRS.SERVICO_SOL_NRO_SOLICITACAO = :solicitacao
                                                             and OCR.STATUS = 'FA') D",
				new { empresa, revenda, contato, solicitacao }) > 0;
		}

		/// <summary>
		/// Builds the maintenance screen header for the order in request.ItemOS.
		/// ItemOS.CodigoContato must have a value, because it is read with .Value further down and
		/// would throw otherwise. The steps run in this order: dealership UF, presence and
		/// final-consumer indicators, pending-return label, attendance flags, sale reason and the
		/// debit-free contact block.
		/// </summary>
		public CarregarManutencao CarregarManutencao(TelaManutencaoRequest request, ISelPecaPaiSelectionModulo moduloSelPecaPaiSelection)
		{
			var response = new CarregarManutencao();
			response.Parametros = new MntDadosGeraisParametrosAux();
			response.ContatoLivreDebito = new MntDadosGeraisContatoLivreDebito();
			var pConsf = 0;
			var pPres = "";
			var labelLocPrest = "";
			var sql = "";

			// The dealership's UF is an input to RetornaIndPresEConsFinal below, which fills
			// pConsf and pPres through ref.
			var ufRevenda = DbContext.Obter<string>("SELECT UF FROM GER_REVENDA WHERE EMPRESA = :empresa and REVENDA = :revenda", new { empresa = request.ItemOS.CodigoEmpresa, revenda = request.ItemOS.CodigoRevenda });

			//Retorna se a operacao e uma pres e consumidor final
			moduloSelPecaPaiSelection.RetornaIndPresEConsFinal(request.ItemOS.CodigoEmpresa, request.ItemOS.CodigoRevenda, request.ItemOS.CodigoContato, ref pConsf, ref pPres, ufRevenda);

			// The filter must carry the same contact as the item before
			// RetornaOSPendentesDeDevolucao runs, so the pending-return search looks at this
			// order's contact.
			request.FiltroOS.CodigoContato = request.ItemOS.CodigoContato;

			//Retorna se a OS possui nota de servico cancelada, porém nota de peça que está pendente de devolução.
			if (request.FiltroOS.SomenteOSNotaServicoCanceladaComPecasPendentesDevolucao ?? false)
			{
				// A null flag counts as false through ?? false, which leaves labelLocPrest empty
				// and the label blank.
				labelLocPrest = RetornaOSPendentesDeDevolucao(request.FiltroOS);
			}

			//Verifica se labelLocPrest preenchido para carregar o label.
			if (!String.IsNullOrEmpty(labelLocPrest))
			{
				response.LabelOSPendentesDeDevolucao = "Esta O.S.possui a nota de serviços cancelada e nota de peças está pendente de gerar a nota de devolução.";
			}
			else
			{
				// Any empty result, including the case where the filter flag is off, sets the
				// label to an empty string rather than leaving it null.
				response.LabelOSPendentesDeDevolucao = "";
			}

			// When this returns null, every screen flag below is set to false.
			var ofiAtendimentoAux = ObterOfiAtendimentoAux(request.ItemOS.CodigoEmpresa, request.ItemOS.CodigoRevenda, request.ItemOS.CodigoContato.Value);

			if (ofiAtendimentoAux is null)
			{
				response.Parametros.TesteRodagem = false;
				response.Parametros.LavaCarro = false;
				response.Parametros.VeiculoRebocado = false;
				response.Parametros.AgendamentoInspecao = false;
				response.Parametros.OfiDedicadaAtendimentoCampo = false;
			}
			else
			{
				// Each attendance flag is a char column. Only 'S' becomes true; 'N', a blank or
				// any other value becomes false.
				if (ofiAtendimentoAux.PrecisaTesteRodagem == 'S')
				{
					response.Parametros.TesteRodagem = true;
				}
				else
				{
					response.Parametros.TesteRodagem = false;
				}

				if (ofiAtendimentoAux.LavarCarro == 'S')
				{
					response.Parametros.LavaCarro = true;
				}
				else
				{
					response.Parametros.LavaCarro = false;
				}

				if (ofiAtendimentoAux.VeiculoRebocado == 'S')
				{
					response.Parametros.VeiculoRebocado = true;
				}
				else
				{
					response.Parametros.VeiculoRebocado = false;
				}

				if (ofiAtendimentoAux.AgendamentoInspecao == 'S')
				{
					response.Parametros.AgendamentoInspecao = true;
				}
				else
				{
					response.Parametros.AgendamentoInspecao = false;
				}

				if (ofiAtendimentoAux.OficDedicadaAtendCampo == 'S')
				{
					response.Parametros.OfiDedicadaAtendimentoCampo = true;
				}
				else
				{
					response.Parametros.OfiDedicadaAtendimentoCampo = false;
				}
			}

			sql = @"select MOTIVO_VENDA
                       from CAC_CONTATO
                      where EMPRESA = :empresa
                        and REVENDA = :revenda
                        and CONTATO = :contato";

			var motivoServico = DbContext.Obter<string>(sql, new { empresa = request.ItemOS.CodigoEmpresa, revenda = request.ItemOS.CodigoRevenda, contato = request.ItemOS.CodigoContato });

			// MotivoServico is assigned only for a non-empty reason; otherwise it keeps whatever
			// value MntDadosGeraisParametrosAux was created with.
			if (!string.IsNullOrEmpty(motivoServico))
			{
				response.Parametros.MotivoServico = motivoServico;
			}

			// Replaces the empty instance created at the start with the one built from the
			// workshop parameters and the brand.
			response.ContatoLivreDebito = ExibeContatoLivreDebito(request.ItemOS.CodigoEmpresa, request.ItemOS.CodigoRevenda, request.ItemOS.CodigoContato);

			return response;
		}

		/// <summary>
		/// Reads the OFI_ATENDIMENTO row for one contact. Each column alias names the
		/// OfiAtendimentoAux property it fills, so changing an alias breaks that mapping.
		/// CarregarManutencao checks the result for null before reading its flags.
		/// </summary>
		public OfiAtendimentoAux ObterOfiAtendimentoAux(int empresa, int revenda, long contato)
		{
			return DbContext.Obter<OfiAtendimentoAux>(@"SELECT PRECISA_TESTE_RODAGEM PrecisaTesteRodagem,
                                 LAVAR_CARRO LavarCarro,
                                 AGENDAMENTO_INSPECAO AgendamentoInspecao,
                                 OFIC_DEDICADA_ATEND_CAMPO OficDedicadaAtendCampo,
                                 VEICULO_REBOCADO VeiculoRebocado,
                                 TIPO_ATENDIMENTO TipoAtendimento,
                                 DEPARTAMENTO_FRANQUIA_OFICINA DepartamentoFranquiaOficina,
                                 DEPARTAMENTO_FRANQUIA_PECAS DepartamentoFranquiaPecas,
                                 DEPARTAMENTO Departamento,
                                 SG_PADRAO SgPadrao,
                                 EXEMPLO Exemplo,
                                 PDR_CODE PdrCode,
                                 LOCALE Locale,
                                 CONTATO Contato,
                                 NOME_CONTATO NomeContato,
                                 MECANICO Mecanico,
                                 DTA_AGENDAMENTO DataAgendamento,
                                 MUN_SERV_EXT CodigoMunicipio,
                                 LOCALIZACAO Localizacao,
                                 SIGLA_UF_LOC_PREST SiglaUF,
                                 MUN_LOC_PREST Municipio,
                                 BAIRRO_LOC_PREST Bairro,
                                 LOG_LOC_PREST Logradouro,
                                 COMPL_END_LOC_PREST Complemento,
                                 CEP_END_LOC_PREST Cep,
                                 NUM_END_LOC_PREST Numero,
                                 TIPO_LOG_LOC_PRESTST TipoVia,
                                 VENDEDOR Vendedor,
                                 POLITICA_PRECO PoliticaPreco,
                                 LEVA_PECAS_SUBST LevaPecasSubst
                            from OFI_ATENDIMENTO
                           where EMPRESA = :empresa
                             and REVENDA = :revenda
                             and CONTATO = :contato", new { empresa = empresa, revenda = revenda, contato = contato });
		}

		/// <summary>
		/// Shows the contact generated by the third-party item return invoice. This happens only
		/// when the workshop uses recall warranty ('S'), the brand is VW or RALRETOR, and a positive
		/// contact number exists. Every other case returns the field hidden with empty texts.
		/// </summary>
		private MntDadosGeraisContatoLivreDebito ExibeContatoLivreDebito(int empresa, int revenda, long? contato)
		{
			var mntDadosGeraisContatoLivreDebito = new MntDadosGeraisContatoLivreDebito();
			var gerRevendaModulo = new GerRevendaModulo();

			// Both lookups run before any check, because the recall flag and the brand together
			// decide which branch is taken.
			var ofiParametro = RetornaOfiParametro(empresa, revenda);

			var marca = gerRevendaModulo.ObterMarca(empresa, revenda);

			var sql = "";

			if (ofiParametro.UtilizaGarRecall == 'S')
			{
				if (marca == "VW" || marca == "RALRETOR")
				{
					sql = @"SELECT CONTATO_NF_DEVOLUCAO_TERCEIRO
                           FROM OFI_PECA_OS WHERE CONTATO = :contato
                            and CONTATO_NF_DEVOLUCAO_TERCEIRO IS NOT NULL
                       GROUP BY CONTATO_NF_DEVOLUCAO_TERCEIRO";

					// GROUP BY collapses the OS part rows that share one return contact into a
					// single value. A null result becomes 0 and falls into the hidden branch.
					var contatoNF = DbContext.ObterScalar<long?>(sql, new { contato = contato }) ?? 0;

					if (contatoNF > 0)
					{
						// VW shows the debit-free title without a hint. RALRETOR gets a different
						// title and an explanatory hint.
						if (marca == "VW")
						{
							mntDadosGeraisContatoLivreDebito.ContatoLivreDeDebitoTitulo = "Contato Livre de Débito";
						}
						else
						{
							mntDadosGeraisContatoLivreDebito.ContatoLivreDeDebitoTitulo = "Cont. Dev. It. Terceiro";
							mntDadosGeraisContatoLivreDebito.ContatoLivreDeDebitoHint = "Contato gerado na emissão da Nf de devolução item terceiro";
						}

						mntDadosGeraisContatoLivreDebito.ContatoLivreDeDebitoVisivel = true;
						// The contact number is shown as plain text; for example, 5012 becomes
						// "5012".
						mntDadosGeraisContatoLivreDebito.ContatoLivreDeDebitoTexto = contatoNF.ToString();
					}
					else
					{
						mntDadosGeraisContatoLivreDebito.ContatoLivreDeDebitoTitulo = "";
						mntDadosGeraisContatoLivreDebito.ContatoLivreDeDebitoHint = "";
						mntDadosGeraisContatoLivreDebito.ContatoLivreDeDebitoTexto = "";
						mntDadosGeraisContatoLivreDebito.ContatoLivreDeDebitoVisivel = false;
					}
				}
				else
				{
					mntDadosGeraisContatoLivreDebito.ContatoLivreDeDebitoTitulo = "";
					mntDadosGeraisContatoLivreDebito.ContatoLivreDeDebitoHint = "";
					mntDadosGeraisContatoLivreDebito.ContatoLivreDeDebitoTexto = "";
					mntDadosGeraisContatoLivreDebito.ContatoLivreDeDebitoVisivel = false;
				}
			}
			else
			{
				mntDadosGeraisContatoLivreDebito.ContatoLivreDeDebitoTitulo = "";
				mntDadosGeraisContatoLivreDebito.ContatoLivreDeDebitoHint = "";
				mntDadosGeraisContatoLivreDebito.ContatoLivreDeDebitoTexto = "";
				mntDadosGeraisContatoLivreDebito.ContatoLivreDeDebitoVisivel = false;
			}

			return mntDadosGeraisContatoLivreDebito;
		}

		/// <summary>
		/// Reads the workshop parameter row for the empresa/revenda, mapped by alias onto
		/// RetornaOfiParametroAuxiliar. Within this code only UtilizaGarRecall is read from it, by
		/// ExibeContatoLivreDebito.
		/// </summary>
		private RetornaOfiParametroAuxiliar RetornaOfiParametro(int empresa, int revenda)
		{
			return DbContext.Obter<RetornaOfiParametroAuxiliar>(@"SELECT UTILIZA_GAR_RECALL UtilizaGarRecall,
                                                                          MOTIVO_DTA_PROMETIDA MotivoDtaPrometida,
                                                                          UTILIZA_APROV_DEBITO_INTERNO UtilizaAprovDebitoInterno,
                                                                          UTILIZA_DIVISAO_DEP_FRANQUIA UtilizaDivisaoDepFranquia,
                                                                          UTILIZA_CONTROLE_CATEGORIA_OS UtilizaControleCategoriaOS,
                                                                          TRANSACAO_NF_DESAGREGA TransacaoNFDesagrega,
                                                                          MODELO_NF_DESAGREGA ModeloNFDesagrega,
                                                                          NF_VEICULOS_OS_SAIDA_PJ NFVeiculosOSSaidaPJ,
                                                                          NF_VEICULOS_OS_SAIDA_PF NFVeiculosOSSaidaPF,
                                                                          IMP_NF_VEICULOS_OS_PJ ImpNFVeiculosOSPJ,
                                                                          IMP_NF_VEICULOS_OS ImpNFVeiculosOS
                                          FROM OFI_PARAMETRO    
                                         where EMPRESA = :empresa
                                           and REVENDA = :revenda", new { empresa = empresa, revenda = revenda });
		}

        /// <summary>
        /// Reads the box number and description from OFI_BOX for the empresa/revenda and maps them
        /// into a single DadosOfiBoxAux.
        /// </summary>
        public DadosOfiBoxAux RetornaBoxScania(int empresa, int revenda)
        {
            return DbContext.Obter<DadosOfiBoxAux>(@"SELECT BOX Box, DESCRICAO Descricao
                                          from OFI_BOX
                                         where EMPRESA = :empresa and REVENDA = :revenda", new { empresa = empresa, revenda = revenda });
        }

        /// <summary>
        /// Reads the driver recorded for an order contact in SCA_ORDEM_SERVICO_MOTORISTA, along
        /// with the driver's documents and mobile phone. Both joins are LEFT, so a driver code
        /// missing from FAT_CLIENTE or FAT_PESSOA_FISICA still returns the row, with RG, CNH, CPF
        /// and phone empty.
        /// </summary>
        public RetornaDadosMotorista RetornaDadosMotoristaScania(int empresa, int revenda, long contato)
        {
            // The mobile phone column is built by SQLConcatCampos from the DDD, a space literal
            // and the number. It uses the concatenation syntax of the database named by
            // ConexaoDat.BancoDados, because SQL Server and other databases write concatenation
            // differently.
            return DbContext.Obter<RetornaDadosMotorista>(@"SELECT SOSM.EMPRESA Empresa,
                                               SOSM.REVENDA Revenda,
                                               SOSM.CONTATO Contato,
                                               SOSM.NRO_OS NroOs,
                                               SOSM.MOTORISTA Motorista,
                                               FPF.IDENTIDADE RgMotorista,
                                               FPF.CARTEIRA_HABILITACAO CnhMotorista,
                                               FPF.CPF CpfMotorista,
	                                           " + SQLConcatCampos(ConexaoDat.BancoDados, "FC.DDD_CELULAR", "' '", "FC.CELULAR") + @" CelularMotorista,
                                               SOSM.MOTORISTA_AUSENTE MotoristaAusente,
                                               SOSM.MOTIVO_AUSENCIA MotivoAusencia
                                          FROM SCA_ORDEM_SERVICO_MOTORISTA SOSM
                                          LEFT JOIN FAT_CLIENTE FC ON (FC.CLIENTE = SOSM.MOTORISTA)
                                          LEFT JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE)
                                         WHERE EMPRESA = :empresa
                                           AND REVENDA = :revenda
                                           AND CONTATO = :contato", new { empresa = empresa, revenda = revenda, contato = contato });
        }

        /// <summary>
        /// Reads the default order type configured in SCA_PARAMETRO. The LEFT JOIN keeps the
        /// parameter row even when its type id matches no SCA_CAD_TIPO_ORDEM_SERVICO entry, leaving
        /// code, id and description null.
        /// </summary>
        public DadosTipoOrdemServicoScaniaAux RetornaCodigoTipoOrdemServicoPadraoScania(int empresa, int revenda)
        {
            return DbContext.Obter<DadosTipoOrdemServicoScaniaAux>(@"select SCTOS.COD_TIPO_ORDEM_SERVICO CodTipoOrdemServico,
                                               SCTOS.ID_TIPO_ORDEM_SERVICO IdTipoOrdemServico,
                                               SCTOS.DESCRICAO Descricao
                                          from SCA_PARAMETRO SP
                                          left join SCA_CAD_TIPO_ORDEM_SERVICO SCTOS on (SP.ID_TIPO_ORDEM_SERVICO = SCTOS.ID_TIPO_ORDEM_SERVICO)
                                         where SP.EMPRESA = :empresa
                                           and SP.REVENDA = :revenda", new { empresa = empresa, revenda = revenda });
        }

        /// <summary>
        /// Reads the detail row of one order, identified by empresa, revenda, contact and order
        /// number, plus the code and description of its order type. When no type matches, the LEFT
        /// JOIN leaves those two columns null while the detail flags are still returned.
        /// </summary>
        public DadosOrdemServicoDetalheScaniaAux RetornaOrdemServicoDetalheScania(int empresa, int revenda, long contato, int nroOs)
        {
            return DbContext.Obter<DadosOrdemServicoDetalheScaniaAux>(@"SELECT SOSD.SCANIA_ASSISTANCE ScaniaAssistence,
                                               SOSD.ALOCAR_CHECKLIST AlocarChecklist,
                                               SCTOS.COD_TIPO_ORDEM_SERVICO CodTipoOrdemServico,
                                               SCTOS.DESCRICAO Descricao
                                          from SCA_ORDEM_SERVICO_DETALHE SOSD
                                          left join SCA_CAD_TIPO_ORDEM_SERVICO SCTOS ON (SCTOS.ID_TIPO_ORDEM_SERVICO = SOSD.ID_TIPO_ORDEM_SERVICO)
                                         where SOSD.EMPRESA = :empresa  
                                           and SOSD.REVENDA = :revenda
                                           and SOSD.CONTATO = :contato
                                           and SOSD.NRO_OS = :nroOs", new { empresa = empresa, revenda = revenda, contato = contato, nroOs = nroOs });
        }

        /// <summary>
        /// Loads the order header for the maintenance screen. It takes order columns from
        /// OFI_ORDEM_SERVICO, attendance data from OFI_ATENDIMENTO, and model, fleet and year data
        /// found through the vehicle chassis. The query text is assembled in three pieces because
        /// one column needs database-specific concatenation.
        /// </summary>
        public ObterOrdemServicoManutencaoModel ObterOrdemServicoManutencao(int Empresa, int Revenda, int NroOS)
		{

			// CodigoCliente and NomeCliente come from CLIENTE_EMISSAO_NF, the name through a
			// scalar subquery on FAT_CLIENTE. The text ends with a comma because the debit
			// department column appended next is the last selected column, and it has no comma
			// before FROM.
			var queryPadrao = @"SELECT OS.EMPRESA Empresa, 
                               OS.REVENDA Revenda, 
                               ATENDE.CLIENTE_EMISSAO_NF CodigoCliente, 
                               (select NOME from FAT_CLIENTE where CLIENTE = ATENDE.CLIENTE_EMISSAO_NF) NomeCliente, 
                               ATENDE.PLACA Placa, 
                               VM.MODELO Modelo, 
                               VM.DES_MODELO DesModelo,
	                           Ficha.COD_FROTA CodFrota,
	                           Ficha.ANO_FABRICACAO AnoFabricacao,
	                           Ficha.ANO_MODELO AnoModelo,
                               OS.NRO_OS NroOs,
                               OS.SITUACAO_OS SituacaoOS,
	                           OS.SITUACAO_LANCAMENTO SituacaoLancamento,
                               OS.NIVEL_COMBUSTIVEL NivelCombustivel,
                               OS.NRO_PRISMA NroPrisma,
	                           OS.COR_PRISMA CorPrisma,
	                           OS.NRO_VIRADA NroVirada,
                               OS.KILOMETRAGEM KM,
	                           OS.CATEGORIA_OS CategoriaOS,
	                           OS.DTA_EMISSAO DtaEmissao,
	                           OS.DTA_ENCERRAMENTO DtaEncerramento,
	                           OS.DTA_CONCLUSAO DtaConclusao,
	                           OS.DTA_PROMETIDA DtaPrometida,
                               OS.DTA_PREVISTA_INI_SERVICO DtaPrevistaIniServico,
	                           OS.DTA_EFETIVA_INI_SERVICO DtaEfetivaIniServico,
                               OS.TEM_CONTRATO TemContrato,
	                           OS.OS_RECEITA OSReceita,
	                           OS.OS_SERV_EXPRESSO OSServExpresso,
	                           OS.OS_RETRABALHO OSRetrabalho,
	                           OS.CONTATO Contato,
	                           ATENDE.PRECISA_TESTE_RODAGEM PrecisaTesteRodagem,
	                           ATENDE.LAVAR_CARRO LavarCarro,
	                           ATENDE.AGENDAMENTO_INSPECAO AgendamentoInspecao,
	                           ATENDE.OFIC_DEDICADA_ATEND_CAMPO OficDedicadaAtendCampo,
	                           OS.AGUARDA_AUTORIZ_MONTADORA AguardaAutorizMontadora,
	                           OS.AGUARDA_AUTORIZ_CLIENTE AguardaAutorizCliente,
	                           OS.OS_ORIGEM OSOrigem,
	                           OS.SERVICO_ORIGEM ServicoOrigem,
	                           OS.NUMERO_COTEC NumeroCotec,
	                           OS.CONTRATO_MVP ContratoMVP,
	                           OS.NUMERO_REVISAO_YAMAHA NumeroRevisaoYamaha,
	                           OS.MOTIVO_RETRABALHO MotivoRetrabalho,
	                           OS.TIPO_MANUTENCAO TipoManutencao,
	                           OS.INDICADOR_BREAKDOWN IndicadorBreakDown,
	                           OS.VAL_PREVISTO_SERVICO ValPrevistoServico,
	                           OS.VALOR_VEICULO_NFVEIC ValorVeiculoNFVeic,
                               OS.OBSERVACAO Observacao,
	                           OS.OBSERVACAO_PADRAO ObservacaoPadrao,
                               OS.VAL_FRANQUIA ValFranquia,
	                           OS.DESCONTO_FRANQUIA DescontoFranquia,
	                           OS.SITUACAO_FRANQUIA SituacaoFranquia,
	                           OS.DTA_FIM_FRANQUIA DtaFimFranquia,
                               ATENDE.NOME_CONTATO NomeContato,
                               ATENDE.MECANICO Mecanico,
                               ATENDE.DTA_AGENDAMENTO DtaAgendamento,
                               ATENDE.MUN_SERV_EXT MunServExt,
                               ATENDE.LOCALIZACAO Localizacao,
                               ATENDE.SIGLA_UF_LOC_PREST SiglaUfLocPrest,
                               ATENDE.MUN_LOC_PREST MunLocPrest,
                               ATENDE.BAIRRO_LOC_PREST BairroLocPrest,
                               ATENDE.LOG_LOC_PREST LogLocPrest,
                               ATENDE.COMPL_END_LOC_PREST ComplEndLocPrest,
                               ATENDE.CEP_END_LOC_PREST CepEndLocPrest,
                               ATENDE.NUM_END_LOC_PREST NumEndLocPrest,
                               ATENDE.CHASSI Chassi,
                               ATENDE.TIPO_LOG_LOC_PRESTST TipoLogLocPrestst,
                               ATENDE.VENDEDOR Vendedor, ";

			// SQL Server uses CONCAT and other databases use the || operator. Both join the debit
			// revenda and department with a dot; for example, revenda 2 and department 15 give
			// 2.15.
			if (DbContext.IsSqlServer())
			{
				queryPadrao += @" CONCAT(OS.REVENDA_DEBITO, '.', OS.DEPARTAMENTO_DEBITO) DeptoDebitoServicoInterno ";
			}
			else
			{
				queryPadrao += @" OS.REVENDA_DEBITO || '.' || OS.DEPARTAMENTO_DEBITO DeptoDebitoServicoInterno ";
			}

			// The join to OFI_ATENDIMENTO is INNER, and so is the join to OFI_FICHA_SEGUIMENTO on
			// the chassis, so an order whose attendance chassis is not in the ficha returns no
			// row. The model description comes from VEI_MODELO through a LEFT JOIN on empresa and
			// model. The ficha is read a second time through a LEFT JOIN for the fleet code and
			// the manufacture and model years.
			queryPadrao = queryPadrao + @" from OFI_ORDEM_SERVICO OS 
                               INNER JOIN(SELECT EMPRESA, REVENDA, CONTATO, VENDEDOR, CHASSI, CLIENTE_FATURAMENTO_S, CLIENTE_EMISSAO_NF_S, CLIENTE_EMISSAO_NF, 
                                                 PLACA, PRECISA_TESTE_RODAGEM, LAVAR_CARRO, AGENDAMENTO_INSPECAO, OFIC_DEDICADA_ATEND_CAMPO, NOME_CONTATO, MECANICO, 
                                                 DTA_AGENDAMENTO, MUN_SERV_EXT, LOCALIZACAO, SIGLA_UF_LOC_PREST, MUN_LOC_PREST, BAIRRO_LOC_PREST, LOG_LOC_PREST, 
                                                 COMPL_END_LOC_PREST, CEP_END_LOC_PREST, NUM_END_LOC_PREST, TIPO_LOG_LOC_PRESTST  
                                          FROM OFI_ATENDIMENTO) ATENDE ON(OS.EMPRESA = ATENDE.EMPRESA AND OS.REVENDA = ATENDE.REVENDA AND OS.CONTATO = ATENDE.CONTATO) 
                               INNER JOIN(SELECT CHASSI, MODELO FROM OFI_FICHA_SEGUIMENTO) OFS ON(OFS.CHASSI = ATENDE.CHASSI) 
                               LEFT JOIN(SELECT VM.DES_MODELO, VM.MODELO, VM.FAMILIA, VM.EMPRESA FROM VEI_MODELO VM) VM ON(VM.EMPRESA = ATENDE.EMPRESA AND VM.MODELO = OFS.MODELO) 
                               LEFT JOIN(SELECT CHASSI, COD_FROTA, ANO_FABRICACAO, ANO_MODELO FROM OFI_FICHA_SEGUIMENTO ) Ficha ON Ficha.CHASSI = ATENDE.CHASSI
                               WHERE OS.Empresa = :Empresa and OS.Revenda = :Revenda and OS.Nro_Os = :NroOS";


            // The property names of the anonymous object match the :Empresa, :Revenda and :NroOS
            // placeholders in the WHERE clause, which is how the values are bound.
            return DbContext.Obter<ObterOrdemServicoManutencaoModel>(queryPadrao, new { Empresa = Empresa, Revenda = Revenda, NroOS = NroOS });
		}
	}
}
