/*
 * Describes a commercial policy keyed by company, reseller and policy number. Column attributes
 * give each property an upper-case column name for mappers that honour them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinPoliticaComercializacaoModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [Column("POLITICA_COMERCIALIZACAO")]
        public int PoliticaComercializacao { get; set; }
        /// <summary>
        /// Required rejects null, empty and whitespace-only text, and MaxLength caps it at 40
        /// characters, so a 41-character description fails validation.
        /// </summary>
        [Required]
        [MaxLength(40)]
        [Column("DES_POLITICA_COMERCIALIZACAO")]
        public string DesPoliticaComercializacao { get; set; }
    }
}
