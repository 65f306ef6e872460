/*
 * Decides which fields, buttons, captions and dropdowns the workshop attendance and request
 * screens show. It reads the dealer's brand from GerRevendaModulo.ObterDadosMarca and tests it
 * with CNPMarcas.VerificaMarca, together with Renault, Lorneren, PPS and CRM parameters and a user
 * permission. Both screen builders create their helper modules afresh on each call and share
 * CarregaConfiguracoesVw, which rewrites the stored VW request descriptions before returning them.
 * The rest reads attendance data with SQL through DbContext, including a satisfaction-survey list
 * of closed service orders. It also computes button states for the service-scheduling flow, where
 * the close-contact flag is recomputed after the status or registration step has run.
 */
using MelveLin.Infra.Modulos;
using System.Data;
using System;
using System.Collections.Generic;
using MelveLin.Utils.CNPComponentes;
using System.Linq;
using MelveLin.Geral;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Oficina;


namespace MelveLin.Oficina.Modulo
{
    public partial class OfiAtendimentoModulo : BaseModulo, DTO.Interfaces.Oficina.IOfiAtendimentoModulo
    {
        /// <summary>
        /// Builds the attendance-screen configuration from brand checks, dealer parameters and the
        /// user's permission. Later assignments override earlier ones, so the order of the blocks
        /// below decides each final flag. When contato has a value and the brand is VW,
        /// moduloContato is called, so it must be non-null in that case.
        /// </summary>
        private ConfiguraCamposTelaAtendimento PreparaFrameAtendimento(int empresa, int revenda, int usuario, long? contato = null, DTO.Interfaces.Fabrica.Lorneren.IHonParametroModulo modulo = null, DTO.Interfaces.CRM.ICacContatoModulo moduloContato = null)
        {
            // Every call builds new module instances, and nothing here is shared with other calls
            // or with PreparaFrameRequisicao.
            MelveLin.Fabrica.VW.Modulo.VwbCoresServicoModulo moduloVw = new MelveLin.Fabrica.VW.Modulo.VwbCoresServicoModulo();
            MelveLin.Geral.Modulos.GerRevendaModulo geralRevendaModulo = new MelveLin.Geral.Modulos.GerRevendaModulo();
            Fabrica.Renault.Modulo.RenParametroModulo modulorenParametroModulo = new Fabrica.Renault.Modulo.RenParametroModulo();
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            bool honBeltaroConectado;
            ConfiguraCamposTelaAtendimento telaAtendimento = new ConfiguraCamposTelaAtendimento();
            // Starts as an empty list, so brands other than VW get an empty dropdown list rather
            // than null.
            telaAtendimento.DescricoesDropDown = new List<GerTabelasLista>();
            // The brand data read here drives almost every flag below; each brand test is a
            // VerificaMarca call on Marca.
            var dadosMarca = geralRevendaModulo.ObterDadosMarca(empresa, revenda);

            // modulo defaults to null but is called on every path, so callers must always pass a
            // Lorneren parameter module. Only the exact value "S" counts as connected.
            honBeltaroConectado = modulo.EnableUtiliza_MyLorneren(empresa, revenda) == "S" ? true : false;

            // When the Renault checklist parameter is on, the checklist button takes the place of
            // the Pre-OS button. Pre-OS visibility is assigned again further down, after the VW
            // block.
            telaAtendimento.BotaoPreOsVisivel = true;
            telaAtendimento.BotaoChecklistVisivel = false;
            if (modulorenParametroModulo.UtilizarCheckList(empresa, revenda))
            {
                telaAtendimento.BotaoPreOsVisivel = false;
                telaAtendimento.BotaoChecklistVisivel = true;
            }

            // The VW colour list is loaded for every brand, not only VW; only the grid column that
            // uses it depends on the brand.
            telaAtendimento.DataSetCoresVw = moduloVw.RetornaListaCoresVw();
            // The three MH conductor fields follow the Lorneren connection flag, while the plain
            // conductor input is shown in every case.
            telaAtendimento.LabelRelacaoMhVisivel = honBeltaroConectado;
            telaAtendimento.CampoRelacaoMhVisivel = honBeltaroConectado;
            telaAtendimento.InputCondutorMh = honBeltaroConectado;
            telaAtendimento.InputCondutor = true;
            // Only the char 'S' enables the sharing increase percentage; any other value,
            // including lowercase 's', leaves it off.
            telaAtendimento.UsaPctAcrescPartilha = geralRevendaModulo.ObtemUsarPerACrescimoPartilha(empresa, revenda) == 'S' ? true : false;
            // One FORD check drives three things: the standard SG field, its example, and the CCC
            // code grid column.
            telaAtendimento.SgPadraoFordVisivel = CNPMarcas.VerificaMarca(dadosMarca.Marca, "FORD");
            telaAtendimento.ExemploSgVisivel = telaAtendimento.SgPadraoFordVisivel;
            telaAtendimento.ColunaCodigoCCCGridVisivel = telaAtendimento.SgPadraoFordVisivel;
            // The three prospect-proposal controls start hidden, and no later step in this method
            // sets them to true.
            telaAtendimento.ComboEnviarPropostaProspeccaoVisivel = false;
            telaAtendimento.InputEnviarPropostaProspeccaoVisivel = false;
            telaAtendimento.LabelEnviarPropostaProspeccaoVisivel = false;

            // The VW branch replaces the empty dropdown with CarregaConfiguracoesVw, which updates
            // the stored descriptions as a side effect. It also shows the VW colour column, the
            // detailed request tab and the photo, audio and video media.
            if (CNPMarcas.VerificaMarca(dadosMarca.Marca, "VW"))
            {
                telaAtendimento.DescricoesDropDown = this.CarregaConfiguracoesVw();
                telaAtendimento.ColunaIdVwbCorServicoVisivel = true;
                telaAtendimento.DropDownDescVwVisivel = true;
                telaAtendimento.AbaSolicitacaoDetalhadaVisivel = true;
                telaAtendimento.MediaFotoAudioVideoVisivel = true;

                bool evtOriginadoAlertaPrServV = false;

                // Without a contact the origin flag stays false and moduloContato is never
                // touched.
                if (contato.HasValue)
                {
                    evtOriginadoAlertaPrServV = moduloContato.GetContatoOriginadoAlertaOuCampanha(empresa, revenda, contato.Value);
                }

                if (evtOriginadoAlertaPrServV)
                {
                    telaAtendimento.ComboEnviarPropostaProspeccaoVisivel = false;
                    telaAtendimento.InputEnviarPropostaProspeccaoVisivel = false;
                    telaAtendimento.LabelEnviarPropostaProspeccaoVisivel = false;
                }
            }

            telaAtendimento.BotaoIndiqueItauVisivel = geralRevendaModulo.RetornaCasoValidacoes(empresa, revenda);
            telaAtendimento.BotaoImportarEpcVisivel = true;
            telaAtendimento.BotaoFuncoesVisivel = true;
            telaAtendimento.LabelSizeProblemaVisivel = true;
            // Whatever the checklist block set earlier, Pre-OS visibility is reset to true here,
            // so its final value depends only on the TOYO check that follows.
            telaAtendimento.BotaoPreOsVisivel = true;

            // For any brand other than TOYO, the EPC import, the functions button, the
            // problem-size label and Pre-OS are all hidden. For TOYO all four stay visible.
            if (!CNPMarcas.VerificaMarca(dadosMarca.Marca, "TOYO"))
            {
                telaAtendimento.BotaoImportarEpcVisivel = false;
                telaAtendimento.BotaoFuncoesVisivel = false;
                telaAtendimento.LabelSizeProblemaVisivel = false;
                telaAtendimento.BotaoPreOsVisivel = false;
            }

            // All five occurrence fields are shown for every brand; only their captions change
            // below.
            telaAtendimento.QuandoOcorremVisivel = true;
            telaAtendimento.OndeOcorremVisivel = true;
            telaAtendimento.FrequenciaOcorremVisivel = true;
            telaAtendimento.TipoBarulhoVisivel = true;
            telaAtendimento.TipoPisoVisivel = true;

            telaAtendimento.QuandoOcorremCaption = "Quando Ocorrem";
            telaAtendimento.OndeOcorremCaption = "Onde Ocorrem (Condições Básicas)";
            telaAtendimento.FrequenciaOcorremCaption = "Com Que Frequência Ocorrem";
            telaAtendimento.TipoBarulhoCaption = "Tipo de Barulho";
            telaAtendimento.TipoPisoCaption = "Tipo de Piso";

            // With the coalesce checklist parameter on, the five short captions are swapped for
            // longer ones that carry an example answer each.
            if (modulorenParametroModulo.UtilizaChecklistCoalesce(empresa, revenda))
            {
                telaAtendimento.QuandoOcorremCaption = "Em qual situação ocorre? (Ex: Quando o porta-malas está cheio)";
                telaAtendimento.OndeOcorremCaption = "Onde? (Ex: Traseira)";
                telaAtendimento.FrequenciaOcorremCaption = "Frequência (Ex: Intermitente)";
                telaAtendimento.TipoBarulhoCaption = "Tipo Barulho (Ex: Nhec nhec)";
                telaAtendimento.TipoPisoCaption = "Tipo de Piso (Ex: Paralelepípedo)";
            }

            // The detailed request panel is enabled by the user's permission for function 491, the
            // same code the request screen checks.
            telaAtendimento.PainelSolicitacaoDetalhadaHabilitado = funcoesGerais.PermissaoFuncao(usuario, 491);
            // For example, a RENNOTIA dealer whose brand type is "C" gets "KM/HR", while the same
            // brand with type "A" gets "Km (240)".
            telaAtendimento.CampoKMCaption = RetornaCaptionKm(dadosMarca.Marca, dadosMarca.TipoMarca);
            telaAtendimento.BotaoGerarOrcamentoVisivel = true;
            telaAtendimento.CampoNomeVisivel = true;
            // The customer-operation checkbox and the operation-location input start hidden, and
            // only the SCA branch shows them.
            telaAtendimento.CheckBoxOperacaoClienteVisivel = false;
            telaAtendimento.InputLocalOperacaoVisivel = false;

            // SCA swaps the budget button and name field for the operation inputs. It also sets
            // the service-type checkbox columns as a semicolon-separated pair of column names; for
            // any other brand that property is left unassigned here.
            if (CNPMarcas.VerificaMarca(dadosMarca.Marca, "SCA"))
            {
                telaAtendimento.BotaoGerarOrcamentoVisivel = false;
                telaAtendimento.CampoNomeVisivel = false;
                telaAtendimento.CheckBoxOperacaoClienteVisivel = true;
                telaAtendimento.InputLocalOperacaoVisivel = true;
                telaAtendimento.CheckBoxTipoServicoColunas = "TIPO_SERVICO;DES_TIPO_SERVICO";
            }

            telaAtendimento.CheckVeiculoRebocadoVisivel = this.RetornaVeiculoRebocadoVisivel(dadosMarca.Marca);

            return telaAtendimento;
        }
        /// <summary>
        /// Only RENNOTIA with brand type "C" gets "KM/HR"; every other brand or type gets "Km (240)".
        /// </summary>
        private string RetornaCaptionKm(string marca, string tipoMarca)
        {
            if (CNPMarcas.VerificaMarca(marca, "RENNOTIA") && tipoMarca == "C")
                return "KM/HR";
            else
                return "Km (240)";
        }
        /// <summary>
        /// Returns true when the brand is RALRETOR, CHRY, VW or JEEP, and false for every other brand.
        /// </summary>
        private bool RetornaVeiculoRebocadoVisivel(string marca)
        {
            if (CNPMarcas.VerificaMarca(marca, "RALRETOR") ||
                CNPMarcas.VerificaMarca(marca, "CHRY") ||
                CNPMarcas.VerificaMarca(marca, "VW") ||
                CNPMarcas.VerificaMarca(marca, "JEEP"))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Builds the request-screen configuration in the same way as the attendance screen, but
        /// from a smaller set of checks. When contato has a value and the brand is VW,
        /// moduloContato must be non-null.
        /// </summary>
        private ConfiguraCamposTelaRequisicao PreparaFrameRequisicao(int empresa, int revenda, int usuario, long? contato = null, DTO.Interfaces.CRM.ICacContatoModulo moduloContato = null)
        {
            MelveLin.Fabrica.VW.Modulo.VwbCoresServicoModulo moduloVw = new MelveLin.Fabrica.VW.Modulo.VwbCoresServicoModulo();
            MelveLin.Veiculo.Modulo.AgendaEntregaVeiculosModulo moduloAgenda = new MelveLin.Veiculo.Modulo.AgendaEntregaVeiculosModulo();
            ConfiguraCamposTelaRequisicao telaRequisicao = new ConfiguraCamposTelaRequisicao();
            GerParametroPPSModulo modulo = new GerParametroPPSModulo();
            MelveLin.Geral.Modulos.GerRevendaModulo geralRevendaModulo = new MelveLin.Geral.Modulos.GerRevendaModulo();
            FuncoesGerais FuncoesGerais = new FuncoesGerais();
            telaRequisicao.DescricoesDropDown = new List<GerTabelasLista>();
            var dadosMarca = geralRevendaModulo.ObterDadosMarca(empresa, revenda);

            // As on the attendance screen, the VW colour list is loaded whatever the brand.
            telaRequisicao.DataSetCoresVw = moduloVw.RetornaListaCoresVw();
            telaRequisicao.ColunaIdVwbCorServicoVisivel = CNPMarcas.VerificaMarca(dadosMarca.Marca, "VW");
            telaRequisicao.LabelEnviarPropostaProspeccaoVisivel = CNPMarcas.VerificaMarca(dadosMarca.Marca, "VW");
            telaRequisicao.InputEnviarPropostaProspeccaoVisivel = CNPMarcas.VerificaMarca(dadosMarca.Marca, "VW");
            telaRequisicao.ComboEnviarPropostaProspeccaoVisivel = CNPMarcas.VerificaMarca(dadosMarca.Marca, "VW");
            telaRequisicao.PrevisaoNovoContatoVisivel = true;
            telaRequisicao.InputNovoContatoVisivel = true;
            // These three lines overwrite the VW-based values just assigned, and nothing after
            // them sets the flags back to true, so all three prospect-proposal flags end false for
            // every brand.
            telaRequisicao.ComboEnviarPropostaProspeccaoVisivel = false;
            telaRequisicao.InputEnviarPropostaProspeccaoVisivel = false;
            telaRequisicao.LabelEnviarPropostaProspeccaoVisivel = false;

            // For VW, the next-contact forecast and its input are hidden; for every other brand
            // they stay visible from the defaults above.
            if (CNPMarcas.VerificaMarca(dadosMarca.Marca, "VW"))
            {
                telaRequisicao.DescricoesDropDown = this.CarregaConfiguracoesVw();
                telaRequisicao.DropDownDescVwVisivel = true;
                telaRequisicao.ColunaIdVwbCorServicoVisivel = true;
                telaRequisicao.PrevisaoNovoContatoVisivel = false;
                telaRequisicao.InputNovoContatoVisivel = false;

                bool evtOriginadoAlertaPrServR = false;

                // The contact's alert-or-campaign origin is only queried for VW with a contact
                // present; otherwise the flag stays false.
                if (contato.HasValue)
                {
                    evtOriginadoAlertaPrServR = moduloContato.GetContatoOriginadoAlertaOuCampanha(empresa, revenda, contato.Value);
                }

                if (evtOriginadoAlertaPrServR)
                {
                    telaRequisicao.ComboEnviarPropostaProspeccaoVisivel = false;
                    telaRequisicao.InputEnviarPropostaProspeccaoVisivel = false;
                    telaRequisicao.LabelEnviarPropostaProspeccaoVisivel = false;
                }
            }

            // The revisions button depends only on the company; the dealer is not passed to
            // VerificaCRP.
            telaRequisicao.BotaoRevisoesVisivel = moduloAgenda.VerificaCRP(empresa);
            // The problem-size caption is always the text "0" on this screen.
            telaRequisicao.LabelSizeProblemaCaption = "0";
            // && binds tighter than ||, so this reads (VW and type "A") or (VALVIVIA and PPS in use).
            // The PPS parameter is only checked for VALVIVIA.
            telaRequisicao.BotaoPpsVwVisivel = CNPMarcas.VerificaMarca(dadosMarca.Marca, "VW") && dadosMarca.TipoMarca == "A" ||
                                                    CNPMarcas.VerificaMarca(dadosMarca.Marca, "VALVIVIA") && modulo.UtilizaPPS(empresa, revenda);
            // The FORD check drives the CCC complaint column. The VW check drives the detailed
            // request tab and the media, and permission 491 enables the detailed panel as on the
            // attendance screen.
            telaRequisicao.ColunaCodCccReclamacaoGridSolicitacaoVisivel = CNPMarcas.VerificaMarca(dadosMarca.Marca, "FORD");
            telaRequisicao.AbaSolicitacaoDetalhadaVisivel = CNPMarcas.VerificaMarca(dadosMarca.Marca, "VW");
            telaRequisicao.PainelSolicitacaoDetalhadaHabilitado = FuncoesGerais.PermissaoFuncao(usuario, 491);
            telaRequisicao.MediaFotoAudioVideoVisivel = CNPMarcas.VerificaMarca(dadosMarca.Marca, "VW");

            return telaRequisicao;
        }
        /// <summary>
        /// Reads the VW request list, strips three accented capitals from each description, writes
        /// every description back, then reads the list again. The second read returns what the
        /// store now holds rather than the edited objects. Every description is expected to be
        /// non-null.
        /// </summary>
        public List<GerTabelasLista> CarregaConfiguracoesVw()
        {
            MelveLin.Geral.Modulos.GerTabelasModulo moduloGerTabelas = new MelveLin.Geral.Modulos.GerTabelasModulo();

            var tabela = moduloGerTabelas.RetornaSolicitacoesVw();
            foreach (var item in tabela)
            {
                // Only Ó, É and Ã are replaced, so other accents remain. For example,
                // "SOLICITAÇÃO" becomes "SOLICITAÇAO", with the Ç left as it is.
                item.Descricao = item.Descricao.Replace("Ó", "O");
                item.Descricao = item.Descricao.Replace("É", "E");
                item.Descricao = item.Descricao.Replace("Ã", "A");

                // One update is issued per row, including rows whose description did not change.
                moduloGerTabelas.AtualizaDescricaoVw(item.IdProcesso, item.Descricao);
            }

            return moduloGerTabelas.RetornaSolicitacoesVw();
        }
        /// <summary>
        /// Returns the chassis and the model's service model for one attendance. The model is
        /// matched within the attendance's own company, and the optional transaction lets the read
        /// run inside the caller's unit of work.
        /// </summary>
        public AtendimentoCdtMecanicoModel RetornaAtendimentoCdtMecanico(int Empresa, int Revenda, long Contato, IDbTransaction transaction = null)
        {
            string SqlAtentCdt = @" SELECT OA.CHASSI Chassi,
                                VM.MODELO_SERVICO ModeloServico
                         FROM OFI_ATENDIMENTO OA
                         INNER JOIN VEI_MODELO VM ON (VM.EMPRESA = OA.EMPRESA
                                                  AND VM.MODELO = OA.MODELO)
                         WHERE OA.EMPRESA = :Empresa
                           AND OA.REVENDA = :Revenda
                           AND OA.CONTATO = :Contato ";

            return DbContext.Obter<AtendimentoCdtMecanicoModel>(SqlAtentCdt, new { Empresa, Revenda, Contato }, transaction);
        }
        public List<OfiAtendimentoPesquisaSatisfacaoClienteModel> ObterListaOfiAtendimentoPesquisaSatisfacaoCliente(int empresa, int revenda, DateTime periodoEncerramentoInicial, DateTime periodoEncerramentoFinal)
        {
            // Lists finished warranty, service and review candidates, that is order types E, G and
            // R with order and request situation 9, for survey contact. DISTINCT collapses the
            // duplicates that the movement and request joins can produce. The final phone filter
            // reduces to CLI.TELEFONE IS NOT NULL, since both branches require it and differ only
            // on the DDD. ENDERECO_MALA = 2 selects the billing address and any other value the
            // delivery address. The CPF is used when present, otherwise the CGC. Legal entities
            // get 0 for the second phone and the name from reference sequence 1, or '0' when there
            // is none.
            string sql = $@"SELECT
	                                DISTINCT 
	                                OS.NRO_OS NroOs,
	                                OS.CONTATO Contato,
	                                OS.DTA_EMISSAO DtaEmissao,
	                                CLI.CLIENTE Cliente,
	                                CLI.NOME Nome,
	                                OS.EMPRESA Empresa,
	                                OS.REVENDA Revenda,
	                                CLI.FISJUR Fisjur,
	                                OS.DTA_ENCERRAMENTO DtaEncerramento,
	                                OS.KILOMETRAGEM Kilometragem,	
	                                CASE
		                                WHEN FPF.CPF IS NOT NULL THEN CAST(FPF.CPF AS VARCHAR(14))
		                                ELSE FPJ.CGC
	                                END AS CpfCgc,
                                    CASE
		                                WHEN CLI.DDD_TELEFONE IS NOT NULL THEN CLI.DDD_TELEFONE
		                                ELSE CLI.DDD_CELULAR
	                                END DddTelefone1,
                                    CASE
		                                WHEN CLI.TELEFONE IS NOT NULL THEN CLI.TELEFONE
		                                ELSE CLI.CELULAR
	                                END Telefone1,
                                    CASE
		                                WHEN CLI.FISJUR = 'F' THEN 	
	                                        (
	                                            CASE
					                                WHEN CLI.DDD_TELEFONE IS NOT NULL THEN CLI.DDD_CELULAR
					                                ELSE FPF.DDD_COMERCIAL
				                                END
			                                )
		                                ELSE 0
	                                END DddTelefone2,
                                     CASE
		                                WHEN CLI.FISJUR = 'F' THEN 	
                                            (
                                                CASE
					                                WHEN CLI.TELEFONE IS NOT NULL THEN CLI.CELULAR
					                                ELSE FPF.TELEFONE_COMERCIAL
				                                END 
			                                )
		                                ELSE 0
	                                END Telefone2,
	                                CASE
		                                WHEN CLI.FISJUR = 'J' THEN 	
                                                        ( CASE
			                                WHEN FCR.NOME IS NOT NULL THEN FCR.NOME
			                                ELSE '0'
		                                END )
		                                ELSE '0'
	                                END NomeContato,
                                    CASE
		                                WHEN ENDERECO_MALA = 2 THEN MUNICIPIO_COBRANCA
		                                ELSE MUNICIPIO_ENTREGA
	                                END AS Municipio,
	                                CASE
		                                WHEN ENDERECO_MALA = 2 THEN UF_COBRANCA
		                                ELSE UF_ENTREGA
	                                END AS Uf,
	                                CASE
		                                WHEN ENDERECO_MALA = 2 THEN {CNPUtils.SQLConcatCampos(DbContext.IsOracle(), "TIPOVIA_COBRANCA", "' '", "LOGRADOURO_COBRANCA", "' '", "COMPLEMENTO_COBRANCA")}
                                        ELSE {CNPUtils.SQLConcatCampos(DbContext.IsOracle(), "TIPOVIA_ENTREGA", "' '", "LOGRADOURO_ENTREGA", "' '", "COMPLEMENTO_ENTREGA")}		                                
	                                END AS Rua,
	                                CASE
		                                WHEN ENDERECO_MALA = 2 THEN BAIRRO_COBRANCA
		                                ELSE BAIRRO_ENTREGA
	                                END AS Bairro,
	                                CASE
		                                WHEN ENDERECO_MALA = 2 THEN CEP_COBRANCA
		                                ELSE CEP_ENTREGA
	                                END AS Cep,	
	                                OFS.CHASSI Chassi,
	                                OFS.MODELO Modelo,
	                                OFS.ANO_MODELO AnoModelo,
	                                OFS.PLACA Placa,
	                                GM.NOME_MARCA NomeMarca,
	                                SOL.TIPO_SERVICO_OS TipoServicoOs
                                FROM
	                                OFI_ATENDIMENTO ATENDE
                                INNER JOIN OFI_ORDEM_SERVICO OS ON OS.EMPRESA = ATENDE.EMPRESA AND OS.REVENDA = ATENDE.REVENDA AND OS.CONTATO = ATENDE.CONTATO
                                INNER JOIN OFI_FICHA_MOVIMENTO OFM ON OS.EMPRESA = OFM.EMPRESA AND OS.REVENDA = OFM.REVENDA AND OS.NRO_OS = OFM.NRO_OS
                                INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON OFM.CHASSI = OFS.CHASSI 
                                INNER JOIN VEI_MODELO VM ON VM.MODELO = OFS.MODELO
                                INNER JOIN VEI_FAMILIA VF ON VF.EMPRESA = VM.EMPRESA AND VF.FAMILIA = VM.FAMILIA
                                INNER JOIN GER_MARCA GM ON GM.MARCA = VF.MARCA
                                INNER JOIN OFI_SOLICITACAO SOL ON SOL.EMPRESA = ATENDE.EMPRESA AND SOL.REVENDA = ATENDE.REVENDA AND SOL.CONTATO = ATENDE.CONTATO
                                INNER JOIN CAC_CONTATO CC ON CC.EMPRESA = ATENDE.EMPRESA AND CC.REVENDA = ATENDE.REVENDA AND CC.CONTATO = ATENDE.CONTATO
                                LEFT OUTER JOIN FAT_CLIENTE_REFERENCIA FCR ON CC.CLIENTE = FCR.CLIENTE AND FCR.SEQUENCIA = 1
                                INNER JOIN FAT_CLIENTE CLI ON CC.CLIENTE = CLI.CLIENTE
                                LEFT OUTER JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = CLI.CLIENTE)
                                LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE = CLI.CLIENTE)	
                                WHERE
	                                ATENDE.EMPRESA = :Empresa
	                                AND ATENDE.REVENDA = :Revenda
	                                AND SOL.TIPO_SERVICO_OS IN ('E', 'G', 'R')	
	                                AND OS.SITUACAO_OS = 9
	                                AND SOL.SITUACAO = 9
	                                AND OS.DTA_ENCERRAMENTO BETWEEN :PeriodoEncerramentoInicial AND :PeriodoEncerramentoFinal
	                                AND (((CLI.TELEFONE IS NOT NULL) AND (CLI.DDD_TELEFONE IS NOT NULL)) OR ((CLI.TELEFONE IS NOT NULL)	AND (CLI.DDD_TELEFONE IS NULL)))
                                ORDER BY
	                                OS.NRO_OS";

