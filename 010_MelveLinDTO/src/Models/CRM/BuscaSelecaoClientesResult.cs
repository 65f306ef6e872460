/*
 * Data-only models for selecting clients and turning them into CRM contacts, with no behaviour
 * beyond the attributes they carry. The same kinds of lists appear in two forms: flat across many
 * clients in DadosPovoaClientes, and scoped to one client in DadosSelecaoClientesAgrupados.
 * EncaminharClientesRequest carries a list of those grouped entries along with the forwarding
 * options. GravaContatosRequest wraps that request together with distribution settings, a
 * campaign, a vendor list and a single grouped client. The two transfer models rely on data
 * annotation attributes for validation.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// One row of a client selection, adding identity, delivery address, contact channels and
    /// counters to whatever CacClienteSelModel declares. Nullable dates stay null when absent, but
    /// the int and long counters default to 0, so a 0 cannot be told apart from a value that was
    /// never filled.
    /// </summary>
    public class BuscaSelecaoClientesResult : CacClienteSelModel
    {
        public string Nome { get; set; }
        public string FisJur { get; set; }
        public string CgcCpf { get; set; }
        public string LogradouroEntrega { get; set; }
        public string BairroEntrega { get; set; }
        public string CepEntrega { get; set; }
        public string MunicipioEntrega { get; set; }
        public string UfEntrega { get; set; }
        public string Sexo { get; set; }
        public string DddComercial { get; set; }
        public string TelefoneComercial { get; set; }
        public string Celular { get; set; }
        public string DddFax { get; set; }
        public string Fax { get; set; }
        public string DddCelular { get; set; }
        public string EMailTrabalho { get; set; }
        public string EMailCasa { get; set; }
        public string Categoria { get; set; }
        public string RamoAtividade { get; set; }
        public DateTime? DtaUltimoMovimento { get; set; }
        public DateTime? DtaNascimento { get; set; }
        /// <summary>
        /// Held as a long, like DadosTransferenciaModel.Contato and
        /// ProcessaContatoCampanhaModel.ContatoReparoPendente.
        /// </summary>
        public long NroContato { get; set; }
        public int TotDuplicatasPendentes { get; set; }
        public int Ordem { get; set; }
    }

    /// <summary>
    /// Each list may hold rows for many clients, and rows are tied to a client only through their
    /// own Cliente field (for example RetornaDadosCliente.Cliente or
    /// RetornaConbtatosAbertos.Cliente). Lists that are never assigned are null rather than empty,
    /// so check them before iterating.
    /// </summary>
    public class DadosPovoaClientes
    {
        public List<RetornaDadosCliente> ClientesJuridicos { get; set; }
        public List<RetornaDadosCliente> ClientesFisicos { get; set; }
        public List<RetornaDadosVeiculoCliente> DadosVeiculos { get; set; }
        public List<FatClienteContatoModel> DadosClienteContato { get; set; }
        public List<FatClienteVendedorModel> DadosFatClienteVendedor { get; set; }
        public List<RetornaReferenciaCliente> DadosReferenciaCliente { get; set; }
        public List<RetornaConbtatosAbertos> DadosContatosAbertos { get; set; }
        public List<BuscaSelecaoClientesResult> DadosClientes { get; set; }
        public List<BuscaSelecaoClientesResult> DadosClientesReparospendentes { get; set; }
    }

    /// <summary>
    /// Pairs the grouped client entries with column settings for a vehicle table, and the two lists
    /// do not reference each other.
    /// </summary>
    public class DadosSelecaoClientes
    {
        public List<DadosSelecaoClientesAgrupados> DadosSelecaoClientesAgrupados { get; set; }
        public List<ListaColunasTabelaVeiculos> ListaColunasTabelaVeiculos { get; set; }
    }

    /// <summary>
    /// Forwarding input made of a numeric scope (Empresa, Revenda, Usuario), boolean switches and
    /// many Sel* values kept as strings. SelMesAno is a string here but a DateTime in
    /// InicializaDadosTelaEncaminhar, so a value moving between the two has to be formatted or
    /// parsed.
    /// </summary>
    public class EncaminharClientesRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public bool EncaminharContato { get; set; }
        /// <summary>
        /// Operator, Vendedor and Ambos are independent flags, and nothing in the type keeps them
        /// exclusive, so all three may arrive true.
        /// </summary>
        public bool Operator { get; set; }
        public bool Vendedor { get; set; }
        public bool Ambos { get; set; }
        /// <summary>
        /// A separate value from PrioridadeEncaminhamento below, and neither has a range check.
        /// </summary>
        public int Prioridade { get; set; }
        public bool ConsistirDepartamento { get; set; }
        public string SelDeptoCampanha { get; set; }
        public DateTime DataHoraAbertura { get; set; }
        public string SelVendedorCampanha { get; set; }
        public string PeriodoRespostaQues { get; set; }
        public string QuestionarioResp { get; set; }
        public string SelCampanha { get; set; }
        public string DescricaoContatoGerado { get; set; }
        public int TipoContatoGerado { get; set; }
        public int ClienteSelecionado { get; set; }
        public string TipoSelecao { get; set; }
        public string SelTipoContato { get; set; }
        public string SelSubTipoContato { get; set; }
        public string SelFormaContato { get; set; }
        public string SelOrigemTrafego { get; set; }
        public string SelMesAno { get; set; }
        /// <summary>
        /// Campanha is a string here but a long? in SalvaContatoCampanhaModel, so it has to be
        /// parsed when copied across, and an empty string has no numeric form.
        /// </summary>
        public string Campanha { get; set; }
        public string VendedorCampanha { get; set; }
        public bool VerificarContatoAberto { get; set; }
        public int PrioridadeEncaminhamento { get; set; }
        /// <summary>
        /// Same list type as DadosSelecaoClientes.DadosSelecaoClientesAgrupados, so that list can
        /// be assigned here without conversion.
        /// </summary>
        public List<DadosSelecaoClientesAgrupados> DadosSelecaoClientesAgrupados { get; set; }
    }

    public class InicializaEncaminharClientesRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }

    /// <summary>
    /// Per-client form of the DadosPovoaClientes data. The list members keep their types, while
    /// DadosClientes and DadosClientesReparospendentes narrow to a single row that is null when
    /// there is none.
    /// </summary>
    public class DadosSelecaoClientesAgrupados
    {
        public int Cliente { get; set; }
        public string Nome { get; set; }
        public List<RetornaDadosCliente> ClientesJuridicos { get; set; }
        public List<RetornaDadosCliente> ClientesFisicos { get; set; }
        public List<RetornaDadosVeiculoCliente> DadosVeiculos { get; set; }
        public List<FatClienteContatoModel> DadosClienteContato { get; set; }
        public List<FatClienteVendedorModel> DadosFatClienteVendedor { get; set; }
        public List<RetornaReferenciaCliente> DadosReferenciaCliente { get; set; }
        public List<RetornaConbtatosAbertos> DadosContatosAbertos { get; set; }
        public BuscaSelecaoClientesResult DadosClientes { get; set; }
        public BuscaSelecaoClientesResult DadosClientesReparospendentes { get; set; }
    }

    /// <summary>
    /// Describes one vehicle-table column. ColunaVisivel defaults to false when it is not supplied.
    /// </summary>
    public class ListaColunasTabelaVeiculos
    {
        public string NomeColuna { get; set; }
        public bool ColunaVisivel { get; set; }
        public string Nome { get; set; }
    }

    /// <summary>
    /// Holds both Cgc and Cpf, and both DtaFundacao and DtaNascimento, so the same type serves the
    /// ClientesJuridicos and ClientesFisicos lists. Fields that do not apply to a row stay null.
    /// </summary>
    public class RetornaDadosCliente
    {
        public string DddTelefone { get; set; }
        public int Cliente { get; set; }
        public DateTime? DtaFundacao { get; set; }
        public string Telefone { get; set; }
        public string DddCelular { get; set; }
        public string Celular { get; set; }
        public string Endereco { get; set; }
        public string Bairro { get; set; }
        public string Cep { get; set; }
        public string Municipio { get; set; }
        public string Uf { get; set; }
        public string EmailCasa { get; set; }
        public string EmailTrabalho { get; set; }
        public string Cgc { get; set; }
        public string DesRamoAtividade { get; set; }
        public string Profissao { get; set; }
        public string Cpf { get; set; }
        public DateTime? DtaNascimento { get; set; }
    }

    public class RetornaReferenciaCliente
    {
        public int Cliente { get; set; }
        public string Nome { get; set; }
        public string Ddd { get; set; }
        public string Telefone { get; set; }
        public string Contato { get; set; }

    }

    public class RetornaConbtatosAbertos
    {
        public int Total { get; set; }
        public int Cliente { get; set; }

    }

    /// <summary>
    /// Most numbers and dates are nullable and stay null when missing, but Empresa and Revenda are
    /// non-nullable ints that read 0 when not filled.
    /// </summary>
    public class RetornaDadosVeiculoCliente
    {
        public string Modelo { get; set; }
        public DateTime? DtaAquisicao { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string CodModelo { get; set; }
        public int? AnoFabricacao { get; set; }
        public int? AnoModelo { get; set; }
        public string Nome { get; set; }
        public int? Cliente { get; set; }
        public string DesModelo { get; set; }
        public DateTime? DtaPrimeiraVenda { get; set; }
        public DateTime? DtaVenda { get; set; }
        public string DesResumida { get; set; }
        public int? NumeroNotaNfsaida { get; set; }
        public int Empresa { get; set; }
        public DateTime? DtaEntrega { get; set; }
        public int? Vendedor { get; set; }
        public long? ContatoReparoPend { get; set; }
        public int Revenda { get; set; }
    }

    /// <summary>
    /// The contact type fields are long here but int in SalvaContatoCampanhaModel and
    /// DistribuiContatosClientesModel, so copying them across needs an explicit narrowing cast.
    /// </summary>
    public class InicializaDadosTelaEncaminhar
    {
        public long TipoContato { get; set; }
        public long SubTipoContato { get; set; }
        public long FormaContato { get; set; }
        public long OrigemTrafego { get; set; }
        public DateTime SelMesAno { get; set; }
        public DateTime DataHoraAbertura { get; set; }
    }

    /// <summary>
    /// Scope appears twice, as Empresa/Revenda and as EmpresaLogada/RevendaLogada, held as separate
    /// values. The agenda period is split into AnoAgenda and MesAgenda ints rather than kept as a
    /// date.
    /// </summary>
    public class SalvaContatoCampanhaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int EmpresaLogada { get; set; }
        public int RevendaLogada { get; set; }
        public int Cliente { get; set; }
        public long? Campanha { get; set; }
        public int Vendedor { get; set; }
        public string Descricao { get; set; }
        public string Origem { get; set; }
        public int? TipoRevisaoServico { get; set; }
        public string Chassi { get; set; }
        public int TipoContato { get; set; }
        public int SubTipoContato { get; set; }
        public int AnoAgenda { get; set; }
        public int MesAgenda { get; set; }
        public int FormaContato { get; set; }
        public int OrigemTrafego { get; set; }
        /// <summary>
        /// An int here but a string in EncaminharClientesRequest.PeriodoRespostaQues, so it has to
        /// be parsed when copied from there.
        /// </summary>
        public int PeriodoRespostaQues { get; set; }
        public string QuestionarioResp { get; set; }
        public DateTime? DtaInicialContato { get; set; }
    }

    /// <summary>
    /// ListaDepartamentos is one string rather than a list, and Ano/Mes are separate ints like
    /// AnoAgenda/MesAgenda in SalvaContatoCampanhaModel.
    /// </summary>
    public class DistribuiContatosClientesModel
    {
        public int Ano { get; set; }
        public int Mes { get; set; }
        public string DescricaoContatoGerado { get; set; }
        public string Descricao { get; set; }
        public string ListaDepartamentos { get; set; }
        public int TipoEncaminhamento { get; set; }
        public bool EncaminharUltimoUsuario { get; set; }
        public int TipoContato { get; set; }
        public int SubTipoContato { get; set; }
        public int FormaContato { get; set; }
        public int OrigemTrafego { get; set; }
        public string Origem { get; set; }
        public int? TipoRevisaoServico { get; set; }
        public string Chassi { get; set; }
    }

    /// <summary>
    /// The three nullable reparo pendente fields together identify one contact by empresa, revenda
    /// and contact number, and they mirror the same three fields in GravaContatosRequest.
    /// </summary>
    public class ProcessaContatoCampanhaModel
    {
        public int VendedorCliente { get; set; }
        public DateTime DataInicialContato { get; set; }
        public int? EmpresaReparoPendente { get; set; }
        public int? RevendaReparoPendente { get; set; }
        public long? ContatoReparoPendente { get; set; }
        public int VendedorCampanha { get; set; }
        public int Cliente { get; set; }
    }

    /// <summary>
    /// Shares DivideContatos, DtaCalendario, Cliente and DadosCliente with GravaContatosRequest
    /// under the same names and types, so those four copy across one to one.
    /// </summary>
    public class ValidaVendedorEClienteModel
    {
        public bool DivideContatos { get; set; }
        public List<DateTime> DtaCalendario { get; set; }
        public int VendedorCampanha { get; set; }
        public DadosSelecaoClientesAgrupados Cliente { get; set; }
        public BuscaSelecaoClientesResult DadosCliente { get; set; }
    }

    /// <summary>
    /// VTipoSelecao is a char, so in JSON it travels as a one-character string.
    /// </summary>
    public class ExibeSelecaoModel
    {
        public int VEmpresa { get; set; }
        public int VRevenda { get; set; }
        public int VPasta { get; set; }
        public char VTipoSelecao { get; set; }
        public string NomeSelecao { get; set; }
    }

    /// <summary>
    /// Combines the original forwarding request, distribution settings, campaign, vendor list and
    /// calendar with a single grouped client. Cliente and DadosCliente hold one entry each, unlike
    /// the list inside DadosEncaminharClientes.
    /// </summary>
    public class GravaContatosRequest
    {
        public EncaminharClientesRequest DadosEncaminharClientes { get; set; }
        public DistribuiContatosClientesModel ContatosClientes { get; set; }
        public CacCampanhaModel DadosCampanha { get; set; }
        public List<int> ListaVendedoresCampanha { get; set; }
        public bool DivideContatos { get; set; }
        public List<DateTime> DtaCalendario { get; set; }
        public int? EmpresaReparoPendente { get; set; }
        public int? RevendaReparoPendente { get; set; }
        public long? ContatoReparoPendente { get; set; }
        public DadosSelecaoClientesAgrupados Cliente { get; set; }
        public BuscaSelecaoClientesResult DadosCliente { get; set; }
    }

    /// <summary>
    /// The selection keys PastaSelecao, Selecao and TipoSelecao match
    /// RetornaInformacoesVeiculosClienteModel, and three filter strings are carried separately.
    /// </summary>
    public class PovoaClientesModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int PastaSelecao { get; set; }
        public long Selecao { get; set; }
        public char TipoSelecao { get; set; }
        public string FiltroCliente { get; set; }
        public string FiltroClientePj { get; set; }
        public string FiltroClientePf { get; set; }
    }

    public class RetornaInformacoesVeiculosClienteModel
    {
        public int VEmpresa { get; set; }
        public int VRevenda { get; set; }
        public string FiltroCliente { get; set; }
        public int PastaSelecao { get; set; }
        public long Selecao { get; set; }
        public char TipoSelecao { get; set; }
    }

    /// <summary>
    /// Working state for building selection SQL: a single Sql string, lists of fragments grouped by
    /// kind, the filters and an empresa/revenda result. The lists are null until assigned, so code
    /// that appends fragments must create them first.
    /// </summary>
    public class MontaSqlSelecaoClientesModel
    {
        public CoonsultaSelecaoClientesRequest FiltrosSelecao { get; set; }
        public string SelecaoMovimento { get; set; }
        public string Sql { get; set; }
        public List<string> SqlGeral { get; set; }
        public List<string> SqlPFisica { get; set; }
        public List<string> SqlPJuridica { get; set; }
        public List<string> SqlPContato { get; set; }
        public SqlEmpresaRevendaResult SqlEmpresaRevenda { get; set; }
    }

    /// <summary>
    /// Uses public fields instead of properties. Newtonsoft.Json serializes public fields by
    /// default, but tools that reflect only over properties will not see them.
    /// </summary>
    public class MarcaModeloModel
    {
        public string Marca;
        public string Modelo;
        public string DesModelo;
    }

    /// <summary>
    /// [Required] on the long and int members is always satisfied, because a missing value binds as
    /// 0, which is not null. Only the two strings can fail it, and by default an empty string fails
    /// too. RevendaOrigem is a string here but an int in TransfereContatoModel.
    /// </summary>
    public class DadosTransferenciaModel
    {
        [Required]
        public long Contato { get; set; }
        [Required]
        public string Cliente { get; set; }
        [Required]
        public string RevendaOrigem { get; set; }
        [Required]
        public int RevendaDestino { get; set; }
        [Required]
        public int DepartamentoDestino { get; set; }
    }

    /// <summary>
    /// Every member is a non-nullable number, so these [Required] checks never fail, and an omitted
    /// field simply arrives as 0.
    /// </summary>
    public class TransfereContatoModel
    {
        [Required]
        public long ContatoOrigem { get; set; }
        [Required]
        public int EmpresaOrigem { get; set; }
        [Required]
        public int RevendaOrigem { get; set; }
        [Required]
        public int EmpresaDestino { get; set; }
        [Required]
        public int RevendaDestino { get; set; }
        [Required]
        public int DepartamentoDestino { get; set; }
        [Required]
        public int UsuarioAplicacao { get; set; }
    }
}
