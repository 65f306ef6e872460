/*
 * Declares parts-parameter reads per company and branch. These cover new-contact settings,
 * price-policy use, markup pricing, the full parameter record by codes or by base identifier, and
 * whether pending items are committed.
 */
using System.Data;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.DTO.Interfaces.Pecas
{
    public interface IPecParametroModulo
    {
        PecParametrosNovoContato GetParametrosNovoContato(int empresa, int revenda);

        bool UsarPoliticaPreco(int empresa, int revenda, int usuario);

        PecParametroPrecoMarkupModel ObterParametrosPrecoMarkup(int pEmpresa, int pRevenda,
            IDbTransaction transaction = null);

        PecParametroModel ObterRegistroPecParametro(int empresa, int revenda, IDbTransaction transaction = null);

        PecParametroModel ObterRegistroPecParametro(PecParametroBaseModel identificadorRegistro, IDbTransaction transaction = null);

        /// <summary>
        /// Besides returning the policy, it can write pUtilizaPoliticaPreco and politicaUnica
        /// through ref, so callers must pass variables. The user defaults to null.
        /// </summary>
        PecParametroPctPolitica ObterPoliticaPreco(int pEmpresa, int pRevenda,
            ref bool? pUtilizaPoliticaPreco, ref int? politicaUnica, int? pUsuario = null,
            IDbTransaction transaction = null);

        bool RetornaComprometeItemPendente(int empresa, int revenda);
    }
}
