namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Describes a chosen payment form as an int condition, day count and value.
/// </summary>
public class FormasSelecionadasResponse
{
    public int Condicao { get; set; }
    public int NroDias { get; set; }
    public int Valor { get; set; }
    public string Descricao { get; set; }
}
