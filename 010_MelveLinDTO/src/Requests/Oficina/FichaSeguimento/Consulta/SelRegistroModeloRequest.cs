/*
 * Selection request in which Empresa must be 1–999999 and Selecionados is a single string with no
 * checks.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;

public class SelRegistroModeloRequest
{
    [Required]
    [Range(1, 999999, ErrorMessage = "Informe um valor entre 1 e 999999")]
    public int Empresa { get; set; }
    public string Selecionados { get; set; }
}
