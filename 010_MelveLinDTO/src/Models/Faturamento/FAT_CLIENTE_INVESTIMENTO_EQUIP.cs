/*
 * Defines the key of a client-investment equipment row and the full row built on it. The base
 * class holds the three-part key Cliente, Investimento and Equipamento, each bounded by Range. The
 * derived model adds the remaining columns, all nullable, and each property carries a Column name.
 */
using MelveLin.Utils;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{       
    public class FatClienteInvestimentoEquipBaseModel
    {
        /// <summary>
        /// Range is inclusive on both ends, so it also rejects negatives: 99999999 passes, while
        /// 100000000 and -1 both fail with the digit message.
        /// </summary>
        [Required, Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos"), Column("CLIENTE")]
        public int Cliente { get; set; }


        [Required, Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos"), Column("INVESTIMENTO")]
        public int Investimento { get; set; }


        [Required, Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos"), Column("EQUIPAMENTO")]
        public int Equipamento { get; set; }
    }

    public class FatClienteInvestimentoEquipModel : FatClienteInvestimentoEquipBaseModel
    {
        [Column("EMPRESA")]
        public int? Empresa { get; set; }

        /// <summary>
        /// MaxLength counts characters, so a 21-character Modelo fails validation; null passes.
        /// </summary>
        [MaxLength(20), Column("MODELO")]
        public string Modelo { get; set; }


        [Column("QTD_PRETENDIDA")]
        public int? QtdPretendida { get; set; }


        [Column("POSSIBILIDADE_FECHAR")]
        public int? PossibilidadeFechar { get; set; }


        [Column("PRETENDIDO_NU")]
        public char? PretendidoNu { get; set; }


        [Column("PRECO")]
        public double? Preco { get; set; }


        [Column("DTA_FECHAMENTO")]
        public DateTime? DtaFechamento { get; set; }


        [Column("INTERESSE")]
        public Int64? Interesse { get; set; }


        [Column("CANCELADO")]
        public char? Cancelado { get; set; }

        [Column("OPCIONAL_TORRE")]
        public int? OpcionalTorre { get; set; }
    }
}
