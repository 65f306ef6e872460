/*
 * Supports a client-selection screen. InicializaModalSelecaoClienteRequest and its Result set up
 * the screen's lists and control states, and RetornaComboBoxesAbaClietnesResult fills its combo
 * boxes. CoonsultaSelecaoClientesRequest carries the search filters, and GravaSelecaoRequest and
 * GravaFiltrosPesquisa save a selection and its filter values. DadosModalSelecao identifies a
 * selection and is embedded in the search request. None of these types hold logic beyond defaults,
 * so any rule on the filters lives in the code that reads them.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class InicializaModalSelecaoClienteRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }

    /// <summary>
    /// Every bool here starts false; only GbxQuilometragem starts with a value, a caption that a
    /// producer can overwrite.
    /// </summary>
    public class InicializaModalSelecaoClienteResult
    {
        public List<RetornaListasFixasSelecaoClientesResult> RgpSelecionarServicoPor { get; set; }
        public bool TabCotasVisivel { get; set; }
        public bool TabLocacoesVisivel { get; set; }
        public bool BtnGravaSelecaoHabilitado { get; set; }
        public bool BtnAutomaticaHabilitado { get; set; }
        public string GbxQuilometragem { get; set; } = "Quilometragem do Veículo";
        public bool GrpSistematicaVisivel { get; set; }
        public bool TabSMSAutomaticoVisivel { get; set; }
        public bool MniAlterarCadastroClienteHabilitado { get; set; }
        public bool MniConsultaHistoricoClienteHabilitado { get; set; }
        public bool BtnEnviaSMSVisivel { get; set; }
        public bool GbxMensagemSMSVisivel { get; set; }
        public bool CkbMensagemSMSVisivel { get; set; }
        public bool RgGrupoManutencaoVisivel { get; set; }
        public bool GrbDadosVWVisivel { get; set; }
    }

    public class RetornaListasFixasSelecaoClientesResult
    {
        public int Valor { get; set; }
        public string Descricao { get; set; }
    }

    public class RetornaComboBoxesAbaClietnesResult
    {
        /// <summary>
        /// The category and brand lists reuse types from the Faturamento and Geral namespaces,
        /// written fully qualified here, while the other three use CRM types.
        /// </summary>
        public List<MelveLin.DTO.Models.Faturamento.FatCategoriaClienteModel> ComboBoxCategoriaCliente { get; set; }
        public List<CacPassatempoModel> ComboBoxPassatempo { get; set; }
        public List<CacRamoAtividadeModel> ComboBoxRamoAtividade { get; set; }
        public List<CacSubRamoAtividadeModel> ComboBoxSubRamoAtividade { get; set; }
        public List<MelveLin.DTO.Models.Geral.GerMarcaModel> ComboBoxMarca { get; set; }
    }

    public class CoonsultaSelecaoClientesRequest
    {
        /// <summary>
        /// Most filters come in Ini/Fim pairs of nullable values, so each bound can be absent on
        /// its own; the booleans cannot be absent and default to false.
        /// </summary>
        public string FiltroInRegiao { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime? AniversarioIni { get; set; }
        public DateTime? AniversarioFim { get; set; }
        public DateTime? PessoaContatoAniverIni { get; set; }
        public DateTime? PessoaContatoAniverFim { get; set; }
        public DateTime? FundacaoIni { get; set; }
        public DateTime? FundacaoFim { get; set; }
        public bool FisicaCli { get; set; }
        public bool JuridicaCli { get; set; }
        public bool OutrasCli { get; set; }
        public DateTime? FechaOsIni { get; set; }
        public DateTime? FechaOsFim { get; set; }
        public int? TipoData { get; set; }
        public bool Normal { get; set; }
        public bool Especial { get; set; }
        public bool Prospeccao { get; set; }
        public bool Ouro { get; set; }
        public bool Prata { get; set; }
        public bool Bronze { get; set; }
        public bool AceitaContato { get; set; }
        public bool RecebeMail { get; set; }
        public bool RecebeMalaDireta { get; set; }
        public bool RecebeSms { get; set; }
        public int? Cliente { get; set; }
        public string Nome { get; set; }
        public DateTime? ClassClienteIni { get; set; }
        public DateTime? ClassClienteFim { get; set; }
        public bool ClienteVIP { get; set; }
        public string UsuarioIndicouVIP { get; set; }
        public DateTime? ClassClienteVipIni { get; set; }
        public DateTime? ClassClienteVipFim { get; set; }
        public bool SemBloqueio { get; set; }
        public bool CreditoNormal { get; set; }
        public bool ConsultarAntes { get; set; }
        public bool CreditoSuspenso { get; set; }
        public bool Advogado { get; set; }
        public bool VendaSuspensa { get; set; }
        public bool Titular { get; set; }
        public bool Conjuge { get; set; }
        public bool Dependente { get; set; }
        /// <summary>
        /// Credit and family-income bounds are float, not decimal, so fractional values are
        /// apbrirazote.
        /// </summary>
        public float? CreditoIni { get; set; }
        public float? CreditoFim { get; set; }
        /// <summary>
        /// These ComboBox fields share names with the list properties of
        /// RetornaComboBoxesAbaClietnesResult but each holds a single nullable int, null when
        /// unset.
        /// </summary>
        public int? ComboBoxCategoriaCliente { get; set; }
        public string Mailing { get; set; }
        public string ListaEventos { get; set; }
        public string RegiaoVenda { get; set; }
        public bool ComCel { get; set; }
        public bool Pcd { get; set; }
        public string RevendaCadastro { get; set; }
        public int? RgpTipoEndereco { get; set; }
        public string CidadeCli { get; set; }
        public string Cep { get; set; }
        public string UfCli { get; set; }
        public string Bairro { get; set; }
        public string Regiao { get; set; }
        public string Segmento { get; set; }
        /// <summary>
        /// The vehicle year bounds are strings rather than typed values, and AnoFimVeicC is
        /// declared before AnoIniVeicC; any comparison requires the reader to parse them.
        /// </summary>
        public string AnoFimVeicC { get; set; }
        public string AnoIniVeicC { get; set; }
        public int? TipoAno { get; set; }
        public int? TodosNovosUsados { get; set; }
        public string DescModelo { get; set; }
        public int? ComboBoxMarca { get; set; }
        public string Cpf { get; set; }
        public string Profissao { get; set; }
        public string Clube { get; set; }
        public int? ComboBoxPassaTempoCli { get; set; }
        public float? RendaFamIni { get; set; }
        public float? RendaFamFim { get; set; }
        public int? ComboBoxEstadoCivil { get; set; }
        public int? ComboBoxSexo { get; set; }
        public string VendedorCliente { get; set; }
        public bool MovPecas { get; set; }
        public bool MovOficina { get; set; }
        public bool MovVeiculos { get; set; }
        public int? MovDias { get; set; }
        public bool ClientesSemAgendamentoFuturo { get; set; }
        public bool SemMovimentacao { get; set; }
        public string Cnpj { get; set; }
        public int? ComboBoxRamoAtividadeCli { get; set; }
        public int? ComboBoxSubRamoAtividadeCli { get; set; }
        /// <summary>
        /// A second pair of activity-branch and sub-branch selections sits beside the first, so the
        /// request can carry two independent branch choices.
        /// </summary>
        public int? ComboBoxRamoAtividadeCli2 { get; set; }
        public int? ComboBoxSubRamoAtividadeCli2 { get; set; }
        /// <summary>
        /// CheckboxCliente, CheckboxAmbos and CheckboxFornecedor are separate booleans, so nothing
        /// here keeps them mutually exclusive.
        /// </summary>
        public bool CheckboxCliente { get; set; }
        public bool CheckboxAmbos { get; set; }
        public bool CheckboxFornecedor { get; set; }
        public string DeptoCliSemVend { get; set; }
        public bool IncluirSemMovimentacao { get; set; }
        public bool ExibirClientesNaoAgendados { get; set; }
        public bool TopClientes { get; set; }
        public bool ClienteAtivo { get; set; }
        public bool ClienteBaixaAtividade { get; set; }

        /// <summary>
        /// This class does not create DadosModalSelecao, so it is null unless the payload or the
        /// caller supplies it.
        /// </summary>
        [MelveLin.Utils.Model.MergeObjectAttribute]
        public DadosModalSelecao DadosModalSelecao { get; set; }
    }

    public class DadosModalSelecao
    {
        public int Pasta { get; set; }
        public int Selecao { get; set; }
        public string NomeSelecao { get; set; }
    }
    /// <summary>
    /// FisJur is text rather than a flag, so its content depends on the producer.
    /// </summary>
    public class ClientesSelecionadosResult
    {
        public string Nome { get; set; }
        public int Cliente { get; set; }
        public string FisJur { get; set; }
    }

    /// <summary>
    /// Selecao is a long here but an int in DadosModalSelecao and GravaFiltrosPesquisa, so a number
    /// above int.MaxValue fits only this request.
    /// </summary>
    public class GravaSelecaoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int PastaSelecao { get; set; }
        public long Selecao { get; set; }
        public bool SoSalva { get; set; }
        /// <summary>
        /// PossibilidadeSms and TipoSelecao are non-nullable chars, so an unset value arrives as
        /// '\0', not null.
        /// </summary>
        public char PossibilidadeSms { get; set; }
        public string DesSelecao { get; set; }
        public char TipoSelecao { get; set; }
        public int EmpresaMostraSelecao { get; set; }
    }

    /// <summary>
    /// Valor carries the filter value as a single string, whatever its original type.
    /// </summary>
    public class GravaFiltrosPesquisa
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int PastaSelecao { get; set; }
        public int Selecao { get; set; }
        public string Valor { get; set; }
        public string Nome { get; set; }
    }
}
