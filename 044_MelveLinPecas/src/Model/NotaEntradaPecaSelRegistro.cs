/*
 * Search-selection record for incoming piece invoices, adding Empresa, Revenda and an optional
 * DataInicio to DataFim range to BuscaSelRegistro.
 */
using System;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Model
{
    public class NotaEntradaPecaSelRegistro : BuscaSelRegistro
    {        
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
    }
}
