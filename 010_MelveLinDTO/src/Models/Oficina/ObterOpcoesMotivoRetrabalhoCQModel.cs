/*
 * Request scoped by Empresa and Revenda, and the code and description pair that is returned for
 * each option.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterOpcoesMotivoRetrabalhoCQModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
    }

    public class RespostaObterOpcoesMotivoRetrabalhoCQModel
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
