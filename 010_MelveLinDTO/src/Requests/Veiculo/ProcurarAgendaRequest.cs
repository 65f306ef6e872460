/*
 * Carries Empresa, Revenda, two dates, a NomeCliente text and the UtilizarHoraAtual flag; no
 * attribute validates any of them.
 */
using System;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class ProcurarAgendaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime DataAgenda { get; set; }
        public DateTime DataProcessamento { get; set; }
        public bool UtilizarHoraAtual { get; set; }
        public string NomeCliente { get; set; }
    }
}
