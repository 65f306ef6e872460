/*
 * Carries one boolean per category plus two selection strings, a shape that lines up with the
 * per-category message texts of MensagensConfirmacao. When created without values, every flag is
 * false and both strings are null.
 */
namespace MelveLin.DTO.Models.Geral.Cadastro
{
    public class CheckBoxDuplicacaoCadastro
    {
        public bool Aliquotas     { get; set; }
        public bool Bancos        { get; set; }
        public bool CodigoFiscalOperacao   { get; set; }
        public bool ImpressorasFiscais  { get; set; }
        public bool ObservacaoPadrao { get; set; }
        public bool OrigemPagamento { get; set; }
        public bool ReducaoZ { get; set; }
        public bool RefCodFiscalOperacao { get; set; }
        public bool RefCruzadaAliquota { get; set; }
        public bool ParametrosPecas { get; set; }
        public bool ParametrosOficina { get; set; }
        public bool ParametrosVeiculos { get; set; }
        public bool Motivos { get; set; }
        public bool ContasContabeis { get; set; }
        public bool ReferenciaContabil { get; set; }
        public bool CaixaReferenciaContabil { get; set; }
        public bool BancoReferenciaContabil { get; set; }

        /// <summary>
        /// Both strings are plain text; nothing in this class parses or checks their format.
        /// </summary>
        public string SelecionadosRevendaOrigem { get; set; }
        public string SelecionadosRevendaDestino { get; set; }
    }
}
