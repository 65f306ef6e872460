/*
 * Holds two optional quantities for a part and a list of technical assistance code and description
 * entries.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecaAbaVwModel
    {
        public double? QuantidadeDemandaAutopart { get; set; }

        public double? QuantidadeAcumuladaConsumida { get; set; }

        public List<PecAssistenciaTecnicaVwModel> AssistenciasTecnicas { get; set; }
    }
}
