/*
 * Request item read back for display, extending ItensSolicitacoesModel with string amounts and a
 * deletion flag.
 */
using Newtonsoft.Json;
using MelveLin.DTO.Models;

namespace MelveLin.Oficina.CheckinOficina;

public class ItensSolicitacoesVWModel : ItensSolicitacoesModel
{
    public string? ValorUnitario { get; set; }

    public bool CodigoTipoPublico { get; set; } = false;

    public string? TotalItem { get; set; }

    public string? QuantidadeItem { get; set; }

    public string ExcluidaBD { get; set; }

    /// <summary>
    /// True only when ExcluidaBD is exactly "S"; this derived flag is left out of Newtonsoft JSON,
    /// while ExcluidaBD itself is sent.
    /// </summary>
    [JsonIgnore]
    public bool Excluida
    {
        get => ExcluidaBD == "S";
    }

    public int CodigoExclusao { get; set; }

}
