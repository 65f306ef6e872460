namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbRecebimentoVeiculoUpdateModel
    {
    }
}
