/*
 * Adds file-naming settings to the key inherited from RennotiaParametroBaseModel, and the Column
 * attributes map them to database columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametroArquivoModel : RennotiaParametroBaseModel
    {
        /// <summary>
        /// Required, with at most 3 characters; these limits are checked only when DataAnnotations
        /// validation runs, not when the property is assigned.
        /// </summary>
        [Required]
        [MaxLength(3)]
        [Column("PREFIXO_ARQUIVO")]
        public string PrefixoArquivo { get; set; }

        [Required]
        [Column("CONTADOR_ARQUIVO")]
        public int ContadorArquivo { get; set; }

        [Column("DATA_ULTIMA_GERACAO_VEGA")]
        public DateTime? DataUltimaGeracaoVega { get; set; }
    }
}
