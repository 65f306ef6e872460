/*
 * A defective part row that carries both the new key values and the key as it was before the
 * change. The constructor builds it from two records: the new state comes from registroBase and
 * the old key from registroOriginal. The inherited key fields hold the new key, and the Original*
 * fields hold the old one.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
    {
    public class OfiPecaDefeituosaUpdateModel : OfiPecaDefeituosaModel
        {

        /// <summary>
        /// Set only from registroOriginal in the constructor, and never overwritten by
        /// registroBase.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalContato { get; set; }
        public string OriginalNroSg { get; set; }
        public int OriginalItemEstoque { get; set; }

        /// <summary>
        /// No parameterless constructor exists, so both records are needed to create one. A null
        /// registroOriginal throws at its first read, and a null registroBase throws at the line
        /// after.
        /// </summary>
        public OfiPecaDefeituosaUpdateModel(OfiPecaDefeituosaModel registroBase, OfiPecaDefeituosaBaseModel registroOriginal)
            {
            // Each key field is read from both records. For example, original Empresa 1 and new
            // Empresa 2 give OriginalEmpresa 1 and Empresa 2.
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            OriginalContato = registroOriginal.Contato;
            Contato = registroBase.Contato;

            OriginalNroSg = registroOriginal.NroSg;
            NroSg = registroBase.NroSg;

            OriginalItemEstoque = registroOriginal.ItemEstoque;
            ItemEstoque = registroBase.ItemEstoque;

            // The non-key fields come only from registroBase, so nothing from registroOriginal
            // besides its key reaches this object.
            Quantidade = registroBase.Quantidade;
            PrcUnitario = registroBase.PrcUnitario;
            ValIpi = registroBase.ValIpi;
            Situacao = registroBase.Situacao;
            Defeito = registroBase.Defeito;
            Fornecedor = registroBase.Fornecedor;
            TipoGarantia = registroBase.TipoGarantia;
            CodigoTributacao = registroBase.CodigoTributacao;
            DtaVenda = registroBase.DtaVenda;
            DtaCertificadoGar = registroBase.DtaCertificadoGar;
            NroOs = registroBase.NroOs;
            SituacaoEnvio = registroBase.SituacaoEnvio;
            ContatoNotaRec = registroBase.ContatoNotaRec;
            ContatoNotaRem = registroBase.ContatoNotaRem;
            Conjunto = registroBase.Conjunto;
            MensagemConjunto = registroBase.MensagemConjunto;
            ValBaseIcmsRetido = registroBase.ValBaseIcmsRetido;
            ValIcmsRetido = registroBase.ValIcmsRetido;
            SomaIcmsRetido = registroBase.SomaIcmsRetido;
            Descricao = registroBase.Descricao;

            }
        }
    }
