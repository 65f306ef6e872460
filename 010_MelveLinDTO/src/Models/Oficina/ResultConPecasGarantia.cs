/*
 * One row returned by the parts warranty search. It holds the stock item, order, quantities and
 * values, invoices, warranty type and warehouse. The Required and MaxLength marks describe the
 * expected limits. The unmarked long fields are non-nullable, so a missing value reads as 0.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System;

namespace MelveLin.DTO.Models.Oficina
    {
    public class ResultConPecasGarantia
        {
        /// <summary>
        /// Required rejects null or empty text, and MaxLength caps the public item code at 20
        /// characters.
        /// </summary>
        [Required]
        [MaxLength(20)]
        [Column("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }

        [Required]
        [MaxLength(90)]
        [Column("DES_ITEM_ESTOQUE")]
        public string DesItemEstoque { get; set; }

        [Required]
        [MaxLength(15)]
        [Column("NRO_SG")]
        public string NroSg { get; set; }

        /// <summary>
        /// NroOs is a long here, while the search request takes it as an int?.
        /// </summary>
        [Required]
        [Column("NRO_OS")]
        public long NroOs { get; set; }

        [Required]
        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }

        [Required]
        [Column("PRECO")]
        public decimal Preco { get; set; }

        [Required]
        [Column("TOTAL_TRIBUTADO")]
        public decimal TotalTributado { get; set; }

        /// <summary>
        /// Conjunto is kept as text of at most one character, not as a char.
        /// </summary>
        [Required]
        [MaxLength(1)]
        [Column("CONJUNTO")]
        public string Conjunto { get; set; }

        /// <summary>
        /// The last change date comes as text, not as a DateTime, so callers must parse it
        /// themselves.
        /// </summary>
        [Column("DTA_ULT_ALTERACAO")]
        public string DtaUltAlteracao { get; set; }

        [Column("CLIENTE")]
        public long Cliente { get; set; }

        [Column("NOTA_FISCAL_ENTRADA")]
        public long NotaFiscalEntrada { get; set; }

        [Column("NOTA_FISCAL_SAIDA")]
        public long NotaFiscalSaida { get; set; }

        /// <summary>
        /// The property name differs from its column; the Column attribute maps it to
        /// SERIE_NOTA_FISCAL.
        /// </summary>
        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaSaida { get; set; }

        /// <summary>
        /// This is the only nullable date in the row, so null means the column had no value.
        /// </summary>
        [Column("DTA_ENTRADA_SAIDA")]
        public DateTime? DtaEntradaSaida { get; set; }

        [Column("TIPO_GARANTIA")]
        public string TipoGarantia { get; set; }

        [Column("ARMAZEM")]
        public string Armazem { get; set; }
        }
    }
