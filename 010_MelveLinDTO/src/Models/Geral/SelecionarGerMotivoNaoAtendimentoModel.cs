/*
 * Selects non-service reasons by company, dealer, TipoNaoAtendimento and Ficha.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class SelecionarGerMotivoNaoAtendimentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoNaoAtendimento { get; set; }
        public string Ficha { get; set; }
    }
}
