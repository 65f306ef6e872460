/*
 * Date range plus Empresa and Revenda; nothing here checks that DataInicio precedes DataFim.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ResumoGerencialInputBaseModel
    {
        public DateTime DataFim { get; set; }
        public DateTime DataInicio { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
