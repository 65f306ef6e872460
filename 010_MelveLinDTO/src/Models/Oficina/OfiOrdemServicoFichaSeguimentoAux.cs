/*
 * Identifies a vehicle on a service order: company, dealer and order keys, chassis, model and
 * family. Each is checked by range or length when validated.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoFichaSeguimentoAux
    {
    
        [Required][Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required][Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        [Required][Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }
        [MaxLength(17)] public string Chassi { get; set; }
        [Required] [MaxLength(20)] public string Modelo { get; set; }
        [Required][Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Familia { get; set; }
        /// <summary>
        /// A non-nullable char always has a value, which is '\0' if never set.
        /// </summary>
        [Required] public char TipoFamilia { get; set; }
    }
}
