using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Numbering starts at 1, so a default value of 0 matches no named member.
    /// </summary>
    public enum QuebraOpcoes
    {
        DiaUtil = 1,
        MesUtil,
        DiaCorrido,
        MesCorrido,
        Nenhuma,
        // The breaks the proposal-by-finance query switches on, with the numbers of Models/Veiculo/QuebraOpcoes.cs.
        Departamento = 0,
        Caixa = 1,
        Financeira = 2,
        Vendedor = 3,
        SemQuebra = 4
    }

    public class ParametrosConsultaPropostaPorFinanceira
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// Revendas is a string list kept separate from the single Revenda number.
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

        /// <summary>
        /// Not required. Left unset, it stays 0, which lies outside the defined options.
        /// </summary>
        public QuebraOpcoes QuebraOpcoes { get; set; }

        public string Retorno { get; set; }

        public string Plus { get; set; }

        public string Tac { get; set; }

        public string Seguro { get; set; }

        public string StringOrdenacao { get; set; }

        public int OpcaoDataSelecao { get; set; }
    }
}
