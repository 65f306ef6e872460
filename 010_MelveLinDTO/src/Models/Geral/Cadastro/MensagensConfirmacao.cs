/*
 * Holds one optional text per category, nearly mirroring the flags of CheckBoxDuplicacaoCadastro:
 * MensagemContas lines up with ContasContabeis, and CaixaReferenciaContabil and
 * BancoReferenciaContabil have no message of their own.
 */
namespace MelveLin.DTO.Models.Geral.Cadastro
{
    public class MensagensConfirmacao
    {
        public string MensagemAliquotas { get; set; }
        public string MensagemBancos { get; set; }
        public string MensagemCodigoFiscalOperacao { get; set; }
        public string MensagemImpressorasFiscais { get; set; }
        public string MensagemObservacaoPadrao { get; set; }
        public string MensagemOrigemPagamento { get; set; }
        public string MensagemReducaoZ { get; set; }
        public string MensagemRefCodFiscalOperacao { get; set; }
        public string MensagemRefCruzadaAliquota { get; set; }
        public string MensagemParametrosPecas { get; set; }
        public string MensagemParametrosOficina { get; set; }
        public string MensagemParametrosVeiculos { get; set; }
        public string MensagemMotivos { get; set; }
        public string MensagemContas { get; set; }
        public string MensagemReferenciaContabil { get; set; }
        /// <summary>
        /// Sits beside MensagemReferenciaContabil in the same message-and-log shape that
        /// RetornoDuplicacaoContabil uses.
        /// </summary>
        public string LogReferenciaContabil { get; set; }
    }
}
