using MelveLin.Utils.Model;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Filter for proposal searches. Nullable members mean "no filter" on that field.
    /// </summary>
    public class ConsultaPropostaRequestModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string EmpresaRevenda { get; set; }
        
        public string Departamentos { get; set; }

        public int? Proposta { get; set; }

        public int PfProposta { get; set; }

        /// <summary>
        /// Validation accepts only a single N, U or T.
        /// </summary>
        [RegularExpression("[NUT]", ErrorMessage = "Valores possíveis: N -> Novo ou U -> Usado / T -> Todas")]
        public char? NovoUsado { get; set; }

        /// <summary>
        /// Validation accepts only a single N, D or T.
        /// </summary>
        [RegularExpression("[NDT]", ErrorMessage = "Valores possíveis: N -> Novo / D -> Usado / T -> Todas")]
        public char? TipoVenda { get; set; }

        public DateTime? DataPropostaIni { get; set; }

        public DateTime? DataPropostaFim { get; set; }

        public DateTime? DataVendaIni { get; set; }

        public DateTime? DataVendaFim { get; set; }
        
        /// <summary>
        /// Initialised so the situation filter is never null after construction. Every flag starts
        /// out false.
        /// </summary>
        [MergeObject]
        public SituacaoPropostaModel SituacaoProposta { get; set; } = new SituacaoPropostaModel();
    }
}
