using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Aggregate wrapper for the expense query. Totals and averages are nullable, so an empty
    /// result can leave them unset rather than zero.
    /// </summary>
    public class ConsultaDespesasVeiculosTotalMediaModel
    {
        public decimal? TotalValReceitas { get; set; }
        public decimal? TotalValDespesas { get; set; }
        public decimal? TotalValCompra { get; set; }
        public decimal? TotalValCorrecao { get; set; }
        public int? TotalLinhas { get; set; }
        public decimal? MediaValReceitas { get; set; }
        public decimal? MediaValDespesas { get; set; }
        public decimal? MediaValCompra { get; set; }
        public decimal? MediaValCorrecao { get; set; }
        /// <summary>
        /// The per-vehicle rows that the totals and averages above summarise.
        /// </summary>
        public List<ConsultaDespesasVeiculosModel> ConsultaDespesasVeiculos { get; set; }
    }

    /// <summary>
    /// One vehicle row of the cost and revenue report. The Range and MaxLength attributes limit
    /// only what DataAnnotations validation checks, not what the database may hold.
    /// </summary>
    public class ConsultaDespesasVeiculosModel
    {
        [MaxLength(40)]
        public string NomeFantasia { get; set; }

        /// <summary>
        /// A Range of 0 to 999999 allows at most six digits. Negative values fail validation.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int? Empresa { get; set; }

        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int? RevendaOrigem { get; set; }

        [MaxLength(20)]
        public string Veiculo { get; set; }

        [MaxLength(100)]
        public string DesModelo { get; set; }

        /// <summary>
        /// A Range of 0 to 9999 checks digit count only, so a value such as 0 still passes as a
        /// year.
        /// </summary>
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int? AnoFabricacao { get; set; }

        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int? AnoModelo { get; set; }

        /// <summary>
        /// Seven characters is the longest plate this field accepts under validation.
        /// </summary>
        [MaxLength(7)]
        public string Placa { get; set; }

        /// <summary>
        /// Seventeen characters is the longest chassis value accepted.
        /// </summary>
        [MaxLength(17)]
        public string Chassi { get; set; }

        [MaxLength(40)]
        public string DesCor { get; set; }

        public char? Combustivel { get; set; }

        public int? Portas { get; set; }

        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int? Familia { get; set; }

        [MaxLength(30)]
        public string DesFamilia { get; set; }

        [MaxLength(4)]
        public string Marca { get; set; }

        public DateTime? DtaCompra { get; set; }

        public DateTime? DtaVenda { get; set; }

        public char? TipoVenda { get; set; }

        public decimal? ValPresenteVenda { get; set; }

        public decimal? PrecoConcessionaria { get; set; }

        [MaxLength(2)]
        public string Situacao { get; set; }

        [MaxLength(20)]
        public string Modelo { get; set; }

        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int? Departamento { get; set; }

        public char? NovoUsado { get; set; }

        public decimal? ValCompra { get; set; }

        public decimal? ValCorrecao { get; set; }

        /// <summary>
        /// The QtdDias Ini/Fim pairs below give day bounds per colour band for stock age. They are
        /// carried as data and are not checked for order here.
        /// </summary>
        public char? TempoEstoqueDif { get; set; }

        public int? QtdDiasIniCinza { get; set; }

        public int? QtdDiasIniPreto { get; set; }

        public int? QtdDiasIniVerde { get; set; }

        public int? QtdDiasIniAzul { get; set; }

        public int? QtdDiasIniVermelho { get; set; }

        public int? QtdDiasFimVerde { get; set; }

        public int? QtdDiasFimAzul { get; set; }

        public int? QtdDiasFimVermelho { get; set; }

        public int? QtdDiasFimCinza { get; set; }

        public int? QtdDiasFimPreto { get; set; }

        /// <summary>
        /// Days in stock, set by whoever fills the model and never derived in this class.
        /// </summary>
        public int? DiasEstoque { get; set; }
        
        public string TempoEstoque { get; set; }
        
        public decimal? ValReceitas { get; set; }
        
        public decimal? ValDespesas { get; set; }

        public decimal? ValTotal { get; set; }
    }
}
