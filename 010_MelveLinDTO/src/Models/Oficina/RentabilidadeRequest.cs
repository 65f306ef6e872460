/*
 * Request DTO for a rentabilidade query. It identifies an orcamento and a client, holds four
 * checkbox flags, and carries the piece items of the orcamento.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class RentabilidadeRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int Orcamento { get; set; }
        public int CodigoCliente { get; set; }
        public bool CheckBoxExterna { get; set; }
        public bool CheckBoxInterna { get; set; }
        public bool CheckBoxRevisao { get; set; }
        public bool CheckBoxGarantia { get; set; }
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public List<PecasOrcamentoModel> Pecas { get; set; } = new List<PecasOrcamentoModel>();
    }
}
