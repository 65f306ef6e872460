/*
 * Holds one record of nullable fields, mostly single-character flags, plus two decimal percentages
 * and a few integer codes. Validation comes only from DataAnnotations attributes. Required rejects
 * a null value. Each RegularExpression pattern is matched against the whole value once the
 * character is turned into a string, so "[SN]" admits exactly S or N, and a null flag skips the
 * pattern check. From BloouearNfSemrateio onward, every property also names its database column
 * explicitly through Column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatTipoTransacaoModel
    {
        /// <summary>
        /// Required on a string rejects null, and also empty or whitespace-only text, because
        /// AllowEmptyStrings is left false.
        /// </summary>
        [Required]
        public string? TipoTransacao { get; set; }
        [Required]
        public string? DesTipoTransacao { get; set; }
        /// <summary>
        /// Required here only rejects null. Tipo has no pattern, so any non-null character passes.
        /// </summary>
        [Required]
        public char? Tipo { get; set; }
        /// <summary>
        /// Both attributes apply: null fails Required, and a non-null value must be one of N, T, S,
        /// L or D. For example, 'X' fails, because the bracket class matches one character and the
        /// whole string must match.
        /// </summary>
        [Required]
        [RegularExpression("[NTSLD]")]
        public char? SubtipoTransacao { get; set; }
        /// <summary>
        /// This has no attribute, so any character or null is accepted. The same holds for every
        /// other unannotated flag below.
        /// </summary>
        public char? AtualizaDemanda { get; set; }
        /// <summary>
        /// Allows null or one of five letters, the same set used on Valorizacao in the parts model,
        /// where the property is a string.
        /// </summary>
        [RegularExpression("[GMPRU]")]
        public char? Valorizacao { get; set; }
        /// <summary>
        /// This decimal has no range check, so negative or very large values pass validation.
        /// </summary>
        public decimal? PctAcrescCustoMed { get; set; }
        public char? CalculaPisCofins { get; set; }
        [RegularExpression("[SN]")]
        public char? PedirDadosNfgarantia { get; set; }
        public char? AplicaPctAcrescCustomed { get; set; }
        public char? UtilizaPecas { get; set; }
        public char? UtilizaVeiculos { get; set; }
        public char? UtilizaOficina { get; set; }
        public char? UtilizaDespesas { get; set; }
        public char? UtilizaDesclivre { get; set; }
        public int? CodOperacaoAnp { get; set; }
        /// <summary>
        /// Required but with no pattern, so any non-null character is accepted.
        /// </summary>
        [Required]
        public char? ImprimeFaturaNfe { get; set; }
        [RegularExpression("[SN]")]
        public char? GerarFichaIndividual { get; set; }
        [RegularExpression("[SN]")]
        public char? Armazenagem { get; set; }
        [RegularExpression("[SN]")]
        public char? IpiVenda { get; set; }
        public char? UtilizaVeiculosNovos { get; set; }
        public char? UtilizaVeiculosUsados { get; set; }
        [RegularExpression("[SN]")]
        public char? InativoConsultas { get; set; }
        [RegularExpression("[SN]")]
        public char? CodVeiculoObrigatorio { get; set; }
        public char? ImprimeVendedor { get; set; }
        [RegularExpression("[SN]")]
        public char? AtualizaDemandaTransf { get; set; }
        [RegularExpression("[SN]")]
        public char? ImpDescTtransaNatoperDanfe { get; set; }
        [RegularExpression("[SN]")]
        public char? MovMercadoria { get; set; }
        /// <summary>
        /// Unlike the S/N flags around it, this pattern accepts D or N.
        /// </summary>
        [RegularExpression("[DN]")]
        public char? CodFinNfe { get; set; }
        [RegularExpression("[SN]")]
        public char? CalculaRetencaoPisCofins { get; set; }
        [RegularExpression("[SN]")]
        public char? EntradaIndustrializacao { get; set; }
        public char? VendaAOrdem { get; set; }
        public int? DepartamentoVeiculo { get; set; }
        [RegularExpression("[SN]")]
        public char? ComplprecoAtualizaCustoPeca { get; set; }
        [RegularExpression("[SN]")]
        public char? PertenceTerceirosPodeSair { get; set; }
        [RegularExpression("[SN]")]
        public char? SomarIpiPisCofinsDevSai { get; set; }
        [RegularExpression("[SN]")]
        public char? PrcVendaEhBaseIcmsDentro { get; set; }
        /// <summary>
        /// A three-way flag that accepts S, N or D.
        /// </summary>
        [RegularExpression("[SND]")]
        public char? SomaIcmsNormalCusto { get; set; }
        /// <summary>
        /// Accepts D or R only.
        /// </summary>
        [RegularExpression("[DR]")]
        public char? OrigemCnae { get; set; }
        [RegularExpression("[SN]")]
        public char? IsentoPisCofinsPecas { get; set; }
        [RegularExpression("[SN]")]
        public char? MarcarItensConfere { get; set; }
        [RegularExpression("[SN]")]
        public char? EsperaRetorno { get; set; }
        [RegularExpression("[SN]")]
        public char? DespesaDeOs { get; set; }
        [RegularExpression("[SN]")]
        public char? DespesaDeVeiculo { get; set; }
        [RegularExpression("[SN]")]
        public char? CalcAutomaticoPisCofins { get; set; }
        [RegularExpression("[SN]")]
        public char? MarcaCalcularLiquido { get; set; }
        [RegularExpression("[SN]")]
        public char? NotaOrdem { get; set; }
        [RegularExpression("[SN]")]
        public char? ChamarVendaAOrdem { get; set; }
        [RegularExpression("[SN]")]
        public char? UsaPctAcrescDescTran { get; set; }
        [RegularExpression("[SN]")]
        public char? AutoSomaIcmsTotNota { get; set; }
        [RegularExpression("[SN]")]
        public char? AutoSomaIcmsCustoMedio { get; set; }
        [RegularExpression("[SN]")]
        public char? ExcluirIcmsBasePisCofins { get; set; }
        [RegularExpression("[SN]")]
        public char? PerguntaImportaIcmsRetido { get; set; }
        [RegularExpression("[SN]")]
        public char? CalculaRentabilidade { get; set; }
        public int? DepartamentoPecas { get; set; }
        public char? FazerPerguntaI0499 { get; set; }
        public char? FazerPerguntaI0599 { get; set; }
        public char? FazerPerguntaI0600 { get; set; }
        public char? ImpIcmsretDescricao { get; set; }
        public char? BloquearEntradaSemicmst { get; set; }
        [RegularExpression("[SN]")]
        public char? ImprimeCpfVendedor { get; set; }
        [RegularExpression("[SN]")]
        public char? AplicaAcrescCustmedPiscof { get; set; }
        /// <summary>
        /// The second decimal percentage, also without any range limit.
        /// </summary>
        public decimal? PctAcreCusmedPiscof { get; set; }
        [RegularExpression("[SN]")]
        public char? GeraNfDlIcmsst { get; set; }
        /// <summary>
        /// Column fixes the database column name to this exact text, independent of the property
        /// name. The same applies to each tagged property below.
        /// </summary>
        [Column("BLOOUEAR_NF_SEMRATEIO")]
        public char? BloouearNfSemrateio { get; set; }
        [Column("FAZER_PERGUNTA_I0825")]
        public char? FazerPerguntaI0825 { get; set; }
        [Column("UTILIZA_CONTROLE_PATRIMONIAL")]
        public char? UtilizaControlePatrimonial { get; set; }
        [Column("RETORNO_ITEM_RECON")]
        public char? RetornoItemRecon { get; set; }
        [Column("TIPO_ARMAZENAGEM")]
        public char? TipoArmazenagem { get; set; }
        [Column("FECHA_TIPO_ARMAZENAGEM")]
        public char? FechaTipoArmazenagem { get; set; }
        /// <summary>
        /// These integer day counts have no range check, so null, zero and negative values all pass
        /// validation.
        /// </summary>
        [Column("DIASFAT_ARMAZENAGEM")]
        public int? DiasfatArmazenagem { get; set; }
        [Column("DIASAVISO_ARMAZENAGEM")]
        public int? DiasavisoArmazenagem { get; set; }
        [Column("INFO_DUPLICATA_XML_NFE")]
        public char? InfoDuplicataXmlNfe { get; set; }
        [Column("IMPRIME_NOME_VENDEDOR")]
        public char? ImprimeNomeVendedor { get; set; }
        [Column("TIPO_SERVICO_TERC")]
        public char? TipoServicoTerc { get; set; }
        [Column("NOTAS_DE_REMESSA")]
        public char? NotasDeRemessa { get; set; }
        [Column("PRT_REDUCAO_PISCOF")]
        public char? PrtReducaoPiscof { get; set; }
        [Column("CALCULA_PIS_COFINS_FPF")]
        public char? CalculaPisCofinsFpf { get; set; }
        [Column("EXCLUIR_FCP_BASE_PIS_COFINS")]
        public char? ExcluirFcpBasePisCofins { get; set; }
    }
}
