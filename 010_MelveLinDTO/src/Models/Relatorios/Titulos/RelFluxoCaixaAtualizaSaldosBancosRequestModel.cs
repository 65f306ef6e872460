/*
 * Request for the bank balance update. It holds the period, the selected EmpresasRevendas as
 * strings, the bank ids, an EnumAtivoInativoTodos selector and several flags. Empresa and Revenda
 * are single ints beside that array.
 */
using MelveLin.DTO.Enums;

namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class RelFluxoCaixaAtualizaSaldosBancosRequestModel
    {
        public DataPeriodoInicioFimModel DatasPeriodo { get; set; }
        public string[] EmpresasRevendas { get; set; }
        public int[] Bancos { get; set; }
        public bool SubtraiValorRemessaPgto { get; set; }
        public bool ConsiderarSaldoBancoIndependente { get; set; }
        public EnumAtivoInativoTodos SelecionaBancosEnum { get; set; }
        public bool MostrarSaldoInicial { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public bool Arredondamento { get; set; }
    }
}
