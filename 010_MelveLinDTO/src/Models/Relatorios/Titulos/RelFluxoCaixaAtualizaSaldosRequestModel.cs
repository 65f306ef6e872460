/*
 * Puts the bank and cash balance request fields in one object. Every field of
 * RelFluxoCaixaAtualizaSaldosBancosRequestModel and RelFluxoCaixaAtualizaSaldosCaixasRequestModel
 * appears here with the same name and type. As in those two types, SelecionaBancosEnum is an
 * EnumAtivoInativoTodos while SelecionaCaixasEnum stays a string.
 */
using MelveLin.DTO.Enums;

namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class RelFluxoCaixaAtualizaSaldosRequestModel
    {
        public string[] EmpresasRevendas { get; set; }
        public DataPeriodoInicioFimModel DatasPeriodo { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string SelecionaCaixasEnum { get; set; }
        public bool ManterSaldoAtualCaixa { get; set; }
        public bool Arredondamento { get; set; }
        public string[] Caixas { get; set; }
        public bool SubtraiValorRemessaPgto { get; set; }
        public bool ConsiderarSaldoBancoIndependente { get; set; }
        public EnumAtivoInativoTodos SelecionaBancosEnum { get; set; }
        public bool MostrarSaldoInicial { get; set; }
        public int[] Bancos { get; set; }
    }
}
