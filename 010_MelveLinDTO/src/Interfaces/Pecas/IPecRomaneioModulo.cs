/*
 * Declares packing-list record operations: create, list by contact, and two alterations. One
 * alteration works from a model plus its base identifier, the other from key fields. All of them
 * accept an optional transaction.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.DTO.Interfaces.Pecas
{
    public interface IPecRomaneioModulo
    {
        string CriaRegistroPecRomaneio(PecRomaneioModel registro, IDbTransaction dbTransaction=null);
        List<PecRomaneioModel> ObterListaRegistroPecRomaneio(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null);
        string AlteraRegistroPecRomaneio(PecRomaneioModel registro, PecRomaneioBaseModel identificadorRegistro, IDbTransaction dbTransaction = null);
        /// <summary>
        /// Key-field overload: nroLancamento is nullable, situacao is a single char, and a second
        /// packing-list number comes in romaneioNovo.
        /// </summary>
        void AlteraRegistroPecRomaneio(
            int empresa,
            int revenda,
            long romaneio,
            long contato,
            int? nroLancamento,
            int itemEstoque,
            char situacao,
            long romaneioNovo,
            IDbTransaction dbTransaction = null);
    }
}
