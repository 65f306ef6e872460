namespace MelveLin.DTO.Models.Oficina.ConsultaOsEncerradaPeriodo
{
    public class ConsultaTotalServicoModel
    {
    }
}
