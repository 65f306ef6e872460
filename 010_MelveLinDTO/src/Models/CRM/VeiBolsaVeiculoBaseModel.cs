/*
 * Identifies a row by company and plate, with validation attributes and Column names for mapping.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Required rejects a null, empty or blank Placa; MaxLength caps it at seven.
    /// </summary>
    public class VeiBolsaVeiculoBaseModel
    {
        /// <example>Empresa deve ter: min=1 max=999999</example> 
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        
        /// <example>Placa deve ter: maxLength=7.</example> 
        [Required]
        [MaxLength(7)]
        [Column("PLACA")]
        public string Placa { get; set; }
    }
}
