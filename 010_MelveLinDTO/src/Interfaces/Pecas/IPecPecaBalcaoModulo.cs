/*
 * Declares operations on a contact's counter-part rows. These delete an item's data, read order
 * rows and the highest order, insert rows, and update quantities. Every member accepts an optional
 * transaction.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.DTO.Interfaces.Pecas
{
    public interface IPecPecaBalcaoModulo
    {
        void DeletaDadosPartnetPecPecaBalcao(int empresa, int revenda, long contato, int itemEstoque, IDbTransaction transaction = null);

        /// <summary>
        /// Declared with an explicit public modifier, which interface members already have by
        /// default.
        /// </summary>
        public List<RetornaDadosPecaOrdem> SelecionaOrdemPecPecaBalcao(int empresa, int revenda, long contato, int nroLancamento,
            IDbTransaction transaction = null);

        /// <summary>
        /// Returns the highest order number among the contact's rows as an int.
        /// </summary>
        int SelecionaMaxOrdem(int empresa, int revenda, long contato, IDbTransaction transaction = null);

        void InserePecPecaBalcao(EnvioPecaBalcao request, IDbTransaction transaction = null);

        void AtualizaPecPecaBalcaoQtd(AtualizaPecPecaBalcao request, IDbTransaction transaction = null);
        /// <summary>
        /// Sets the available quantity of one entry, identified by item and entry number, to the
        /// given double.
        /// </summary>
        void AtualizaQtdDisponivel(int empresa, int revenda, long contato, int itemEstoque, int nroLancamento, double qtdDisponivel, IDbTransaction transaction = null);
    }
}
