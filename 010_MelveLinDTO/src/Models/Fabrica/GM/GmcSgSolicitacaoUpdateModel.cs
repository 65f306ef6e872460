/*
 * Builds the parameter object for updating a GmcSgSolicitacao row. It keeps the loaded five-part
 * key apart from the edited values, so any key column can change in the same update.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class GmcSgSolicitacaoUpdateModel : GmcSgSolicitacaoModel
    {
        /// <summary>
        /// Together, the five Original* values are the key as loaded; moving Lancamento from 1 to 2
        /// leaves OriginalLancamento at 1 and Lancamento at 2, and NumeroDn is compared as text.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalNroOs { get; set; }
        public string OriginalNumeroDn { get; set; }
        public int OriginalLancamento { get; set; }

        /// <summary>
        /// Reads members of both arguments, so a null argument throws NullReferenceException. The
        /// old key comes only from registroOriginal; every other value, including the new key
        /// values, comes from registroBase.
        /// </summary>
        public GmcSgSolicitacaoUpdateModel(GmcSgSolicitacaoModel registroBase, GmcSgSolicitacaoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            OriginalNroOs = registroOriginal.NroOs;
            OriginalNumeroDn = registroOriginal.NumeroDn;
            OriginalLancamento = registroOriginal.Lancamento;
            // Each GmcSgSolicitacaoModel property is copied one by one. A property added to the
            // model but not listed here keeps its type default, so the update object carries that
            // default instead of the edited value.
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            NroOs = registroBase.NroOs;
            NumeroDn = registroBase.NumeroDn;
            Lancamento = registroBase.Lancamento;
            ScLinha = registroBase.ScLinha;
            Status = registroBase.Status;
            DtaSolicitacao = registroBase.DtaSolicitacao;
            Enviar = registroBase.Enviar;
            Conjunto = registroBase.Conjunto;
            ComEngenharia = registroBase.ComEngenharia;
            Indicador = registroBase.Indicador;
            CodigoAutorizacao = registroBase.CodigoAutorizacao;
            ItemEstoque = registroBase.ItemEstoque;
            Defeito = registroBase.Defeito;
            Estorno = registroBase.Estorno;
            Servico = registroBase.Servico;
            DtaTransmissao = registroBase.DtaTransmissao;
            ValConjunto = registroBase.ValConjunto;
            QuantidadeDefeituosa = registroBase.QuantidadeDefeituosa;
            ValDefeituosas = registroBase.ValDefeituosas;
            TotalHoras = registroBase.TotalHoras;
            ValOutros = registroBase.ValOutros;
            CasoIndicador = registroBase.CasoIndicador;
            NotaCredito = registroBase.NotaCredito;
            NotaDebito = registroBase.NotaDebito;
            DtaCredito = registroBase.DtaCredito;
            TotalCredito = registroBase.TotalCredito;
            DtaDebito = registroBase.DtaDebito;
            TotalDebito = registroBase.TotalDebito;
            Devolver = registroBase.Devolver;
            LivreDebito = registroBase.LivreDebito;
            SerieConjunto = registroBase.SerieConjunto;
            ConjuntoSubst = registroBase.ConjuntoSubst;
            NumeroNf = registroBase.NumeroNf;
            DtaEmissao = registroBase.DtaEmissao;
            ConjuntoSd = registroBase.ConjuntoSd;
            UltimoItem = registroBase.UltimoItem;
            DesDefeito = registroBase.DesDefeito;
            DesReclamacao = registroBase.DesReclamacao;
            ZerarTmoPrincipal = registroBase.ZerarTmoPrincipal;
        }
    }
}
