/*
 * Returns a service line's values together with five bool flags. The value fields mirror
 * DadosServicoOSParaAlteracaoRequest, with NroOs added. Here NroLancamento, Quantidade and
 * ValorServico are nullable, while the request holds them as plain int and decimal. Copying a
 * result back into a request therefore needs null handling for those three.
 */
namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class InicializaMntServicoOsResult
    {
        public int? NroOs { get; set; }
        public int? NroLancamento { get; set; }
        public int? Mecanico { get; set; }
        public int? Kit { get; set; }
        public int? TipoRequisicao { get; set; }
        public int? CodigoTributacao { get; set; }
        public decimal? Quantidade { get; set; }
        public decimal? ValorServico { get; set; }
        public decimal? ValorUnitario { get; set; }
        public decimal? PerDesconto { get; set; }
        public decimal? ValDesconto { get; set; }
        /// <summary>
        /// Situacao is the only non-nullable value field here, so it reads '\0' when not set.
        /// </summary>
        public char Situacao { get; set; }
        public char? Corretivo { get; set; }
        public string? MaoDeObra { get; set; }
        public string? ModeloServico { get; set; }
        public string? Engenharia { get; set; }
        public string? AdicionalServico { get; set; }
        public string? Descricao { get; set; }
        public string? ObsMecanico { get; set; }
        public string? Observacao { get; set; }
        public string? TipoServicoOs { get; set; }
        public DateTime? DtaInicioServico { get; set; }
        /// <summary>
        /// The five bool flags default to false, so any flag left unset reads as false on the
        /// receiving side.
        /// </summary>
        public bool HabilitaCampoDescricao { get; set; }
        public bool HabilitaSelRegistroMecanico { get; set; }
        public bool HabilitaBotaoCancelarServico { get; set; }
        public bool ReadOnlyRadioButtonSituacaoServico { get; set; }
        public bool HabilitaRadioButtonTipoRequisicao { get; set; }

    }
}
