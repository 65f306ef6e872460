/*
 * Groups company, model, katashiki code, suffix and build and model years; with no annotations
 * nothing here is validated, and unset years stay 0.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class VeiModeloKatashikiModel
{
    public int Empresa { get; set; }
    public string Modelo { get; set; }
    public string ModeloKatashiki { get; set; }
    public string ModeloSufixo { get; set; }
    public int BuildYear { get; set; }
    public int ModelYear { get; set; }
}
