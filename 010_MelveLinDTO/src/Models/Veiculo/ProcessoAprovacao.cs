/*
 * Approval process record tied to Empresa, Revenda, chassis and plate. IdRenave is a plain int,
 * while IdAprovacao and DataSolicitacao are nullable, so they stay null until set.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ProcessoAprovacao
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public int IdRenave { get; set; }
        public string NotaFiscal { get; set; }
        public string Serie { get; set; }
        public string CodVeiculo { get; set; }
        public int? IdAprovacao { get; set; }
        public DateTime? DataSolicitacao { get; set; }
    }
}
