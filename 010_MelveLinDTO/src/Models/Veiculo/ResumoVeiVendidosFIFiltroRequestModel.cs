/*
 * Filter set for the sold-vehicles FI summary: Empresa, Revenda and Usuario, optional return-type
 * lists, four optional date ranges, single-char option flags and free-text selections. Each flag
 * is a char checked by a RegularExpression attribute. Each flag starts with the default set by its
 * initializer, so a caller that omits it gets that value.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ResumoVeiVendidosFIFiltroRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }

        /// <summary>
        /// Null and an empty list are distinct values for these two lists.
        /// </summary>
        public List<string>? TipoRetorno { get; set; }
        public List<string>? TipoRetornoFinanciamento { get; set; }

        /// <summary>
        /// Each range is a pair of nullable bounds, and either end may be null on its own.
        /// </summary>
        public DateTime? DtaNotaVendaVeiculoIni { get; set; }
        public DateTime? DtaNotaVendaVeiculoFim { get; set; }

        public DateTime? DtaNotVendaDiretaIni { get; set; }
        public DateTime? DtaNotVendaDiretaFim { get; set; }

        public DateTime? DtaLancamentoFIIni { get; set; }
        public DateTime? DtaLancamentoFIFim { get; set; }

        public DateTime? DtaVencimentoFIIni { get; set; }
        public DateTime? DtaVencimentoFIFim { get; set; }

        /// <summary>
        /// The pattern must match the whole value, so only an uppercase S or N passes. A value such
        /// as 's' or 'X' fails validation.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: 'S' -> Checked ou 'N' -> UnChecked")]
        public char ConcatenarLinhas { get; set; } = 'N';

        /// <summary>
        /// This flag accepts only N or O and defaults to N.
        /// </summary>
        [RegularExpression("[NO]", ErrorMessage = "Valores possíveis: 'N' -> Nota Fiscal ou 'O' -> Origem Venda")]
        public char ConsiderarRevenda { get; set; } = 'N';

        [RegularExpression("[NAT]", ErrorMessage = "Valores possíveis: 'N' -> Normal ou 'A' -> Agregados ou 'T' -> Todos")]
        public char TipoVendedores { get; set; } = 'T';

        [RegularExpression("[AIT]", ErrorMessage = "Valores possíveis: 'A' -> Ativo ou 'I' -> Inativo ou 'T' -> Todos")]
        public char PesquisarVendedores { get; set; } = 'T';

        /// <summary>
        /// This flag accepts one of A, F, C, P, M or T and defaults to T.
        /// </summary>
        [RegularExpression("[AFCPMT]", ErrorMessage = "Valores possíveis: 'A' -> Aberto ou 'F' -> Fechado ou 'C' -> Cancelado ou 'P' -> Pendente ou 'M' -> Baixado ou 'T' -> Todos")]
        public char Situacao { get; set; } = 'T';

        [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: 'S' -> Sim ou 'N' -> Não")]
        public char TipoFrotista { get; set; } = 'N';

        [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: 'S' -> Sim ou 'N' -> Não")]
        public char TipoDireta { get; set; } = 'N';

        [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: 'S' -> Sim ou 'N' -> Não")]
        public char TipoNormal { get; set; } = 'N';

        [RegularExpression("[NUT]", ErrorMessage = "Valores possíveis: 'N' -> Novo ou 'U' -> Usado ou 'T' -> Todos")]
        public char NovoUsado { get; set; } = 'T';

        /// <summary>
        /// These five selections are plain strings with no validation attribute, so their content
        /// is not checked here.
        /// </summary>
        public string? Departamento { get; set; }
        public string? Vendedores { get; set; }
        public string? ContasReceitasDespesasFI { get; set; }
        public string? PrestadorServico { get; set; }
        public string? EmpresaRevenda { get; set; }
    }
}