            // BETWEEN includes both ends, so orders closed exactly at the initial or final instant
            // are returned.
            return DbContext.ObterLista<OfiAtendimentoPesquisaSatisfacaoClienteModel>(sql, new { Empresa = empresa, Revenda = revenda, PeriodoEncerramentoInicial = periodoEncerramentoInicial, PeriodoEncerramentoFinal = periodoEncerramentoFinal });
        }
        /// <summary>
        /// Reads the PEDIDO_PARTNET column of the one attendance identified by company, dealer and
        /// contact, optionally inside the caller's transaction.
        /// </summary>
        public string RetornaPedidoPartnet(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            return DbContext.Obter<string>(@"SELECT PEDIDO_PARTNET from OFI_ATENDIMENTO
                                               where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato", new { empresa, revenda, contato }, transaction);
        }
        /// <summary>
        /// Reads the PEDIDO_CUMOAS column for the same company, dealer and contact key, optionally
        /// inside the caller's transaction.
        /// </summary>
        public string RetornaPedidoCumpas(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            return DbContext.Obter<string>(@"SELECT PEDIDO_CUMOAS from OFI_ATENDIMENTO
                                               where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato", new { empresa, revenda, contato }, transaction);
        }
        /// <summary>
        /// Computes the scheduling status first and then sets the close and transfer buttons. These
        /// two assignments replace any value the status step gave those flags. moduloCacParametro
        /// must be non-null, because the transfer check calls it unconditionally.
        /// </summary>
        public CalculaStatusAgendamentoResponse ValidaCamposAgendarServ(DadosAgendamentoServRequest request, int usuario, int tipoAba, DTO.Interfaces.CRM.ICacParametroModulo moduloCacParametro = null, DTO.Interfaces.CRM.ICacContatoModulo cacContatoModulo = null)
        {
            var inputStatus = CalculaStatusAgendamento(request, usuario, tipoAba, cacContatoModulo: cacContatoModulo);
            inputStatus.CamposTela.BotaoFecharContatoHabilitado = LiberaBotaoFecharContato(request);
            inputStatus.CamposTela.BotaoTransferirContatoHabilitado = LiberaBotaoTransferenciaContato(request, tipoAba, moduloCacParametro);

            return inputStatus;
        }
        /// <summary>
        /// Enables closing only when the request carries a contact number.
        /// </summary>
        private static bool LiberaBotaoFecharContato(DadosAgendamentoServRequest request)
        {
            bool resultado = false;

            if (request.Contato.HasValue)
                resultado = true;

            return resultado;
        }
        private static bool LiberaBotaoTransferenciaContato(DadosAgendamentoServRequest request, int tipoAba, DTO.Interfaces.CRM.ICacParametroModulo moduloCacParametro)
        {
            bool resultado = false;
            // The CRM parameter row is read before any other check, so it is fetched even when the
            // origin or tab would disable the button.
            var transferirContatoAgenda = moduloCacParametro.ObterRegistroCacParametro(request.Empresa, request.Revenda);

            if (transferirContatoAgenda.TransferirContatoAgenda != null)
            {
                if (transferirContatoAgenda.TransferirContatoAgenda != null && transferirContatoAgenda.TransferirContatoAgenda == 'S')
                {
                    if (request.Origem == 'O' || request.Origem == 'R')
                    {
                        // The button is enabled only when all of these hold: the parameter is 'S',
                        // the origin is 'O' or 'R', a contact is present, and the tab is 5 to 8.
                        // For example, parameter 'S', origin 'R', a contact and tab 6 give true;
                        // the same request on tab 4 gives false.
                        if (request.Contato != null && new Int32[] { 5, 6, 7, 8 }.Contains(tipoAba))
                            resultado = true;
                        else
                            resultado = false;
                    }
                    else
                        resultado = false;
                }
                else
                    resultado = false;
            }
            else
                resultado = false;

            return resultado;
        }

        /// <summary>
        /// Routes registration by lembrar: null goes to LembrarOpcaoNulo, 0 confirms and 1 reminds.
        /// Any other value keeps the fresh DadosPreviosAgenda created first.
        /// </summary>
        public DadosPreviosAgenda AcaoRegistrarAgendarServ(RegistrarAgendarServ request, int usuario, int tipoAba, int? lembrar = null, DTO.Interfaces.CRM.ICacContatoModulo cacContatoModulo = null, DTO.Interfaces.Oficina.IAtendimentoOficinaModulo atendimentoOficinaModulo = null, DTO.Interfaces.CRM.ICacProvidenciaModulo cacProvidenciaModulo = null)
        {
            DadosPreviosAgenda resp = new DadosPreviosAgenda();
            if (lembrar == null)
                resp = LembrarOpcaoNulo(request, usuario, tipoAba, cacContatoModulo, atendimentoOficinaModulo);
            else
            {
                switch (lembrar)
                {
                    case 0: // Confirmar
                        resp = LembrarOpcaoConfirmar(request, usuario, tipoAba, cacContatoModulo, cacProvidenciaModulo);
                        break;
                    case 1: // Lembrar
                        resp = LembrarOpcaoLembrar(request, usuario, tipoAba, cacContatoModulo, cacProvidenciaModulo);
                        break;
                }
            }

            // The close-contact flag is recomputed from the nested request after whichever branch
            // ran, so it reflects only whether a contact is present.
            resp.CamposTela.CamposTela.BotaoFecharContatoHabilitado = LiberaBotaoFecharContato(request.DadosRequest);
            return resp;
        }
    }
}
