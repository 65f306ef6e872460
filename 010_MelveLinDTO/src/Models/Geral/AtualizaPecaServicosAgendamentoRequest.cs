/*
 * Request with Empresa/Revenda, two bool flags and an optional DataHora; a null DataHora is
 * distinct from any date.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class AtualizaPecaServicosAgendamentoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public bool Inclusao { get; set; }
        public bool Aplcaafaa { get; set; }
        public DateTime? DataHora { get; set; }
    }
}
