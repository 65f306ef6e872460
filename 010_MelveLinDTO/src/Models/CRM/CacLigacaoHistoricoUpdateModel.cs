namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Update parameters: the new values of every column plus the Original* keys of the stored row,
    /// so an update can also change a key and still find the row by its old one.
    /// </summary>
    public class CacLigacaoHistoricoUpdateModel : CacLigacaoHistoricoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalRamal { get; set; }
        public long OriginalSequencia { get; set; }

        public CacLigacaoHistoricoUpdateModel(CacLigacaoHistoricoModel registroBase, CacLigacaoHistoricoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            OriginalRamal = registroOriginal.Ramal;
            OriginalSequencia = registroOriginal.Sequencia;
            this.Empresa = registroBase.Empresa;
            this.Revenda = registroBase.Revenda;
            this.Ramal = registroBase.Ramal;
            this.Sequencia = registroBase.Sequencia;
            this.ArquivoGravacao = registroBase.ArquivoGravacao;
            this.CausaLiberacao = registroBase.CausaLiberacao;
            this.CentralTelefonica = registroBase.CentralTelefonica;
            this.Contato = registroBase.Contato;
            this.DispositivoAcao = registroBase.DispositivoAcao;
            this.DispositivoAssociado = registroBase.DispositivoAssociado;
            this.DispositivoOnhook = registroBase.DispositivoOnhook;
            this.DtaHoraFinal = registroBase.DtaHoraFinal;
            this.DtaHoraInicial = registroBase.DtaHoraInicial;
            this.EntSai = registroBase.EntSai;
            this.FalhasXml = registroBase.FalhasXml;
            this.Id = registroBase.Id;
            this.Mensagem = registroBase.Mensagem;
        }
    }
}
