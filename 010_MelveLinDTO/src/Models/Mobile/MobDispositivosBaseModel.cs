using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Mobile
{
    /// <summary>
    /// Entidade que representa o modelo de Dispositivos no sistema.
    /// </summary>
    public class MobDispositivosBaseModel
    {    

        #region Atributos

        /// <summary>
        /// Identificador do dispositivo.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("DISPOSITIVO")]
        public int Dispositivo { get; set; }

        #endregion Atributos
    }
}
