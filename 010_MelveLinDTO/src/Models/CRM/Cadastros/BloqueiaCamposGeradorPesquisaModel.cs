/*
 * Holds a set of switches, almost all bools that read false on a fresh instance, so any flag not
 * set reads as off.
 */
namespace MelveLin.DTO.Models.CRM.Cadastros
{
    public class BloqueiaCamposGeradorPesquisaModel
    {
        /// <summary>
        /// Each name ending in Liberado pairs by name with a value field, as TipoOsExternaLiberado
        /// does with TipoOsExterna; a value and its Liberado flag are separate and must each be
        /// set.
        /// </summary>
        public bool GrupoTipoPessoaLiberado { get; set; }
        public bool TipoPessoaFisica { get; set; }
        public bool TipoPessoaJuridica { get; set; }
        public bool TipoPessoaOutras { get; set; }
        public bool TipoOsExternaLiberado { get; set; }
        public bool TipoOsRevisaoLiberado { get; set; }
        public bool TipoOsGarantiaLiberado { get; set; }
        public bool TipoOsInternaLiberado { get; set; }
        /// <summary>
        /// The four TipoOs values mirror the four TipoOs Liberado flags above them, in a different
        /// order.
        /// </summary>
        public bool TipoOsExterna { get; set; }
        public bool TipoOsGarantia { get; set; }
        public bool TipoOsInterna { get; set; }
        public bool TipoOsRevisao { get; set; }
        public bool TipoVeiculoLiberado { get; set; }
        /// <summary>
        /// The only non-bool member; being char?, it reads null when no TipoVeiculo is set.
        /// </summary>
        public char? TipoVeiculo { get; set; }
        public bool TipoServicoLiberado { get; set; }
        /// <summary>
        /// From here down only Liberado flags follow, with no matching value field in this type.
        /// </summary>
        public bool GerarSomenteOsEncerradaLiberado { get; set; }
        public bool CategoriaOsLiberado { get; set; }
        public bool MarcaLiberado { get; set; }
        public bool FamiliaLiberado { get; set; }
        public bool AnoFabricacaoLiberado { get; set; }
        public bool ModeloLiberado { get; set; }
        public bool TipoTempoLiberado { get; set; }
        public bool NroHorasLiberado { get; set; }
        public bool ResgateLiberado { get; set; }
        public bool GerarProspectLiberado { get; set; }
        public bool ArqLogDiarioLiberado { get; set; }
        public bool ArqLogMensalLiberado { get; set; }
        public bool EmpresaRevendaDestinoLiberado { get; set; }
        public bool DepartamentoDestinoLiberado { get; set; }
        public bool TipoEncaminhamentoLiberado { get; set; }
        public bool ResultadoLiberado { get; set; }
        public bool FontePagadoraLiberado { get; set; }
        public bool DepartamentoOrigemLiberado { get; set; }
    }
}
