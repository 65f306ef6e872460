/*
 * Builds an update payload by copying the listed fields of a PecRomaneioModel onto a new instance
 * and recording Empresa, Revenda, Contato and Impressora from a separate base record. Both
 * arguments must be non-null, since the constructor reads them without checks. This class defines
 * only the two-argument constructor, so every instance starts from both records.
 */
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Carries the new field values together with the original key values (company, dealer, contact and printer),
    /// so a row whose key fields changed can still be found by its old key.
    /// </summary>
    public class PecRomaneioUpdateModel : PecRomaneioModel
    {
        /// <summary>
        /// Key values from registroOriginal; they keep these values even when the copied Empresa,
        /// Revenda, Contato or Impressora differ.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalContato { get; set; }
        public int? OriginalImpressora { get; set; }

        /// <summary>
        /// Original key fields are taken first, then the new values; the two sources are
        /// independent, so passing the same record for both gives matching original and current
        /// keys. Example: original Empresa 1 and new Empresa 2 yield OriginalEmpresa 1 and Empresa
        /// 2.
        /// </summary>
        public PecRomaneioUpdateModel(PecRomaneioModel registroBase, PecRomaneioBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            OriginalContato = registroOriginal.Contato;
            OriginalImpressora = registroOriginal.Impressora;
            // A property not assigned below keeps its default value in the update model, so a new
            // property on PecRomaneioModel needs its own line here.
            Romaneio = registroBase.Romaneio;
            NroLancamento = registroBase.NroLancamento;
            Contato = registroBase.Contato;
            NroOs = registroBase.NroOs;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            ItemEstoque = registroBase.ItemEstoque;
            Tipo = registroBase.Tipo;
            Situacao = registroBase.Situacao;
            DtaRequisicao = registroBase.DtaRequisicao;
            // Taken from registroBase, so the current printer can differ from OriginalImpressora.
            Impressora = registroBase.Impressora;
            Direcao = registroBase.Direcao;
            Solicitante = registroBase.Solicitante;
            Quantidade = registroBase.Quantidade;
            OrdemImpressao = registroBase.OrdemImpressao;
            Observacao = registroBase.Observacao;
            ValUnitario = registroBase.ValUnitario;
            TipoAtendimento = registroBase.TipoAtendimento;
            DtaEntregaExpedicao = registroBase.DtaEntregaExpedicao;
            DtaInicioSeparacao = registroBase.DtaInicioSeparacao;
            EspecieVolume = registroBase.EspecieVolume;
            MotivoProblema = registroBase.MotivoProblema;
            NumeroNotaFiscalEntrada = registroBase.NumeroNotaFiscalEntrada;
            NumeroVolume = registroBase.NumeroVolume;
            QtdConferida = registroBase.QtdConferida;
            QtdVolumes = registroBase.QtdVolumes;
            UsuarioConferencia = registroBase.UsuarioConferencia;
            UsuarioSeparacao = registroBase.UsuarioSeparacao;
        }
    }
}
