using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Describes one package with its code, a string value and description, and item lines (null until
/// set).
/// </summary>
public class PacoteResponse
{
    public int CodigoPacote { get; set; }
    public List<ItemResponse> Itens { get; set; }
    public string Valor { get; set; }
    public string Descricao { get; set; }
}
