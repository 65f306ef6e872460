/*
 * Carries the fields for opening an atendimento. A base request sets defaults for the description,
 * both opt-in flags and TeleVendas, and a fuller variant inherits it, adding billing, vehicle,
 * contact and service-location fields. A separate Autoshop request has its own validation
 * attributes and a variant that adds two more Required ids. A last request opens an OS from an
 * Autoshop Contato. The types hold data only, and every default comes from a property initializer,
 * so a field the caller leaves out keeps its default while one sent as null replaces it.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.CRM;

namespace MelveLin.DTO.Requests.Oficina
{
    /// <summary>
    /// DadosContato has no initializer here, so on this base type it stays null unless a caller or
    /// a derived constructor sets it.
    /// </summary>
    public class AbrirAtendimentoRequest
    {
        public AbrirAtendimentoRequest()
        {
        }

        /// <summary>
        /// Defaults used when the caller omits the field: the description falls back to this text
        /// and both opt-in flags to "N".
        /// </summary>
        public string DescSolicitacao { get; set; } = "ATENDIMENTO OFICINA";
        public string OptInAdNewsSB { get; set; } = "N";
        public string OptInFinanceSB { get; set; } = "N";
        /// <summary>
        /// Nullable but defaulted to false, so it is null only when a caller sends null explicitly.
        /// </summary>
        public bool? TeleVendas { get; set; } = false;
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int Cliente { get; set; }
        public int? VendedorAgendado { get; set; }
        public int? VendedorDepartamento { get; set; }
        public string? IdAgendamentoSB { get; set; }
        public string? Modelo { get; set; }
        public string? Placa { get; set; }
        public string? Chassi { get; set; }
        public int? AnoFabricacao { get; set; }
        public int? Kilometragem { get; set; }
        public DateTime? DtaAgendamento { get; set; }
        public string? Observacao { get; set; }
        public string? OptInDisclamerAdNewsSB { get; set; }
        public string? OptInDisclamerFinanceSB { get; set; }
        /// <summary>
        /// Non-nullable, so an omitted value reads as 0.
        /// </summary>
        public int TempoAtendimento { get; set; }
        public string? TipoServicoSB { get; set; }
        public CacDadosContatoModel DadosContato { get; set; }
        public string? TipoAtendimento { get; set; }
    }

    /// <summary>
    /// Inherits every base field and default, since the base property initializers run before this
    /// constructor body.
    /// </summary>
    public class AbrirAtendimentoCompletoRequest : AbrirAtendimentoRequest
    {
        public AbrirAtendimentoCompletoRequest()
        {
            // Gives this type an empty contact object, so DadosContato is not null unless a caller
            // later assigns null.
            DadosContato = new CacDadosContatoModel();
        }

        /// <summary>
        /// A plain char, so an omitted Origem is '\0', unlike the nullable single-character fields
        /// below that stay null.
        /// </summary>
        public char Origem { get; set; }
        public int Situacao { get; set; }
        public int? Seguradora { get; set; }
        public int? ClienteEmissaoNf { get; set; }
        public int? ClienteFaturamento { get; set; }
        public int? AnoModelo { get; set; }
        public string? CodFrota { get; set; }
        public int? Vendedor { get; set; }
        public int? PoliticaPreco { get; set; }
        public int? Departamento { get; set; }
        public int? NroVirada { get; set; }
        public DateTime? DtaPrevista { get; set; }
        public string? Condutor { get; set; }
        public string? Destino { get; set; }
        public string? Procedencia { get; set; }
        public double? ValFranquia { get; set; }
        public string? Localizacao { get; set; }
        public int? Mecanico { get; set; }
        public string? NomeContato { get; set; }
        public string? Regiao { get; set; }
        public string? MaquinaParada { get; set; }
        public char? LavarCarro { get; set; }
        public char? LevaPecasSubst { get; set; }
        public char? ClienteAguarda { get; set; }
        public string? SgPadrao { get; set; }
        public int? DepartamentoDebito { get; set; }
        public int? RevendaDebito { get; set; }
        public string? TipoTransacaoInt { get; set; }
        public string? TipoTransacaoExt { get; set; }
        public string? TipoTransacaoGar { get; set; }
        public int? ClienteCondutor { get; set; }
        public int? CodRelacProprietario { get; set; }
        public char? PrecisaTesteRodagem { get; set; }
        public int? ClienteEmissaoNfS { get; set; }
        public int? ClienteFaturamentoS { get; set; }
        public int? DepartamentoFranquiaPecas { get; set; }
        public int? DepartamentoFranquiaOficina { get; set; }
        public char? ColaboracaoVenda { get; set; }
        public char? OficDedicadaAtendCampo { get; set; }
        public DateTime? DtaValidade { get; set; }
        public char? AgendamentoInspecao { get; set; }
        public char? VeiculoRebocado { get; set; }
        public int? MunServExt { get; set; }
        public char? TipoLogradouroLocalServico { get; set; }
        /// <summary>
        /// These address strings are declared non-nullable but have no initializer, so they are
        /// null until set.
        /// </summary>
        public string LogradouroLocalServico { get; set; }
        public int? NroLocalServico { get; set; }
        public string ComplementoLocalServico { get; set; }
        public string BairroLocalServico { get; set; }
        public string MunicipioLocalServico { get; set; }
        public string UfLocalServico { get; set; }
        public int? CepLocalServico { get; set; }
    }

    /// <summary>
    /// Not derived from the base request above, so none of its defaults apply here even where field
    /// names match.
    /// </summary>
    public class AbrirAtendimentoAutoshopRequest
    {
        public AbrirAtendimentoAutoshopRequest()
        {

        }

        /// <summary>
        /// Defaults to 'O' when the caller omits it.
        /// </summary>
        public char? Origem { get; set; } = 'O';
        public bool? TeleVendas { get; set; } = false;
        
        /// <summary>
        /// Empresa, Revenda, Usuario and Cliente are marked Required; Chassi, declared between
        /// them, is not.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        public string Chassi { get; set; }
        [Required]
        public int Cliente { get; set; }
        public int? TipoContato { get; set; }
        public int? SubTipoContato { get; set; }
        public int? FormaContato { get; set; }
        public int? OrigemTrafego { get; set; }
        public string TipoAtendimento { get; set; }
        public string Solicitacao { get; set; }
        
    }

    /// <summary>
    /// Adds two Required ids and keeps the inherited 'O' default for Origem.
    /// </summary>
    public class AbrirAtendimentoSugestaoAutoshopRequest : AbrirAtendimentoAutoshopRequest
    {
        public AbrirAtendimentoSugestaoAutoshopRequest() { }
        [Required]
        public int Servico { get; set; }
        [Required]
        public int CicloVidaContatoId { get; set; }
    }

    /// <summary>
    /// Has no validation attributes, so values reach the handler as bound; Contato is a long while
    /// the other ids are int.
    /// </summary>
    public class AbrirOSAutoshopRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int UsuarioLogado { get; set; }
        public long Contato { get; set; }
        public int Categoria { get; set; }
        public int Kilometragem { get; set; }
        public int? PrioridadeVeiculo { get; set; }
        public char? TipoServicoOs { get; set; }
    }
}
