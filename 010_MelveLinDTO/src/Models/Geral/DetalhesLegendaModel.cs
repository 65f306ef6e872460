/*
 * Associates a numeric code and description with a colour name.
 */
namespace MelveLin.DTO.Models.Geral;

public class DetalhesLegendaModel
{
    public int Codigo { get; set; }

    public string Descricao { get; set; }

    public string NomeCor { get; set; }
}
