namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class LancamentoCDTAndamentoResult
    {
    }
}
