namespace MelveLin.DTO.Results.Fabrica.Ixrano
{
    public class ScaOfiPecaOsUpdateModel
    {
    }
}
