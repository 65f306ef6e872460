/*
 * The only constructor needs both a record with the new values and a record with the old key; a
 * null in either throws NullReferenceException on the first read. The Original* properties keep
 * the five key fields as they were before the edit, while the inherited properties hold the values
 * to write.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Update of a RENNOTIA defective part that keeps the original key beside the new values, so
    /// the row can be found even when its key changes (as OfiPecaDefeituosaUpdateModel does for the
    /// workshop model).
    /// </summary>
    public class RennotiaOfiPecaDefeituosaUpdateModel : RennotiaOfiPecaDefeituosaModel
    {
        /// <summary>
        /// These five fields form the lookup key. Example: moving a part from item 10 to 11 leaves
        /// OriginalItemEstoque 10 and ItemEstoque 11.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalContato { get; set; }
        public string OriginalNroSg { get; set; }
        public int OriginalItemEstoque { get; set; }

        /// <summary>
        /// There is no parameterless constructor, so every instance has to be built from these two
        /// records.
        /// </summary>
        public RennotiaOfiPecaDefeituosaUpdateModel(RennotiaOfiPecaDefeituosaModel registroBase, RennotiaOfiPecaDefeituosaBaseModel registroOriginal)
        {
            // The old key is read first from registroOriginal, which needs only the key fields.
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            OriginalContato = registroOriginal.Contato;
            OriginalNroSg = registroOriginal.NroSg;
            OriginalItemEstoque = registroOriginal.ItemEstoque;

            // All 26 inherited properties are copied from registroBase one by one. A property
            // added to the base model needs its own line here, or it stays at its default.
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Contato = registroBase.Contato;
            NroSg = registroBase.NroSg;
            ItemEstoque = registroBase.ItemEstoque;
            ItemEstoquePub = registroBase.ItemEstoquePub;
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
