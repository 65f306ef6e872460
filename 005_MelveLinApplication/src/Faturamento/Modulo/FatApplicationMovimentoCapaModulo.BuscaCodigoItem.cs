/*
 * Resolves the stock item code for a movement item: when the origin transaction's subtype is 'T',
 * the code is mapped through the transfer item lookup to a stock item; otherwise the given code is
 * returned unchanged.
 */
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using System;

namespace MelveLin.Application.Faturamento.Modulo
{
    public partial class FatApplicationMovimentoCapaModulo : BaseModulo    
    {     
        public int BuscaCodigoItem(int empresa, int revenda, int codigo, string transacaoOrigem)
        {
            // Fallback result, kept whenever any lookup step yields nothing usable.
            int codItemEstoque = codigo;

            if ((int?)new FatTipoTransacaoModulo().ObterRegistroFatTipoTransacao(transacaoOrigem).SubtipoTransacao == 'T')
            {
                // busca o codigo da peca na revenda atual
                var codItem = new PecItemRevendaModulo().RetornaCodItemTransferencia(empresa, revenda, codigo);
                if (!String.IsNullOrEmpty(codItem))
                {
                    // busca o correspondente do item da revenda atual na revenda atualmente logada
                    int codigoItem = new PecItemEstoqueModulo().RetornaItemEstoque(empresa, codItem).GetValueOrDefault();
                    // A missing stock item defaults to 0 and leaves the original code in place.
                    if (codigoItem > 0)
                    {
                        codItemEstoque = codigoItem;
                    }
                }
            }
            
            return codItemEstoque;
        }
    }
}
