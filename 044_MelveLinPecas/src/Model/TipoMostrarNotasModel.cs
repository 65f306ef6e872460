/*
 * Code and description pair for the TipoMostrarNotas options, plus a wrapper with the option list
 * and a default code.
 */
using System.Collections.Generic;

namespace MelveLin.Pecas.Model
{
    public class TipoMostrarNotasModel
    {
        public char Codigo { get; set; }
        public string Descricao { get; set; }
    }

    public class OpcoesTipoMostrarNotasModel
    {
        public char CodigoDefault { get; set; }
        public List<TipoMostrarNotasModel> ListaOpcoes { get; set; }
    }
}
