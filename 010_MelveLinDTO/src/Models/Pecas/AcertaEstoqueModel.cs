/*
 * Carries the options for one stock-adjustment run: who runs it, the period, a set of on/off
 * switches, and which item to process. Nothing here is validated.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class AcertaEstoqueModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Usuario { get; set; }

        public string LoginUsuario { get; set; }

        public string Espelhado { get; set; }

        public string HabilitaMonitor { get; set; }

        /// <summary>
        /// DataProcessamento is a DateTime, while DataInicial and DataFinal are plain strings, so
        /// their format is not checked here.
        /// </summary>
        public DateTime DataProcessamento { get; set; }

        public string DataInicial { get; set; }

        public string DataFinal { get; set; }

        public bool MostraNegativo { get; set; }

        public bool Comprometido { get; set; }

        public bool AtualizaSaldos { get; set; }

        public bool AtualizaDemandas { get; set; }

        /// <summary>
        /// A single string, so if it lists several transactions, they are packed into one value.
        /// </summary>
        public string TransacoesDesconsiderar { get; set; }

        public bool CombinadoComPisCofins { get; set; }

        public bool VendaFutura { get; set; }

        public bool EntregaFutura { get; set; }

        public bool Armazem { get; set; }

        public int ItemEstoque { get; set; }

        public bool TodoEstoque { get; set; }
    }
}
