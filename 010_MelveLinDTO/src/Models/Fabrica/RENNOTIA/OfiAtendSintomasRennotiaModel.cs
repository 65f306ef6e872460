/*
 * Defines a flat record of symptom answers on top of whatever OfiAtendSintomasRennotiaBaseModel
 * declares. Each property is nullable and tied to a database column by name through the Column
 * attribute. Two shapes recur: char? properties with no length rule, and string? properties that
 * each carry MaxLength. That limit is 50 in every case except DefinicaoObservacoes, which allows
 * 2000. Properties are grouped by the prefix of their column name, and no attribute links one
 * field to another, so each answer is set, validated and stored on its own.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

/// <summary>
/// Property names and column strings are independent of each other. A property can be renamed
/// without changing its mapping as long as its Column value stays the same, while any Column value
/// must match the real column name exactly, including spellings such as QUEM_DIRIJE and
/// PM_ACESORIOS_NORIG.
/// </summary>
public class OfiAtendSintomasRennotiaModel : OfiAtendSintomasRennotiaBaseModel
{
    /// <summary>
    /// MaxLength(50) makes DataAnnotations validation reject a value of 51 or more characters,
    /// while null and shorter strings pass. A mapper that reads this attribute can also use it as
    /// the column size.
    /// </summary>
    [MaxLength(50)]
    [Column("QUEM_DIRIJE")]
    public string? QuemDirije { get; set; }

    [MaxLength(50)]
    [Column("QUEM_NOME")]
    public string? QuemNome { get; set; }

    [MaxLength(50)]
    [Column("QUEM_TELEFONE")]
    public string? QuemTelefone { get; set; }

    [MaxLength(50)]
    [Column("OQUE_OCORRE")]
    public string? OqueOcorre { get; set; }

    [MaxLength(50)]
    [Column("QUAL_SINTOMA")]
    public string? QualSintoma { get; set; }

    /// <summary>
    /// A char? holds either one character or null, and nothing in this class limits which character
    /// is accepted, so reading code sees null for an unset answer and otherwise whatever character
    /// was stored.
    /// </summary>
    [Column("COMO_FREQUENTE")]
    public char? ComoFrequente { get; set; }

    [Column("COMO_INTERMITENTE")]
    public char? ComoIntermitente { get; set; }

    [Column("COMO_PIORADO")]
    public char? ComoPiorado { get; set; }

    /// <summary>
    /// OndeCidade and OndeEstrada are separate columns with no rule between them, so both, one or
    /// neither may be set. The same holds for the left and right side pair and the front and rear
    /// region pair below.
    /// </summary>
    [Column("ONDE_CIDADE")]
    public char? OndeCidade { get; set; }

    [Column("ONDE_ESTRADA")]
    public char? OndeEstrada { get; set; }

    [MaxLength(50)]
    [Column("ONDE_PAVIMENTO")]
    public string? OndePavimento { get; set; }

    [Column("ONDE_LADO_DIREITO")]
    public char? OndeLadoDireito { get; set; }

    [Column("ONDE_LADO_ESQUERDO")]
    public char? OndeLadoEsquerdo { get; set; }

    [Column("ONDE_REGIAO_FRONTAL")]
    public char? OndeRegiaoFrontal { get; set; }

    [Column("ONDE_REGIAO_TRASEIRA")]
    public char? OndeRegiaoTraseira { get; set; }

    /// <summary>
    /// The QUANDO_ columns mix char? flags with strings. QuandoPrimeira and QuandoVelocidade take
    /// free text of up to 50 characters rather than a single character.
    /// </summary>
    [Column("QUANDO_SEMPRE")]
    public char? QuandoSempre { get; set; }

    [MaxLength(50)]
    [Column("QUANDO_PRIMEIRA")]
    public string? QuandoPrimeira { get; set; }

    [Column("QUANDO_CONDICAO_FRIO")]
    public char? QuandoCondicaoFrio { get; set; }

    [Column("QUANDO_CONDICAO_QUENTE")]
    public char? QuandoCondicaoQuente { get; set; }

    [MaxLength(50)]
    [Column("QUANDO_VELOCIDADE")]
    public string? QuandoVelocidade { get; set; }

    [Column("QUANDO_MARCHA_LENTA")]
    public char? QuandoMarchaLenta { get; set; }

    [Column("QUANDO_ACELERANDO")]
    public char? QuandoAcelerando { get; set; }

    [Column("QUANDO_DESACELERANDO")]
    public char? QuandoDesacelerando { get; set; }

    [Column("QUANDO_AO_FREAR")]
    public char? QuandoAoFrear { get; set; }

    /// <summary>
    /// The DEFINICAO_ columns from here through DefinicaoTraseira are all char? flags with no
    /// length attribute. Each one is independent, so any number of them can be set at once.
    /// </summary>
    [Column("DEFINICAO_BATIDA")]
    public char? DefinicaoBatida { get; set; }

    [Column("DEFINICAO_ESTALO")]
    public char? DefinicaoEstalo { get; set; }

    [Column("DEFINICAO_RANGIDO")]
    public char? DefinicaoRangido { get; set; }

    [Column("DEFINICAO_CHIADO")]
    public char? DefinicaoChiado { get; set; }

    [Column("DEFINICAO_GRILO")]
    public char? DefinicaoGrilo { get; set; }

    [Column("DEFINICAO_ZUMBIDO")]
    public char? DefinicaoZumbido { get; set; }

    [Column("DEFINICAO_CLANK")]
    public char? DefinicaoClank { get; set; }

    [Column("DEFINICAO_RAJADA")]
    public char? DefinicaoRajada { get; set; }

    [Column("DEFINICAO_ASFALTO_LISO")]
    public char? DefinicaoAsfaltoLiso { get; set; }

    [Column("DEFINICAO_PARALELEPIPEDO")]
    public char? DefinicaoParalelepipedo { get; set; }

    [Column("DEFINICAO_AREIA")]
    public char? DefinicaoAreia { get; set; }

    [Column("DEFINICAO_ASFALTO_IRREGULAR")]
    public char? DefinicaoAsfaltoIrregular { get; set; }

    [Column("DEFINICAO_TERRA_BATIDA")]
    public char? DefinicaoTerraBatida { get; set; }

    [Column("DEFINICAO_LOMBADAS_VALETAS")]
    public char? DefinicaoLombadasValetas { get; set; }

    [Column("DEFINICAO_PONTO_MORTO")]
    public char? DefinicaoPontoMorto { get; set; }

    [Column("DEFINICAO_ACELERANDO")]
    public char? DefinicaoAcelerando { get; set; }

    [Column("DEFINICAO_VELOCIDADE")]
    public char? DefinicaoVelocidade { get; set; }

    [Column("DEFINICAO_DESACELERANDO")]
    public char? DefinicaoDesacelerando { get; set; }

    [Column("DEFINICAO_LADO_DIREITO")]
    public char? DefinicaoLadoDireito { get; set; }

    [Column("DEFINICAO_FRENTE")]
    public char? DefinicaoFrente { get; set; }

    [Column("DEFINICAO_LADO_ESQUERDO")]
    public char? DefinicaoLadoEsquerdo { get; set; }

    [Column("DEFINICAO_TRASEIRA")]
    public char? DefinicaoTraseira { get; set; }

    /// <summary>
    /// DefinicaoObservacoes is the only property allowed past 50 characters: a 2000-character text
    /// passes validation and a 2001-character one fails.
    /// </summary>
    [MaxLength(2000)]
    [Column("DEFINICAO_OBSERVACOES")]
    public string? DefinicaoObservacoes { get; set; }

    /// <summary>
    /// The FR_ columns mix single-character flags (FrTrepidacao, FrPuxando, FrPrendendo) with
    /// 50-character strings. Setting a flag does not fill or clear related strings such as FrLado
    /// or FrPuxandoVelocidade.
    /// </summary>
    [Column("FR_TREPIDACAO")]
    public char? FrTrepidacao { get; set; }

    [MaxLength(50)]
    [Column("FR_ABS")]
    public string? FrAbs { get; set; }

    [MaxLength(50)]
    [Column("FR_TREPIDANDO_VELOCIDADE")]
    public string? FrTrepidandoVelocidade { get; set; }

    [MaxLength(50)]
    [Column("FR_PISO")]
    public string? FrPiso { get; set; }

    [MaxLength(50)]
    [Column("FR_RUIDO_CHIADO")]
    public string? FrRuidoChiado { get; set; }

    [MaxLength(50)]
    [Column("FR_DIANT_TRAS")]
    public string? FrDiantTras { get; set; }

    [MaxLength(50)]
    [Column("FR_FRIO_QUENTE")]
    public string? FrFrioQuente { get; set; }

    [Column("FR_PUXANDO")]
    public char? FrPuxando { get; set; }

    [MaxLength(50)]
    [Column("FR_LADO")]
    public string? FrLado { get; set; }

    [MaxLength(50)]
    [Column("FR_PUXANDO_VELOCIDADE")]
    public string? FrPuxandoVelocidade { get; set; }

    [Column("FR_PRENDENDO")]
    public char? FrPrendendo { get; set; }

    /// <summary>
    /// The DT_ columns are three char? flags followed by one 50-character string, DtPararMovimento.
    /// </summary>
    [Column("DT_ESFORCO_PEDAL")]
    public char? DtEsforcoPedal { get; set; }

    [Column("DT_FREIO_POUCA_ACAO")]
    public char? DtFreioPoucaAcao { get; set; }

    [Column("DT_LAMPADA_FREIO")]
    public char? DtLampadaFreio { get; set; }

    [MaxLength(50)]
    [Column("DT_PARAR_MOVIMENTO")]
    public string? DtPararMovimento { get; set; }

    /// <summary>
    /// In the DP_ columns, the six strings (DpLado, DpPiso, DpEstabCondicao, DpFrenteVelocidade,
    /// DpRuidoEstalo, DpVibrandoVelocidade) are each capped at 50 characters; the rest are char?
    /// flags.
    /// </summary>
    [Column("DP_PUXA")]
    public char? DpPuxa { get; set; }

    [Column("DP_FREAR")]
    public char? DpFrear { get; set; }

    [MaxLength(50)]
    [Column("DP_LADO")]
    public string? DpLado { get; set; }

    [Column("DP_ESTRADA")]
    public char? DpEstrada { get; set; }

    [Column("DP_RUIDO_DIRECAO")]
    public char? DpRuidoDirecao { get; set; }

    [Column("DP_ESTERCAR")]
    public char? DpEstercar { get; set; }

    [Column("DP_FIM_CURSO")]
    public char? DpFimCurso { get; set; }

    [MaxLength(50)]
    [Column("DP_PISO")]
    public string? DpPiso { get; set; }

    [Column("DP_DURA")]
    public char? DpDura { get; set; }

    [Column("DP_FOLGA")]
    public char? DpFolga { get; set; }

    [Column("DP_ESTABILIDADE")]
    public char? DpEstabilidade { get; set; }

    [MaxLength(50)]
    [Column("DP_ESTAB_CONDICAO")]
    public string? DpEstabCondicao { get; set; }

    [Column("DP_FRENTE_BALANCA")]
    public char? DpFrenteBalanca { get; set; }

    [MaxLength(50)]
    [Column("DP_FRENTE_VELOCIDADE")]
    public string? DpFrenteVelocidade { get; set; }

    [MaxLength(50)]
    [Column("DP_RUIDO_ESTALO")]
    public string? DpRuidoEstalo { get; set; }

    [Column("DP_VIBRANDO")]
    public char? DpVibrando { get; set; }

    [MaxLength(50)]
    [Column("DP_VIBRANDO_VELOCIDADE")]
    public string? DpVibrandoVelocidade { get; set; }

    [Column("DP_DESCENTRALIZADO")]
    public char? DpDescentralizado { get; set; }

    /// <summary>
    /// In the AV_ columns, AvRotacao and AvPosicaoAlavanca take text of up to 50 characters; the
    /// others hold single characters.
    /// </summary>
    [Column("AV_BARULHO_AC")]
    public char? AvBarulhoAc { get; set; }

    [Column("AV_SOMENTE_LIGAR")]
    public char? AvSomenteLigar { get; set; }

    [MaxLength(50)]
    [Column("AV_ROTACAO")]
    public string? AvRotacao { get; set; }

    [Column("AV_AC_NAO_FUNCIONA")]
    public char? AvAcNaoFunciona { get; set; }

    [Column("AV_AQ_NAO_FUNCIONA")]
    public char? AvAqNaoFunciona { get; set; }

    [Column("AV_REFR_INSUFICIENTE")]
    public char? AvRefrInsuficiente { get; set; }

    [Column("AV_VENT_INTERNA")]
    public char? AvVentInterna { get; set; }

    [MaxLength(50)]
    [Column("AV_POSICAO_ALAVANCA")]
    public string? AvPosicaoAlavanca { get; set; }

    /// <summary>
    /// The six ES_ columns are all char? flags, with no string among them.
    /// </summary>
    [Column("ES_RUIDO")]
    public char? EsRuido { get; set; }

    [Column("ES_ACELERAR")]
    public char? EsAcelerar { get; set; }

    [Column("ES_VIBRANDO")]
    public char? EsVibrando { get; set; }

    [Column("ES_SAIR")]
    public char? EsSair { get; set; }

    [Column("ES_QUALQUER_PISO")]
    public char? EsQualquerPiso { get; set; }

    [Column("ES_CHEIRO_FORTE")]
    public char? EsCheiroForte { get; set; }

    /// <summary>
    /// In the ET_ columns, EtSair, EtSubida and EtCarregado hold single characters; the other four
    /// take text of up to 50 characters.
    /// </summary>
    [MaxLength(50)]
    [Column("ET_TREPIDANDO_PATINANDO")]
    public string? EtTrepidandoPatinando { get; set; }

    [Column("ET_SAIR")]
    public char? EtSair { get; set; }

    [Column("ET_SUBIDA")]
    public char? EtSubida { get; set; }

    [Column("ET_CARREGADO")]
    public char? EtCarregado { get; set; }

    [MaxLength(50)]
    [Column("ET_DIFICIL_ESCAPE")]
    public string? EtDificilEscape { get; set; }

    [MaxLength(50)]
    [Column("ET_MARCHA")]
    public string? EtMarcha { get; set; }

    [MaxLength(50)]
    [Column("ET_CONDICAO")]
    public string? EtCondicao { get; set; }
    
    /// <summary>
    /// In the PM_ columns, the four strings (PmQuenteFrio, PmQuando, PmDifQuenteFrio, PmDifHoraDia)
    /// are capped at 50 characters. PmNaoPega, PmDificuldade and the last three properties hold
    /// single characters.
    /// </summary>
    [Column("PM_NAO_PEGA")]
    public char? PmNaoPega { get; set; }

    [MaxLength(50)]
    [Column("PM_QUENTE_FRIO")]
    public string? PmQuenteFrio { get; set; }

    [MaxLength(50)]
    [Column("PM_QUANDO")]
    public string? PmQuando { get; set; }

    [Column("PM_DIFICULDADE")]
    public char? PmDificuldade { get; set; }

    [MaxLength(50)]
    [Column("PM_DIF_QUENTE_FRIO")]
    public string? PmDifQuenteFrio { get; set; }

    [MaxLength(50)]
    [Column("PM_DIF_HORA_DIA")]
    public string? PmDifHoraDia { get; set; }

    [Column("PM_BATERIA")]
    public char? PmBateria { get; set; }

    [Column("PM_ACESORIOS_NORIG")]
    public char? PmAcesoriosNorig { get; set; }

    [Column("PM_LAMP_CARGA_ACESA")]
    public char? PmLampCargaAcesa { get; set; }

    /// <summary>
    /// The DM_ columns hold 21 fields: six 50-character strings and fifteen char? flags. Each
    /// string is stored separately from the flag beside it, as with DmMorrendo and DmMorFrioQuente.
    /// </summary>
    [Column("DM_LENTA_INCONSISTENTE")]
    public char? DmLentaInconsistente { get; set; }

    [MaxLength(50)]
    [Column("DM_FRIO_QUENTE")]
    public string? DmFrioQuente { get; set; }

    [Column("DM_LENTA_BAIXA")]
    public char? DmLentaBaixa { get; set; }

    [Column("DM_LB_DEPOIS_QUENTE")]
    public char? DmLbDepoisQuente { get; set; }

    [Column("DM_LENTA_ALTA")]
    public char? DmLentaAlta { get; set; }

    [Column("DM_LA_DEPOIS_QUENTE")]
    public char? DmLaDepoisQuente { get; set; }

    [Column("DM_MORRENDO")]
    public char? DmMorrendo { get; set; }

    [MaxLength(50)]
    [Column("DM_MOR_FRIO_QUENTE")]
    public string? DmMorFrioQuente { get; set; }

    [Column("DM_BATENDO_PINO")]
    public char? DmBatendoPino { get; set; }

    [Column("DM_CARREGADO")]
    public char? DmCarregado { get; set; }

    [Column("DM_SUBIDA")]
    public char? DmSubida { get; set; }

    [Column("DM_LITORAL")]
    public char? DmLitoral { get; set; }

    [Column("DM_CONTINUA_FUNC")]
    public char? DmContinuaFunc { get; set; }

    [MaxLength(50)]
    [Column("DM_CHIADO_RUIDO")]
    public string? DmChiadoRuido { get; set; }

    [Column("DM_CR_PARTIDA")]
    public char? DmCrPartida { get; set; }

    [MaxLength(50)]
    [Column("DM_CR_QUENTE_FRIO")]
    public string? DmCrQuenteFrio { get; set; }

    [Column("DM_CONSUMO")]
    public char? DmConsumo { get; set; }

    [MaxLength(50)]
    [Column("DM_CIDADE_ESTRADA")]
    public string? DmCidadeEstrada { get; set; }

    [MaxLength(50)]
    [Column("DM_COMO_MEDIDO")]
    public string? DmComoMedido { get; set; }

    [Column("DM_MED_CARREGADO")]
    public char? DmMedCarregado { get; set; }

    [Column("DM_MED_AR_LIGADO")]
    public char? DmMedArLigado { get; set; }

    /// <summary>
    /// In the AM_ columns, only AmCondicaoUso is a string, capped at 50 characters; the other five
    /// are char? flags.
    /// </summary>
    [Column("AM_TEMP_VERMELHO")]
    public char? AmTempVermelho { get; set; }

    [MaxLength(50)]
    [Column("AM_CONDICAO_USO")]
    public string? AmCondicaoUso { get; set; }

    [Column("AM_VAZAMENTO_TAMPA")]
    public char? AmVazamentoTampa { get; set; }

    [Column("AM_NIVEL_BAIXO")]
    public char? AmNivelBaixo { get; set; }

    [Column("AM_VENTILADOR_N_FUNCIONA")]
    public char? AmVentiladorNFunciona { get; set; }

    [Column("AM_VENTILADOR_SEM_PARAR")]
    public char? AmVentiladorSemParar { get; set; }

    /// <summary>
    /// The VR_ columns close the record with two strings of up to 50 characters and no flags.
    /// Following the pattern above, any added column would be another nullable property with its
    /// own Column name, plus MaxLength if it is a string.
    /// </summary>
    [MaxLength(50)]
    [Column("VR_VIBRACAO_VISUAL")]
    public string? VrVibracaoVisual { get; set; }

    [MaxLength(50)]
    [Column("VR_RESSONANCIA")]
    public string? VrRessonancia { get; set; }

}
