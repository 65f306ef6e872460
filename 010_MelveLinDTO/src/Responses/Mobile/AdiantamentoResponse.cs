/*
 * Flat response row for one advance entry. It carries keys for a title, a description of where the
 * entry came from, and two Double amounts.
 */
using System;

namespace MelveLin.DTO.Responses.Mobile
{
    public class AdiantamentoResponse
    {
        public Int32 Posicao { get; set; }
        public Int32 EmpresaTitulo { get; set; }
        public Int32 RevendaTitulo { get; set; }
        public Int32 Titulo { get; set; }
        public String Duplicata { get; set; }
        public Int32 Origem { get; set; }
        public String DesOrigem { get; set; }
        /// <summary>
        /// Both amounts are Double, so they are binary floating point, and nothing here rounds
        /// them.
        /// </summary>
        public Double Valor { get; set; }
        public Double ValorSelecionado { get; set; }
    }
}
