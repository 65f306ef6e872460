using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Esse modelos representam a estrutura base de uma ficha de seguimento.
    /// </summary>
    public class OfiFichaSeguimentoBaseModel
    {
        /// <summary>
        /// Vehicle chassis, required and at most 17 characters. The same limit of 17 recurs in
        /// every ficha model.
        /// </summary>
        [Required]
        [MaxLength(17)]
        [Column("CHASSI")]
        public string Chassi { get; set; }
    }
}
