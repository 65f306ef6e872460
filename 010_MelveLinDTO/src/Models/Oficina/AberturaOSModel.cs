/*
 * Carries every input for opening a service order in one flat object: identifiers, separate
 * external, internal, review and warranty order numbers and categories, nested user answers, dates
 * and hours, and many option fields. Most values are strings, and dates are nullable, so omitted
 * inputs stay null rather than taking defaults.
 */
using MelveLin.DTO.Models.Oficina.Checklist.Listas;

namespace MelveLin.DTO.Models.Oficina
{
    public class AberturaOSModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Contato is a long here, matching AberturaOSResposta.CheckListVeiculoCodContato but not
        /// the int Contato of ConfigurarTelaAtendimentoModel.
        /// </summary>
        public long Contato { get; set; }
        public int UsuarioLogado { get; set; }
        public string Chassi { get; set; }
        public string NroOSExt { get; set; }
        public string NroOSInt { get; set; }
        public string NroOSRev { get; set; }
        public string NroOSGar { get; set; }
        public int Cliente { get; set; }
        /// <summary>
        /// A nested PerguntasUsuario object that stays null unless the caller supplies it, so its
        /// answers must be null-checked before use.
        /// </summary>
        public PerguntasUsuario Perguntas { get; set; }
        public string NroOS { get; set; }
        /// <summary>
        /// Dates and hours travel as separate nullable DateTime pairs (DataConclusao and
        /// HoraConclusao, DataEmissao and HoraEmissao, DataInicioServico and HoraInicioServico),
        /// and null in either one marks it as not given.
        /// </summary>
        public DateTime? DataConclusao { get; set; }
        /// <summary>
        /// ValorVeiculo and Kilometragem are strings, so turning them into numbers is left to
        /// whoever reads them.
        /// </summary>
        public string ValorVeiculo { get; set; }
        public string Kilometragem { get; set; }
        public string CategoriaOS { get; set; }
        public DateTime? HoraConclusao { get; set; }
        public DateTime? DataEmissao { get; set; }
        public string CategoriaOSGar { get; set; }
        public long? CodigoAgenda { get; set; }
        public DateTime? HoraEmissao { get; set; }
        public string Modelo { get; set; }
        public string NroPrisma { get; set; }
        /// <summary>
        /// NroOSGar holds a single number as text while NrosOSGar holds a list of them. Both exist
        /// side by side, as they also do in AberturaOSResposta.
        /// </summary>
        public List<string> NrosOSGar { get; set; }
        public string CorPrisma { get; set; }
        public string Retrabalho { get; set; }
        public string PrioridadeVeiculo { get; set; }
        public string CategoriaOSExt { get; set; }
        public string CategoriaOSInt { get; set; }
        public string CategoriaOSRev { get; set; }
        public string NroVirada { get; set; }
        public DateTime? HoraInicioServico { get; set; }
        public string DepartamentoInterno { get; set; }
        public string MotivoOSFordCam { get; set; }
        public string CategOSPecasInstalGM { get; set; }
        public string ServicoInterno { get; set; }
        public string ServicoExterno { get; set; }
        public string ServicoGarantia { get; set; }
        public DateTime? DataInicioServico { get; set; }
        public string Observacao { get; set; }
        public string MotivoRetrabalhoMH { get; set; }
        public string SelOsOrigem { get; set; }
        public string SelOSServico { get; set; }
        /// <summary>
        /// Integer options such as IndicadorBreakdown, TipoManutencao and ServicoMobilidade default
        /// to 0 when not sent, so 0 and absent cannot be told apart.
        /// </summary>
        public int IndicadorBreakdown { get; set; }
        public string CupomRevisao { get; set; }
        public string Cotech { get; set; }
        public string ObsPadrao { get; set; }
        public string MotivoAtendimento { get; set; }
        public string ResponsavelVeiculo { get; set; }
        public string NumeroCotec { get; set; }
        public string AreaAtuacaoVW { get; set; }
        public string ValorPrevisto { get; set; }
        public int TipoManutencao { get; set; }
        public string RespautirizacaoRenault { get; set; }
        public int AutorizadoOrcRenault { get; set; }
        public DateTime? DtaAutorizacaoRenault { get; set; }
        public int ServicoMobilidade { get; set; }
        public string NumRevYamaha { get; set; }
        public string ContratoMVP { get; set; }
        public int LevaPecaSub { get; set; }
        public string MotivoServico { get; set; }
        public string RetrabalhoTipoServico { get; set; }
        /// <summary>
        /// A list of AcessoriosVeiculosModel that is null, not empty, when omitted.
        /// </summary>
        public List<AcessoriosVeiculosModel> AcessoriosVeiculoOs { get; set; }
        public string PerguntaXentry { get; set; }
        public string TipoTransacaoExterna { get; set; }
        public string TipoTransacaoInterna { get; set; }
        public string TipoTransacaoGarantia { get; set; }
        public int NivelCombustivel { get; set; }
        public string CertificacaoVW { get; set; }
        public string ContratoManut { get; set; }
        public string OSReceita { get; set; }
        public string Expressao { get; set; }
        public string Inspecao { get; set; }
    }
}
