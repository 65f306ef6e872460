namespace MelveLin.DTO.Models.Geral.Fabrica
{
    public class Ck3001
    {
    }
}
