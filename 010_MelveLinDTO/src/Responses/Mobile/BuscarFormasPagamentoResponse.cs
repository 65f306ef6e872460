/*
 * Payment-form listing that puts the available forms next to the forms already selected. It also
 * carries integer totals and a RespostaResponse status.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile
{
    public class BuscarFormasPagamentoResponse
    {
        public Int32 ValorItens { get; set; }
        public Boolean PossuiAdiantamento { get; set; }
        public RespostaResponse Resposta { get; set; }
        public Int32 Pagamentos { get; set; }
        /// <summary>
        /// Diferenca is stored as given; this class does not compute it from ValorItens and
        /// Pagamentos.
        /// </summary>
        public Int32 Diferenca { get; set; }
        public List<FormasDisponiveisResponse> FormasDisponiveis { get; set; }
        public List<FormasSelecionadasResponse> FormasSelecionadas { get; set; }
    }
}
