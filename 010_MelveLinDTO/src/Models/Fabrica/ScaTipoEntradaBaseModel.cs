namespace MelveLin.DTO.Models.Fabrica
{
    public class ScaTipoEntradaBaseModel
    {
    }
}
