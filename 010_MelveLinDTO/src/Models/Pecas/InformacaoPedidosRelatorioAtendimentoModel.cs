using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Order number, at most 7 characters, with its issue date.
/// </summary>
public class InformacaoPedidosRelatorioAtendimentoModel
{
    /// <summary>
    /// Número do Pedido.
    /// </summary> 
    [MaxLength(7)]
    public string Pedido { get; set; }

    /// <summary>
    /// Data da Emissão do Pedido.
    /// </summary> 
    public DateTime? DataEmissao { get; set; }
}
