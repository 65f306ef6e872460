/*
 * Carries one advance-payment row from the mobile client: EmpresaTitulo, RevendaTitulo and Titulo
 * locate the title, and Valor and ValorSelecionado are kept as separate doubles.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class AdiantamentoRequest
    {
        public int Posicao { get; set; }
        public int EmpresaTitulo { get; set; }
        public int RevendaTitulo { get; set; }
        public int Titulo { get; set; }
        public string Duplicata { get; set; }
        public int Origem { get; set; }
        public string DesOrigem { get; set; }
        public double Valor { get; set; }
        public double ValorSelecionado { get; set; }
    }
}
