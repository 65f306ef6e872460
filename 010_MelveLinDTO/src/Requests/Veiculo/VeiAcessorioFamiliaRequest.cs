/*
 * Familia is Required, and DesFamilia may hold up to 30 characters, with null passing validation.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class VeiAcessorioFamiliaRequest
    {
        [Required]
        public int Familia { get; set; }
        [MaxLength(30)]
        public string DesFamilia { get; set; }
    }
}
