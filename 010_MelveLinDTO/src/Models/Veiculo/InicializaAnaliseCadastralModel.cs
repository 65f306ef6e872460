/*
 * Holds display state for a cadastral analysis panel: the group's visibility and caption, two
 * dates left null when unset, a selection value, and captions and flags for two buttons.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class InicializaAnaliseCadastralModel
    {
        public bool GrpAnaliseCadastralVisivel { get; set; }
        public string GrpAnaliseCadastralTexto { get; set; }
        public DateTime? DbedtDataEnvio { get; set; }
        public string CbbAprFinanciamento { get; set; }
        public DateTime? DbedtDataAprFin { get; set; }
        public string BtnEnvioAnaliseTexto { get; set; }
        public bool BtnEnvioAnaliseHabilitado { get; set; }
        public bool BtnResetFandiVisivel { get; set; }
        public bool BtnResetFandiHabilitado { get; set; }
    }
}
