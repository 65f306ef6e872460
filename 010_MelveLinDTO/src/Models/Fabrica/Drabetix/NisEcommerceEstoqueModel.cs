/*
 * Column-mapped, validated stock rows. NisEcommerceEstoqueBaseModel holds the key Empresa,
 * Revenda, Chassi and SequenciaEstEcom. NisEcommerceEstoqueModel adds the vehicle, dates, price,
 * color, years and send status. Beyond the key, only Veiculo and DtaInclusao are required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class NisEcommerceEstoqueBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// MaxLength(17): a chassi of 18 characters fails validation.
        /// </summary>
        [Required]
        [MaxLength(17)]
        [Column("CHASSI")]
        public string Chassi { get; set; }

        /// <summary>
        /// Range 0 to 999999999999 exceeds int, so the value is held in a long; 1000000000000 fails
        /// with the twelve-digit message.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("SEQUENCIA_EST_ECOM")]
        public long SequenciaEstEcom { get; set; }
    }

    public class NisEcommerceEstoqueModel : NisEcommerceEstoqueBaseModel
    {
        [Required]
        [MaxLength(20)]
        [Column("VEICULO")]
        public string Veiculo { get; set; }

        [Required]
        [Column("DTA_INCLUSAO")]
        public DateTime DtaInclusao { get; set; }

        /// <summary>
        /// Tipo, Disponivel, StatusEnvio and PrecoAtualizadoNdi are nullable single characters;
        /// nothing here restricts which characters they accept.
        /// </summary>
        [Column("TIPO")]
        public char? Tipo { get; set; }

        [Column("DISPONIVEL")]
        public char? Disponivel { get; set; }

        /// <summary>
        /// A decimal keeps the price exact in base ten, unlike double.
        /// </summary>
        [Column("PRECO_ECOMMERCE")]
        public decimal? PrecoEcommerce { get; set; }

        [MaxLength(2)]
        [Column("TIPO_RESERVA")]
        public string TipoReserva { get; set; }

        [Column("DTA_ENTRADA_ESTOQUE")]
        public DateTime? DtaEntradaEstoque { get; set; }

        [MaxLength(20)]
        [Column("EIM")]
        public string Eim { get; set; }

        [MaxLength(10)]
        [Column("COD_COR")]
        public string CodCor { get; set; }

        [Column("ANO_FABRICACAO")]
        public int? AnoFabricacao { get; set; }

        [Column("ANO_MODELO")]
        public int? AnoModelo { get; set; }

        [Column("STATUS_ENVIO")]
        public char? StatusEnvio { get; set; }

        [MaxLength(1000)]
        [Column("MENSAGEM")]
        public string Mensagem { get; set; }

        [Column("PRECO_ATUALIZADO_NDI")]
        public char? PrecoAtualizadoNdi { get; set; }

        [MaxLength(300)]
        [Column("DESC_REGISTRO")]
        public string DescRegistro { get; set; }
    }
}
