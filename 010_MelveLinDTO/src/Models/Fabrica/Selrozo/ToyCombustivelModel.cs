namespace MelveLin.DTO.Models.Fabrica.Selrozo;

/// <summary>
/// A fuel of VEI_COMBUSTIVEL: its code and description.
/// </summary>
public class ToyCombustivelModel
{
    public string Combustivel { get; set; }
    public string CombustivelDescricao { get; set; }
}
