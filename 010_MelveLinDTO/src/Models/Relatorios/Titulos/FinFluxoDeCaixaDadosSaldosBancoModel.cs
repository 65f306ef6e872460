namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FinFluxoDeCaixaDadosSaldosBancoModel
    {
        public int? TotalSaldo { get; set; }
        public int Banco { get; set; }
        public DateTime DataBanco { get; set; }
        public string Nome { get; set; }
        public int ValorRemessa { get; set; }
    }
}
