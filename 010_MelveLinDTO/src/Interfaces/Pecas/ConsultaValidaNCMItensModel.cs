namespace MelveLin.DTO.Interfaces.Pecas
{
    public class ConsultaValidaNCMItensModel
    {
    }
}
