/*
 * Recalculates stock quantities and balances. BuscaCustoOriginal reads an item's stored average
 * cost from the movement of an original operation and prorates it to a requested quantity. The
 * static helpers prepare a run: one blocks a whole-stock run while users are logged in and then
 * flags the session, one resolves the typed item code to an item id, and one builds the list of
 * item ids to process from that id.
 */
namespace MelveLin.Pecas.Modulos
{
    using Dapper;
    using MelveLin.DTO.Models.Pecas;
    using MelveLin.ExceptionManager;
    using MelveLin.Geral;
    using MelveLin.Geral.Modulos;
    using MelveLin.Infra.Modulos;
    using System.Collections.Generic;
    public partial class ApuraQtdESaldosEstoqueModulo : BaseModulo
    {
        public double BuscaCustoOriginal(int empresa, int revenda, int? operacaoOrig, int itemEstoque, double quantidade)
        {
            double vlCustoMedio = 0;

            string query = @"select FMI.VAL_CUSTO_MEDIO ValCustoMedio, FMI.QUANTIDADE Quantidade
                  from   FAT_MOVIMENTO_ITEM FMI, FAT_MOVIMENTO_CAPA FMC 
                    where  FMC.EMPRESA = :empresa
                  and    FMC.REVENDA = :revenda
                  and    FMC.FATOPERACAO =  :operacaoOrig
                  and    FMC.EMPRESA = FMI.EMPRESA 
                  and    FMC.REVENDA = FMI.REVENDA 
                  and    FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO 
                  and    FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                  and    FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL 
                  and    FMC.CONTADOR = FMI.CONTADOR 
                  and    FMI.ITEM_ESTOQUE = :itemEstoque ";

            var responseRetorno = DbContext.Obter<BuscaCustoOriginalModel>(query, new
            {
                empresa,
                revenda,
                operacaoOrig,
                itemEstoque
            });

            // When the query finds no row, the cost stays 0.
            if (responseRetorno != null)
            {
                // Prorates only when fewer units are requested than the stored movement holds;
                // e.g. cost 100 for 4 units with 1 requested gives 100 / 4 * 1 = 25, while
                // requesting 4 or more returns the full 100.
                if (quantidade < responseRetorno.Quantidade)
                {
                    vlCustoMedio = (double)responseRetorno.ValCustoMedio.GetValueOrDefault() / responseRetorno.Quantidade * quantidade;
                }
                else
                {
                    vlCustoMedio = (double)responseRetorno.ValCustoMedio.GetValueOrDefault();
                }
            }

            return vlCustoMedio;
        }

        private static void VerificaAlteraAcertaEstoque(ExecutarApuraQtdESaldosEstoqueRequest request, GerSessaoUsuarioModulo gerSessaoUsuarioModulo)
        {
            // Because && binds tighter than ||, this matches option 6 with the whole-stock box
            // checked, or option 7 with the whole-third-party-stock box checked.
            if (request.OpcoesExecucao == 6 && request.CkbExecutarTodoEstoque == 'S' || request.OpcoesExecucao == 7 && request.CkbExecutarTodoEstoqueTerceiros == 'S')
            {
                long quantidadeUsuarios = gerSessaoUsuarioModulo.RetornaTotalUsuarios(request.Empresa, request.Revenda, request.Usuario);
                // Any counted user aborts the run with status 412 before the session flag is
                // changed.
                if (quantidadeUsuarios > 0)
                {
                    throw new BeltaroException($"Existe(m) ({quantidadeUsuarios}) usuário(s) logado(s) no sistema. O processo não será executado.", null, 412);
                }

                // Marks the active session with 'S', using session id 0 when the request has none.
                gerSessaoUsuarioModulo.AlteraAcertaEstoque('S', request.IdSessaoAtiva.GetValueOrDefault(0));
            }
        }


        private static List<int> ObterListaItemEstoque(ExecutarApuraQtdESaldosEstoqueRequest request,
            PecItemRevendaModulo pecItemRevendaModulo, int? itemEstoque)
        {
            // 'S' passes null to fetch every item of the company and dealership; otherwise the
            // resolved id is passed, or 0 when none was resolved.
            return request.CkbExecutarTodoEstoque == 'S'
            ? pecItemRevendaModulo.RetornaListaItemEstoque(request.Empresa, request.Revenda, null)
            : pecItemRevendaModulo.RetornaListaItemEstoque(request.Empresa, request.Revenda, itemEstoque.GetValueOrDefault());
        }
        private static int? BuscaItemEstoque(ExecutarApuraQtdESaldosEstoqueRequest request, PecItemEstoqueModulo pecItemEstoqueModulo)
        {
            int? itemEstoque = null;
            // A null or empty code yields null, meaning no single item was chosen.
            if (!string.IsNullOrEmpty(request.CodigoItem))
            {
                itemEstoque = pecItemEstoqueModulo.RetornaItemEstoque(request.Empresa, request.CodigoItem, null);

                if (itemEstoque is null)
                {
                    throw new BeltaroException("Item informado não existe!", null, 412);
                }
            }

            return itemEstoque;
        }

    }
}
