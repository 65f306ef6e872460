using MelveLin.DTO.Models.Geral;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo;

/// <summary>
/// Stock search filters; the lists start empty rather than null so they can be read without null
/// checks.
/// </summary>
public class VeiVeiculoFiltroEstoqueModel
{
    /// <summary>
    /// Lista de Filiais
    /// Tabela GerRevenda
    /// </summary>
    public List<GerRevendaBaseModel> Filiais { get; set; } = new();

    /// <summary>
    /// Situações
    /// </summary>
    public List<string> Situacoes { get; set; } = new();

    /// <summary>
    /// N - Novo | U - Usado
    /// </summary>
    [RegularExpression("[NU]", ErrorMessage = "N -> Novo  U -> Usado")]
    public char? NovoUsado { get; set; }

    /// <summary>
    /// 0 ou 1 - Dias de estoque decrescente
    /// 2 - Ano modelo decrescente 
    /// 3 - Quilometragem ascendente 
    /// 4 - Preço público ascendente 
    /// 5 - Preço público decrescente
    /// </summary>
    [Range(0, 5, ErrorMessage = "0 ou 1 -> Dias de estoque decrescente" +
        "  2 -> Ano modelo decrescente " +
        " 3 -> Quilometragem ascendente " +
        " 4 -> Preço público ascendente " +
        " 5 -> Preço público decrescente")]
    public int Ordenacao { get; set; }

    /// <summary>
    /// MaxLength applies only when a value is sent; null is accepted.
    /// </summary>
    [MaxLength(4, ErrorMessage = "A marca deve ter no máximo 4 caracteres.")]
    public string Marca { get; set; }

    public int? Familia { get; set; }

    /// <summary>
    /// Optional model-year bounds; each can be sent without the other.
    /// </summary>
    public int? AnoModeloMin { get; set; }
    public int? AnoModeloMax { get; set; }

    //DISPONIBILIDADE
    public VeiVeiculoFiltroEstoqueDisponibilidadeModel Disponibilidades { get; set; }

    /// <summary>
    /// Optional mileage filter.
    /// </summary>
    public int? Quilometragem { get; set; }

    /// <summary>
    /// Optional price bounds; each can be sent without the other.
    /// </summary>
    public decimal? PrecoMin { get; set; }
    public decimal? PrecoMax { get; set; }

    /// <summary>
    /// Descrição ou código do modelo
    /// </summary>
    [MaxLength(100, ErrorMessage = "A descrição ou código do modelo deve ter no máximo 100 caracteres.")]
    public string Modelo { get; set; }

    /// <summary>
    /// Últimos dígitos da placa
    /// </summary>
    public List<string> FinalPlacas { get; set; } = new();

    /// <summary>
    /// Tipo de combustível
    /// </summary>
    [MaxLength(1, ErrorMessage = "O código do combustível deve ter no máximo 1 caracterer.")]
    public string Combustivel { get; set; }

    /// <summary>
    /// Data fim da reserva
    /// </summary>
    [JsonIgnore]
    public DateTime DtaFimReserva { get; set; }
}

/// <summary>
/// Availability flags; each defaults to false when not sent.
/// </summary>
public class VeiVeiculoFiltroEstoqueDisponibilidadeModel
{
    public bool Disponivel { get; set; }
    public bool Reservado { get; set; }
    public bool Vendido { get; set; }
}
