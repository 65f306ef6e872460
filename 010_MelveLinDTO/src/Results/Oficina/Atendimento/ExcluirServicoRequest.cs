/*
 * Input to delete a service line: company, dealer, order, user, entry, the delete question text
 * and a flag marking lines brought in by workshop import.
 */
namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ExcluirServicoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int Usuario { get; set; }
        public int NroLancamento { get; set; }
        public string PerguntaExcluirServico { get; set; }
        public bool ImportacaoBoschWorkShop { get; set; }
    }
}
