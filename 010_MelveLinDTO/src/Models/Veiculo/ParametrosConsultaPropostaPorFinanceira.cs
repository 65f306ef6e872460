/*
 * Collects the filters for the proposals-by-finance-company query. Empresa, Revenda and Revendas
 * are marked required, while the dates, note number, client and text filters are optional.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ParametrosConsultaPropostaPorFinanceira
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// Required rejects null and, by default, an empty string, so Revendas must hold at least
        /// one character to pass validation.
        /// </summary>
        [Required]
        public string Revendas { get; set; }

        public DateTime? DataIni { get; set; }

        public DateTime? DataFim { get; set; }

        public int? NumeroNota { get; set; }

        public string Departamento { get; set; }

        public string Caixa { get; set; }

        public string Vendedor { get; set; }

        public string Financeira { get; set; }

        public int? Cliente { get; set; }

        public QuebraOpcoes QuebraOpcoes { get; set; }

        public string Retorno { get; set; }

        public string Plus { get; set; }

        public string Tac { get; set; }

        public string Seguro { get; set; }

        public string StringOrdenacao { get; set; }

        public int OpcaoDataSelecao { get; set; }
    }
}
