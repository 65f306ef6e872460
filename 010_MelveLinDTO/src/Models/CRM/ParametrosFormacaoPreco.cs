/*
 * Defines inputs and outputs for vehicle price formation: edition choices with a display label,
 * model prices, and parameter sets for subtotal and total sums. Only EdicaoModel has logic, a
 * label that falls back to text built from its Value.
 */
using MelveLin.DTO.Models.Veiculo;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class EdicaoModel
    {
        [Required]
        public Value Value { get; set; }

        internal string _label;
        [Required]
        public string Label
        {
            // On the first read with no label set, this builds and caches one from Value: Edicao
            // 'A' and AnoModelo 2020 give "A - 2020", and null parts give " - ". Value must be
            // non-null at that point. The cached text survives later changes to Value, and setting
            // null or empty makes it rebuild.
            get {
                if (string.IsNullOrEmpty(_label)) {
                    _label = Value.Edicao + " - " + Value.AnoModelo;
                }
                return _label;
            }
            set { _label = value; }
        }
    }

    public class Value
    {
        public char? Edicao { get; set; }
        public int? AnoModelo { get; set; }
    }

    public class ValorModelo
    {
        public double? PrecoModelo { get; set; }
        public decimal? PrecoEdicao { get; set; }
        public decimal? PrecoConcessionaria { get; set; }
        public char? NovoUsado { get; set; }
    }

    public class ParametrosSomaSubTotal<T> where T : class
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public decimal? ValorBase { get; set; }
        public List<ParametrosOpcionaisModel> Opcionais { get; set; }
        public List<T> Acessorios { get; set; }
    }

    public class ResultadoSomaSubTotal
    {
        public decimal SubTotal;
    }

    public class ParametrosSomaTotal
    {
        public decimal? SubTotal { get; set; }
        public decimal? ValorDesconto { get; set; }
        public decimal? ValorFrete { get; set; }
        public decimal? ValorSeguro { get; set; }
        public decimal? ValorBonus { get; set; }
        public decimal? ValorAcessorio { get; set; }
    }
}
