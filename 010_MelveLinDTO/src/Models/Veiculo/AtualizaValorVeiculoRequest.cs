/*
 * Pairs a vehicle-value update request with a result. The request carries vehicle identity, client
 * and pricing settings. The result holds only three nullable amounts: freight, insurance and
 * vehicle value.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class AtualizaValorVeiculoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Veiculo { get; set; }
        public char? Edicao { get; set; }
        public int AnoModelo { get; set; }
        public string Chassi { get; set; }
        public string Modelo { get; set; }
        /// <summary>
        /// Unlike the nullable Edicao, NovoUsado is a plain char, so an omitted value arrives as
        /// '\0' rather than null.
        /// </summary>
        public char NovoUsado { get; set; }
        public int Cliente { get; set; }
        public decimal? ValFrete { get; set; }
        public decimal? ValSeguro { get; set; }
        public decimal? ValVeiculo { get; set; }
        public string TransacaoPrecificacao { get; set; }
        public int TributacaoPrecificacao { get; set; }
        public int CodigoFiscalPrecificacao { get; set; }
        public bool UsaPrecificacao { get; set; }
    }

    public class AtualizaValorVeiculoResult
    {
        public decimal? ValFrete { get; set; }
        public decimal? ValSeguro { get; set; }
        public decimal? ValVeiculo { get; set; }
    }
}
