/*
 * Input to reopen a service line: company, dealer, order number, entry number and the reopen
 * question text.
 */
namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class AbrirServicoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public string PerguntaReabrirServico { get; set; }
        public int NroLancamento { get; set; }
    }
}
