using System;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.RetailOrder;

/// <summary>
/// Retail sale proposal read from the dealer system to build a PRIRALOR retail order.
/// </summary>
public class RetailOrderDmsModel
{
    /// <summary>
    /// Campo Empresa
    /// </summary>
    public int Empresa { get; set; }
    /// <summary>
    /// Campo Revenda 
    /// </summary>
    public int Revenda { get; set; }
    /// <summary>
    /// Campo Proposta
    /// </summary>
    public int Proposta { get; set; }
    /// <summary>
    /// Campo Data de Emissão
    /// </summary>
    public DateTime DtaEmissao { get; set; }
    /// <summary>
    /// Campo Vendedor
    /// </summary>
    public int Vendedor { get; set; }
    /// <summary>
    /// Campo Nome Vendedor
    /// </summary>
    public string NomeVendedor { get; set; }
    /// <summary>
    /// Campo Contato
    /// </summary>
    public int Contato { get; set; }
    /// <summary>
    /// Campo Cod Lead
    /// </summary>
    public string PriralorLeadCode { get; set; }
    /// <summary>
    /// Campo chassi
    /// </summary>
    public string Chassi { get; set; }
    /// <summary>
    /// Campo Veiculo
    /// </summary>
    public string Veiculo { get; set; }
    /// <summary>
    /// Campo Modelo
    /// </summary>
    public string Modelo { get; set; }
    /// <summary>
    /// Campo Valor Veiculo
    /// </summary>
    public decimal ValVeiculo { get; set; }
    /// <summary>
    /// Campo codigo Cliente
    /// </summary>
    public int Cliente { get; set; }
    /// <summary>
    /// Campo Nome Cliente
    /// </summary>
    public string NomeCliente { get; set; }
    /// <summary>
    /// Campo DDD Celular
    /// </summary>
    public string DddCelular { get; set; }
    /// <summary>
    /// Campo Celular
    /// </summary>
    public string Celular { get; set; }
    /// <summary>
    /// Campo DDD Telefone
    /// </summary>
    public string DddTelefone { get; set; }
    /// <summary>
    /// Campo Telefone
    /// </summary>
    public string Telefone { get; set; }
    /// <summary>
    /// Campo E-mail Casa
    /// </summary>
    public string EMailCasa { get; set; }
    /// <summary>
    /// Campo E-mail Trabalho
    /// </summary>
    public string EMailTrabalho { get; set; }
    /// <summary>
    /// Campo Logradouro Entrega
    /// </summary>
    public string LogradouroEntrega { get; set; }
    /// <summary>
    /// Campo Estado Cliente
    /// </summary>
    public string StateCode { get; set; }
    /// <summary>
    /// Campo Cidade Cliente
    /// </summary>
    public string CityCode { get; set; }
    /// <summary>
    /// Campo Situação Veículo Proposta
    /// </summary>
    public string SituacaoVeiProposta { get; set; }
    /// <summary>
    /// Campo Número Nota Fiscal Saída
    /// </summary>
    public string NumeroNotaNfsaida { get; set; }
    /// <summary>
    /// Campo Data Venda
    /// </summary>
    public DateTime DtaVenda { get; set; }
    /// <summary>
    /// Campo Data Entrega Prevista
    /// </summary>
    public DateTime DtaEntregaPrevista { get; set; }
    /// <summary>
    /// Campo Data Entrega Real
    /// </summary>
    public DateTime DtaEntregaReal { get; set; }
    /// <summary>
    /// Campo placa
    /// </summary>
    public string Placa { get; set; }
    /// <summary>
    /// Campo Renavam
    /// </summary>
    public string Renavam { get; set; }
    /// <summary>
    /// Campo Data Emplacamento
    /// </summary>
    public DateTime DtaEmplacamento { get; set; }
    /// <summary>
    /// Campo OrgCode
    /// </summary>
    public string OrgCode { get; set; }
    /// <summary>
    /// Campo Situação CAC
    /// </summary>
    public string SituacaoCacContato { get; set; }
    /// <summary>
    /// Campo Resultado
    /// </summary>
    public string Resultado { get; set; }
    /// <summary>
    /// Campo Data Fechamento
    /// </summary>
    public DateTime DtaFechamento { get; set; }
    /// <summary>
    /// Campo Cod Pedido Priralor
    /// </summary>
    public string PriralorRetailOrderNo { get; set; }
    /// <summary>
    /// Campo Status Integração Priralor
    /// </summary>
    public string PriralorStatusIntegracao { get; set; }
}
