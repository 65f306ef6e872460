/*
 * Query filter keyed by Empresa and Revenda, with optional chassis, plate, renave and status
 * strings and a nullable date range whose ends can each be absent.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ObterInfomacoesPesquisaAprovacaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string Renave { get; set; }
        public string Situacao { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
    }
}
