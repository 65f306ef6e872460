/*
 * Detail key made of a chassis plus NroOs; an int NroOs of 0 still passes Required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;
public class ObterDetalhamentoHistPassConversao
{
    [Required]
    public string Chassi { get; set; }

    [Required]
    public int NroOs { get; set; }
}
