/*
 * Holds the initial state of the screen controls: the three enabled flags start true, and the two
 * dates start null until set.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    public class MovimentacaoFinanceiraInicializaModel
    {
        public string LblTituloTexto { get; set; }
        public string DepClienteTexto { get; set; }
        public bool RgVencimentoHabilitado { get; set; } = true;
        public bool DpDtEmiIniHabilitado { get; set; } = true;
        public bool DpDtEmiFimHabilitado { get; set; } = true;
        public DateTime? DpDtEmiIniData { get; set; }
        public DateTime? DpDtEmiFimData { get; set; }
    }
}
