/*
 * Holds simulation parameters: an optional department, the required Uf, and optional client and
 * tax traits.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{

    public class SelPecaPaiParametrosSimulacaoModel
    {
        public int? Departamento { get; set; }
        [Required]
        public string Uf { get; set; }
        public bool? CalculaIcmsRetido { get; set; }

        /// <summary>
        /// True only when UfCalculoIcms and TipoTransacao are non-empty, CategoriaCliente has a
        /// value and CalculaIcmsRetido is true. A null CalculaIcmsRetido counts as false, so
        /// leaving it unset turns the calculation off even when the other fields are filled.
        /// </summary>
        public bool SimulacaoCalculaIcmsRetido => !string.IsNullOrEmpty(UfCalculoIcms) &&
                                                  !string.IsNullOrEmpty(TipoTransacao) &&
                                                  CategoriaCliente.HasValue && CalculaIcmsRetido.GetValueOrDefault(false);
                                                  
        public string UfCalculoIcms { get; set; }
        public int? CategoriaCliente { get; set; }
        public string TipoTransacao { get; set; }
        public bool? ClientePessoaFisica { get; set; }
        public bool? ClienteUsaBaseReduzida { get; set; }
        public bool? ClienteTemInscricaoSuframa { get; set; }
        public double? CargaTributariaMedia { get; set; }
    }
}
