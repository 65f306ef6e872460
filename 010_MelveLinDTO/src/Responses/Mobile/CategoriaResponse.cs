/*
 * Describes one category by code and description, with its packages (null until set).
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile;

public class CategoriaResponse
{
    public int Codigo { get; set; }
    public string Descricao { get; set; }
    public List<PacoteResponse> Pacotes { get; set; }
}
