/*
 * Bundles price, tax bases, loyalty and discount inputs for a cost calculation.
 */
namespace MelveLin.DTO.Models.Pecas {
    public class ParamCustoFidelModel {
        public decimal PrecoAVista { get; set; }
        public double AliquotaIPI { get; set; }
        public double BasePIS { get; set; }
        public double BaseCofins { get; set; }
        public double Fidelidade { get; set; }
        /// <summary>
        /// Starts at -1 rather than 0 when not assigned, while the strings below start empty, not
        /// null.
        /// </summary>
        public decimal ValorFidelidade { get; set; } = -1;
        public string GrupoDesconto { get; set; } = "";
        public string Marca { get; set; } = "";
        public double AjusteBahia { get; set; }
        public double AjusteSaoPaulo { get; set; }
        public decimal PctDesconto { get; set; }
        public decimal PctDescontoMonofasicas { get; set; }
        /// <summary>
        /// Starts at 'x' when not assigned.
        /// </summary>
        public char OpcaoCustoReposicao { get; set; } = 'x';
        public double PercLote { get; set; }
    }
}
