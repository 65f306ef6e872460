/*
 * Extends InfoRevendaModel with an NroOs and a list of OfiPecaOS entries, which is null unless
 * set.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class ImprimirRelacaoPecaRelatorioRequest : InfoRevendaModel
    {
        public int NroOs { get; set; }
        public List<OfiPecaOS> InfoPecas { get; set; }
    }
}
