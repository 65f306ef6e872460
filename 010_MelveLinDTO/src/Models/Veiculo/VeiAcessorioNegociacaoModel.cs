/*
 * Maps one accessory row of a negotiation to named columns, keyed by EMPRESA, REVENDA, PROPOSTA
 * and NEGOCIACAO, with the same 22 and 40 character limits as VeiAcessorioModel.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiAcessorioNegociacaoModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [Column("PROPOSTA")]
        public int Proposta { get; set; }
        [Required]
        [Column("NEGOCIACAO")]
        public int Negociacao { get; set; }
        [Required]
        [MaxLength(22)]
        [Column("ACESSORIO")]
        public string Acessorio { get; set; }
        [Required]
        [MaxLength(40)]
        [Column("DES_ACESSORIO")]
        public string DesAcessorio { get; set; }
        [Required]
        [Column("VAL_ACESSORIO")]
        public decimal ValAcessorio { get; set; }
        /// <summary>
        /// Somar is a required char here with no pattern, while AcessoriosAprovGerencialModel holds
        /// it as a nullable char checked against S or N.
        /// </summary>
        [Required]
        [Column("SOMAR")]
        public char Somar { get; set; }
        [Column("FIB_INTEGRADO")]
        public char? FibIntegrado { get; set; }
        [Column("VAL_SERVICO")]
        public decimal? ValServico { get;  set; }
        [Column("VAL_PECA")]
        public decimal? ValPeca { get;  set; }
        [Column("PER_DESCONTO")]
        public decimal? PerDesconto { get; set; }
        [Column("VAL_MINIMO")]
        public decimal? ValMinimo { get; set; }
        /// <summary>
        /// ItemEstoque is a non-nullable int here, so an unset value is 0, unlike the nullable int
        /// in VeiAcessorioModel.
        /// </summary>
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
        [Column("DES_ITEM_ESTOQUE")]
        public string DescItem { get; set; }
        /// <summary>
        /// Aplicacao is a string with no pattern, unlike the nullable char limited to P, S or O in
        /// VeiAcessorioModel.
        /// </summary>
        [Column("APLICACAO")]
        public string Aplicacao { get; set; }
        [Column("CODIGO_DO_KIT")]
        public int? CodigoDoKit { get; set; }
        [Column("MAODEOBRA")]
        public string MaoDeObra { get; set; }
    }
}
