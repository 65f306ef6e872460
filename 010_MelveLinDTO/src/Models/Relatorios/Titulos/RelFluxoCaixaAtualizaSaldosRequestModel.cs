namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class RelFluxoCaixaAtualizaSaldosRequestModel
    {
        public int EmpresasRevendas { get; set; }
        public DateTime DatasPeriodo { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string SelecionaCaixasEnum { get; set; }
        public string ManterSaldoAtualCaixa { get; set; }
        public string Arredondamento { get; set; }
        public string Caixas { get; set; }
        public string SubtraiValorRemessaPgto { get; set; }
        public string ConsiderarSaldoBancoIndependente { get; set; }
        public string SelecionaBancosEnum { get; set; }
        public string MostrarSaldoInicial { get; set; }
        public string Bancos { get; set; }
    }
}
