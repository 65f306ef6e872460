/*
 * Holds a kit's part and service lists; neither is initialised here, so both start null.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ManutencaoAtendimentoKitDados
    {
        public List<ManutencaoAtendimentoKitPeca> Pecas { get; set; }
        public List<ManutencaoAtendimentoKitServico> Servicos { get; set; }
    }
}
