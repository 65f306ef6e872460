namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class ConsultaClientesFaaAuxiliarModel
    {
    }
}
