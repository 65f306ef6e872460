/*
 * Describes rows of a work-order transit table, mapping each property to its upper-case column and
 * validating values with DataAnnotations. A second class is a selection row holding an order's
 * movement and last-change time, together with its latest transit movement, status and send-log
 * date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Results.Fabrica.Scania
{

    public class ScaServicoWHIFiltroTransitoOSResult
    {

        [Required]
        [Column("SEQUENCIA")]
        public long Sequencia { get; set; }

        [Required]
        [Column("DATA_HORA")]
        public DateTime DataHora { get; set; }

        /// <summary>
        /// NumeroOs is nullable yet Required, so validation rejects a row whose order number is
        /// null.
        /// </summary>
        [Required]
        [Column("NUMERO_OS")]
        public int? NumeroOs { get; set; }

        [Required]
        [Column("MOVIMENTO")]
        [RegularExpression("[AFRG]", ErrorMessage = "Apenas um caracter: A - Aberta, F - Faturada, R - Reabertura ou G - Fechamento de processo de garantia fabrica.")]
        public char Movimento { get; set; }

        [Required]
        [Column("STATUS")]
        [Range(0, 1, ErrorMessage = "Apenas: 0 - Não lido, 1 - Integrado.")]
        public int Status { get; set; } = 0;

        [Column("DATA_HORA_ALTERACAO")]
        public DateTime? DataHoraAlteracao { get; set; }

        /// <summary>
        /// A null lot number passes, since Range skips null; any value that is set must lie between
        /// 1 and 9999999999.
        /// </summary>
        [Column("NUMERO_LOTE")]
        [Range(1, 9999999999, ErrorMessage = "O campo {0} pode ter um entre {1} e {2}. ")]
        public long? NumeroLote { get; set; }

        [Column("EMPRESA")]
        public int? Empresa { get; set; }

        [Column("REVENDA")]
        public int? Revenda { get; set; }

    }

    public class ScaListaSelecaoOSResult
    {
        public int NumeroOs { get; set; } = 0;
        public char Movimento { get; set; }
        public int Empresa { get; set; } = 0;
        public int Revenda { get; set; } = 0;
        public DateTime? DtaUltimaAlteracaoOS { get; set; }
        public DateTime? DataHoraTransito { get; set; }
        public DateTime? DataLogEnvio { get; set; } = null;
        public char? UltimoMovimentoTransito { get; set; } = null;
        public int? UltimoStatusTransito { get; set; } = null;

    }

}
