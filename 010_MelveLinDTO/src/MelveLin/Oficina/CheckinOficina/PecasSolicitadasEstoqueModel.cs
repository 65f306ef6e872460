/*
 * Stock part requested under a request, with quantity and unit price as doubles; Excluida comes
 * from the hidden ExcluidaBD and is true only for an exact "S".
 */
using Newtonsoft.Json;

namespace MelveLin.Oficina.CheckinOficina;

public class PecasSolicitadasEstoqueModel
{
    public int? NroLancamento { get; set; }
    public double Quantidade { get; set; }
    public int NroSolicitacao { get; set; }
    public double ValUnitario { get; set; }
    public int ItemEstoque { get; set; }
    public string ItemEstoquePub { get; set; }
    [JsonIgnore]
    public string? ExcluidaBD { get; set; }

    public bool Excluida
    {
        get => this.ExcluidaBD == "S";
    }
}
