/*
 * Input to delete an insured service line: company, dealer, order, entry, user and the delete
 * question text.
 */
namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ExcluirServicoSeguroRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public string PerguntaExcluirServico { get; set; }
        public int NroLancamento { get; set; }
        public int Usuario { get; set; }
    }
}
