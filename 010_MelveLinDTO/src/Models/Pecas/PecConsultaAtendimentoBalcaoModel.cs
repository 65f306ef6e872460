using System;

namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// One counter sale as returned by a search, with its customer, seller, totals, status and
/// integration order numbers.
/// </summary>
public class PecConsultaAtendimentoBalcaoModel
{
    /// <summary>
    /// Empresa
    /// </summary> 
    public int Empresa { get; set; }
    /// <summary>
    /// Revenda
    /// </summary> 
    public int Revenda { get; set; }
    /// <summary>
    /// Código contato atendimento
    /// </summary> 
    public long Contato { get; set; }

    /// <summary>
    /// Nome do Cliente
    /// </summary> 
    public string NomeCliente { get; set; }

    /// <summary>
    /// Data de Abertura
    /// </summary> 
    public DateTime DataContato { get; set; }

    /// <summary>
    /// Número de dias em aberto
    /// </summary> 
    public int NumeroDiasAberto { get; set; }

    /// <summary>
    /// Data da Validade
    /// </summary> 
    public DateTime? DataValidade { get; set; }

    /// <summary>
    /// Número de dias para o VENCIMENTO.
    /// </summary> 
    public int NumeroDiasVencimento { get; set; }

    /// <summary>
    /// Nome do Vendedor
    /// </summary> 
    public string NomeUsuario { get; set; }

    /// <summary>
    /// Código Vendedor
    /// </summary> 
    public int Usuario { get; set; }

    /// <summary>
    /// Descrição do Tipo de Atendimento
    /// </summary> 
    public string DescricaoTipoTransacao { get; set; }

    /// <summary>
    /// Valor Total
    /// </summary> 
    public double Valor { get; set; }

    /// <summary>
    /// Rentabilidade
    /// </summary> 
    public double Rentabilidade { get; set; }

    /// <summary>
    /// Rentabilidade Percentual
    /// </summary> 
    public double RentabilidadePercentual { get; set; }

    /// <summary>
    /// Situação do Atendimento
    /// </summary> 
    public string Situacao { get; set; }

    /// <summary>
    /// Departamento
    /// </summary> 
    public int Departamento { get; set; }

    /// <summary>
    /// Vendedor Atendimento.
    /// </summary> 
    public int Vendedor { get; set; }

    /// <summary>
    /// Cliente do Atendimento.
    /// </summary> 
    public int Cliente { get; set; }

    /// <summary>
    /// Número do pedido no AutoBusca.
    /// </summary> 
    public long? OrderIdAutoBusca { get; set; }

    /// <summary>
    /// Status do Atendimento
    /// </summary> 
    public string Status { get; set; }

    /// <summary>
    /// Número do Pedido na Integração RIM.
    /// </summary> 
    public string NumeroPedidoRim { get; set; }
}
