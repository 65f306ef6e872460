/*
 * Flat set of booleans that tells a client which controls on the evaluation screen are enabled or
 * visible, plus nullable department and seller codes. Every bool defaults to false, so any flag
 * the producer does not set reads as disabled or hidden.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ObterInputVisiveisCompletaResult
    {
        /// <summary>
        /// These Funcao flags are named only by a number. Like the other flags, each stays false
        /// unless the producer sets it.
        /// </summary>
        public bool Funcao552 { get; set; }
        public bool Funcao553 { get; set; }
        public bool Funcao284 { get; set; }
        public bool Funcao699 { get; set; }
        public bool Funcao256 { get; set; }
        public bool CampoValidadeEnabled { get; set; }
        /// <summary>
        /// Some controls have separate Enabled and Visible flags, so a button can be shown and
        /// still be disabled.
        /// </summary>
        public bool BtnConcluirEnabled { get; set; }
        public bool BtnConcluirVisible { get; set; }
        public bool BotaoProspectEnabled { get; set; }
        public bool BotaoAprovarEnabled { get; set; }
        public bool BotaoAprovarVisible { get; set; }
        public bool BotaoReabrirEnabled { get; set; }
        public bool BotaoConsultaVeiculoDrabetixVisible { get; set; }
        public bool ValorAvaliacaoEnabled { get; set; }
        public bool ValorAvaliacaoVisible { get; set; }
        public bool BotaoImprimirEnabled { get; set; }
        public bool CheckBoxSomenteModeloComCodigoFipeEnabled { get; set; }
        public bool CheckBoxElegivelRenaultVisible { get; set; }
        public bool AbaVMotors { get; set; }
        public bool AbaSelrozo { get; set; }
        public bool UtilizaWebmotors { get; set; }
        public bool OrigemVeiculoVisible { get; set; }
        public bool CheckBoxChaveReservaVisible { get; set; }
        public bool CheckBoxManuaisVisible { get; set; }
        public bool CheckBoxRevisoesVisible { get; set; }
        public bool CheckBoxAlienadoVisible { get; set; }
        public bool CheckBoxRepasseVisible { get; set; }
        public bool DtaGarantiaVisible { get; set; }
        /// <summary>
        /// These are nullable ints, so an absent code is null rather than 0. The bools above have
        /// no way to mark a value as absent.
        /// </summary>
        public int? DepartamentoUsuario { get; set; }
        public int? VendedorUsuario { get; set; }
    }
}
