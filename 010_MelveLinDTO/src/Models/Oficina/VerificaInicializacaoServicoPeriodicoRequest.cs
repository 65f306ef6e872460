/*
 * Carries the lookup keys Chassi, Empresa and Revenda, an optional ContatoPesquisado and NroOs,
 * and an AbaAtendimento flag that defaults to false.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class VerificaInicializacaoServicoPeriodicoRequest
    {
        public int? ContatoPesquisado { get; set; }
        public int Empresa { get; set; }
        public string Chassi { get; set; }
        public bool AbaAtendimento { get; set; }
        public int? NroOs { get; set; }
        public int Revenda { get; set; }
    }
}
