/*
 * List of BuscarVeiculosVeiculoResponse rows with a status and a TotalRegistros count.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile
{
    public class BuscarVeiculosResponse
    {
        public RespostaResponse Resposta { get; set; }
        public List<BuscarVeiculosVeiculoResponse> Veiculos { get; set; }
        /// <summary>
        /// Set separately from the Veiculos list, so it need not equal the list's length.
        /// </summary>
        public int TotalRegistros { get; set; }
    }
}
