namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Describes one package item; quantities, unit value and total are all strings, so any arithmetic
/// has to parse them first.
/// </summary>
public class ItemResponse
{
    public string ValorUnitario { get; set; }
    public string TipoItem { get; set; }
    public string CodigoItem { get; set; }
    public string CodigoPacote { get; set; }
    public string TotalItem { get; set; }
    public string QuantidadeItem { get; set; }
    public string DescricaoItem { get; set; }
}
