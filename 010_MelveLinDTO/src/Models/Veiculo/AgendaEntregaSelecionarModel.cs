/*
 * Public-field containers for selecting one proposal vehicle and holding its details.
 * AgendaEntregaSelecionarModel wraps the caller context (company, dealership, user and Operacao)
 * around an AgendaEntregaParametrosSelecionar key of proposal, vehicle and booking company and
 * dealership. AgendaEntregaVeiculosSelecionadoModel is the detailed record for such a vehicle, and
 * AgendaEntregaAuxiliarModel carries settings and counters. Because these are fields rather than
 * properties, serializers that read only properties, such as System.Text.Json without
 * IncludeFields, skip them.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class AgendaEntregaSelecionarModel
    {
        public int Empresa;
        public int Revenda;
        public int UsuarioAplicacao;
        public string? Operacao;
        public AgendaEntregaParametrosSelecionar? DadosAgendamentoSelecionado;
    }

    public class AgendaEntregaParametrosSelecionar
    {
        public int EmpresaAgendamento;
        public int RevendaAgendamento;
        public int Proposta;
        public string? Veiculo;
    }

    public class AgendaEntregaVeiculosSelecionadoModel
    {
        public int Empresa;
        public int Revenda;
        public int EmpresaEntrega;
        public int RevendaEntrega;
        public string? CodigoVeiculo;
        public string? Modelo;
        public string? Cor;
        public string? RevisaoEntregaRealizada;
        public int Proposta;
        public int AnoFabricacao;
        public int AnoModelo;
        public string? NovoUsado;
        public string? Chassi;
        public string? Placa;
        public string? Combustivel;
        public int KmMedia;
        public string? TipoUso;
        public string? Localizacao;
        public int Vendedor;
        public string? NomeVendedor;
        public int? Usuario;
        public string? TipoVenda;
        public string? TipoVenda2;
        public string? Observacao;
        /// <summary>
        /// Each scheduled moment appears both as a DateTime? and as separate Data and Hora strings;
        /// nothing here derives one from the other, so whoever sets one must fill the matching
        /// strings too.
        /// </summary>
        public DateTime? PrevisaoEntregaAuto;
        public string? PrevisaoEntregaAutoData;
        public string? PrevisaoEntregaAutoHora;
        public DateTime? PrevisaoEntrega;
        /// <summary>
        /// PrevisaoEntregaData is a DateTime? while its Hora partner is a string, unlike the Auto
        /// and DataEntrega pairs where both parts are strings.
        /// </summary>
        public DateTime? PrevisaoEntregaData;
        public string? PrevisaoEntregaHora;
        public DateTime? DataMinAgendamento;
        public int Cliente;
        public string? NomeCliente;
        public int? DDDTelefone;
        public long? Telefone;
        public int? Ramal;
        public long? Celular;
        public int? ResponsavelEntregaUsuario;
        public string? ResponsavelEntregaNome;
        public DateTime? DataEntrega;
        public string? DataEntregaData;
        public string? DataEntregaHora;
        public DateTime? DataMaiorPrev;
        public string? Mensagem;
        /// <summary>
        /// The checklist list is never created here, so it is null until assigned even though its
        /// type is not marked nullable.
        /// </summary>
        public System.Collections.Generic.List<Requests.Veiculo.VeiPropostaCheckListModel> checklist;
    }

    public class AgendaEntregaAuxiliarModel
    {
        public int Empresa { get; set; }
        /// <summary>
        /// Only Empresa is a property and the rest are fields, so any tool that reads only
        /// properties fills Empresa alone.
        /// </summary>
        public int? PrazoEntregaVeiculo;
        public int? QtdEntregaDia;
        public DateTime UltimaData;
        public DateTime DataEntregaPrevista;
        public int NumeroVeiculos;
        public DateTime DataCalendario;
        public string? BloqueiaAgendaEntrOsExt;
        public string? BloqueiaAgendaEntrOsInt;
        public string? BloqueiaAgendaEntrOsRev;
        public string? BloqueiaAgendaEntrOsGar;
        public DateTime? MinimoHorasAgendamento;
        public string? ConsiderarFinalSemana;
        public string? AgendaEntregaMultiEmp;
        public int? Usuario;
        public string? Nome;
    }
}
