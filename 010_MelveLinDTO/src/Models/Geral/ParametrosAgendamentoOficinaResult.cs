/*
 * Returns a FluxoOficinaTipoTela char and a Funcao577 boolean.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ParametrosAgendamentoOficinaResult
    {
        public char FluxoOficinaTipoTela { get; set; }
        public bool Funcao577 { get; set; }
    }
}
