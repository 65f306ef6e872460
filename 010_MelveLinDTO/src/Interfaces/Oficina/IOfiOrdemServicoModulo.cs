/*
 * Declares service-order queries. Summary and detailed StarClass checklist data both come from the
 * same request type. A contact's order number can be read, and a URL can be built for an order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Interfaces.Oficina
{
    public interface IOfiOrdemServicoModulo
    {
        #region Métodos SELECT

        /// <summary>
        /// The summary and detailed reads share InfoCheckListStarClassRequest and a transaction
        /// parameter. Only the result row type differs.
        /// </summary>
        List<InfoCheckListStarClassResumoResponse> ObterDadosResumoCheckListStarClass(
            InfoCheckListStarClassRequest request,
            IDbTransaction transaction = null);


        List<InfoCheckListStarClassAnaliticoResponse>
            ObterDadosAnaliticoCheckListStarClass(
                InfoCheckListStarClassRequest request,
                IDbTransaction transaction = null);

        /// <summary>
        /// Returns int?, so a contact can map to no order number.
        /// </summary>
        int? ObterNroOs(int empresa, int revenda, long contato, IDbTransaction transaction = null);

        #endregion

        #region Obter URL

        /// <summary>
        /// Takes the contact as a string along with its date, unlike the long contact the other
        /// members use. The URL is returned as a string.
        /// </summary>
        string AbreElsaProUrlOs(
            int empresa,
            int revenda,
            string contato,
            DateTime dtaContato);

        #endregion
    }
}
