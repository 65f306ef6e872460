/*
 * Lookup filter that adds company, model and both years to BuscaSelRegistro, matching
 * VeiModeloSemiClaroBaseModel's fields except CodigoSemiClaro.
 */
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Veiculo;
public class SelRegistroCodigoSemiClaroModel : BuscaSelRegistro
{
    public int Empresa { get; set; }
    public string Modelo { get; set; }
    public int AnoFabricacao { get; set; }
    public int AnoModelo { get; set; }
}
