/*
 * Serves a vehicle-symptom questionnaire screen, with one OFI_ATEND_SINTOMAS_RENNOTIA row per
 * Empresa, Revenda and Contato key. Opening the screen reads that row. If there is none, it falls
 * back to a default model with every checkbox flag set to 'N'. It then sets which panels and
 * buttons are enabled, based on whether a row exists and whether the request comes from a service
 * order. Saving repeats the same key lookup and then picks the UPDATE or the INSERT. The SELECT,
 * INSERT and UPDATE texts cover the same columns and bind by model property name, so a new
 * question column must be added to all three and to the model.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Holds no fields of its own, so each call works only from its arguments and the database.
    /// Database access goes through DbContext, which is not declared here and so comes from
    /// BaseModulo.
    /// </summary>
    public class OfiAtendSintomasRennotiaModulo : BaseModulo
    {
        /// <summary>
        /// Builds the screen state for one key: the stored questionnaire, if any, plus the enable
        /// flags. There are three cases. A service-order request gets a fully read-only screen. A
        /// key with no row gets an editable default form. A key with a row gets a locked form whose
        /// Save button stays on.
        /// </summary>
        public InicializaMenuSintomasResult InicializaMenuSintomas(InicializaMenuSintomasRequest request)
        {
            // Save starts enabled, and the service-order branch is the only one that turns it off
            // again.
            var result = new InicializaMenuSintomasResult
            {
                InputVisivel = new InputVisiveisModel()
                {
                    BtnGravarEnabled = true
                }
            };

            // The row is looked up before the branch, so every case returns what is stored. In the
            // service-order case with no stored row, ConsultaTela stays null, and the caller has
            // to handle a null questionnaire there.
            var consultaTela = ObterRegistroOfiAtendSintomasRennotia(request.Empresa, request.Revenda, request.Contato);
            result.ConsultaTela = consultaTela;

            // Outside a service order, whether the form is editable depends only on whether a row
            // already exists for the key.
            if (request.OrdemServico == false)
            {
                if (consultaTela == null)
                {
                    // The default model is only returned to the screen and not written. The row
                    // appears in the table only when GravarMenuSintomas runs later and takes its
                    // insert path.
                    result.ConsultaTela = InicializaMenuSintomasRennotia(request);

                    // HabilitaTela also writes BtnAlterarEnabled, so it must run before the
                    // per-button overrides. Here it sets Alter to true, and the next line switches
                    // it back off; reversing the order would leave Alter on for a form that has
                    // nothing stored yet.
                    HabilitaTela(result.InputVisivel, true);

                    result.InputVisivel.BtnAlterarEnabled = false;
                    // Cancel is switched on only in this branch. The service-order branch turns it
                    // off, and the existing-row branch leaves whatever value InputVisiveisModel
                    // starts with.
                    result.InputVisivel.BtnCancelarEnabled = true;
                }
                else
                {
                    // With a stored row, the question panels are locked but Save is set back on. A
                    // save from this state reaches GravarMenuSintomas, which finds the row and
                    // takes the update path.
                    HabilitaTela(result.InputVisivel, false);
                    result.InputVisivel.BtnGravarEnabled = true;
                    result.InputVisivel.BtnAlterarEnabled = false;
                }
            }
            else
            {
                // Service order: every panel and all three buttons end up disabled, whether or not
                // a row exists. The stored questionnaire is still returned for display.
                HabilitaTela(result.InputVisivel, false);

                result.InputVisivel.BtnGravarEnabled = false;
                result.InputVisivel.BtnAlterarEnabled = false;
                result.InputVisivel.BtnCancelarEnabled = false;
            }

            return result;
        }
        /// <summary>
        /// Acts as an upsert keyed by Empresa, Revenda and Contato. If a row with that key exists
        /// it is overwritten in full; otherwise a new row is inserted. For example, Empresa 1,
        /// Revenda 2, Contato 300 with no stored row goes to CriaRegistro and returns its success
        /// text. No transaction is passed, so the lookup and the write run as separate calls. Both
        /// paths throw BeltaroException with status 412 when their statement affects no rows.
        /// </summary>
        public string GravarMenuSintomas(OfiAtendSintomasRennotiaModel request)
        {
            var consultaTela = ObterRegistroOfiAtendSintomasRennotia(request.Empresa, request.Revenda, request.Contato);

            // Only the existence of the row matters here. The loaded values are discarded, and the
            // request's values are what get written.
            if (consultaTela != null)
            {
                return AlteraRegistroOfiAtendSintomasRennotia(request);
            }

            return CriaRegistroOfiAtendSintomasRennotia(request);
        }
        /// <summary>
        /// Builds and returns a questionnaire whose key comes from the request and whose checkbox-style fields
        /// all default to 'N'. Text and free-answer fields are not set here and keep their type
        /// defaults.
        /// </summary>
        public OfiAtendSintomasRennotiaModel InicializaMenuSintomasRennotia(InicializaMenuSintomasRequest request)
        {
            // A flag left out of this initializer keeps its type default instead of 'N'. A new
            // checkbox property therefore needs an entry here to show as unchecked on a new form.
            // Only the three key values are copied from the request.
            var model = new OfiAtendSintomasRennotiaModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = request.Contato,

                ComoFrequente = 'N',
                ComoIntermitente = 'N',
                ComoPiorado = 'N',

                OndeCidade = 'N',
                OndeEstrada = 'N',
                OndeLadoDireito = 'N',
                OndeLadoEsquerdo = 'N',
                OndeRegiaoFrontal = 'N',
                OndeRegiaoTraseira = 'N',

                QuandoSempre = 'N',
                QuandoCondicaoFrio = 'N',
                QuandoCondicaoQuente = 'N',
                QuandoMarchaLenta = 'N',
                QuandoAcelerando = 'N',
                QuandoDesacelerando = 'N',
                QuandoAoFrear = 'N',

                DefinicaoBatida = 'N',
                DefinicaoEstalo = 'N',
                DefinicaoRangido = 'N',
                DefinicaoChiado = 'N',
                DefinicaoGrilo = 'N',
                DefinicaoZumbido = 'N',
                DefinicaoClank = 'N',
                DefinicaoRajada = 'N',

                DefinicaoAsfaltoLiso = 'N',
                DefinicaoParalelepipedo = 'N',
                DefinicaoAreia = 'N',
                DefinicaoAsfaltoIrregular = 'N',
                DefinicaoTerraBatida = 'N',
                DefinicaoLombadasValetas = 'N',

                DefinicaoPontoMorto = 'N',
                DefinicaoAcelerando = 'N',
                DefinicaoVelocidade = 'N',
                DefinicaoDesacelerando = 'N',

                DefinicaoLadoDireito = 'N',
                DefinicaoFrente = 'N',
                DefinicaoLadoEsquerdo = 'N',
                DefinicaoTraseira = 'N',

                FrTrepidacao = 'N',
                FrPuxando = 'N',
                FrPrendendo = 'N',

                DtEsforcoPedal = 'N',
                DtFreioPoucaAcao = 'N',
                DtLampadaFreio = 'N',

                DpPuxa = 'N',
                DpFrear = 'N',
                DpEstrada = 'N',
                DpRuidoDirecao = 'N',
                DpEstercar = 'N',
                DpFimCurso = 'N',

                DpDura = 'N',
                DpFolga = 'N',
                DpEstabilidade = 'N',
                DpFrenteBalanca = 'N',
                DpVibrando = 'N',
                DpDescentralizado = 'N',

                AvBarulhoAc = 'N',
                AvSomenteLigar = 'N',
                AvAcNaoFunciona = 'N',
                AvAqNaoFunciona = 'N',
                AvRefrInsuficiente = 'N',
                AvVentInterna = 'N',

                EsRuido = 'N',
                EsAcelerar = 'N',
                EsVibrando = 'N',
                EsSair = 'N',
                EsQualquerPiso = 'N',
                EsCheiroForte = 'N',

                EtTrepidandoPatinando = "N",
                EtSair = 'N',
                EtSubida = 'N',
                EtCarregado = 'N',

                PmNaoPega = 'N',
                PmDificuldade = 'N',
                PmBateria = 'N',
                PmAcesoriosNorig = 'N',
                PmLampCargaAcesa = 'N',

                DmLentaInconsistente = 'N',
                DmLentaBaixa = 'N',
                DmLbDepoisQuente = 'N',
                DmLentaAlta = 'N',
                DmLaDepoisQuente = 'N',
                DmMorrendo = 'N',
                DmBatendoPino = 'N',
                DmCarregado = 'N',
                DmSubida = 'N',
                DmLitoral = 'N',
                DmContinuaFunc = 'N',
                DmCrPartida = 'N',
                DmConsumo = 'N',
                DmMedCarregado = 'N',
                DmMedArLigado = 'N',

                AmTempVermelho = 'N',
                AmVazamentoTampa = 'N',
                AmNivelBaixo = 'N',
                AmVentiladorNFunciona = 'N',
                AmVentiladorSemParar = 'N'
            };

            return model;
        }
        /// <summary>
        /// Switches the four question panels and the Alter button together to the same value. Save
        /// and Cancel are not touched, so callers set those themselves. Any override of
        /// BtnAlterarEnabled has to come after this call, or it will be overwritten.
        /// </summary>
        public void HabilitaTela(InputVisiveisModel InputVisiveis, bool habilitar)
        {
            InputVisiveis.PerguntasAtendimentoEnabled = habilitar;
            InputVisiveis.DefinicaoBarulhosRuidosEnabled = habilitar;
            InputVisiveis.EsquerdoEnabled = habilitar;
            InputVisiveis.DireitoEnabled = habilitar;
            InputVisiveis.BtnAlterarEnabled = habilitar;
        }

        /// <summary>
        /// Reads the questionnaire for one key. The optional transaction lets the read join a
        /// caller's transaction; the calls in this class pass none. Callers here treat a null
        /// result as meaning no row exists for the key.
        /// </summary>
        public OfiAtendSintomasRennotiaModel ObterRegistroOfiAtendSintomasRennotia(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Each column is aliased to the exact model property name so the mapper can fill
            // OfiAtendSintomasRennotiaModel by name. Renaming a property or an alias on only one
            // side silently leaves that field empty.
            var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						QUEM_DIRIJE QuemDirije,
						QUEM_NOME QuemNome,
						QUEM_TELEFONE QuemTelefone,
						OQUE_OCORRE OqueOcorre,
						QUAL_SINTOMA QualSintoma,
						COMO_FREQUENTE ComoFrequente,
						COMO_INTERMITENTE ComoIntermitente,
						COMO_PIORADO ComoPiorado,
						ONDE_CIDADE OndeCidade,
						ONDE_ESTRADA OndeEstrada,
						ONDE_PAVIMENTO OndePavimento,
						ONDE_LADO_DIREITO OndeLadoDireito,
						ONDE_LADO_ESQUERDO OndeLadoEsquerdo,
						ONDE_REGIAO_FRONTAL OndeRegiaoFrontal,
						ONDE_REGIAO_TRASEIRA OndeRegiaoTraseira,
						QUANDO_SEMPRE QuandoSempre,
						QUANDO_PRIMEIRA QuandoPrimeira,
						QUANDO_CONDICAO_FRIO QuandoCondicaoFrio,
						QUANDO_CONDICAO_QUENTE QuandoCondicaoQuente,
						QUANDO_VELOCIDADE QuandoVelocidade,
						QUANDO_MARCHA_LENTA QuandoMarchaLenta,
						QUANDO_ACELERANDO QuandoAcelerando,
						QUANDO_DESACELERANDO QuandoDesacelerando,
						QUANDO_AO_FREAR QuandoAoFrear,
						DEFINICAO_BATIDA DefinicaoBatida,
						DEFINICAO_ESTALO DefinicaoEstalo,
						DEFINICAO_RANGIDO DefinicaoRangido,
						DEFINICAO_CHIADO DefinicaoChiado,
						DEFINICAO_GRILO DefinicaoGrilo,
						DEFINICAO_ZUMBIDO DefinicaoZumbido,
						DEFINICAO_CLANK DefinicaoClank,
						DEFINICAO_RAJADA DefinicaoRajada,
						DEFINICAO_ASFALTO_LISO DefinicaoAsfaltoLiso,
						DEFINICAO_PARALELEPIPEDO DefinicaoParalelepipedo,
						DEFINICAO_AREIA DefinicaoAreia,
						DEFINICAO_ASFALTO_IRREGULAR DefinicaoAsfaltoIrregular,
						DEFINICAO_TERRA_BATIDA DefinicaoTerraBatida,
						DEFINICAO_LOMBADAS_VALETAS DefinicaoLombadasValetas,
						DEFINICAO_PONTO_MORTO DefinicaoPontoMorto,
						DEFINICAO_ACELERANDO DefinicaoAcelerando,
						DEFINICAO_VELOCIDADE DefinicaoVelocidade,
						DEFINICAO_DESACELERANDO DefinicaoDesacelerando,
						DEFINICAO_LADO_DIREITO DefinicaoLadoDireito,
						DEFINICAO_FRENTE DefinicaoFrente,
						DEFINICAO_LADO_ESQUERDO DefinicaoLadoEsquerdo,
						DEFINICAO_TRASEIRA DefinicaoTraseira,
						DEFINICAO_OBSERVACOES DefinicaoObservacoes,
						FR_TREPIDACAO FrTrepidacao,
						FR_ABS FrAbs,
						FR_TREPIDANDO_VELOCIDADE FrTrepidandoVelocidade,
						FR_PISO FrPiso,
						FR_RUIDO_CHIADO FrRuidoChiado,
						FR_DIANT_TRAS FrDiantTras,
						FR_FRIO_QUENTE FrFrioQuente,
						FR_PUXANDO FrPuxando,
						FR_LADO FrLado,
						FR_PUXANDO_VELOCIDADE FrPuxandoVelocidade,
						FR_PRENDENDO FrPrendendo,
						DT_ESFORCO_PEDAL DtEsforcoPedal,
						DT_FREIO_POUCA_ACAO DtFreioPoucaAcao,
						DT_LAMPADA_FREIO DtLampadaFreio,
						DT_PARAR_MOVIMENTO DtPararMovimento,
						DP_PUXA DpPuxa,
						DP_FREAR DpFrear,
						DP_LADO DpLado,
						DP_ESTRADA DpEstrada,
						DP_RUIDO_DIRECAO DpRuidoDirecao,
						DP_ESTERCAR DpEstercar,
						DP_FIM_CURSO DpFimCurso,
						DP_PISO DpPiso,
						DP_DURA DpDura,
						DP_FOLGA DpFolga,
						DP_ESTABILIDADE DpEstabilidade,
						DP_ESTAB_CONDICAO DpEstabCondicao,
						DP_FRENTE_BALANCA DpFrenteBalanca,
						DP_FRENTE_VELOCIDADE DpFrenteVelocidade,
						DP_RUIDO_ESTALO DpRuidoEstalo,
						DP_VIBRANDO DpVibrando,
						DP_VIBRANDO_VELOCIDADE DpVibrandoVelocidade,
						DP_DESCENTRALIZADO DpDescentralizado,
						AV_BARULHO_AC AvBarulhoAc,
						AV_SOMENTE_LIGAR AvSomenteLigar,
						AV_ROTACAO AvRotacao,
						AV_AC_NAO_FUNCIONA AvAcNaoFunciona,
						AV_AQ_NAO_FUNCIONA AvAqNaoFunciona,
						AV_REFR_INSUFICIENTE AvRefrInsuficiente,
						AV_VENT_INTERNA AvVentInterna,
						AV_POSICAO_ALAVANCA AvPosicaoAlavanca,
						ES_RUIDO EsRuido,
						ES_ACELERAR EsAcelerar,
						ES_VIBRANDO EsVibrando,
						ES_SAIR EsSair,
						ES_QUALQUER_PISO EsQualquerPiso,
						ES_CHEIRO_FORTE EsCheiroForte,
						ET_TREPIDANDO_PATINANDO EtTrepidandoPatinando,
						ET_SAIR EtSair,
						ET_SUBIDA EtSubida,
						ET_CARREGADO EtCarregado,
						ET_DIFICIL_ESCAPE EtDificilEscape,
						ET_MARCHA EtMarcha,
						ET_CONDICAO EtCondicao,
						PM_NAO_PEGA PmNaoPega,
						PM_QUENTE_FRIO PmQuenteFrio,
						PM_QUANDO PmQuando,
						PM_DIFICULDADE PmDificuldade,
						PM_DIF_QUENTE_FRIO PmDifQuenteFrio,
						PM_DIF_HORA_DIA PmDifHoraDia,
						PM_BATERIA PmBateria,
						PM_ACESORIOS_NORIG PmAcesoriosNorig,
						PM_LAMP_CARGA_ACESA PmLampCargaAcesa,
						DM_LENTA_INCONSISTENTE DmLentaInconsistente,
						DM_FRIO_QUENTE DmFrioQuente,
						DM_LENTA_BAIXA DmLentaBaixa,
						DM_LB_DEPOIS_QUENTE DmLbDepoisQuente,
						DM_LENTA_ALTA DmLentaAlta,
						DM_LA_DEPOIS_QUENTE DmLaDepoisQuente,
						DM_MORRENDO DmMorrendo,
						DM_MOR_FRIO_QUENTE DmMorFrioQuente,
						DM_BATENDO_PINO DmBatendoPino,
						DM_CARREGADO DmCarregado,
						DM_SUBIDA DmSubida,
						DM_LITORAL DmLitoral,
						DM_CONTINUA_FUNC DmContinuaFunc,
						DM_CHIADO_RUIDO DmChiadoRuido,
						DM_CR_PARTIDA DmCrPartida,
						DM_CR_QUENTE_FRIO DmCrQuenteFrio,
						DM_CONSUMO DmConsumo,
						DM_CIDADE_ESTRADA DmCidadeEstrada,
						DM_COMO_MEDIDO DmComoMedido,
						DM_MED_CARREGADO DmMedCarregado,
						DM_MED_AR_LIGADO DmMedArLigado,
						AM_TEMP_VERMELHO AmTempVermelho,
						AM_CONDICAO_USO AmCondicaoUso,
						AM_VAZAMENTO_TAMPA AmVazamentoTampa,
						AM_NIVEL_BAIXO AmNivelBaixo,
						AM_VENTILADOR_N_FUNCIONA AmVentiladorNFunciona,
						AM_VENTILADOR_SEM_PARAR AmVentiladorSemParar,
						VR_VIBRACAO_VISUAL VrVibracaoVisual,
						VR_RESSONANCIA VrRessonancia
					FROM OFI_ATEND_SINTOMAS_RENNOTIA 
					WHERE 
						EMPRESA = :empresa
					AND REVENDA = :revenda
					AND CONTATO = :contato ";

            // The anonymous object's member names come from the argument names, and they must
            // match the lower-case :empresa, :revenda and :contato placeholders. Renaming a
            // parameter of this method therefore breaks the binding.
            var parameters = new { empresa, revenda, contato };

            // The WHERE clause names all three key columns, so at most the one row for this key is
            // mapped onto the model, using the aliases above.
            var registro = DbContext.Obter<OfiAtendSintomasRennotiaModel>(sql, parameters, transaction);

            return registro;
        }
        /// <summary>
        /// Inserts the whole model as one new row. The column list and the VALUES list are paired
        /// by position, so both must keep the same order and the same count. Each :Name placeholder
        /// is filled from the model property of that name, and a property without a matching
        /// placeholder is simply not stored.
        /// </summary>
        public string CriaRegistroOfiAtendSintomasRennotia(OfiAtendSintomasRennotiaModel registro, IDbTransaction transaction = null)
        {
            var sql = @"INSERT INTO OFI_ATEND_SINTOMAS_RENNOTIA (
					EMPRESA,
					REVENDA,
					CONTATO,
					QUEM_DIRIJE,
					QUEM_NOME,
					QUEM_TELEFONE,
					OQUE_OCORRE,
					QUAL_SINTOMA,
					COMO_FREQUENTE,
					COMO_INTERMITENTE,
					COMO_PIORADO,
					ONDE_CIDADE,
					ONDE_ESTRADA,
					ONDE_PAVIMENTO,
					ONDE_LADO_DIREITO,
					ONDE_LADO_ESQUERDO,
					ONDE_REGIAO_FRONTAL,
					ONDE_REGIAO_TRASEIRA,
					QUANDO_SEMPRE,
					QUANDO_PRIMEIRA,
					QUANDO_CONDICAO_FRIO,
					QUANDO_CONDICAO_QUENTE,
					QUANDO_VELOCIDADE,
					QUANDO_MARCHA_LENTA,
					QUANDO_ACELERANDO,
					QUANDO_DESACELERANDO,
					QUANDO_AO_FREAR,
					DEFINICAO_BATIDA,
					DEFINICAO_ESTALO,
					DEFINICAO_RANGIDO,
					DEFINICAO_CHIADO,
					DEFINICAO_GRILO,
					DEFINICAO_ZUMBIDO,
					DEFINICAO_CLANK,
					DEFINICAO_RAJADA,
					DEFINICAO_ASFALTO_LISO,
					DEFINICAO_PARALELEPIPEDO,
					DEFINICAO_AREIA,
					DEFINICAO_ASFALTO_IRREGULAR,
					DEFINICAO_TERRA_BATIDA,
					DEFINICAO_LOMBADAS_VALETAS,
					DEFINICAO_PONTO_MORTO,
					DEFINICAO_ACELERANDO,
					DEFINICAO_VELOCIDADE,
					DEFINICAO_DESACELERANDO,
					DEFINICAO_LADO_DIREITO,
					DEFINICAO_FRENTE,
					DEFINICAO_LADO_ESQUERDO,
					DEFINICAO_TRASEIRA,
					DEFINICAO_OBSERVACOES,
					FR_TREPIDACAO,
					FR_ABS,
					FR_TREPIDANDO_VELOCIDADE,
					FR_PISO,
					FR_RUIDO_CHIADO,
					FR_DIANT_TRAS,
					FR_FRIO_QUENTE,
					FR_PUXANDO,
					FR_LADO,
					FR_PUXANDO_VELOCIDADE,
					FR_PRENDENDO,
					DT_ESFORCO_PEDAL,
					DT_FREIO_POUCA_ACAO,
					DT_LAMPADA_FREIO,
					DT_PARAR_MOVIMENTO,
					DP_PUXA,
					DP_FREAR,
					DP_LADO,
					DP_ESTRADA,
					DP_RUIDO_DIRECAO,
					DP_ESTERCAR,
					DP_FIM_CURSO,
					DP_PISO,
					DP_DURA,
					DP_FOLGA,
					DP_ESTABILIDADE,
					DP_ESTAB_CONDICAO,
					DP_FRENTE_BALANCA,
					DP_FRENTE_VELOCIDADE,
					DP_RUIDO_ESTALO,
					DP_VIBRANDO,
					DP_VIBRANDO_VELOCIDADE,
					DP_DESCENTRALIZADO,
					AV_BARULHO_AC,
					AV_SOMENTE_LIGAR,
					AV_ROTACAO,
					AV_AC_NAO_FUNCIONA,
					AV_AQ_NAO_FUNCIONA,
					AV_REFR_INSUFICIENTE,
					AV_VENT_INTERNA,
					AV_POSICAO_ALAVANCA,
					ES_RUIDO,
					ES_ACELERAR,
					ES_VIBRANDO,
					ES_SAIR,
					ES_QUALQUER_PISO,
					ES_CHEIRO_FORTE,
					ET_TREPIDANDO_PATINANDO,
					ET_SAIR,
					ET_SUBIDA,
					ET_CARREGADO,
					ET_DIFICIL_ESCAPE,
					ET_MARCHA,
					ET_CONDICAO,
					PM_NAO_PEGA,
					PM_QUENTE_FRIO,
					PM_QUANDO,
					PM_DIFICULDADE,
					PM_DIF_QUENTE_FRIO,
					PM_DIF_HORA_DIA,
					PM_BATERIA,
					PM_ACESORIOS_NORIG,
					PM_LAMP_CARGA_ACESA,
					DM_LENTA_INCONSISTENTE,
					DM_FRIO_QUENTE,
					DM_LENTA_BAIXA,
					DM_LB_DEPOIS_QUENTE,
					DM_LENTA_ALTA,
					DM_LA_DEPOIS_QUENTE,
					DM_MORRENDO,
					DM_MOR_FRIO_QUENTE,
					DM_BATENDO_PINO,
					DM_CARREGADO,
					DM_SUBIDA,
					DM_LITORAL,
					DM_CONTINUA_FUNC,
					DM_CHIADO_RUIDO,
					DM_CR_PARTIDA,
					DM_CR_QUENTE_FRIO,
					DM_CONSUMO,
					DM_CIDADE_ESTRADA,
					DM_COMO_MEDIDO,
					DM_MED_CARREGADO,
					DM_MED_AR_LIGADO,
					AM_TEMP_VERMELHO,
					AM_CONDICAO_USO,
					AM_VAZAMENTO_TAMPA,
					AM_NIVEL_BAIXO,
					AM_VENTILADOR_N_FUNCIONA,
					AM_VENTILADOR_SEM_PARAR,
					VR_VIBRACAO_VISUAL,
					VR_RESSONANCIA)
					VALUES (
					:Empresa,
					:Revenda,
					:Contato,
					:QuemDirije,
					:QuemNome,
					:QuemTelefone,
					:OqueOcorre,
					:QualSintoma,
					:ComoFrequente,
					:ComoIntermitente,
					:ComoPiorado,
					:OndeCidade,
					:OndeEstrada,
					:OndePavimento,
					:OndeLadoDireito,
					:OndeLadoEsquerdo,
					:OndeRegiaoFrontal,
					:OndeRegiaoTraseira,
					:QuandoSempre,
					:QuandoPrimeira,
					:QuandoCondicaoFrio,
					:QuandoCondicaoQuente,
					:QuandoVelocidade,
					:QuandoMarchaLenta,
					:QuandoAcelerando,
					:QuandoDesacelerando,
					:QuandoAoFrear,
					:DefinicaoBatida,
					:DefinicaoEstalo,
					:DefinicaoRangido,
					:DefinicaoChiado,
					:DefinicaoGrilo,
					:DefinicaoZumbido,
					:DefinicaoClank,
					:DefinicaoRajada,
					:DefinicaoAsfaltoLiso,
					:DefinicaoParalelepipedo,
					:DefinicaoAreia,
					:DefinicaoAsfaltoIrregular,
					:DefinicaoTerraBatida,
					:DefinicaoLombadasValetas,
					:DefinicaoPontoMorto,
					:DefinicaoAcelerando,
					:DefinicaoVelocidade,
					:DefinicaoDesacelerando,
					:DefinicaoLadoDireito,
					:DefinicaoFrente,
					:DefinicaoLadoEsquerdo,
					:DefinicaoTraseira,
					:DefinicaoObservacoes,
					:FrTrepidacao,
					:FrAbs,
					:FrTrepidandoVelocidade,
					:FrPiso,
					:FrRuidoChiado,
					:FrDiantTras,
					:FrFrioQuente,
					:FrPuxando,
					:FrLado,
					:FrPuxandoVelocidade,
					:FrPrendendo,
					:DtEsforcoPedal,
					:DtFreioPoucaAcao,
					:DtLampadaFreio,
					:DtPararMovimento,
					:DpPuxa,
					:DpFrear,
					:DpLado,
					:DpEstrada,
					:DpRuidoDirecao,
					:DpEstercar,
					:DpFimCurso,
					:DpPiso,
					:DpDura,
					:DpFolga,
					:DpEstabilidade,
					:DpEstabCondicao,
					:DpFrenteBalanca,
					:DpFrenteVelocidade,
					:DpRuidoEstalo,
					:DpVibrando,
					:DpVibrandoVelocidade,
					:DpDescentralizado,
					:AvBarulhoAc,
					:AvSomenteLigar,
					:AvRotacao,
					:AvAcNaoFunciona,
					:AvAqNaoFunciona,
					:AvRefrInsuficiente,
					:AvVentInterna,
					:AvPosicaoAlavanca,
					:EsRuido,
					:EsAcelerar,
					:EsVibrando,
					:EsSair,
					:EsQualquerPiso,
					:EsCheiroForte,
					:EtTrepidandoPatinando,
					:EtSair,
					:EtSubida,
					:EtCarregado,
					:EtDificilEscape,
					:EtMarcha,
					:EtCondicao,
					:PmNaoPega,
					:PmQuenteFrio,
					:PmQuando,
					:PmDificuldade,
					:PmDifQuenteFrio,
					:PmDifHoraDia,
					:PmBateria,
					:PmAcesoriosNorig,
					:PmLampCargaAcesa,
					:DmLentaInconsistente,
					:DmFrioQuente,
					:DmLentaBaixa,
					:DmLbDepoisQuente,
					:DmLentaAlta,
					:DmLaDepoisQuente,
					:DmMorrendo,
					:DmMorFrioQuente,
					:DmBatendoPino,
					:DmCarregado,
					:DmSubida,
					:DmLitoral,
					:DmContinuaFunc,
					:DmChiadoRuido,
					:DmCrPartida,
					:DmCrQuenteFrio,
					:DmConsumo,
					:DmCidadeEstrada,
					:DmComoMedido,
					:DmMedCarregado,
					:DmMedArLigado,
					:AmTempVermelho,
					:AmCondicaoUso,
					:AmVazamentoTampa,
					:AmNivelBaixo,
					:AmVentiladorNFunciona,
					:AmVentiladorSemParar,
					:VrVibracaoVisual,
					:VrRessonancia)";

            // A positive count means the row was written. A zero count becomes a BeltaroException
            // with status 412 rather than a returned message, so a caller that gets a string back
            // knows the insert succeeded.
            var rowsCreated = DbContext.Execute(sql, registro, transaction);
            if (rowsCreated > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                throw new BeltaroException("Nenhum registro foi gravado", null, 412);
            }
        }
        /// <summary>
        /// Overwrites every column of the row matched by Empresa, Revenda and Contato with the
        /// model's values. It is a full replace, not a partial one: a property left at its default
        /// in the model overwrites what was stored. The key columns in SET get the same values used
        /// in WHERE, so the key itself does not change.
        /// </summary>
        public string AlteraRegistroOfiAtendSintomasRennotia(OfiAtendSintomasRennotiaModel registro, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE OFI_ATEND_SINTOMAS_RENNOTIA SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						CONTATO = :Contato,
						QUEM_DIRIJE = :QuemDirije,
						QUEM_NOME = :QuemNome,
						QUEM_TELEFONE = :QuemTelefone,
						OQUE_OCORRE = :OqueOcorre,
						QUAL_SINTOMA = :QualSintoma,
						COMO_FREQUENTE = :ComoFrequente,
						COMO_INTERMITENTE = :ComoIntermitente,
						COMO_PIORADO = :ComoPiorado,
						ONDE_CIDADE = :OndeCidade,
						ONDE_ESTRADA = :OndeEstrada,
						ONDE_PAVIMENTO = :OndePavimento,
						ONDE_LADO_DIREITO = :OndeLadoDireito,
						ONDE_LADO_ESQUERDO = :OndeLadoEsquerdo,
						ONDE_REGIAO_FRONTAL = :OndeRegiaoFrontal,
						ONDE_REGIAO_TRASEIRA = :OndeRegiaoTraseira,
						QUANDO_SEMPRE = :QuandoSempre,
						QUANDO_PRIMEIRA = :QuandoPrimeira,
						QUANDO_CONDICAO_FRIO = :QuandoCondicaoFrio,
						QUANDO_CONDICAO_QUENTE = :QuandoCondicaoQuente,
						QUANDO_VELOCIDADE = :QuandoVelocidade,
						QUANDO_MARCHA_LENTA = :QuandoMarchaLenta,
						QUANDO_ACELERANDO = :QuandoAcelerando,
						QUANDO_DESACELERANDO = :QuandoDesacelerando,
						QUANDO_AO_FREAR = :QuandoAoFrear,
						DEFINICAO_BATIDA = :DefinicaoBatida,
						DEFINICAO_ESTALO = :DefinicaoEstalo,
						DEFINICAO_RANGIDO = :DefinicaoRangido,
						DEFINICAO_CHIADO = :DefinicaoChiado,
						DEFINICAO_GRILO = :DefinicaoGrilo,
						DEFINICAO_ZUMBIDO = :DefinicaoZumbido,
						DEFINICAO_CLANK = :DefinicaoClank,
						DEFINICAO_RAJADA = :DefinicaoRajada,
						DEFINICAO_ASFALTO_LISO = :DefinicaoAsfaltoLiso,
						DEFINICAO_PARALELEPIPEDO = :DefinicaoParalelepipedo,
						DEFINICAO_AREIA = :DefinicaoAreia,
						DEFINICAO_ASFALTO_IRREGULAR = :DefinicaoAsfaltoIrregular,
						DEFINICAO_TERRA_BATIDA = :DefinicaoTerraBatida,
						DEFINICAO_LOMBADAS_VALETAS = :DefinicaoLombadasValetas,
						DEFINICAO_PONTO_MORTO = :DefinicaoPontoMorto,
						DEFINICAO_ACELERANDO = :DefinicaoAcelerando,
						DEFINICAO_VELOCIDADE = :DefinicaoVelocidade,
						DEFINICAO_DESACELERANDO = :DefinicaoDesacelerando,
						DEFINICAO_LADO_DIREITO = :DefinicaoLadoDireito,
						DEFINICAO_FRENTE = :DefinicaoFrente,
						DEFINICAO_LADO_ESQUERDO = :DefinicaoLadoEsquerdo,
						DEFINICAO_TRASEIRA = :DefinicaoTraseira,
						DEFINICAO_OBSERVACOES = :DefinicaoObservacoes,
						FR_TREPIDACAO = :FrTrepidacao,
						FR_ABS = :FrAbs,
						FR_TREPIDANDO_VELOCIDADE = :FrTrepidandoVelocidade,
						FR_PISO = :FrPiso,
						FR_RUIDO_CHIADO = :FrRuidoChiado,
						FR_DIANT_TRAS = :FrDiantTras,
						FR_FRIO_QUENTE = :FrFrioQuente,
						FR_PUXANDO = :FrPuxando,
						FR_LADO = :FrLado,
						FR_PUXANDO_VELOCIDADE = :FrPuxandoVelocidade,
						FR_PRENDENDO = :FrPrendendo,
						DT_ESFORCO_PEDAL = :DtEsforcoPedal,
						DT_FREIO_POUCA_ACAO = :DtFreioPoucaAcao,
						DT_LAMPADA_FREIO = :DtLampadaFreio,
						DT_PARAR_MOVIMENTO = :DtPararMovimento,
						DP_PUXA = :DpPuxa,
						DP_FREAR = :DpFrear,
						DP_LADO = :DpLado,
						DP_ESTRADA = :DpEstrada,
						DP_RUIDO_DIRECAO = :DpRuidoDirecao,
						DP_ESTERCAR = :DpEstercar,
						DP_FIM_CURSO = :DpFimCurso,
						DP_PISO = :DpPiso,
						DP_DURA = :DpDura,
						DP_FOLGA = :DpFolga,
						DP_ESTABILIDADE = :DpEstabilidade,
						DP_ESTAB_CONDICAO = :DpEstabCondicao,
						DP_FRENTE_BALANCA = :DpFrenteBalanca,
						DP_FRENTE_VELOCIDADE = :DpFrenteVelocidade,
						DP_RUIDO_ESTALO = :DpRuidoEstalo,
						DP_VIBRANDO = :DpVibrando,
						DP_VIBRANDO_VELOCIDADE = :DpVibrandoVelocidade,
						DP_DESCENTRALIZADO = :DpDescentralizado,
						AV_BARULHO_AC = :AvBarulhoAc,
						AV_SOMENTE_LIGAR = :AvSomenteLigar,
						AV_ROTACAO = :AvRotacao,
						AV_AC_NAO_FUNCIONA = :AvAcNaoFunciona,
						AV_AQ_NAO_FUNCIONA = :AvAqNaoFunciona,
						AV_REFR_INSUFICIENTE = :AvRefrInsuficiente,
						AV_VENT_INTERNA = :AvVentInterna,
						AV_POSICAO_ALAVANCA = :AvPosicaoAlavanca,
						ES_RUIDO = :EsRuido,
						ES_ACELERAR = :EsAcelerar,
						ES_VIBRANDO = :EsVibrando,
						ES_SAIR = :EsSair,
						ES_QUALQUER_PISO = :EsQualquerPiso,
						ES_CHEIRO_FORTE = :EsCheiroForte,
						ET_TREPIDANDO_PATINANDO = :EtTrepidandoPatinando,
						ET_SAIR = :EtSair,
						ET_SUBIDA = :EtSubida,
						ET_CARREGADO = :EtCarregado,
						ET_DIFICIL_ESCAPE = :EtDificilEscape,
						ET_MARCHA = :EtMarcha,
						ET_CONDICAO = :EtCondicao,
						PM_NAO_PEGA = :PmNaoPega,
						PM_QUENTE_FRIO = :PmQuenteFrio,
						PM_QUANDO = :PmQuando,
						PM_DIFICULDADE = :PmDificuldade,
						PM_DIF_QUENTE_FRIO = :PmDifQuenteFrio,
						PM_DIF_HORA_DIA = :PmDifHoraDia,
						PM_BATERIA = :PmBateria,
						PM_ACESORIOS_NORIG = :PmAcesoriosNorig,
						PM_LAMP_CARGA_ACESA = :PmLampCargaAcesa,
						DM_LENTA_INCONSISTENTE = :DmLentaInconsistente,
						DM_FRIO_QUENTE = :DmFrioQuente,
						DM_LENTA_BAIXA = :DmLentaBaixa,
						DM_LB_DEPOIS_QUENTE = :DmLbDepoisQuente,
						DM_LENTA_ALTA = :DmLentaAlta,
						DM_LA_DEPOIS_QUENTE = :DmLaDepoisQuente,
						DM_MORRENDO = :DmMorrendo,
						DM_MOR_FRIO_QUENTE = :DmMorFrioQuente,
						DM_BATENDO_PINO = :DmBatendoPino,
						DM_CARREGADO = :DmCarregado,
						DM_SUBIDA = :DmSubida,
						DM_LITORAL = :DmLitoral,
						DM_CONTINUA_FUNC = :DmContinuaFunc,
						DM_CHIADO_RUIDO = :DmChiadoRuido,
						DM_CR_PARTIDA = :DmCrPartida,
						DM_CR_QUENTE_FRIO = :DmCrQuenteFrio,
						DM_CONSUMO = :DmConsumo,
						DM_CIDADE_ESTRADA = :DmCidadeEstrada,
						DM_COMO_MEDIDO = :DmComoMedido,
						DM_MED_CARREGADO = :DmMedCarregado,
						DM_MED_AR_LIGADO = :DmMedArLigado,
						AM_TEMP_VERMELHO = :AmTempVermelho,
						AM_CONDICAO_USO = :AmCondicaoUso,
						AM_VAZAMENTO_TAMPA = :AmVazamentoTampa,
						AM_NIVEL_BAIXO = :AmNivelBaixo,
						AM_VENTILADOR_N_FUNCIONA = :AmVentiladorNFunciona,
						AM_VENTILADOR_SEM_PARAR = :AmVentiladorSemParar,
						VR_VIBRACAO_VISUAL = :VrVibracaoVisual,
						VR_RESSONANCIA = :VrRessonancia
					WHERE
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CONTATO = :Contato ";

            // Zero rows raises BeltaroException 412 instead of falling back to an insert. One
            // example is when the row was removed after GravarMenuSintomas found it.
            var rowsUpdated = DbContext.Execute(sql, registro, transaction);
            if (rowsUpdated > 0)
                return "Registro atualizado com sucesso";
            else
                throw new BeltaroException("Nenhum registro foi atualizado", null, 412);
        }
    }
}
