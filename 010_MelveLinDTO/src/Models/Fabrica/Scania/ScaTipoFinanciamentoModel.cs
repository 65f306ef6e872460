/*
 * ScaTipoFinanciamento rows keyed by Empresa, 0..999999, and TipoFinanciamento, 0..99; the full
 * model adds Descricao.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania;
    
// BASE -----------------------------------------------

public class ScaTipoFinanciamentoBaseModel
{
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /////////////////////////////////////////////////////////////////
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("TIPO_FINANCIAMENTO")]
        public int TipoFinanciamento { get; set; }
}

public class ScaTipoFinanciamentoModel : ScaTipoFinanciamentoBaseModel
{
        /// <summary>
        /// Descricao has no Required, so null passes; only strings longer than 50 characters fail
        /// MaxLength.
        /// </summary>
        [MaxLength(50)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
}
