/*
 * Approval process row with a status, invoice number and series, a user and a renave id.
 * NotaFiscal is an int here but a string in ProcessoAprovacao, and both dates are nullable.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RenaveProcessoAprovacaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string Situacao { get; set; }
        public DateTime? DataSolicitacao { get; set; }
        public int NotaFiscal { get; set; }
        public string Serie { get; set; }
        public int Usuario { get; set; }
        public int IdRenave { get; set; }

        public DateTime? DataAprovacao { get; set; }
    }
}
