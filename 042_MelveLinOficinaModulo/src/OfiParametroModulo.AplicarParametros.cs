/*
 * Builds the workshop-parameter screen state for a dealership (empresa/revenda) and validates and
 * saves the parameters the screen sends back. InicializaParametrosOficina loads the stored
 * OFI_PARAMETRO record and the brand data, then builds one component object. It passes that object
 * through the brand-specific adjusters in a fixed order, so a later step can overwrite a flag an
 * earlier one set. AplicarParametrosOficina runs a chain of checks that either throw
 * BeltaroException or rewrite fields of the request, and only then writes the record inside one
 * transaction that is rolled back on any exception. The remaining public methods each read one or
 * a few columns of OFI_PARAMETRO filtered by empresa and revenda.
 */
using System;
using System.Data;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Interfaces.Mobile;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiParametroModulo : BaseModulo, IOfiParametroModulo
    {
        /// <summary>
        /// Mutates the component object it receives instead of returning a new one, so it must run
        /// after InicializaComponentesParametrosOficina has created that object.
        /// </summary>
        private void ValidaComponentesGarRecall(OfiParametroCompletoModel parametrosOficina, InicializaComponentesParametrosOficina ComponentesParametrosOficina, GerRevendaDadosMarcaModel dadosMarca)
        {
            // Garantia/recall options appear only for RALRETOR, CHRY, VW and JEEP; any other brand
            // leaves them at their defaults.
            if (CNPMarcas.VerificaMarca(dadosMarca.Marca, "RALRETOR") || 
                CNPMarcas.VerificaMarca(dadosMarca.Marca, "CHRY") ||
                CNPMarcas.VerificaMarca(dadosMarca.Marca, "VW") ||
                CNPMarcas.VerificaMarca(dadosMarca.Marca, "JEEP"))
            {
                ComponentesParametrosOficina.ChkbUtilizaGarRecallVisivel = true;
                // Reads the stored value, not the one on screen, so the devolution group shows
                // only when 'S' was already saved; null or 'N' leaves it at its default.
                if (parametrosOficina.UtilizaGarRecall != null && parametrosOficina.UtilizaGarRecall == 'S'){
                    ComponentesParametrosOficina.GrpGarantiaDevolucaoTerceirosVisivel = true;
                }

                // For VW only the caption changes; visibility was already set by the shared branch
                // above.
                if(CNPMarcas.VerificaMarca(dadosMarca.Marca, "VW"))
                {
                    ComponentesParametrosOficina.ChkbUtilizaGarRecallCaption = "Emissão de NF Peças Livre de Débito VW.";
                }
            }
            
        }

        /// <summary>
        /// Returns a fresh model whose flags are left at the model's defaults unless the
        /// rentability type calls for the ABC class fields.
        /// </summary>
        private HabilitaCamposRentabilidadeClassificacaoAbcModel HabilitaCamposRentabilidadeClassificacaoABC(char? radTipoRentabilidade)
        {
            HabilitaCamposRentabilidadeClassificacaoAbcModel retorno = new HabilitaCamposRentabilidadeClassificacaoAbcModel();

            if (radTipoRentabilidade != null)
            {
                // Only 'C' enables the seven class fields and both D max-stock month fields; any
                // other value, including null, returns the model untouched.
                if (radTipoRentabilidade == 'C')
                {
                    retorno.DbEdtRentClassNHabilitado   = true;
                    retorno.DbEdtRentClassAHabilitado   = true;
                    retorno.DbEdtRentClassBHabilitado   = true;
                    retorno.DbEdtRentClassCHabilitado   = true;
                    retorno.DbEdtRentClassD1Habilitado  = true;
                    retorno.DbEdtRentClassD2Habilitado  = true;
                    retorno.DbEdtRentClassD3Habilitado  = true;
                    retorno.DbEdtMesesEstoqueMaxD1Habilitado = true;
                    retorno.DbEdtMesesEstoqueMaxD2Habilitado = true;
                }
            }
            return retorno;
        }

        /// <summary>
        /// Adjusts the check-in/checklist components by brand, writing into the object built by
        /// InicializaComponentesParametrosOficina.
        /// </summary>
        private void ValidaComponentesCheckList(InicializaComponentesParametrosOficina ComponentesParametrosOficina, GerRevendaDadosMarcaModel dadosMarca)
        {
            // The pipe-separated list is passed as a single pattern to VerificaMarca; the same
            // pattern is repeated at the button rule below and must be kept in step.
            if (CNPMarcas.VerificaMarca(dadosMarca.Marca, "HYUN|HYD|HYU|HMB"))
            {
                ComponentesParametrosOficina.CheckboxCheckinPdfVisivel = true;
                // Both checklist button flags are reassigned unconditionally at the end of this
                // method, so the true values set here do not survive on their own.
                ComponentesParametrosOficina.BtnPopulaChecklistVisivel = true;
                ComponentesParametrosOficina.BtnPopulaMobChecklistVisivel = true;
                ComponentesParametrosOficina.CheckboxCheckinPdfCaption = "Utiliza PDF Gerado pelo Hyundai Mobile";
                ComponentesParametrosOficina.Coluna4GridCheckInVisivel = true;

            }
            else
            {
                // VW keeps whatever caption the object already carries; every other non-Hyundai
                // brand gets the generic mobile caption.
                if (!CNPMarcas.VerificaMarca(dadosMarca.Marca, "VW"))
                {
                    ComponentesParametrosOficina.CheckboxCheckinPdfCaption = "Utiliza PDF Gerado pelo Mobile";
                }

                ComponentesParametrosOficina.CheckboxCheckinPdfVisivel = true;
                ComponentesParametrosOficina.Coluna4GridCheckInVisivel = false;
                // The questionnaire field is hidden only on this branch; for the Hyundai group it
                // keeps the value it already had.
                ComponentesParametrosOficina.CampoQuestionarioFichaGerenciamentoVisivel = false;
            }

            //Exibe o botão quando a Revenda for da Marca Hyundai OU do segmento Lorneren, OU (RENNOTIA com CRP)
            ComponentesParametrosOficina.BtnPopulaChecklistVisivel
                = CNPMarcas.VerificaMarca(dadosMarca.Marca, "HYUN|HYD|HYU|HMB")
                    || CNPMarcas.VerificaMarca(dadosMarca.Marca, "HOND")
                    || (CNPMarcas.VerificaMarca(dadosMarca.Marca, "RENNOTIA") && dadosMarca.TipoMarca == "C");

            // The mobile checklist button always mirrors the checklist button, so both follow the
            // single rule above.
            ComponentesParametrosOficina.BtnPopulaMobChecklistVisivel = ComponentesParametrosOficina.BtnPopulaChecklistVisivel;
        }

        /// <summary>
        /// Computes the label month values for the two D ranges and rejects ranges that are too
        /// close.
        /// </summary>
        private AtualizaLabelsRentabilidadeClassificacaoAbcModel AtualizaLabelsRentabilidadeClassificacaoABC(int? qtdMesestoquemaxD1,int? qtdMesestoquemaxD2)
        {
            AtualizaLabelsRentabilidadeClassificacaoAbcModel retorno = new AtualizaLabelsRentabilidadeClassificacaoAbcModel();

            // Null or non-positive values in either field skip the check entirely and return the
            // model with default captions.
            if (qtdMesestoquemaxD1 != null && qtdMesestoquemaxD1 > 0 && qtdMesestoquemaxD2 != null && qtdMesestoquemaxD2 > 0)
            {
                // The gap must be at least 2 months: D1=3, D2=6 gives a gap of 3, so the labels
                // become 4 and 7; D1=3, D2=4 gives a gap of 1 and throws.
                if (qtdMesestoquemaxD2.Value - qtdMesestoquemaxD1.Value > 1)
                {
                    retorno.LblTexto2InicioMesesCaption = qtdMesestoquemaxD1.Value + 1;
                    retorno.LblTexto3FimMesesCaption = qtdMesestoquemaxD2.Value + 1;

                }
                else
                {
                    throw new BeltaroException("Número de meses para Faixa 2 da Classificação D deve ser 2 meses maior que o mês da Faixa 1!");
                }

            }

            return retorno;
        }

        /// <summary>
        /// The workshop parameters of the dealership with the visibility and enabling of the screen's components, which
        /// depend on the brand, the state, the parameters themselves and the mobile licence.
        /// </summary>
        public InicializaTelaParametrosOficinaResult InicializaParametrosOficina(int empresa, int revenda, IMobLicencaModulo mobLicencaModulo)
        {
            // May be null when the dealership has no parameter record; later steps guard against
            // that with null checks or ?.
            var parametrosOficina = ObterRegistroOfiParametro(empresa, revenda);
            var dadosMarca = new GerRevendaModulo(DbContext).ObterDadosMarca(empresa, revenda);

            // Order matters: the base flags are built first, then the garantia/recall and
            // checklist adjusters overwrite or add to them.
            var componentesParametrosOficina = InicializaComponentesParametrosOficina(empresa, revenda, parametrosOficina, dadosMarca, mobLicencaModulo);
            ValidaComponentesGarRecall(parametrosOficina, componentesParametrosOficina, dadosMarca);
            ValidaComponentesCheckList(componentesParametrosOficina, dadosMarca);
            // With no stored record the null-conditional yields null, which leaves all rentability
            // fields at their defaults.
            componentesParametrosOficina.HabilitaCamposRentabilidade = HabilitaCamposRentabilidadeClassificacaoABC(parametrosOficina?.TipoRentabilidade);

            return new InicializaTelaParametrosOficinaResult
            {
                ParametrosOficina = parametrosOficina,
                ComponentesParametrosOficina = componentesParametrosOficina
            };
        }

        /// <summary>
        /// Builds the base visibility flags from the state, the stored CQ setting, the mobile
        /// licence and the brand type and brand.
        /// </summary>
        private InicializaComponentesParametrosOficina InicializaComponentesParametrosOficina(int empresa, int revenda, OfiParametroCompletoModel parametrosOficina, GerRevendaDadosMarcaModel dadosMarca, IMobLicencaModulo mobLicencaModulo)
        {
            InicializaComponentesParametrosOficina ComponentesParametrosOficina = new InicializaComponentesParametrosOficina();

            var UF = GerRevendaModulo.GetUF(empresa, revenda);

            bool temCq;
            // A missing record or a null UtilizaCq both count as no CQ; only 'S' turns it on.
            if ((parametrosOficina != null) && (parametrosOficina.UtilizaCq != null))
            {
                temCq = (parametrosOficina.UtilizaCq == 'S');
            }
            else
            {
                temCq = false;
            }
            
            // Check-in features are tied to the mobile licence: any non-empty identification
            // counts as licensed.
            bool temCheckin = !string.IsNullOrEmpty(mobLicencaModulo.ObterIdentificacao());

            ComponentesParametrosOficina.GbxCentralAgendamentosVisivel
                = new AgendaEntregaVeiculosModulo().VerificaCRP(empresa);

            // The general check-in tab shows when either the licence or CQ is present, while each
            // sub-tab follows only its own source.
            ComponentesParametrosOficina.TstCheckInVisivel = temCheckin || temCq;
            ComponentesParametrosOficina.TstCheckinMobVisivel = temCheckin;
            ComponentesParametrosOficina.TstChecklistMecanicoVisivel = temCheckin;
            ComponentesParametrosOficina.TstCheckListCQVisivel = temCq;

            //Maquinas
            if (dadosMarca.TipoMarca == "Q" || dadosMarca.TipoMarca == "T")
            {
                ComponentesParametrosOficina.TabMaquinasVisivel = true;
            }

            //Agrega/Desagrega
            if (dadosMarca.TipoMarca == "Q" || dadosMarca.TipoMarca == "T" || dadosMarca.TipoMarca == "C")
            {
                ComponentesParametrosOficina.TabAgregaDesagregaVisivel = true;
            }

            //Revisao
            if (CNPMarcas.VerificaMarca(dadosMarca.Marca, "HOND") || CNPMarcas.VerificaMarca(dadosMarca.Marca, "YAMA"))
            {
                ComponentesParametrosOficina.GbxRevisaoVisivel = true;
            }

            // Checkbox Imprimir Relatório de Inspeção
            if (CNPMarcas.VerificaMarca(dadosMarca.Marca, "VW"))
            {
                ComponentesParametrosOficina.CkbImprimirInspecaoVisivel = true;
            }
            
            //Caso seja empresa de São Paulo
            if (UF == "SP")
            {

                ComponentesParametrosOficina.CkbNaoGeraNfPecasOsInternaVisivel = true;
                ComponentesParametrosOficina.GbxTransacoesNotaFiscalVisivel = true;
            }

            // Observação Padrão
            if (CNPMarcas.VerificaMarca(dadosMarca.Marca, "TOYO"))
            {
                ComponentesParametrosOficina.GbxObservacaoPadraoVisivel = true;
            };

            return ComponentesParametrosOficina;
        }

        /// <summary>
        /// Reads the raw column value for the dealership; the caller interprets it.
        /// </summary>
        public string RetornaGerarContatoNC(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sqlBuilder = @"SELECT GERAR_CONTATO_NAO_COMPARECEU from OFI_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda";

            return DbContext.Obter<string>(sqlBuilder, new { empresa = empresa, revenda = revenda }, transaction);
        }
        public string RetornaBloqOsSemCq(int empresa, int revenda)
        {
            string sqlBuilder = @" SELECT BLOQ_OS_SEM_CQ FROM OFI_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda ";
            return DbContext.Obter<string>(sqlBuilder, new { empresa = empresa, revenda = revenda });
        }
        
        /// <summary>
        /// Returns true only when the value read equals "S".
        /// </summary>
        public bool UsaBloqueaOsFerramentasDesenvolvidas(int? empresa = null, int? revenda = null, IDbTransaction transaction = null)
        {
            string sqlBuilder = @"SELECT BLOQUEAR_ENC_OS_SEM_DEV_FERR
                          from OFI_PARAMETRO";

            // Unless both empresa and revenda are given, the WHERE clause is omitted and the query
            // runs over the whole table.
            if(empresa != null && revenda != null)
            {
                sqlBuilder += @" where EMPRESA = :empresa
                            and REVENDA = :revenda";
            }
            
            return DbContext.Obter<string>(sqlBuilder, new { empresa = empresa, revenda = revenda }, transaction) == "S";
        }

        public string RetornaGarRecall(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sqlBuilder = @"SELECT UTILIZA_GAR_RECALL 
                                                FROM OFI_PARAMETRO 
                                               WHERE EMPRESA = :empresa and REVENDA = :revenda";

            return DbContext.Obter<string>(sqlBuilder, new { empresa = empresa, revenda = revenda }, transaction);
        }
        /// <summary>
        /// The extra UTILIZA_MARKUP_SERV_TERC = 'S' filter ties this setting to the markup option:
        /// when markup is not 'S' the row does not match.
        /// </summary>
        public bool ConsisteValorNfReq(int empresa, int revenda)
        {
            var retorno = DbContext.ObterScalar<char?>(
                @"SELECT CONSISTE_VALOR_NF_REQ 
                                          FROM   OFI_PARAMETRO         
                                          WHERE  EMPRESA = :empresa
                                          AND    REVENDA = :revenda
                                          AND    UTILIZA_MARKUP_SERV_TERC = 'S' ",
                new {
                    empresa = empresa, 
                    revenda = revenda });

            // Any result other than a non-null 'S' is treated as false.
            return retorno != null && retorno.Value == 'S';
        }

        public ConsultaLocModel RetornaTolerancias(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // The column aliases match ConsultaLocModel's property names, so renaming either side
            // breaks the mapping.
            string sqlBuilder = @"SELECT AGENDA_DIAS_LEMBRAR AgendaDiasLembrar,
                                                               AGENDA_DIAS_PREAGENDA AgendaDiasPreAgenda,
                                                               AGENDA_DIAS_TOLER_PRE AgendaDiasTolerPre,
                                                               AGENDA_DIAS_TOLER_LEM AgendaDiasTolerLem
                                                          FROM OFI_PARAMETRO
                                                         WHERE EMPRESA = :empresa
                                                           AND REVENDA = :revenda";

            return DbContext.Obter<ConsultaLocModel>(sqlBuilder, new {
                                                                    empresa = empresa,
                                                                    revenda = revenda
                                                                },  transaction);
        }

        public int? ObterTermoPadraoDefault(int empresa, int revenda)
        {
            return DbContext.ExecuteScalar<int?>(@"SELECT TERMO_PADRAO_DEFAULT FROM OFI_PARAMETRO
                                                    WHERE EMPRESA = :empresa
                                                    AND REVENDA = :revenda",
                                                    new {
                                                        empresa = empresa,
                                                        revenda = revenda
                                                    });
        }

        /// <summary>
        /// Validates the request in a fixed sequence, rewriting some fields, then saves it; the
        /// first failing check throws and nothing is written.
        /// </summary>
        public RetornoAplicarParametrosOficina AplicarParametrosOficina(OfiParametroCompletoModel request)
        {
            RetornoAplicarParametrosOficina retorno = new RetornoAplicarParametrosOficina();

            //Renault configurar checklist e oficina
            bool UtilizaChecklistCoalesce = new RenParametroModulo().UtilizaChecklistCoalesce(request.Empresa, request.Revenda);

            // The Renault checklist check runs twice, with false here and true after the
            // rentability and NF checks, and only when UtilizaChecklistCoalesce is true.
            if (UtilizaChecklistCoalesce)
            {
                ValidaChecklistPadraoRenault(request, false);
            }

            ValidaTempoAtrasoTempoTolerancia(request);

            ValidaRentabilidade(request);
            PermiteGravarCamposRentabilidadeClassificacaoABC(request);
            ValidaCheckboxNFDescLivre(request);

            //Renault configurar checklist e oficina
            if (UtilizaChecklistCoalesce)
            {
                ValidaChecklistPadraoRenault(request, true);
            }

            ValidaFormularioEspecial(request);
            ValidaDocumentoOs(request);
            ValidaCamposOsAcessorios(request);
            ValidaOsGerarNfVeic(request);
            // The result is written back into the request, so the value saved is the one
            // ValidaImprimeNomeCliente decided.
            request.ImprimeNomeCliente = ValidaImprimeNomeCliente(request);
            ValidaMecanicoSeguroPatio(request);
            ValidaBloquearOrcamentoSemPagto(request);
            ValidaServicosChecklist(request);
            ValidaAbaOsRecebimentoVeiculo(request);
            // Not an error: an empty string means no warning, otherwise the text is returned to
            // the caller as a toast alongside the success message.
            retorno.MensagemToast = ValidaGarRecall(request);
            ValidaMotivoPadraoCancelamentoPreOs(request);
            ValidaServTerceiros(request);
            // Returns the same instance with the credit-block flags possibly cleared, so it must
            // run before AlteraOfiParametro.
            request = ValidaMarcacaoBloqueioCredito(request);

            // The transaction is opened only after every check has passed, so a validation failure
            // never leaves an open transaction.
            IDbTransaction transaction = DbContext.IniciaTransacao();

            try
            {
                AlteraOfiParametro(request, transaction);
                DbContext.FazCommit(transaction);

                retorno.MensagemFinalizado = "Parâmetros aplicados com sucesso!";
                return retorno;
            }
            catch (Exception)
            {
                // Rolls back the parameter write, then rethrows with the original stack trace so
                // the caller sees the real failure.
                DbContext.FazRollback(transaction);
                throw;
            }
        }


        /// <summary>
        /// When cancellation reasons are not required, the four credit-block flags are forced to
        /// 'N' whatever the screen sent.
        /// </summary>
        private OfiParametroCompletoModel ValidaMarcacaoBloqueioCredito(OfiParametroCompletoModel request)
        {
            // Only an explicit 'N' triggers the reset; null or 'S' leaves the flags as sent.
            if(request.InformarMotivoCancelarOs == 'N')
            {
                request.BloquearSemCredExt = 'N';
                request.BloquearSemCredInt = 'N';
                request.BloquearSemCredGar = 'N';
                request.BloquearSemCredRev = 'N';
            }

            return request;
        }

        /// <summary>
        /// Checks the third-party markup percentage only when markup and third-party services are
        /// both 'S'.
        /// </summary>
        private void ValidaServTerceiros(OfiParametroCompletoModel request)
        {
            if(request.UtilizaMarkupServTerc == 'S')
            {
                if(request.UtilizaServicoTerceiros == 'S')
                {
                    // Null passes; the range is inclusive, so 0 and 100 are accepted and 100.5 or
                    // -1 throw.
                    if(request.PerMarkupServTerc != null && ((request.PerMarkupServTerc < 0) || (request.PerMarkupServTerc > 100)))
                    {
                        throw new BeltaroException("Deve ser informado um percentual entre 0 e 100 para 'Markup Serviços Terceiros'");
                    }
                }
            }
        }

        private void ValidaMotivoPadraoCancelamentoPreOs(OfiParametroCompletoModel request)
        {
            if (request.UtilizaMotCancPadraoPreos == 'S')
            {
                // With the default-reason option set to 'S', a missing reason code stops the save.
                if (request.MotivoCancPadraoPreOs == null)
                {
                    throw new BeltaroException("Selecione um Motivo Padrão para Cancelamento de Pré-OS");
                }
            }
        }

        /// <summary>
        /// Produces a warning text instead of throwing, so the save still goes ahead with
        /// incomplete devolution data.
        /// </summary>
        private string ValidaGarRecall(OfiParametroCompletoModel request)
        {
            GerRevendaDadosMarcaModel dadosMarca = new GerRevendaModulo().ObterDadosMarca(request.Empresa, request.Revenda);
            string mensagem = "";
            if (request.UtilizaGarRecall == 'S')
            {
                // The message appears only when garantia/recall is 'S' and at least one of
                // transaction, client or payment condition is missing.
                if (string.IsNullOrEmpty(request.TransacaoDevolucaoTerceiro)
                    || request.ClienteDevolucaoTerceiro == null
                    || request.CondicaoDevolucaoTerceiro == null)
                {
                    // VW is tested first, so its wording wins even if the brand also matched
                    // another pattern below; unmatched brands get the generic recall text.
                    if (CNPMarcas.VerificaMarca(dadosMarca.Marca, "VW"))
                    {
                        mensagem = "Processo de Emissão de NF Peças Livre de Débito VW foi habilitado. \nSelecionar um Tipo de Data para a Consulta / Emissão do Relatório. Tipo de Transação, Condição de Pagamento e Cliente.";
                    }
                    else if (CNPMarcas.VerificaMarca(dadosMarca.Marca, "RALRETOR")
                    || CNPMarcas.VerificaMarca(dadosMarca.Marca, "JEEP")
                    || CNPMarcas.VerificaMarca(dadosMarca.Marca, "CHRY"))
                    {
                        mensagem = "A opção [Emissão da NF de Devolução de Itens de Terceiro] foi habilitado na aba [Garantia]. \nSelecionar um Tipo de Data para a Consulta / Emissão do Relatório. Tipo de Transação, Condição de Pagamento e Cliente.";
                    }
                    else if (CNPMarcas.VerificaMarca(dadosMarca.Marca, "NISS"))
                    {
                        mensagem = "A opção [Emissão de NF de Remessa em Garantia Drabetix]  foi habilitado na aba [Garantia]. \nSelecionar um Tipo de Data para a Consulta / Emissão do Relatório. Tipo de Transação, Condição de Pagamento e Cliente.";
                    }
                    else
                    {
                        mensagem = "A opção [Emissão de NF de Remessa em Garantia Recall] foi habilitado na aba [Garantia]. \nSelecionar um Tipo de Data para a Consulta / Emissão do Relatório. Tipo de Transação, Condição de Pagamento e Cliente.";
                    }
                }
                   
            }

            return mensagem;
        }

        private void ValidaAbaOsRecebimentoVeiculo(OfiParametroCompletoModel request)
        {
            // Turning on either vehicle-type option makes all six reception fields mandatory; one
            // message covers any missing field.
            if ((request.TipoveicnOsveic == 'S' || request.TipoveicOsveic == 'S') 
                && (request.CategoriaOsveic == null ||
                    string.IsNullOrEmpty(request.TipoServicoOsveic) ||
                    string.IsNullOrEmpty(request.DesSolicitacaoOsveic) ||
                    request.DepartamentoOsveic == null ||
                    request.VendedorOsveic == null ||
                    request.PoliticaOsveic == null
                    ))
            {
                throw new BeltaroException($"Obrigatório informar o(s) seguinte(s) campo(s): \r\n" +
                    $"Aaba O.S. Recebimento de Veículo");
            }
        }

        private void ValidaServicosChecklist(OfiParametroCompletoModel request)
        {
            // Opening the OS by checklist requires the service types that the checklist opens.
            if (request.ChecklistAberturaOs == 'S')
            {
                if (string.IsNullOrEmpty(request.TipoServAbrirOs))
                {
                    throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Serviços (Checklist)"));
                }
            }
        }

        private void ValidaBloquearOrcamentoSemPagto(OfiParametroCompletoModel request)
        {
            if (request.BloquearOrcamentoSPgto == 'S')
            {
                // Blocking budgets without payment needs at least one of the four service types
                // set to 'S'; null counts as not set.
                if (request.BloquearOrcamentoSPgtoExt != 'S' && request.BloquearOrcamentoSPgtoInt != 'S' && request.BloquearOrcamentoSPgtoRev != 'S' && request.BloquearOrcamentoSPgtoGar != 'S')
                {
                    throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Tipo de Serviço"));
                }
            }
        }

        private void ValidaMecanicoSeguroPatio(OfiParametroCompletoModel request)
        {
            // A yard service code requires a mechanic for it; without a service code the mechanic
            // may be empty.
            if (request.ServicoPatio != null)
            {
                if (request.MecanicoServicoPatio == null)
                {
                    throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Mecânico Seguro Pátio"));
                }
            }
        }

        /// <summary>
        /// Keeps the client-name setting only for special OS codes 3 and 12; any other code,
        /// including null, forces 'N'.
        /// </summary>
        private char? ValidaImprimeNomeCliente(OfiParametroCompletoModel request)
        {
            if (request.CodOsEspecial != 3)
            {
                if (request.CodOsEspecial != 12)
                {
                    // Writes into the request as well as returning the value, so the caller's
                    // assignment stores the same value again. Example: code 5 gives 'N', code 12
                    // keeps what was sent.
                    request.ImprimeNomeCliente = 'N';
                }
            }

            return request.ImprimeNomeCliente;
        }
    }
}
