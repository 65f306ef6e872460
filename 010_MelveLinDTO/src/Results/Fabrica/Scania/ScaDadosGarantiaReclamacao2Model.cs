namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaDadosGarantiaReclamacao2Model : ScaDadosGarantiaReclamacao2BaseModel
    {
    }
}
