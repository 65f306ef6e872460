/*
 * Marks Localizacao with [Key]; Des_localizacao and LocalizacaoAlterada are plain strings with no
 * length or format checks.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class VeiLocalizacaoVeiculoRequest
    {
        [Key]
        public string Localizacao { get; set; }
        public string Des_localizacao { get; set; }
        public string LocalizacaoAlterada { get; set; }
    }
}
