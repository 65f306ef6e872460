/*
 * Save request that adds client, contact, user, seller and vehicle fields to the inherited
 * negotiation list; these are set once for the whole list, not per negotiation.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo;

public class SalvarNegociacaoFaa : NegociacaoFaaInfo
{
    public string Veiculo { get; set; }
    public int Cliente { get; set; }
    public int Contato { get; set; }
    public int Usuario { get; set; }
    public int Vendedor { get; set; }
    public string Catalago { get; set; }
    public int QuantidadePortas { get; set; }
    public int AnoFabrica { get; set; }
    [Required]
    public int AnoModelo { get; set; }
    public string Modelo { get; set; }
}
