/*
 * Extends the evaluation optional record with a nullable Ativo flag.
 */
namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    public class VeiAvaliacaoOpcAtivoModel : VeiAvaliacaoOpcModel
    {
        public char? Ativo { get; set; }
    }
}
