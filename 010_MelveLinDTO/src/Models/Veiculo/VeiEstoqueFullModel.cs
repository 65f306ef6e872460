/*
 * Describes a stock vehicle with chassis, model, colour, years, dates and options, plus
 * send-status and return fields. Column attributes name the mapped columns, and MaxLength caps
 * text lengths, for example 17 characters for Chassi.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiEstoqueFullModel
    {
        /// <summary>
        /// CodConcessionaria and every property from Preco on carry no Column attribute, unlike the
        /// properties between them.
        /// </summary>
        public string CodConcessionaria { get; set; }

        /// <summary>
        /// The property name StatusNF differs from its column, STATUS_NFENTRADA, and it holds a
        /// nullable char.
        /// </summary>
        [Column("STATUS_NFENTRADA")]
        public char? StatusNF { get; set; }

        [Column("CHASSI")]
        [MaxLength(17)]
        public string Chassi { get; set; }

        [Column("MODELO")]
        [MaxLength(20)]
        public string Modelo { get; set; }

        [Column("VERSAO_RENAULT")]
        [MaxLength(12)]
        public string VersaoRenault { get; set; }

        [Column("ANO_FABRICACAO")]
        public int AnoFabricacao { get; set; }

        [Column("ANO_MODELO")]
        public int AnoModelo { get; set; }

        [Column("COR")]
        [MaxLength(10)]
        public string Cor { get; set; }

        [Column("DES_COR")]
        [MaxLength(40)]
        public string DesCor { get; set; }

        [Column("DTA_ENTRADA")]
        public DateTime DtaEntrada { get; set; }

        [Column("OPCIONAIS")]
        [MaxLength(144)]
        public string Opcionais { get; set; }

        /// <summary>
        /// DtaFimReserva and DtaEntregaReal are non-nullable here, so an unset one reads as
        /// DateTime.MinValue; VeiEstoqueModel declares DtaFimReserva nullable.
        /// </summary>
        [Column("DTA_FIM_RESERVA")]
        public DateTime DtaFimReserva { get; set; }

        [Column("DTA_ENTREGA_REAL")]
        public DateTime DtaEntregaReal { get; set; }

        [Column("DES_MODELO")]
        [MaxLength(100)]
        public string DesModelo { get; set; }

        public decimal? Preco { get; set; }

        public string Versao { get; set; }

        public DateTime? DtaInclusao { get; set; }

        public DateTime? DtaUltimaAlteracao { get; set; }

        public char? StatusEnvio { get; set; }

        public char? Status { get; set; }

        public char? Estado { get; set; }

        public string CodRetorno { get; set; }

        public string DesRetorno { get; set; }
    }
}
