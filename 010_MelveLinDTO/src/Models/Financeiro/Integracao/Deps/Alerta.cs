/*
 * Wraps a single Mensagem string, which is null until assigned.
 */
namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class Alerta
    {
        public string Mensagem { get; set; }
    }
}
