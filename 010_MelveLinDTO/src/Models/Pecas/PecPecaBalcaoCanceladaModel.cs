/*
 * Describes one cancelled counter-sale item line. It is identified by company, branch, user,
 * counter service number, stock item and order, and carries nullable quantity, price, discount and
 * total values plus the kind and time of the change.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecPecaBalcaoCanceladaModel
    { 
        /// <summary>
        /// Required never rejects a non-nullable int; Range is what rejects negatives here and in
        /// the fields below.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO")]
        public int Usuario { get; set; }

        /// <summary>
        /// The bound 9999999999 exceeds int, so the double overload of Range is used, and the
        /// property must be long to hold ten digits.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ATENDE_BALCAO")]
        public long AtendeBalcao { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("ORDEM")]
        public int Ordem { get; set; }

        /// <summary>
        /// These amounts are double, while PecPecaBalcaoModel uses decimal, so copying between them
        /// needs explicit conversion.
        /// </summary>
        [Column("QUANTIDADE")]
        public double? Quantidade { get; set; }

        [Column("VAL_UNITARIO")]
        public double? ValUnitario { get; set; }

        [Column("VAL_DESCONTO")]
        public double? ValDesconto { get; set; }

        [Column("VAL_TOTAL")]
        public double? ValTotal { get; set; }

        [Column("TIPO_ALTERACAO")]
        public Char? TipoAlteracao { get; set; }

        [Column("DATA_HORA_ALTERACAO")]
        public DateTime? DataHoraAlteracao { get; set; }

        [Column("TIPO_ITEM")]
        public Char? TipoItem { get; set; }
    }
}
