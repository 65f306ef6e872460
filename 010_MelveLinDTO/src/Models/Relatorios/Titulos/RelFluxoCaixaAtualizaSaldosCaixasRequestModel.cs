/*
 * The cash counterpart of the bank request. Caixas ids are strings, and SelecionaCaixasEnum is a
 * string rather than an enum type, so the compiler does not limit its values.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class RelFluxoCaixaAtualizaSaldosCaixasRequestModel
    {
        public DataPeriodoInicioFimModel DatasPeriodo { get; set; }
        public string[] Caixas { get; set; }
        public string[] EmpresasRevendas { get; set; }
        public bool ManterSaldoAtualCaixa { get; set; }
        public bool Arredondamento { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string SelecionaCaixasEnum { get; set; }
    }
}
