/*
 * Lookup parameters for a client record. Empresa, Revenda, Cliente and Usuario fall back to 0 when
 * their keys are absent, while Contato and DataProcessamento stay null.
 */
using System;

namespace MelveLin.DTO.Requests.Faturamento
{
    public class ObterCadastroClienteRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Cliente { get; set; }

        public int Usuario { get; set; }

        public string Chassi { get; set; }

        public long? Contato { get; set; }

        public DateTime? DataProcessamento { get; set; }
    }
}
