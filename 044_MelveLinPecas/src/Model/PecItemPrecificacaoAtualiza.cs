/*
 * Bulk public-price update request: one Empresa and Usuario with a list pairing each ItemEstoque
 * with a whole-number PrecoPublico.
 */
using System.Collections.Generic;

namespace MelveLin.Pecas.Model
{
    public class PecItemEstoquePrecificacaoAtualizaRequest
    {
        public int Empresa { get; set; }        
        public int Usuario { get; set; }        
        public List<PecItemEstoquePrecificacao> ItensAtualizacao { get; set; }
    }

    public class PecItemEstoquePrecificacao
    {
        public int ItemEstoque { get; set; }
        public int PrecoPublico { get; set; }
    }
}
