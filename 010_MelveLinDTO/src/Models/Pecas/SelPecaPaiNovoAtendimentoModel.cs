/*
 * Extends the attendance creation data with simulation parameters for the new attendance.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiNovoAtendimentoModel : DadosCriaAtendimentoModel
    {
        public SelPecaPaiParametrosSimulacaoModel ParametrosSimulacao { get; set; }
    }
}
