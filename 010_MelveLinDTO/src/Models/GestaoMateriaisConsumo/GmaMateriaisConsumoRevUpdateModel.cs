namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    /// <summary>
    /// Parameters of the UPDATE of GmaMateriaisConsumoRev: the new values (registroBase) plus the original key
    /// (Original*, taken from registroOriginal), so the key itself may change.
    /// </summary>
    public class GmaMateriaisConsumoRevUpdateModel : GmaMateriaisConsumoRevModel
    {
        /// <summary>
        /// Valor original de Empresa, que localiza o registro a alterar
        /// </summary>
        public int OriginalEmpresa { get; set; }

        /// <summary>
        /// Valor original de Revenda, que localiza o registro a alterar
        /// </summary>
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Valor original de Material, que localiza o registro a alterar
        /// </summary>
        public int OriginalMaterial { get; set; }

        public GmaMateriaisConsumoRevUpdateModel(GmaMateriaisConsumoRevModel registroBase, GmaMateriaisConsumoRevBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;
            this.OriginalMaterial = registroOriginal.Material;
            this.Material = registroBase.Material;
            this.QtdContabil = registroBase.QtdContabil;
            this.QtdRequisitada = registroBase.QtdRequisitada;
            this.Custo = registroBase.Custo;
            this.GrupoAprovadorAprovacao = registroBase.GrupoAprovadorAprovacao;
            this.GrupoAprovadorSolicitacao = registroBase.GrupoAprovadorSolicitacao;
            this.LocacaoEstanteA = registroBase.LocacaoEstanteA;
            this.LocacaoNumeroA = registroBase.LocacaoNumeroA;
            this.LocacaoPrateleiraA = registroBase.LocacaoPrateleiraA;
            this.LocacaoRuaA = registroBase.LocacaoRuaA;
            this.LocacaoZonaA = registroBase.LocacaoZonaA;
            this.NivelMinimo = registroBase.NivelMinimo;
            this.Origem = registroBase.Origem;
            this.QtdConferencia = registroBase.QtdConferencia;
            this.QtdCotacao = registroBase.QtdCotacao;
            this.QtdPedida = registroBase.QtdPedida;
            this.QtdTransferencia = registroBase.QtdTransferencia;
        }
    }
}
