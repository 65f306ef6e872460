using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Stock;

/// <summary>
/// Vehicle stock row read from the dealer system before it is sent on.
/// </summary>
public class ListagemEstoqueDmsModel
{
    public string Id { get; set; }
    /// <summary>
    /// Empresa
    /// </summary>
    public int Empresa { get; set; }
    /// <summary>
    /// Revenda
    /// </summary>
    public int Revenda { get; set; }
    /// <summary>
    /// Codigo Concessionária
    /// </summary>
    public string OrgCode { get; set; }
    /// <summary>
    /// Condição do veiculo. N- Novo / U - Usado
    /// </summary>
    public string NovoUsado { get; set; }
    /// <summary>
    /// Nome da marca
    /// </summary>
    public string NomeMarca { get; set; }
    /// <summary>
    /// Descrição do veiculo
    /// </summary>
    public string Veiculo { get; set; }
    /// <summary>
    /// Chassi
    /// </summary>
    public string Chassi { get; set; }
    /// <summary>
    /// Placa
    /// </summary>
    public string Placa { get; set; }
    /// <summary>
    /// Ano de Fabricação
    /// </summary>
    public int AnoFabricacao { get; set; }
    /// <summary>
    /// Ano Modelo
    /// </summary>
    public int AnoModelo { get; set; }
    /// <summary>
    /// Codigo Modelo
    /// </summary>
    public string Modelo { get; set; }
    /// <summary>
    /// Descrição do Modelo
    /// </summary>
    public string DesModelo { get; set; }
    /// <summary>
    /// Combustivel
    /// </summary>
    public string Combustivel { get; set; }
    /// <summary>
    /// Código da Família
    /// </summary>
    public string Familia { get; set; }
    /// <summary>
    /// Descrição da Família
    /// </summary>
    public string DesFamilia { get; set; }
    /// <summary>
    /// Opcionais do veículo
    /// </summary>
    public string Opcionais { get; set; }
    /// <summary>
    /// Preço de venda da concessionária
    /// </summary>
    public decimal PrecoConcessionaria { get; set; }
    /// <summary>
    /// Situação interna do veículo
    /// </summary>
    public string Situacao { get; set; }
    /// <summary>
    /// Preço de venda do consumidor. Nota Fiscal de venda
    /// </summary>
    public decimal PrecoPublico { get; set; }
    /// <summary>
    /// Codigo da Cor
    /// </summary>
    public string Cor { get; set; }
    /// <summary>
    /// Descrição da Cor
    /// </summary>
    public string DesCor { get; set; }
    /// <summary>
    /// Quilometragem
    /// </summary>
    public int Quilometragem { get; set; }
    /// <summary>
    /// Renavam
    /// </summary>
    public string Renavam { get; set; }
    /// <summary>
    /// Localização do veículo
    /// </summary>
    public string Localizacao { get; set; }
    /// <summary>
    /// Status se o veiculo esta disponivel para venda
    /// </summary>
    public string DispVenda { get; set; }
}

/// <summary>
/// Stock payload sent to PRIRALOR. Only System.Text.Json attributes apply, so Newtonsoft would ignore
/// these names.
/// </summary>
public class StockModelApi
{
    [System.Text.Json.Serialization.JsonPropertyName("orgCode")]
    public string OrgCode { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("warehouseCode")]
    public string WarehouseCode { get; set; }

    /// <summary>
    /// Null unless it is assigned. It serializes as JSON null, not as an empty array.
    /// </summary>
    [System.Text.Json.Serialization.JsonPropertyName("carInfos")]
    public List<CarInfoStockModelApi> CarInfos { get; set; }
}
