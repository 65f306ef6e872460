/*
 * Tags each property with a column name; Impressoras is required, and DataInicio and DataFim both
 * carry the same column name while staying optional.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Geral
{
    public class GerImpressaoRomaneioRequest
    {
        [Required]
        [Column("IMPRESSORA")]
        public string Impressoras { get; set; }

        [Column("DATA_IMPRESSAO")]
        public DateTime? DataInicio { get; set; }

        [Column("DATA_IMPRESSAO")]
        public DateTime? DataFim { get; set; }
    }
}
