/*
 * Carries the supplier selection filter, which holds only a company code.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    public class SelRegistroPecItemFornecedorFiltro
    {        
        public int empresa { get; set; }        
    }
}
