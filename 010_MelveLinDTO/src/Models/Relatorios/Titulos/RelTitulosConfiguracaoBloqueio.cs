using System;

namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    /// <summary>
    /// Bloqueio de emissão dos relatórios de títulos da revenda (GER_REVENDA): quantidade de dias
    /// permitida no período filtrado e janela de horário em que a emissão fica bloqueada.
    /// </summary>
    public class RelTitulosConfiguracaoBloqueio
    {
        public int QtdeDiasPermitidos { get; set; }
        public DateTime HorarioBloqueioInicio { get; set; }
        public DateTime HorarioBloqueioFim { get; set; }
    }
}
