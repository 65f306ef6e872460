namespace MelveLin.DTO.Models.Faturamento.NotaFiscalSaida
{
    public class OfiOrdemServicoSimplificadoModel
    {
    }
}
