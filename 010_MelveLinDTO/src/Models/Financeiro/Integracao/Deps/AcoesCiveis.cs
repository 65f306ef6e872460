/*
 * A TotalAcoes count with a Mensagem string, zero and null by default.
 */
namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class AcoesCiveis
    {
        public int TotalAcoes { get; set; }
        public string Mensagem { get; set; }
    }
}
