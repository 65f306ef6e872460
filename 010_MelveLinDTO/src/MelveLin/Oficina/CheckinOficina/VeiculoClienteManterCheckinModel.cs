namespace MelveLin.Oficina.CheckinOficina;

/// <summary>
/// Vehicle and owner data attached to a check-in. The comments on each property name the source
/// table and column.
/// </summary>
public class VeiculoClienteManterCheckinModel
{
    // BD_CLI_FOR.NOME
    public string NomeCliente { get; set; }

    // BD_CLI_FOR.CODIGO
    public int CodigoCliente { get; set; }

    /// <summary>
    /// Chassi do veículo.
    /// </summary>
    /// <sqlTable>BD_VEV</sqlTable>
    /// <sqlColumn>CHASSI</sqlColumn>
    public string Chassi { get; set; }


    /// <summary>
    /// Ano de fabricação do veículo.
    /// </summary>
    /// <sqlTable>BD_VEV</sqlTable>
    /// <sqlColumn>FABRICACAO</sqlColumn>
    public int AnoFabricacao { get; set; }

    /// <summary>
    /// Ano do modelo do veículo.
    /// </summary>
    /// <sqlTable>BD_VEV</sqlTable>
    /// <sqlColumn>MODELO</sqlColumn>
    public int AnoModelo { get; set; }

    /// <summary>
    /// Data em que o veículo foi vendido.
    /// </summary>
    /// <sqlTable>BD_VEV</sqlTable>
    /// <sqlColumn>VENDA</sqlColumn>
    public string DataVenda { get; set; }

    /// <summary>
    /// Data da última revisão do veículo.
    /// </summary>
    /// <sqlTable>BD_VEV</sqlTable>
    /// <sqlColumn>DATA_ULT_SERV</sqlColumn>
    public string DataUltServico { get; set; }

    /// <summary>
    /// Tipo de revisão feita no veículo.
    /// </summary>
    /// <sqlTable>BD_VEV</sqlTable>
    /// <sqlColumn>TIPO_ULT_REV</sqlColumn>
    public string TipoRevisao { get; set; }

    /// <summary>
    /// Descrição do último serviço feito no veículo.
    /// </summary>
    /// <sqlTable>BD_VEV</sqlTable>
    /// <sqlColumn>DESCRICAO</sqlColumn>
    public string DescricaoUltimoServico { get; set; }

    /// <summary>
    /// Código do modelo do veículo.
    /// </summary>
    /// <sqlTable>BD_VEM</sqlTable>
    /// <sqlColumn>IDENTIFICACAO</sqlColumn>
    public string CodigoModelo { get; set; }

    /// <summary>
    /// Descrição do modelo do veículo.
    /// </summary>
    /// <sqlTable>BD_VEM</sqlTable>
    /// <sqlColumn>DESCRICAO</sqlColumn>
    public string DescricaoModelo { get; set; }

    /// <summary>
    /// Quilometragem atual do veículo.
    /// </summary>
    /// <sqlTable>BD_OFI_CHECKIN</sqlTable>
    /// <sqlColumn>QUILOMETRAGEM</sqlColumn>
    public int Quilometragem { get; set; }

    /// <summary>
    /// Placa do veículo.
    /// </summary>
    /// <sqlTable>BD_OFI_CHECKIN</sqlTable>
    /// <sqlColumn>PLACAVEICULO</sqlColumn>
    public string Placa { get; set; }

    /// <summary>
    /// Cor do veículo.
    /// </summary>
    /// <sqlTable>BD_VEV</sqlTable>
    /// <sqlColumn>COR</sqlColumn>
    public string CorExterna { get; set; }
    /// <summary>
    /// No source column is noted for the fuel type.
    /// </summary>
    public string TipoCombustivel { get; set; }
}
