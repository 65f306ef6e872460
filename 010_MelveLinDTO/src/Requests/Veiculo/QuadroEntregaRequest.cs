/*
 * Carries Empresa, Revenda, Proposta, two user numbers and a Data with a separate Hora string;
 * unlike GravarAgendaRequest, Hora has no format check.
 */
using System;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class QuadroEntregaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int UsuarioLogado { get; set; }
        public int Proposta { get; set; }
        public DateTime Data { get; set; }
        public string Hora { get; set; }
        public int UsuarioBox { get; set; }
    }
}
