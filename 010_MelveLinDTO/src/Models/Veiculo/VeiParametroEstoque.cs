/*
 * Stock parameter row mapped to its columns: four optional flag characters and the stock
 * calculation date. The date is held as a string rather than a DateTime, so it arrives as text
 * exactly as stored.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo;

public class VeiParametroEstoque
{
    [Column("VAL_VEICULO_C_R")]
    public char? ValVeiculoCR { get; set; }

    [Column("UTILIZA_PRECO_EDICAO")]
    public char? UtilizaPrecoEdicao { get; set; }

    [Column("UTILIZA_PRECO_PACOTE")]
    public char? UtilizaPrecoPacote { get; set; }

    [Column("ENVIO_OPCIONAIS_SALESFORCE")]
    public char? EnvioOpcionaisSalesForce { get; set; }

    [Column("DTA_CALCULO_ESTOQUE")]
    public string DtaCalculoEstoque { get; set; }
}
