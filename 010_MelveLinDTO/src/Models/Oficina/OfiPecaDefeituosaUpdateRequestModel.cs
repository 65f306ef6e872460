/*
 * Request form of an update that keeps the new key fields next to the original key. The
 * constructor reads the old key from registroOriginal and every other value from registroBase. It
 * mirrors OfiPecaDefeituosaUpdateModel on the request types.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
    {
    public class OfiPecaDefeituosaUpdateRequestModel : OfiPecaDefeituosaRequest
        {

        /// <summary>
        /// These Original* fields are set only from registroOriginal, so they keep the old key even
        /// when the key values change.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalContato { get; set; }
        public string OriginalNroSg { get; set; }
        public int OriginalItemEstoque { get; set; }

        /// <summary>
        /// Declaring this constructor removes the parameterless one. Passing a null for either
        /// record throws a NullReferenceException while the fields are being copied.
        /// </summary>
        public OfiPecaDefeituosaUpdateRequestModel(OfiPecaDefeituosaRequest registroBase, OfiPecaDefeituosaBaseRequest registroOriginal)
            {
            // For example, original NroSg "A1" and new NroSg "B2" give OriginalNroSg "A1" and
            // NroSg "B2".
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

            // The data fields are copied only from registroBase; registroOriginal supplies nothing
            // beyond its key.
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
