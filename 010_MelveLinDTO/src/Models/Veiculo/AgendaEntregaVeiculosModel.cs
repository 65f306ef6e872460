/*
 * Query filters for the delivery schedule and the rows it returns. A request arrives as
 * AgendaEntregaVeiculosRequest, with Vendedor and Departamento as comma-separated strings, and
 * PreencheModelPelaRequisicao copies it into AgendaEntregaVeiculosModel, splitting those strings
 * into lists and forcing ExibirVendedor to a non-null value. Filters carry JsonProperty with
 * DefaultValueHandling.Ignore, so Newtonsoft.Json leaves null members out when writing JSON.
 * Results come back as AgendaEntregaVeiculosResultadoModel rows, while EmpresaRevenda,
 * GrupoMarcaModel and ConfirmarEntregaRequest carry keys and confirmation input.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Holds the normalized filter set, with lists where the request has comma strings.
    /// </summary>
    public class AgendaEntregaVeiculosModel
    {
        /// <summary>
        /// Starting both lists empty means a model built without a request still has non-null
        /// Vendedor and Departamento, so code can enumerate them directly.
        /// </summary>
        public AgendaEntregaVeiculosModel()
        {
            Vendedor = new List<string>();
            Departamento = new List<string>();
        }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int UsuarioLogado { get; set; }

        /// <summary>
        /// DataInicio lacks [DefaultValue(null)], but the default of DateTime? is already null, so
        /// it is left out of JSON under the same condition as the other filters.
        /// </summary>
        [JsonProperty("DataInicio", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime? DataInicio { get; set; }

        [DefaultValue(null)]
        [JsonProperty("DataFim", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime? DataFim { get; set; }

        [DefaultValue(null)]
        [JsonProperty("NovoUsado", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? NovoUsado { get; set; }

        [DefaultValue(null)]
        [JsonProperty("CodigoVeiculo", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string? CodigoVeiculo { get; set; }

        [DefaultValue(null)]
        [JsonProperty("TipoPessoa", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? TipoPessoa { get; set; }

        [DefaultValue(null)]
        [JsonProperty("TodaEmpresa", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? TodaEmpresa { get; set; }

        /// <summary>
        /// An empty list is not null, so it is still written as [] even under
        /// DefaultValueHandling.Ignore.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty("Vendedor", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public List<string>? Vendedor { get; set; }

        [DefaultValue(null)]
        [JsonProperty("EmpresaRevenda", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string? EmpresaRevenda { get; set; }

        [DefaultValue(null)]
        [JsonProperty("Departamento", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public List<string>? Departamento { get; set; }

        [DefaultValue(null)]
        [JsonProperty("SomenteChecklistEmAberto", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? SomenteChecklistEmAberto { get; set; }

        [DefaultValue(null)]
        [JsonProperty("SomenteVeiculosNaoEntregues", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? SomenteVeiculosNaoEntregues { get; set; }

        [DefaultValue(null)]
        [JsonProperty("ExibirVendedor", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? ExibirVendedor { get; set; }

        [DefaultValue(null)]
        [JsonProperty("NomeVendedor", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? NomeVendedor { get; set; }

        [DefaultValue(null)]
        [JsonProperty("NomeCliente", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? NomeCliente { get; set; }
        /// <summary>
        /// Copies every request member onto this instance, replacing the lists the constructor
        /// created. Scalars and nullable flags pass through unchanged, so a null filter in the
        /// request stays null here.
        /// </summary>
        public void PreencheModelPelaRequisicao(AgendaEntregaVeiculosRequest request)
        {
            Empresa = request.Empresa;
            Revenda = request.Revenda;
            UsuarioLogado = request.UsuarioLogado;
            DataInicio = request.DataInicio;
            DataFim = request.DataFim;
            NovoUsado = request.NovoUsado;
            CodigoVeiculo = request.CodigoVeiculo;
            TipoPessoa = request.TipoPessoa;
            TodaEmpresa = request.TodaEmpresa;

            // Split keeps every piece as written: "12,34" gives ["12","34"], "12, 34" keeps the
            // leading space in " 34", and an empty string yields one empty entry rather than an
            // empty list; only a null request value becomes an empty list.
            Vendedor = (request.Vendedor != null) ? request.Vendedor.Split(",").ToList() : new List<string>();
            EmpresaRevenda = request.EmpresaRevenda;
            Departamento = (request.Departamento != null) ? request.Departamento.Split(",").ToList() : new List<string>();
            SomenteChecklistEmAberto = request.SomenteChecklistEmAberto;
            SomenteVeiculosNaoEntregues = request.SomenteVeiculosNaoEntregues;
            // ExibirVendedor is the only flag given a fallback: null becomes false, while
            // SomenteChecklistEmAberto and the other flags stay null.
            ExibirVendedor = request.ExibirVendedor ?? false;
            NomeVendedor = request.NomeVendedor;
            NomeCliente = request.NomeCliente;
        }
    }

    /// <summary>
    /// Adds Selecionados, a single string, to the regular request; this class does not split or
    /// parse it.
    /// </summary>
    public class AgendaEntregaVeiculosExportRequest : AgendaEntregaVeiculosRequest
    {
        public string? Selecionados { get; set; }
    }

    /// <summary>
    /// Wire shape of the filters: unlike the model, Vendedor and Departamento are raw comma
    /// strings, and several members are public fields instead of properties.
    /// </summary>
    public class AgendaEntregaVeiculosRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int UsuarioLogado { get; set; }
        [JsonProperty("DataInicio", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime? DataInicio { get; set; }
        [DefaultValue(null)]
        [JsonProperty("DataFim", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime? DataFim { get; set; }
        [DefaultValue(null)]
        [JsonProperty("NovoUsado", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? NovoUsado;
        [DefaultValue(null)]
        [JsonProperty("CodigoVeiculo", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string? CodigoVeiculo;
        [DefaultValue(null)]
        [JsonProperty("TipoPessoa", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? TipoPessoa;
        [DefaultValue(null)]
        [JsonProperty("TodaEmpresa", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? TodaEmpresa;
        [DefaultValue(null)]
        [JsonProperty("Vendedor", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string? Vendedor;
        [DefaultValue(null)]
        [JsonProperty("EmpresaRevenda", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string? EmpresaRevenda;
        [DefaultValue(null)]
        [JsonProperty("Departamento", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string? Departamento;
        [DefaultValue(null)]
        [JsonProperty("SomenteChecklistEmAberto", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? SomenteChecklistEmAberto;
        [DefaultValue(null)]
        [JsonProperty("SomenteVeiculosNaoEntregues", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? SomenteVeiculosNaoEntregues;
        /// <summary>
        /// DefaultValue only informs serializers and designers and does not initialize the member,
        /// so ExibirVendedor, NomeVendedor and NomeCliente are null until set; the copy into the
        /// model supplies false for ExibirVendedor itself.
        /// </summary>
        [DefaultValue(false)]
        public bool? ExibirVendedor { get; set; }
        [DefaultValue(0)]
        public int? NomeVendedor { get; set; }
        [DefaultValue(0)]
        public int? NomeCliente { get; set; }
    }

    /// <summary>
    /// One row of the schedule listing: phone numbers are strings split into area code and number,
    /// and DataHoraPrevistaOriginal is kept beside DataHoraPrevista as a separate value.
    /// </summary>
    public class AgendaEntregaVeiculosResultadoModel
    {
        public int Sequencia { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? EmpresaEntrega { get; set; }
        public int? RevendaEntrega { get; set; }
        public int Usuario { get; set; }
        public string? NomeUsuario { get; set; }
        public DateTime? DataHoraPrevista { get; set; }
        public string? Veiculo { get; set; }
        public string? Chassi { get; set; }
        public string? Modelo { get; set; }
        public string? Localizacao { get; set; }
        public string? DesModelo { get; set; }
        public string? Cor { get; set; }
        public string? DesCor { get; set; }
        public int? AnoFabrica { get; set; }
        public int? AnoModelo { get; set; }
        public string? NovoUsado { get; set; }
        public string? Combustivel { get; set; }
        public string? Placa { get; set; }
        public string? DesPlaca { get; set; }
        public int Proposta { get; set; }
        public int? Contato { get; set; }
        public string? Cliente { get; set; }
        public string? ClienteAbreviado { get; set; }
        public string? DddTelefone { get; set; }
        public string? Telefone { get; set; }
        public string? DddTelefoneComercial { get; set; }
        public string? TelefoneComercial { get; set; }
        public string? Ramal { get; set; }
        public string? DddCelular { get; set; }
        public string? Celular { get; set; }
        public string? EmailCasa { get; set; }
        public string? EmailTrabalho { get; set; }
        public DateTime? DataHoraEntrega { get; set; }
        public string? Situacao { get; set; }
        public string? TipoVenda { get; set; }
        public string? Observacao { get; set; }
        public int? ChecklistEmAberto { get; set; }
        public string? Vendedor { get; set; }
        public string? VendedorAbreviado { get; set; }
        public string? DesBasica { get; set; }
        public string? Confirmada { get; set; }
        public string? ResponsavelEntrega { get; set; }
        public string? DescricaoVeiculo { get; set; }
        public DateTime? DataConfirmacaoEntrega { get; set; }
        public DateTime? DataHoraPrevistaOriginal { get; set; }
        public int? CodVendedor { get; set; }
        public string? NomeVendedor { get; set; }
        public short? LibPortaria { get; set; }
    }
    /// <summary>
    /// Pairs a company and a dealership code as fields; the string EmpresaRevenda filter in this
    /// file is not parsed into it here.
    /// </summary>
    public class EmpresaRevenda
    {
        public int Empresa;
        public int Revenda;
    }
    public class GrupoMarcaModel
    {
        public string? NomeMarca;
        public string? Marca;
    }

    /// <summary>
    /// Identifies one proposal vehicle by keys, vehicle and chassis, together with the user and a
    /// Geral.DialogResponse holding the dialog answer.
    /// </summary>
    public class ConfirmarEntregaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Usuario { get; set; }
        public string? Veiculo { get; set; }
        public string? Chassi { get; set; }
        public Geral.DialogResponse DialogoConfirmacaoResposta { get; set; }
    }
}
