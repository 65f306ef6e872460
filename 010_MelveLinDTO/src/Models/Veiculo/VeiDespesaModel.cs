/*
 * Full expense record: the key fields inherited from VeiDespesaBaseModel plus description, Sinal
 * and InativoConsultas, each mapped to its column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiDespesaModel : VeiDespesaBaseModel
    {

        /// <summary>
        /// The description must be present and is capped at 40 characters.
        /// </summary>
        [Required]
        [MaxLength(40)]
        [Column("DES_DESPESA")]
        public string DesDespesa { get; set; }

        [Required]
        [Column("SINAL")]
        public char Sinal { get; set; }

        [Column("INATIVO_CONSULTAS")]
        public char? InativoConsultas { get; set; }

    }
}
