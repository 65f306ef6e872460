/*
 * Holds the filter criteria for a vehicle cost query. These are company and branch, the user, text
 * filters (code, plate, chassis, model, colour, department, optionals, packages), year and value
 * ranges, situation and photo checks, a date range and a costing formula. The only validation rule
 * is the pattern on NovoUsado.
 */
using MelveLin.DTO.Models.Geral;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ConsultaCustoVeiculoRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public bool UsaPrecoPacote { get; set; }
        public bool UsaPrecoEdicao { get; set; }

        public int Usuario { get; set; }
        public string Codigo { get; set; }
        public string Placa { get; set; }
        public string Chassi { get; set; }
        public string Modelo { get; set; }
        public string Cor { get; set; }
        public string Departamento { get; set; }
        /// <summary>
        /// The DataAnnotations pattern must match the whole value, so only N, U or T pass. A null
        /// value passes, because the attribute skips null.
        /// </summary>
        [RegularExpression("[NUT]", ErrorMessage = "Valores possíveis 'N = Novo / U = Usado / T = Todos'")]
        public char? NovoUsado { get; set; }
        /// <summary>
        /// Each bound is nullable, so the caller can leave either end of the range unset.
        /// </summary>
        public int? AnoModeloInicio { get; set; }
        public int? AnoModeloFim { get; set; }
        public double? ValorMin { get; set; }
        public double? ValorMax { get; set; }
        public string Opcionais { get; set; }
        public string Pacotes { get; set; }
        public string EmpresaRevenda { get; set; }
        public string CheckSituacao { get; set; }
        public bool CheckVeiculoSemFoto { get; set; }
        public bool FotoInterna { get; set; }
        public bool FotoLateral { get; set; }
        public bool FotoDocumento { get; set; }
        public bool FotoFrente { get; set; }
        public bool FotoTraseira { get; set; }
        public bool CheckPedidosVeiculos { get; set; }
        public bool CheckVeiculoSemEstoque { get; set; }
        /// <summary>
        /// Like the year and value bounds, both dates are nullable and can be left unset one at a
        /// time.
        /// </summary>
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public string FormulaCusteio { get; set; }
    }
}
