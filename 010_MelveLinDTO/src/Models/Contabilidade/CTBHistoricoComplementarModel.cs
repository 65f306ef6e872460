namespace MelveLin.DTO.Models.Contabilidade
{
    public class CTBHistoricoComplementarModel
    {
    }
}
