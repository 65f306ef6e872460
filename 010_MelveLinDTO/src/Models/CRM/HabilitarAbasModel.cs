/*
 * Defines two independent flag sets for an attendance screen, HabilitarAbasModel and
 * BloquearAbasModel. Each is a list of properties named with prefixes such as Tst, Btn, Db and Rg,
 * with no logic. Every HabilitarAbasModel member except the two BtnConcluirSair members also
 * appears in BloquearAbasModel under the same name. BloquearAbasModel adds test-drive controls,
 * DbMarca, PgcHistoricoClientesFluxo and PrimeiroAcesso. Setting a flag on an instance of one
 * class has no effect on an instance of the other.
 */
namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Every member is a bool except BtnConcluirSairLabel, a string, which lets the producer send a
    /// label together with BtnConcluirSairEnabled.
    /// </summary>
    public class HabilitarAbasModel
    {
        // Nova Comunicação
        public bool TstRegsitar { get; set; }

        // Cliente/Condutor
        public bool TstInteresse { get; set; }
        public bool TstQuestionario { get; set; }
        public bool TstTestDrive { get; set; }
        public bool TstNegociacao { get; set; }
        public bool BtnIncluirInteresse { get; set; }
        public bool BtnAlterarInteresse { get; set; }
        public bool BtnExcluirInteresse { get; set; }
        public bool DbOrigemTrafego { get; set; }
        public bool DbSubTipoTrafego { get; set; }
        public bool BtnResponder { get; set; }
        public bool BtnIncluirAvaliacao { get; set; }
        public bool DbQuestionario1 { get; set; }
        public bool DbQuestionario2 { get; set; }

        // Negociação Opcoes Compra
        public bool BtnIncluirProposta { get; set; }
        public bool BtnFormacaoPreco { get; set; }
        public bool BtnDuplicarAtendimento { get; set; }

        // Vendas Diretas
        public bool ExcluirTestDrive1 { get; set; }

        // Controle de Atendimento
        public bool RgInteresseCliente { get; set; }
        public bool BtnRegistrarAtendimento { get; set; }
        public bool BtnAlterar { get; set; }
        public bool BtnConcluirSairEnabled { get; set; }
        public string BtnConcluirSairLabel { get; set; }

        // Questionários
        public bool RgSelecionarQuestionario { get; set; }
    }

    /// <summary>
    /// Shares most member names with HabilitarAbasModel, but it has no BtnConcluirSair members and
    /// adds BtnGravarTD, RgpOpcaoTD, DbModeloTD1, DbModeloTD2, DbMarca, PgcHistoricoClientesFluxo
    /// and PrimeiroAcesso.
    /// </summary>
    public class BloquearAbasModel
    {
        // Cliente/Condutor
        public bool BtnIncluirInteresse { get; set; }
        public bool BtnAlterarInteresse { get; set; }
        public bool BtnExcluirInteresse { get; set; }
        public bool DbOrigemTrafego { get; set; }
        public bool DbSubTipoTrafego { get; set; }
        public bool BtnResponder { get; set; }
        public bool BtnIncluirAvaliacao { get; set; }
        public bool DbQuestionario1 { get; set; }
        public bool DbQuestionario2 { get; set; }

        // Negociação Opcoes Compra
        public bool BtnIncluirProposta { get; set; }
        public bool BtnFormacaoPreco { get; set; }
        public bool BtnDuplicarAtendimento { get; set; }

        // Nova Comunicacao
        public bool TstRegsitar { get; set; }
        public bool BtnGravarTD { get; set; }
        public bool RgpOpcaoTD { get; set; }
        public bool DbModeloTD1 { get; set; }
        public bool DbMarca { get; set; }
        public bool DbModeloTD2 { get; set; }

        // Venda Direta
        public bool ExcluirTestDrive1 { get; set; }

        // Controle de Atendimento
        public bool RgInteresseCliente { get; set; }
        public bool TstInteresse { get; set; }
        public bool TstQuestionario { get; set; }
        public bool TstTestDrive { get; set; }
        public bool TstNegociacao { get; set; }
        public bool BtnRegistrarAtendimento { get; set; }
        public bool BtnAlterar { get; set; }
        public bool PgcHistoricoClientesFluxo { get; set; }
        /// <summary>
        /// Grouped with the control flags but not named with a control prefix; like the rest, it
        /// defaults to false.
        /// </summary>
        public bool PrimeiroAcesso { get; set; }

        // Questionários
        public bool RgSelecionarQuestionario { get; set; }
    }
}
