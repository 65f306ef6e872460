/*
 * Maps Empresa, Veiculo and ObservacaoReserva to the EMPRESA, VEICULO and OBSERVACAO_RESERVA
 * columns for one reservation note.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiVeiculoObservacaoReservaModel
    {
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("VEICULO")]
        public string Veiculo { get; set; }

        [Column("OBSERVACAO_RESERVA")]
        public string ObservacaoReserva { get; set; }
    }
}
