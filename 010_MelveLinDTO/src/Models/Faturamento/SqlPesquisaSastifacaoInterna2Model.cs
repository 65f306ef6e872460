namespace MelveLin.DTO.Models.Faturamento
{
    public class SqlPesquisaSastifacaoInterna2Model
    {
    }
}
